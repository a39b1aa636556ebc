/*
 * Maps a config.ini file in the working directory onto public fields and writes some of them back.
 * The constructor calls Load, which reads section/key pairs one at a time and replaces a field's
 * default only when the key gives a usable value. Save writes a subset of those fields back and
 * also switches the minimum level in an XML log configuration file. The ini handle, the fixed
 * address and the service name are static, so every instance shares the same file and those two
 * strings. Small Get/Set pairs read or write single keys directly, so values written by other
 * instances are seen without a full Load.
 */
using System;
using System.Net;

namespace syncom
{
    public class SynConfig
    {
        /// <summary>
        /// Static, so every instance and the static service-name methods share one handle on the
        /// same config.ini under rep_travail.
        /// </summary>
        static BravaTor.IniFile myIni = new BravaTor.IniFile(System.IO.Path.Combine(BravaTor.ClassConst.rep_travail, "config.ini")); //ini
        /// <summary>
        /// This is read once when the type initializes; get_IpFromHost refreshes it from the file
        /// on each call.
        /// </summary>
        static String str_IPFIXE = myIni.IniReadValue("SERVICE", "ADRESSE");
        /// <summary>
        /// Static and shared by all instances: set at type initialization, refreshed by each Load,
        /// changed by SetNomService, and written back under SERVICE/NOM when Save calls
        /// SetNomService.
        /// </summary>
        static String str_NomService = myIni.IniReadValue("SERVICE", "NOM");
        /// <summary>
        /// Load sets this from SERVICE/START, where any value other than "0", including an empty
        /// one, gives true, so the false default only holds until the constructor runs.
        /// </summary>
        public bool ServiceStart = false;
        public String InstanceSQL = "sqlhost.example\\SQLEXPRESS";
        public String IpServeur;  // adresse du serveur ou de la machine qui contien eventuellement la base
        public bool CopyFile = false; // permet de faire une copie des fichier xml envoyer
        public bool Trace = false; // permet d'afficher la trace a l'ecran
        public int NiveauLog = 0; //niveau de tracabilite des logs
        public String WSDirectoryLog = BravaTor.ClassConst.CheminVega("c:\\Vega5\\syncom\\");

        // REPERTOIRE DES BINAIR SUR LE WEB SERVICE OU MASTER DISTANT
        public String WSDirectoryBinary = ""; //anciennement BINARIRESSAUVEGARDE
        public String WSDirectoryBinaryTest = "";// anciennement WSDirectoryTest
        public String WSDirectoryExportVM3 = ""; // anciennement EXPORTVMOBILE
        public String WSDirectoryExportVM3Test = "";

        // DOSSIER SUR LE WEB SERVICE LIE A MOBILE
        public String WSDirectoryBinaryToMobile = ""; // anciennement WSDirectorytoD
        public String WSDirectoryBinaryToMobileTest = ""; // anciennement TEST_WSDirectorytoD
        public bool WSSeperateTable = true; // permet de savoir à l'install binaire si une table est séparée ou non, ne pas utiliser pour le service syncomserver
        public String Identifiant; // le guid sera conserve dans la base ou dans un fichier
        public String PortGare = "5050";
        public Boolean PurgeActive = true;
        public Boolean SessionActive = true;
        /// <summary>
        /// Each read calls Load, which rereads every key and resolves the host address again before
        /// returning the flag. The setter writes Convert.ToInt32 of the bool ("1" or "0") to
        /// SERVICE/START at once, without waiting for Save.
        /// </summary>
        public Boolean ServiceStartAmodifierPlusTard
        {
            get { Load(); return ServiceStart; }
            set { ServiceStart = value; myIni.IniWriteValue("SERVICE", "START", Convert.ToInt32(ServiceStart).ToString()); }
        }
        /// <summary>
        /// The getter reloads the whole file the same way. The setter stores the value in
        /// SERVICE/ADRESSE, so the next Load picks it up as the fixed address through
        /// get_IpFromHost instead of resolving DNS.
        /// </summary>
        public String IpServeurAmodififierplustard
        {
            get { Load(); return IpServeur; }
            set { IpServeur = value; myIni.IniWriteValue("SERVICE", "ADRESSE", IpServeur); }
        }
        public bool WebServiceActif = false; //permet de savoir si pourras utiliser le ws ou la bdd maitre
        public String UrlDonnees = "";
        public String UrlMaintenance = ""; // adresse du service de maintenance (WCF), vide = adresse du code
        public bool EmissionParLot = false; //permet de savoir si on envois les messages en lot ou de suite
        public int TimeOut = 8000;//timeout des requetes xml vers dorsatix
        public int TimeOutDownload = 30000;
        public int ReadWriteTimeOutDownload = 4000;
        public int ReadWriteTimeOut = 2000;
        public int WsTimeOut = 16000;
        public int WsNbMessage = 25;// nb de messages a traiter par requete
        public bool WsMaster = false;
        public bool lockHTTP = false;
        public bool lockBroadcast = false;
        public Boolean PurgeDeadMontparnasseActive = false;
        public Boolean PurgeDeadApplicationActive = false;
        public Boolean SaveMessageActive = false;
        public bool OptimiseInsert = true;
        public Boolean WsNomade = false;
        public byte PeriodToDeleteDeadAppMtp = 15;
        public bool ServerWsOk;
        public bool LocalMaster;
        public bool SlowMachine = false;
        public String FTPServer = "203.0.113.10";
        public String FTPLogin = "ftpuser";
        public String FTPPassword = "<FTP_PASSWORD>";
        public bool TestDoublonsMontparnasse = false;
        public int NbMessageTreatedToPurge = 200;
        public bool ActivePurgeMessageTreated = true;
        public bool AutoCompactBD = false;
        public bool AutoKillExePort5050 = false;
        public int TimerTestWS = 300000; // test de connexion au webservice
        public int LimitMessagesInTable = 1000; // limit de message a savoir avant envois serveur
        public int TimeoutManageLimitMessage = 120000; // timer d'exec du manage limit message
        public int TimeDisconnectLimit = 900000;// déconnexion toutes les 15 min
        public String PathDirectorySavedBinary = BravaTor.ClassConst.CheminVega(@"C:\vega5\syncom\binairessauvegarde");
        public int CoeffSlowMachine = 10; // 10 = multiplié par 1 
        public bool UseServeurProd = true;
        public bool AutoRepareBD = true;
        public bool AutoKillBD = true;
        public int KeepingSave = 2;
        public int KeepingLogSynchroVega = 15; // nb de mois conservé sur la table log syncom
        public int NbMessageLotToRest = 25;
        public Guid SiteGuid = Guid.Empty;
        public Int64 idEligibilityReport = -1;
        public Guid GuidEligibilityReport = Guid.Empty;
        public bool SendLogClient = false; // permet de forcer l'envoi des logs au serveur
        public bool DatabaseReparationRunning = false; // reparation de la base en cours
        public bool PurgeTreatedMessageRunning = false; // purge message traites en cours
        public Boolean UseCounter = false; // permet d'utiliser le compteur pour les messages
        public bool RefuseMontparnassesAtDorsatix = false; // permet de refuser les montparnasses a la synchro dorsatix
        public int NbMessageInTB_SYN_MESSAGES = 0;
        public int NbMessageInTB_SYNCHROHF = 0;
        public String MessageExport = "";
        public int NbMaxErrorVerifyDB = 5; // pour logger le nombre d'erreur max et activer ou pas le demon watchdog
        public Boolean BlockStopOS = true;// block the stop OS if the service sendmafiles is running
        public Boolean BlockHibernate = true;
        public double IntervalWatchDogHibernate = 600000; // SERVICE/INTERVALWATCHDOGHIBERNATE
        public bool SynchroSynchroneActive = false;
        public Boolean ExportByMessage = false;
        public int NbMessagesToExport = 5000;
        public int NbMessagesToReadForExport = 150;
        public int NbMessagesToStopSyncomexe = 1000;
        public int IntervalTimerManageLock = 120000; // Timer de lancement du manage lock
        public Boolean ExportMessagesAsking = false;
        public Boolean PreparationPosteSupp = false;
        public Boolean UploadFileArchitecture = true;
        public int IntervalTimerUploadFileArchitecture = 3600000; // 60 minutes
        public Boolean UseAzure = false;
        public String ConnectAzureString = "DefaultEndpointsProtocol=https;AccountName=<ACCOUNT_NAME>;AccountKey=<ACCOUNT_KEY>";
        public int TimeoutWS = 600000; // 10 minutes
        public Boolean UploadConfig = true;
        public Boolean LockActif = true;
        public String UrlWebDav = "http://203.0.113.20/";
        public String UserWebDav = "administrator";
        public String PassWebDav = "<WEBDAV_PASSWORD>";
        public int TimerSynchroDistante = 60000; // Timer de tests et de synchronisation des machines distantes : 1 minute
        public int TimerSyncomService = 120000; // Timer du service : 2 minutes
        public Boolean BinaryV2 = true;
        public String KeepMonthArchive = "3";

        /// <summary>
        /// Because the constructor loads, a new instance already holds the file's values. The field
        /// initializers above remain only for keys that are absent or rejected.
        /// </summary>
        public SynConfig()
        {
            Load();
        }

        /// <summary>
        /// Keys are read in a fixed order inside a single try. The first exception, for example
        /// from int.Parse, Convert.ToInt64, the Guid constructor or DNS resolution, is logged, and
        /// every key after it keeps the value it had before the call. Flags with an else branch
        /// follow the file on every call. Flags that are only ever set one way keep a value set by
        /// an earlier Load even after the key is cleared.
        /// </summary>
        public void Load()
        {
            try
            {
                // lockHTTP and lockBroadcast are only ever set to true here. A later Load with the
                // key cleared leaves them as they were, whereas CopyFile and Trace below are
                // reassigned both ways.
                if (myIni.IniReadValue("LOCK", "HTTP") == "1") lockHTTP = true;//lock http global
                if (myIni.IniReadValue("LOCK", "BROADCAST") == "1") lockBroadcast = true;//lock broadcast google
                if (myIni.IniReadValue("XML", "COPYFILE") == "1")
                    CopyFile = true;
                else
                    CopyFile = false;
                if (myIni.IniReadValue("TRACE", "AFFICHE") == "1") Trace = true;
                else
                    Trace = false;

                if (myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
                    PurgeActive = false;

                if (myIni.IniReadValue("SERVICE", "DESACTIVE") == "1")
                    SessionActive = false;

                if (myIni.IniReadValue("SERVICE", "START") == "0") ServiceStart = false;
                else
                    ServiceStart = true;

                String str_typeservice = myIni.IniReadValue("SERVICE", "NET");

                if (myIni.IniReadValue("OPTIMISE", "INSERTDESACTIVE") == "1") OptimiseInsert = false;

                // The reset comes before the check, so a Load after NIVEAU1 is cleared drops back
                // to 0. Only the exact text "1" gives level 1.
                NiveauLog = 0; // init du tableau
                if (myIni.IniReadValue("LOG", "NIVEAU1") == "1") NiveauLog = 1; // cas normal

                // SERVICE/TIMEOUT est il renseigné dans config.ini ? 
                string strTimeOut = myIni.IniReadValue("SERVICE", "TIMEOUT");
                // Int32.Parse throws on text such as "abc" or an out-of-range number. The catch
                // logs it and leaves TimeOut at its previous value (8000 on first load), so a bad
                // entry here does not stop the rest of Load.
                if (strTimeOut != "") // si configuré prendre cette valeur
                {
                    try
                    {
                        this.TimeOut = Int32.Parse(strTimeOut);
                    }
                    catch (Exception ex)
                    {
                        BravaTor.Log.Ecrire("Impossible de régler le timeout avec la valeur du config.ini :" + strTimeOut + "\n" + ex.Message, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
                    }
                }

                // The next statement resolves IpServeur through get_IpFromHost. When no fixed
                // address is set and DNS resolution throws, the outer catch ends Load there, and
                // none of the keys below are read on that call.
                Identifiant = myIni.IniReadValue("SERVICE", "GUID"); // SERVICE/GUID est il renseigné dans config.ini ? 

                // donc recupere l'id du service local avec la methode anciennement get_id 
                IpServeur = get_IpFromHost(Dns.GetHostName());

                // This only ever sets true. A "0" leaves the current value, and WS/MASTER below
                // can also turn it on.
                if (myIni.IniReadValue("WS", "UTILISEWS") == "1") WebServiceActif = true;
                UrlDonnees = myIni.IniReadValue("WS", "URLDONNEES");
                UrlMaintenance = myIni.IniReadValue("WS", "URLMAINTENANCE");

                if (myIni.IniReadValue("MESSAGES", "EMISSIONPARLOT") == "1") EmissionParLot = true;// si emissions par lot
                else
                    EmissionParLot = false;

                // enregistre le temps d'attente suite a une requette xml
                string _str_TimeOut = myIni.IniReadValue("WS", "TIMEOUT");
                // int.TryParse writes into the field even when it fails, and the result is then 0.
                // A non-numeric WS/TIMEOUT therefore turns WsTimeOut from 16000 into 0, and the
                // empty check only protects the default when the key is blank. The same holds for
                // every TryParse into a field further down.
                if (_str_TimeOut != "")
                    int.TryParse(_str_TimeOut, out WsTimeOut);
                string _int_nb_message = myIni.IniReadValue("WS", "NBMESSAGES");
                if (_int_nb_message != "")
                    int.TryParse(_int_nb_message, out WsNbMessage);

                // WS/MASTER implies both web service use and the local master role, whatever
                // SERVICE/MASTERLOCAL says.
                if (myIni.IniReadValue("WS", "MASTER") == "1") // master web service ?
                {
                    WebServiceActif = true;
                    WsMaster = true;
                    LocalMaster = true;
                }
                else
                    WsMaster = false;

                // The else branch copies WsMaster instead of assigning false, so this block must
                // stay after the WS/MASTER block that sets WsMaster. With both keys at "0",
                // LocalMaster ends false.
                if (myIni.IniReadValue("SERVICE", "MASTERLOCAL") == "1") // master serveur de fichier ?
                    LocalMaster = true;
                else
                    LocalMaster = WsMaster;

                if (myIni.IniReadValue("PURGE", "PURGEDEADMONTPARNASSEACTIVE") == "1") // purge des montparnasse morts ?
                    PurgeDeadMontparnasseActive = true;
                else
                    PurgeDeadMontparnasseActive = false;

                if (myIni.IniReadValue("PURGE", "PURGEDEADAPPLICATIONACTIVE") == "1") // purge des application morts ?
                    PurgeDeadApplicationActive = true;
                else
                    PurgeDeadApplicationActive = false;

                string _strPeriodToDeleteDeadAppMtp = myIni.IniReadValue("PURGE", "PERIODTODELETEDEADAPPMTP");
                // byte.Parse accepts only 0 to 255. "300" and "-1" throw an overflow and "abc" a
                // format error. The catch restores 15 and logs instead of ending Load.
                if (_strPeriodToDeleteDeadAppMtp != "")
                    try
                    {
                        this.PeriodToDeleteDeadAppMtp = byte.Parse(_strPeriodToDeleteDeadAppMtp);
                    }
                    catch (Exception ex)
                    {
                        PeriodToDeleteDeadAppMtp = 15;
                        BravaTor.Log.Ecrire("Impossible de régler le periodToDeleteDeadAppMtp avec la valeur du config.ini :" + _strPeriodToDeleteDeadAppMtp + "\n" + ex.Message, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
                    }


                if (myIni.IniReadValue("WS_SERVER", "SAVEMESSAGEACTIVE") == "1") // enregistre les messasges avant purge ?
                    SaveMessageActive = true;
                else
                    SaveMessageActive = false;

                // Each FTP key replaces its default only when non-empty, so a blank key never
                // clears a server, login or password. Save does not write these keys.
                if (myIni.IniReadValue("FTP", "SERVER") != "")
                    this.FTPServer = myIni.IniReadValue("FTP", "SERVER");

                if (myIni.IniReadValue("FTP", "LOGIN") != "")
                    this.FTPLogin = myIni.IniReadValue("FTP", "LOGIN");

                if (myIni.IniReadValue("FTP", "PASSWORD") != "")
                    this.FTPPassword = myIni.IniReadValue("FTP", "PASSWORD");

                // This runs after the MASTER and MASTERLOCAL blocks and overrides them: NOMADE=1
                // with MASTER=0 and MASTERLOCAL=0 still ends with WsMaster and LocalMaster true,
                // and it also sets lockBroadcast. It does not set WebServiceActif, which matters
                // for the LockActif check further down.
                if (myIni.IniReadValue("WS", "NOMADE") == "1")
                {
                    WsNomade = true;
                    WsMaster = true;

                    LocalMaster = true;
                    lockBroadcast = true;
                }
                else
                    WsNomade = false;

                // Only "2" turns this purge off, matching what Save writes for false. A "0" or an
                // empty value leaves it on.
                if (myIni.IniReadValue("PURGE", "ACTIVEPURGEMESSAGETRAITE") == "2")
                    ActivePurgeMessageTreated = false;

                // int.Parse here has no local catch. A non-numeric value ends Load at this point
                // through the outer catch, and WS/TIMERTESTWS below behaves the same way.
                if (myIni.IniReadValue("PURGE", "NBMESSAGETREATED") != "")
                    NbMessageTreatedToPurge = int.Parse(myIni.IniReadValue("PURGE", "NBMESSAGETREATED"));


                // This only ever sets true. A "0" in the file leaves whatever value the field
                // already had.
                if (myIni.IniReadValue("WS", "SERVERWSOK") == "1")
                {
                    ServerWsOk = true;
                }

                if (myIni.IniReadValue("WS", "TIMERTESTWS") != "")
                    this.TimerTestWS = int.Parse(myIni.IniReadValue("WS", "TIMERTESTWS"));


                // enregistre le temps d'attente suite a une requette 
                string str_TimeOut = myIni.IniReadValue("SERVICE", "READWRITETIMEOUT");
                if (str_TimeOut != "")
                    int.TryParse(str_TimeOut, out ReadWriteTimeOut);

                str_TimeOut = myIni.IniReadValue("SERVICE", "READWRITETIMEOUTDOWNLOAD");
                if (str_TimeOut != "")
                    int.TryParse(str_TimeOut, out ReadWriteTimeOutDownload);

                str_TimeOut = myIni.IniReadValue("SERVICE", "TIMEOUTDOWNLOAD");
                if (str_TimeOut != "")
                    int.TryParse(str_TimeOut, out TimeOutDownload);

                // Refreshes the static name from SERVICE/NOM, so a name written by another
                // instance through SetNomService is seen here after the next Load.
                str_NomService = myIni.IniReadValue("SERVICE", "NOM");
                String str_limitMessages = myIni.IniReadValue("SERVICE", "LIMITMESSAGESINTABLE");
                if (str_limitMessages != "")
                    int.TryParse(str_limitMessages, out LimitMessagesInTable);

                if (myIni.IniReadValue("WS_SERVER", "PATHDIRECTORYSAVEDBINARY") != "")
                    PathDirectorySavedBinary = myIni.IniReadValue("WS_SERVER", "PATHDIRECTORYSAVEDBINARY");

                // SlowMachine is only set to true here. CoeffSlowMachine is parsed with TryParse,
                // so non-numeric text turns it into 0.
                if (myIni.IniReadValue("SERVICE", "SLOWMACHINE") == "1")
                    SlowMachine = true;
                String _coeffslowmachine = myIni.IniReadValue("SERVICE", "COEFFSLOWMACHINE");
                if (!string.IsNullOrEmpty(_coeffslowmachine))
                    int.TryParse(_coeffslowmachine, out CoeffSlowMachine);

                // directory web service
                if (myIni.IniReadValue("WS_SERVER", "SQL_INSTANCE") != "")
                    InstanceSQL = myIni.IniReadValue("WS_SERVER", "SQL_INSTANCE");

                // The WS_SERVER directory keys all follow the same pattern: each overrides its
                // default only when non-empty. Save never writes them, so it leaves them as they
                // are in the file.
                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYLOG") != "")
                    WSDirectoryLog = myIni.IniReadValue("WS_SERVER", "DIRECTORYLOG");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARY") != "")
                    WSDirectoryBinary = myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARY");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYTEST") != "")
                    WSDirectoryBinaryTest = myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYTEST");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYEXPORTVM3") != "")
                    WSDirectoryExportVM3 = myIni.IniReadValue("WS_SERVER", "DIRECTORYEXPORTVM3");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYEXPORTVM3TEST") != "")
                    WSDirectoryExportVM3Test = myIni.IniReadValue("WS_SERVER", "DIRECTORYEXPORTVM3TEST");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYVM3") != "")
                    WSDirectoryBinaryToMobile = myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYVM3");

                if (myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYVM3TEST") != "")
                    WSDirectoryBinaryToMobileTest = myIni.IniReadValue("WS_SERVER", "DIRECTORYBINARYVM3TEST");

                // Any value other than "0", including an empty one, selects the production server.
                // SEPERATETABLE below uses the same rule.
                if (myIni.IniReadValue("WS", "SERVERPROD") == "0")
                    UseServeurProd = false;
                else
                    UseServeurProd = true;

                if (myIni.IniReadValue("WS_SERVER", "SEPERATETABLE") == "0")
                    WSSeperateTable = false;
                else
                    WSSeperateTable = true;

                // Convert.ToInt64 and the Guid constructor throw on malformed text. That ends Load
                // through the outer catch and leaves the later keys unread.
                if (String.IsNullOrEmpty(myIni.IniReadValue("MAINTENANCE", "IDELIGIBILITYREPORT")) == false)
                    idEligibilityReport = Convert.ToInt64(myIni.IniReadValue("MAINTENANCE", "IDELIGIBILITYREPORT"));

                if (String.IsNullOrEmpty(myIni.IniReadValue("MAINTENANCE", "SITEGUID")) == false)
                    this.SiteGuid = new Guid(myIni.IniReadValue("MAINTENANCE", "SITEGUID"));

                if (String.IsNullOrEmpty(myIni.IniReadValue("MAINTENANCE", "GUIDELIGIBILITYREPORT")) == false)
                    this.GuidEligibilityReport = new Guid(myIni.IniReadValue("MAINTENANCE", "GUIDELIGIBILITYREPORT"));

                if (String.IsNullOrEmpty(myIni.IniReadValue("LOG", "PERSISTANCELOG")) == false)
                    Int32.TryParse(myIni.IniReadValue("LOG", "PERSISTANCELOG"), out this.KeepingLogSynchroVega);

                if (String.IsNullOrEmpty(myIni.IniReadValue("WS_SERVER", "NBMESSAGELOTTOREST")) == false)
                    Int32.TryParse(myIni.IniReadValue("WS_SERVER", "NBMESSAGELOTTOREST"), out this.NbMessageLotToRest);

                if (myIni.IniReadValue("LOG", "SENDLOG") == "1")
                    this.SendLogClient = true;

                if (myIni.IniReadValue("SERVICE", "AUTOREPAREBD") == "0")
                    this.AutoRepareBD = false;

                if (myIni.IniReadValue("SERVICE", "SYNCHROSYNCHRONE") == "1")
                    this.SynchroSynchroneActive = true;

                // This only ever sets true. Clearing goes through SetDatabaseReparationRunning,
                // which updates the field and the key together; PURGETREATEDMESSAGERUNNING below
                // follows the same pattern.
                if (myIni.IniReadValue("BDD", "REPARATIONBD") == "1")
                    this.DatabaseReparationRunning = true;

                MessageExport = myIni.IniReadValue("SERVICE", "MESSAGEEXPORT");

                if (myIni.IniReadValue("SERVICE", "PURGETREATEDMESSAGERUNNING") == "1")
                    this.PurgeTreatedMessageRunning = true;

                if (myIni.IniReadValue("LOG", "USECOUNTER") == "1")
                    UseCounter = true;

                if (!String.IsNullOrEmpty(myIni.IniReadValue("VEGA5", "MESSAGES")))
                    Int32.TryParse(myIni.IniReadValue("VEGA5", "MESSAGES"), out NbMessageInTB_SYN_MESSAGES);

                if (!String.IsNullOrEmpty(myIni.IniReadValue("VEGA5", "TB_SYNCHROHFMESSAGES")))
                    Int32.TryParse(myIni.IniReadValue("VEGA5", "TB_SYNCHROHFMESSAGES"), out NbMessageInTB_SYNCHROHF);

                if (String.IsNullOrEmpty(myIni.IniReadValue("SERVICE", "PORTGARE")) == false)
                    PortGare = myIni.IniReadValue("SERVICE", "PORTGARE");

                if (myIni.IniReadValue("SERVICE", "TESTDOUBLONSMONTPARNASSE") == "1")
                    TestDoublonsMontparnasse = true;
                else
                    TestDoublonsMontparnasse = false;

                if (myIni.IniReadValue("SERVICE", "AUTOCOMPACTBD") == "1")
                    AutoCompactBD = true;
                else
                    AutoCompactBD = false;

                // Like BLOCKSTOPOS, this uses "2", not "0", to mean off, and Save writes "1"/"2".
                if (myIni.IniReadValue("SERVICE", "AUTOKILLBD") == "2")
                    AutoKillBD = false;
                else
                    AutoKillBD = true;

                if (myIni.IniReadValue("SERVICE", "KILLEXEPORT5050") == "1")
                    AutoKillExePort5050 = true;
                else
                    AutoKillExePort5050 = false;

                string _str_nb_error_max = myIni.IniReadValue("SERVICE", "NBMAXERRORBD");
                if (_str_nb_error_max != "")
                    int.TryParse(_str_nb_error_max, out NbMaxErrorVerifyDB);

                if (myIni.IniReadValue("SERVICE", "REFUSEADDMONTPARNASSE") == "1")
                    RefuseMontparnassesAtDorsatix = true;

                if (myIni.IniReadValue("SERVICE", "BLOCKSTOPOS") == "2")
                    this.BlockStopOS = false;
                else
                    this.BlockStopOS = true;

                // Unlike BLOCKSTOPOS, "0" turns this one off, and Save does not write
                // BLOCKHIBERNATE at all.
                if (myIni.IniReadValue("SERVICE", "BLOCKHIBERNATE") == "0")
                    this.BlockHibernate = false;
                else
                    this.BlockHibernate = true;

                String _strIntervalWatchDog = myIni.IniReadValue("SERVICE", "INTERVALWATCHDOGHIBERNATE");
                if (_strIntervalWatchDog != "")
                    double.TryParse(_strIntervalWatchDog, out IntervalWatchDogHibernate);

                String _strNbMessagesToExport = myIni.IniReadValue("SERVICE", "NBMESSAGESTOEXPORT");
                if (_strNbMessagesToExport != "")
                    int.TryParse(_strNbMessagesToExport, out NbMessagesToExport);

                String _strNbMessagesToReadForExport = myIni.IniReadValue("SERVICE", "NBMESSAGESTOREADFOREXPORT");
                if (_strNbMessagesToReadForExport != "")
                    int.TryParse(_strNbMessagesToReadForExport, out NbMessagesToReadForExport);

                if (myIni.IniReadValue("SERVICE", "EXPORTBYMESSAGE") == "1")
                    ExportByMessage = true;
                else
                    ExportByMessage = false;

                String _strNbMessagesToStopSyncomexe = myIni.IniReadValue("SERVICE", "NBMESSAGESTOSTOPSYNCOMEXE");
                if (_strNbMessagesToStopSyncomexe != "")
                    int.TryParse(_strNbMessagesToStopSyncomexe, out NbMessagesToStopSyncomexe);

                String _strIntervalTimerManageLock = myIni.IniReadValue("SERVICE", "TIMERMANAGELOCK");
                if (String.IsNullOrEmpty(_strIntervalTimerManageLock) == false)
                    int.TryParse(_strIntervalTimerManageLock, out IntervalTimerManageLock);

                if (myIni.IniReadValue("WS", "USEAZURE") == "1")
                    UseAzure = true;
                else
                    UseAzure = false;

                if (myIni.IniReadValue("WS", "UPLOADFILEARCHITECTURE") == "0")
                    UploadFileArchitecture = false;
                else
                    UploadFileArchitecture = true;

                if (myIni.IniReadValue("WS", "UPLOADCONFIG") == "0")
                    UploadConfig = false;
                else
                    UploadConfig = true;

                String _strIntervalTimerUploadFileArchitecture = myIni.IniReadValue("WS", "TIMERUPLOADFILEARCHITECTURE");
                if (String.IsNullOrEmpty(_strIntervalTimerUploadFileArchitecture) == false)
                    int.TryParse(_strIntervalTimerUploadFileArchitecture, out IntervalTimerUploadFileArchitecture);

                if (String.IsNullOrEmpty(myIni.IniReadValue("WS", "AZURECONNECTIONSTRING")) == false)
                    this.ConnectAzureString = myIni.IniReadValue("WS", "AZURECONNECTIONSTRING");

                String _strTimeoutWS = myIni.IniReadValue("WS", "TIMEOUTWS");
                if (String.IsNullOrEmpty(_strTimeoutWS) == false)
                    int.TryParse(_strTimeoutWS, out TimeoutWS);

                // LockActif can only go from true to false. That happens only when SERVICE/LOCK is
                // "0" and WebServiceActif is still false at this point, which already reflects
                // UTILISEWS and WS/MASTER. A machine using the web service keeps the lock on
                // whatever LOCK says.
                if (myIni.IniReadValue("SERVICE", "LOCK") == "0" && this.WebServiceActif == false)
                    this.LockActif = false;


                // On récupère la valeur TimerSynchroDistante
                String _strTimerSynchroDistante = myIni.IniReadValue("WS", "TIMERSYNCHRODISTANTE");
                if (String.IsNullOrEmpty(_strTimerSynchroDistante) == false)
                    int.TryParse(_strTimerSynchroDistante, out TimerSynchroDistante);

                // On récupère la valeur TimerSyncomService
                String _strTimerSyncomService = myIni.IniReadValue("SERVICE", "TIMERSYNCOMSERVICE");
                if (String.IsNullOrEmpty(_strTimerSyncomService) == false)
                    int.TryParse(_strTimerSyncomService, out TimerSyncomService);

                if (myIni.IniReadValue("SERVICE", "BINARYV2") == "0")
                    this.BinaryV2 = false;

                // The value is kept as text without parsing, so a non-numeric entry passes through
                // unchanged.
                if (String.IsNullOrEmpty(myIni.IniReadValue("SERVICE", "KEEPMONTHARCHIVE")) == false)
                    this.KeepMonthArchive = myIni.IniReadValue("SERVICE", "KEEPMONTHARCHIVE");

                if (String.IsNullOrEmpty(myIni.IniReadValue("WS", "URLWEBDAV")) == false)
                    this.UrlWebDav = myIni.IniReadValue("WS", "URLWEBDAV");

                if (String.IsNullOrEmpty(myIni.IniReadValue("WS", "USERWEBDAV")) == false)
                    this.UserWebDav = myIni.IniReadValue("WS", "USERWEBDAV");

                if (String.IsNullOrEmpty(myIni.IniReadValue("WS", "PASSWEBDAV")) == false)
                    this.PassWebDav = myIni.IniReadValue("WS", "PASSWEBDAV");

            }
            catch (Exception e)
            {
                // The message is logged and Load returns normally. The constructor and the
                // property getters cannot tell that the load was partial.
                BravaTor.Log.Ecrire(e.Message.ToString(), BravaTor.Log.NIVEAULOG.LogRougeEtoile);
            }
        }

        /// <summary>
        /// Writes back only a subset of what Load reads; WS/TIMEOUT and the FTP, WebDAV and
        /// WS_SERVER keys are left untouched. The XML log configuration is loaded first, inside the
        /// same try, so a malformed XML file makes XmlDocument.Load throw and no ini key is written
        /// at all.
        /// </summary>
        public void Save()
        {
            try
            {
                String rep = System.IO.Path.Combine(BravaTor.ClassConst.rep_program(), BravaTor.ClassConst.FileConfigNlog);

                System.Xml.XmlDocument activeLogLevelsDoc = null;

                // A missing log configuration file is not an error. activeLogLevelsDoc stays null
                // and only the ini side of the log level is saved.
                if (System.IO.File.Exists(rep) == true)
                {
                    activeLogLevelsDoc = new System.Xml.XmlDocument();
                    activeLogLevelsDoc.Load(rep);
                }



                myIni.IniWriteValue("XML", "COPYFILE", Convert.ToInt32(this.CopyFile).ToString());
                myIni.IniWriteValue("TRACE", "AFFICHE", Convert.ToInt32(this.Trace).ToString());
                myIni.IniWriteValue("SERVICE", "START", Convert.ToInt32(this.ServiceStart).ToString());
                // The timeouts are written as plain integers, the same form Load parses back.
                // WsTimeOut is not written, so WS/TIMEOUT keeps its file value.
                myIni.IniWriteValue("SERVICE", "TIMEOUT", this.TimeOut.ToString());
                myIni.IniWriteValue("SERVICE", "READWRITETIMEOUT", this.ReadWriteTimeOut.ToString());
                myIni.IniWriteValue("SERVICE", "TIMEOUTDOWNLOAD", this.TimeOutDownload.ToString());
                myIni.IniWriteValue("SERVICE", "READWRITETIMEOUTDOWNLOAD", this.ReadWriteTimeOutDownload.ToString());
                myIni.IniWriteValue("SERVICE", "LIMITMESSAGESINTABLE", this.LimitMessagesInTable.ToString());
                myIni.IniWriteValue("WS", "NBMESSAGES", this.WsNbMessage.ToString());
                myIni.IniWriteValue("WS", "TIMERTESTWS", this.TimerTestWS.ToString());

                // Pour log
                if (NiveauLog == 1)
                {
                    myIni.IniWriteValue("LOG", "NIVEAU1", "1");

                    if (activeLogLevelsDoc != null)
                    {
                        System.Xml.XmlElement root = activeLogLevelsDoc.DocumentElement;
                        // The replacement works on the serialized text of the root's children.
                        // Every occurrence of the exact text minlevel="Info" becomes
                        // minlevel="Trace", so an attribute written with single quotes or
                        // different spacing is not matched. The else branch does the reverse for
                        // level 0.
                        root.InnerXml = root.InnerXml.Replace("minlevel=\"Info\"", "minlevel=\"Trace\"");
                        activeLogLevelsDoc.Save(rep);
                    }
                }
                else
                {
                    myIni.IniWriteValue("LOG", "NIVEAU1", "0");
                    if (activeLogLevelsDoc != null)
                    {
                        System.Xml.XmlElement root = activeLogLevelsDoc.DocumentElement;
                        root.InnerXml = root.InnerXml.Replace("minlevel=\"Trace\"", "minlevel=\"Info\"");
                        activeLogLevelsDoc.Save(rep);
                    }
                }

                // This writes the resolved or fixed address back as the fixed address. Once it is
                // saved, later get_IpFromHost calls with lectureIni return it instead of resolving
                // DNS again.
                myIni.IniWriteValue("SERVICE", "ADRESSE", this.IpServeur);

                // The stored value is the inverse of the flag: PurgeActive true is written as
                // DESACTIVE "0". Load turns PurgeActive off only on "1".
                if (PurgeActive)
                    myIni.IniWriteValue("PURGE", "DESACTIVE", "0");
                else
                    myIni.IniWriteValue("PURGE", "DESACTIVE", "1");


                if (SessionActive)
                    myIni.IniWriteValue("SERVICE", "DESACTIVE", "0");
                else
                    myIni.IniWriteValue("SERVICE", "DESACTIVE", "1");

                if (WebServiceActif)
                    myIni.IniWriteValue("WS", "UTILISEWS", "1");
                else
                    myIni.IniWriteValue("WS", "UTILISEWS", "0");

                if (WsMaster)
                    myIni.IniWriteValue("WS", "MASTER", "1");
                else
                    myIni.IniWriteValue("WS", "MASTER", "0");

                // Writes the static name back to SERVICE/NOM. Because the name is static, this
                // stores whatever any instance last set through SetNomService or Load.
                SetNomService(str_NomService);// se trouve un peu plus bas


                if (LocalMaster)
                    myIni.IniWriteValue("SERVICE", "MASTERLOCAL", "1");
                else
                    myIni.IniWriteValue("SERVICE", "MASTERLOCAL", "0");

                if (ServerWsOk)
                    myIni.IniWriteValue("WS", "SERVERWSOK", "1");
                else
                    myIni.IniWriteValue("WS", "SERVERWSOK", "0");

                // MASTER is written again after the WsMaster write above. A nomad configuration
                // therefore always saves MASTER=1, even if WsMaster was set false after Load.
                if (WsNomade)
                {
                    myIni.IniWriteValue("WS", "NOMADE", "1");
                    myIni.IniWriteValue("WS", "MASTER", "1");
                }
                else
                    myIni.IniWriteValue("WS", "NOMADE", "0");

                if (PurgeDeadMontparnasseActive)
                    myIni.IniWriteValue("PURGE", "PURGEDEADMONTPARNASSEACTIVE", "1");
                else
                    myIni.IniWriteValue("PURGE", "PURGEDEADMONTPARNASSEACTIVE", "0");

                if (PurgeDeadApplicationActive)
                    myIni.IniWriteValue("PURGE", "PURGEDEADAPPLICATIONACTIVE", "1");
                else
                    myIni.IniWriteValue("PURGE", "PURGEDEADAPPLICATIONACTIVE", "0");

                // Stores "2" for off, the value Load tests for.
                if (this.ActivePurgeMessageTreated)
                    myIni.IniWriteValue("PURGE", "ACTIVEPURGEMESSAGETRAITE", "1");
                else
                    myIni.IniWriteValue("PURGE", "ACTIVEPURGEMESSAGETRAITE", "2");

                if (SlowMachine) myIni.IniWriteValue("SERVICE", "SLOWMACHINE", "1");
                else myIni.IniWriteValue("SERVICE", "SLOWMACHINE", "0");
                myIni.IniWriteValue("SERVICE", "COEFFSLOWMACHINE", this.CoeffSlowMachine.ToString());

                // Unset values (-1 and Guid.Empty) are skipped rather than written. Save never
                // clears these three maintenance keys, so the file keeps whatever was last
                // written.
                if (this.idEligibilityReport > 0)
                    myIni.IniWriteValue("MAINTENANCE", "IDELIGIBILITYREPORT", this.idEligibilityReport.ToString());

                if (this.SiteGuid != Guid.Empty)
                    myIni.IniWriteValue("MAINTENANCE", "SITEGUID", this.SiteGuid.ToString());

                if (this.GuidEligibilityReport != Guid.Empty)
                    myIni.IniWriteValue("MAINTENANCE", "GUIDELIGIBILITYREPORT", this.GuidEligibilityReport.ToString());

                if (this.SendLogClient == true)
                    myIni.IniWriteValue("LOG", "SENDLOG", "1");
                else
                    myIni.IniWriteValue("LOG", "SENDLOG", "0");

                if (this.AutoRepareBD)
                    myIni.IniWriteValue("SERVICE", "AUTOREPAREBD", "1");
                else
                    myIni.IniWriteValue("SERVICE", "AUTOREPAREBD", "0");

                if (this.UseCounter)
                    myIni.IniWriteValue("LOG", "USECOUNTER", "1");
                else
                    myIni.IniWriteValue("LOG", "USECOUNTER", "0");

                // Only the SYN_MESSAGES counter is written here. The SYNCHROHF counter is stored
                // only through SetNbMessageInTB_SYNCHROHF.
                myIni.IniWriteValue("VEGA5", "MESSAGES", this.NbMessageInTB_SYN_MESSAGES.ToString());

                if (TestDoublonsMontparnasse)
                    myIni.IniWriteValue("SERVICE", "TESTDOUBLONSMONTPARNASSE", "1");
                else
                    myIni.IniWriteValue("SERVICE", "TESTDOUBLONSMONTPARNASSE", "0");

                if (AutoKillBD)
                    myIni.IniWriteValue("SERVICE", "AUTOKILLBD", "1");
                else
                    myIni.IniWriteValue("SERVICE", "AUTOKILLBD", "2");

                if (AutoKillExePort5050)
                    myIni.IniWriteValue("SERVICE", "KILLEXEPORT5050", "1");
                else
                    myIni.IniWriteValue("SERVICE", "KILLEXEPORT5050", "0");

                myIni.IniWriteValue("SERVICE", "NBMAXERRORBD", this.NbMaxErrorVerifyDB.ToString());

                if (this.RefuseMontparnassesAtDorsatix)
                    myIni.IniWriteValue("SERVICE", "REFUSEADDMONTPARNASSE", "1");
                else
                    myIni.IniWriteValue("SERVICE", "REFUSEADDMONTPARNASSE", "0");

                if (BlockStopOS)
                    myIni.IniWriteValue("SERVICE", "BLOCKSTOPOS", "1");
                else
                    myIni.IniWriteValue("SERVICE", "BLOCKSTOPOS", "2");

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.Message.ToString(), BravaTor.Log.NIVEAULOG.LogRougeEtoile);
            }
        }

        /// <summary>
        /// With lectureIni true, a non-empty SERVICE/ADRESSE is cached in the static str_IPFIXE and
        /// returned trimmed, with no DNS lookup. Otherwise backslashes are removed from host and
        /// its address list is scanned. Each entry that is not IPv6 link-local and not the excluded
        /// literal overwrites ip, so the last qualifying entry wins: for entries A (link-local), B
        /// and C the result is C. With no qualifying entry the result is "", and resolution errors
        /// propagate to the caller.
        /// </summary>
        public String get_IpFromHost(String host, Boolean lectureIni = true)
        {//Permet de recuperer l'ip d'une machine en fonction du hostname, retourne une chaine vide si l'ip n'est pas trouver
            String ip;
            // A non-empty fixed address in SERVICE/ADRESSE wins over DNS, even one written after
            // the type first loaded.
            String str_tmpipfixe = lectureIni == true ? myIni.IniReadValue("SERVICE", "ADRESSE") : "";
            if (str_tmpipfixe != "")
            {
                // The stored value keeps any surrounding spaces; only the returned copy is
                // trimmed.
                if (str_IPFIXE != str_tmpipfixe)
                    str_IPFIXE = str_tmpipfixe;
                return str_IPFIXE.Trim();
            }
            host = host.Replace(@"\", "");
            ip = "";

            // The result may be an IPv4 or an IPv6 address, depending on which qualifying entry
            // comes last in the list.
            for (int i = 0; i <= System.Net.Dns.GetHostEntry(host).AddressList.Length - 1; i++)
            {
                //On ignore l'adresse IPv6 localie temporaire automatiquement
                if (System.Net.Dns.GetHostEntry(host).AddressList[i].IsIPv6LinkLocal != true
                    && "192.168.56.1" != System.Net.Dns.GetHostEntry(host).AddressList[i].ToString()) // ip 192.168.56.1 refusée car en doublon
                {
                    ip = System.Net.Dns.GetHostEntry(host).AddressList[i].ToString();
                }
            }
            return ip.ToString();
        }
        /// <summary>
        /// Static, so the name changes for every instance at once. It is written to SERVICE/NOM
        /// immediately, not at the next Save.
        /// </summary>
        public static void SetNomService(String nom)
        {
            str_NomService = nom;
            myIni.IniWriteValue("SERVICE", "NOM", str_NomService);
        }
        /// <summary>
        /// Returns the cached static value without rereading the file. It reflects the file only as
        /// of type initialization, the last Load or the last SetNomService.
        /// </summary>
        public static String GetNomService()
        {
            return str_NomService;
        }
        /// <summary>
        /// DateTime.ToString uses the current culture's default format, so parsing
        /// WS/DATELASTACCESS back needs the same culture.
        /// </summary>
        public void SaveLastDateGetWS()
        {
            myIni.IniWriteValue("WS", "DATELASTACCESS", DateTime.Now.ToString());
        }
        /// <summary>
        /// Writes only WS/SERVERWSOK, a shorter path than Save when only this flag changed. Load
        /// reads the key back as a one-way true.
        /// </summary>
        public void SaveServerWSOK()
        {
            if (ServerWsOk)
                myIni.IniWriteValue("WS", "SERVERWSOK", "1");
            else
                myIni.IniWriteValue("WS", "SERVERWSOK", "0");
        }
        /// <summary>
        /// Keeps the field and BDD/REPARATIONBD in step, so a later Load on another instance sees
        /// the same state.
        /// </summary>
        public void SetDatabaseReparationRunning(Boolean _bo_activation)
        {
            this.DatabaseReparationRunning = _bo_activation;
            if (_bo_activation == true)
                myIni.IniWriteValue("BDD", "REPARATIONBD", "1");
            else
                myIni.IniWriteValue("BDD", "REPARATIONBD", "0");
        }
        /// <summary>
        /// Rereads SERVICE/MESSAGEEXPORT on each call and refreshes the field. SetMessageExport
        /// below writes only the file, so the field changes here, not there.
        /// </summary>
        public String GetMessageExport()
        {
            MessageExport = myIni.IniReadValue("SERVICE", "MESSAGEEXPORT");
            return MessageExport;
        }
        public void SetMessageExport(String idmessage)
        {
            myIni.IniWriteValue("SERVICE", "MESSAGEEXPORT", idmessage);
        }
        public void SetPurgeTreatedMessageRunning(Boolean _bo_activation)
        {
            this.PurgeTreatedMessageRunning = _bo_activation;
            if (_bo_activation == true)
                myIni.IniWriteValue("SERVICE", "PURGETREATEDMESSAGERUNNING", "1");
            else
                myIni.IniWriteValue("SERVICE", "PURGETREATEDMESSAGERUNNING", "0");
        }

        /// <summary>
        /// Returns 0 for an empty key without touching the field, and the parsed value otherwise.
        /// Non-numeric text also gives 0, because TryParse writes 0 into the field. -1 is returned
        /// only when reading throws, which lets a caller tell a failed read from an empty table
        /// count.
        /// </summary>
        public int GetNbMessageInTBSYNMESSAGES()
        {
            try
            {
                if (!String.IsNullOrEmpty(myIni.IniReadValue("VEGA5", "MESSAGES")))
                    Int32.TryParse(myIni.IniReadValue("VEGA5", "MESSAGES"), out NbMessageInTB_SYN_MESSAGES);
                else
                    return 0;//pas de valeur, on retourne 0

                return NbMessageInTB_SYN_MESSAGES;
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur GetNbMessageInTBSYNMESSAGES :" + e.Message + Environment.NewLine + e.StackTrace, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
                return -1;
            }
        }
        /// <summary>
        /// Same rules as GetNbMessageInTBSYNMESSAGES, applied to VEGA5/TB_SYNCHROHFMESSAGES and its
        /// own field.
        /// </summary>
        public int GetNbMessageInTB_SYNCHROHF()
        {
            try
            {
                if (!String.IsNullOrEmpty(myIni.IniReadValue("VEGA5", "TB_SYNCHROHFMESSAGES")))
                    Int32.TryParse(myIni.IniReadValue("VEGA5", "TB_SYNCHROHFMESSAGES"), out NbMessageInTB_SYNCHROHF);
                else
                    return 0;//pas de valeur, on retourne 0

                return NbMessageInTB_SYNCHROHF;
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur GetNbMessageInTB_SYNCHROHF :" + e.Message + Environment.NewLine + e.StackTrace, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
                return -1;
            }
        }
        /// <summary>
        /// Updates the cached count before writing VEGA5/MESSAGES. A write failure is logged and
        /// not rethrown, so the field can then hold a value the file lacks.
        /// </summary>
        public void SetNbMessageInTBSYNMESSAGES(int _nbmessages)
        {
            try
            {
                NbMessageInTB_SYN_MESSAGES = _nbmessages;
                myIni.IniWriteValue("VEGA5", "MESSAGES", _nbmessages.ToString());
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur SetNbMessageInTBSYNMESSAGES :" + e.Message + Environment.NewLine + e.StackTrace, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
            }
        }
        /// <summary>
        /// Same order as SetNbMessageInTBSYNMESSAGES: the field is set first and the
        /// VEGA5/TB_SYNCHROHFMESSAGES key after, with failures only logged.
        /// </summary>
        public void SetNbMessageInTB_SYNCHROHF(int _nbmessages)
        {
            try
            {
                NbMessageInTB_SYNCHROHF = _nbmessages;
                myIni.IniWriteValue("VEGA5", "TB_SYNCHROHFMESSAGES", _nbmessages.ToString());
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur SetNbMessageInTBSYNMESSAGES :" + e.Message + Environment.NewLine + e.StackTrace, BravaTor.Log.NIVEAULOG.LogRougeEtoile);
            }
        }
        /// <summary>
        /// Load never reads EXPORTMESSAGESASKING, so this getter is the only place the field
        /// follows the file. Only "1" counts as true; an empty or other value gives false.
        /// </summary>
        public bool GetExportMessageAsking()
        {
            if (myIni.IniReadValue("SERVICE", "EXPORTMESSAGESASKING") == "1")
                ExportMessagesAsking = true;
            else
                ExportMessagesAsking = false;

            return ExportMessagesAsking;
        }
        /// <summary>
        /// Writes the key immediately, so another instance calling GetExportMessageAsking sees the
        /// change without any Save.
        /// </summary>
        public void SetExportMessageAsking(Boolean value)
        {
            ExportMessagesAsking = value;
            if (ExportMessagesAsking == true)
                myIni.IniWriteValue("SERVICE", "EXPORTMESSAGESASKING", "1");
            else
                myIni.IniWriteValue("SERVICE", "EXPORTMESSAGESASKING", "0");
        }
        /// <summary>
        /// Load never reads PREPARATIONPOSTESUPP either, so each call rereads the key. Only "1"
        /// gives true.
        /// </summary>
        public bool GetPreparationPosteSupp()
        {
            if (myIni.IniReadValue("SERVICE", "PREPARATIONPOSTESUPP") == "1")
                PreparationPosteSupp = true;
            else
                PreparationPosteSupp = false;

            return PreparationPosteSupp;
        }
        /// <summary>
        /// Sets the field and writes "1" or "0" at once, in the form the getter above tests for.
        /// </summary>
        public void SetPreparationPosteSupp(Boolean value)
        {
            PreparationPosteSupp = value;
            if (PreparationPosteSupp == true)
                myIni.IniWriteValue("SERVICE", "PREPARATIONPOSTESUPP", "1");
            else
                myIni.IniWriteValue("SERVICE", "PREPARATIONPOSTESUPP", "0");
        }

    }
}
