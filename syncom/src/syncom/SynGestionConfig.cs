/*
 * Holds the service's timer intervals, purge settings, flags and paths as static values with
 * built-in defaults, and Read overwrites them from the appSettings section of the configuration
 * file. Each property is a plain get/set over a private static field, so any code can change a
 * value at runtime and every later reader sees that change. Read must run before consumers take
 * their values for the configuration file to have any effect. A key that is absent or empty leaves
 * the current value untouched, while a key that fails to parse resets the value to a fixed
 * fallback. Timer values are milliseconds, as the inline comments show.
 */
using System.Configuration;

namespace syncom
{
    public static class SynGestionConfig
    {
        /// <summary>
        /// Starts at 3000 ms (3 s) and is read from TimerCurseur; an unparsable value gives 10000
        /// ms, not the 3000 initial value.
        /// </summary>
        public static double IntervalTimerCurseur
        {
            get { return m_intervalTimerCurseur; }
            set { m_intervalTimerCurseur = value; }
        }
        /// <summary>
        /// Read from TimerVerifyWS; 25000 ms is 25 s, both as initial value and as fallback.
        /// </summary>
        public static double IntervalTimerVerifie
        {
            get { return m_intervalTimerVerifie; }
            set { m_intervalTimerVerifie = value; }
        }
        /// <summary>
        /// Read from TimerRestartIIS; 1800000 ms is 30 min, and the fallback 30 * 60000 equals the
        /// same 1800000.
        /// </summary>
        public static double IntervalTimerRestart
        {
            get { return m_intervalTimerRestart; }
            set { m_intervalTimerRestart = value; }
        }

        /// <summary>
        /// Read from TimerPurge; 10000 ms is 10 s.
        /// </summary>
        public static double IntervalTimerPurge
        {
            get { return m_intervalTimerPurge; }
            set { m_intervalTimerPurge = value; }
        }

        /// <summary>
        /// Read from TimerPurgeMessageTraites, with the same 10 s default and fallback as
        /// IntervalTimerPurge.
        /// </summary>
        public static double IntervalTimerPurgeMessageTraites
        {
            get { return m_intervalTimerPurgeMessageTraites; }
            set { m_intervalTimerPurgeMessageTraites = value; }
        }

        /// <summary>
        /// Read from TimerPurgeDeadApplication; 43200000 ms is 12 h.
        /// </summary>
        public static double IntervalTimerPurgeDeadApplication
        {
            get { return m_intervalTimerPurgeDeadApplication; }
            set { m_intervalTimerPurgeDeadApplication = value; }
        }

        /// <summary>
        /// Read from the key spelled TimerPurgeExportVm3, with a lower-case m; 1800000 ms is 30
        /// min.
        /// </summary>
        public static double IntervalTimerPurgeExportVM3
        {
            get { return m_intervalTimerPurgeExportVM3; }
            set { m_intervalTimerPurgeExportVM3 = value; }
        }

        /// <summary>
        /// Off by default; bool.TryParse accepts only the text true or false, in any letter case,
        /// so a value such as 1 fails and sets false.
        /// </summary>
        public static bool PurgeDeadApplicationsActive
        {
            get { return m_purgeDeadApplicationsActive; }
            set { m_purgeDeadApplicationsActive = value; }
        }

        /// <summary>
        /// A byte, so a configured value must lie in 0 to 255; for example 300 or -1 fails to parse
        /// and gives 15.
        /// </summary>
        public static byte PeriodPurgeDeadApplication
        {
            get { return m_periodPurgeDeadApplication; }
            set { m_periodPurgeDeadApplication = value; }
        }

        /// <summary>
        /// Read from BaseTest; an unparsable value gives false, the same as the initial value.
        /// </summary>
        public static bool BaseTest
        {
            get { return m_baseTest; }
            set { m_baseTest = value; }
        }
        /// <summary>
        /// Starts true, but an unparsable RelanceIIS value gives false, so a mistyped value turns
        /// it off rather than keeping the default.
        /// </summary>
        public static bool RelanceIIS
        {
            get { return m_relanceIIS; }
            set { m_relanceIIS = value; }
        }
        /// <summary>
        /// Read from DirectoryLog and taken verbatim, with no check that the directory exists.
        /// </summary>
        public static string DirectoryLogs
        {
            get { return m_directoryLogs; }
            set { m_directoryLogs = value; }
        }
        /// <summary>
        /// Read from the key TimerMessageSave, whose name differs from the property's; 3600000 ms
        /// is 1 h, as initial value and as fallback.
        /// </summary>
        public static double IntervalTimerPurgeMessageSave
        {
            get { return m_intervalTimerPurgeMessageSave; }
            set
            {
                m_intervalTimerPurgeMessageSave = value;
            }
        }
        /// <summary>
        /// An int read from NbMessagePurgeTraites; it is 500 by default and also 500 when the value
        /// fails to parse.
        /// </summary>
        public static int NbMessagePurgeTraites
        {
            get { return m_NbMessagePurgeTraites; }
            set { m_NbMessagePurgeTraites = value; }
        }

        /// <summary>
        /// Read from TimerPurgeArchives; 10800000 ms is 3 h.
        /// </summary>
        public static double IntervalTimerPurgeArchives
        {
            get { return m_intervalTimerPurgeArchives; }
            set { m_intervalTimerPurgeArchives = value; }
        }

        /// <summary>
        /// Kept as the raw text of PeriodKeepArchive, with no parsing; it is empty until a
        /// non-empty value is configured.
        /// </summary>
        public static string PeriodKeepArchive
        {
            get { return m_periodKeepArchive; }
            set { m_periodKeepArchive = value; }
        }

        /// <summary>
        /// Raw text from PathExportVM3, with a fixed local path as the default.
        /// </summary>
        public static string PathExportVM3
        {
            get { return m_pathExportVM3; }
            set { m_pathExportVM3 = value; }
        }

        /// <summary>
        /// Read from TimerPurgeMessageWithoutSenderApplication; 86400000 ms is 24 h.
        /// </summary>
        public static double IntervalTimerPurgeMessageWithoutSenderApplication
        {
            get { return m_intervalTimerPurgeMessageWithoutSenderApplication; }
            set { m_intervalTimerPurgeMessageWithoutSenderApplication = value; }
        }

        /// <summary>
        /// Read from TimerPurgeStatApplication; 43200000 ms is 12 h.
        /// </summary>
        public static double IntervalTimerPurgeStatApplication
        {
            get { return m_intervalTimerPurgeStatApplication; }
            set { m_intervalTimerPurgeStatApplication = value; }
        }

        /// <summary>
        /// Raw text read from the key spelled PeriodeKeekStatApplication, "3" by default; nothing
        /// here parses it as a number.
        /// </summary>
        public static string PeriodeKeepStatApplication
        {
            get { return m_periodeKeepStatApplication; }
            set { m_periodeKeepStatApplication = value; ;}
        }

        /// <summary>
        /// Raw text read from the key spelled PeriodeKeekExportVM3, "7" by default.
        /// </summary>
        public static string PeriodDayKeepExportVM3
        {
            get { return m_periodDayKeepExportVM3; }
            set { m_periodDayKeepExportVM3 = value; ;}
        }

        /// <summary>
        /// These initializers are the values in force until Read runs, and they stay in force for
        /// any key the configuration file leaves absent or empty.
        /// </summary>
        private static double m_intervalTimerCurseur = 3000;
        private static double m_intervalTimerVerifie = 25000;
        private static double m_intervalTimerRestart = 1800000;
        private static double m_intervalTimerPurge = 10000;
        private static double m_intervalTimerPurgeMessageTraites = 10000;
        private static double m_intervalTimerPurgeDeadApplication = 43200000;
        private static double m_intervalTimerPurgeExportVM3 = 1800000;
        private static double m_intervalTimerPurgeMessageWithoutSenderApplication = 86400000; 
        private static double m_intervalTimerPurgeStatApplication = 43200000; 

        private static bool m_purgeDeadApplicationsActive = false;
        private static byte m_periodPurgeDeadApplication = 15;
        private static bool m_baseTest = false;
        private static bool m_relanceIIS = true;
        /// <summary>
        /// Falls back to the working directory from BravaTor when no DirectoryLog key is
        /// configured.
        /// </summary>
        private static string m_directoryLogs = BravaTor.ClassConst.rep_travail;
        private static double m_intervalTimerPurgeMessageSave = 3600000; // 1 heure en milliseconde
        private static int m_NbMessagePurgeTraites = 500;
        private static double m_intervalTimerPurgeArchives = 10800000; // 3 heures
        private static string m_periodKeepArchive = "";
        private static string m_pathExportVM3 = "E:\\Binaires\\export";
        private static string m_periodeKeepStatApplication = "3";
        private static string m_periodDayKeepExportVM3 = "7";
        /// <summary>
        /// Every block tests its key for null and for empty, then parses it directly into the
        /// backing field through out. TryParse writes the type's default (0 or false) into that
        /// field when it fails, so each failure branch has to assign a fallback or the setting
        /// would be left at zero. Read does not reset fields to their initial values first, so
        /// calling it again only changes keys that are present.
        /// </summary>
        public static void Read()
        {
            if (ConfigurationManager.AppSettings["TimerCurseur"] != null && ConfigurationManager.AppSettings["TimerCurseur"] != "")
            {
                // Because this fallback is 10000 and the initial value is 3000, an unreadable
                // TimerCurseur and a missing one lead to different intervals.
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerCurseur"], out m_intervalTimerCurseur))
                {
                    m_intervalTimerCurseur = 10000;
                }
            }
            if (ConfigurationManager.AppSettings["TimerVerifyWS"] != null && ConfigurationManager.AppSettings["TimerVerifyWS"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerVerifyWS"], out m_intervalTimerVerifie))
                {
                    m_intervalTimerVerifie = 25000;
                }
            }
            if (ConfigurationManager.AppSettings["TimerRestartIIS"] != null && ConfigurationManager.AppSettings["TimerRestartIIS"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerRestartIIS"], out m_intervalTimerRestart))
                {
                    m_intervalTimerRestart = 30 * 60000;
                }
            }
            if (ConfigurationManager.AppSettings["TimerPurge"] != null && ConfigurationManager.AppSettings["TimerPurge"] != "")
            {
                // double.TryParse uses the current culture's number format, so the same text can
                // parse differently on machines with different regional settings.
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurge"], out m_intervalTimerPurge))
                {
                    m_intervalTimerPurge = 1 * 10000; // 10s
                }
            }
            if (ConfigurationManager.AppSettings["TimerPurgeMessageTraites"] != null && ConfigurationManager.AppSettings["TimerPurgeMessageTraites"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeMessageTraites"], out m_intervalTimerPurgeMessageTraites))
                {
                    m_intervalTimerPurgeMessageTraites = 1 * 10000; // 10s
                }
            }
            if (ConfigurationManager.AppSettings["TimerPurgeDeadApplication"] != null && ConfigurationManager.AppSettings["TimerPurgeDeadApplication"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeDeadApplication"], out m_intervalTimerPurgeDeadApplication))
                {
                    m_intervalTimerPurgeDeadApplication = 43200000;
                }
            }
            if (ConfigurationManager.AppSettings["PurgeDeadApplicationsActive"] != null && ConfigurationManager.AppSettings["PurgeDeadApplicationsActive"] != "")
            {
                if (!bool.TryParse(ConfigurationManager.AppSettings["PurgeDeadApplicationsActive"], out m_purgeDeadApplicationsActive))
                {
                    m_purgeDeadApplicationsActive = false;
                }
            }
            if (ConfigurationManager.AppSettings["PeriodPurgeDeadApplication"] != null && ConfigurationManager.AppSettings["PeriodPurgeDeadApplication"] != "")
            {
                // byte.TryParse rejects negative values and anything above 255; for example "300"
                // leaves 0 in the field until this branch restores 15.
                if (!byte.TryParse(ConfigurationManager.AppSettings["PeriodPurgeDeadApplication"], out m_periodPurgeDeadApplication))
                {
                    m_periodPurgeDeadApplication = 15;
                }
            }
            if (ConfigurationManager.AppSettings["BaseTest"] != null && ConfigurationManager.AppSettings["BaseTest"] != "")
            {
                if (!bool.TryParse(ConfigurationManager.AppSettings["BaseTest"], out m_baseTest))
                {
                    m_baseTest = false;
                }
            }

            if (ConfigurationManager.AppSettings["RelanceIIS"] != null && ConfigurationManager.AppSettings["RelanceIIS"] != "")
            {
                if (!bool.TryParse(ConfigurationManager.AppSettings["RelanceIIS"], out m_relanceIIS))
                {
                    m_relanceIIS = false;
                }
            }

            if (ConfigurationManager.AppSettings["DirectoryLog"] != null && ConfigurationManager.AppSettings["DirectoryLog"] != "")
            {
                // ToString on a string returns the same text; the path is used as given, with no
                // trimming or check.
                m_directoryLogs = ConfigurationManager.AppSettings["DirectoryLog"].ToString();
            }
            if (ConfigurationManager.AppSettings["TimerMessageSave"] != null && ConfigurationManager.AppSettings["TimerMessageSave"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerMessageSave"], out m_intervalTimerPurgeMessageSave))
                {
                    m_intervalTimerPurgeMessageSave = 3600000;
                }
            }
            if (ConfigurationManager.AppSettings["NbMessagePurgeTraites"] != null && ConfigurationManager.AppSettings["NbMessagePurgeTraites"] != "")
            {
                if (!int.TryParse(ConfigurationManager.AppSettings["NbMessagePurgeTraites"], out m_NbMessagePurgeTraites))
                {
                    m_NbMessagePurgeTraites = 500;
                }
            }

            if (ConfigurationManager.AppSettings["TimerPurgeArchives"] != null && ConfigurationManager.AppSettings["TimerPurgeArchives"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeArchives"], out m_intervalTimerPurgeArchives))
                {
                    m_intervalTimerPurgeArchives = 10800000; // 3 heures
                }
            }

            if (ConfigurationManager.AppSettings["TimerPurgeExportVm3"] != null && ConfigurationManager.AppSettings["TimerPurgeExportVm3"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeExportVm3"], out m_intervalTimerPurgeExportVM3))
                {
                    m_intervalTimerPurgeExportVM3 = 1800000; //  30 min 
                }
            }

            if (ConfigurationManager.AppSettings["PeriodKeepArchive"] != null && ConfigurationManager.AppSettings["PeriodKeepArchive"] != "")
            {
                // String settings are copied without validation, so any non-empty text replaces
                // the default.
                m_periodKeepArchive = ConfigurationManager.AppSettings["PeriodKeepArchive"];
            }

            if (ConfigurationManager.AppSettings["PathExportVM3"] != null && ConfigurationManager.AppSettings["PathExportVM3"] != "")
            {
                m_pathExportVM3 = ConfigurationManager.AppSettings["PathExportVM3"];
            }

            if (ConfigurationManager.AppSettings["TimerPurgeMessageWithoutSenderApplication"] != null && ConfigurationManager.AppSettings["TimerPurgeMessageWithoutSenderApplication"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeMessageWithoutSenderApplication"], out m_intervalTimerPurgeMessageWithoutSenderApplication))
                {
                    m_intervalTimerPurgeMessageWithoutSenderApplication = 86400000;
                }
            }

            if (ConfigurationManager.AppSettings["TimerPurgeStatApplication"] != null && ConfigurationManager.AppSettings["TimerPurgeStatApplication"] != "")
            {
                if (!double.TryParse(ConfigurationManager.AppSettings["TimerPurgeStatApplication"], out m_intervalTimerPurgeStatApplication))
                {
                    m_intervalTimerPurgeStatApplication = 43200000;
                }
            }

            // The key is spelled Keek, so an entry named PeriodeKeepStatApplication in the
            // configuration file would not be read here.
            if (ConfigurationManager.AppSettings["PeriodeKeekStatApplication"] != null && ConfigurationManager.AppSettings["PeriodeKeekStatApplication"] != "")
            {
                m_periodeKeepStatApplication = ConfigurationManager.AppSettings["PeriodeKeekStatApplication"];
            }

            if (ConfigurationManager.AppSettings["PeriodeKeekExportVM3"] != null && ConfigurationManager.AppSettings["PeriodeKeekExportVM3"] != "")
            {
                m_periodDayKeepExportVM3 = ConfigurationManager.AppSettings["PeriodeKeekExportVM3"];
            }
        }

    }
}
