/*
 * Holds one licence deactivation record (licence, who, date, id) and moves it to and from the
 * LOG_DESACTIVATELICENCE table. Insert writes the current fields as one SQL INSERT built by string
 * concatenation, with quotes in licence and who doubled by EscapeSql. Fill copies a DataRow back
 * into the fields. LoadAll selects the whole table and turns each row into a new instance through
 * Fill.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace syncom.Maintenance
{
    /// <summary>
    /// Classe permettant de stocké les actions de désactivation de licence
    /// </summary>
    public class LogDesactivateLicence
    {
        /// <summary>
        /// -1 marks an entry not read from the table; Fill overwrites it from the ID column, and
        /// Insert never uses it.
        /// </summary>
        long m_id = -1;
        string m_licence = "";
        DateTime m_dateDesactivate = DateTime.MinValue;
        string m_who="";

        #region Propriétés
        public long Id { get { return m_id; } set { m_id = value; } }
        public string Licence { get { return m_licence; } set { m_licence = value; } }
        public DateTime DateDesactivate { get { return m_dateDesactivate; } set { m_dateDesactivate = value; } }
        public string Who { get { return m_who; } set { m_who= value; } }
        #endregion


        #region Constructeur

        public LogDesactivateLicence()
        { }

        public LogDesactivateLicence(string licence,string who,DateTime date)
        {
            m_licence = licence;
            m_who = who;
            m_dateDesactivate = date;
        }
        #endregion

        #region méthodes
        public void Insert()
        {
            // A null or empty licence makes Insert do nothing, so no row is written and no error
            // is raised.
            if (string.IsNullOrEmpty(m_licence))
            {
                return;
            }
            // Licence and who have their single quotes doubled by EscapeSql, while the date is
            // written with DateTime's default string form, which follows the current culture.
            ElsaNor.ClassSQL.Execute("INSERT INTO LOG_DESACTIVATELICENCE(LICENCE,WHO,DATE) \r\n            VALUES('" + EscapeSql(m_licence) + "','" + EscapeSql(m_who) + "','" + m_dateDesactivate + "')");
        }
        
        public void Fill(System.Data.DataRow _row)
        {
            m_licence = _row["LICENCE"].ToString();
            m_who = _row["WHO"].ToString();
            // On a value that does not parse, TryParse writes the default, so the date becomes
            // DateTime.MinValue and the id becomes 0 rather than -1.
            DateTime.TryParse(_row["DATE"].ToString(), out m_dateDesactivate);
            long.TryParse(_row["ID"].ToString(), out m_id);
        }

        private static string EscapeSql(string _value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null stays null, and string concatenation then adds nothing
            // for it.
            return _value == null ? null : _value.Replace("'", "''");
        }
        #endregion

   

        #region Méthodes static

        /// <summary>
        /// Charger tout les logs de désactivation de licence
        /// </summary>
        /// <returns></returns>
        public static List<LogDesactivateLicence> LoadAll()
        {
            try
            {
                List<LogDesactivateLicence> retour = new List<LogDesactivateLicence>();
                // Fill reads columns by name, so only ID, LICENCE, WHO and DATE need to be present
                // in this column list.
                DataSet dsUnregisterApplications = ElsaNor.ClassSQL.ExecuteAvecDataSet(@"SELECT ID
      ,LICENCE
      ,WHO
      ,DATE
      ,ID
        FROM LOG_DESACTIVATELICENCE 
         ");
                LogDesactivateLicence logUnregisterApp = new LogDesactivateLicence();
                // An empty table gives an empty list; null is returned only after an exception is
                // caught and logged below, which includes a null DataSet.
                if (dsUnregisterApplications.Tables.Count > 0 && dsUnregisterApplications.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsUnregisterApplications.Tables[0].Rows)
                {
                    logUnregisterApp = new LogDesactivateLicence();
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
