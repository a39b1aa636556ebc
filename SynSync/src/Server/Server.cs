/*
 * Routes SyncMessage traffic over TCP between local client applications and remote Montparnasse
 * peers. A listening thread accepts connections, and each connection reads buffers in a loop; each
 * buffer is deserialized on its own thread and handed to TreatReceivedData. That method dispatches
 * on the message prefix: alive pings register clients or peers, chat lines are relayed,
 * client-info lists update a peer's related clients, OFF marks a client dead, and every other
 * message is stored and routed by TreatMessageAsXML. Routing fills the shared
 * ListGUIDLocalApplicationsToBroadCast, which SendMessageToLocalApplications then reads, or falls
 * back to one peer or a broadcast to all peers, with status messages sent back to the initial
 * sender. StartServer must run before traffic arrives, since it selects the database, creates the
 * timers and loads pending high-priority messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Timers;
using SynSync.Common;
using SynSync.Database;
using BravaTor;
using System.IO;
using System.Text;
using System.Collections;
using Timer = System.Timers.Timer;


namespace SynSync.Server
{
    public class Server
    {
        /// <summary>
        /// Prefix that sends a message to HandleChatMessage and lets it pass IsIncomingDataAllowed;
        /// HandleChatMessage strips the literal "CHAT:" again before reading the sender&gt;receiver
        /// pair.
        /// </summary>
        internal static readonly string CONST_CHAT_MESSAGE = "CHAT:";

        /// <summary>
        /// LogActivity_Elapsed overwrites this file on every tick, so it only ever holds the time
        /// of the latest tick.
        /// </summary>
        private static readonly string CONST_DEFAULT_PATH_FOR_LOGS = Path.Combine(ClassConst.rep_travail, "SyncServerActivity.log");
        /// <summary>
        /// LogTimeStat appends one timing line here per processed message, and only while StatsMode
        /// is on.
        /// </summary>
        private static readonly string CONST_DEFAULT_PATH_FOR_STATS = Path.Combine(ClassConst.rep_travail, "SyncServerStats.log");


        /// <summary>
        /// Used when DefaultSocketPort is unset, and also as the port of every Montparnasse created
        /// in LoadListOfMontparnasse and ManageMontparnassePing, whatever port the listener uses.
        /// </summary>
        public const int CONST_DEFAUT_SOCKET_PORT = 5959;
        /// <summary>
        /// Backlog passed to Socket.Listen: how many pending connections the OS queues before
        /// BeginAccept picks them up.
        /// </summary>
        public const int CONST_DEFAULT_SOCKET_QUEUE_LENGTH = 100;

        public const int CONST_DEFAULT_MINUTE_CLEANUP_SENT_MESSAGES = 5;


        public const int CONST_DEFAULT_MINUTE_REFRESH_SOCKET_TIME = 5;

        /// <summary>
        /// Fallback for DefaultIntervalToLogActivity, in seconds; StartServer multiplies by 1000
        /// for the timer.
        /// </summary>
        public const int CONST_DEFAULT_SECONDS_TO_LOG_ACTIVITY = 30;

        /// <summary>
        /// Interval of ClearOldMessagesTimer in minutes (times 60000 gives 1,800,000 ms); the age
        /// cutoffs inside the cleanup are a separate literal 30 minutes.
        /// </summary>
        public const int CONST_DEFAULT_MINUTE_TO_CLEAN_OLD_MESSAGES = 30;

        public const int CONST_DEFAULT_COMMUNICATION_TIMEOUT_IN_SECONDS = 30;

        /// <summary>
        /// Prefix of command replies built in DoTreatmentAccordingToMessage, e.g.
        /// "ANSWER_GetMessages_3" when three messages are stored.
        /// </summary>
        public const string CONST_COMMAND_ANSWER = "ANSWER_";

        /// <summary>
        /// Prefix of serialized client lists, both received from peers (UpdateClientInfo strips it)
        /// and sent to clients (GetClients, GetAllClients).
        /// </summary>
        public const string CONST_CLIENTINFOS_RESPONSETAG = "CLIENTINFOS:";


        /// <summary>
        /// Item names written by CreateStatusMessage: the first carries the original message GUID,
        /// the second its delivery status.
        /// </summary>
        public const string CONST_MESSAGE_STATUS_GUIDITEM = "MessageStatusGUID";
        public const string CONST_MESSAGE_STATUS_STATUSITEM = "MessageStatus";
        //STATIC
        public static object LockObject = new object();
        /// <summary>
        /// Reentrancy flag for UpdateAllClients; it is tested and set under LockObject so only one
        /// client-list push runs at a time.
        /// </summary>
        public static bool UpdateInProcess = false;
        /// <summary>
        /// Toggled by the AutoLogMessage command; while true, TreatReceivedData appends each
        /// received message text to a file. Being static, it is shared by every Server instance.
        /// </summary>
        private static bool mbAutoLogMessage = false;

        //FOR THREADING
        private Thread moThreadListening;
        /// <summary>
        /// Static loop condition for Listen; StartServer sets it before starting the thread and
        /// StopServer clears it.
        /// </summary>
        private static bool mbServerInFunction;
        private bool mbDebugMode;
        private int _DefaultSocketPort;
        private int _DefaultIntervalToLogActivity;
        /// <summary>
        /// Gates the accept loop: Listen resets it, posts one BeginAccept, then waits until
        /// SocketAsynAccept sets it, so exactly one accept is outstanding at a time.
        /// </summary>
        private ManualResetEvent moWaiterEvent;
        /// <summary>
        /// Guards ReceivedMessages and ReceivedHighPriorityMessages against the many threads that
        /// add, filter and count them.
        /// </summary>
        private object moReceivedMessagesLock = new object();
        private ManualResetEvent moWaiterReceive;
        private Timer SocketRefreshTimer;
        private Timer LogActivity;
        private Timer ClearOldMessagesTimer;
        private static int _DefaultCommunicationTimeoutInSeconds;




        //CURRENT SERVER INFORMATIONS
        public bool StatsMode { get; set; }
        /// <summary>
        /// Local IP reported by SynCom; GetMontparnasseGUIDFromIP returns empty for this address
        /// instead of querying itself over HTTP.
        /// </summary>
        private string msMonIp;
        /// <summary>
        /// Unique ID of the server
        /// </summary>
        public static string ServerUniqueID { get; private set; }

        /// <summary>
        /// Known peers, merged from the database by LoadListOfMontparnasse and extended by
        /// ManageMontparnassePing; entries are keyed by MontparnasseGUID.
        /// </summary>
        private List<MontparnasseInfo> ListMontparnasses { get; set; }
        /// <summary>
        /// Working set of GUID fragments that decides which local clients receive a message.
        /// TreatMessageAsXML or SendMessageToAllLocalApplications fill it just before
        /// SendMessageToLocalApplications reads it. Matching is by substring, so an entry "X"
        /// selects every client whose ClientGUID contains "X".
        /// </summary>
        private List<string> ListGUIDLocalApplicationsToBroadCast { get; set; }
        public List<ClientInfo> ListLocalClients { get; set; }
        /// <summary>
        /// Zero means unset. The setter stores 0 for any non-positive value, and the getter then
        /// returns 5959; for example, setting -1 stores 0 and reads back 5959.
        /// </summary>
        public int DefaultSocketPort
        {
            get
            {
                if (_DefaultSocketPort == 0)
                    return CONST_DEFAUT_SOCKET_PORT;

                return _DefaultSocketPort;
            }
            set
            {
                if (value > 0)
                    _DefaultSocketPort = value;
                else
                    _DefaultSocketPort = 0;
            }
        }

        /// <summary>
        /// Seconds between activity-log ticks. Non-positive values are replaced by 30 in the
        /// setter, and an untouched field also reads as 30.
        /// </summary>
        public int DefaultIntervalToLogActivity
        {
            get
            {
                if (_DefaultIntervalToLogActivity == 0)
                    return CONST_DEFAULT_SECONDS_TO_LOG_ACTIVITY;

                return _DefaultIntervalToLogActivity;
            }
            set
            {
                if (value > 0)
                    _DefaultIntervalToLogActivity = value;
                else
                    _DefaultIntervalToLogActivity = CONST_DEFAULT_SECONDS_TO_LOG_ACTIVITY;
            }
        }

        public int SocketRefreshDelay { get; set; }

        /// <summary>
        /// Static timeout in seconds with the same fallback rule: zero or a non-positive assignment
        /// yields 30.
        /// </summary>
        public static int DefaultCommunicationTimeoutInSeconds
        {
            get
            {
                if (_DefaultCommunicationTimeoutInSeconds == 0)
                    return CONST_DEFAULT_COMMUNICATION_TIMEOUT_IN_SECONDS;

                return _DefaultCommunicationTimeoutInSeconds;
            }
            set
            {
                if (value > 0)
                    _DefaultCommunicationTimeoutInSeconds = value;
                else
                    _DefaultCommunicationTimeoutInSeconds = CONST_DEFAULT_COMMUNICATION_TIMEOUT_IN_SECONDS;
            }
        }
        private SocketHelper moSocketHelper { get; set; }
        /// <summary>
        /// Ordinary messages received, kept so IsIncomingDataAllowed can reject repeats by
        /// GuidMessage and so the cleanup timer can report undelivered ones; StartServer replaces
        /// the list.
        /// </summary>
        private List<SyncMessage> ReceivedMessages { get; set; }

        /// <summary>
        /// Created only in StartServer, loaded from DataServer and extended on receipt;
        /// ManageMontparnassePing replays matching entries to a peer seen for the first time.
        /// </summary>
        private List<SyncMessage> ReceivedHighPriorityMessages { get; set; }

        /// <summary>
        /// Raw chat strings already handled, so a copy of the same chat arriving again through
        /// another peer is dropped; the cleanup timer empties it.
        /// </summary>
        private List<string> ReceivedChat { get; set; }
        /// <summary>
        /// Built by plain string concatenation, so ClassConst.rep_travail must already end with a
        /// path separator for the file to land inside that folder.
        /// </summary>
        private BravaTor.IniFile moConfigIni { get; set; }

        public Socket ServerSocket { get; set; }
        /// <summary>
        /// Read by StartServer to pick the database backend, so it has to be set before StartServer
        /// is called.
        /// </summary>
        public SQLMode SQLMode { get; set; }

        private syncom.SynCom moSyncom;

        /// <summary>
        /// Constructor of the server. Provided identifier will be used to identify the server instance and will beused in Montparnasse
        /// </summary>
        /// <param name="sServerUniqueID">Identifier of the instance</param>
        public Server(string sServerUniqueID, bool bDebugMode = false)
        {
            // Null or empty identifiers are rejected because ServerUniqueID is the address that
            // TreatMessageAsXML compares against to decide that a message is for this server.
            if (String.IsNullOrEmpty(sServerUniqueID))
                throw new ArgumentNullException("sServerUniqueID", "SyncServer.ctor() : Server unique ID must be filled at construction");

            mbDebugMode = bDebugMode;
            ListMontparnasses = new List<MontparnasseInfo>();
            ServerUniqueID = sServerUniqueID;
            moWaiterEvent = new ManualResetEvent(false);
            moWaiterReceive = new ManualResetEvent(false);
            ListLocalClients = new List<ClientInfo>();
            ListGUIDLocalApplicationsToBroadCast = new List<string>();
            moSocketHelper = new SocketHelper();
            ReceivedMessages = new List<SyncMessage>();
            ReceivedChat = new List<string>();

            //CREATE CONFIG INI
            moConfigIni = new BravaTor.IniFile(ClassConst.rep_travail + "config.ini");

            moSyncom = new syncom.SynCom();
            // Resolved once here and compared against remote addresses in
            // GetMontparnasseGUIDFromIP.
            msMonIp = moSyncom.GetMonIp();

            // Old log files are pruned once per construction, not periodically.
            ClearOldLogs();
        }

        /// <summary>
        /// Chains to the main constructor, then overrides the port. Listen reads DefaultSocketPort
        /// only when it starts, so a port set after StartServer has no effect on the running
        /// socket.
        /// </summary>
        public Server(string sServerUniqueID, bool bDebugMode, int iSocketDefaultSocketPort)
            : this(sServerUniqueID, bDebugMode)
        {
            // A non-positive port is stored as 0, which the getter turns back into 5959.
            DefaultSocketPort = iSocketDefaultSocketPort;
        }

        /// <summary>
        /// Starting the server will create a thread (lauching SINGLE TASK) with a loop listening socket.
        /// At each connection attempt, a new socket is created to create async communication in order to avoid blocking
        /// </summary>
        public void StartServer()
        {
            if (mbDebugMode)
                Log.EcrireSyncServ("Serveur start its activity");

            // SQLServer and SQLServerTest map to their own backends; any other mode falls through
            // to ACCESS.
            if (SQLMode == SQLMode.SQLServer)
                ElsaNor.ClassSQL.SetChoixBdd(ElsaNor.ClassSQL.ChoixBDD.SQLEEM);
            else if (SQLMode == SQLMode.SQLServerTest)
                ElsaNor.ClassSQL.SetChoixBdd(ElsaNor.ClassSQL.ChoixBDD.SQLTEST);
            else
                ElsaNor.ClassSQL.SetChoixBdd(ElsaNor.ClassSQL.ChoixBDD.ACCESS);

            Log.DebugMode = mbDebugMode;

            if (mbDebugMode)
                Log.EcrireSyncServ("Server sql mode setted to " + SQLMode.ToString());


            /* THREAD CREATION */
            LoadListOfMontparnasse();

            // Replaces any list from the constructor, discarding messages received before a
            // restart.
            ReceivedMessages = new List<SyncMessage>();

            // The flag must be true before the thread starts, otherwise Listen would skip its loop
            // and close the socket at once.
            mbServerInFunction = true;
            moThreadListening = new Thread(Listen);
            moThreadListening.Start();

            // Interval in ms; with the default 30 seconds this is 30000.
            LogActivity = new Timer(DefaultIntervalToLogActivity * 1000);
            LogActivity.Elapsed += LogActivity_Elapsed;
            LogActivity.AutoReset = true;

            LogActivity.Start();

            // Fires every 30 minutes: 30 × 60000 = 1,800,000 ms.
            ClearOldMessagesTimer = new Timer(CONST_DEFAULT_MINUTE_TO_CLEAN_OLD_MESSAGES * 60000);
            ClearOldMessagesTimer.Elapsed += ClearOldMessagesTimer_Elapsed;
            ClearOldMessagesTimer.AutoReset = true;

            ClearOldMessagesTimer.Start();

            //CLEARING PENDING HIGH PRIORITY MESSAGE
            ReceivedHighPriorityMessages = new List<SyncMessage>();
            // A fresh list replaces earlier contents, then pending high-priority messages from
            // DataServer are added so newly pinging peers can receive them.
            ReceivedHighPriorityMessages.AddRange(DataServer.GetHighPriorityMessages());
        }

        /// <summary>
        /// Calling this method will stop the serveur :
        ///  - Socket will be closed
        ///  - Thread stop its activity
        /// </summary>
        public void StopServer()
        {
            if (mbDebugMode)
                Log.EcrireSyncServ("Serveur stop its activity");

            // Clearing the flag alone does not wake Listen, which is blocked in WaitOne until an
            // accept callback fires.
            mbServerInFunction = false;

            // The timers are only stopped and disposed when currently enabled.
            if (LogActivity.Enabled)
            {
                LogActivity.Stop();
                LogActivity.Elapsed -= LogActivity_Elapsed;
                LogActivity.Dispose();
            }

            if (SocketRefreshTimer.Enabled)
            {
                SocketRefreshTimer.Stop();
                SocketRefreshTimer.Elapsed -= ClearOldMessagesTimer_Elapsed;
                SocketRefreshTimer.Dispose();
            }

            // Closing the socket completes the pending BeginAccept; SocketAsynAccept sets
            // moWaiterEvent before EndAccept throws, which lets the Listen loop see the cleared
            // flag.
            if (ServerSocket != null)
                ServerSocket.Close();

            if (moThreadListening != null)
            {
                // Abort ends the listening thread even if it is still blocked; Join then waits
                // until it has fully exited before StopServer returns.
                moThreadListening.Abort();
                moThreadListening.Join();
            }
        }

        /// <summary>
        /// Result of processing messages arrived on server
        /// Should always be send to local applications
        /// Use this to propagate messages send to server (like T, etc ..)
        /// </summary>
        /// <param name="sMessage"></param>
        public event NewMessages OnNewMessages;

        /// <summary>
        /// Specific method to multicast a message to all local applications
        /// </summary>
        /// <param name="sMessage"></param>
        public bool SendMessageToAllLocalApplications(string sMessage)
        {
            // Starts true and is ANDed with each send result, so it returns true when there are no
            // alive clients at all and false as soon as any send fails.
            bool bAllMessageSent = true;

            // Lazy query: it is evaluated once to fill the GUID list and again by the foreach, so
            // each pass sees the current IsAlive values.
            IEnumerable<ClientInfo> oLocalClients = ListLocalClients.Where(m => m.IsAlive);

            // The shared GUID list must be filled before the sends, because
            // SendMessageToLocalApplications selects its recipients from it.
            this.ListGUIDLocalApplicationsToBroadCast.Clear();
            this.ListGUIDLocalApplicationsToBroadCast.AddRange(oLocalClients.Select(m => m.ClientGUID));

            foreach (ClientInfo oClient in oLocalClients)
                bAllMessageSent &= this.SendMessageToLocalApplications(new SyncMessage(sMessage, Server.ServerUniqueID, oClient.ClientGUID), 0);

            return bAllMessageSent;
        }


        /// <summary>
        /// Runs on a timer thread every 30 minutes and prunes, in turn, stored messages, the chat
        /// history and stale local clients.
        /// </summary>
        internal void ClearOldMessagesTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            //REMOVE ALL RECEIVED MESSAGES AFTER 30 MINUTES
            //REMOVE ALL UNREACHABLE MESSAGES AFTER 30 MINUTES
            //REMOVE ALL NON ANSWERED CHATS AFTER 30 MINUTES

            if (ReceivedMessages != null && ReceivedMessages.Count > 0)
            {
                List<SyncMessage> unreachbleMessages;
                lock (moReceivedMessagesLock)
                {
                    ReceivedMessages = ReceivedMessages.Where(m => m.SendTime > DateTime.Now.AddMinutes(-30) || m.IsDelivered == false).ToList();

                    // Undelivered messages older than 30 minutes. Both selections run under the
                    // lock so no receive thread adds to the list in between.
                    unreachbleMessages = ReceivedMessages.Where(m => m.SendTime <= DateTime.Now.AddMinutes(-30) && m.IsDelivered == false).ToList();
                }

                if (unreachbleMessages != null && unreachbleMessages.Count() > 0)
                {
                    foreach (SyncMessage oMess in unreachbleMessages)
                    {
                        // IsDelivered is still false here, so the status message carries the
                        // not-found status and is routed back to the message's InitialSender.
                        this.TreatMessageAsXML(this.CreateStatusMessage(oMess));

                        lock (moReceivedMessagesLock)
                            ReceivedMessages.Remove(oMess);
                    }
                }
            }

            // Clearing the chat history means duplicate chats are only suppressed within one
            // cleanup interval.
            if (ReceivedChat != null && ReceivedChat.Count > 0)
                ReceivedChat.Clear();

            // Dead clients and clients not seen for 30 minutes are dropped. A client marked dead
            // by DisconnectClient therefore disappears at the next tick.
            if (ListLocalClients != null && ListLocalClients.Count > 0)
                ListLocalClients = ListLocalClients.Where(m => m.IsAlive && m.LastSeenUp > DateTime.Now.AddMinutes(-30)).ToList();
        }

        internal void LogActivity_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                // Writes only the current time and replaces the previous content.
                File.WriteAllText(CONST_DEFAULT_PATH_FOR_LOGS, DateTime.Now.ToString());
            }
            catch (Exception oExcp)
            {
                // Failures are logged and the timer keeps running.
                Log.EcrireSyncServ("Server.LogActivity() : Cannot log activity into file ! Exception : " + oExcp.ToString(), Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Runs every five minutes from SocketRefreshTimer and is also called directly with null
        /// arguments (OFF message, new client ping, ForceRefresh); it ignores both arguments.
        /// </summary>
        internal void SocketTimerCallback(Object sender, ElapsedEventArgs args)
        {
            for (int i = 0; i < ListMontparnasses.Count; i++)
            {
                // The count is re-checked inside the loop because other threads can add peers
                // (ManageMontparnassePing) or clear the list (ClearServer) while it runs.
                if (i >= ListMontparnasses.Count)
                    break;

                MontparnasseInfo oMontparnasse = ListMontparnasses[i];
                if (oMontparnasse != null)
                {
                    // Alive peers are re-tested and dead ones get a reconnection attempt;
                    // afterwards every alive local client gets a fresh client list.
                    if (oMontparnasse.IsAlive)
                        oMontparnasse.TestMontparnasse();
                    else
                        oMontparnasse.TryConnect();
                }
            }

            UpdateAllClients();
        }

        /// <summary>
        /// Sends one message to every local client selected by
        /// ListGUIDLocalApplicationsToBroadCast. iPortToExcept = 0 disables exclusion; any other
        /// value skips the client on that port, normally the one that sent the message. Returns
        /// false when there are no targets or a send fails.
        /// </summary>
        private bool SendMessageToLocalApplications(SyncMessage oClearMessage, int iPortToExcept = 0)
        {
            if (oClearMessage == null)
                throw new ArgumentNullException("oClearMessage", "Sever.BroadCastMessageToLocalApplications() : Message cannot be null");

            // With no GUIDs or no clients there is nobody to deliver to, and false tells the
            // caller nothing was sent.
            if (ListGUIDLocalApplicationsToBroadCast == null || ListGUIDLocalApplicationsToBroadCast.Count == 0)
                return false;

            if (ListLocalClients == null || ListLocalClients.Count == 0)
                return false;


            bool bTryToSendAll = false;
            try
            {
                // Distinct relies on ClientInfo's equality. A client is selected when its
                // ClientGUID contains any listed fragment, so the list may hold GUID prefixes.
                List<ClientInfo> oSentTo = ListLocalClients.
                        Distinct().
                        Where(m => iPortToExcept != 0 ? m.CommunicationPort != iPortToExcept : true).
                        Where(m => ListGUIDLocalApplicationsToBroadCast.Any(s => m.ClientGUID.Contains(s))).ToList();
                if (oSentTo != null && oSentTo.Count > 0)
                {
                    bool bIsCorrectlySend = true;
                    // "&=" evaluates the right-hand side every time, so a failed send does not
                    // stop delivery to the remaining clients.
                    oSentTo.ForEach(oClient => bIsCorrectlySend &= oClient.SendMessage(oClearMessage));

                    bTryToSendAll = bIsCorrectlySend;
                    if (bIsCorrectlySend)
                    {
                        // Messages that already contain the found-receiver marker are themselves
                        // status reports; skipping them stops status messages from generating
                        // further status messages.
                        if (!oClearMessage.Message.Contains(Const.CONST_FOUND_RECEIVER))
                        {
                            // IsDelivered must be set before CreateStatusMessage, which reads it
                            // to choose the found status.
                            oClearMessage.IsDelivered = true;

                            SyncMessage oMessStatus = CreateStatusMessage(oClearMessage);

                            // The status message is addressed to the original InitialSender and
                            // routed like any other message.
                            this.TreatMessageAsXML(oMessStatus);
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                // Any exception during selection or sending turns the result into false and is
                // logged.
                bTryToSendAll = false;
                Log.EcrireSyncServ("Server.BroadCastMessageToLocalApplications : Error during broadcast." + Exc.ToString(), Log.NIVEAULOG.ERROR);
            }

            return bTryToSendAll;
        }

        private void ClearOldLogs()
        {
            // Takes every file in the working folder whose name contains "syncServer", which
            // covers the two server log paths.
            var logs = Directory.GetFiles(ClassConst.rep_travail, "*syncServer*");
            foreach (var log in logs)
            {
                //DELETE IT AFTER 2 WEEKS
                var info = new FileInfo(log);

                var creationDate = info.CreationTime;
                // Subtracts the creation time from today's midnight. A file created on the 1st at
                // 10:00 gives 14 days 14 h on the 16th (kept) and 15 days on the 17th, so it is
                // deleted from then on.
                var sub = DateTime.Now.Date.Subtract(creationDate);
                if (sub.Days > 14)
                {
                    File.Delete(log);
                }
            }
        }
        /// <summary>
        /// Merges database peers into ListMontparnasses without touching existing entries, then
        /// makes sure the refresh timer exists. It is called at start and after every real message
        /// via CheckIfMontparnasseInDB.
        /// </summary>
        private void LoadListOfMontparnasse(bool bAutoConnect = true)
        {
            if (ListMontparnasses == null)
                ListMontparnasses = new List<MontparnasseInfo>();

            // LockObject keeps concurrent reloads from adding the same GUID twice.
            lock (LockObject)
            {
                List<Object[]> ListMontparnasseReceived = DataServer.GetListOfMontparnasses();
                if (ListMontparnasseReceived != null)
                {
                    ListMontparnasseReceived.ForEach(delegate(Object[] oMontparnasse)
                        {


                            // Row column 0 holds the GUID and column 1 the IP; rows whose GUID is
                            // already known are skipped, so a changed IP in the database is not
                            // picked up here.
                            if (!ListMontparnasses.Any(m => m.MontparnasseGUID == oMontparnasse[0].ToString()))
                            {
                                MontparnasseInfo oMont = new MontparnasseInfo(oMontparnasse[0].ToString(), oMontparnasse[1].ToString(), CONST_DEFAUT_SOCKET_PORT, false);
                                ListMontparnasses.Add(oMont);

                                // Connection attempts run on their own threads so the lock is not
                                // held while connecting.
                                if (bAutoConnect && oMont.IsConnected)
                                {
                                    (new Thread(delegate()
                                    {
                                        oMont.TryConnect();
                                    })).Start();
                                }
                            }
                        });
                }
            }

            // Created only once; later reloads reuse the running timer.
            if (SocketRefreshTimer == null)
            {
                // 5 × 60 × 1000 = 300000 ms, matching the five-minute refresh cadence.
                SocketRefreshTimer = new Timer(5 * 60 * 1000);
                SocketRefreshTimer.Elapsed += SocketTimerCallback;
                SocketRefreshTimer.AutoReset = true;
                SocketRefreshTimer.Start();
            }
        }


        /// <summary>
        /// Runs on moThreadListening, binds on all IPv4 interfaces and loops posting one
        /// asynchronous accept at a time until mbServerInFunction is cleared.
        /// </summary>
        private void Listen()
        {
            try
            {
                IPEndPoint oIpep = new IPEndPoint(IPAddress.Any, DefaultSocketPort);

                ServerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                ServerSocket.Bind(oIpep);

                ServerSocket.Listen(CONST_DEFAULT_SOCKET_QUEUE_LENGTH);

                Log.EcrireSyncServ("Serveur start listening");

                while (mbServerInFunction)
                {
                    // Reset before posting so a Set left over from the previous callback cannot
                    // let the loop post a second accept immediately.
                    moWaiterEvent.Reset();

                    ServerSocket.BeginAccept(new AsyncCallback(SocketAsynAccept), ServerSocket);

                    moWaiterEvent.WaitOne();
                }

                // Reached only after the flag is cleared and the pending accept has completed.
                ServerSocket.Shutdown(SocketShutdown.Receive);
                ServerSocket.Close();

            }
            catch (Exception exc)
            {
                // Bind or listen failures, such as a port already in use, end the thread after
                // logging, with no retry.
                Log.EcrireSyncServ(String.Format("SyncServer.Listen : {0}", exc.ToString()), Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Completes one accept and starts the receive loop on the new connection.
        /// </summary>
        private void SocketAsynAccept(IAsyncResult oAsyncRes)
        {
            // Signalled first so the listener posts its next accept even if EndAccept below
            // throws.
            moWaiterEvent.Set();

            try
            {
                //GET SOCKET
                Socket moSocketResponse = (Socket)oAsyncRes.AsyncState;

                //END ASYN ACCEPT
                Socket moSockethandler = moSocketResponse.EndAccept(oAsyncRes);

                //CREATE A STATE OBJECT TO HANDLE COMMUNICATION
                SocketState oReceiveState = new SocketState();
                oReceiveState.moWorkingSocket = moSockethandler;

                //LAUNCH ASYNC RECEIVE
                moSockethandler.BeginReceive(oReceiveState.abBuffer, 0, (2 << 16), 0, new AsyncCallback(SocketAsynReceive), oReceiveState);
            }
            catch (Exception Exc)
            {
                Log.EcrireSyncServ(String.Format("SyncServer.SocketAsynAccept : {0}", Exc.ToString()), Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Handles one completed read: a positive byte count spawns a deserialization thread and
        /// re-arms the read; zero means the peer closed, so the connection is torn down.
        /// </summary>
        private void SocketAsynReceive(IAsyncResult oAsyncRes)
        {
            Socket moSockethandler = null;

            try
            {
                //GET SOCKET
                SocketState oCurrentState = (SocketState)oAsyncRes.AsyncState;
                moSockethandler = oCurrentState.moWorkingSocket;

                //EndReceive m'indique le nombre de donnée recupé. Si il est == à 0 alors il n'y a rien à lire. SI il est > 0 alors c'est que j'ia reçu quelquechose
                if (moSockethandler.EndReceive(oAsyncRes) > 0)
                {
                    (new Thread(delegate()
                    {
                        SyncMessage oClearMessage = null;

                        using (var stream = new System.IO.MemoryStream(oCurrentState.abBuffer))
                        {
                            BinaryFormatter formatter = new BinaryFormatter();
                            // Type resolution during deserialization goes through
                            // SocketHelper.SyncMessageBinder.
                            formatter.Binder = new SocketHelper.SyncMessageBinder();
                            // The "as" cast yields null for any other type, and such data is
                            // ignored.
                            oClearMessage = formatter.Deserialize(stream) as SyncMessage;
                        }

                        if (oClearMessage != null)
                            this.TreatReceivedData(oClearMessage, moSockethandler);

                    })).Start();

                    //LAUNCH A NEW LISTEN TO THIS SOCKET
                    SocketState oReceiveState = new SocketState();
                    oReceiveState.moWorkingSocket = moSockethandler;
                    moSockethandler.BeginReceive(oReceiveState.abBuffer, 0, (2 << 16), 0, new AsyncCallback(SocketAsynReceive), oReceiveState);
                }
                else
                {
                    //REMOVE EXISTING SOCKET FOR THIS MONTPARNASSE

                    string sMontpGUID = GetMontparnasseGUIDFromIP(moSockethandler.RemoteEndPoint as IPEndPoint);

                    MontparnasseInfo oMont = ListMontparnasses.FirstOrDefault(m => m.MontparnasseGUID == sMontpGUID && m.MontparnasseSocket != null);
                    if (oMont != null)
                    {
                        // Nulling MontparnasseSocket makes SendToMontparnasseInfo create a new
                        // connection on the next send.
                        oMont.MontparnasseSocket.Close();
                        oMont.MontparnasseSocket = null;
                    }
                    moSockethandler.Close();
                }
            }
            catch
            {
                // Any failure closes this connection, which also ends its receive loop.
                if (moSockethandler != null)
                    moSockethandler.Close();
            }
        }

        /// <summary>
        /// Asks the remote host's HTTP service on port 5555 for "/SERVEUR" and returns the text
        /// between the first and second colon: "A:B" gives "B", and "A:B:C" also gives "B".
        /// </summary>
        private string GetMontparnasseGUIDFromIP(IPEndPoint oIPEndPoint)
        {
            if (oIPEndPoint == null)
                return String.Empty;

            string sRemoteIP = oIPEndPoint.Address.ToString();
            // The server's own address is never queried.
            if (sRemoteIP == msMonIp)
                return String.Empty;

            String sMonpGUID = string.Empty;
            try
            {
                sMonpGUID = moSyncom.httprequete(String.Format("http://{0}:5555/SERVEUR", sRemoteIP));

                // A reply without a colon makes index 1 throw, which the catch turns into an empty
                // GUID.
                if (!String.IsNullOrEmpty(sMonpGUID))
                    sMonpGUID = sMonpGUID.Split(':')[1];
            }
            catch
            {
                Log.EcrireSyncServ("Server.GetMontparnasseGUIDFromIP() : Error in retrieve information by HTTP. Receive informations : " + sMonpGUID, Log.NIVEAULOG.WARNING);
                sMonpGUID = string.Empty;
            }

            return sMonpGUID;
        }

        /// <summary>
        /// Method to treat all received data. Depending on data value, different kind of treatment are applied
        /// </summary>
        /// <param name="oReceivedMessage"></param>
        /// <param name="oIncomingSocketConnection"></param>
        private void TreatReceivedData(SyncMessage oReceivedMessage, Socket oIncomingSocketConnection)
        {
            // Captured before validation so the stats entry covers the whole dispatch.
            DateTime start = DateTime.Now;

            if (oReceivedMessage == null || oIncomingSocketConnection == null)
                return;

            try
            {
                //AUTO LOG TEMP
                try
                {
                    // Errors while writing this log are swallowed so they never block message
                    // handling.
                    if (mbAutoLogMessage)
                        System.IO.File.AppendAllText(ClassConst.CheminVega(@"C:\Vega5\syncom\ServerMessages.txt"), DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " : " + oReceivedMessage.Message + Environment.NewLine);
                }
                catch { }

                //VERIFY IF MESSAGE IS ALLOWED
                if (!IsIncomingDataAllowed(oReceivedMessage))
                {
                    moSocketHelper.SendMessage(new SyncMessage("OK", false), oIncomingSocketConnection);
                    return;
                }

                IPEndPoint oRemoteIP = oIncomingSocketConnection.RemoteEndPoint as IPEndPoint;

                string sValue = oReceivedMessage.Message;

                // The prefix tests run in order and the first match wins; anything not matched
                // falls to the final branch as a real message.
                if (sValue.StartsWith(Const.CONST_DEFAULT_ASKALIVEMESSAGE))
                {
                    //On test qu'une demande pour savoir si le serveur est vivant
                    //On lui renvoie copie alive
                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("[{0}] Receive message to test alive", oRemoteIP.Address.ToString()));

                    // The alive reply goes out before registration, so a later parse failure in
                    // the ping handlers does not withhold it.
                    moSocketHelper.SendMessage(new SyncMessage(Const.CONST_DEFAULT_RESPONSEALIVEMESSAGE, false), oIncomingSocketConnection);

                    // A client ping is told apart from a peer ping by the client-ping marker
                    // appearing anywhere in the text.
                    if (sValue.Contains(Const.CONST_DEFAULT_CLIENT_PING))
                        ManageClientPing(sValue);
                    else
                        ManageMontparnassePing(sValue, oIncomingSocketConnection);
                }
                else if (sValue.StartsWith(CONST_CHAT_MESSAGE))
                {
                    (new Thread(delegate()
                    {
                        moSocketHelper.SendMessage(new SyncMessage("OK", false), oIncomingSocketConnection);
                    })).Start();

                    // The sender's IP is passed as the address to skip, so a broadcast chat is not
                    // sent back to the peer it came from.
                    HandleChatMessage(oReceivedMessage, oRemoteIP.Address.ToString());
                }
                else if (sValue.StartsWith(CONST_CLIENTINFOS_RESPONSETAG))
                {
                    (new Thread(delegate()
                    {
                        moSocketHelper.SendMessage(new SyncMessage("OK", false), oIncomingSocketConnection);
                    })).Start();

                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("Receive clientinfos of {0}", oRemoteIP.Address.ToString()));

                    // Replaces the sending peer's related-client list, then pushes the combined
                    // list to all local clients.
                    UpdateClientInfo(oRemoteIP, sValue);

                    UpdateAllClients();
                }
                else if (sValue.StartsWith("OFF"))
                {
                    (new Thread(delegate()
                    {
                        moSocketHelper.SendMessage(new SyncMessage("OK", false), oIncomingSocketConnection);
                    })).Start();

                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("Receive OFF client {0}", sValue));

                    // Marks the client dead, then refreshes peers and client lists on this thread.
                    DisconnectClient(sValue);

                    SocketTimerCallback(null, null);
                    UpdateAllClients();
                }
                else
                {

                    // Stored before routing so a repeat with the same GuidMessage is rejected by
                    // IsIncomingDataAllowed.
                    if (!oReceivedMessage.HighPriority)
                    {
                        lock (moReceivedMessagesLock)
                            ReceivedMessages.Add(oReceivedMessage);
                    }
                    else
                    {
                        // ReceivedHighPriorityMessages is created in StartServer, so this branch
                        // requires the server to have been started.
                        lock (moReceivedMessagesLock)
                            ReceivedHighPriorityMessages.Add(oReceivedMessage);
                        // High-priority messages are also persisted; a failed write is only logged
                        // and routing still continues.
                        if (!ElsaNor.ClassSQL.ExecuteMessage(oReceivedMessage.GuidMessage,
                                                        oReceivedMessage.Receiver,
                                                        oReceivedMessage.InitialSender,
                                                        ElsaNor.ClassSQL.Maintenant(),
                                                        oReceivedMessage.Message,
                                                        true,
                                                        ""))
                        {
                            Log.EcrireSyncServ(String.Format("Impossible d'enregistrer le message prioritaire {0} en base de données.", oReceivedMessage.Message), Log.NIVEAULOG.WARNING);
                        }
                    }

                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("[{1}] Receive real message : {0}", sValue, oRemoteIP.Address.ToString()));

                    (new Thread(
                        delegate()
                        {
                            moSocketHelper.SendMessage(new SyncMessage("OK", false), oIncomingSocketConnection);
                        })).Start();


                    // Each real message triggers an HTTP lookup of the sender and a reload of
                    // peers from the database.
                    this.CheckIfMontparnasseInDB(oRemoteIP);

                    try
                    {
                        // The sender's IP and port are passed so routing skips the sending peer
                        // when broadcasting and the sending local client when delivering locally.
                        TreatMessageAsXML(oReceivedMessage, oRemoteIP.Address.ToString(), oRemoteIP.Port);
                    }
                    catch (Exception Exc)
                    {
                        Log.EcrireSyncServ("Server.TreatReceivedData() : Real message. Cannot treat real message as XML. Exception " + Exc.ToString(), Log.NIVEAULOG.WARNING);
                    }
                }

                var elapsed = DateTime.Now - start;
                if (StatsMode)
                    this.LogTimeStat(elapsed, "TreatReceiveData");
            }
            catch (Exception Exc)
            {
                // Exceptions from any branch, including the ping handlers' argument checks, end up
                // here and are only logged.
                Log.EcrireSyncServ("Server.TreatReceivedData() : Error treating data. Global exc : " + Exc.ToString(), Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Method to treat a DECO message from a local or remote client
        /// </summary>
        /// <param name="sValue"></param>
        private void DisconnectClient(string sValue)
        {
            if (String.IsNullOrEmpty(sValue))
                return;

            // The GUID follows the first colon, e.g. "OFF:C1" gives "C1"; input without a colon
            // throws, and TreatReceivedData logs it.
            string sClientGUID = sValue.Split(':')[1];

            ClientInfo oClient = ListLocalClients.FirstOrDefault(m => m.ClientGUID == sClientGUID);
            if (oClient != null)
            {
                if (mbDebugMode)
                    Log.EcrireSyncServ(String.Format("Client {0} is now considered as dead", sClientGUID));

                // The client stays in the list but marked dead, so delivery and client lists skip
                // it until a new ping, and the next cleanup tick removes it.
                oClient.IsAlive = false;
                oClient.LastSeenUp = DateTime.Now;
            }
        }


        /// <summary>
        /// Method to update a client using clientinfos message 
        /// </summary>
        /// <param name="oRemoteIP"></param>
        /// <param name="sValue"></param>
        private void UpdateClientInfo(IPEndPoint oRemoteIP, string sValue)
        {
            // An endpoint without an address is an error, because peers are matched by IP.
            if (oRemoteIP == null || String.IsNullOrEmpty(oRemoteIP.Address.ToString()))
                throw new ArgumentNullException("oRemoteIP", "Server.UpdateClientInfo() : Not IP provided, cannot update an unknown Montparnasse");

            if (String.IsNullOrEmpty(sValue))
                return;

            // The sending peer is found by IP string; client lists from unknown addresses are
            // ignored.
            MontparnasseInfo oMontparnasse = ListMontparnasses.FirstOrDefault(m => m.MontparnasseIP.ToString() == oRemoteIP.Address.ToString());
            if (oMontparnasse != null)
            {
                // Update or change the list of clients for current Montparnasse
                try
                {
                    //Receive the related clients list
                    List<ClientInfo> oRelatedClients = ClientInfo.DeserializeToCollection(sValue.Replace(CONST_CLIENTINFOS_RESPONSETAG, String.Empty), false).ToList();
                    if (oRelatedClients != null)
                    {
                        if (mbDebugMode)
                            Log.EcrireSyncServ(String.Format("Montparnasse {0} have {1} clients", oMontparnasse.MontparnasseGUID, oRelatedClients.Count));

                        oMontparnasse.RelatedClients = oRelatedClients;
                    }
                }
                catch (Exception exc)
                {
                    Log.EcrireSyncServ(String.Format("Server.TreatReceiveData() : ClientInfos. Received client infos cannot be treated. Value {0}. Exception {1}", sValue, exc.ToString()), Log.NIVEAULOG.WARNING);
                }
            }
        }

        /// <summary>
        /// Relays a chat to its receiver: local clients first, then the alive peer that hosts the
        /// receiver, otherwise every alive peer except the sending IP.
        /// </summary>
        private void HandleChatMessage(SyncMessage oReceivedMessage, string sExceptIP)
        {
            if (oReceivedMessage == null || String.IsNullOrEmpty(oReceivedMessage.Message))
                return;

            string sMessage = oReceivedMessage.Message;

            // The full raw text is the duplicate key, so the same chat reaching this server
            // through several peers is relayed only once.
            if (ReceivedChat.Contains(sMessage))
                return;


            ReceivedChat.Add(sMessage);



            Console.WriteLine("Received chat : {0}", sMessage);

            // Expected shape "CHAT:sender>receiver|...": "CHAT:A>B|hi" splits to "CHAT:A>B", then
            // to "A>B", giving receiver "B". Text without '>' makes index 1 throw into the
            // caller's catch.
            string[] sDatainMessage = sMessage.Split('|');

            //GET SENDER AND RECEIVER

            string[] sChatDialoguers = sDatainMessage[0].Replace("CHAT:", string.Empty).Split('>');
            //Client sending, now searching for receiver

            //CHECK ON LOCAL CLIENTS
            if (ListLocalClients != null)
            {
                // Receiver GUIDs are compared case-insensitively.
                ClientInfo oClient = ListLocalClients.FirstOrDefault(m => m.ClientGUID.ToLower() == sChatDialoguers[1].ToLower());
                if (oClient != null)
                {
                    // Delivery to a local client ends the relay, without reaching any peer.
                    oClient.SendMessage(oReceivedMessage);
                    return;
                }
            }

            //ELSE SEARCH IN MONTPARNASSE OF THE NETWORK
            MontparnasseInfo oMontparnasse = ListMontparnasses.FirstOrDefault(m => m.IsAlive && m.RelatedClients.Count(s => s.ClientGUID.ToLower() == sChatDialoguers[1].ToLower()) >= 1);
            if (oMontparnasse != null)
            {
                try
                {
                    //SEND MESSAGE TO MONTPARNASSE
                    this.SendToMontparnasseInfo(oReceivedMessage, oMontparnasse);
                }
                catch (Exception Exc)
                {
                    Log.EcrireSyncServ("Server.TreatReceiveData() : Chat message. Destination montparnasse was found but message cannot be sent. Exception : " + Exc.ToString(), Log.NIVEAULOG.WARNING);
                }
            }
            else
            {
                // IF NOT FOUND, BROAD CAST TO ALL MONTPARNASSE
                List<MontparnasseInfo> ListTryingMontparnasse = ListMontparnasses.Where(m => m.IsAlive && m.MontparnasseIP.ToString() != sExceptIP).ToList();
                foreach (MontparnasseInfo oSendToMontparnasse in ListTryingMontparnasse)
                {
                    try
                    {
                        //SEND MESSAGE TO MONTPARNASSE
                        this.SendToMontparnasseInfo(oReceivedMessage, oSendToMontparnasse);
                    }
                    catch (Exception Exc)
                    {
                        Log.EcrireSyncServ(String.Format("Server.TreatReceivedData() : Chat message. Cannot broadcast chat to Montparnasse {0}. Exception {1}", oSendToMontparnasse.MontparnasseGUID, Exc.ToString()), Log.NIVEAULOG.WARNING);
                    }
                }
            }

        }

        /// <summary>
        /// Pushes the combined client list (local plus peers' related clients) to every alive local
        /// client.
        /// </summary>
        private void UpdateAllClients()
        {
            lock (LockObject)
            {
                // A call made while another update is running returns at once instead of waiting
                // or queuing.
                if (UpdateInProcess) return;
                UpdateInProcess = true;
            }

            try
            {
                if (ListLocalClients != null && ListLocalClients.Count > 0)
                {
                    string sClientsLine = GetAllClients();
                    if (!String.IsNullOrEmpty(sClientsLine))
                    {
                        for (int i = 0; i < ListLocalClients.Count; i++)
                        {
                            // Re-checked because other threads can change the list while the loop
                            // runs.
                            if (i >= ListLocalClients.Count)
                                break;

                            ClientInfo oClient = ListLocalClients[i];
                            if (oClient != null)
                            {
                                if (oClient.IsAlive)
                                {
                                    oClient.SendMessage(new SyncMessage(sClientsLine, false));
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Reset in finally so an exception cannot leave further updates blocked.
                UpdateInProcess = false;
            }
        }

        /// <summary>
        /// Check in database if montparnasse correspond to the received GUID.
        /// If not, the montparnasse is added to database
        /// </summary>
        /// <param name="oRemoteIP">IP of the montparnasse</param>
        private void CheckIfMontparnasseInDB(IPEndPoint oRemoteIP)
        {
            if (oRemoteIP == null)
                return;

            // An empty GUID, for the server's own IP or a failed lookup, skips the config and
            // database writes.
            string sMontparnasseGUID = GetMontparnasseGUIDFromIP(oRemoteIP);
            string sMontparnasseIP = oRemoteIP.Address.ToString();

            if (moSyncom == null)
                moSyncom = new syncom.SynCom();

            if (!String.IsNullOrEmpty(sMontparnasseGUID))
            {
                try
                {
                    // The GUID-to-IP pair is recorded in the SERVICES section of the config file
                    // and added through SynCom.
                    moConfigIni.IniWriteValue("SERVICES", sMontparnasseGUID, sMontparnasseIP);
                    moSyncom.AddGare(sMontparnasseIP, sMontparnasseGUID);
                }
                catch (Exception exc)
                {
                    Log.EcrireSyncServ("Server.CheckIfMontparnasseInDB() : Error during adding gare " + sMontparnasseIP + " (GUID = " + sMontparnasseGUID + ") to database. Exception : " + exc.ToString(), Log.NIVEAULOG.WARNING);
                }
            }

            // Reloads peers whether or not anything was written, so a newly stored peer joins
            // ListMontparnasses.
            LoadListOfMontparnasse();
        }

        /// <summary>
        /// Method to manage montparnasse pinging
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="oCommunicationSocket"></param>
        private void ManageMontparnassePing(string sValue, Socket oCommunicationSocket)
        {
            // Argument errors propagate to TreatReceivedData, which logs them after the alive
            // reply has been sent.
            if (String.IsNullOrEmpty(sValue))
                throw new ArgumentNullException("sValue", "Server.ManageMontparnassePing() : Value of ping must be provided");

            if (!sValue.Contains("|"))
                throw new ArgumentException("sValue", String.Format("Server.ManageMontparnassePing() : Value of ping is in incorrect format. Actual {0}", sValue));

            if (oCommunicationSocket == null)
                throw new ArgumentNullException("oCommunicationSocket", "Server.ManageMontparnassePing() : Socket cannot be null");

            if (oCommunicationSocket.RemoteEndPoint == null)
                throw new ArgumentException("oCommunicationSocket", "Server.ManageMontparnassePing() : RemoteEndPoint of socket is null. It happens if connect has not been called before");

            IPEndPoint oIP = oCommunicationSocket.RemoteEndPoint as IPEndPoint;

            if (mbDebugMode)
                Log.EcrireSyncServ(String.Format("[{0}] New montparnasse ping !", oIP.Address.ToString()));

            // The peer GUID is the field after the first '|'.
            string[] sPingData = sValue.Split('|');
            if (ListMontparnasses == null)
                ListMontparnasses = new List<MontparnasseInfo>();

            bool bIsNewMontparase = false;
            // GUIDs are matched case-insensitively.
            MontparnasseInfo oMontparnasse = ListMontparnasses.FirstOrDefault(m => m.MontparnasseGUID.ToLower() == sPingData[1].ToLower());
            if (oMontparnasse == null)
            {
                if (oIP != null)
                {
                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("Adding new Montparnasse : {0} {1}", sPingData[1], oIP.Address));

                    bIsNewMontparase = true;

                    // A first-time peer is recorded with the caller's IP and the default port;
                    // bIsNewMontparase enables the high-priority replay below.
                    oMontparnasse = new MontparnasseInfo(sPingData[1], oIP.Address.ToString(), CONST_DEFAUT_SOCKET_PORT, true);
                    ListMontparnasses.Add(oMontparnasse);
                }
            }
            else
            {
                if (mbDebugMode)
                    Log.EcrireSyncServ(String.Format("Update montparnasse {0} informations", sPingData[1]));

                oMontparnasse.IsAlive = true;

                // If the peer now pings from another IP, its address is updated and the old socket
                // dropped.
                if (oMontparnasse.MontparnasseIP.ToString() != oIP.Address.ToString())
                {
                    oMontparnasse.MontparnasseIP = oIP.Address;
                    oMontparnasse.MontparnasseSocket = null;
                }

                // A new outgoing socket is made when none exists or when the stored socket's
                // remote port differs from the port this ping came from.
                if (oMontparnasse.MontparnasseSocket == null || ((oCommunicationSocket.RemoteEndPoint as IPEndPoint).Port != (oMontparnasse.MontparnasseSocket.RemoteEndPoint as IPEndPoint).Port))
                {
                    oMontparnasse.MontparnasseSocket = null;
                    oMontparnasse.CreateConnectSocket();
                }
            }

            // Every ping, new or known, requests the peer's current related clients.
            oMontparnasse.AskUpdateMontparnasseRelatedClients();

            // Only first-time peers get the replay of stored high-priority messages addressed to
            // the peer itself or to any of its related clients.
            if (ReceivedHighPriorityMessages != null && ReceivedHighPriorityMessages.Count > 0 && bIsNewMontparase)
            {
                //FORWARD MESSAGES DIRECT OR CONCERNED BY M
                var oConcernedHighPriority = ReceivedHighPriorityMessages.Where(m => m.Receiver == oMontparnasse.MontparnasseGUID ||
                                                                                    oMontparnasse.RelatedClients.Any(s => s.ClientGUID == m.Receiver));
                if (oConcernedHighPriority != null && oConcernedHighPriority.Count() > 0)
                {
                    foreach (SyncMessage oMess in oConcernedHighPriority)
                        SendToMontparnasseInfo(oMess, oMontparnasse);
                }
            }
        }

        /// <summary>
        /// Method to manage local client ping
        /// </summary>
        /// <param name="sClearMessage"></param>
        private void ManageClientPing(string sClearMessage)
        {
            if (String.IsNullOrEmpty(sClearMessage))
                throw new ArgumentNullException("sClearMessage", "Server.ManageClientPing : Message should filled to be parsed");

            if (!sClearMessage.Contains("|"))
                throw new ArgumentException(String.Format("Server.ManageClientPing : Message is not in correct format. Actual {0}", sClearMessage), "sClearMessage");

            if (mbDebugMode)
                Log.EcrireSyncServ("New client ping !");

            try
            {
                // Expected shape "...|GUID|port": "X|C1|6000" gives GUID "C1" on port 6000; a
                // missing field or a non-numeric port throws and is rewrapped below.
                string[] sMessageData = sClearMessage.Split('|');

                if (ListLocalClients == null)
                    ListLocalClients = new List<ClientInfo>();

                // Lookup is case-insensitive, so "c1" and "C1" are the same client.
                if (ListLocalClients.Where(m => m.ClientGUID.ToLower() == sMessageData[1].ToLower()).Count() == 0)
                {
                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("Add new client : {0} {1}", sMessageData[1], sMessageData[2]));

                    ListLocalClients.Add(new ClientInfo(sMessageData[1], int.Parse(sMessageData[2]), true, true));

                    (new Thread(delegate()
                    {
                        // Peers are refreshed on a background thread, while the updated client
                        // list is pushed to local clients at once.
                        SocketTimerCallback(null, null);
                    })).Start();
                    UpdateAllClients();
                }
                else
                {
                    if (mbDebugMode)
                        Log.EcrireSyncServ(String.Format("Update client information {0}", sMessageData[1]));

                    ClientInfo oClient = ListLocalClients.FirstOrDefault(m => m.ClientGUID.ToLower() == sMessageData[1].ToLower());
                    if (oClient != null)
                    {
                        // A known client gets its possibly new port and a fresh timestamp, which
                        // keeps it past the 30-minute cleanup.
                        oClient.CommunicationPort = int.Parse(sMessageData[2]);
                        oClient.IsAlive = true;
                        oClient.LastSeenUp = DateTime.Now;
                    }
                }
            }
            catch (Exception exc)
            {
                // The original exception text is kept in the message of the new exception.
                throw new Exception("Server.ManageClientPing : Exception occured. " + exc.ToString());
            }
        }

        /// <summary>
        /// Main method to decide of the treatment on received message. Called after checking that all data are correct
        /// </summary>
        /// <param name="oMessage"></param>
        /// <param name="iPortToExcept"></param>
        /// <param name="sIPToExcept"></param>
        private void TreatMessageAsXML(SyncMessage oMessage, string sIPToExcept = "", int iPortToExcept = 0)
        {
            if (oMessage == null)
                throw new ArgumentNullException("oMessage", "Server.TreatMessageAsXML() : Clear message must be filled to be analyzed");

            // A fresh list per call; the shared field is read afterwards by
            // SendMessageToLocalApplications.
            ListGUIDLocalApplicationsToBroadCast = new List<string>();

            bool bBroadCastToMontparnasse = false;

            // Messages without a GuidMessage are not routed at all.
            if (!String.IsNullOrEmpty(oMessage.GuidMessage))
            {
                // First we have to determine default behaviour according to receiver

                try
                {
                    // For example, "SRV" counts 0, "soft^lic" counts 1 and "a^b^c" counts 2. Three
                    // or more carets match no case, leaving the list empty, so the message ends up
                    // broadcast to peers.
                    int iCountSeparator = oMessage.Receiver.Count(m => m.Equals('^'));
                    switch (iCountSeparator)
                    {
                        case 0:
                            //Simple receiver, sending locally or to gare
                            {
                                // A message addressed to this server is a command and is handled
                                // locally only.
                                if (oMessage.Receiver == ServerUniqueID)
                                {
                                    DoTreatmentAccordingToMessage(oMessage.Message);
                                    return;
                                }
                                else
                                {
                                    // A direct, alive peer GUID is sent only to that peer.
                                    MontparnasseInfo oMontparnasse = ListMontparnasses.FirstOrDefault(m => m.MontparnasseGUID == oMessage.Receiver && m.IsAlive);
                                    if (oMontparnasse != null)
                                    {
                                        SendToMontparnasseInfo(oMessage, oMontparnasse);
                                        return;
                                    }
                                    else
                                    {//SEND GUID IN RECEIVER GROUP
                                        ListGUIDLocalApplicationsToBroadCast =
                                                DataServer.GetApplicationInGroup(oMessage.Receiver, oMessage.InitialSender)
                                                            .Select(m => m[0].ToString() != null && !String.IsNullOrEmpty(m[0].ToString()) ? m[0].ToString().Split('^')[0] : string.Empty)
                                                            .Where(s => s != string.Empty)
                                                            .ToList();

                                        bBroadCastToMontparnasse = true;
                                    }
                                }
                            }
                            break;
                        case 1:
                            {
                                string[] oReceiver = oMessage.Receiver.Split('^');
                                // A count of 1 always gives two parts; the check only guards the
                                // indexing below.
                                if (oReceiver.Length != 2)
                                    break;

                                ListGUIDLocalApplicationsToBroadCast =
                                    DataServer.GetApplicationWithSameSoftAndLicence(oReceiver[0], oReceiver[1], oMessage.InitialSender)
                                                .Select(m => m[0].ToString() != null && !String.IsNullOrEmpty(m[0].ToString()) ? m[0].ToString().Split('^')[0] : string.Empty)
                                                .Where(s => s != string.Empty)
                                                .ToList();

                                bBroadCastToMontparnasse = true;
                            }
                            break;
                        case 2:
                            {
                                // Three-part receivers name one client exactly and are never
                                // broadcast to peers.
                                ListGUIDLocalApplicationsToBroadCast.Add(oMessage.Receiver);

                                bBroadCastToMontparnasse = false;
                            }
                            break;
                    }
                }
                catch (Exception Exc)
                {
                    // Errors while choosing recipients, such as a null Receiver, are logged, and
                    // delivery continues with whatever list was built.
                    Log.EcrireSyncServ("Server.TreatMessageAsXML() : XML seems not be in correct format. Current XML " + oMessage.Message + " .Exception : " + Exc.ToString(), Log.NIVEAULOG.WARNING);
                }

                // Sending message to the local applications concerned
                if (ListGUIDLocalApplicationsToBroadCast != null && ListLocalClients != null && ListLocalClients.Count > 0 && ListLocalClients.Count(m => ListGUIDLocalApplicationsToBroadCast.Any(p => m.ClientGUID.Contains(p))) != 0)
                {
                    this.SendMessageToLocalApplications(oMessage, iPortToExcept);
                }
                else
                {
                    //MAYBE THE DESTINATION IS IN ONE OF THE RELATED MONTPARNASSE
                    MontparnasseInfo oClientMontparnasse = ListMontparnasses.FirstOrDefault(m => m.RelatedClients != null && m.RelatedClients.Count(s => ListGUIDLocalApplicationsToBroadCast.Contains(s.ClientGUID) && s.IsAlive) == 1);
                    if (oClientMontparnasse != null)
                    {
                        SendToMontparnasseInfo(oMessage, oClientMontparnasse);
                    }
                    else
                    {
                        //DESTINATION NOT FOUND -> BROADCAST IT TO ALL MONTPARNASSE
                        bBroadCastToMontparnasse = true;
                    }
                }

                // Broadcast message to all montparnasse related to the network
                if (bBroadCastToMontparnasse)
                    this.BroadCastReceivedMessageToMontparnasse(oMessage, sIPToExcept);
            }
        }

        /// <summary>
        /// Method to manage response to specific command sent by clients
        /// </summary>
        /// <param name="sClearMessage"></param>
        private void DoTreatmentAccordingToMessage(string sClearMessage)
        {
            if (String.IsNullOrEmpty(sClearMessage))
                throw new ArgumentNullException("Server.DoTreatmentAccordingToMessage() : ClearMesasge must be filled");

            SynXML.SynXML oXml = new SynXML.SynXML();
            if (oXml.xml_LoadMessages(sClearMessage))
            {
                string sMessageToTreat = oXml.xml_getMessages();
                if (!String.IsNullOrEmpty(sMessageToTreat))
                {
                    

                    string sCommand = oXml.xml_getCommand(sMessageToTreat);
                    string sSender = oXml.xml_getSender(sMessageToTreat);




                    // Any command from a known client or peer marks that sender alive again.
                    ClientInfo oClient = ListLocalClients.FirstOrDefault(m => m.ClientGUID == sSender);
                    if (oClient != null)
                    {
                        if (!oClient.IsAlive)
                            oClient.IsAlive = true;
                    }

                    MontparnasseInfo oMont = ListMontparnasses.FirstOrDefault(m => m.MontparnasseGUID == sSender);
                    if (oMont != null)
                    {
                        if (!oMont.IsAlive)
                            oMont.IsAlive = true;
                    }

                    // Commands that leave this empty (ForceRefresh, ClearServer, NewMessages,
                    // BroadCastNewMessages, AutoLogMessage) send no reply.
                    String sReponse = string.Empty;

                    switch (sCommand)
                    {
                        case "ClearMessages":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive clear message command");

                                // A reply is only produced when there were messages to clear, e.g.
                                // "ANSWER_ClearMessages_0"; an already empty list gives no reply.
                                if (ReceivedMessages != null && ReceivedMessages.Count > 0)
                                {
                                    ReceivedMessages.Clear();

                                    if (ReceivedMessages.Count == 0)
                                        sReponse = CONST_COMMAND_ANSWER + sCommand + "_" + 0;
                                }
                            }
                            break;

                        case "GetMessages":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive count message command");

                                if (ReceivedMessages != null)
                                    sReponse = String.Format("{0}{1}_{2}", CONST_COMMAND_ANSWER, sCommand, ReceivedMessages.Count);
                            }
                            break;

                        case "GetMessagesContent":
                            {
                                if (ReceivedMessages != null)
                                    sReponse = String.Format("{0}{1}_{2}", CONST_COMMAND_ANSWER, sCommand, String.Concat(ReceivedMessages.Select(m => m.Message)));
                            }
                            break;

                        case "GetClients":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive get client command");

                                StringBuilder oBuilder = new StringBuilder(CONST_CLIENTINFOS_RESPONSETAG);
                                // Only alive local clients; GetAllClients also includes peers'
                                // clients.
                                foreach (ClientInfo oRealClient in ListLocalClients.Where(m => m.IsAlive == true))
                                    oBuilder.Append(oRealClient.Serialize(false));

                                sReponse = oBuilder.ToString();
                            }
                            break;

                        case "GetAllClients":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive get all client command");

                                sReponse = GetAllClients();
                            }
                            break;

                        case "ForceRefresh":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive force refresh client command");

                                (new Thread(delegate()
                                {
                                    SocketTimerCallback(null, null);
                                })).Start();
                            }
                            break;

                        case "GetClientList":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive get client list scommand");
                                StringBuilder oBuilder = new StringBuilder();
                                // Lists every local client, alive or not, using
                                // ClientInfo.ToString.
                                foreach (ClientInfo oListedClient in ListLocalClients)
                                    oBuilder.Append(oListedClient.ToString());

                                sReponse = oBuilder.ToString();
                            }
                            break;

                        case "GetMontparnasseList":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive get montparnasse list scommand");

                                StringBuilder oBuilder = new StringBuilder();
                                foreach (MontparnasseInfo oTester in ListMontparnasses)
                                    oBuilder.Append(oTester.ToString());

                                sReponse = oBuilder.ToString();
                            }
                            break;

                        case "ClearServer":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive clear server command");

                                // Peers come back on their next ping or on the next database
                                // reload.
                                ListMontparnasses.Clear();

                                ReceivedMessages.Clear();
                            }
                            break;

                        case "NewMessages":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive New Messages");

                                if (OnNewMessages != null)
                                    OnNewMessages();
                            }
                            break;

                        case "BroadCastNewMessages":
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ("Receive BroadCast New Messages");

                                //message pour chaque montparnasse pour demander une verification

                                foreach (MontparnasseInfo oMontp in ListMontparnasses.Where(m => m.IsAlive))
                                {
                                    // Each alive peer gets a "NewMessages" message addressed to
                                    // its GUID, with that GUID already recorded as forwarded.
                                    SyncMessage oMess = new SyncMessage("NewMessages", Server.ServerUniqueID, oMontp.MontparnasseGUID);

                                    oMess.ListForwardedMontparnasse.Add(oMontp.MontparnasseGUID);

                                    // The catch only sees failures to start the thread; errors
                                    // during the send happen on that thread.
                                    try
                                    {
                                        (new Thread(delegate()
                                            {
                                                this.SendToMontparnasseInfo(oMess, oMontp);
                                            })).Start();
                                    }
                                    catch
                                    {
                                        Log.EcrireSyncServ(String.Format("Server.BroadCastReceivedMessageToMontparnasse() : Cannot sent message to montparnasse {0}", oMont.MontparnasseGUID), Log.NIVEAULOG.WARNING);
                                    }
                                }
                            }
                            break;

                        case "AutoLogMessage":
                            {
                                // Each command flips logging on or off.
                                mbAutoLogMessage = !mbAutoLogMessage;
                            }
                            break;
                    }

                    if (!String.IsNullOrEmpty(sReponse))
                    {
                        // The reply goes to the sender as a local client first, then as a known
                        // peer, then through the alive peer whose related clients include the
                        // sender.
                        if (oClient != null)
                        {
                            if (mbDebugMode)
                                Log.EcrireSyncServ(String.Format("Reponse to client {0} = {1}", oClient.ClientGUID, sReponse));

                            if (!oClient.SendMessage(new SyncMessage(sReponse, false)))
                                Log.EcrireSyncServ("Server.DoTreatmentAccordingToMessage() : Error occurred when server try to send response to client " + oClient.ClientGUID + "  for " + sCommand + " command.", Log.NIVEAULOG.WARNING);
                        }
                        else
                        {
                            if (oMont != null)
                            {
                                if (mbDebugMode)
                                    Log.EcrireSyncServ(String.Format("Reponse to known montparnasse {0} = {1}", oMont.MontparnasseGUID, sReponse));

                                if (!SendToMontparnasseInfo(new SyncMessage(sReponse, false), oMont))
                                    Log.EcrireSyncServ("Server.DoTreatmentAccordingToMessage() : Error occurred when server try to send response to montparnasse " + oMont.MontparnasseGUID + "  for " + sCommand + " command.", Log.NIVEAULOG.WARNING);
                            }
                            else
                            {
                                MontparnasseInfo oMontp = ListMontparnasses.FirstOrDefault(m => m.IsAlive && m.RelatedClients != null && m.RelatedClients.Any(s => s.ClientGUID == sSender));
                                if (oMontp != null)
                                {
                                    if (mbDebugMode)
                                        Log.EcrireSyncServ(String.Format("Reponse to known montparnasse client {0} = {1}", oMontp.MontparnasseGUID, sReponse));

                                    if (!SendToMontparnasseInfo(new SyncMessage(sReponse, false), oMontp))
                                        Log.EcrireSyncServ("Server.DoTreatmentAccordingToMessage() : Error occurred when server try to send response to montparnasse " + oMontp.MontparnasseGUID + "  for " + sCommand + " command.", Log.NIVEAULOG.WARNING);
                                }
                                else
                                    Log.EcrireSyncServ("Server.DoTreatmentAccordingToMessage() : command sender " + sSender + " not found for response !", Log.NIVEAULOG.WARNING);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Method to determine active clients in local list and in the montparnasse network
        /// </summary>
        /// <returns></returns>
        private string GetAllClients()
        {
            // Returns the tag followed by the serialized alive clients; with none it returns just
            // the tag.
            StringBuilder oBuilder = new StringBuilder(CONST_CLIENTINFOS_RESPONSETAG);

            // Alive local clients united with the alive related clients of alive peers; Union
            // drops duplicates by ClientInfo equality.
            var oMontpClients = ListLocalClients.Where(m => m.IsAlive)
                                .Union(ListMontparnasses.Where(oMont => oMont.IsAlive)
                                        .SelectMany(
                                            oMont => oMont.RelatedClients, (oMont, oClient) => new { oMont, oClient })
                                        .Where(e => e.oClient.IsAlive)
                                        .Select(e => e.oClient));


            if (oMontpClients != null && oMontpClients.Count() > 0)
            {
                foreach (ClientInfo oRealClient in oMontpClients)
                    oBuilder.Append(oRealClient.Serialize(false));
            }
            return oBuilder.ToString();
        }

        /// <summary>
        /// Builds an "UpdateMessageStatus" message for the original InitialSender, carrying the
        /// original GUID and a found or not-found status taken from IsDelivered.
        /// </summary>
        private SyncMessage CreateStatusMessage(SyncMessage oConcernedMessage)
        {
            if (oConcernedMessage == null)
                return null;


            SynXML.SynXML oXML = new SynXML.SynXML();

            // A new GUID keeps the status message from being taken as a repeat of the original by
            // IsIncomingDataAllowed.
            string sMessageGUID = Guid.NewGuid().ToString();

            SyncMessage oSendMessage = null;
            string sMessage = String.Empty;

            if (oConcernedMessage != null)
            {
                sMessage = oXML.xml_addMessage(sMessageGUID,
                                                Server.ServerUniqueID,
                                                Const.CONST_CURRENT_VERSION,
                                                oConcernedMessage.InitialSender,
                                                String.Empty,
                                                "UpdateMessageStatus",
                                                1,
                                                false);

                // The value returned by the last xml_addItem call is the message text that gets
                // sent.
                sMessage = oXML.xml_addItem(sMessageGUID, CONST_MESSAGE_STATUS_GUIDITEM, oConcernedMessage.GuidMessage, String.Empty);
                sMessage = oXML.xml_addItem(sMessageGUID, CONST_MESSAGE_STATUS_STATUSITEM, oConcernedMessage.IsDelivered ? Const.CONST_FOUND_RECEIVER : Const.CONST_NOTFOUND_RECEIVER, String.Empty);
            }

            if (!String.IsNullOrEmpty(sMessage))
            {
                oSendMessage = new SyncMessage(sMessage, false, true);
                oSendMessage.GuidMessage = sMessageGUID;
                oSendMessage.InitialSender = Server.ServerUniqueID;
                // Addressing the status to the original sender makes TreatMessageAsXML route it
                // back along the normal paths.
                oSendMessage.Receiver = oConcernedMessage.InitialSender;
            }

            return oSendMessage;
        }

        /// <summary>
        /// Sends a message to the one peer hosting its receiver, otherwise to every alive peer
        /// except the given IP; if no peer can be tried, a status message goes back to the sender.
        /// </summary>
        private void BroadCastReceivedMessageToMontparnasse(SyncMessage oMessage, string sIPToExcept = "")
        {
            // With no peers known at all, nothing is sent and no status is produced.
            if (oMessage != null && ListMontparnasses.Count > 0)
            {
                bool bResendToAll = false;

                if (!String.IsNullOrEmpty(oMessage.Receiver))
                {
                    // Direct delivery needs exactly one alive client with that GUID on an alive
                    // peer.
                    MontparnasseInfo oMontparnasse = ListMontparnasses.FirstOrDefault(m => m.IsAlive && m.RelatedClients != null && m.RelatedClients.Count(s => s.ClientGUID == oMessage.Receiver && s.IsAlive) == 1);
                    if (oMontparnasse != null)
                    {
                        oMessage.ListForwardedMontparnasse.Add(oMontparnasse.MontparnasseGUID);
                        this.SendToMontparnasseInfo(oMessage, oMontparnasse);
                        return;
                    }
                }

                IEnumerable<MontparnasseInfo> ListBroadCastableMontparnasse = ListMontparnasses.Where(m => m.IsAlive && (!String.IsNullOrEmpty(sIPToExcept) ? m.MontparnasseIP.ToString() != sIPToExcept : true));
                foreach (MontparnasseInfo oMontparnasse in ListBroadCastableMontparnasse)
                {
                    // Every target GUID is added to the same message object, which the send
                    // threads share.
                    oMessage.ListForwardedMontparnasse.Add(oMontparnasse.MontparnasseGUID);

                    bResendToAll = true;
                    try
                    {
                        (new Thread(delegate()
                        {
                            this.SendToMontparnasseInfo(oMessage, oMontparnasse);
                        })).Start();
                    }
                    catch
                    {
                        Log.EcrireSyncServ(String.Format("Server.BroadCastReceivedMessageToMontparnasse() : Cannot sent message to montparnasse {0}", oMontparnasse.MontparnasseGUID), Log.NIVEAULOG.WARNING);
                    }
                }

                // Example: the only alive peer has the excluded IP, so nothing is sent and a
                // status built from the current IsDelivered value is routed back.
                if (!bResendToAll)
                {//PAS TROUVÉ LE DESTINATAIRE --> ENTRANT

                    SyncMessage oNotFoundMessage = CreateStatusMessage(oMessage);

                    this.TreatMessageAsXML(oNotFoundMessage);
                }
            }
        }

        /// <summary>
        /// Send a message to specific Montparnasse
        /// </summary>
        /// <param name="oMessage"></param>
        /// <param name="oMontparnasse"></param>
        /// <returns></returns>
        private bool SendToMontparnasseInfo(SyncMessage oMessage, MontparnasseInfo oMontparnasse)
        {
            if (oMessage == null)
                throw new ArgumentNullException("oMessage", "Server.SendToMontparnasseInfo() : Cannot send empty message");

            if (oMontparnasse == null)
                throw new ArgumentNullException("oMontparnasse", "Server.SendToMontparnasseInfo() : MontparnasseInfo must be filled");

            // Callers filter on IsAlive first; a dead peer here is an argument error.
            if (!oMontparnasse.IsAlive)
                throw new ArgumentException(String.Format("Server.SendToMontparnasseInfo() : MontparnasseInfo (GUID {0}, IP {1}) must be alive to send message", oMontparnasse.MontparnasseGUID, oMontparnasse.MontparnasseIP), "oMontparnasse");

            // A missing or disconnected socket is reopened before sending.
            if (oMontparnasse.MontparnasseSocket == null || !oMontparnasse.MontparnasseSocket.Connected)
                oMontparnasse.CreateConnectSocket();
            
            bool bResult = oMontparnasse.SendMessage(oMessage);

            if (!bResult)
                Log.EcrireSyncServ(String.Format("SynServer.SendToMontparnasseInfo : Cannot send Message to montparnasse {0} !", oMontparnasse.MontparnasseGUID.ToString()), Log.NIVEAULOG.WARNING);
            else if (oMessage.HighPriority)
                moSyncom.MessagePrioritaireBienRecuParGare(oMessage.GuidMessage, oMontparnasse.MontparnasseGUID);

            return bResult;
        }

        /// <summary>
        /// Accepts non-empty messages that contain "SyncCom" or start with a known control prefix,
        /// and rejects any whose GuidMessage is already stored.
        /// </summary>
        private bool IsIncomingDataAllowed(SyncMessage oIncomingMessage)
        {
            if (oIncomingMessage == null || String.IsNullOrEmpty(oIncomingMessage.Message))
                return false;

            if (!(oIncomingMessage.Message.Contains("SyncCom") || //REAL MESSAGE
                    oIncomingMessage.Message.StartsWith(Const.CONST_DEFAULT_ASKALIVEMESSAGE) || //ACTIF TESTING
                    oIncomingMessage.Message.StartsWith(CONST_CHAT_MESSAGE) || //CHAT MESSAGE
                    oIncomingMessage.Message.StartsWith(CONST_CLIENTINFOS_RESPONSETAG) || //SENDING ALL INFORMATIONS ABOUT CONNECTED CLIENTS
                    oIncomingMessage.Message.StartsWith(Const.CONST_DECONNECT_WORD))) //CLIENT CLOSING
                return false;


            // Only ordinary messages are stored, so this repeat check covers them but not
            // high-priority or control traffic.
            lock (moReceivedMessagesLock)
                if (ReceivedMessages.Count(m => m.GuidMessage == oIncomingMessage.GuidMessage) >= 1)
                    return false;

            return true;
        }

        private void LogTimeStat(TimeSpan elapsedTime, string methodName)
        {
            try
            {
                // Appends lines like "TreatReceiveData took 00:00:00.0123456"; write errors are
                // ignored.
                File.AppendAllText(CONST_DEFAULT_PATH_FOR_STATS, String.Format("{0} took {1}{2}", methodName, elapsedTime.ToString(), Environment.NewLine));
            }
            catch { }
        }
    }
}
