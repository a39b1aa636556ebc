/*
 * Posts XML synchronization messages into a message database and hands each application back the
 * messages meant for it, in either a local mode or a web service mode. MessagePoste loads the
 * posted XML into the class's xml_ helpers and reads the first message guid, sender and receiver.
 * In web service mode, commands addressed to "WS" are run directly; every other message is stored
 * through SynMessage, and in some cases it is also kept in the in-memory session lists.
 * MessageReception reads MESSAGES from a per-application cursor and joins the matching XML into
 * one SyncCom envelope. Both paths use instance busy flags to turn away a second call that
 * overlaps the first, and unregistered senders are refused while readers are registered
 * automatically.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Text;
using BravaTor;
using BravaTor.BaseTools;
using SynXML;
using ElsaNor;
using RensaVan;
using Ionic.Zip;
using System.Linq;
using System.Web.Services.Protocols;
using System.Runtime.InteropServices;
using SynConst;
using BrideVex;

namespace syncom
{
    [ClassInterface(ClassInterfaceType.None)]
    public partial class SynCom : Isyncom
    {
        
        #region declarationVariables

        /// <summary>
        /// XML parser instance owned by this object; the xml_ helper calls in MessagePoste and
        /// DuplicateMessageMobile work on loaded message text rather than on shared files.
        /// </summary>
        private SynXML.SynXML m_xmlParser = new SynXML.SynXML();

        /// <summary>
        /// Set only by the parameterless constructor, when CopyFile is configured; MessagePoste
        /// then writes each posted message to a file, except while an export is running.
        /// </summary>
        private bool m_createXML = false;
        /// <summary>
        /// Starts true and is cleared by the parameterless constructor when
        /// ServiceStartAmodifierPlusTard is false.
        /// </summary>
        private bool m_startService = true;
        private bool m_bo_DisconnectLimit = false;
        private Stopwatch m_sw_chronoLimiteUp = new Stopwatch();
        private Stopwatch m_sw_chronoDisconnectLimit = new Stopwatch();
        private int m_nbMessagesPurge = 0;
        private bool m_bo_ReceptionMessageReseauLocalEnCours = false;
        private bool m_bo_ReceptionMessagePrioReseauLocalEnCours = false;
        private bool m_bo_ReceptionMessageApplication = false;
        private bool m_bo_ReceptionMessagePrioApplication = false;
        /// <summary>
        /// Fixed string used as a broadcast message name; nothing in the methods shown here reads
        /// it.
        /// </summary>
        private string msg_broadcast = "SYNCHRO_MSG_Broadcast";
        private string m_activeEve = "0";
        private string m_sessionEnCoursMetiers = "";
        /// <summary>
        /// Busy flag for MessagePoste: set on entry and cleared in its finally block, so a call
        /// that overlaps it gets "" back straight away instead of being processed.
        /// </summary>
        private bool m_messagePosteEncours = false;
        private bool m_bo_PurgebinaireActive = false;
        private int UWM_UART_CTRL_TRS = -1;
        /// <summary>
        /// Messages kept in memory when m_bo_enregMessage is false; MessagePoste and
        /// DuplicateMessageMobile add to the normal list or to the priority list, depending on the
        /// prio flag.
        /// </summary>
        private List<SynMessage> m_synMessageSession = new List<SynMessage>();
        private List<SynMessage> m_synMessagePrioSession = new List<SynMessage>();
        //DORSATIX
        private List<SynMessage> m_synWSMessageSession = new List<SynMessage>();
        /// <summary>
        /// When false, a successfully stored message also goes into the session lists, and in web
        /// service mode it may be duplicated for mobiles.
        /// </summary>
        private bool m_bo_enregMessage = true;
        private bool m_bo_enregMessageWS = true;
        private bool m_bo_InsertTraite = true;
        /// <summary>
        /// Set by callers to say where the current post came from. fromLocal skips the registration
        /// check and is negated for SynMessage.Enregistre; fromWS picks the OUTWS counter channel.
        /// </summary>
        public bool fromWS = false;
        public bool fromLocal = false;
        /// <summary>
        /// While true, MessagePoste skips the registration check, file creation, the Windows event
        /// and the message counters.
        /// </summary>
        private bool m_bo_ExportMessageRunning = false;
        private List<SynApplicationDistanteMetier> m_LstRemoteApplication = new List<SynApplicationDistanteMetier>();
        /// <summary>
        /// The three wait handles are manual-reset and start unsignaled, so once Set they let every
        /// waiter through until someone calls Reset.
        /// </summary>
        System.Threading.EventWaitHandle m_SemaphoreUpload = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
        System.Threading.EventWaitHandle m_SemaphoreDownload = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                System.Threading.EventWaitHandle m_SemaphoreList = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

        private bool m_boErrorUpload = false;
        private bool m_boErrorDownloadWebDav = false;

        private List<string> m_WebDavfilesLicence = new List<string>();

        private int miMessageSyncomForSynchrone = -1;

        #region SendMessageWindows

        /// <summary>
        /// Win32 call that returns the same message id for the same string across the system, so
        /// that separate processes can agree on a custom window message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RegisterWindowMessage(string lpString);

        /// <summary>
        /// Win32 SendMessage waits until the target window has processed the message before it
        /// returns.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(
            int hWnd, // handle to destination window
            int Msg, // message
            int wParam, // first message parameter
            int lParam // second message parameter
            );

        /// <summary>
        /// Win32 SendNotifyMessage returns at once when the window belongs to another thread, so
        /// the caller is not blocked.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SendNotifyMessage(
            int hWnd, // handle to destination window
            int Msg, // message
            int wParam, // first message parameter
            int lParam // second message parameter
            );

        /// <summary>
        /// Win32 PostMessage only queues the message and returns without waiting for it to be
        /// processed.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int PostMessage(
            int hWnd,      // handle to destination window
            int Msg,       // message
            int wParam,    // first message parameter
            int lParam     // second message parameter
            );
        #endregion
        #endregion

        #region Peoprietes

        /// <summary>
        /// Static wrapper over the shared list of binaries in progress, so every SynCom instance in
        /// the process sees the same list.
        /// </summary>
        public static List<string> ListBinaireEncours
        {
            get { return ms_listBinaireEncours; }
            set { ms_listBinaireEncours = value; }
        }

        public EligibilityReport currentReport { get; set; }
        

        #region ConfigPart

        /// <summary>
        /// Static configuration that both constructors and most methods read, such as LocalMaster,
        /// UseCounter and ExportByMessage.
        /// </summary>
        public static SynConfig Config
        {
            get { return ms_config; }
            set { ms_config = value; }
        }

        public bool InsertTraite
        {
            get { return m_bo_InsertTraite; }
            set { m_bo_InsertTraite = value; }
        }

        public List<SynApplicationDistanteMetier> LstRemoteApplication
        {
            get { return m_LstRemoteApplication; }
            set { m_LstRemoteApplication = value; }
        }


        #endregion

        public List<SynMessage> SynMessagePrioSession
        {
            get { return m_synMessagePrioSession; }
            set { m_synMessagePrioSession = value; }
        }

        public List<SynMessage> SynMessageSession
        {
            get { return m_synMessageSession; }
            set { m_synMessageSession = value; }
        }
        #endregion

        #region Constructeur Destructeur

        /// <summary>
        /// Constructor taking a mode flag. A plain `new SynCom()` call binds to the parameterless
        /// overload below, because C# prefers the candidate that needs no default arguments, so
        /// this one runs only when the flag is passed explicitly.
        /// </summary>
        public SynCom(bool ModeWS = false)
        {
            if (ModeWS)
            {
                InitWsServer();
            }
            else
            {
                // Outside web service mode, storage in separate web service tables is switched off
                // in the shared static config, which affects every instance.
                ms_config.WSSeperateTable = false;
            }

            if (!Directory.Exists(ClassConst.rep_travail))
                Directory.CreateDirectory(ClassConst.rep_travail);
      
            // int.TryParse writes 0 to PortWebServerGare when the text is not a number, so a value
            // such as "80a" replaces any earlier port with 0.
            if (!string.IsNullOrEmpty(ms_config.PortGare))
                int.TryParse(ms_config.PortGare, out ClassConst.PortWebServerGare);

            // Batch latency mode turns off concurrent garbage collection for the whole process; it
            // is set only outside web service mode.
            if (!ModeWS)
                GCSettings.LatencyMode = GCLatencyMode.Batch;

        }

        /// <summary>
        /// Local mode checks the SQL structure and starts the HTTP host, then returns early; only
        /// web service mode falls through to InitWsServer.
        /// </summary>
        public SynCom()
        {

            BravaTor.Log.bench("INIT Syncom");
      
            if (!Directory.Exists(ClassConst.rep_travail))
                Directory.CreateDirectory(ClassConst.rep_travail);
      
            if (!ClassConst.ModeWebService)
            {
                if (!string.IsNullOrEmpty(ms_config.PortGare))
                    int.TryParse(ms_config.PortGare, out ClassConst.PortWebServerGare);

                // File copies of posted messages are enabled only here, so instances built with
                // the other constructor never create them.
                if (ms_config.CopyFile)
                    m_createXML = true;

                if (!ms_config.ServiceStartAmodifierPlusTard)
                    m_startService = false;
                
                // The structure check runs before the HTTP server starts, so the server does not
                // start until the check returns.
                ElsaNor.ClassSQL.TestStructureVersion();
                // --> Démarre le serveur http si non démarré
                startSyncomexeHttp();

                GCSettings.LatencyMode = GCLatencyMode.Batch;
                BravaTor.Log.bench("FIN Init Syncom");
                return;
            }

            InitWsServer();
            
        }
        
        #endregion

        #region Methodes
        /// <summary>
        /// Writes the ini flag and sets the static field only when the given string matches the
        /// fixed code exactly; any other value is silently ignored.
        /// </summary>
        public static void SetChezDorsatix(string pass)
        {
            if (pass == "CHANGE_ME_ACCESS_CODE")
            {
                ms_myIni.IniWriteValue("DORSATIX", "ESTCHEZDORSATIX", "1");
                ms_EstChezGardario = true;
            }
        }

        /// <summary>
        /// The ini value can only turn the static flag on; once it is true in this process it stays
        /// true even if the ini entry changes later.
        /// </summary>
        public static bool GetChezDorsatix()
        {
            if (ms_myIni.IniReadValue("DORSATIX", "ESTCHEZDORSATIX") == "1")
            {
                ms_EstChezGardario = true;
            }
            return ms_EstChezGardario;
        }

        /// <summary>
        /// Chooses the data web service address from UseAzure, UseServeurProd and the ini flag. For
        /// example, with UseAzure false, UseServeurProd true and the flag unset, it ends on
        /// URLSERVERPROD with TimeoutWS applied. Exceptions are logged and never rethrown.
        /// </summary>
        public static void TestDorsatix(WebServiceAccess webservice)
        {
            try
            {
                // The Azure branch changes the address only for the DORSATIX case, and it never
                // applies TimeoutWS.
                if (Config.UseAzure)
                {
                    if (GetChezDorsatix())
                    {
                        webservice.SeturlWsDonnees(ClassConst.URLAZURETEST);
                    }
                }
                else
                {
                    if (Config.UseServeurProd)
                    {
                        if (GetChezDorsatix())
                        {
                            webservice.SeturlWsDonnees(ClassConst.URLSERVERPRODBASETEST);
                        }
                        else
                        {
                            webservice.SeturlWsDonnees(ClassConst.URLSERVERPROD);
                        }
                    }
                    else
                    {
                        if (GetChezDorsatix())
                        {
                            webservice.SeturlWsDonnees(ClassConst.URLTEST);
                        }
                        else
                        {
                            webservice.SeturlWsDonnees(ClassConst.URLPROD);
                        }
                    }
                    // The timeout is set after the address, and only in the non-Azure branch.
                    webservice.WS_Donnees.Timeout = Config.TimeoutWS;
                }
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
            }
        }

        /// <summary>
        /// Returns true whatever force is; nothing is migrated here.
        /// </summary>
        public static bool MigrationFirebirdToCompactSQL(bool force = false)
        {
            return true;
        }
        /// <summary>
        /// Permettra de retourner la version installé
        /// </summary>
        /// <returns></returns>
        public static string GetVersionSynComInstall()
        {
            return Tools.GetVersionInstalle("Syncom");
        }


        /// <summary>
        /// Methode static relançant les services manageurs et http 
        /// </summary>
        public static void killToRelaunchServices()
        {
            BravaTor.Tools.killToRelaunchServices();
        }

        /// <summary>
        /// Returns a new random guid in the "D" text form, 36 characters with hyphens.
        /// </summary>
        public string GetGuid()
        {
            try
            {
                Guid g = Guid.NewGuid();
                return g.ToString();
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
            }
            return null;
        }

        /// <summary>
        /// Keeps the database connection open (true) or closes it (false) through the shared flag;
        /// the call does nothing in web service mode.
        /// </summary>
        public void SetEnboucle(bool enboucle)
        {
            try
            {
                if (ClassConst.ModeWebService)
                    return;

                if (enboucle)
                {
                    ClassConst.resteConnecteFdb = true;
                    ClassSQL.connexion();
                }
                else
                {
                    ClassConst.resteConnecteFdb = false;
                    ClassSQL.deconnexion();
                }
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
            }
        }

        /// <summary>
        /// Permettra de poster un message en base pour syncom
        /// </summary>
        /// <param name="Application"></param>
        /// <param name="messageXML"></param>
        /// <returns></returns>
        public string MessagePoste(string Application, string messageXML, bool _bo_messageprio = false)
        {
            // Reentry guard: an overlapping call gets "" and not "OK", so callers cannot tell it
            // apart from a success without checking for an empty result.
            if (m_messagePosteEncours)
                return "";
           
            try
            {
                m_messagePosteEncours = true;
                LogSAT.Debug(Application + " poste un message|" + messageXML, typeof(SynCom));

                Log.Ecrire("MessagePoste");

                // An empty application name counts as success with nothing stored, but it still
                // passes through the finally block that clears the busy flag.
                if (Application == "")
                    return "OK";
                // Only posts from an outside application that is not being exported must come from
                // a registered name; local posts skip the check.
                if (!fromLocal && !m_bo_ExportMessageRunning)
                {
                    //Verif l'appli dans le premier xml.sender
                    if (!ApplicationEstEnregistre(Application))
                    {
                        LogSAT.Warn("L'application " + Application + " ne peut pas poster de message car elle n'est pas enregistré", typeof(SynCom));
                        return "Application non enregistrée" + Application;
                    }
                }
                Log.Ecrire("RAZ XML");

                // The parser is reset before loading, so guids from an earlier post cannot leak
                // into this one.
                xml_RAZMessage();
                xml_LoadMessage(messageXML);
                Log.Ecrire("MessageXML :" + messageXML);
                //prendre le premier guid dans la collection
                string messageId = xml_getMessages().Split('^')[0];
                Log.Ecrire("Traite Message");
                if (messageId == "")
                {
                    LogSAT.Error("Pas de guid dans le message posté par " + Application, typeof(SynCom));
                    return "PAS DE GUID MESSAGE";
                }
                else{
                    // The file name without ".xml" becomes the SynMessage id and the name passed
                    // to SendMessageWS.
                    string NomFichier = GetNomFichierXML(messageId);
                    NomFichier = NomFichier.Replace(".xml", "");
                    Log.Ecrire(NomFichier);
                    if (!Directory.Exists(ClassConst.rep_travail))
                        Directory.CreateDirectory(ClassConst.rep_travail);

                    if (m_createXML && !m_bo_ExportMessageRunning)
                    {
                        CreateFileMessage(messageId, messageXML);
                    }
                    Log.Ecrire("Traitement emetteur");
                    string emetteur = xml_getSender(messageId).Trim();
                    string destinataire = xml_getReceiver(messageId).Trim();
                    Log.Ecrire("Traitement emetteur fini");

                    // In web service mode, messages addressed to "WS" are commands handled here,
                    // and they are never stored as messages. Any command other than the four
                    // listed returns an error string.
                    if (ClassConst.ModeWebService && destinataire == "WS")
                    {

                        string methode = xml_getCommand(messageId);
                        string app1 = "";
                        string app2 = "";
                        #region Metier
                        switch (methode)
                        {
                            case "APPADD":
                                {
                                    ApplicationEnregistre(emetteur);
                                    break;
                                }
                            case "APPDEL":
                                {
                                    ApplicationDesenregistre(emetteur);
                                    break;
                                }
                            case "PARTAGEADD":
                                {
                                    app1 = xml_getValue(messageId, "APPLICATION1");
                                    app2 = xml_getValue(messageId, "APPLICATION2");
                                    PartageAjoute(app1, app2);
                                    break;
                                }
                            case "PARTAGEDEL":
                                {
                                    app1 = xml_getValue(messageId, "APPLICATION1");
                                    app2 = xml_getValue(messageId, "APPLICATION2");
                                    PartageSupprime(app1, app2);
                                    break;
                                }

                            default:
                                {
                                    return "methode " + methode + " inconnue";
                                }
                        }
                        #endregion

                        Log.wsEcrire("OK on retourne en WS");

                        return "OK";
                    }
                    else
                    {
                        Log.Ecrire("Enregistre ");
                        // Constructed with this instance, so SynMessage can call back into it.
                        SynMessage synMessage = null;
                        synMessage = new SynMessage(NomFichier, emetteur, destinataire, messageXML, this);
                                               
                        SynMessage.AjoutBase resultatAjout = SynMessage.AjoutBase.OK;


                        #region Demande S7090  Export en live pour les Message MOBILE
                        // While an export is running, messages for any receiver containing
                        // "MOBILE" are handed to AddMessageInExport and return its result,
                        // bypassing storage, counters and events.
                        if (ms_bo_ExportRunning && synMessage.Destinataire.Contains("MOBILE"))                       
                        {
                            return AddMessageInExport(synMessage);
                        }
                        #endregion
                        // True only when the post is neither local nor from the web service; for
                        // example, fromLocal false and fromWS true gives false.
                        Boolean bo_fromLocalWS = !fromLocal & !fromWS;
                        // Local master stores one copy per gare guid, stopping at the first
                        // ERREUR, then a copy with an empty guid only if the last result is OK.
                        // With gares A and B, A OK and B DEJAPRESENT, the empty-guid copy is
                        // skipped and the outcome is DEJAPRESENT. With no gares the initial OK
                        // stands, so only the empty-guid copy is stored.
                        if (ms_config.LocalMaster == true)
                        {
                            List<SynGare> lst_gares = GetMontparnasses();
                            foreach (SynGare gares in lst_gares)
                            {
                                resultatAjout = synMessage.Enregistre(!fromLocal, m_bo_enregMessage, _bo_messageprio, gares.guid, bo_fromLocalWS);
                                if (resultatAjout == SynMessage.AjoutBase.ERREUR)
                                {
                                    break;
                                }
                            }
                            if (resultatAjout == SynMessage.AjoutBase.OK)
                            {
                                resultatAjout = synMessage.Enregistre(!fromLocal, m_bo_enregMessage, _bo_messageprio, "", bo_fromLocalWS);
                            }
                            // On the local master, a message stored in the database is marked as
                            // read for its own sender right away, unless InsertTraite is off.
                            if (m_bo_enregMessage && InsertTraite && resultatAjout == SynMessage.AjoutBase.OK)
                            {
                                synMessage.Lu(new SynApplicationMetier(Application, true, null), true);
                            }
                        }
                        else
                        {

                            // Other posts are stored once with an empty gare guid.
                            resultatAjout = synMessage.Enregistre(!fromLocal, m_bo_enregMessage, _bo_messageprio, "", bo_fromLocalWS);
                        }
                        Log.Ecrire("Traitement enregistre fini");

                        string _s_retourEcriture = "";
                        // Maps the storage outcome to the reply. ERREUR gives an error text. OK
                        // also needs SendMessageWS to succeed. DEJAPRESENT counts as "OK" locally
                        // but "DEJA PRESENT" in web service mode. NON returns "OK" at once and
                        // skips the event, session lists and counters.
                        switch (resultatAjout)
                        {
                            case SynMessage.AjoutBase.ERREUR:
                                LogSAT.Error("Erreur dans l'enregistrement du message " + synMessage.IdMessage + " de " + Application, typeof(SynCom));
                                _s_retourEcriture = "Impossible d'ajouter ce message pour synchronisation";
                                break;
                            case SynMessage.AjoutBase.OK:
                                if (!SendMessageWS(NomFichier, destinataire, emetteur, messageXML, _bo_messageprio))
                                {
                                    return "Impossible d'ajouter ce message pour synchronisation";
                                }
                                _s_retourEcriture = "OK";
                                break;
                            case SynMessage.AjoutBase.DEJAPRESENT:
                                if (!ClassConst.ModeWebService)
                                    _s_retourEcriture = "OK";
                                else
                                {
                                    _s_retourEcriture = "DEJA PRESENT";
                                }

                                break;

                            case SynMessage.AjoutBase.NON:
                                return "OK";

                            default:

                                break;
                        }
                        Log.Ecrire("retour :" + _s_retourEcriture);

                        // The Windows event is raised only for a plain "OK" reply, so a duplicate
                        // in web service mode raises none.
                        if (_s_retourEcriture == "OK" && !m_bo_ExportMessageRunning)
                        {
                            EnvoyerEvenementWindows("Envoi ID " + synMessage.IdMessage + " vers le module synchronisation");
                        }


                        Log.Ecrire("fini : renvoi :" + _s_retourEcriture);
                        // When messages are not kept in the database, a newly accepted message is
                        // kept in memory for the session; in web service mode a mobile copy may be
                        // added too.
                        if (!m_bo_enregMessage && resultatAjout == SynMessage.AjoutBase.OK)
                        {
                            if (_bo_messageprio)
                            {
                                m_synMessagePrioSession.Add(synMessage);

                            }
                            else
                            {
                                m_synMessageSession.Add(synMessage);

                            }

                            if (ClassConst.ModeWebService) //DORSATIX
                            {
                                DuplicateMessageMobile(_bo_messageprio, synMessage);
                            }
                        }

                        try
                        {
                            // The counters are chosen from the process name: "syncomexe" (any
                            // case) counts as OUTWS or OUTHTTP depending on fromWS, and a name
                            // containing "SynCom" (exact case) counts as OUTAPPLI. Counter errors
                            // are logged and do not change the reply.
                            if (ms_config.UseCounter && !m_bo_ExportMessageRunning)
                            {
                                if (Process.GetCurrentProcess().ProcessName.ToLower().Contains("syncomexe"))
                                {
                                    if (this.fromWS)
                                        MessageCounter.AddMessage(MessageCounter.TuyauType.OUTWS, Application, synMessage.GetFonctionMessage(), DateTime.Now,synMessage.IdMessage);
                                    else
                                        MessageCounter.AddMessage(MessageCounter.TuyauType.OUTHTTP, Application, synMessage.GetFonctionMessage(), DateTime.Now,synMessage.IdMessage);
                                }
                                else
                                    if (Process.GetCurrentProcess().ProcessName.Contains("SynCom"))
                                        MessageCounter.AddMessage(MessageCounter.TuyauType.OUTAPPLI, Application, synMessage.GetFonctionMessage(), DateTime.Now,synMessage.IdMessage);

                            }
                        }
                        catch (Exception _excep_Error)
                        {
                            Log.Ecrire("Erreur dans l'utilisation des compteurs" + _excep_Error.Message, Log.NIVEAULOG.ERREUR);
                        }

                        return _s_retourEcriture;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure returns the full exception text as the reply, so callers must check
                // for "OK" and not just for a non-empty string.
                if (ClassConst.ModeWebService)
                {
                    Log.wsEcrire(e.ToString(), Log.NIVEAULOG.ERREUR);
                }
                LogSAT.Fatal("Erreur dans l'enregistrement d'un message de " + Application, e, typeof(SynCom));
                Log.Ecrire(e.ToString(), Log.NIVEAULOG.ERREUR);
                return e.ToString();
            }
            finally
            {
                // Cleared on every exit path, early returns included, so the guard cannot stay set
                // after a failure.
                m_messagePosteEncours = false;
            }
        }

        /// <summary>
        /// Makes a copy of a mobile-to-VEGA5 message for the other mobiles on the same licence. It
        /// runs only when that licence has more than one MOBILE application, and it queues the copy
        /// in the same session list as the original.
        /// </summary>
        private void DuplicateMessageMobile(bool _bo_messageprio, SynMessage unMessage)
        {
            if (unMessage.Emetteur.Contains("MOBILE") && unMessage.Destinataire.StartsWith("VEGA5^"))
            {
                if (GetApplicationsByLicence(get_Licence(unMessage.Emetteur)).Count(app =>
                     { return app.GetNomLogiciel() == "MOBILE"; })
                    > 1)
                {
                    Log.wsMobileEcrire("On duplique le message " + unMessage.IdMessage + " pour " + unMessage.Destinataire + " et de " + unMessage.Emetteur);
                    SynMessage newMessage = unMessage.Clone();
                    Guid nouveauGuid = Guid.NewGuid();
                    newMessage.IdMessage = nouveauGuid.ToString();
                    SynXML.SynXML xmlparser = new SynXML.SynXML();
                    xmlparser.xml_LoadMessages(newMessage.Message);
                    // The attributes are looked up under the original id, since the loaded XML
                    // still holds it. For Destinataire "VEGA5^ABC^X" the new guid_receiver is
                    // "MOBILE^ABC" and Destinataire becomes "MOBILE^ABC^X"; Replace changes every
                    // "VEGA5" it finds in the text.
                    xmlparser.ModifyAttribute(unMessage.IdMessage, "", "guid_receiver", "MOBILE^" + newMessage.Destinataire.Split('^')[1]);
                    xmlparser.ModifyAttribute(unMessage.IdMessage, "", "guid_message", nouveauGuid.ToString());
                    newMessage.Destinataire = newMessage.Destinataire.Replace("VEGA5", "MOBILE");
                    newMessage.Message = xmlparser.xml_getXML();
                    Log.wsMobileEcrire("Le message dupliqué :" + newMessage.IdMessage + " pour " + newMessage.Destinataire + " et de " + newMessage.Emetteur);
                    if (_bo_messageprio)
                    {
                        m_synMessagePrioSession.Add(newMessage);
                    }
                    else
                    {
                        m_synMessageSession.Add(newMessage);
                    }

                    // Si le message est de type Binaire Add on dupliqué aussi les fichiers binaires
                    if (xml_getCommand(unMessage.IdMessage).ToUpper() == ("BINAIRE_Add").ToUpper())
                    {
                        var licence = get_Licence(unMessage.Emetteur);

                        var binaireOriginalPath = Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), unMessage.IdMessage);
                        var binaireOriginalSeperateLicencePath = Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), Path.Combine(ClassConst.rep_SeperateBinaries, Path.Combine(licence, unMessage.IdMessage)));

                        var binaireCopiePath = Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), newMessage.IdMessage);
                        var binaireCopiePathSeperateLicencePath = Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), Path.Combine(ClassConst.rep_SeperateBinaries, Path.Combine(licence, newMessage.IdMessage)));

                        if ( File.Exists(binaireOriginalSeperateLicencePath))
                        {
                            Log.wsMobileEcrire("On Copie le binaire du message original : " + unMessage.IdMessage + Environment.NewLine + " Chemin de l'original :" + binaireOriginalSeperateLicencePath + Environment.NewLine + 
                                 " Chemin de la Copie : " + binaireCopiePathSeperateLicencePath,Log.NIVEAULOG.DEBUG);
                            // File.Copy without overwrite throws if the target already exists, and
                            // the exception is not caught in this method, so it reaches
                            // MessagePoste's handler.
                            File.Copy(binaireOriginalSeperateLicencePath, binaireCopiePathSeperateLicencePath);
                        }
                        else if (File.Exists(binaireOriginalPath))
                        {
                            Log.wsMobileEcrire("On Copie le binaire du message original : " + unMessage.IdMessage + Environment.NewLine + " Chemin de l'original :" + binaireOriginalPath + Environment.NewLine +
                                 " Chemin de la Copie : " + binaireCopiePath,Log.NIVEAULOG.DEBUG);

                            File.Copy(binaireOriginalPath, binaireCopiePath);
                        }

                        
                        
} 

                    // Created lazily on first use and never cleared here, so ids add up across
                    // posts until a caller resets the property.
                    if (IdMessagesMobileDuplicated == null) {
                        IdMessagesMobileDuplicated = new StringBuilder();
                                    }

                    
                    // Keeps the ids joined by '^' with no leading separator; after two copies the
                    // value reads "g1^g2".
                    if(string.IsNullOrEmpty(IdMessagesMobileDuplicated.ToString()))
                    {
                        IdMessagesMobileDuplicated.Append(newMessage.IdMessage);
                        
                    }else
                    {
                        IdMessagesMobileDuplicated.Append('^');
                        IdMessagesMobileDuplicated.Append(newMessage.IdMessage);
                        
                    }
                }
            }
        }


        /// <summary>
        /// Caret-joined ids of the mobile copies made by DuplicateMessageMobile, or null before the
        /// first copy is made.
        /// </summary>
        public StringBuilder IdMessagesMobileDuplicated { get; set; }

        /// <summary>
        /// Permettra de récupèrer les messages destinés à une application en envoyant le nom de l'application
        /// </summary>
        /// <param name="Application"></param>
        /// <returns></returns>
        public string MessageReception(string Application)
        {
            // Builds one XML document from the stored messages this application may read. It
            // returns "" on any failure, on overlap, when no messages are stored, or while an
            // export by message is being requested.
            try
            {
                if (m_bo_ReceptionMessageApplication)
                    return "";

                startSyncomexeHttp();
                #region demande S7038 Sauver time out serveur

                // Quick exit before the busy flag is set, so an empty table costs no cursor update
                // or registration.
                if (getNbMessages() == 0)
                    return "";

                if (ms_config.ExportByMessage && ms_config.GetExportMessageAsking())
                    return "";
                #endregion
                try
                {
                    #region Enregistrement du message de demande de réception
                    Log.Ecrire("MessageReception : " + Application);
                    #endregion

                    m_bo_ReceptionMessageApplication = true;
                    
                    long Curseur = 0;
                    // The batch size defaults to 15; a configured value that is not a number also
                    // falls back to 15, and web service mode always forces 50.
                    int NbMessages = 15;
                    if (ms_str_NbMessagesMaxDemandeReception != "")
                    {
                        try
                        {
                            NbMessages = int.Parse(ms_str_NbMessagesMaxDemandeReception);
                        }
                        catch
                        {
                            NbMessages = 15;
                        }

                    }
                    Curseur = GetCurseur(Application);
                    if (ClassConst.ModeWebService)
                    {
                        Log.Ecrire("Mode WebService curseur de " + m_bo_ReceptionMessageApplication + " : " + Curseur);
                        NbMessages = 50;
                    }
                    #region Verification si l'application est enregistrée
                    // Unlike MessagePoste, a reader that is not yet registered is registered here
                    // on the fly, and it is refused only if that registration fails.
                    if (!ApplicationEstEnregistre(Application))
                    {
                        if (!ApplicationEnregistre(Application))
                        {
                            return "Application non enregistrée" + Application;
                        }
                    }
                    #endregion
                    EnvoyerEvenementWindows("Demande reception pour " + Application);
                    string XmlContent = "";
                    //Démarrer le programme si nécésaire
                    startSyncomexe();

                    string _s_sql = "";
                    bool _Inverse = false;

                    // The cursor read above is replaced by the next message id for this
                    // application and saved before the query runs, so the stored cursor moves
                    // forward even if the query or the loop fails.
                    Curseur = GetNextIDMessageForThisApplication(Application, !_Inverse);

                    SetCurseur(Application, Curseur);

                    // Doubling the single quotes keeps the application name inside the SQL string
                    // literal; for example "O'Neil" becomes 'O''Neil'.
                    string _s_application = (Application ?? "").Replace("'", "''");
                    // Selects at most NbMessages rows whose sender is not the reader, from the
                    // cursor onward, in id order; the ">=" keeps the row at the cursor itself.
                    _s_sql = "SELECT  TOP (" + NbMessages + ") * from MESSAGES WHERE EMETTEUR != '" + _s_application + "'  %CURSEUR%  ORDER BY IDNUMMESSAGE";

                    if (_Inverse)
                        _s_sql = "SELECT TOP (" + NbMessages + ")  * from MESSAGES %CURSEUR%  ORDER BY IDNUMMESSAGE";

                    if (_Inverse)
                    {
                        _s_sql = _s_sql.Replace("%CURSEUR%", "WHERE IDNUMMESSAGE >= " + Curseur);
                    }
                    else
                    {
                        _s_sql = _s_sql.Replace("%CURSEUR%", "AND IDNUMMESSAGE >= " + Curseur);
                    }
                    // Rows are read by position: 0 is the id, 1 the receiver, 2 the sender and 4
                    // the XML.
                    List<object[]> _l_a_o_messages = ClassSQL.ExecuteAvecRetour(_s_sql);
                    if (_l_a_o_messages == null)
                        return "";
                    int _i_Nbmessages = _l_a_o_messages.Count;
                    Log.Ecrire("Analyse de " + _i_Nbmessages + " messages");
                    if (_i_Nbmessages == 0)
                    {
                        Log.Ecrire("Requete pour analyse " + _s_sql + " messages");    
                    }

                    bool msgTraite = false;

                    // msgTraite is reset for each row, so a row whose receiver and sharing rules
                    // both match is still appended only once.
                    for (int i = 0; i < _i_Nbmessages; i++)
                    {
                        try
                        {
                            msgTraite = false;
                            #region Génerer un SynMessage
                            string _s_idMessage = _l_a_o_messages[i][0].ToString();
                            string destinataire = _l_a_o_messages[i][1].ToString().Trim();
                            string emetteur = _l_a_o_messages[i][2].ToString().Trim();
                            EnvoyerEvenementWindows("Analyse message pour reception : " + _s_idMessage);
                            #endregion
                            #region MessageDejàTraité
                            // Rows already recorded in MESSAGESTRAITES for this application are
                            // skipped; nothing in this loop records the rows it returns.
                            if (!MessageDejaTraite(Application, _s_idMessage))
                            {
                                Log.Ecrire("Analyse de " + _s_idMessage);

                                string XML = _l_a_o_messages[i][4].ToString();
                                // An exact receiver match is taken as is, and it is not counted by
                                // the INAPPLI counter, which sits only in the other branch.
                                SynMessage message = new SynMessage(_s_idMessage, emetteur, destinataire, XML, this);
                                //?le message est partagé avec l'application
                                if (Application == destinataire)
                                {
                                    Log.Ecrire("Traite le message " + _s_idMessage);
                                    if (!msgTraite)
                                        XmlContent = XmlContent + XML;
                                    msgTraite = true;
                                }
                                else
                                {

                                    #region DORSATIX
                                    // Receivers made of three '^' parts are accepted only on an
                                    // exact match. Other receivers are accepted when they share
                                    // the reader's logiciel, or when the reader's and the sender's
                                    // logiciels are collaborative.
                                    if (destinataire.Split('^').Length == 3)
                                    {
                                        if (destinataire == Application)
                                        {
                                            XmlContent += XML;
                                            msgTraite = true;
                                        }

                                    }
                                    else
                                    {
                                        string _appLicence = get_Logiciel(Application);
                                        string _destLicence = get_Logiciel(destinataire);
                                        if (_appLicence == _destLicence)
                                        {
                                            if (!msgTraite)
                                                XmlContent += XML;

                                            msgTraite = true;
                                        }
                                        string _nomApplication = get_NomLogiciel(Application);
                                        if (Partage.SontCollaboratifs(get_Logiciel(Application), get_Logiciel(emetteur), false))
                                        {
                                            Log.Ecrire("Traite le message " + _s_idMessage);
                                            if (!msgTraite)
                                                XmlContent = XmlContent + XML;
                                            msgTraite = true;
                                        }

                                    }

                                    #endregion
                                    if (ms_config.UseCounter && msgTraite)
                                        MessageCounter.AddMessage(MessageCounter.TuyauType.INAPPLI, Application, message.GetFonctionMessage(), DateTime.Now,message.IdMessage);

                                }
                            }
                            #endregion
                        }
                        catch (Exception e)
                        {
                            if (ClassConst.ModeWebService)
                            {
                                Log.wsEcrire(e.ToString(), Log.NIVEAULOG.AVERTISSEMENT);
                            }

                            // An error on any single row drops the whole batch and returns "",
                            // even for rows already appended.
                            return "";
                        }

                    }
                    // Each stored message carries its own header and SyncCom root, so these are
                    // stripped and the result wrapped once. For two messages with bodies A and B
                    // the reply is header + "<SyncCom>AB</SyncCom>".
                    if (XmlContent != "") //On retourne le XML agglommeré
                    {
                        string _messageHead = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                        string _messageFoot = "</SyncCom>";
                        XmlContent = XmlContent.Replace(_messageHead, "");
                        XmlContent = XmlContent.Replace(_messageFoot, "");
                        XmlContent = _messageHead + XmlContent + _messageFoot;
                        if (ClassConst.ModeWebService)
                        {
                            Log.wsEcrire("MessageReception return " + XmlContent);
                        }
                        else
                        {
                            Log.Ecrire("MessageReception return " + XmlContent);
                        }
                        return XmlContent;
                    }

                    return "";
                }
                catch (Exception e)
                {
                    LogSAT.Fatal("Erreur lors de la lecture des messages dans la table MESSAGE", e, typeof(SynCom));
                    Log.Ecrire(e.Message, Log.NIVEAULOG.ERREUR);
                    return "";
                }
                finally
                {
                    // Cleared whether the read succeeds or fails, so the next request is not
                    // blocked.
                    m_bo_ReceptionMessageApplication = false;
                }
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de la lecture des messages dans la table MESSAGE", e, typeof(SynCom));
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

        /// <summary>
        /// Permettra de marquer un message comme non lus
        /// </summary>
        /// <param name="Application"></param>
        /// <param name="idMessage"></param>
        public void MessageMarquerNonLu(string Application, string idMessage)
        {
            try
            {
                // Deleting the row from MESSAGESTRAITES lets MessageReception return that message
                // to this application again.
                ClassSQL.Execute("DELETE FROM MESSAGESTRAITES WHERE APPLICATION='" + (Application ?? "").Replace("'", "''") + "' AND IDMESSAGE='" + (idMessage ?? "").Replace("'", "''") + "'");
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du marquage non lu pour l'application " + Application + " et le message " + idMessage, e, typeof(SynCom));
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
            }
        }

        /// <summary>
        /// Permettra de Marquer un message comme traité
        /// </summary>
        /// <param name="Application"></param>
        /// <param name="GUIDMessage"></param>
        /// <returns></returns>
        public bool MessageTraite(string Application, string GUIDMessage)
        {
            try
            {
                // Errors are logged and turned into false, never thrown.
                return ClassSQL.ExecuteInsertGuids(GUIDMessage, Application, false, false);

            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du traitement comme lu pour le message " + GUIDMessage + " et l'application " + Application, e, typeof(SynCom));
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Permettra d'indentifier si le syncom est dans le mode ou l'on reçoit les messages ou non
        /// </summary>
        /// <param name="lire"></param>
        public void SetLireMesMessages(bool lire)
        {
        }

        /// <summary>
        /// Cette méthode n'est plus utilisé de l'envoi d'événement en base destiné a l'appli....
        /// </summary>
        /// <returns></returns>
        public bool GetLireMesMessages()
        {

            return true;
        }

        /// <summary>
        /// Methode permettant d'enregistré une application en base pour syncom
        /// </summary>
        /// <param name="Application"></param>
        /// <returns></returns>
        public bool ApplicationEnregistre(string Application)
        {
            try
            {
                // Empty names are refused here, while names made only of spaces reach
                // SynApplicationMetier.
                if (Application == "")
                {
                    Log.Ecrire("Le nom de l'application est vide.", Log.NIVEAULOG.AVERTISSEMENT);
                    return false;
                }
                #region correction demande #8173
                // Any name containing the text "null", such as "APP^null", is refused, because the
                // check looks for the substring anywhere in the name.
                if (Application.Contains("null"))
                {
                    Log.Ecrire("Le nom de l'application contient null on ne peut pas l'enregistré : " + Application, Log.NIVEAULOG.AVERTISSEMENT);
                    return false;
                }
                #endregion
                SynApplicationMetier synApplication = new SynApplicationMetier(Application, true, this);
                return synApplication.Enregistre();
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de l'enregistrement de l'application " + Application, e, typeof(SynCom));
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Permettra de désenregistré une application en base pour Syncom
        /// </summary>
        /// <param name="Application"></param>
        /// <returns></returns>
        public bool ApplicationDesenregistre(string Application)
        {
            try
            {
                SynApplicationMetier synApplication = new SynApplicationMetier(Application, true, this);
                return synApplication.Desenregistre();
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du désenregistrement de l'application " + Application, e, typeof(SynCom));
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Permettra de savoir si l'application est enregistré ou non 
        /// </summary>
        /// <param name="Application"></param>
        /// <returns></returns>
        public bool ApplicationEstEnregistre(string Application)
        {
            try
            {
                // A null name throws on Trim, and the exception is caught, so null also gives
                // false.
                if (Application.Trim() == "")
                {
                    return false;
                }
                SynApplicationMetier synApplication = new SynApplicationMetier(Application, true, this);
                return synApplication.EstEnregistre();
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }

        }

        /// <summary>
        /// Permettra de savoir si l'application est confignée dans la base de configuration serveur
        /// </summary>
        /// <param name="application"></param>
        /// <returns></returns>
        public bool ApplicationEstEnregistreServeur(string application)
        {
            try
            {
                if (application.Trim() == "")
                {
                    return false;
                }
                // The name is passed as an NVarChar parameter and is never built into the SQL
                // text.
                List<SqlParameter> lst_param = new List<SqlParameter>();

                SqlParameter param = new SqlParameter("@Application", SqlDbType.NVarChar);
                param.Value = application;
                lst_param.Add(param);

                // Asks the ApplicationIsRecord stored procedure; the application counts as
                // configured on the server only if the first table it returns has at least one
                // row.
                DataSet retour = ClassSQL.ExecuteProcStockAvecRetour("ApplicationIsRecord", lst_param);

                if (retour != null && retour.Tables.Count > 0)
                {
                    if (retour.Tables[0].Rows.Count > 0)
                    {
                        return true;
                    }
                    else
                        Log.wsEcrire(string.Format("On a pas de ligne pour l'existence de {0}.", application), Log.NIVEAULOG.AVERTISSEMENT);
                }
                else
                    Log.wsEcrire(string.Format("Le dataSet pour {0} est null ou pas de table.", application), Log.NIVEAULOG.AVERTISSEMENT);
                // A null DataSet, no tables or no rows are each logged as a warning and give
                // false.
                return false;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }

        }


        #endregion

    }
}
