using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Web;
using Microsoft.Win32;

namespace BravaTor
{
    /// <summary>
    /// Outils communs : environnement, processus, fichiers, mail.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Nom du processus du service d'échange (syncomexe), arrêté pour libérer la base ou pour être relancé.
        /// </summary>
        const string NOMSERVICE = "syncomexe";

        /// <summary>
        /// true quand on tourne sur le site web (Azure) : WEBROOT_PATH donne alors la racine du site
        /// </summary>
        public static bool IsOnAzure()
        {
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WEBROOT_PATH"));
        }

        /// <summary>
        /// Pile d'appel courante, pour les traces
        /// </summary>
        public static string pile()
        {
            return Environment.StackTrace;
        }

        /// <summary>
        /// Arrête les services qui tiennent des connexions à la base
        /// </summary>
        public static void killServices()
        {
            killProcess(NOMSERVICE);
        }

        /// <summary>
        /// Arrête les services pour que leur gestionnaire les relance
        /// </summary>
        public static void killToRelaunchServices()
        {
            killProcess(NOMSERVICE);
        }

        /// <summary>
        /// Les processus de ce nom. Sous Mono un programme .NET lancé par un autre processus porte le nom de
        /// l'exécutable mono : on le reconnaît aussi à l'assembly nom.exe que sa ligne de commande lance.
        /// </summary>
        public static Process[] GetProcessesByName(string nom)
        {
            System.Collections.Generic.List<Process> liste = new System.Collections.Generic.List<Process>(Process.GetProcessesByName(nom));
            if (Path.DirectorySeparatorChar == '\\') return liste.ToArray();
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    string[] arguments = File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0');
                    if (Path.GetFileName(arguments[0]).StartsWith("mono") && !liste.Exists(x => x.Id == p.Id)
                        && Array.Exists(arguments, a => string.Equals(Path.GetFileName(a), nom + ".exe", StringComparison.OrdinalIgnoreCase)))
                        liste.Add(p);
                }
                catch (Exception)
                {
                }
            }
            return liste.ToArray();
        }

        /// <summary>
        /// Tue les processus de ce nom, jamais le processus courant
        /// </summary>
        public static void killProcess(string nom)
        {
            int moi = Process.GetCurrentProcess().Id;
            foreach (Process p in GetProcessesByName(nom))
            {
                try
                {
                    if (p.Id != moi)
                        p.Kill();
                }
                catch (Exception ex)
                {
                    Log.Ecrire("killProcess " + nom + " : " + ex.Message, Log.NIVEAULOG.ERREUR);
                }
            }
        }

        public static bool IsUserAdministrator()
        {
            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Donne tous les droits à tout le monde sur le dossier de travail (fichiers de la base compris)
        /// </summary>
        public static void SetAllPermission()
        {
            DirectoryInfo dossier = new DirectoryInfo(ClassConst.rep_travail);
            DirectorySecurity droits = dossier.GetAccessControl();
            droits.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            dossier.SetAccessControl(droits);
        }

        public static string HTMLdecode(string texte)
        {
            return HttpUtility.HtmlDecode(texte);
        }

        /// <summary>
        /// Lit un fichier même s'il est ouvert par un autre programme
        /// </summary>
        public static byte[] ReadAllBytes(string fichier)
        {
            using (FileStream fs = new FileStream(fichier, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (MemoryStream ms = new MemoryStream())
            {
                fs.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// MD5 du contenu d'un fichier, en hexadécimal minuscule
        /// </summary>
        public static string MD5(string filePath)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(fs))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// true si le fichier ne peut pas être ouvert en exclusivité
        /// </summary>
        public static bool IsFileinUse(string fichier)
        {
            try
            {
                using (new FileStream(fichier, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Taille en octets de tous les fichiers du dossier et de ses sous-dossiers
        /// </summary>
        public static long FolderSize(string dossier)
        {
            long taille = 0;
            foreach (string f in Directory.GetFiles(dossier, "*", SearchOption.AllDirectories))
                taille += new FileInfo(f).Length;
            return taille;
        }

        /// <summary>
        /// Adresse IP de l'appelant de la requête REST (WCF) ou HTTP en cours
        /// </summary>
        public static string Get_ipREST()
        {
            if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties.ContainsKey(RemoteEndpointMessageProperty.Name))
                return ((RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address;
            if (HttpContext.Current != null)
                return HttpContext.Current.Request.UserHostAddress;
            return "";
        }

        /// <summary>
        /// Version installée d'un produit (programmes désinstallables de Windows), "" si absent
        /// </summary>
        public static string GetVersionInstalle(string produit)
        {
            foreach (string cle in new[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall" })
            {
                using (RegistryKey racine = Registry.LocalMachine.OpenSubKey(cle))
                {
                    if (racine == null) continue;
                    foreach (string nom in racine.GetSubKeyNames())
                    {
                        using (RegistryKey k = racine.OpenSubKey(nom))
                        {
                            if (k != null && string.Equals(k.GetValue("DisplayName") as string, produit, StringComparison.OrdinalIgnoreCase))
                                return k.GetValue("DisplayVersion") as string ?? "";
                        }
                    }
                }
            }
            return "";
        }

        public static bool CheckForInternetConnection()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static void LanceExe(string exe, string arguments)
        {
            Process.Start(exe, arguments);
        }

        /// <summary>
        /// Envoie un mail texte ; la pièce jointe (nom, contenu) est ajoutée si son nom est rempli.
        /// Le serveur (ou le dossier de dépôt) vient de system.net/mailSettings du .config du programme.
        /// </summary>
        public static bool SendMail(string to, string from, string subject, string body, string attachName, string attachContent)
        {
            return Envoie(to, from, subject, body, false, attachName, attachContent);
        }

        /// <summary>
        /// Envoie un mail HTML à une liste d'adresses séparées par des ';'
        /// </summary>
        public static bool SendMailframework(string toList, string from, string subject, string htmlBody, string attachName, string attachContent)
        {
            return Envoie(toList, from, subject, htmlBody, true, attachName, attachContent);
        }

        /// <summary>
        /// Applique au client le mode de remise du .config (system.net/mailSettings/smtp) : Mono n'en lit que la
        /// partie réseau, pas le dépôt dans un dossier (SpecifiedPickupDirectory). Le .config est lu directement :
        /// sous Mono, HttpUtility remplace la configuration du programme par celle du web après son premier appel.
        /// </summary>
        public static SmtpClient AppliqueConfigMail(SmtpClient client)
        {
            System.Configuration.ExeConfigurationFileMap fichier = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
            SmtpSection config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fichier, System.Configuration.ConfigurationUserLevel.None).GetSection("system.net/mailSettings/smtp") as SmtpSection;
            if (config != null && config.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
            {
                client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                client.PickupDirectoryLocation = config.SpecifiedPickupDirectory.PickupDirectoryLocation;
            }
            return client;
        }

        static bool Envoie(string to, string from, string subject, string body, bool html, string attachName, string attachContent)
        {
            try
            {
                using (MailMessage mail = new MailMessage())
                using (SmtpClient smtp = AppliqueConfigMail(new SmtpClient()))
                {
                    mail.From = new MailAddress(from);
                    foreach (string adresse in to.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        mail.To.Add(adresse.Trim());
                    mail.Subject = subject;
                    mail.Body = body;
                    mail.IsBodyHtml = html;
                    if (!string.IsNullOrEmpty(attachName))
                        mail.Attachments.Add(Attachment.CreateAttachmentFromString(attachContent ?? "", attachName));
                    smtp.Send(mail);
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Ecrire("SendMail : " + ex.Message, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Cherche les processus qui écoutent sur un port TCP ; les affiche et/ou les arrête.
        /// </summary>
        public static void SearchProcessOpenTCPPort(int port, bool afficher, bool tuer)
        {
            bool windows = Path.DirectorySeparatorChar == '\\';
            ProcessStartInfo info = new ProcessStartInfo(windows ? "netstat" : "ss", windows ? "-ano -p TCP" : "-ltnpH")
            { UseShellExecute = false, RedirectStandardOutput = true, CreateNoWindow = true };
            string sortie;
            using (Process p = Process.Start(info))
            {
                sortie = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            StringBuilder resultat = new StringBuilder();
            foreach (string ligne in sortie.Split('\n'))
            {
                if (!ligne.Contains(":" + port + " ") || !(ligne.Contains("LISTEN")))
                    continue;
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(ligne, windows ? @"(\d+)\s*$" : @"pid=(\d+)");
                if (!m.Success) continue;
                int pid = int.Parse(m.Groups[1].Value);
                Process proc = null;
                try { proc = Process.GetProcessById(pid); } catch { }
                resultat.AppendLine("Port " + port + " ouvert par " + (proc == null ? "" : proc.ProcessName) + " (" + pid + ")");
                if (tuer && proc != null && pid != Process.GetCurrentProcess().Id)
                    proc.Kill();
            }
            if (resultat.Length == 0)
                resultat.Append("Aucun processus n'écoute sur le port " + port);
            Log.Ecrire(resultat.ToString(), Log.NIVEAULOG.MESSAGE);
            if (afficher)
                System.Windows.Forms.MessageBox.Show(resultat.ToString());
        }

        /// <summary>
        /// Signe un fichier avec signtool (certificat choisi dans le magasin) ; false si la signature échoue.
        /// </summary>
        public static bool SignePFX(string fichier)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo("signtool", "sign /a \"" + fichier + "\"") { UseShellExecute = false, CreateNoWindow = true };
                using (Process p = Process.Start(info))
                {
                    p.WaitForExit();
                    return p.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                Log.Ecrire("SignePFX " + fichier + " : " + ex.Message, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }
    }
}
