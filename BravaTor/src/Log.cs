/*
 * Appends timestamped text lines to daily log files under ClassConst.rep_log, with one family of
 * files for each subsystem. Static initialisation opens config.ini in the working folder and reads
 * whether INFO lines are written and whether bench timing is on; these flags then stay fixed for
 * the life of the process. Each public writer builds a file name, usually yyyyMMdd plus a suffix,
 * with a TEST variant for web-service test mode. It then hands the text to _ecrire, which echoes
 * it to the console, filters INFO lines, formats by level and appends. Write errors are swallowed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Configuration;
using NLog;

namespace BravaTor
{
    public static class Log
    {
    #region Events
        /// <summary>
        /// There are only five distinct values and every other name is an alias, so WARNING and
        /// NORMAL, for example, equal MESSAGE and are formatted like it.
        /// </summary>
        public enum NIVEAULOG
        {
            INFO = 0,
            EXCEPTION,
            ERREUR,
            MESSAGE,
            DEBUG,
            // autres noms des niveaux ci-dessus
            Information = INFO, INFOS = INFO, info = INFO, DETAIL = INFO, TRAITEMENT = INFO,
            ERROR = ERREUR, Erreur = ERREUR, ERR = ERREUR, NIVEAU_ERR = ERREUR, BRAVATOR_ERROR = ERREUR,
            CRITIQUE = ERREUR, LogRougeEtoile = ERREUR, NIVEAU_MAX = ERREUR,
            FATAL = EXCEPTION, LOGFATAL = EXCEPTION, FATALERROR = EXCEPTION,
            WARNING = MESSAGE, WARN = MESSAGE, MESSAGEWARNING = MESSAGE, AVERTISSEMENT = MESSAGE, Avertissement = MESSAGE,
            NORMAL = MESSAGE, MINIMAL = MESSAGE, NIVEAU_MIN = MESSAGE, MESSAGEINFORMATION = MESSAGE,
            TOUT = MESSAGE, ALL = MESSAGE, Gros_Evenement_pas_fatal = MESSAGE, CESURE = MESSAGE,
            TEST = DEBUG, ldtemps = DEBUG
        }
        #endregion
    #region variables static
        /// <summary>
        /// Reading config.ini here means Log's first use touches rep_travail; IniFile's bench calls
        /// re-enter Log while bo_Bench is still false, so those calls return early.
        /// </summary>
        static IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
        /// <summary>
        /// Only the exact value "1" under [LOG] NIVEAU1 turns on INFO lines; any other value makes
        /// _ecrire drop them.
        /// </summary>
        static bool EcrireInfo = (myIni.IniReadValue("LOG", "NIVEAU1") == "1");
        static bool bo_Bench = myIni.IniReadValue("LOG", "BENCH") == "1";
        /// <summary>
        /// Put in front of every written line so that lines from different processes in one file
        /// can be told apart.
        /// </summary>
        static string nomApp=System.Diagnostics.Process.GetCurrentProcess().ProcessName ;
        #endregion
        #region trace debug
        public static bool DebugMode = false;
        public static bool TestWS = false;
        public static bool LogVerbeux { get { return EcrireInfo; } }
        public static void bench (string quoi)
        {
            // Bench lines are written at MESSAGE level so the INFO filter cannot hide them once
            // BENCH=1.
            if (!bo_Bench) return;
            _ecrire(quoi, Log.NIVEAULOG.MESSAGE, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-bench.txt");
        }
        public static void wsEcrire(string texte, NIVEAULOG niveau = NIVEAULOG.INFO)
        {
            // The TEST file is chosen only when ModeWebService is set; otherwise EnModeTest is not
            // consulted at all.
            if (ClassConst.ModeWebService && EnModeTest())
                _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "TEST-ws_log.txt");
            else
      _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-ws_log.txt");
        }
        public static void MessageReseauEcrire(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-network_log.txt");
        }
        public static void EcrireRoot(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-root_log.txt");
        }
        private static object lockecrirelog = new object();
        public static void Ecrire(string texte, NIVEAULOG niveau = NIVEAULOG.INFO)
        {
            // This lock only makes callers of Ecrire wait for each other; no other writer shares
            // it.
            lock (lockecrirelog)
            {
                if (ClassConst.ModeWebService && EnModeTest())
                    _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "TEST-log.txt");
                else
                    _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-log.txt");
            }
        }
        public static void EcrireSyncClient(string texte, NIVEAULOG niveau,string ch_V_Guid )
        {
           
                   
                    // The client identifier is part of the file name, which gives one file per
                    // client per day, for example SyncClientLog-yyyyMMdd-<guid>.txt.
                    _ecrire(texte, niveau, ClassConst.rep_log + "SyncClientLog-" + DateTime.Now.ToString("yyyyMMdd")+"-"+ ch_V_Guid +".txt");
               
        }
        private static object lockecrireSQLlog = new object();
        public static void EcrireSQL(string texte, NIVEAULOG niveau)
        {
            lock (lockecrireSQLlog)
            {
                if (ClassConst.ModeWebService && EnModeTest())
                    _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "TEST-SQLERRORlog.txt");
                else
                    _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SQLERRORlog.txt");
            }
        }
        public static void EcrireSyncServ(string texte, NIVEAULOG niveau = NIVEAULOG.INFO)
        {
            // With DebugMode on, the line is printed here and again by _ecrire, so it appears
            // twice on the console.
            if (DebugMode)
                    Console.WriteLine("{0} : {1}", niveau.ToString() , texte);
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd")+"-syncServer.txt");
        }

        public static void EcrireSynFTP(string sData, NIVEAULOG eLevel)
        {
            _ecrire(sData, eLevel, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd")+"-synFTP.txt");
        }

        public static void EcrireSynchroLocalReception(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SynchroLocalReception.txt");
        }
        public static void EcrireSynchroPrioritaire(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SynchroPrioritaire.txt");
        }
        public static void EcrireSynchroLocalEmission(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SynchroLocalEmission.txt");
        }
        public static void EcrireSynchroDistante(string texte, NIVEAULOG niveau = NIVEAULOG.INFO)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SynchroDistante.txt");
        }

        public static void EcrireLogConnexionServeurDistant(string texte)
        {
            // Unlike the other writers, this file name has no date, so one file collects lines
            // from every day.
            _ecrire(texte, NIVEAULOG.MESSAGE, ClassConst.rep_log + "LogConnexionServeurDistant.log");
        }

        public static void wsMobileEcrire(string texte, NIVEAULOG niveau = NIVEAULOG.INFO)
        {
            if (ClassConst.ModeWebService && EnModeTest())
                _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-TEST-wsmobile_log.txt");
            else
                _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-wsmobile_log.txt");
        }

        public static void HttpEcrire(string texte, NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-Loghttp.txt");
        }
        #endregion

        public static void DebugEcrire(string texte, bool test = true)
        {
            // The test flag chooses between DebugTest and DebugProd only in web-service mode;
            // outside it, both cases write to one Debug.log.
            if (ClassConst.ModeWebService)
            {
                if (test)
                    _ecrire(texte, NIVEAULOG.MESSAGE, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-DebugTest.log");
                else
                    _ecrire(texte, NIVEAULOG.MESSAGE, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-DebugProd.log");
            }
            else
            {
                _ecrire(texte, NIVEAULOG.MESSAGE, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-Debug.log");
            }
        }

        /// <summary>
        /// retourne true si on est en mode Test
        /// </summary>
        static bool EnModeTest()
        {
            // A non-empty Test app setting overrides TestWS; Boolean.Parse accepts true or false
            // in any letter case, and a value such as "1" throws FormatException out to the
            // calling writer.
            if (System.Configuration.ConfigurationManager.AppSettings == null)
                return TestWS;
            if (System.Configuration.ConfigurationManager.AppSettings["Test"] != null && System.Configuration.ConfigurationManager.AppSettings["Test"] != "")
                return Boolean.Parse(System.Configuration.ConfigurationManager.AppSettings["Test"]);
            return TestWS;
        }

      
        /// <summary>
        /// Mise en forme du message et écriture dans le fichier
        /// </summary>
        static void _ecrire(string texte, Log.NIVEAULOG niveau, string fichier)
        {
            try
            {
                // Each call prints to the console first, even when the text is empty or the INFO
                // filter later drops the line.
                Console.WriteLine(niveau + " : " + texte);
                if (!string.IsNullOrEmpty(texte) && !string.IsNullOrEmpty(fichier))
                {

                    texte = nomApp + " : " + texte;
                    if (niveau == NIVEAULOG.INFO)
                    {
                        if (EcrireInfo == false)
                            return;
                    }
                    try
                    {
                        StreamWriter sw;
                        // Append mode creates the file when it is absent, and the writer is closed
                        // after a single line, so each call opens the file again; if opening
                        // fails, the line is dropped by the empty catch.
                        sw = new StreamWriter(fichier, true);
                        string lib = DateTime.Now.ToShortDateString();
                        lib += " " + DateTime.Now.ToShortTimeString();
                        // Seconds and milliseconds are added without padding, so 5 s and 7 ms
                        // appear as ":5:7: " after the short time.
                        lib += ":" + DateTime.Now.Second + ":" + DateTime.Now.Millisecond + ": ";
                        switch (niveau)
                        {
                            case Log.NIVEAULOG.ERREUR:
                                texte = lib + " : ERREUR : " + texte;
                                break;
                            case Log.NIVEAULOG.EXCEPTION:
                                // Environment.StackTrace is taken here, inside the logger, so its
                                // top frames are _ecrire and the writer that called it.
                                texte = lib + " : EXCEPTION : " + texte + Environment.NewLine + "StackTrace: " + Environment.StackTrace;
                                break;
                            default:
                                texte = lib + " : " + texte;
                                break;
                        }
                        sw.WriteLine(texte);
                        sw.Close();
                    }
                    catch
                    {
                    }
                }
            }
            catch 
            { }
        }

        public static void EcrireLock(string texte, Log.NIVEAULOG niveau)
        {
            _ecrire(texte, niveau, ClassConst.rep_log + DateTime.Now.ToString("yyyyMMdd") + "-SynchroLock.txt");
        }
    }
}
