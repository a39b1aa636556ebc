/*
 * Runs real FTP transfers against an FTPServer started on the loopback address for each test
 * instance. Because the server's root is a plain folder, every assertion can check the server's
 * files directly on disk. The constructor starts the server and waits until its port accepts
 * connections. Dispose stops it and kills the programs recorded in processus. Helpers create
 * seeded random files, compare files by digest, and read non-public members by reflection to
 * inspect the progress window. The SynCom tests must call Syncom first, which writes [FTP] and
 * [WS] into config.ini, reloads SynCom.Config and registers a new application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using BravaTor;
using ElsaNor;
using Ionic.Zip;
using ixlatix.FTP.Server;
using syncom.FTP;
using SynFTP;
using syncom;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The FTP jobs: FTPTools (F1-F5) against the project's own FTPServer on 127.0.0.1, the progress window (F8) and
    /// the debug upload screen (F9) under Xvfb, and syncom's FTP jobs, with [FTP] pointing at that server and [WS]
    /// URLDONNEES at the ServiceDonnees stand-in.
    /// </summary>
    public class FtpTests : IDisposable
    {
        /// <summary>
        /// Sent by every FTPTools call here, and written to [FTP] LOGIN and PASSWORD by Syncom.
        /// </summary>
        const string Login = "ftpuser", Password = "secret";
        readonly string racine, dossierFtp, serveur;
        readonly FTPServer ftp;
        /// <summary>
        /// Holds the programs started by Syncom so Dispose can kill them; the resume test kills its
        /// own servers in its finally block.
        /// </summary>
        readonly List<Process> processus = new List<Process>();

        public FtpTests()
        {
            racine = TestRoot.Init();
            // A GUID-named folder keeps each test's server contents apart, since xUnit builds a
            // new instance for every test.
            dossierFtp = Path.Combine(racine, "ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossierFtp);
            int port = TestRoot.PortLibre();
            // Binding to IPAddress.Loopback keeps the server reachable from this machine only.
            ftp = new FTPServer(port, dossierFtp) { ListeningAddress = IPAddress.Loopback };
            ftp.StartServer();
            // Blocks until a TCP connection succeeds, so the first FTP call cannot race the
            // server's startup.
            AttendreEcoute(port);
            serveur = "127.0.0.1:" + port;
        }

        public void Dispose()
        {
            ftp.StopServer();
            // Processes that have already exited are skipped, because Process.Kill throws on them.
            foreach (Process p in processus)
                if (!p.HasExited) p.Kill();
        }

        /// <summary>
        /// Starts one of the programs of bin/ (mono on Linux) and waits until it listens on the port.
        /// </summary>
        static Process Lancer(string programme, string arguments, int port)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, programme);
            // Mono.Runtime resolves only under Mono; there the program is run as "mono" with its
            // quoted path placed before the arguments.
            bool mono = Type.GetType("Mono.Runtime") != null;
            Process p = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + arguments) { UseShellExecute = false });
            AttendreEcoute(port);
            return p;
        }

        static void AttendreEcoute(int port)
        {
            // Up to 100 attempts 100 ms apart, about 10 seconds in all, before giving up; each
            // attempt's TcpClient is disposed at once.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("FTP server not listening on " + port);
        }

        string FichierLocal(string nom, int taille)
        {
            // A folder of its own per file lets callers pick fixed names such as save.zip without
            // collisions.
            string dossier = Path.Combine(racine, "local-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            byte[] contenu = new byte[taille];
            // Seeded with the size, so the content is repeatable: two calls with 40000 give the
            // same bytes.
            new Random(taille).NextBytes(contenu);
            File.WriteAllBytes(Path.Combine(dossier, nom), contenu);
            return Path.Combine(dossier, nom);
        }

        static string Empreinte(string fichier)
        {
            // A Base64 MD5 digest lets a failing comparison of the 32 MiB file report two short
            // strings.
            using (MD5 md5 = MD5.Create()) return Convert.ToBase64String(md5.ComputeHash(File.ReadAllBytes(fichier)));
        }

        static object Prive(object o, string nom)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo champ = o.GetType().GetField(nom, flags);
            // Tries a non-public instance field first, then a property of that name; a name that
            // is neither ends in an exception.
            return champ != null ? champ.GetValue(o) : o.GetType().GetProperty(nom, flags).GetValue(o);
        }

        [Fact]
        public void SendFile_LandsInServerFolder_IsListed_FetchedBack_AndDeleted()
        {
            string local = FichierLocal("save.zip", 40000);
            FTPTools tools = new FTPTools();

            // dossierFtp is fresh, so the file landing under Sauvegarde_Vega/123456 shows SendFile
            // creates both missing folders.
            tools.SendFile(serveur, Login, Password, local, true, "Sauvegarde_Vega/123456", false);
            string surServeur = Path.Combine(dossierFtp, "Sauvegarde_Vega", "123456", "save.zip");
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(surServeur));

            // Listings end each name with "|": one entry gives "save.zip|", and an empty folder
            // gives "" (see the last assertion).
            Assert.Equal("save.zip|", tools.ListFileInDirectory(serveur, Login, Password, "Sauvegarde_Vega/123456"));
            Assert.Equal("123456|", tools.ListDirectories(serveur, Login, Password, "Sauvegarde_Vega"));
            Assert.True(tools.CheckFileIfExist(serveur, Login, Password, "save.zip", "Sauvegarde_Vega/123456"));
            // "ave.zip" is only a suffix of the real name, so a false result shows whole names are
            // compared.
            Assert.False(tools.CheckFileIfExist(serveur, Login, Password, "ave.zip", "Sauvegarde_Vega/123456"));
            // names with spaces are listed whole
            File.WriteAllText(Path.Combine(dossierFtp, "Sauvegarde_Vega", "My File.txt"), "x");
            Directory.CreateDirectory(Path.Combine(dossierFtp, "Sauvegarde_Vega", "123456", "Mon Dossier"));
            // Sauvegarde_Vega now holds a file and the folder 123456, yet only the file is listed;
            // likewise the next line lists no save.zip.
            Assert.Equal("My File.txt|", tools.ListFileInDirectory(serveur, Login, Password, "Sauvegarde_Vega"));
            Assert.Equal("Mon Dossier|", tools.ListDirectories(serveur, Login, Password, "Sauvegarde_Vega/123456"));

            // fetched over an older, longer file of the same name
            string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(retour);
            // A zero-filled 50000-byte file, longer than the 40000 sent; equal content afterwards
            // shows it is replaced rather than resumed or overwritten in place.
            File.WriteAllBytes(Path.Combine(retour, "save.zip"), new byte[50000]);
            tools.GetFile(serveur, Login, Password, "save.zip", retour, "Sauvegarde_Vega/123456", true, false);
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(Path.Combine(retour, "save.zip")));

            tools.DeleteFile(serveur, Login, Password, "save.zip", "Sauvegarde_Vega/123456", true);
            Assert.False(File.Exists(surServeur));
            Assert.Equal("", tools.ListFileInDirectory(serveur, Login, Password, "Sauvegarde_Vega/123456"));
        }

        [Fact]
        public void CheckIfFolderExistsAndCreateIfNot_CreatesOnce()
        {
            FTPTools tools = new FTPTools();
            tools.CheckIfFolderExistsAndCreateIfNot(serveur, "Logs", Login, Password);
            // The second call finds the folder already present and must not fail.
            tools.CheckIfFolderExistsAndCreateIfNot(serveur, "Logs", Login, Password);
            Assert.True(Directory.Exists(Path.Combine(dossierFtp, "Logs")));
        }

        [Fact]
        public void GetFile_ResumesWhereTheCutTransferStopped()
        {
            // The server runs as the README starts it (SynFTPServer.exe); it is killed during the first download
            // and started again, so GetFile's next attempt asks for the rest (REST) of the file.
            const int taille = 32 << 20;
            // 32 << 20 is 33,554,432 bytes, filled from a fixed seed.
            byte[] contenu = new byte[taille];
            new Random(1).NextBytes(contenu);
            string distant = Path.Combine(dossierFtp, "gros.bin");
            File.WriteAllBytes(distant, contenu);
            // retour is not created here, so the passing digest check shows GetFile creates the
            // local folder.
            string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N")), recu = Path.Combine(retour, "gros.bin");
            int port = TestRoot.PortLibre();
            // Both launches reuse one port, so the restarted server answers at the address GetFile
            // keeps using; both serve dossierFtp.
            Func<Process> demarrer = () => Lancer("SynFTPServer.exe", "\"" + dossierFtp + "\" " + port, port);
            Process premier = demarrer(), second = null;
            try
            {
                FTPTools tools = new FTPTools();
                tools.DownloadFTPProgression += pourcent =>
                {
                    // Only the first progress event cuts the transfer; WaitForExit frees the port
                    // before the second server starts.
                    if (second == null)
                    {
                        premier.Kill();
                        premier.WaitForExit();
                        second = demarrer();
                    }
                    // A resume from the wrong offset would never end: the server goes away and GetFile gives up.
                    else if (new FileInfo(recu).Length > taille && !second.HasExited) second.Kill();
                };
                // An empty remote folder means the file sits at the server root.
                tools.GetFile("127.0.0.1:" + port, Login, Password, "gros.bin", retour, "", true, false);

                // A non-null second shows at least one progress event fired, so the download
                // really was cut.
                Assert.NotNull(second);
                Assert.Equal(Empreinte(distant), Empreinte(recu));

                // A server that goes away for good fails the download: no partial file is taken for the whole.
                FTPTools coupe = new FTPTools();
                // Every progress event stops the remaining server if it still runs, so this
                // download cannot finish.
                coupe.DownloadFTPProgression += pourcent => { if (!second.HasExited) { second.Kill(); second.WaitForExit(); } };
                // Assert.Throws requires exactly Exception, not a subclass; the same holds for the
                // first check of the next test.
                Assert.Throws<Exception>(() => coupe.GetFile("127.0.0.1:" + port, Login, Password, "gros.bin", retour, "", true, false));
            }
            finally
            {
                // Both servers and the two 32 MiB files are removed even when an assertion fails.
                if (!premier.HasExited) premier.Kill();
                if (second != null && !second.HasExited) second.Kill();
                File.Delete(distant);
                File.Delete(recu);
            }
        }

        [Fact]
        public void GetFile_MissingRemoteFile_Throws_AndNameLeavingLocalFolderIsRefused()
        {
            FTPTools tools = new FTPTools();
            string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N"));
            Assert.Throws<Exception>(() => tools.GetFile(serveur, Login, Password, "absent.zip", retour, "", true, false));
            // "../x.zip" would resolve outside retour and must be refused with exactly
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => tools.GetFile(serveur, Login, Password, "../x.zip", retour, "", true, false));
        }

        [Fact]
        public void Server_KeepsClientsInsideItsFolder()
        {
            // dehors.txt sits in racine, the parent of the server root, which "../.." would reach
            // if the server let clients climb out.
            File.WriteAllText(Path.Combine(racine, "dehors.txt"), "x");
            FTPTools tools = new FTPTools();
            Assert.DoesNotContain("dehors.txt", tools.ListFileInDirectory(serveur, Login, Password, "../.."));
        }

        [Fact]
        public void SendFile_WithoutListener_ShowsProgressForm()
        {
            string local = FichierLocal("log.zip", 100000);
            FTPTools tools = new FTPTools();

            // No DownloadFTPProgression handler is attached, and the window shows; the file goes
            // to the server root.
            tools.SendFile(serveur, Login, Password, local, true, "", true);

            // The window is read back by reflection; after the send it is disposed, yet its label
            // still shows "100%".
            ProgressForm fenetre = (ProgressForm)Prive(tools, "oProgressForm");
            Assert.True(fenetre.IsDisposed);
            Assert.Equal("100%", ((Label)Prive(fenetre, "lbl_progress")).Text);
            Assert.True(File.Exists(Path.Combine(dossierFtp, "log.zip")));
        }

        [Fact]
        public void DebugScreen_SendsTheChosenFile()
        {
            string local = FichierLocal("manuel.bin", 50000);
            Exception erreur = null;
            ProgressForm fenetre = null;
            // The window is built and shown on a thread of its own, which is set to STA before it
            // starts.
            Thread ui = new Thread(() =>
            {
                try
                {
                    fenetre = new ProgressForm { IsDebugMode = true };
                    fenetre.Show();
                    ((TextBox)Prive(fenetre, "tb_filepath")).Text = local;
                    ((TextBox)Prive(fenetre, "tb_server")).Text = "ftp://" + serveur + "/manuel/envoi";
                    ((TextBox)Prive(fenetre, "tb_login")).Text = Login;
                    ((TextBox)Prive(fenetre, "tb_pass")).Text = Password;
                    ((Button)Prive(fenetre, "btn_send")).PerformClick();
                    fenetre.Close();
                }
                catch (Exception ex) { erreur = ex; }
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();

            // Waits up to 60 seconds; a modal box would stop the thread from reaching Close.
            Assert.True(ui.Join(60000), "the debug screen is blocked (error box?)");
            Assert.Null(erreur);
            Assert.Equal("100%", ((Label)Prive(fenetre, "lbl_progress")).Text);
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(Path.Combine(dossierFtp, "manuel", "envoi", "manuel.bin")));
        }
    
        #region syncom's FTP jobs

        /// <summary>
        /// A SynCom whose [FTP] settings point at this test's server (and [WS] URLDONNEES at a ServiceDonnees stand-in),
        /// and an application of a new licence registered in the local database.
        /// </summary>
        SynCom Syncom(out string application, bool serviceDonnees = false)
        {
            // Selects the SQL CE backend before SynCom or SynRegister touch the database.
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            IniFile ini = new IniFile(ClassConst.rep_travail + "config.ini");
            ini.IniWriteValue("FTP", "SERVER", serveur);
            ini.IniWriteValue("FTP", "LOGIN", Login);
            ini.IniWriteValue("FTP", "PASSWORD", Password);
            if (serviceDonnees)
            {
                int port = TestRoot.PortLibre();
                // Each run gets a ws-<port> folder under racine and a free port, which the URL
                // below points at.
                processus.Add(Lancer("ServiceDonneesStandIn.exe", port + " \"" + Path.Combine(racine, "ws-" + port) + "\"", port));
                ini.IniWriteValue("WS", "URLDONNEES", "http://127.0.0.1:" + port + "/ServiceDonnees.asmx");
            }
            // Load must come after the writes so SynCom.Config picks up the new values.
            SynCom.Config.Load();
            // A new GUID and a six-digit number (100000 to 999999) per call, so every test
            // registers a distinct application.
            application = Guid.NewGuid().ToString("N") + "^VEGA5^" + new Random().Next(100000, 999999);
            Assert.True(new SynRegister.SynRegister().Enregistre(application));
            return new SynCom(false);
        }

        /// <summary>
        /// Answers "No" to every message box shown while the action runs; gives their captions.
        /// </summary>
        static List<string> RepondreNon(Action action)
        {
            List<string> titres = new List<string>();
            bool fini = false;
            // Polls every 100 ms until the action returns.
            Thread veille = new Thread(() =>
            {
                while (!fini)
                {
                    Thread.Sleep(100);
                    try
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                            if (f.GetType().Name == "MessageBoxForm" && f.Tag == null)
                            {
                                f.Tag = "vu";
                                lock (titres) titres.Add(f.Text);
                                // BeginInvoke sets DialogResult on the box's own thread, which
                                // closes the modal box with No.
                                f.BeginInvoke(new Action(() => f.DialogResult = DialogResult.No));
                            }
                    }
                    catch (InvalidOperationException) { }
                }
            }) { IsBackground = true };
            veille.Start();
            try { action(); }
            finally { fini = true; }
            return titres;
        }

        [Fact]
        public void SendLogClient_UploadsYesterdaysLogsZipped()
        {
            string application;
            SynCom synCom = Syncom(out application);
            // Yesterday's date as yyyyMMdd, the prefix given to the log file on the next line.
            string hier = DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
            File.WriteAllText(ClassConst.rep_log + hier + "-ftptest.txt", "log d'hier");

            synCom.SendLogClient();

            // Expected zip name is Logs-<Identifiant>-<yyyyMMdd> plus EXTENSIONZIP, under
            // Logs/<licence> on the server.
            string nom = "Logs-" + SynCom.Config.Identifiant + "-" + hier + ClassConst.EXTENSIONZIP;
            using (ZipFile zip = new ZipFile(Path.Combine(dossierFtp, "Logs", synCom.get_Licence(application), nom)))
                Assert.Contains(zip.EntryFileNames, e => e.EndsWith(hier + "-ftptest.txt"));
            // The local zip must be gone once the upload is done.
            Assert.False(File.Exists(ClassConst.rep_log + nom));
        }

        [Fact]
        public void SendSaveOnSever_ReplacesTheLicenceSave()
        {
            string application;
            SynCom synCom = Syncom(out application, true);
            string distant = Path.Combine(dossierFtp, "Sauvegarde_Vega", synCom.get_Licence(application));
            Directory.CreateDirectory(distant);
            // The older save already on the server; the test expects it to be removed.
            File.WriteAllText(Path.Combine(distant, "save_20261201-101500.zip"), "ancienne");
            string save = FichierLocal("save_20261213-101500.zip", 30000);

            Assert.True(synCom.SendSaveOnSever(save, application, new DateTime(2026, 12, 13, 10, 15, 0)));

            // Only the new save remains in the licence folder.
            Assert.Equal(new[] { "save_20261213-101500.zip" }, Directory.GetFiles(distant).Select(Path.GetFileName));
            Assert.Equal(File.ReadAllBytes(save), File.ReadAllBytes(Path.Combine(distant, "save_20261213-101500.zip")));
        }

        [Fact]
        public void StartingRemoteSynchro_DownloadsAndRestoresTheSave()
        {
            string application;
            SynCom synCom = Syncom(out application, true);
            // The save holds the Vega folder as it stands under c:\ (here the root folder's name)
            string distant = Path.Combine(dossierFtp, "Sauvegarde_Vega", synCom.get_Licence(application));
            Directory.CreateDirectory(distant);
            using (ZipFile zip = new ZipFile())
            {
                // The entry's path starts with racine's folder name, matching where the restore
                // puts "fichiers".
                zip.AddEntry(Path.GetFileName(racine) + "/fichiers/restaure.txt", "restauré");
                zip.Save(Path.Combine(distant, "save_20261213-101500.zip"));
            }
            string fichiers = ClassConst.rep_VegaFiles.TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(fichiers);
            File.WriteAllText(Path.Combine(fichiers, "avant.txt"), "avant");
            // Existing fichiers-* folders are noted, so the one created during the restore is
            // found by difference.
            string[] avant = Directory.GetDirectories(racine, "fichiers-*");
            bool resultat = false;

            List<string> questions = RepondreNon(() => resultat = synCom.StartingRemoteSynchro(application));

            // Exactly one new folder must appear: the previous "fichiers" moved aside.
            string ancien = Directory.GetDirectories(racine, "fichiers-*").Except(avant).Single();
            try
            {
                Assert.True(resultat);
                // Exactly one box, captioned "Réservation", is shown and answered No.
                Assert.Equal(new[] { "Réservation" }, questions);
                Assert.True(File.Exists(Path.Combine(ClassConst.rep_binaire(false), "save_20261213-101500.zip")));
                Assert.Equal("restauré", File.ReadAllText(Path.Combine(fichiers, "restaure.txt")));
                Assert.True(File.Exists(Path.Combine(ancien, "avant.txt")));
            }
            finally
            {
                // Puts the previous folder back so later tests start from the same files.
                Directory.Delete(fichiers, true);
                Directory.Move(ancien, fichiers);
            }
        }

        [Fact]
        public void PurgeSave_EmptiesOnlyExpiredSaves()
        {
            string expiree, active;
            SynCom synCom = Syncom(out expiree);
            // A second application is registered only for its licence; the returned SynCom is not
            // used.
            Syncom(out active);
            // Table of the central server's database (ClassSQL.createSQLTableSpecifiqueWS), in its plainest form
            if (!ClassSQL.TableExist("SAUVEGARDE_ACTIVE"))
                Assert.True(ClassSQL.Execute("CREATE TABLE SAUVEGARDE_ACTIVE (LICENCE int NOT NULL, SAUVEGARDEACTIVE bit NOT NULL, DATEINSTALLATION datetime NOT NULL)"));
            string[] dossiers = new string[2];
            int i = 0;
            foreach (string licence in new[] { synCom.get_Licence(expiree), synCom.get_Licence(active) })
            {
                // Both licences get an active save before each folder receives one save file.
                Assert.True(synCom.ActiveSave(licence, true));
                dossiers[i] = Path.Combine(dossierFtp, "Sauvegarde_Vega", licence);
                Directory.CreateDirectory(dossiers[i]);
                // i++ moves to the next slot only after this licence's file is written.
                File.WriteAllText(Path.Combine(dossiers[i++], "save_20261201-101500.zip"), "save");
            }
            // Moves the installation date back by KeepingSave + 1 days; with KeepingSave 30 it
            // becomes 31 days ago, one day past the limit.
            Assert.True(ClassSQL.Execute("UPDATE SAUVEGARDE_ACTIVE SET DATEINSTALLATION = DATEADD(day, -" + (SynCom.Config.KeepingSave + 1) + ", GETDATE()) WHERE LICENCE = " + synCom.get_Licence(expiree)));

            synCom.PurgeSave();

            // The expired folder stays but is emptied; the active one keeps its file, and only the
            // expired row has SAUVEGARDEACTIVE = 0.
            Assert.Empty(Directory.GetFiles(dossiers[0]));
            Assert.Single(Directory.GetFiles(dossiers[1]));
            Assert.Equal(1, ClassSQL.NbEnreg("SELECT COUNT(*) FROM SAUVEGARDE_ACTIVE WHERE SAUVEGARDEACTIVE = 0 AND LICENCE = " + synCom.get_Licence(expiree)));
        }

        #endregion
    }
}
