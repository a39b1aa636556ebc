/*
 * Holds the process-wide static settings of the service and its VM3 maintenance operations. The
 * settings are created when the type loads, and two of them are read from config.ini through
 * ms_myIni. The VM3 methods set or read the per-application AUTO_EXPORT_ACTIF flag in
 * VM3_CORRESPONDENCE, and they remove a licence's binary export file after checking that its path
 * stays inside the export folder. CleanInfosVm3 combines that file removal with deleting the
 * licence's VM3_USINGCONSTRAINT rows. PostLireMessagesPrioCommand broadcasts a registered window
 * message, and it registers that message only on the first call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Ionic.Zip;
using SynConst;
using SynFTP;
using BrideVex;
using RensaVan;
using SynRegister;
using SynSecure;
using ElsaNor;
using BravaTor;
using SynXML;
using static BravaTor.Log;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        #region variables membres
        /// <summary>
        /// Static initializers in one file run in textual order, so this ini file is opened before
        /// the NBMAX and NBMAXDEMANDEMESSAGE reads below. If it were declared after them, those
        /// reads would find a null field and type initialization would fail.
        /// </summary>
        public static IniFile ms_myIni = new IniFile(ClassConst.rep_travail + "config.ini");
        private static SynConfig ms_config = new SynConfig();
        private static string ms_nomApp = Process.GetCurrentProcess().ProcessName;
        private static bool ms_EstChezGardario = false;
        private static string ms_exetermine = @"C:\vega5\Outils\Synchro\ExeTermine.exe";
        private static bool ms_bo_AddGare = false;
        private static bool ms_bo_purgemessagetraitesstart = false;
        private static bool ms_bo_purgemessagetraitesreseaustart = false;
        private static bool ms_bo_purgestart = false;
        private static bool ms_bo_purgeMPstart = false;
        /// <summary>
        /// Kept as the raw string from the SERVICE section. No parsing happens here, so the code
        /// that uses it must convert it and handle an empty value.
        /// </summary>
        private static string ms_str_NbMessagesMaxEnvoi = ms_myIni.IniReadValue("SERVICE", "NBMAX");
        private static string ms_exetestVersion = @"C:\vega5\Outils\Synchro\VerifieVersionSynchronisation.exe";
        private static List<string> ms_listBinaireEncours = new List<string>();
        /// <summary>
        /// The key and the vector are derived once, when the type loads, and cannot be reassigned
        /// afterwards.
        /// </summary>
        private static readonly string cleCrypte = Const.GetKey("abcdefg12345hi67");
        private static readonly string vecteurCrypte = Const.GetVector("abcdefg12345hi67");
        private static string ms_str_NbMessagesMaxDemandeReception = ms_myIni.IniReadValue("SERVICE", "NBMAXDEMANDEMESSAGE");
        private static bool ms_bo_ExportRunning = false;
        // les fichiers binaires exportes avec Synchro VM3 sont dans un seul fichier (true) 
        // ou des fichiers separes (false) - defaut true
        private static bool ms_bo_ExportInSingleFile = true;
        private static ExportType ms_ExportType = ExportType.NONE;
        private static string ms_str_FileExportName = "";
        private static string ms_str_MontparnasseCible = "";

        /// <summary>
        /// Starts null; no archive exists until some code assigns one.
        /// </summary>
        private static Ionic.Zip.ZipFile _BinariesExportZip = null;
        #endregion

        #region VM3
        /// <summary>
        /// Mise a jour d'un pc pour exporter au retour les informations vm3.
        /// </summary>
        public bool SetAutoExportVM3(string application, bool flag)
        {
            try
            {
                // Convert.ToByte turns true into 1 and false into 0. The method returns whatever
                // ClassSQL.Execute reports, and any exception is logged at the maximum level and
                // returned as false.
                return ClassSQL.Execute($"UPDATE VM3_CORRESPONDENCE SET AUTO_EXPORT_ACTIF={Convert.ToByte(flag)} WHERE DORSATIX_APPLICATION_ID='{EchapperSql(application)}'");
            }
            catch (Exception ex)
            {
                Log.wsMobileEcrire($"Erreur lorsque l'on veut mettre à jour le flag AUTO_EXPORT_ACTIF à {flag} pour {application} {Environment.NewLine}{ex.Message}{Environment.NewLine}{ex.StackTrace}", Log.NIVEAULOG.NIVEAU_MAX);
                return false;
            }
        }
        /// <summary>
        /// Retourne l'état du flag pour exporter au retour VM3 un agent
        /// </summary>
        public bool GetAutoExportVM3(string application)
        {
            DataSet ds = ClassSQL.ExecuteAvecDataSet($"SELECT AUTO_EXPORT_ACTIF FROM VM3_CORRESPONDENCE WHERE DORSATIX_APPLICATION_ID='{EchapperSql(application)}'");
            // A null DataSet, a missing table and an unknown application all return false, which
            // means "not enabled".
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                return false;
            }
            // The cell goes through its string form, so it must read as True or False (case
            // ignored). Anything else makes bool.Parse throw, and this method, unlike the setter,
            // has no catch.
            return bool.Parse(ds.Tables[0].Rows[0]["AUTO_EXPORT_ACTIF"].ToString());
        }

        /// <summary>
        /// Suppression du fichier de la licence dans le repertoire d'export des binaires VM3.
        /// </summary>
        public bool DeleteExportVM3(string licence)
        {
            try
            {
                Log.wsEcrire($"On va supprimer l'export VM3 pour {licence}", Log.NIVEAULOG.NIVEAU_MIN);
                string dossier = ClassConst.rep_WsExportVM3(ClassSQL.BaseTest);
                // For example, licence L01 gives the export folder plus L01 followed by the VM3
                // binary extension.
                string file = Path.Combine(dossier, licence + ClassConst.EXTENSIONBINARYFILEVM3);
                // An empty folder falls back to the current directory. A separator is appended so
                // the prefix test below compares whole folder names: a root of C:\exp becomes
                // C:\exp\, so C:\exp2\x no longer matches.
                string racine = Path.GetFullPath(string.IsNullOrEmpty(dossier) ? "." : dossier);
                if (!racine.EndsWith(Path.DirectorySeparatorChar.ToString()) && !racine.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    racine += Path.DirectorySeparatorChar;
                }
                // A licence that holds ".." or a separator can resolve outside the folder. Such a
                // path is logged and refused, and nothing is deleted.
                if (!Path.GetFullPath(file).StartsWith(racine, StringComparison.OrdinalIgnoreCase))
                {
                    Log.wsEcrire($"Licence {licence} invalide pour le repertoire d'export VM3", Log.NIVEAULOG.NIVEAU_MAX);
                    return false;
                }
                if (File.Exists(file))
                {                  
                    File.Delete(file);
                }                
                // Success means the file is absent afterwards. A licence with no export file
                // therefore returns true, and so does a second call for the same licence.
                return !File.Exists(file);
            }
            catch (Exception ex)
            {
                Log.wsEcrire($"Erreur dans la suppression du fichier d'export initial pour {licence} :" + ex.Message + ex.StackTrace, Log.NIVEAULOG.NIVEAU_MAX);
                return false;
            }
        }

        /// <summary>
        /// Nettoyage de l'ensemble des informations liées à la licence dans les tables VM3.
        /// </summary>
        public bool CleanInfosVm3(string licence)
        {
            bool pas_erreur = true;
            try
            {
                Log.wsEcrire($"On va nettoyer les informations de VM3 pour {licence}", Log.NIVEAULOG.NIVEAU_MIN);
                // The non-short-circuit & lets the SQL delete run even when the file removal
                // failed. The result is true only if both steps succeeded.
                pas_erreur = pas_erreur & DeleteExportVM3(licence);
                string query = $"DELETE FROM VM3_USINGCONSTRAINT WHERE LICENCE='{EchapperSql(licence)}'";
                return pas_erreur & ClassSQL.Execute(query);
            }
            catch (Exception ex)
            {
                Log.wsEcrire($"Erreur dans le nettoyage des informations VM3 pour {licence} :" + ex.Message + ex.StackTrace, Log.NIVEAULOG.NIVEAU_MAX);
                return false;
            }
        }
        /// <summary>
        /// Suppression de la correspondance d'une application, attention, on supprime pas les infos "licence".
        /// </summary>
        public bool DeleteVm3Correspondence(string application)
        {
            try
            {
                Log.wsEcrire($"On va supprimer la correspondance VM3 pour {application}", Log.NIVEAULOG.NIVEAU_MIN);
                // Only the correspondence row goes; the licence file and its constraint rows are
                // handled by CleanInfosVm3.
                return ClassSQL.Execute($"DELETE FROM VM3_CORRESPONDENCE WHERE DORSATIX_APPLICATION_ID='{EchapperSql(application)}'");
            }
            catch (Exception ex)
            {
                Log.wsEcrire($"Erreur dans la suppression de la correspondance VM3 pour {application} :" + ex.Message + ex.StackTrace, Log.NIVEAULOG.NIVEAU_MAX);
                return false;
            }
        }
        #endregion

        internal void PostLireMessagesCommand()
        {
        }

        /// <summary>
        /// -1 means the window message is not registered yet. After the first call it caches the id
        /// returned by Windows.
        /// </summary>
        private static int miMessagePrioSyncomForSynchrone = -1;
        public static void PostLireMessagesPrioCommand()
        {
            if (miMessagePrioSyncomForSynchrone == -1)
                miMessagePrioSyncomForSynchrone = RegisterWindowMessage("NEW_MESSAGE_SYNC_PRIO");

            // 0xFFFF is the Win32 broadcast handle, so the message is posted to all top-level
            // windows with wParam 997 and lParam 0.
            SynCom.PostMessage(0xFFFF, miMessagePrioSyncomForSynchrone, 997, 0);
        }


        /// <summary>
        /// The enum is stored as a byte. MONTPARNASSE is an alias whose value is 3, so it compares
        /// equal to MESSAGETRANSFERTLOCALINSINGLEFILE, and ToString on that value may return either
        /// name.
        /// </summary>
        public enum ExportType : byte
        {
            NONE = 0,
            VM3LOCAL = 1, VM3SENDONSERVER = 2,
            MESSAGETRANSFERTLOCALINSINGLEFILE = 3,
            /// <summary>
            /// Export des messages vers une autre gare (transfert local en un seul fichier)
            /// </summary>
            MONTPARNASSE = MESSAGETRANSFERTLOCALINSINGLEFILE
        }
    }
}
