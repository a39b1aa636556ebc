using System;
using System.Web;
using System.IO;

namespace BravaTor
{
    /// <summary>
    /// Holds global settings and paths. The public static fields are mutable and shared by the
    /// whole process.
    /// </summary>
    public static class ClassConst
    {
#region contantes



        /// <summary>
        /// true si la base qui fait l'appel est en mode test
        /// </summary>
        public static bool ModeWebService = false;
        /// <summary>
        /// true si on doit verifier la signature des fichiers binaires de synchro
        /// </summary>
        public static bool VerifieSignature = true;
        /// <summary>
        /// Indique qu'il faut trace sur l'activité reseau
        /// </summary>
        public static bool wstrace = false;
        /// <summary>
        /// Indique qu'il faut trace sur l'activité reseau
        /// </summary>
        public static bool networktrace = false;
        /// <summary>
        /// Indique que le partage FDB dépend maintenant de la connectivité réseau
        /// de chaque poste
        /// </summary>
        public static bool resteConnecteFdb = false;
        /// <summary>
        /// Numero du port des WebServices en durs
        /// </summary>
        public static int PortWebServerGare = 5050;
        /// <summary>
        /// nombre de messages TH/Nom à partir duquel synchro genere des bases
        /// </summary>
        public static int nbMessagesMaxPourBase = 10000;
        /// <summary>
        /// Adresse mail de synchrocult => message erreur
        /// </summary>
        public static string adresseMailSynchro = "synchro-team@mail.example";
        public static string cch_SupportTel = "01.23.45.67.89";

        public static readonly string SERVER_IP = "203.0.113.10";
        public static readonly string SERVER_PORT = "8080";

        public static readonly string URLSERVERPROD = "https://synchro.example/WS_Synchro/ServiceDonnees.asmx";
        public static readonly string URLSERVERPRODBASETEST = "https://synchro.example/WS_SynchroTest/ServiceDonnees.asmx";
        public static readonly string URLTEST = "http://" + SERVER_IP + ":" + SERVER_PORT + "/WebServiceSynchroDonneesTest/" + "ServiceDonnees.asmx";
        public static readonly string URLPROD = "http://" + SERVER_IP + ":" + SERVER_PORT + "/WebServiceDonnees_deploy/" + "ServiceDonnees.asmx";
        public static readonly string URLAZURETEST = "http://wssynchrotest.example/ServiceDonnees.asmx";
        public static readonly string URLMAINTENANCE = "http://" + SERVER_IP + ":" + SERVER_PORT + "/WcfMaintenance/" + "WcfRemoteSynchoMaintenance.svc";
        public static readonly string URLMAINTENANCEPROD = "https://synchro.example/WcfMaintenance/" + "WcfRemoteSynchoMaintenance.svc";
        /// <summary>
        /// le dossier de travail SYNC est mappé sur la variable HC sous Dorsatix
        /// </summary>
        public static string rep_travail { get {
            // On est appelé depuis Internet
            if (Tools.IsOnAzure())
            {
                // With a live HTTP request the folder is resolved through the site root; otherwise
                // it comes from the WEBROOT_PATH environment variable. If that variable is
                // missing, Path.Combine throws ArgumentNullException.
                if (HttpContext.Current != null)
                    return HttpContext.Current.Server.MapPath("~/travail") + "//";
                else
                    return (System.IO.Path.Combine(Environment.GetEnvironmentVariable("WEBROOT_PATH"), "travail") + System.IO.Path.DirectorySeparatorChar );
                }
            else
            {


                // Off Azure the working folder is fixed and always ends with a separator, so
                // callers append file names directly, as Log does with "config.ini".
                return CheminVega("c:\\Vega5\\syncom\\");
            }
        }}

        /// <summary>
        /// Sous Windows le chemin reste tel quel. Ailleurs c:\Vega5\ devient le dossier racine (variable
        /// d'environnement VEGA5_ROOT, sinon le dossier du programme), c:\ son dossier parent, et les \ deviennent des séparateurs.
        /// </summary>
        public static string CheminVega(string chemin)
        {
            if (Path.DirectorySeparatorChar == '\\' || chemin == null) return chemin;
            string racine = Environment.GetEnvironmentVariable("VEGA5_ROOT");
            if (string.IsNullOrEmpty(racine)) racine = AppDomain.CurrentDomain.BaseDirectory;
            if (chemin.StartsWith("c:\\Vega5\\", StringComparison.OrdinalIgnoreCase))
                chemin = Path.Combine(racine, chemin.Substring(9));
            else if (chemin.StartsWith("c:\\", StringComparison.OrdinalIgnoreCase))
                chemin = Path.Combine(Path.GetFullPath(Path.Combine(racine, "..")), chemin.Substring(3));
            return chemin.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// This is re-evaluated on every call, because rep_travail is a property.
        /// </summary>
        public static string rep_histo()
        {
            return CheminVega(rep_travail + "\\histo\\");
            
        }
        /// <summary>
        /// This stays fixed even on Azure; Log writes its files here.
        /// </summary>
        public static string rep_log = CheminVega("c:\\Vega5\\syncom\\");
        /// <summary>
        /// chemin vers le program vega (via http)
        /// </summary>
        public static string rep_WsBinaire = ""; // peut etre null ( initialisé dans l'appel)

        public static string rep_WsBinaireTest = ""; // peut être null ( initialisé dans l'appel)
        public static string repParent_WsExportVM3 = @"\\fileserver.example\binaires$\Export"; //ne jamais etre vide

        public static string repParent_WsExportVM3Test = @"\\testserver.example\binaires\Export"; // ne jamais etre vide

        public static string repParent_WsBinaryMobile = @"\\fileserver.example\binaires$\Mobile"; // ne jamais etre vide

        public static string repParent_WsBinaryMobileTest = @"\\testserver.example\binaires\Mobile"; // ne jamais ete vide

        public static string rep_program()
        {
            return rep_Vega;
        }
        /// <summary>
        /// chemin vers les binaires > probleme de droits sous windows 8
        /// </summary>
        /// <returns></returns>
        public static string rep_binaire(bool _test = false)
        {
            // The default is a subfolder of the working folder; a non-empty rep_WsBinaire or
            // rep_WsBinaireTest, set by the caller, replaces it.
            string _vl_rep = CheminVega(rep_travail + @"binaires\");

            if (!_test)
            {
                if (!string.IsNullOrEmpty(rep_WsBinaire)) _vl_rep = rep_WsBinaire;
            }
            else
            {
                if (!string.IsNullOrEmpty(rep_WsBinaireTest)) _vl_rep = rep_WsBinaireTest;
            }

            // The folder is created on demand, so callers may write into the returned path at
            // once; creation fails if access rights are lacking.
            if (!Directory.Exists(_vl_rep))
            {
                Directory.CreateDirectory(_vl_rep);
            }
            return _vl_rep;
        }

        /// <summary>
        /// Chemin vers le répertoire ou stocker les fichiers bianires générés par l'application VM3
        /// </summary>
        /// <param name="_test">Définition du mode PROD/TEST</param>
        /// <returns>Chemin vers répertoire</returns>
        public static string rep_WsExportVM3(bool _test = false)
        {
            // The parent must not be empty, or the result becomes a relative "Production" or
            // "Test" folder.
            string _vl_rep = ClassConst.repParent_WsExportVM3;
            if (!_test)
            {
                _vl_rep = ClassConst.repParent_WsExportVM3;
                _vl_rep = Path.Combine(_vl_rep, "Production");
            }
            else
            {
                _vl_rep = ClassConst.repParent_WsExportVM3Test;
                _vl_rep = Path.Combine(_vl_rep, "Test");
            }

            if (!Directory.Exists(_vl_rep))
            {
                Directory.CreateDirectory(_vl_rep);
            }

            return _vl_rep;
        }

        /// <summary>
        /// Chemin vers le repertoire pour stocker les fichiers binaires de l'application mobile
        /// </summary>
        /// <param name="_test">Définition du mode PROD/TEST</param>
        /// <returns>Chemin vers répertoire</returns>
        public static string rep_WsBinaryMobile(bool _test = false)
        {
            string _vl_rep = ClassConst.repParent_WsBinaryMobile;
            if (!_test)
            {
                _vl_rep = ClassConst.repParent_WsBinaryMobile;
                _vl_rep = Path.Combine(_vl_rep, "Production");
            }
            else
            {
                _vl_rep = ClassConst.repParent_WsBinaryMobileTest;
                _vl_rep = Path.Combine(_vl_rep, "Test");
            }

            if (!Directory.Exists(_vl_rep))
            {
                Directory.CreateDirectory(_vl_rep);
            }

            return _vl_rep;
        }

        /// <summary>
        /// Chemin vers le repertoire pour stocker les fichiers de logs de l'application mobile
        /// </summary>
        /// <param name="_test">Définition du mode PROD/TEST</param>
        /// <returns>Chemin vers répertoire</returns>
        public static string rep_WsLogMobile(bool _test = false)
        {
            // Logs live under the mobile binaries parent in LogMobile. The test parent is not used
            // here, so test and production logs differ only by the last folder.
            string _vl_rep = Path.Combine(ClassConst.repParent_WsBinaryMobile, ClassConst.NAMEDIRECTORYSERVERLOGMOBILE);
            if (!_test)
            {
                _vl_rep = Path.Combine(_vl_rep, "Production");
            }
            else
            {
                _vl_rep = Path.Combine(_vl_rep, "Test");
            }

            if (!Directory.Exists(_vl_rep))
            {
                Directory.CreateDirectory(_vl_rep);
            }

            return _vl_rep;
        }

       
        public static string rep_Vega = CheminVega("c:\\Vega5\\");
        public static string rep_VegaFiles = CheminVega("c:\\Vega5\\fichiers\\");
        /// <summary>
        /// This is evaluated once, at type initialization, from the common application data folder
        /// of the current machine.
        /// </summary>
        public static string rep_travailOLD = CheminVega(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\syncom\\");

        public static string Path_LicenceFile = CheminVega(@"c:\Vega5\fichiers\Licence");
        /// <summary>
        /// Chemin du dossier doc synchro
        /// </summary>
        public static readonly string Path_Doc_Synchro = CheminVega(@"c:\Vega5\outils\synchro");
        /// <summary>
        /// Nom du fichier pour le test d'upload
        /// </summary>
        public static string File_TestUpload = "PresentationServicesVega.pdf";
        /// <summary>
        /// Path of the repertory backup server FTP
        /// </summary>
        public static string Path_ServerFTPSavedRepertories = @"C:\DORSATIX\Sauvegarde_Vega";
        /// <summary>
        /// Chemin du fichier ini contenant les infos de connexion partagées app / synchroservice
        /// </summary>
        public static string Path_IniVGSYNC = CheminVega(@"c:\Vega5\vgsync.ini");
        public static string rep_ExportDirectory = CheminVega("Export\\");
        public static string rep_Ack = CheminVega("Ack\\");
        /// <summary>
        /// Le dossier dédié au stockage des tests d'éligibilité provenant de l'application mobile
        /// </summary>
        public static string rep_ElibilityTestVM3 = System.IO.Path.Combine(Path_Doc_Synchro, "EligibilityTest");
        public static readonly string EXTENSIONBINARYFILEVM3 = ".vegam3";
        public static readonly string EXTENSIONZIP = ".zip";
        public static readonly string NAMEFILEARCHIFILE = "SchemaArchiFile";
        public static readonly string NAMEFILECONFIGAPPLIFILE = "ConfigAppliFile";
        public static readonly string NAMEDIRECTORYSERVERLOGMOBILE = "LogMobile";
        public static readonly string NAMEDIRECTORYWEBDAVSERVER = "Sauvegarde_Vega";
        /// <summary>
        /// Chemin du repertoire dédié aux logs du synservice
        /// </summary>
        public static readonly string CONST_SYNSYNCSERVER_DIRECTORY = (Environment.GetEnvironmentVariable("PROGRAMFILES(X86)") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)) + CheminVega("\\Dorsatix\\SynSyncServer");
        /// <summary>
        /// Chemin du répertoire temporaire pour extraire les fichiers binaires
        /// </summary>
        public static string rep_VegaSauveZip = CheminVega("c:\\Vega5\\SauveZip\\");
        /// <summary>
        /// Config file des logs NLog
        /// </summary>
        public static string FileConfigNlog = "NLog.dll.nlog";
        public static string rep_SeperateBinaries = "Licences";
        public static readonly string GROUPELOGICIELVEGALOCAL = "VEGALOCAL";
        public static readonly string MESSAGEMOREWSAPPLICATION = "Il y a trop d'applications pour le module de synchronisation. Veuillez contacter le support technique au 01.23.45.67.89.";
        /// <summary>
        /// contantes pour les messages
        /// </summary>
        public const string PathExePurgeSCOR = @"";

        public const string fichiertravail = "network";
        public const string eventFile = "event.txt";
        /// <summary>
        /// sep, sepListe and sepInfosApplication split fields inside one message, so none of them
        /// may appear inside a field value.
        /// </summary>
        public const char sep = '^'; // separateur a l'intérieur d'un message
        public const char sepListe = '$'; // separateur a l'intérieur d'un message
        public const char sepInfosApplication = '£'; // separateur a l'intérieur d'un message
        public const string extensionMessages = ".xml";
        public const string nameDB = "database.fdb";
        public const string methode_AddAPP = "APPADD"; // methode d'ajout d'une application par un client ou le serveur
        public const string methode_RemoveAPP = "APPDEL"; // methode de suppression d'une application par un client ou le serveur
        public const string methode_AddPartage = "PARTAGEADD"; // methode d'ajout d'un partage fdb par un client ou le serveur
        public const string methode_RemovePartage = "PARTAGEDEL"; // methode de suppression d'un partage fdb par un client ou le serveur
        /// <summary>
        /// The method codes are matched as exact strings by both client and server, so renaming one
        /// breaks messages exchanged with older peers.
        /// </summary>
        public const string methode_MessageRecu = "MESSAGERECU"; // accus de reception d'un message
        public const string typedestWS = "WS"; // destinataire : un serveurWS
        public const string DestTitan = "TITAN";// -- Types de destinataires
        public const string DestMobile = "MOBILE";
        public const string RESEAULOCALMESSAGEOUI = "OUI";// -- Valeur Oui ou NON pour le serveurLocal
        public const string RESEAULOCALMESSAGENON = "NON";
        public const string RESEAULOCALMESSAGEMPT = "montparnasse";// -- Arrivée d'un message vers un serveur local
        public const string RESEAULOCALMESSAGEESTENBASE = "estenbase";// -- Est bien arrivé en base
        public const string RESEAULOCALMESSAGEUNMESSAGE = "message";// -- Message PB sur un binaire
        public const string RESEAULOCALMESSAGEUNGROSMESSAGE = "messagegros";// -- Message PB sur un binaire
        public const string RESEAULOCALMESSAGEUNMESSAGEBINAIRE = "messagebinaire";
        public const string RESEAULOCALMESSAGEUNMESSAGEBINAIREOK = "messagebinaireok";
        public const string RESEAULOCALMESSAGEUNMESSAGEBINAIREENERREUR = "messagebinaireerreur";
        public const string RESEAULOCALMESSAGETRANSMIS = "transmis";// --	Envoi à un serveur distant
        public const string RESEAULOCALMESSAGEZIP = "ZIP";
        public const string PING = "ping"; // -- Message de controle client --> serveurLocal (xmlDetail)
        public const string PONG = "pong"; // -- Message de controle serveurLocal --> client (xmlDetail)
        public const string BROADCAST = "BROADCAST"; // -- Message de controle client --> serveurLocal (xmlDetail) ne sert a rien ici
        public const string REPBROADCAST = "REPBROADCAST"; // -- Message de controle serveurLocal --> client (xmlDetail) ne sert a rien ici
        public const string MESSAGEBINAIREADD = "BINAIRE_Add";
        public const string MESSAGEBINAIREDEL = "BINAIRE_Del";
        public const string MESSAGESTARTEXPORT = "EXPORT_Start";
        public const string PASDELICENCE = "Pas de licence";
        public const string VERSION1_1 = "1.1";
        public const string VERSION1_2 = "1.2";
        public const string VERSION1_3 = "1.3";
        public const string VERSION1_4 = "1.4";
        public const string VERSION1_5 = "1.5";
        public const string VERSION1_6 = "1.6";
        public const string VERSION1_7 = "1.7";
        public const string VERSION1_8 = "1.8";
        public const string VERSION1_9 = "1.9";
        public const int VersionDLL = 0;
        /// <summary>
        /// type des rubriques et des messages (valeur entière écrite dans le XML)
        /// </summary>
        public enum IMPORTANCEMESSAGE { HMESSAGE = 1 }
        public enum LIBELLEBOOL { VRAI = 1 }
#endregion
    }
}
