/*
 * Defines ordered server log levels and a log entry that is written to and read back from the
 * LOGSERVEUR table. The static Debug, Trace, Info, Warn and Error helpers compare their level with
 * the shared static LevelLog threshold. When an entry passes, they build it with the machine name
 * and the current time and call Insert; skipped entries report true. Fatal bypasses the threshold
 * and stores the exception text. GetAllLog and GetAllLogByDate rebuild entries from rows through
 * Fill. Failures are written through Log.wsEcrire and surface as false or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using ElsaNor;
using System.Data;
using BravaTor;

namespace syncom.Maintenance
{
    /// <summary>
    /// The byte value orders the levels; the threshold checks compare it, and it is the number
    /// stored in the LEVEL column.
    /// </summary>
    public enum LevelLogServeur : byte
    {
        DEBUG = 0,
        TRACE = 1,
        INFO = 2,
        WARN = 3,
        ERROR = 4
    }

    public class LogServeur
    {
        #region attributs privés
        long m_id = -1;
        string m_message = "";
        string m_exception = "";
        string m_server = "";
        /// <summary>
        /// Left at DateTime.MinValue by the default constructor; both other constructors set it to
        /// DateTime.Now.
        /// </summary>
        DateTime m_date;
        string m_user = "";
        string m_site = "";
        LevelLogServeur m_level;   
        #endregion

        #region attributs static
        /// <summary>
        /// This process-wide minimum level is shared by all static helpers. Its default is DEBUG
        /// (0), so until it is set every level is written.
        /// </summary>
        public static LevelLogServeur LevelLog { get; set; }

        #endregion

        #region Propriétés
        public long Id { get { return m_id; } set { m_id = value; } }
        public DateTime Date { get { return m_date; } set { m_date = value; } }
        public LevelLogServeur Level { get { return m_level; } set { m_level = value; } }
        public string Message { get { return m_message; } set { m_message = value; } }
        public string Exception { get { return m_exception; } set { m_exception = value; } }
        public string Serveur { get { return m_server; } set { m_server = value; } }
        public string User { get { return m_user; } set { m_user = value; } }
        public string Site { get { return m_site; } set { m_site = value; } }

        #endregion
        #region Constructeurs
        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        public LogServeur()
        { }
        /// <summary>
        /// Constructeur d'un log serveur sans exception
        /// </summary>
        /// <param name="message">message à stocker</param>
        /// <param name="serveur">Nom du serveur</param>
        /// <param name="user">Utilisateur ayant générer le log</param>
        /// <param name="site">site associé à l'utilisateur</param>
        /// <param name="level">Level du log</param>
        public LogServeur(string message, string serveur, string user, string site, LevelLogServeur level)
        {
            m_message = message;
            m_server = serveur;
            m_level = level;
            m_user = user;
            // The timestamp is the local time when the entry is constructed, not when it is
            // inserted.
            m_date = DateTime.Now;
            m_site = site;
         }
         /// <summary>
         /// Constructeur d'un log serveur avec exception
         /// </summary>
         /// <param name="message">message à stocker</param>
         /// <param name="serveur">Nom du serveur</param>
         /// <param name="user">Utilisateur ayant générer le log</param>
         /// <param name="site">site associé à l'utilisateur</param>
         /// <param name="level">Level du log</param>
        public LogServeur(string message, string exception, string serveur, string user, string site, LevelLogServeur level)
        {
            m_message = message;
            m_server = serveur;
            m_level = level;
            m_user = user;
            m_date = DateTime.Now;
            m_site = site;
            m_exception = exception;
        }
        #endregion

        #region méthodes

        /// <summary>
        /// Insertion en base du log en cours.
        /// </summary>
        /// <returns></returns>
        public bool Insert()
        {
            //Insertion du log
            try
            {
                // Level is stored as its byte value and the date in a culture-independent ISO 8601
                // text form; the message and exception have quotes doubled here directly, so a null one
                // throws and false is returned.
                return ClassSQL.Execute(@"INSERT INTO LOGSERVEUR(LEVEL,DATE,[USER],SERVER,SITE,MESSAGE,EXCEPTION)
                VALUES (" + (byte)m_level + ",'" + m_date.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture) + "','" + EscapeSql(m_user) + "','" + EscapeSql(m_server) + "','" + EscapeSql(m_site) + "','" + m_message.Replace("'", "''") + "','" + m_exception.Replace("'", "''") + "')");
            }
            catch (Exception e)
            {
                // An insert failure is reported through the separate Log writer rather than
                // LOGSERVEUR, so a failing table does not lead back into this class.
                Log.wsEcrire("Erreur dans l'insertion d'un log serveur." + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.Erreur);
                return false;
            }

        }

        /// <summary>
        /// Doubles single quotes, e.g. d'Arc becomes d''Arc; null stays null and adds nothing to
        /// the concatenated statement.
        /// </summary>
        private static string EscapeSql(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        #endregion

        #region méthodes statiques
        public static bool Debug(string message, string user, string site)
        {
            // LevelLog > 0 is the same test as LevelLog > DEBUG: any threshold above DEBUG skips
            // the entry.
            if (LevelLog > 0)
            {
                return true;
            }
            LogServeur log = new LogServeur(message, Environment.MachineName, user, site, LevelLogServeur.DEBUG);
            return log.Insert();
        }

        public static bool Trace(string message, string user, string site)
        {
            // With LevelLog at INFO (2), 2 > 1 holds and Trace returns without writing, while Info
            // (2 > 2 is false) and Warn still insert.
            if (LevelLog > LevelLogServeur.TRACE)
            {
                // A skipped entry still returns true, so callers cannot tell it apart from a
                // successful insert.
                return true;
            }
            LogServeur log = new LogServeur(message, Environment.MachineName, user, site, LevelLogServeur.TRACE);
            return log.Insert();
        }

        public static bool Info(string message, string user, string site)
        {
            if (LevelLog > LevelLogServeur.INFO)
            {
                return true;
            }
            LogServeur log = new LogServeur(message, Environment.MachineName, user, site, LevelLogServeur.INFO);
            return log.Insert();
        }

        public static bool Warn(string message, string user, string site)
        {
            if (LevelLog > LevelLogServeur.WARN)
            {
                return true;
            }
            LogServeur log = new LogServeur(message, Environment.MachineName, user, site, LevelLogServeur.WARN);
            return log.Insert();
        }
        public static bool Error(string message, string user, string site)
        {
            if (LevelLog > LevelLogServeur.ERROR)
            {
                return true;
            }
            LogServeur log = new LogServeur(message, Environment.MachineName, user, site, LevelLogServeur.ERROR);
            return log.Insert();
        }
        /// <summary>
        /// Pour les logs de ce niveau, obligatoirement une exception est stocké
        /// </summary>
        /// <param name="message"></param>
        /// <param name="user"></param>
        /// <param name="site"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool Fatal(string message, string user, string site,Exception ex=null)
        {
            // Without an exception the builder stays empty, and an empty string is stored in
            // EXCEPTION.
            StringBuilder except = new StringBuilder();
            if (ex!=null)
            {
                except.AppendLine(ex.Message);
            except.AppendLine(ex.StackTrace);
            }

            // The entry is stored with level ERROR (4) and is never filtered by LevelLog, unlike
            // the helpers above.
            LogServeur log = new LogServeur(message,except.ToString(), Environment.MachineName, user, site, LevelLogServeur.ERROR);
            return log.Insert();
        }

        public static List<LogServeur> GetAllLog()
        {
            try
            {
                List<LogServeur> logs = new List<LogServeur>();
                DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT [ID]\r\n      ,[DATE]\r\n      ,[LEVEL]\r\n      ,[SERVER]\r\n      ,[SITE]\r\n      ,[USER]\r\n      ,[MESSAGE]\r\n      ,[EXCEPTION]\r\n  FROM [dbo].[LOGSERVEUR]");
                // A null or tableless DataSet gives an empty list; null is returned only after a
                // caught exception.
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    LogServeur log = new LogServeur();
                    foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    log = new LogServeur();
                    log.Fill(dr);
                        logs.Add(log);
                }
                }
                return logs;
            }
            catch (Exception ex)
            {
                
                Log.wsEcrire("Erreur dans la récupération de tout les LOGs"+ex.Message+Environment.NewLine+ex.StackTrace, Log.NIVEAULOG.Erreur);
                return null;
            }
        }

        public static List<LogServeur> GetAllLogByDate(DateTime date)
        {
            try
            {
                List<LogServeur> logs = new List<LogServeur>();
                // Only entries strictly after the given date are read; the date is embedded as
                // culture-independent ISO 8601 text, as in Insert.
                DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT [ID]\r\n      ,[DATE]\r\n      ,[LEVEL]\r\n      ,[SERVER]\r\n      ,[SITE]\r\n      ,[USER]\r\n      ,[MESSAGE]\r\n      ,[EXCEPTION]\r\n  FROM [dbo].[LOGSERVEUR]\r\nWHERE [DATE] >'" + date.ToString("yyyy-MM-dd'T'HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'");
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    // Each row gets its own instance; the one created before the loop is replaced
                    // on the first row and never added.
                    LogServeur log = new LogServeur();
                    foreach (DataRow dr in ds.Tables[0].Rows)
                     {
                    log = new LogServeur();
                    log.Fill(dr);
                        logs.Add(log);
                }
                }
                return logs;
            }
            catch (Exception ex)
            {

                Log.wsEcrire("Erreur dans la récupération de tout les LOGs" + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.Erreur);
                return null;
            }
        }

        private void Fill(DataRow _row)
        {
            // Fill is private, so entries are rebuilt from rows only by the two loaders above,
            // which must select every column read here.
            long.TryParse(_row["ID"].ToString(), out m_id);
            byte temp = 0;
            // If a LEVEL value does not parse as a byte, e.g. 300, temp becomes 0 and the entry
            // reads back as DEBUG. A value such as 7 parses and is cast to an undefined level.
            byte.TryParse(_row["LEVEL"].ToString(),out temp);
            m_level =(LevelLogServeur)temp;
            m_server = _row["SERVER"].ToString();
            // On a failed parse the date becomes DateTime.MinValue, and above a failed ID becomes
            // 0.
            DateTime.TryParse(_row["DATE"].ToString(), out m_date);
            m_site = _row["SITE"].ToString();
            m_message = _row["MESSAGE"].ToString();
             m_exception = _row["EXCEPTION"].ToString();
            m_user = _row["USER"].ToString();
        }
        #endregion
    }
}
