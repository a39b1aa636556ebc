using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using BravaTor;
using SynSecure;

namespace syncom
{
    /// <summary>
    /// Rapport d'éligibilité d'un poste à la synchronisation (locale ou distante) : ce que le poste
    /// sait dire de lui-même, le résultat du test et son compte rendu. Envoyé au service de
    /// maintenance (IMaintenance) et mis en forme par le modèle Synchro_Full.html.
    /// </summary>
    [DataContract]
    public class EligibilityReport
    {
        /// <summary>
        /// Texte du compte rendu quand le test ne trouve rien à redire
        /// </summary>
        public const string AUCUN_PROBLEME = "Aucun problème trouvé";

        [DataMember] public long Id { get; set; }
        [DataMember] public TypeEligibilityReport Type { get; set; }
        [DataMember] public ResultEligibilityTest Passed { get; set; }
        [DataMember] public string Licence { get; set; }
        [DataMember] public string ComputerName { get; set; }
        [DataMember] public string LocalIP { get; set; }
        [DataMember] public string PublicIP { get; set; }
        [DataMember] public string Os { get; set; }
        [DataMember] public string Processor { get; set; }
        [DataMember] public string Ram { get; set; }
        [DataMember] public string HardDisk { get; set; }
        [DataMember] public string Framework { get; set; }
        [DataMember] public string DebitDownloadFTP { get; set; }
        [DataMember] public string DebitUpload { get; set; }
        [DataMember] public string DebitDownloadHTTP { get; set; }
        [DataMember] public string SizeDetails { get; set; }
        [DataMember] public string TimeDetails { get; set; }
        [DataMember] public string Antivirus { get; set; }
        [DataMember] public string Firewall { get; set; }
        [DataMember] public string GraphicCard { get; set; }
        [DataMember] public string FAI { get; set; }
        [DataMember] public string OtherDatas { get; set; }
        [DataMember] public string Summary { get; set; }

        /// <summary>
        /// Chemin du rapport HTML écrit par SaveCurrentReportOnDisk
        /// </summary>
        public string ReportFilePath { get; set; }

        public EligibilityReport() : this(TypeEligibilityReport.Remote)
        {
        }

        public EligibilityReport(TypeEligibilityReport type)
        {
            Type = type;
            Passed = ResultEligibilityTest.NoDefine;
        }

        /// <summary>
        /// Relève ce que le poste sait de lui-même (nom, adresse, système, processeur, mémoire,
        /// disque, framework, taille du dossier Vega, ports de la synchro locale) et en tire le
        /// résultat et le compte rendu. Les débits et l'adresse publique demandent le serveur : ils
        /// ne sont pas mesurés ici.
        /// </summary>
        public void Load()
        {
            List<string> bloquants = new List<string>();
            List<string> reserves = new List<string>();

            ComputerName = Environment.MachineName;
            if (File.Exists(ClassConst.Path_LicenceFile))
                Licence = "ZALVAREN_" + new IniFile(ClassConst.Path_LicenceFile).IniReadValue("LICENCE", "CLE1");
            TestProcessor();
            Os = Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64 bits" : " 32 bits");
            Framework = Environment.Version.ToString();
            try
            {
                LocalIP = Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).Select(a => a.ToString()).FirstOrDefault() ?? "";
            }
            catch (Exception)
            {
                LocalIP = "";
            }
            if (LocalIP == "")
                bloquants.Add("Aucune adresse réseau trouvée pour ce poste");

            try
            {
                Ram = (new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / (1024 * 1024)) + " Mo";
            }
            catch (Exception)
            {
                Ram = "";
            }

            try
            {
                DriveInfo disque = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(ClassConst.rep_Vega)));
                HardDisk = disque.Name + " : " + (disque.AvailableFreeSpace / (1024 * 1024)) + " Mo libres sur " + (disque.TotalSize / (1024 * 1024)) + " Mo";
                if (Directory.Exists(ClassConst.rep_Vega))
                {
                    long taille = Tools.FolderSize(ClassConst.rep_Vega);
                    SizeDetails = "Dossier " + ClassConst.rep_Vega + " : " + (taille / (1024 * 1024)) + " Mo";
                    if (taille > disque.AvailableFreeSpace)
                        reserves.Add("Pas assez de place libre sur le disque pour une copie du dossier Vega");
                }
            }
            catch (Exception ex)
            {
                Log.Ecrire("Eligibilité : lecture du disque impossible " + ex.Message, Log.NIVEAULOG.ERREUR);
            }

            // Les ports de la synchro locale (serveur de gare, SynSync) doivent répondre sur ce poste
            if (LocalIP != "")
            {
                BravaTor.Firewall ports = new BravaTor.Firewall(LocalIP);
                Firewall = ports.etat.ToString().Trim();
                if (Firewall != "")
                {
                    if (Type == TypeEligibilityReport.Local)
                        bloquants.Add(Firewall);
                    else
                        reserves.Add(Firewall);
                }
            }

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Antivirus = Wmi(@"root\SecurityCenter2", "SELECT displayName FROM AntiVirusProduct", "displayName");
                GraphicCard = Wmi(@"root\CIMV2", "SELECT Name FROM Win32_VideoController", "Name");
            }

            Passed = bloquants.Count > 0 ? ResultEligibilityTest.Bad : (reserves.Count > 0 ? ResultEligibilityTest.Passable : ResultEligibilityTest.Good);
            Summary = Passed == ResultEligibilityTest.Good ? AUCUN_PROBLEME : string.Join(Environment.NewLine, bloquants.Concat(reserves));
        }

        /// <summary>
        /// Relève le processeur du poste (modèle et nombre de coeurs)
        /// </summary>
        public void TestProcessor()
        {
            Processor = (Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "").Trim();
            Processor = (Processor + " " + Environment.ProcessorCount + " coeur(s)").Trim();
        }

        /// <summary>
        /// Envoie le rapport au service de maintenance ; l'id qu'il donne devient celui du rapport et,
        /// si demandé, celui du config.ini (MAINTENANCE/IDELIGIBILITYREPORT).
        /// </summary>
        public bool SendOnWCF(bool _saveIdInConfig = true)
        {
            IMaintenance maintenance = SynCom.CreateWcfMaintenanceClient();
            long id = maintenance.AddEligibilityReportWithReturnID(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "KEY_PLACEHOLDER!", "KEY_PLACEHOLDER!"), this, SynCom.GetChezDorsatix());
            if (id <= 0)
                return false;
            Id = id;
            if (_saveIdInConfig)
            {
                SynCom.Config.idEligibilityReport = id;
                SynCom.Config.Save();
            }
            return true;
        }

        /// <summary>
        /// Valeurs du modèle HTML : chaque information sous son nom en majuscules ($LICENCE$ ...)
        /// </summary>
        public Dictionary<string, string> CreateHTMLReportValuesFromInformations()
        {
            Dictionary<string, string> valeurs = new Dictionary<string, string>();
            valeurs.Add("LICENCE", Licence ?? "");
            valeurs.Add("COMPUTERNAME", ComputerName ?? "");
            valeurs.Add("LOCALIP", LocalIP ?? "");
            valeurs.Add("PUBLICIP", PublicIP ?? "");
            valeurs.Add("OS", Os ?? "");
            valeurs.Add("PROCESSOR", Processor ?? "");
            valeurs.Add("RAM", Ram ?? "");
            valeurs.Add("HARDDISK", HardDisk ?? "");
            valeurs.Add("FRAMEWORK", Framework ?? "");
            valeurs.Add("DEBITDOWNLOADFTP", DebitDownloadFTP ?? "");
            valeurs.Add("DEBITUPLOAD", DebitUpload ?? "");
            valeurs.Add("DEBITDOWNLOADHTTP", DebitDownloadHTTP ?? "");
            valeurs.Add("SIZEDETAILS", SizeDetails ?? "");
            valeurs.Add("TIMEDETAILS", TimeDetails ?? "");
            valeurs.Add("ANTIVIRUS", Antivirus ?? "");
            valeurs.Add("FIREWALL", Firewall ?? "");
            valeurs.Add("GRAPHICCARD", GraphicCard ?? "");
            valeurs.Add("FAI", FAI ?? "");
            valeurs.Add("OTHERDATAS", OtherDatas ?? "");
            return valeurs;
        }

        private static string Wmi(string scope, string requete, string propriete)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, requete))
                {
                    foreach (ManagementObject mo in searcher.Get())
                        sb.Append((sb.Length > 0 ? ", " : "") + mo[propriete]);
                }
                return sb.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
