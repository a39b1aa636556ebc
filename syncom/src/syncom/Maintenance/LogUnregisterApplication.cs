/*
 * Holds one entry of the LOG_UNREGISTERAPPLICATION table: the application that was unregistered,
 * the one that asked for it, the date, the local IP, the machine name and the licence. LoadAll
 * selects every row and builds one instance per row through Fill. The class only reads entries; it
 * has no insert.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using ElsaNor;
using System.Data.SqlClient;
using System.Data.Common;
using BravaTor;

namespace syncom.Maintenance
{
    public class LogUnregisterApplication
    {
        #region Attributs
        string m_applicationUnregister = "";
        string m_applicationWhoUnregister = "";
        DateTime m_dateUnregister = DateTime.MinValue;
        string m_localIP = "";
        string m_machineName = "";
        string m_licence="";
        /// <summary>
        /// Stays -1 unless Fill reads an ID; no property exposes it, so it is visible only inside
        /// the class.
        /// </summary>
        long m_id = -1;
        #endregion

        #region accès
        public string ApplicationUnregister { get { return m_applicationUnregister; }set { m_applicationUnregister = value; } }
        public string ApplicationWhoUnregister { get { return m_applicationWhoUnregister; } set { m_applicationWhoUnregister = value; } }
        public DateTime DateUnregister { get { return m_dateUnregister; } set { m_dateUnregister = value; } }
        public string LocalIP { get { return m_localIP; } set { m_localIP = value; } }
        public string MachineName { get { return m_machineName; } set { m_machineName = value; } }
        public string Licence { get { return m_licence; } set { m_licence = value; } }
        #endregion

        #region méthodes
        public void Fill(System.Data.DataRow _row)
        {
            m_applicationUnregister= _row["APPLICATION_UNREGISTER"].ToString();
            // ApplicationWhoUnregister is fed from the APPLICATION_ASKUNREGISTER column, not from
            // a column of the same name.
            m_applicationWhoUnregister= _row["APPLICATION_ASKUNREGISTER"].ToString();
            // A failed parse sets the date to DateTime.MinValue here, and a failed parse below
            // sets the id to 0.
            DateTime.TryParse(_row["DATE"].ToString(),out m_dateUnregister);
            m_localIP=_row["IPLOCAL"].ToString();
            m_machineName=_row["MACHINENAME"].ToString();
            m_licence = _row["LICENCE"].ToString();
            long.TryParse(_row["ID"].ToString(),out m_id);
        }
        #endregion

        #region méthodes Static

        /// <summary>
        /// Charger tout les logs de désinscription d'application
        /// </summary>
        /// <returns></returns>
        public static List<LogUnregisterApplication> LoadAll()
        {
            try
            {
              
                List<LogUnregisterApplication> retour = new List<LogUnregisterApplication>();
                DataSet dsUnregisterApplications = ElsaNor.ClassSQL.ExecuteAvecDataSet(@"SELECT ID
      ,APPLICATION_UNREGISTER
      ,APPLICATION_ASKUNREGISTER
      ,DATE
      ,IPLOCAL
    ,MACHINENAME
    ,LICENCE
        FROM LOG_UNREGISTERAPPLICATION 
         ");
                LogUnregisterApplication logUnregisterApp = new LogUnregisterApplication();
                // An empty result gives an empty list. Any exception, including one from a null
                // DataSet, is logged and turned into null.
                if (dsUnregisterApplications.Tables.Count > 0 && dsUnregisterApplications.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsUnregisterApplications.Tables[0].Rows)
                {
                    // A fresh instance per row keeps the list entries distinct; the instance
                    // created before the loop is never added.
                    logUnregisterApp = new LogUnregisterApplication();
                    logUnregisterApp.Fill(dr);
                    retour.Add(logUnregisterApp);
                }
                }
                return retour;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Exception dans le chargement des applications supprimé." + ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.Erreur);
                return null;
            }
        }
        #endregion
    }
}
