/*
 * Builds a plain-text synchronisation report in the constructor and can mail it. The report
 * gathers the station GUID, current and archived message counts, the rows of the stations and
 * applications tables, two counters kept in the ini file, and the size of the binary folder. When
 * the message count exceeds the configured maximum, erreur is set and both the subject and a
 * client message flag the problem. Mail sends the subject and body and resets the two counters
 * only when sending succeeds.
 */
using System;
using System.Collections.Generic;
using BravaTor;
using SynXML;
using SynSecure;
using SynRegister;
using System.Management;
using System.Windows.Forms;
using System.Data.SqlClient;
using ElsaNor;
using Microsoft.VisualBasic;
using System.Data;
namespace syncom
{
	public class SynRapport
	{
        private SynCom syn;
        public bool erreur;
		public string objet="";
		public string rapport="";
		public string messageClient="";

		public SynRapport (SynCom syncom=null)
		{
            if (syncom == null)
            {
                this.syn = new SynCom();
            }
            else
            {
                this.syn = syncom;
            }
			// The GUID is created once and stored in the ini file, so later reports reuse it.
			string l_str_idGare = SynCom.ms_myIni.IniReadValue("SERVICE","GUID");
			if (l_str_idGare == ""){
                l_str_idGare=this.syn.GetGuid();
				SynCom.ms_myIni.IniWriteValue("SERVICE","GUID",l_str_idGare);
			}
			int l_i_NbMessages = 0;
			int l_i_NbMessagesArchives = 0;

            l_i_NbMessages = this.syn.getNbMessages();
              
            int int_nbmessageVega5 = 0;
            try{
                // An empty or non-numeric value leaves this extra count at zero.
                int_nbmessageVega5 = Int32.Parse(SynCom.ms_myIni.IniReadValue("VEGA5", "MESSAGES"));
            }
                catch{

                }
            l_i_NbMessages += int_nbmessageVega5;
                
                
            
            
			string strSql = "SELECT COUNT(DISTINCT IDMESSAGE) FROM ARCHIVES ;";
            // SQL CE counts distinct IDMESSAGE values through a subquery instead of COUNT(DISTINCT
            // ...).
            if (ClassSQL.UseSqlCe())
            {
                strSql = "select count(*) from ( select distinct IDMESSAGE FROM ARCHIVES ) x";
            }
			l_i_NbMessagesArchives=ClassSQL.NbEnreg(strSql);



			objet="Rapport synchronisation pour "+l_str_idGare+" du "+System.DateTime.Today.ToShortDateString();
			// The test is strictly greater: a count equal to the maximum is not an error.
			if (l_i_NbMessages > ClassConst.nbMessagesMaxPourBase){
				erreur=true;
				objet="!Rapport en erreur! pour "+l_str_idGare+" du "+System.DateTime.Today.ToShortDateString();
				messageClient="Veuillez contacter le support technique au :\n"+ClassConst.cch_SupportTel+"\n";
				messageClient=messageClient+l_i_NbMessages.ToString()+" messages en base";
			}

			if (SynCom.GetChezDorsatix()){
				objet="DORSATIX "+objet;
			}
			rapport=objet+"\n";
			rapport=rapport+"Nombre de messages : "+l_i_NbMessages.ToString()+"\n";
			rapport=rapport+"Nombre de messages en archive: "+l_i_NbMessagesArchives.ToString()+"\n";
			strSql="SELECT * FROM MONTPARNASSES ;";
			List<object[]> ldt=ClassSQL.ExecuteAvecRetour(strSql);
			// A null result drops the whole section. Column 0 of each row is shown as the address
			// and column 1 as the GUID.
			if (ldt!=null ){
				rapport+="Gares : \n";
				for (int i=0;i<ldt.Count;i++){
					SynGare gareltx=new SynGare();
					gareltx.ip=ldt[i][0].ToString();
					gareltx.guid=ldt[i][1].ToString();
					rapport=rapport+gareltx.ip+" : "+gareltx.guid+"\n";
				}
			}
			strSql="SELECT * FROM APPLICATIONS ;";
			List<object[]> ldtal=ClassSQL.ExecuteAvecRetour(strSql);
			if (ldtal!=null ){
				rapport+="Applications : \n";
				for (int i=0;i<ldtal.Count;i++){
					rapport=rapport+ldtal[i][0].ToString()+"\n";
				}
			}
   
			// A missing counter is reported as 0.
			string VEGARELANCESERVICE=SynCom.ms_myIni.IniReadValue("RAPPORT","VEGARELANCESERVICE");
			if (VEGARELANCESERVICE==""){
				VEGARELANCESERVICE="0";
			}
			string VEGAFACTUREOFF=SynCom.ms_myIni.IniReadValue("RAPPORT","VEGAFACTUREOFF");
			if (VEGAFACTUREOFF==""){
				VEGAFACTUREOFF="0";
			}	
			rapport=rapport+"Relance du service via Vega5 : "+VEGARELANCESERVICE+" \n";
			rapport=rapport+"Factures OFFLINE via Vega5 : "+VEGAFACTUREOFF+" \n";    
            string str_TailleBinaire = BravaTor.Tools.FolderSize(BravaTor.ClassConst.rep_binaire(false)).ToString();
            rapport = rapport + "Binaire : " + str_TailleBinaire + " \n";
		}

		public void Mail()
		{	
			// The counters are reset only after a successful send. Until then their values stay in
			// the ini file and appear again in the next report.
			if (Tools.SendMail(ClassConst.adresseMailSynchro,"synchro@dorsatix.com",this.objet,this.rapport,"",""))
			{
				SynCom.ms_myIni.IniWriteValue("RAPPORT","VEGAFACTUREOFF","0");
				SynCom.ms_myIni.IniWriteValue("RAPPORT","VEGARELANCESERVICE","0");
			}
		}
	}
}
