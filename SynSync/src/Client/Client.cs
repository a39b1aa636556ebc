/*
 * Runs a TCP client for a SynSync server at this machine's address: requests go out on one shared
 * socket, and the server calls back on a separate listening port. Send reconnects when needed,
 * checks the sender of XML messages with SynRegister and passes a SyncMessage to SendMessage,
 * whose lock keeps each request paired with its reply. ListenServer accepts one callback at a
 * time; ReceiveData deserializes it through a type-restricting binder, and TreatResponse answers
 * and routes it to XML commands, the known-client list or OnMessageReceived. Two 30-second timers
 * write an activity file and ping the server, starting it when no PONG returns.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Timers;

using BravaTor;
using SynRegister;
using SynXML;
using SynSync.Common;
using SynSync.Server;
using syncom;

namespace SynSync.Client
{

    /// <summary>
    /// Evenement de reception de message par le client syncom. devra être spécifié dans le programme client (nécessaire pour WeDev)
    /// </summary>
    public delegate void MessageReceived(object sender, MessageReceivedEventArgs args);

    
    
    /// <summary>
    /// Represente un client syncom.
    /// </summary>
    /// <remarks></remarks>
    public class Client : ISynClient, IDisposable
    {
        /// <summary>
        /// Returned by the ServerDefaultSocketPort getter whenever no positive port has been
        /// stored.
        /// </summary>
        public const int CONST_DEFAUT_SOCKET_PORT_SERVER_SEND = 5959;
        public const int CONST_DEFAULT_SOCKET_QUEUE_LENGTH = 100;
        /// <summary>
        /// 128 KiB (1024 * 128 = 131072 bytes); sizes the peek buffer that each accepted callback
        /// connection gets.
        /// </summary>
        public const int CONST_DEFAULT_BUFFER_SIZE = 1024 * 128;
        /// <summary>
        /// Returned by DefaultTimeoutForCommunication while its backing field is 0, which is also
        /// what a non-positive assignment leads to.
        /// </summary>
        public const int CONST_DEFAULT_SECONDS_TIMEOUT_FOR_SERVERCOMMUNICATION = 30;
        public const int CONST_DEFAULT_SECONDS_TIMEOUT_FOR_CONNECT = 10;
        /// <summary>
        /// Static, so one lock is shared by every Client in the process: XMLExecuteExternal holds
        /// it while raising OnXmlWDCommand, so those handlers run one at a time even across
        /// instances.
        /// </summary>
        public static object XML_LockObject = new object();
        /// <summary>
        /// Held around each request/response exchange on SocketSendToServer so two threads cannot
        /// interleave their writes or read each other's reply.
        /// </summary>
        private readonly object moSocketSendLock = new object();
        /// <summary>
        /// Prefix of the ping that Connect sends, followed by the client GUID and the listen port,
        /// all separated by '|'.
        /// </summary>
        public readonly string CONST_DEFAULT_CLIENT_PING = "PING__CLIENT__";
        /// <summary>
        /// Both periods are in seconds and are multiplied by 1000 because System.Timers.Timer takes
        /// milliseconds: 30 gives 30000.
        /// </summary>
        private readonly int CONST_TIMER_CLIENT_AUTOLOG_SECONDS = 30;
        private readonly int CONST_TIMER_CLIENT_SERVER_TEST_SECONDS = 30;

        /// <summary>
        /// Static, so it is shared by all Client instances; ListenServer's loop runs while it is
        /// true, and Dispose sets it false.
        /// </summary>
        public static bool IsListening { get; set; }

        /// <summary>
        /// Set once from the constructor argument, which must be non-empty; it is sent in pings,
        /// used as the sender of commands and written with every log line.
        /// </summary>
        public string MyGUID {get; private set;}

        private SynSync.Common.SocketHelper moSocketHelper { get; set; }

        public event MessageReceived OnMessageReceived;

        /// <summary>
        /// Evenement de reception de message par le client syncom
        /// </summary>
        /// <param name="ch_V_Name">Nom de la commande</param>
        /// <param name="ch_V_Params">Paramètres de la commande</param>
        public delegate bool WDDllCommand(string ch_V_Name, string ch_V_Params);
        /// <summary>
        /// evenement de reception de message par le client syncom
        /// </summary>
        public event WDDllCommand OnXmlWDCommand;

        /// <summary>
        /// Supplies Identifiant, which CreateCommand passes into each command message.
        /// </summary>
        private SynConfig o_SynConfig;

        private int _ServerDefaultSocketPort;
        /// <summary>
        /// A stored value of 0, the initial one, reads as 5959; the setter accepts only positive
        /// ports, so once a port is set the default no longer applies.
        /// </summary>
        public int ServerDefaultSocketPort { 
            get
            {
                if (_ServerDefaultSocketPort <= 0)
                {
                    return CONST_DEFAUT_SOCKET_PORT_SERVER_SEND;
                }
                else
                {
                    return _ServerDefaultSocketPort;
                }
            }
            set
            {
                if (value > 0)
                {
                    _ServerDefaultSocketPort = value;
                }
                else
                {
                    throw new ArgumentException(string.Format("ServerDefaultSocketPort.setter : Bad port value ! {0}", value));
                }
            }
        }
        /// <summary>
        /// Port that ListenServer binds to and that the ping advertises to the server; the base
        /// constructor fills it with a free port in 9000-9999, and the four-argument constructor
        /// may overwrite it.
        /// </summary>
        private int _ListenDefaultSocketPort;

        /// <summary>
        /// Runs ListenServer; it is created only when bAutoStart is true, which is why Dispose
        /// checks it for null before aborting it.
        /// </summary>
        private Thread ListeningThread;
        /// <summary>
        /// Port d'écoute pour réceptioner les appels du serveur
        /// </summary>
        public int ListenDefaultSocketPort { get { return _ListenDefaultSocketPort; }
            set { if (value > 0) { _ListenDefaultSocketPort = value; } 
                else {throw new ArgumentException(string.Format("ListeDefaultSocketPort.setter : Bad port value ! {0}", value));} } 
        }

        /// <summary>
        /// Long-lived connection for requests; null means not connected, and
        /// CreateConnectSocketToServer builds a new one when it sees null.
        /// </summary>
        private Socket SocketSendToServer { get; set; }
        private Socket SocketListenServer { get; set; }


        private int _DefaultTimeoutForCommunication;

        /// <summary>
        /// Non-positive assignments fall back to 30 instead of throwing, unlike the two port
        /// setters.
        /// </summary>
        public int DefaultTimeoutForCommunication
        {
            get
            {
                if (_DefaultTimeoutForCommunication == 0)
                {
                    return CONST_DEFAULT_SECONDS_TIMEOUT_FOR_SERVERCOMMUNICATION;
                }
                else
                {
                    return _DefaultTimeoutForCommunication;
                }
            }
            set
            {
                if (value > 0)
                {
                    _DefaultTimeoutForCommunication = value;
                }
                else
                {
                    _DefaultTimeoutForCommunication = CONST_DEFAULT_SECONDS_TIMEOUT_FOR_SERVERCOMMUNICATION;
                }
            }
        }

        /// <summary>
        /// Signalled by AcceptSocket as soon as a connection arrives, which releases ListenServer's
        /// loop to post the next accept; it starts unsignalled.
        /// </summary>
        private ManualResetEvent moWaiterReceive;
        /// <summary>
        /// Every 30 s, ActivityAutoLog writes the current time to the activity file.
        /// </summary>
        private System.Timers.Timer timer_Client_AutoLog;
        /// <summary>
        /// Every 30 s, TestActivity checks the server; it disables this timer while it runs.
        /// </summary>
        private System.Timers.Timer timer_Server_Test;

        /// <summary>
        /// Clients connus par le serveur
        /// </summary>
        public System.Collections.Generic.List<SynSync.Server.ClientInfo> cl_KnownClients { get; private set; }
        /// <summary>
        /// Messages de status (V_Lu ou jamais lu)
        /// </summary>
        public System.Collections.Generic.List<SynSync.Common.SyncMessage> cl_FoundStatusMessages { get; private set; }
 
        /// <summary>
        /// Constructeur pour Client
        /// </summary>
        /// <param name="sAppliClientGUID">GUID application pour identifier le client de manière unique</param>
        /// <param name="iServerSocketPort">Port client pour émettre les message au serveur</param>
        /// <param name="iLocalPortForSend">Port client local pour écouter les messages du serveur</param>
        /// <param name="bAutoStart">Client séparé dans un thread dédié</param>
        public Client(string sAppliClientGUID, int iServerSocketPort, int iLocalPortForSend, bool bAutoStart = true)
            : this(sAppliClientGUID, iServerSocketPort, false)
        {
            // Runs after the chained constructors, which were given bAutoStart false, so no
            // listening thread exists yet; the thread started below therefore binds to
            // iLocalPortForSend instead of the random port.
            this.ListenDefaultSocketPort = iLocalPortForSend;
            if (bAutoStart)
            {
                Log.EcrireSyncClient("Client Started", Log.NIVEAULOG.Information, this.MyGUID);
                this.ListeningThread = new Thread(new ThreadStart(this.ListenServer));
                this.ListeningThread.Start();
            }
        }

        /// <summary>
        /// Constructeur compatible avec l'existant
        /// </summary>
        /// <param name="iServerSocketPort">Port client pour émettre les message au serveur</param>
        /// <param name="sAppliClientGUID">GUID application pour identifier le client de manière unique</param>
        /// <param name="bAutoStart">CLient séparé dans un thread dédié</param>
        public Client(string sAppliClientGUID, int iServerSocketPort, bool bAutoStart = true)
            : this(sAppliClientGUID, bAutoStart)
        {
            // Assigned only after the base constructor body has finished, so that body's first
            // CreateConnectSocketToServer call used the default 5959; later reconnects use this
            // port. A non-positive value throws ArgumentException from the setter.
            this.ServerDefaultSocketPort = iServerSocketPort;
        }

        /// <summary>
        /// Constructeur compatible avec l'existant
        /// </summary>
        /// <param name="sAppliClientGUID">GUID application pour identifier le client de manière unique</param>
        /// <param name="bAutoStart">Session séparée dans un thread dédié</param>
        public Client(string sAppliClientGUID, bool bAutoStart = true)
        {
            // Base constructor that the other two chain to; a null or empty GUID throws before any
            // resource is created.
            if (string.IsNullOrEmpty(sAppliClientGUID))
            {
                throw new ArgumentNullException("sAppliClientGUID", "Client.ctor() : ClientGUID Must be filled");
            }
            this.MyGUID = sAppliClientGUID;
            this.moSocketHelper = new SynSync.Common.SocketHelper();
            this.moSocketHelper.DefaultCommunicationTimeOut = 2;
            this.o_SynConfig = new SynConfig();
            this.cl_KnownClients = new System.Collections.Generic.List<SynSync.Server.ClientInfo>();
            this.cl_FoundStatusMessages = new System.Collections.Generic.List<SynSync.Common.SyncMessage>();

            this.timer_Client_AutoLog = new System.Timers.Timer(CONST_TIMER_CLIENT_AUTOLOG_SECONDS * 1000);
            this.timer_Server_Test = new System.Timers.Timer(CONST_TIMER_CLIENT_SERVER_TEST_SECONDS * 1000);

            // Finds a free local port. Each try opens a loopback TcpListener on a random port in
            // 9000-9999 (the upper bound of Next is exclusive), keeps the first one that starts,
            // and stops it again so ListenServer can bind it. A port already in use makes Start
            // throw, the catch turns that into another try, and the loop has no attempt limit.
            bool b_connected = false;
            Random R = new Random();
            while (!b_connected)
            {
                try
                {
                    int RandomPort = R.Next(9000, 10000);
                    System.Net.Sockets.TcpListener tc = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, RandomPort);
                    tc.Start();
                    b_connected = true;
                    this.ListenDefaultSocketPort = RandomPort;
                    tc.Stop();
                }
                catch { b_connected = false; }
            }

            // Set before the listening thread starts so its loop runs; the flag is static, so the
            // value applies to every Client in the process.
            Client.IsListening = true;
            this.moWaiterReceive = new ManualResetEvent(false);
            if (bAutoStart)
            {
                Log.EcrireSyncClient("Client Started", Log.NIVEAULOG.Information, this.MyGUID);
                this.ListeningThread = new Thread(new ThreadStart(this.ListenServer));
                this.ListeningThread.Start();
            }

            // A failure here only leaves SocketSendToServer null; Send and Connect retry the
            // connection later.
            this.CreateConnectSocketToServer();
            // This call is not wrapped in a try, so an I/O error while listing or deleting old log
            // files escapes the constructor after the listening thread has started.
            this.ClearOldLogs();

            // The timers start last, so the first server test runs 30 s after construction.
            timer_Client_AutoLog.Elapsed += ActivityAutoLog;
            timer_Client_AutoLog.AutoReset = true;
            timer_Client_AutoLog.Start();

            this.timer_Server_Test.Elapsed += TestActivity;
            this.timer_Server_Test.AutoReset = true;
            this.timer_Server_Test.Start();
        }

        /// <summary>
        /// Ajoute ou met à jour la table montparnasse en fonction du GUID d'un montparnasse trouvé
        /// </summary>
        /// <param name="sIp">Ip du montparnasse à tester</param>
        public void AddOrUpdateMontparnasse(string sIp)
        {
            // Only a parsable IP address goes further; null, empty or malformed input returns
            // without making a request.
            System.Net.IPAddress oOut;
            if (string.IsNullOrEmpty(sIp) || !System.Net.IPAddress.TryParse(sIp, out oOut)) { return; }

            // Asks the host on port 5555 for its GUID. The reply must contain ':', and the text
            // between the first and second ':' is taken, e.g. a reply "A:B" yields "B". Single
            // quotes are doubled because the value is inlined into SQL string literals.
            string montparnasseGUID = (new SynCom()).httprequete("http://" + sIp + ":5555/SERVEUR");
            if (string.IsNullOrEmpty(montparnasseGUID) || !montparnasseGUID.Contains(":")) { return; }
            montparnasseGUID = montparnasseGUID.Split(':')[1].Replace("'", "''");
            try
            {
                object[] oRow = System.Linq.Enumerable.FirstOrDefault(ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT MONTPARNASSE FROM MONTPARNASSES WHERE GUID='" + montparnasseGUID + "'"));
                // A missing row gives an empty name, which selects the INSERT branch; a row that
                // already holds sIp as its address leads to no statement at all.
                string montparnasse = oRow == null ? string.Empty : oRow[0].ToString();
                if (!string.IsNullOrEmpty(montparnasse) && montparnasse != sIp)
                {
                    ElsaNor.ClassSQL.Execute(string.Format("UPDATE MONTPARNASSES SET MONTPARNASSE = '{0}' WHERE GUID = '{1}'", sIp, montparnasseGUID));
                }
                else if (string.IsNullOrEmpty(montparnasse))
                {
                    ElsaNor.ClassSQL.Execute("INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID) VALUES('" + sIp + "','" + montparnasseGUID + "');");
                }
            }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("FormClient.AddMontparnasse() : Error during SQL processing. Exception " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
            }
        }

        /// <summary>
        /// Connexion à un serveur SynSync via socket
        /// </summary>
        /// <returns></returns>
        public string Connect()
        {
            // Same as Connect(false): failures are logged and return an empty string instead of
            // throwing.
            return Connect(false);
        }

        /// <summary>
        /// Connexion à un serveur SynSync via socket
        /// </summary>
        /// <param name="bThrowException">Si vrai, propag l'exception à l'appelant ent cas d'echec de la connexion. Défaut faux</param>
        /// <returns></returns>
        public string Connect(bool bThrowException)
        {
            // The connect result is not checked here; Send tests the socket again and returns an
            // empty string if it is still unconnected.
            if (this.SocketSendToServer == null)
            {
                this.CreateConnectSocketToServer();
            }
            // Sends a ping in the form PING__CLIENT__|<guid>|<listen port>, which tells the server
            // where to call this client back. The result is the server's reply when it contains
            // PONG, otherwise an empty string.
            return this.Send(string.Format("{0}|{1}|{2}", this.CONST_DEFAULT_CLIENT_PING, this.MyGUID, this.ListenDefaultSocketPort), true, false, bThrowException);
        }

        /// <summary>
        /// Always goes through Send's reconnect and XML sender check. Failures are swallowed,
        /// except the ArgumentNullException that Send throws for an empty message.
        /// </summary>
        public string SendMessage(string sMessage)
        {
            return Send(sMessage, false, false, false); // On suppose que la connexion avec le serveur est déjà active - Normalement c'est déjà controlé avant par le WLanguage
        }

        /// <summary>
        /// Envoi un objet de type SyncMessage au serveur
        /// </summary>
        /// <param name="message">Message à envoyer</param>
        /// <param name="bo_V_ForPing">Vrai/Faux explicitant si la demande fait partie du mécanisme de test</param>
        /// <param name="bThrowException">Vrai/Faux gère le propagation des exceptions</param>
        public string SendMessage(SynSync.Common.SyncMessage message, bool bo_V_ForPing = false, bool bThrowException = false)
        {
            // Only a ping whose reply contains PONG (compared in upper case) returns a non-empty
            // string and raises OnMessageReceived. Every other outcome, including an OK reply to a
            // normal message, is logged and returns an empty string.
            try
            {
                SynSync.Common.SyncMessage oReceivedMessage;
                lock (this.moSocketSendLock)
                {
                    oReceivedMessage = this.moSocketHelper.SendMessageAndRetrieveResponse(message, this.SocketSendToServer);
                }
                if (oReceivedMessage != null)
                {
                    if (bo_V_ForPing)
                    {
                        Log.EcrireSyncClient("Receive message : " + oReceivedMessage.Message, Log.NIVEAULOG.Information, this.MyGUID);

                        if (oReceivedMessage.Message.ToUpper().Contains("PONG"))
                        {

                            // On declenche l'evenement
                            if (this.OnMessageReceived != null) 
                            { 
                                this.OnMessageReceived.Invoke(this, new MessageReceivedEventArgs(oReceivedMessage.Message.ToString())); 
                            }

                            return oReceivedMessage.Message;
                        }
                        else
                        {
                            Log.EcrireSyncClient(string.Format("Bad response received from server after ask if alive : {0}", oReceivedMessage.Message), Log.NIVEAULOG.Information, this.MyGUID);
                        }

                        Log.EcrireSyncClient("OK - Connected to localhost server", Log.NIVEAULOG.Information, this.MyGUID);
                    }
                    else
                    {
                        if (oReceivedMessage.Message != "OK")
                        {
                            Log.EcrireSyncClient(string.Format("Bad response received from server after send message : {0}", oReceivedMessage.Message), Log.NIVEAULOG.Information, this.MyGUID);
                        }
                        Log.EcrireSyncClient("OK - Message correctly sent", Log.NIVEAULOG.Information, this.MyGUID);
                    }
                }
                else
                {
                    if (bo_V_ForPing)
                    {
                        Log.EcrireSyncClient("No response received from server after test if server is alive", Log.NIVEAULOG.Information, this.MyGUID);
                    }
                    else
                    {
                        Log.EcrireSyncClient("No response received from server.", Log.NIVEAULOG.Information, this.MyGUID);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("Cannot send or receive message to server. Exception " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
                // Without bThrowException, the failure is only logged and the empty string below
                // is returned.
                if (bThrowException) { throw ex; }
            }

            return "";
        }

        /// <summary>
        /// Envoi un message au serveur.
        /// </summary>
        /// <param name="ch_V_Message">Message à envoyer</param>
        /// <param name="bo_V_ForPing">Vrai/Faux explicitant si la demande fait partie du mécanisme de test</param>
        /// <param name="bZip">Vrai/Faux Message compréssé en gzip. Défaut Faux</param>
        /// <param name="bThrowException">Vrai/Faux gère le propagation des exceptions</param>
        /// <returns>Vide "" en cas d'erreur et trace l'erreur.</returns>
        public string Send(string ch_V_Message, bool bo_V_ForPing = false, bool bZip = false, bool bThrowException = false)
        {


            // An empty message is rejected before any socket work, so a caller that passes
            // CreateCommand's empty failure result gets this exception.
            if (string.IsNullOrEmpty(ch_V_Message)) { throw new ArgumentNullException("ch_V_Message", "Message must be filled to send it"); }

            // Messages starting with the XML declaration are flagged as XML in the SyncMessage and
            // get the sender check below.
            bool xmlExpected = ch_V_Message.StartsWith("<?xml");

            bool b_connected = true;
            // Poll waits up to 100000 microseconds (0.1 s) for the socket to become writable; a
            // null socket or a failed poll triggers a reconnect.
            if (this.SocketSendToServer == null ||  !this.SocketSendToServer.Poll(100000, SelectMode.SelectWrite) ) { b_connected = this.CreateConnectSocketToServer(); }

            if (b_connected)
            {
                Log.EcrireSyncClient("SEND : " + ch_V_Message, Log.NIVEAULOG.Information, this.MyGUID);
                if(xmlExpected)
                {
                    SynXML.SynXML xmlMessage = new SynXML.SynXML();
                    if (xmlMessage.xml_LoadMessages(ch_V_Message))
                    {
                        // The message list is '^'-separated, and only the first GUID's sender is
                        // checked. If SynRegister does not know that sender, nothing is sent and
                        // an empty string is returned. XML that fails to load skips the check and
                        // is still sent.
                        String guid = xmlMessage.xml_getMessages().Split('^')[0];
                        String sender = xmlMessage.xml_getSender(guid);
                        SynRegister.SynRegister reg = new SynRegister.SynRegister();
                        if (!reg.estEnregistre(sender, false)) return string.Empty;
                    }
                }
                return this.SendMessage(new SyncMessage(ch_V_Message, bZip, xmlExpected), bo_V_ForPing, bThrowException);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Demande au serveur de vider ses messages.
        /// </summary>
        public void ClearMessagesFromServer()
        {
            // Each request helper wraps a command name in a one-message XML document and sends it
            // through SendMessage(string), so it carries MyGUID as sender and must pass Send's
            // registration check; the void helpers discard the result.
            string message = CreateCommand("ClearMessages");
            this.SendMessage(message);
        }

        /// <summary>
        /// Demande au serveur le nombre de message stockés
        /// </summary>
        public string GetNbMessagesFromServer()
        {
            string message = CreateCommand("GetMessages");
            return this.SendMessage(message);
        }

        /// <summary>
        /// Get serveur client list
        /// </summary>
        public void GetClientListFromServer()
        {
            string message = CreateCommand("GetClientList");
            this.SendMessage(message);
        }

        /// <summary>
        /// Demande au serveur de vider ses messages et clients
        /// </summary>
        public void ClearAll()
        {
            string message = CreateCommand("ClearServer");
            this.SendMessage(message);
        }

        public void GetMontparnasseListFromServer() 
        {
            string message = CreateCommand("GetMontparnasseList");
            this.SendMessage(message);
        }

        /// <summary>
        /// Broadcast a UDP message to others Syncom Client if new messages 
        /// </summary>
        public void NewMessages()
        {
            string message = CreateCommand("BroadCastNewMessages");
            this.SendMessage(message);
        }

        /// <summary>
        /// Demande un log des messages au serveur
        /// </summary>
        public void AutoLogMessages()
        {
            string message = CreateCommand("AutoLogMessage");
            this.SendMessage(message);
        }

        /// <summary>
        /// Demande au serveur le contenu des messages stockés
        /// </summary>
        public string GetMessagesContentFromServer()
        {
            string message = CreateCommand("GetMessagesContent");
            return this.SendMessage(message);
        }

        /// <summary>
        /// Get all knows clients from server
        /// </summary>
        public void GetOtherClientsFromServer()
        {
            string message = CreateCommand("GetClients");
            this.SendMessage(message);
        }

        public void GetAllOtherClientsFromServer()
        {
            string message = CreateCommand("GetAllClients");
            this.SendMessage(message);
        }

        public void Dispose()
        {
            BravaTor.Log.EcrireSyncClient("Client stopped", Log.NIVEAULOG.Information, this.MyGUID);
            Client.IsListening = false;
            try
            {
                // The disconnect text has the form <CONST_DECONNECT_WORD>:<guid> and goes through
                // Send, which may reconnect to deliver it.
                this.Send(string.Format("{0}:{1}", Const.CONST_DECONNECT_WORD, this.MyGUID));
            }
            finally
            {
                // Cleanup sits in finally so the socket is closed and the thread stopped even when
                // the disconnect message fails. The listen loop stays blocked on moWaiterReceive
                // until a connection arrives, so clearing IsListening alone would not end it;
                // Abort and then Join wait for the thread to finish.
                if (this.SocketSendToServer != null) { this.SocketSendToServer.Close(); }
                if (this.ListeningThread != null)
                {
                    this.ListeningThread.Abort();
                    this.ListeningThread.Join();
                }
            }

            if (timer_Client_AutoLog != null)
            {
                this.timer_Client_AutoLog.Stop();
                this.timer_Client_AutoLog.Dispose();
            }
            if (timer_Server_Test != null)
            {
                this.timer_Server_Test.Stop();
                this.timer_Server_Test.Dispose();
            }
        }

        /// <summary>
        /// Requiert au serveur de lancer une synchro ClientsInfo
        /// </summary>
        public void ForceRefreshClientsFromServer()
        {
            string message = CreateCommand("ForceRefresh");
            this.SendMessage(message);
        }

        /// <summary>
        /// Deletes files in the work folder whose names match *syncClient* when their creation time
        /// is more than 14 whole days before today's midnight. Example: a file created 15 days ago
        /// at 10:00 is 14 days 14 hours old against midnight, so Days is 14 and the file is kept;
        /// one created 16 days ago at 10:00 gives 15 and is deleted.
        /// </summary>
        private void ClearOldLogs()
        {
            foreach (string sFile in System.IO.Directory.GetFiles(ClassConst.rep_travail, "*syncClient*"))
            {
                System.IO.FileInfo oInfo = new System.IO.FileInfo(sFile);
                DateTime oLastWriteTime = oInfo.CreationTime;
                DateTime oToday = DateTime.Now.Date;
                if (oToday.Subtract(oLastWriteTime).Days > 14)
                {
                    System.IO.File.Delete(sFile);
                }
            }
        }

        /// <summary>
        /// Créer la command xml attendue par syncom.
        /// </summary>
        /// <param name="sCommand">le message svt @command param. si "" set un param à xml command</param>
        /// <returns></returns>
        private string CreateCommand(string sCommand)
        {
            // An empty command name yields an empty string, which Send later rejects with
            // ArgumentNullException.
            if (string.IsNullOrEmpty(sCommand)) { return string.Empty; }
            try
            {
                // Builds a fresh one-message document: the reset clears any earlier content, then
                // one message is added with a new GUID, MyGUID as sender, the config's Identifiant
                // and the command name. Any failure is logged and returns an empty string.
                SynCom oClientCommunication = new SynCom();
                String v_sCurrentApp = o_SynConfig.Identifiant;

                oClientCommunication.xml_RAZMessage();
                oClientCommunication.xml_addMessage(oClientCommunication.GetGuid(), MyGUID, "0.1", v_sCurrentApp, "", sCommand, 1, false);
                return oClientCommunication.xml_getXML();
            }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("Client.CreateCommand() : Error during the creation of the command : " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
                return string.Empty;
            }
        }

        /// <summary>
        /// Creation d'un socket pour communiquer avec le serveur
        /// </summary>
        private bool CreateConnectSocketToServer()
        {
            // Reuses the existing socket object when there is one; only when the field is null
            // does it create a new TCP socket with 10 s send and receive timeouts.
            if (this.SocketSendToServer == null)
            {
                this.SocketSendToServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.SocketSendToServer.ReceiveTimeout = this.SocketSendToServer.SendTimeout = 10 * 1000;
            }

            // Connects to this machine's own address, as returned by SynCom.GetMonIp, at
            // ServerDefaultSocketPort and waits at most 10000 ms. Connected is read afterwards
            // because the wait can end by timeout while the attempt is still pending.
            this.SocketSendToServer.BeginConnect(new IPEndPoint(IPAddress.Parse(new SynCom().GetMonIp()), this.ServerDefaultSocketPort), null, null).AsyncWaitHandle.WaitOne(10 * 1000, true);

            // On failure, the socket is closed and the field nulled, so the next caller builds a
            // new socket instead of reusing this one.
            if (!this.SocketSendToServer.Connected)
            {
                this.SocketSendToServer.Close();
                this.SocketSendToServer = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Réception des messages serveur
        /// </summary>
        private void ListenServer()
        {
            
            // Binds to the same GetMonIp address the server is reached on, at the value
            // ListenDefaultSocketPort holds when the thread starts.
            TcpListener myList = new TcpListener(IPAddress.Parse(new SynCom().GetMonIp()), this.ListenDefaultSocketPort);
            
            // Exceptions other than AccessViolationException are logged and end the thread, so
            // listening stops; the finally stops the listener on every exit.
            try
            {
                myList.Start();

                // One accept is posted per pass. The reset before BeginAcceptSocket and the wait
                // after it mean the next accept is posted only once AcceptSocket signals, while
                // the accepted connection continues on its own callbacks.
                while (Client.IsListening)
                {
                    moWaiterReceive.Reset();
                    // Set the event to nonsignaled state.
                    myList.BeginAcceptSocket(new AsyncCallback(AcceptSocket), myList);
                    moWaiterReceive.WaitOne();
                }
                return;
            }
            catch (AccessViolationException ex) { throw ex; }
            catch (Exception ex)
            { Log.EcrireSyncClient("Client.ListenServer() : Exception during listening. " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID); }
            finally { if (myList != null) { myList.Stop(); } }
        }

        /// <summary>
        /// Reception d'un appel du serveur
        /// </summary>
        /// <param name="oResult"></param>
        private void AcceptSocket(IAsyncResult oResult)
        {
            // Signals first, so ListenServer posts the next accept before this connection's data
            // is handled and several callbacks can run at once.
            moWaiterReceive.Set();
            try
            {
                var listener = (TcpListener)oResult.AsyncState;
                var sock = listener.EndAcceptSocket(oResult);
                
                byte[] abBuffer = new byte[CONST_DEFAULT_BUFFER_SIZE];

                SocketState so = new SocketState();
                so.abBuffer = abBuffer;
                so.moWorkingSocket = sock;

                // Peek leaves the bytes queued in the socket: this receive only detects that data
                // has arrived, and ReceiveData then deserializes the full message from the stream
                // starting at its first byte. The buffer size limits only this peek, not the
                // message length.
                sock.BeginReceive(so.abBuffer, 0, CONST_DEFAULT_BUFFER_SIZE, SocketFlags.Peek, new AsyncCallback(ReceiveData), so);
                

            }
            catch (AccessViolationException ex) { throw ex; }
            catch (Exception ex)
            { Log.EcrireSyncClient("Client.AcceptSocket() : Exception during accept socket. " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID); }
        }

        /// <summary>
        /// Callback appelé par le serveur pour communiquer avec le client
        /// </summary>
        /// <param name="oResult"></param>
        private void ReceiveData(IAsyncResult oResult)
        {
            try
            {
                SocketState oReceivedState = (SocketState)oResult.AsyncState;
                Socket oSck = oReceivedState.moWorkingSocket;
                // Zero bytes means the server closed without sending anything; in that case the
                // socket is just closed.
                int i_NbBytesRead = oSck.EndReceive(oResult);
                if (i_NbBytesRead > 0) // il ya des données
                {
                    try
                    {
                        if (oReceivedState != null && oReceivedState.abBuffer != null && oReceivedState.abBuffer.Length > 0)
                        {
                            // Deserialize
                            SyncMessage receivedMessage = null;
                            // ownsSocket false keeps the socket open when the stream is disposed,
                            // because the reply is still written on it below.
                            using (var oStream = new NetworkStream(oSck, false))
                            {
                                BinaryFormatter oFormatter = new BinaryFormatter();
                                // The binder limits the types the BinaryFormatter may create; a
                                // rejected type throws SerializationException, which is caught
                                // below and answered with NOK.
                                oFormatter.Binder = new SyncMessageBinder();
                                receivedMessage = (SyncMessage)oFormatter.Deserialize(oStream);
                            }
                            if (receivedMessage != null)
                            {
                                Log.EcrireSyncClient("RECEIVED : " + receivedMessage.Message.ToString(), Log.NIVEAULOG.Information, this.MyGUID);
                                // High-priority messages bypass TreatResponse: they trigger
                                // SynCom's priority-read command and get an OK reply.
                                if (receivedMessage.HighPriority) //Priority
                                {
                                    SynCom.PostLireMessagesPrioCommand();
                                    this.moSocketHelper.SendMessage(new SynSync.Common.SyncMessage("OK", false, false), oSck);
                                }
                                else
                                {
                                    this.TreatResponse(receivedMessage.Message, oSck);
                                }
                            }
                            else
                            {
                                Log.EcrireSyncClient("Received new null message ! ", Log.NIVEAULOG.Avertissement, this.MyGUID);
                            }
                        }
                        else
                        {
                            this.moSocketHelper.SendMessage(new SynSync.Common.SyncMessage("OK", false, false), oReceivedState.moWorkingSocket);
                        }
                    }
                    catch 
                    {                       
                        // Any failure while deserializing or handling the message is answered with
                        // NOK; if that reply also throws, the outer catch logs it.
                        this.moSocketHelper.SendMessage(new SynSync.Common.SyncMessage("NOK", false, false), oReceivedState.moWorkingSocket);
                    }
                }
                // Each callback connection carries one message and is closed once it has been
                // answered.
                oSck.Close();
            }
            catch (AccessViolationException ex) { throw ex; }
            catch (Exception ex)
            { Log.EcrireSyncClient("Client.ReceiveData() : Exception during data reception. " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID); }
        }

        /// <summary>
        /// Limite les types acceptés lors de la désérialisation des messages reçus
        /// </summary>
        private sealed class SyncMessageBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type without throwing and accepts it when it comes from SyncMessage's
            /// own assembly. A core-library type is accepted only in namespace System or
            /// System.Collections.Generic, and never as a delegate or
            /// System.DelegateSerializationHolder, which the namespace test alone would let
            /// through. Example: System.String and List&lt;string&gt; pass,
            /// System.Collections.Hashtable is rejected by namespace, and an unresolvable name also
            /// throws.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type oType = Type.GetType(typeName + ", " + assemblyName, false);
                if (oType != null)
                {
                    if (oType.Assembly == typeof(SyncMessage).Assembly) { return oType; }
                    if (oType.Assembly == typeof(object).Assembly
                        && !typeof(Delegate).IsAssignableFrom(oType)
                        && oType.FullName != "System.DelegateSerializationHolder"
                        && (oType.Namespace == "System" || oType.Namespace == "System.Collections.Generic"))
                    {
                        return oType;
                    }
                }
                throw new SerializationException("Type not allowed : " + typeName);
            }
        }

        /// <summary>
        /// Traitement des données reçues par le server.
        /// Traité par l'objet LabelClient (appartient au formulaire de la barre d'infos).
        /// </summary>
        /// <param name="sReceivedPart">Chaîne des données reçues</param>
        /// <param name="oServerSocket">Socket serveur</param>
        /// <remarks></remarks>
        private void TreatResponse(string sReceivedPart, Socket oServerSocket)
        {
            // Each branch replies once, and does so before the slower processing, so the server is
            // not kept waiting on XMLProcess or event handlers; an empty message gets OK and
            // nothing else.
            if (string.IsNullOrEmpty(sReceivedPart)) { this.moSocketHelper.SendMessage(new SyncMessage("OK", false, false), oServerSocket); return; }

            try
            {
                // Branches are tested in order, so a message ending with CONST_END_OF_SEND is
                // handled here even if it also contains the chat or CLIENTINFOS marker.
                if (sReceivedPart.EndsWith(Const.CONST_END_OF_SEND)) /// ############ THATS ALL !
                {
                    this.moSocketHelper.SendMessage(new SyncMessage("OK", false, false), oServerSocket);

                    this.XMLProcess(sReceivedPart);

                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs(sReceivedPart)); }
                }
                // Si c'est un message chat on l'envoi à la webdev
                else if (sReceivedPart.Contains(SynSync.Server.Server.CONST_CHAT_MESSAGE))
                {
                    this.moSocketHelper.SendMessage(new SyncMessage("OK", false, false), oServerSocket);

                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs(sReceivedPart)); }
                }
                // Si c'est un message avec des infos client on l'envoi à la webdev
                else if (sReceivedPart.Contains("CLIENTINFOS:"))
                {
                    this.moSocketHelper.SendMessage(new SyncMessage("OK", false, false), oServerSocket);
                    // Takes the text between the first and second ':', e.g. "CLIENTINFOS:x" gives
                    // "x", and replaces cl_KnownClients with a new list rather than updating the
                    // old one.
                    string itemsList = sReceivedPart.Split(':')[1];
                    this.cl_KnownClients = ClientInfo.DeserializeToCollection(itemsList, false).ToList();

                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs(sReceivedPart)); }
                }
                else if (sReceivedPart.Contains(Const.CONST_DEFAULT_ASKALIVEMESSAGE)) /// ############ pour test compatibilité serveur ou demande de ping (verif si client vivant depuis le serveur)
                {
                    // Liveness checks from the server get the alive response and raise no event.
                    this.moSocketHelper.SendMessage(new SyncMessage(Const.CONST_DEFAULT_RESPONSEALIVEMESSAGE, false, false), oServerSocket);
                }
                else
                {
                    this.moSocketHelper.SendMessage(new SyncMessage("OK", false, false), oServerSocket);

                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs(sReceivedPart.ToString())); }
                }
            }
            catch (AccessViolationException) { throw;}
            catch (Exception ex)
            { Log.EcrireSyncClient("Client.Server_pl_TreatResponse() : Error treating data. Exception " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID); }
        }

        /// <summary>
        /// Traitement des messages reçus en XML = executer des commandes locales
        /// </summary>
        /// <param name="sMessageXMLRecu">Message xml reçu</param>
        private void XMLProcess(string sMessageXMLRecu)
        {
            try
            {
                // Only text that starts with the XML declaration is processed; anything else
                // returns silently.
                if (string.IsNullOrEmpty(sMessageXMLRecu) || !sMessageXMLRecu.StartsWith("<?xml")) { return; }

                SynCom cl_V_oXmlMessage = new SynCom();

                // récupère le message sous format XML
                cl_V_oXmlMessage.xml_RAZMessage();
                cl_V_oXmlMessage.xml_LoadMessage(sMessageXMLRecu);
                // Only the first message of the document is read; a missing GUID or command stops
                // processing.
                string i_V_GUIDMessage = cl_V_oXmlMessage.xml_getMessages().Split('^')[0];
                string ch_V_Sender = cl_V_oXmlMessage.xml_getSender(i_V_GUIDMessage);
                string ch_V_Command = cl_V_oXmlMessage.xml_getCommand(i_V_GUIDMessage);
                if (i_V_GUIDMessage == "" || ch_V_Command == "") { return; }


                // UpdateMessageStatus is handled internally; every other command goes to the
                // OnXmlWDCommand subscribers.
                if (ch_V_Command == "UpdateMessageStatus")
                {
                    UpdateMessageStatus(cl_V_oXmlMessage);
                }
                else
                {
                    XMLExecuteExternal(cl_V_oXmlMessage);
                }

            }
            catch (AccessViolationException) { throw;}
            catch (Exception ex)
            { Log.EcrireSyncClient("Client.XML_pl_Process() : Error during XML processing. Exception " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID); }
        }

        /// <summary>
        /// Reads the first item's value as the GUID of a tracked message and the second item's
        /// value as its status; fewer than two items throws IndexOutOfRangeException, which
        /// XMLProcess logs. Unknown GUIDs are added as undelivered. A message already marked
        /// delivered is left unchanged and raises no further event, so FOUND is raised at most once
        /// per GUID, while NOT FOUND can repeat.
        /// </summary>
        private void UpdateMessageStatus(SynCom cl_V_oXmlMessage)
        {
            string sGuid = cl_V_oXmlMessage.xml_getMessages().Split('^')[0];
            string[] oParameters = cl_V_oXmlMessage.xml_getItems(sGuid).Split('^');

            SyncMessage oMessage = this.cl_FoundStatusMessages.FirstOrDefault(m => m.GuidMessage == cl_V_oXmlMessage.xml_getValue(sGuid, oParameters[0]));
            if (oMessage == null)
            {
                oMessage = new SyncMessage();
                oMessage.GuidMessage = cl_V_oXmlMessage.xml_getValue(sGuid, oParameters[0]);
                oMessage.IsDelivered = false;
                this.cl_FoundStatusMessages.Add(oMessage);
            }

            // We only want to change the priority if it's not already delivered
            if (!oMessage.IsDelivered)
            {
                oMessage.IsDelivered = (cl_V_oXmlMessage.xml_getValue(sGuid, oParameters[1]) == Const.CONST_FOUND_RECEIVER);
                if (oMessage.IsDelivered)
                {
                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs("FOUND")); }
                }
                else
                {
                    // On declenche l'evenement
                    if (this.OnMessageReceived != null) { this.OnMessageReceived(this, new MessageReceivedEventArgs("NOT FOUND")); }
                }
            }
        }

        /// <summary>
        /// Execution du message XML avec la webdev
        /// </summary>
        /// <param name="cl_V_oXmlMessage">Message XML</param>
        private void XMLExecuteExternal(SynCom cl_V_oXmlMessage)
        {
            // Turns each item name into name$value and joins the results with '^': items A and B
            // with values 1 and 2 give "A$1^B$2". Empty entries from doubled '^' are dropped
            // before the lookup.
            string sGuid = cl_V_oXmlMessage.xml_getMessages().Split('^')[0];
            string sCommand = cl_V_oXmlMessage.xml_getCommand(sGuid);
            string[] oParameters = cl_V_oXmlMessage.xml_getItems(sGuid).Split(new string[] { '^'.ToString() }, StringSplitOptions.RemoveEmptyEntries);
            int namePos = 0;
            foreach (string ch_V_Name in oParameters)
            {
                oParameters[namePos] += "$" + cl_V_oXmlMessage.xml_getValue(sGuid, ch_V_Name);
                namePos += 1;
            }
            string sParams = String.Join('^'.ToString(), oParameters);

            try
            {
                // The handler's bool result is ignored; handler exceptions other than
                // AccessViolationException are logged.
                lock (XML_LockObject)
                {
                    if (this.OnXmlWDCommand != null) { this.OnXmlWDCommand(sCommand, sParams); }
                }
            }
            catch (AccessViolationException ex) { throw ex; }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("Cannot use CPG_InterfaceNet_Publique.TRAITEMENT_pg_Executer(" + sCommand + "," + sParams + ")  ! Exception : " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
            }
        }

        /// <summary>
        /// WriteAllText overwrites the file, so it holds only the latest timestamp; each client
        /// GUID gets its own file in the work folder.
        /// </summary>
        private void ActivityAutoLog(object sender, EventArgs e)
        {
            try
            {
                string sLog = DateTime.Now.ToString() + System.Environment.NewLine;
                System.IO.File.WriteAllText(BravaTor.ClassConst.rep_travail + @"SyncClientActivity-" + this.MyGUID + ".txt", sLog);
            }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("Client.Activity_pl_AutoLog() : Cannot log activity into file ! Exception : " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
            }
        }

        private void TestActivity(object sender, EventArgs e)
        {
            try
            {
                // The timer is disabled during the check because Connect can block for up to 10 s
                // on the connect alone, and AutoReset would otherwise start overlapping checks;
                // the finally re-enables it on every exit.
                this.timer_Server_Test.Enabled = false;
                // An empty result without an exception means no PONG came back, so the local
                // SynSync server is started through SynCom and, after a 1 s pause, the connection
                // is tried again without throwing.
                if (string.IsNullOrEmpty(this.Connect(true)))
                {
                    // not connected and no exception => démarre Syncom Server
                    new SynCom().SynSyncServer_Start();
                    System.Threading.Thread.Sleep(1000);
                    this.Connect();
                }
            }
            catch (Exception ex)
            {
                Log.EcrireSyncClient("Client.Server_pl_TestActivity() : Cannot test server activity ! Exception : " + ex.ToString(), Log.NIVEAULOG.Erreur, this.MyGUID);
                // Dropping the socket forces the next Send or Connect to build a fresh connection.
                this.SocketSendToServer = null;
            }
            finally
            {
                this.timer_Server_Test.Enabled = true;
            }
        }
    }
}
