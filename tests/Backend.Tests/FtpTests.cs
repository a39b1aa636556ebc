using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using ixlatix.FTP.Server;
using syncom.FTP;
using SynFTP;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The FTP jobs: FTPTools (F1-F5) against the project's own FTPServer on 127.0.0.1, the progress window (F8) and
    /// the debug upload screen (F9) under Xvfb.
    /// </summary>
    public class FtpTests : IDisposable
    {
        const string Login = "ftpuser", Password = "secret";
        readonly string racine, dossierFtp, serveur;
        readonly FTPServer ftp;

        public FtpTests()
        {
            racine = TestRoot.Init();
            dossierFtp = Path.Combine(racine, "ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossierFtp);
            int port = PortLibre();
            ftp = new FTPServer(port, dossierFtp) { ListeningAddress = IPAddress.Loopback };
            ftp.StartServer();
            AttendreEcoute(port);
            serveur = "127.0.0.1:" + port;
        }

        public void Dispose()
        {
            ftp.StopServer();
        }

        static int PortLibre()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void AttendreEcoute(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new TimeoutException("FTP server not listening on " + port);
        }

        string FichierLocal(string nom, int taille)
        {
            string dossier = Path.Combine(racine, "local-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            byte[] contenu = new byte[taille];
            new Random(taille).NextBytes(contenu);
            File.WriteAllBytes(Path.Combine(dossier, nom), contenu);
            return Path.Combine(dossier, nom);
        }

        static string Empreinte(string fichier)
        {
            using (MD5 md5 = MD5.Create()) return Convert.ToBase64String(md5.ComputeHash(File.ReadAllBytes(fichier)));
        }

        static object Prive(object o, string nom)
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo champ = o.GetType().GetField(nom, flags);
            return champ != null ? champ.GetValue(o) : o.GetType().GetProperty(nom, flags).GetValue(o);
        }

        [Fact]
        public void SendFile_LandsInServerFolder_IsListed_FetchedBack_AndDeleted()
        {
            string local = FichierLocal("save.zip", 40000);
            FTPTools tools = new FTPTools();

            tools.SendFile(serveur, Login, Password, local, true, "Sauvegarde_Vega/123456", false);
            string surServeur = Path.Combine(dossierFtp, "Sauvegarde_Vega", "123456", "save.zip");
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(surServeur));

            Assert.Equal("save.zip|", tools.ListFileInDirectory(serveur, Login, Password, "Sauvegarde_Vega/123456"));
            Assert.Equal("123456|", tools.ListDirectories(serveur, Login, Password, "Sauvegarde_Vega"));
            Assert.True(tools.CheckFileIfExist(serveur, Login, Password, "save.zip", "Sauvegarde_Vega/123456"));

            string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N"));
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
            tools.CheckIfFolderExistsAndCreateIfNot(serveur, "Logs", Login, Password);
            Assert.True(Directory.Exists(Path.Combine(dossierFtp, "Logs")));
        }

        [Fact]
        public void GetFile_ResumesWhereTheCutTransferStopped()
        {
            // The server runs as the README starts it (SynFTPServer.exe); it is killed during the first download
            // and started again, so GetFile's next attempt asks for the rest (REST) of the file.
            string distant = Path.Combine(dossierFtp, "gros.bin");
            File.Copy(FichierLocal("gros.bin", 32 << 20), distant);
            int port = PortLibre();
            Func<Process> demarrer = () =>
            {
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SynFTPServer.exe");
                bool mono = Type.GetType("Mono.Runtime") != null;
                Process p = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "\"" + dossierFtp + "\" " + port) { UseShellExecute = false });
                AttendreEcoute(port);
                return p;
            };
            Process premier = demarrer(), second = null;
            try
            {
                FTPTools tools = new FTPTools();
                tools.DownloadFTPProgression += pourcent =>
                {
                    if (second != null) return;
                    premier.Kill();
                    premier.WaitForExit();
                    second = demarrer();
                };
                string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N"));
                tools.GetFile("127.0.0.1:" + port, Login, Password, "gros.bin", retour, "", true, false);

                Assert.NotNull(second);
                Assert.Equal(Empreinte(distant), Empreinte(Path.Combine(retour, "gros.bin")));
            }
            finally
            {
                if (!premier.HasExited) premier.Kill();
                if (second != null && !second.HasExited) second.Kill();
            }
        }

        [Fact]
        public void GetFile_MissingRemoteFile_Throws_AndNameLeavingLocalFolderIsRefused()
        {
            FTPTools tools = new FTPTools();
            string retour = Path.Combine(racine, "retour-" + Guid.NewGuid().ToString("N"));
            Assert.Throws<Exception>(() => tools.GetFile(serveur, Login, Password, "absent.zip", retour, "", true, false));
            Assert.Throws<ArgumentException>(() => tools.GetFile(serveur, Login, Password, "../x.zip", retour, "", true, false));
        }

        [Fact]
        public void Server_KeepsClientsInsideItsFolder()
        {
            File.WriteAllText(Path.Combine(racine, "dehors.txt"), "x");
            FTPTools tools = new FTPTools();
            Assert.DoesNotContain("dehors.txt", tools.ListFileInDirectory(serveur, Login, Password, "../.."));
        }

        [Fact]
        public void SendFile_WithoutListener_ShowsProgressForm()
        {
            string local = FichierLocal("log.zip", 100000);
            FTPTools tools = new FTPTools();

            tools.SendFile(serveur, Login, Password, local, true, "", true);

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

            Assert.True(ui.Join(60000), "the debug screen is blocked (error box?)");
            Assert.Null(erreur);
            Assert.Equal("100%", ((Label)Prive(fenetre, "lbl_progress")).Text);
            Assert.Equal(File.ReadAllBytes(local), File.ReadAllBytes(Path.Combine(dossierFtp, "manuel", "envoi", "manuel.bin")));
        }
    }
}
