/*
 * Static proxy that passes two strings to a routine of the library named Interface_NET.WDL and
 * returns the value read back. The static constructor passes that file name to CClasseWDL.nInitWDL
 * and keeps the result in m_nIdentifier. Each method prepares a call, adds its arguments in order,
 * calls a routine picked by a numeric constant, then reads the returned value.
 */
using System;
using WD140NET2;

using System.Security.Permissions;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Data.OleDb;
using Microsoft.Win32;





namespace WL
{
	//------------- classe proxy de la cp -------------------------------------------
	public class CPG_InterfaceNet_Publique
	{
		/// <summary>
		/// Stays -1 until the static constructor assigns it; both methods pass it with every call.
		/// </summary>
		protected internal static int m_nIdentifier = -1;
		static CPG_InterfaceNet_Publique()
		{
			m_nIdentifier = CClasseWDL.nInitWDL(@"","Interface_NET.WDL", 0, -1);


		}
		
		//---------------- reels -------------------------------------
		public static Object TRAITEMENT_pg_Executer(string ch_V_Procedure,string ch_V_Parametres)
		{
			// Arguments are added after PrepareAppel and before AppelMethodeStatique, procedure
			// first, then its parameters.
			CClasseWDL.PrepareAppel();
			CClasseWDL.AddParam (ch_V_Procedure); 
			CClasseWDL.AddParam (ch_V_Parametres); 
			CClasseWDL.AppelMethodeStatique(CPG_InterfaceNet_Publique.m_nIdentifier, 1386308780402166880, (uint)0x00070000, 1);
			Object result = CClasseWDL.pGetReturnedValue (typeof(Object));
			return Convert.ChangeType(result, typeof(Object));
	
		}
		
		public static Object TRAITEMENT_pg_ExecuterAvecRetour(string ch_V_Procedure,string ch_V_Parametres)
		{
			CClasseWDL.PrepareAppel();
			CClasseWDL.AddParam (ch_V_Procedure); 
			CClasseWDL.AddParam (ch_V_Parametres); 
			// Only this numeric constant differs from TRAITEMENT_pg_Executer; the steps and other
			// arguments are the same.
			CClasseWDL.AppelMethodeStatique(CPG_InterfaceNet_Publique.m_nIdentifier, 1499600562095145740, (uint)0x00070000, 1);
			Object result = CClasseWDL.pGetReturnedValue (typeof(Object));
			return Convert.ChangeType(result, typeof(Object));
	
		}
		
		
	}
	
}
