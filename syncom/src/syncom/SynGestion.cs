/*
 * Runs recurring maintenance for a message database and the local web service host, using
 * System.Timers timers whose intervals come from SynGestionConfig. Init reads the configuration,
 * builds and starts the timers, picks the service URL and the test or production database, can
 * restart the web server and check the service, and then watches the executable's folder so that
 * an edit to the application config rebuilds every timer. Most Elapsed handlers disable their own
 * timer, copy SynGestionConfig.BaseTest into the shared static ClassSQL.BaseTest, work through a
 * new SynCom, and re-enable the timer. Results and errors leave only through the three static
 * events, and the large message purge runs on its own thread.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Net.Mail;
using System.Threading;
using System.Timers;

using BravaTor;
using ElsaNor;
using SynSecure;

namespace syncom
{
    /// <summary>
    /// Every member is static, so a process holds one set of timers and one watcher. StartTimer and
    /// StopTimer use the timer fields, which stay null until InitTimer has run.
    /// </summary>
    public static class SynGestion
    {
        /// <summary>
        /// Holds the address that VerifieWS gives the proxy. Init replaces it with the URLDONNEES
        /// app setting, or ClassConst.URLPROD when that setting is absent. A config reload does not
        /// change it again.
        /// </summary>
        static string url = "http://localhost:8080/WebServiceDonnees_deploy/ServiceDonnees.asmx";

        /// <summary>
        /// Timer pour le curseur
        /// </summary>
        private static System.Timers.Timer m_timerCurseur;

        /// <summary>
        /// Timer pour vérifier l'état du webservice
        /// </summary>
        private static System.Timers.Timer m_timerVerifie;

        /// <summary>
        /// Timer pour relancer IIS
        /// </summary>
        private static System.Timers.Timer m_timerRestart;

        /// <summary>
        /// Timer pour purger
        /// </summary>
        private static System.Timers.Timer m_timerPurge;

        /// <summary>
        /// Timer pour purger Messages Traités
        /// </summary>
        private static System.Timers.Timer m_timerPurgeMessageTraites;

        /// <summary>
        /// Timer pour purger les applications mortes
        /// </summary>
        private static System.Timers.Timer m_timerPurgeDeadApplications;

        /// <summary>
        /// Timer pour purger des anciennes sauvegardes de GESTRAN
        /// </summary>
        private static System.Timers.Timer m_timerPurgeSave;

        /// <summary>
        /// Timer pour purger des anciennes archives
        /// </summary>
        private static System.Timers.Timer m_timerPurgeArchives;

        /// <summary>
        /// Timer pour purger des anciens fichiers d'export de VM3
        /// </summary>
        private static System.Timers.Timer m_timerPurgeExportVM3;

        /// <summary>
        /// Timer pour purger depuis la table ApplicationsSaves les échanges qui n'ont pas d'applications
        /// </summary>
        private static System.Timers.Timer m_timerPurgeMessageWithoutSenderApplication;

        /// <summary>
        /// Timer pour purger les statistiques d'application
        /// </summary>
        private static System.Timers.Timer m_timerPurgeStatsApplication;

        /// <summary>
        /// Permet de gérer le restart de IIS.
        /// </summary>
        private static bool restartIISEnCours = false;

        private static object m_lockBaseTest = new object();

        /// <summary>
        /// Pour surveiller le fichier de config
        /// </summary>
        private static FileSystemWatcher m_Watcher = new FileSystemWatcher();

        /// <summary>
        /// Put in front of each event message to show which database is in use. It stays empty
        /// until Init reaches the BaseTest branch, so an error raised earlier in Init, such as from
        /// SynGestionConfig.Read, is reported without a prefix.
        /// </summary>
        private static string ms_prefixe = "";

        /// <summary>
        /// LaunchPurgeByTranche reads this config.ini in ClassConst.rep_travail on every purge
        /// launch, so the PURGE/DESACTIVE key can switch the purge off without a restart.
        /// </summary>
        static IniFile ms_myIni = new IniFile(ClassConst.rep_travail + "config.ini");

        /// <summary>
        /// The thread is built here but not started. A thread that was never started reports
        /// IsAlive as false, so the first LaunchPurgeByTranche replaces it with a fresh one and
        /// starts that. The tranche "000000" to "999999" covers every six-digit key.
        /// </summary>
        static Thread thT1 = new Thread
        (() =>
        {
            PurgeByTranche("000000", "999999", true);
        }
        );

        static Thread thT2 = new Thread
        (() =>
        {
            PurgeByTranche("200000", "999999", true);
        }
        );

        /// <summary>
        /// Un texte alimenté à chaque action puis envoyé à la logz
        /// </summary>
        public static event ChangedTexteDel OnTextActionMustChange;

        /// <summary>
        /// Etat IIS
        /// </summary>
        public static event ChangedTexteDel OnLibEtatMustChange;

        /// <summary>
        /// A chaque erreur
        /// </summary>
        public static event ChangedTexteDel OnErreur;

        /// <summary>
        /// The order matters: the configuration must be read before InitTimer, because every
        /// interval comes from it. Any exception skips the remaining steps, including the watcher
        /// setup, and is reported only through OnErreur.
        /// </summary>
        public static void Init()
        {
            try
            {
                //On lis le fichier de config
                SynGestionConfig.Read();
                // Later Log calls write into the logs folder taken from the configuration.
                ClassConst.rep_log = SynGestionConfig.DirectoryLogs;

                // initialisation timer
                InitTimer();
                //Demarrage timer
                StartTimer();

                // The ?? fallback applies only when the key is missing from appSettings. An empty
                // value is kept as it is.
                url = ConfigurationManager.AppSettings["URLDONNEES"] ?? ClassConst.URLPROD;
                ClassConst.ModeWebService = true;

                // la base qu'on test 
                ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

                // The prefix is chosen once here and is not recomputed when the config file is
                // reloaded.
                if (ElsaNor.ClassSQL.BaseTest == true)
                {
                    ms_prefixe = "Base Test : ";
                }
                else
                {
                    ms_prefixe = "Base Prod : ";
                }

                // When RelanceIIS is set, the server is restarted at startup and checked at once,
                // without waiting for the first m_timerVerifie tick.
                if (SynGestionConfig.RelanceIIS == true)
                {
                    restartIIS();
                    VerifieWS();
                }

                Log.EcrireSynchroDistante("On est en table séparé!!!!", Log.NIVEAULOG.DEBUG);

                //Demarrage du watcher pour modif à chaud des fichier config
                m_Watcher.Path = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // Changed fires for any file in the executable's folder. The handler drops every
                // name except the application config.
                m_Watcher.Changed += new FileSystemEventHandler(m_Watcher_Changed);
                // Events are enabled only after the handler is attached, so no change in between
                // is lost.
                m_Watcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke("" + ms_prefixe + "Erreur Init :" + e.Message + Environment.NewLine + e.StackTrace);
                }

            }
        }

        /// <summary>
        /// Builds a fresh timer for each job. System.Timers.Timer takes its interval in
        /// milliseconds, starts disabled and, with the default AutoReset, fires repeatedly once
        /// enabled. Because each instance is new, the -= on it finds no handler to remove, and each
        /// timer ends up with exactly one handler.
        /// </summary>
        static void InitTimer()
        {
            //Init des timers
            m_timerCurseur = new System.Timers.Timer(SynGestionConfig.IntervalTimerCurseur);
            m_timerVerifie = new System.Timers.Timer(SynGestionConfig.IntervalTimerVerifie);
            m_timerRestart = new System.Timers.Timer(SynGestionConfig.IntervalTimerRestart);
            m_timerPurge = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurge);
            m_timerPurgeMessageTraites = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeMessageTraites);
            m_timerPurgeDeadApplications = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeDeadApplication);
            m_timerPurgeSave = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeMessageSave);
            m_timerPurgeArchives = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeArchives);
            m_timerPurgeExportVM3 = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeExportVM3);
            m_timerPurgeMessageWithoutSenderApplication = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeMessageWithoutSenderApplication);
            m_timerPurgeStatsApplication = new System.Timers.Timer(SynGestionConfig.IntervalTimerPurgeStatApplication);

            //Association de la methode permettant d'effectuer le traitement
            m_timerCurseur.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerCurseur_Elapsed);
            m_timerCurseur.Elapsed += new System.Timers.ElapsedEventHandler(m_timerCurseur_Elapsed);
            m_timerVerifie.Elapsed -= new System.Timers.ElapsedEventHandler(timerVerifie_Tick);
            m_timerVerifie.Elapsed += new System.Timers.ElapsedEventHandler(timerVerifie_Tick);
            m_timerRestart.Elapsed -= new System.Timers.ElapsedEventHandler(timerRestart_Tick);
            m_timerRestart.Elapsed += new System.Timers.ElapsedEventHandler(timerRestart_Tick);
            m_timerPurge.Elapsed -= new System.Timers.ElapsedEventHandler(timerPurge_Tick);
            m_timerPurge.Elapsed += new System.Timers.ElapsedEventHandler(timerPurge_Tick);
            m_timerPurgeMessageTraites.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeMessageTraites_Elapsed);
            m_timerPurgeMessageTraites.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeMessageTraites_Elapsed);
            m_timerPurgeDeadApplications.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeDeadApplications_Elapsed);
            m_timerPurgeDeadApplications.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeDeadApplications_Elapsed);
            m_timerPurgeSave.Elapsed -= new System.Timers.ElapsedEventHandler(timerPurgeSave_Elapsed);
            m_timerPurgeSave.Elapsed += new System.Timers.ElapsedEventHandler(timerPurgeSave_Elapsed);
            m_timerPurgeArchives.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeArchives_Elapsed);
            m_timerPurgeArchives.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeArchives_Elapsed);
            m_timerPurgeExportVM3.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeExportVM3_Elapsed);
            m_timerPurgeExportVM3.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeExportVM3_Elapsed);
            m_timerPurgeMessageWithoutSenderApplication.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeMessageWithoutSenderApplication_Elapsed);
            m_timerPurgeMessageWithoutSenderApplication.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeMessageWithoutSenderApplication_Elapsed);
            m_timerPurgeStatsApplication.Elapsed -= new System.Timers.ElapsedEventHandler(m_timerPurgeStatsApplication_Elapsed);
            m_timerPurgeStatsApplication.Elapsed += new System.Timers.ElapsedEventHandler(m_timerPurgeStatsApplication_Elapsed);
        }

        /// <summary>
        /// Reloads the configuration when the application config file changes. A single save can
        /// raise several Changed events, and each one rebuilds the timers. Errors go to OnErreur so
        /// the watcher keeps running.
        /// </summary>
        static void m_Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.Name != "IISGestion.exe.config")
                    return;

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + "Le fichier de config à changer" + "\n");
                }

                // Without RefreshSection, ConfigurationManager would keep returning the cached
                // appSettings and SynGestionConfig.Read would see the old values.
                ConfigurationManager.RefreshSection("appSettings");

                // StopTimer must run before InitTimer: InitTimer overwrites the fields, so
                // stopping afterwards would disable only the new timers and leave the old ones
                // firing.
                SynGestionConfig.Read();
                StopTimer();
                InitTimer();
                StartTimer();
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + GetDate() + m.Message.ToString() + "\n");
                }
            }
        }

        /// <summary>
        /// Purges applications through SynCom.PurgeDeadApplications using
        /// SynGestionConfig.PeriodPurgeDeadApplication. The timer is off while the purge runs, so
        /// runs cannot overlap.
        /// </summary>
        static void m_timerPurgeDeadApplications_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                m_timerPurgeDeadApplications.Enabled = false;
                // la base qu'on test pas
                ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

                // Each run gets its own SynCom, so no SynCom state is shared between timer
                // threads.
                SynCom c = new SynCom(true);

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " Purge des applications - base de prod \n");
                }
                c.PurgeDeadApplications(SynGestionConfig.PeriodPurgeDeadApplication, false);
            }
            catch (Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur m_timerPurgeDeadApplications_Elapsed :" + m.Message + Environment.NewLine + m.StackTrace);
                }
            }
            // Re-enabling from the configuration, not with true, lets a reload that clears
            // PurgeDeadApplicationsActive stop this job after the current run.
            m_timerPurgeDeadApplications.Enabled = SynGestionConfig.PurgeDeadApplicationsActive;
        }

        /// <summary>
        /// Runs the restart batch file and blocks until it exits. restartIISEnCours makes a second
        /// call return at once while a restart is running, for example when timerRestart_Tick and
        /// VerifieWS fire together on different threads.
        /// </summary>
        public static void restartIIS()
        {
            if (restartIISEnCours == true)
                return;
            try
            {
                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + "Restart IIS" + "\n");
                }
                // The flag is set before the batch starts. startCommande catches its own
                // exceptions, so the line after it normally runs and clears the flag once the
                // batch has exited.
                restartIISEnCours = true;

                startCommande(@"C:\DORSATIX\restartIIS.bat", "");

                restartIISEnCours = false;
            }
            catch (Exception e)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur restartIIS :" + e.Message + Environment.NewLine + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Starts an external command with no window and without the shell, which redirecting
        /// standard output requires. It then waits for the process to finish on the calling timer
        /// thread. A missing file or a start failure is reported through OnErreur and not rethrown.
        /// </summary>
        static void startCommande(string commande, string param)
        {
            try
            {
                //Démarrage de IIS juste après l'avoir arrêté
                System.Diagnostics.ProcessStartInfo procinfo = new System.Diagnostics.ProcessStartInfo(commande, param);
                procinfo.UseShellExecute = false;
                procinfo.RedirectStandardOutput = true;
                procinfo.CreateNoWindow = true;

                System.Diagnostics.Process Process1 = System.Diagnostics.Process.Start(procinfo);

                // WaitForExit has no timeout, so the caller's timer stays held until the batch
                // ends.
                Process1.WaitForExit();
            }
            catch (Exception e)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur startCommande :" + e.Message + Environment.NewLine + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// On verifie que le webservice balance 
        /// </summary>
        static void VerifieWS()
        {
            // Calls the service's up method. Any answer other than "OK" sends a mail, marks the
            // state DOWN and restarts the web server; the next tick checks again. An exception
            // also marks it DOWN, sends a mail with its message and restarts once.
            WebServiceAccess ws = new WebServiceAccess();

            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange(ms_prefixe + GetDate() + "Verification état IIS" + "\n");
            }

            try
            {
                // The URL is set on every check, because the proxy is disposed and cleared in the
                // finally block below.
                ws.WS_Donnees.Url = url;

                // The web service password is encrypted with SynSecure.Crypte.CrypteChaine and the
                // two key arguments, then passed to the service's up method. The exact string "OK"
                // counts as up.
                if (ws.WS_Donnees.up(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "KEY_PLACEHOLDER_", "KEY_PLACEHOLDER_")) != "OK")
                {
                    // An empty text makes SendMail use its default body, which announces a
                    // restart.
                    SendMail("");
                    if (OnLibEtatMustChange != null)
                    {
                        OnLibEtatMustChange.Invoke(ms_prefixe + "DOWN");
                    }

                    restartIIS();
                }
                else
                {
                    if (OnLibEtatMustChange != null)
                    {
                        OnLibEtatMustChange.Invoke(ms_prefixe + "UP");
                    }
                    if (OnTextActionMustChange != null)
                    {
                        OnTextActionMustChange.Invoke(ms_prefixe + GetDate() + "IIS OK" + "\n");
                    }
                }
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + GetDate() + m.Message.ToString() + "\n");
                }
                if (OnLibEtatMustChange != null)
                {
                    OnLibEtatMustChange.Invoke(ms_prefixe + "DOWN");
                }
                SendMail(m.Message.ToString());
                restartIIS();
            }
            finally
            {
                // The finally block runs on success and on failure, so each call disposes the
                // proxy it used and leaves WS_Donnees null for the next WebServiceAccess use.
                if (ws.WS_Donnees != null)
                {
                    ws.WS_Donnees.Dispose();
                    ws.WS_Donnees = null;
                }
            }
        }

        /// <summary>
        /// The timer stays off during the check, restart batch included, so a slow check cannot
        /// overlap the next tick. Setting Enabled back to true restarts the full interval from the
        /// end of this check.
        /// </summary>
        static void timerVerifie_Tick(object sender, EventArgs e)
        {
            m_timerVerifie.Enabled = false;
            VerifieWS();
            m_timerVerifie.Enabled = true;
        }

        /// <summary>
        /// Builds the timestamp put before event messages: the short date, a space, the short time
        /// and a trailing colon, in the current culture's formats.
        /// </summary>
        static string GetDate()
        {
            return System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + ":";
        }

        /// <summary>
        /// Restarts the web server on a fixed schedule whatever the service state. StartTimer
        /// enables this timer even when RelanceIIS is false.
        /// </summary>
        static void timerRestart_Tick(object sender, EventArgs e)
        {
            m_timerRestart.Enabled = false;
            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange.Invoke(ms_prefixe + GetDate() + "RELANCE IIS " + "\n");
            }
            restartIIS();
            m_timerRestart.Enabled = true;
        }

        /// <summary>
        /// Sends the alert mail used by VerifieWS. Any failure is reported through OnErreur and
        /// swallowed, so VerifieWS still goes on to restartIIS after a mail error.
        /// </summary>
        public static void SendMail(string texte)
        {
            //Envoi mail
            try
            {
                MailMessage mail = new MailMessage();
                mail.From = new MailAddress("exploitation@mail.example", "Web Service");
                mail.To.Add(new MailAddress("exploitation@mail.example", "exploitation"));
                mail.To.Add(new MailAddress("astreinte@mail.example", "astreinte"));
                // Only an exactly empty string gets the default restart text. Any other text, such
                // as an exception message, becomes the whole body.
                if (texte == "")
                    mail.Body = "Bonjour" + "\n" + "Relance IIS" + "\n";
                else
                    mail.Body = texte;
                // The client is built for localhost and then passed through
                // Tools.AppliqueConfigMail. The client it returns is the one that sends.
                mail.Subject = "IIS Web Service";

                //c'est sur le hub
                SmtpClient emailClient = Tools.AppliqueConfigMail(new SmtpClient("localhost"));
                emailClient.Send(mail);
            }
            catch (Exception e)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur SendMail :" + e.Message + Environment.NewLine + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Timer sur la purge
        /// Vérifie si y a des messages vrac non traités pour
        /// delete les messages apres recup des anciennes version
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void timerPurge_Tick(object sender, EventArgs e)
        {
            // The "Fin purge" message is raised as soon as LaunchPurgeByTranche returns. That
            // method only starts a background thread, so the actual purge usually goes on after
            // this message.
            try
            {
                m_timerPurge.Enabled = false;
                ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " Purge !!!\n");
                }

                Purge_Tick();

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " Fin purge\n");
                }
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur timerPurge_Tick :" + m.Message + Environment.NewLine + m.StackTrace);
                }
            }
            // The timer is re-enabled even after an exception, so the next purge attempt still
            // happens one interval later.
            m_timerPurge.Enabled = true;
        }

        /// <summary>
        /// Traitement de la purge
        /// </summary>
        public static void Purge_Tick()
        {
            // Public entry point that runs the same launch logic as the timer, outside the timer.
            LaunchPurgeByTranche();
        }

        /// <summary>
        /// Decides whether to start a purge thread. It stops early when PURGE/DESACTIVE in
        /// config.ini equals "1" or when SynCom.NoPurgePeriod returns true. It starts a new thread
        /// only when thT1 is not alive, so at most one tranche purge runs at a time from here.
        /// </summary>
        private static void LaunchPurgeByTranche()
        {
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            // est-on désactivé ?
            if (ms_myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
                return;

            Log.Ecrire("Debut purge WS", Log.NIVEAULOG.INFO);

            // Pas de purge si trop de messages
            if (SynCom.NoPurgePeriod())
            {
                Log.Ecrire("On ne fait pas la purge WS, hors horaire", Log.NIVEAULOG.DEBUG);
                return;
            }

            Log.Ecrire("On va lancer la purge par tranche", Log.NIVEAULOG.DEBUG);

            // On lance les thread
            if (!thT1.IsAlive)
            {
                // A new Thread object is needed each time, because a thread that has finished
                // cannot be started again. The thread is a foreground thread, so it keeps the
                // process alive until it ends.
                thT1 = new Thread(() => PurgeByTranche("000000", "999999", true));
                thT1.Start();
            }
            else
                Log.Ecrire("On ne demarre pas le thT1", Log.NIVEAULOG.DEBUG);
        }

        /// <summary>
        /// Purges the messages of each application whose key falls in the tranche. It sets
        /// ClassSQL.BaseTest itself because it runs on its own thread and that static value is
        /// shared with the timer handlers. Failures are written to Log only, never raised through
        /// OnErreur.
        /// </summary>
        private static void PurgeByTranche(string start, string end, bool supprimer = false)
        {
            // la base qu'on test 
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            Log.DebugEcrire(string.Format("Debut de la purge pour la tranche {0} à {1}.", start, end), ElsaNor.ClassSQL.BaseTest);

            // Adds up the values returned by _purgeBDDWS for both destinations. The total is
            // logged only when the loop reaches its end.
            int count = 0;

            try
            {
                // purge
                SynCom synCom = new SynCom(true);

                // On recupere la liste des appli
                List<object[]> list = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT APPLICATION FROM APPLICATIONS
                WHERE SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) >= '" + start + @"'
                 AND SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) <= '" + end + @"'
                AND LOGICIEL NOT LIKE 'VEGALOCAL^%';");

                string licence = "";
                string id = "";
                // Boucle sur les appli
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {

                        // id is the full APPLICATION value. The licence used for the export file
                        // name comes from SynCom.get_Licence.
                        id = list[i][0].ToString(); 
                        licence = synCom.get_Licence(id);

                        bool purge = true;
                        // On vérifie qu'il y a pas d'export en cours
                        // si un exporte manuel est en cours, le webservice ne doit pas purger
                        if (File.Exists(Path.Combine(ClassConst.rep_WsExportVM3(ElsaNor.ClassSQL.BaseTest), licence + ClassConst.EXTENSIONBINARYFILEVM3)))
                        {
                            if (synCom.GetAutoExportVM3(id))
                            {
                                purge = true;
                            }
                            else
                            {
                                purge = false;
                                Log.Ecrire("On ne purge pas pour " + id + " car un export VM3 manuel existe.", Log.NIVEAULOG.DEBUG);
                                Log.DebugEcrire("On ne purge pas pour " + id + " car un export VM3 manuel existe.", ElsaNor.ClassSQL.BaseTest);
                            }
                        }
                        else
                        {
                            purge = true;
                        }

                        // Two passes run, VM3 first and then VEGA5. Both use the same supprimer
                        // flag.
                        if (purge == true)
                        {
                            Log.DebugEcrire("On purge pour " + id, ElsaNor.ClassSQL.BaseTest);
                            Log.Ecrire("On purge pour " + id, Log.NIVEAULOG.INFO);

                            //purge
                            count += synCom._purgeBDDWS(id, supprimer, TypePurgeTypeDest.VM3);

                            //purge
                            count += synCom._purgeBDDWS(id, supprimer, TypePurgeTypeDest.VEGA5);
                        }

                        // On redemande les logiciels si on est pas en horaire creux
                        if (SynCom.NoPurgePeriod())
                        {
                            // NoPurgePeriod is checked again after each application, so the purge
                            // stops partway once the allowed window closes. The remaining
                            // applications wait for the next launch, and only the finally message
                            // is logged.
                            Log.Ecrire("On est en train de purger mais on ne fait pas la purge WS, hors horaire", Log.NIVEAULOG.INFO);
                            return;
                        }
                    }
                    Log.DebugEcrire("On a purger : " + count, true);
                }
            }
            catch (Exception ex)
            {
                // One exception, such as from a single application, stops the rest of the tranche
                // until the next launch.
                Log.Ecrire("Erreur durant la purge : " + ex.Message, Log.NIVEAULOG.WARN);
            }
            finally
            {
                Log.DebugEcrire("On termine la purge BDD WS.", true);
            }
        }

        static void m_timerPurgeMessageTraites_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Purges processed messages through PurgeMessagesTraites. The timer is off during
                // the purge and is turned back on even after an error.
                m_timerPurgeMessageTraites.Enabled = false;
                ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " Purge Message Traités\n");
                }

                PurgeMessagesTraites();

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " Fin Purge Message Traités\n");
                }
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur m_timerPurgeMessageTraites_Elapsed :" + m.Message + Environment.NewLine + m.StackTrace);
                }
            }
            m_timerPurgeMessageTraites.Enabled = true;
        }


        /// <summary>
        /// Purge des message traités
        /// </summary>
        public static void PurgeMessagesTraites()
        {
            // The work runs on this timer thread, not on a separate one, and uses
            // SynGestionConfig.NbMessagePurgeTraites as its count.
            SynCom synCom = new SynCom(true);
            synCom.purgeMessageTraitesWS(SynGestionConfig.NbMessagePurgeTraites);
        }

        /// <summary>
        /// Timer sur le curseur
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_timerCurseur_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling first keeps a long cursor update from overlapping the next tick.
            m_timerCurseur.Enabled = false;
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;
            Log.EcrireSynchroDistante("Entrée m_timerCurseur_Elapsed pour la base de test : " + ElsaNor.ClassSQL.BaseTest.ToString(), Log.NIVEAULOG.INFO);
            System.Diagnostics.Stopwatch s = new System.Diagnostics.Stopwatch();
            s.Start();
            try
            {
                // SynCom.Config.WSSeperateTable chooses the path. When true, NewMajCurseur works
                // licence by licence on the MESSAGES_<licence> tables. Otherwise MAJCurseur goes
                // through every application in one pass.
                if (SynCom.Config.WSSeperateTable == true)
                {
                    NewMajCurseur();
                }
                else
                {
                    MAJCurseur();
                }

                if (OnTextActionMustChange != null)
                {
                    OnTextActionMustChange(ms_prefixe + GetDate() + " MAJ des curseurs\n");
                }
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur m_timerCurseur_Elapsed :" + m.Message + Environment.NewLine + m.StackTrace);
                }
            }
            // The elapsed time is logged after success or error. It includes any time spent in
            // event handlers.
            Log.EcrireSynchroDistante("" + ms_prefixe + "Fin de la MAJ curseur :" + s.ElapsedMilliseconds + " ms", Log.NIVEAULOG.DEBUG);
            s.Stop();
            m_timerCurseur.Enabled = true;
        }

        /// <summary>
        /// For each row of APPLICATIONS, asks SynCom for the next message id and stores it as the
        /// new cursor. Only applications whose last contact falls within the past 24 hours are
        /// handled.
        /// </summary>
        private static void MAJCurseur()
        {
            string licence = "";
            long ancienCurseur, nouveauCurseur;
            SynCom synCom = new SynCom(true);
            DateTime derniereConnexion = DateTime.MinValue;
            try
            {
                List<object[]> list = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT FROM APPLICATIONS ;");

                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        try
                        {
                            licence = list[i][0].ToString();
                            // If CURSEUR cannot be parsed, the old cursor becomes 0. Any nonzero
                            // new cursor then differs from it and is written.
                            long.TryParse(list[i][1].ToString(), out ancienCurseur);
                            DateTime.TryParse(list[i][2].ToString(), out derniereConnexion);

                            // If DATEDERNIERCONTACT cannot be parsed, TryParse leaves
                            // DateTime.MinValue, which fails this test. A row last seen 30 hours
                            // ago is skipped, and one seen 2 hours ago is recomputed.
                            if (derniereConnexion > System.DateTime.Now.AddDays(-1))
                            {
                                nouveauCurseur = synCom.GetNextIDMessageForThisApplication(licence, true);
                                Log.Ecrire(ms_prefixe + "Nouveau curseur  : " + nouveauCurseur + " ancien curseur " + ancienCurseur, Log.NIVEAULOG.INFO);

                                // A new cursor of 0 is never written. An unchanged cursor is not
                                // written either, which saves an update for idle applications.
                                if (nouveauCurseur != 0 && nouveauCurseur != ancienCurseur)
                                {
                                    synCom.SetCurseur(licence, nouveauCurseur);
                                }
                            }
                        }
                        catch (Exception m3)
                        {
                            // The per-row catch reports the failing APPLICATION value and moves on
                            // to the next row.
                            if (OnErreur != null)
                            {
                                OnErreur.Invoke(ms_prefixe + "Erreur m_timerCurseur_Elapsed boucle sur " + licence + " :" + m3.Message + Environment.NewLine + m3.StackTrace);
                            }
                        }
                    }
                }
            }
            catch (System.Exception m2)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur m_timerCurseur_Elapsed :" + m2.Message + Environment.NewLine + m2.StackTrace);
                }
            }
        }


        /// <summary>
        /// Lists each distinct licence, taken as the last six characters of APPLICATION, and
        /// recomputes cursors per licence. For an APPLICATION value of A^B^123456, the licence is
        /// 123456.
        /// </summary>
        public static void NewMajCurseur()
        {
            try
            {
                //Rep applicable a chaque App
                List<object[]> list = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT DISTINCT RIGHT(APPLICATION,6) FROM APPLICATIONS ;");

                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        try
                        {
                            // Null or empty licences are skipped, so MajApplicationByLicence never
                            // looks up a MESSAGES_ table with an empty suffix.
                            if (list[i][0] != null && !string.IsNullOrEmpty(list[i][0].ToString()))
                            {
                                //Licence
                                string licence = list[i][0].ToString();
                                Log.Ecrire(string.Format("On calcule le curseur pour {0}", licence), Log.NIVEAULOG.INFO);
                                // Each call runs inside its own try, so one failing licence does
                                // not stop the others.
                                MajApplicationByLicence(licence);
                            }
                        }

                        catch (Exception m3)
                        {
                            if (OnErreur != null)
                            {
                                OnErreur.Invoke(ms_prefixe + "Erreur NewMajCurseur  :" + m3.Message + Environment.NewLine + m3.StackTrace);
                            }
                        }
                    }
                }
            }
            catch (System.Exception m2)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur NewMajCurseur  :" + m2.Message + Environment.NewLine + m2.StackTrace);
                }
            }
        }

        /// <summary>
        /// Applies the MAJCurseur rule to the applications of one licence. The parameter _licence
        /// is the six-character suffix, while the local licence holds the full APPLICATION value
        /// sent to SynCom.
        /// </summary>
        private static void MajApplicationByLicence(string _licence)
        {
            string licence = "";
            long ancienCurseur, nouveauCurseur;
            SynCom synCom = new SynCom(true);
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;
            DateTime derniereConnexion = DateTime.MinValue;
            Log.Ecrire(string.Format("On entre dans MajApplicationByLicence {0}", _licence), Log.NIVEAULOG.INFO);
            try
            {
                // La table des message existe t'elle
                if(!ClassSQL.TableExist("MESSAGES_" + _licence))
                {
                    // Without a MESSAGES_ table for this licence there is nothing to compute a
                    // cursor from, so the licence is skipped and logged.
                    Log.Ecrire(string.Format("La table n'existe pas pour {0} sur la base de test = {1}", _licence, ElsaNor.ClassSQL.BaseTest), Log.NIVEAULOG.INFO);
                    return;
                }
                // The licence is matched on the last six characters of APPLICATION. Single quotes
                // are doubled so the value stays inside the SQL string literal.
                List<object[]> list = ElsaNor.ClassSQL.ExecuteAvecRetour(@"SELECT APPLICATION,CURSEUR,DATEDERNIERCONTACT FROM APPLICATIONS WHERE RIGHT(APPLICATION,6) = '" + _licence.Replace("'", "''") + @"' ;");
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        try
                        {
                            licence = list[i][0].ToString();
                            long.TryParse(list[i][1].ToString(), out ancienCurseur);
                            DateTime.TryParse(list[i][2].ToString(), out derniereConnexion);

                            // Same 24-hour rule as MAJCurseur. A date that cannot be parsed
                            // becomes DateTime.MinValue, and the application is skipped.
                            if (derniereConnexion > System.DateTime.Now.AddDays(-1))
                            {
                                nouveauCurseur = synCom.GetNextIDMessageForThisApplication(licence, true);
                                Log.Ecrire(ms_prefixe + "Nouveau curseur  : " + nouveauCurseur + " ancien curseur " + ancienCurseur, Log.NIVEAULOG.INFO);

                                // Writes only a nonzero cursor that differs from the stored one.
                                if (nouveauCurseur != 0 && nouveauCurseur != ancienCurseur)
                                {
                                    synCom.SetCurseur(licence, nouveauCurseur);
                                }
                            }
                        }
                        catch (Exception m3)
                        {
                            if (OnErreur != null)
                            {
                                OnErreur.Invoke(ms_prefixe + "Erreur m_timerCurseur_Elapsed boucle sur " + licence + " :" + m3.Message + Environment.NewLine + m3.StackTrace);
                            }
                        }
                    }
                }
                else
                {
                    // This branch is reached when the MESSAGES_ table exists but no APPLICATIONS
                    // row ends with the licence.
                    Log.Ecrire(string.Format("On n'a pas d'application pour {0}", _licence), Log.NIVEAULOG.INFO);
                }
            }
            catch (System.Exception m2)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur m_timerCurseur_Elapsed :" + m2.Message + Environment.NewLine + m2.StackTrace);
                }
            }
        }

        /// <summary>
        /// Ce qui se passe sur le timer de purge de la save
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void timerPurgeSave_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Calls SynCom.PurgeSave. Unlike most handlers, this one leaves its timer enabled, so
            // with AutoReset the next tick comes on schedule however long this run takes.
            try
            {
                ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

                SynCom synCom = new SynCom(true);

                synCom.PurgeSave();
            }
            catch (System.Exception m)
            {
                if (OnErreur != null)
                {
                    OnErreur.Invoke(ms_prefixe + "Erreur timerPurgeSave_Elapsed :" + m.Message + Environment.NewLine + m.StackTrace);
                }
            }
        }

        /// <summary>
        /// Ce qui se passe sur le timer de purge de la des archives de messages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_timerPurgeArchives_Elapsed(object sender, ElapsedEventArgs e)
        {
            // This handler and the three below have no try/catch, so an exception from SynCom here
            // is not reported through OnErreur.
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            SynCom synCom = new SynCom(true);

            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange(ms_prefixe + GetDate() + " On purge les archives\n");
            }
            // Calls SynCom.purgeArchives with SynGestionConfig.PeriodKeepArchive.
            synCom.purgeArchives(SynGestionConfig.PeriodKeepArchive);
        }


        /// <summary>
        /// Ce qui se passe sur le timer de purge des fichiers d'export de VM3
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_timerPurgeExportVM3_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The folder is found from SynGestionConfig.BaseTest, the same value then copied into
            // ClassSQL.BaseTest, so the files and the database match.
            string path = ClassConst.rep_WsExportVM3(SynGestionConfig.BaseTest);

            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange(ms_prefixe + GetDate() + "On purge les fichier d'export de VM3.\n");
            }
            SynCom synCom = new SynCom(true);
            // Hands SynCom.purgeExportVM3 the export folder and
            // SynGestionConfig.PeriodDayKeepExportVM3.
            synCom.purgeExportVM3(path, SynGestionConfig.PeriodDayKeepExportVM3);
        }

        /// <summary>
        /// Ce qui se passe sur le timer de purge de la table de sauvegarde des messages 
        /// sans applications liés 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_timerPurgeMessageWithoutSenderApplication_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange(ms_prefixe + GetDate() + "On purge les fichier d'export de VM3.\n");
            }

            // The test/prod database is selected before SynCom is built, as in the other handlers.
            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            SynCom synCom = new SynCom(true);
            // Calls SynCom.purgeMessageApplicationDeleted, which takes no retention setting.
            synCom.purgeMessageApplicationDeleted();
        }


        /// <summary>
        /// Ce qui se passe sur le timer de purge de la table STATAPPLICATION qui contient des données 
        /// sur les échanges observé par la synchro côté clients
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void m_timerPurgeStatsApplication_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (OnTextActionMustChange != null)
            {
                OnTextActionMustChange(ms_prefixe + GetDate() + "On purge les statistiques d'application");
            }

            ElsaNor.ClassSQL.BaseTest = SynGestionConfig.BaseTest;

            SynCom synCom = new SynCom(true);
            // Calls SynCom.purgeStatApplication with SynGestionConfig.PeriodeKeepStatApplication.
            synCom.purgeStatApplication(SynGestionConfig.PeriodeKeepStatApplication);
        }

        /// <summary>
        /// Démarrer les timers
        /// </summary>
        public static void StartTimer()
        {
            // InitTimer must have run first. Setting Enabled to true starts each countdown, so the
            // first tick of each job comes one full interval later, not at once. Only the check
            // timer and the dead-application purge depend on configuration flags.
            m_timerVerifie.Enabled = SynGestionConfig.RelanceIIS;
            m_timerCurseur.Enabled = true;
            m_timerPurge.Enabled = true;
            m_timerRestart.Enabled = true;
            m_timerPurgeMessageTraites.Enabled = true;
            m_timerPurgeDeadApplications.Enabled = SynGestionConfig.PurgeDeadApplicationsActive;
            m_timerPurgeSave.Enabled = true;
            m_timerPurgeArchives.Enabled = true;
            m_timerPurgeExportVM3.Enabled = true;
            m_timerPurgeMessageWithoutSenderApplication.Enabled = true;
            m_timerPurgeStatsApplication.Enabled = true;
        }

        /// <summary>
        /// Arrêter les timers
        /// </summary>
        public static void StopTimer()
        {
            // Stops further ticks of every job. A handler that is already running is not
            // interrupted.
            m_timerVerifie.Enabled = false;
            m_timerCurseur.Enabled = false;
            m_timerPurge.Enabled = false;
            m_timerRestart.Enabled = false;
            m_timerPurgeMessageTraites.Enabled = false;
            m_timerPurgeDeadApplications.Enabled = false;
            m_timerPurgeSave.Enabled = false;
            m_timerPurgeArchives.Enabled = false;
            m_timerPurgeExportVM3.Enabled = false;
            m_timerPurgeMessageWithoutSenderApplication.Enabled = false;
            m_timerPurgeStatsApplication.Enabled = false;
        }
    }
}
