/*
 * Runs the SynSync server and client together over loopback TCP, sharing one server for the whole
 * class. ServerFixture writes config.ini, seeds the MONTPARNASSES table, picks a free port and
 * starts the Server. Each test builds clients through NewClient, which registers a unique label
 * and queues every text the client receives. Connect then sends the ping and polls the server's
 * local client list until that label is alive. Assertions poll through WaitFor rather than
 * sleeping, because answers arrive on the server's and client's own threads. Server state, such as
 * known clients and stored messages, carries over from one test to the next.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BravaTor;
using ElsaNor;
using SynSync.Client;
using SynSync.Common;
using SynSync.Server;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// SynSync: one Server on a free port for the class, clients of the first commit's Client class
    /// registered in APPLICATIONS; [SERVICE] ADRESSEMACWHITE names a MAC no interface has, so GetMonIp keeps 127.0.0.1.
    /// Client.IsListening is static: disposing one client stops the others' listeners, so the server's pushes to them
    /// fail; the server's communication timeout is short and each test starts once the server is done pushing.
    /// </summary>
    public class SynSyncTests : IClassFixture<SynSyncTests.ServerFixture>
    {
        /// <summary>
        /// Written to config.ini as SERVICE/GUID and passed to the Server constructor; the admin
        /// test also uses it as the receiver of its NewMessages message.
        /// </summary>
        public const string ServerGuid = "synsync-test-server";

        /// <summary>
        /// xUnit builds this once for the class and disposes it after the last test, so every test
        /// talks to the same running server.
        /// </summary>
        public class ServerFixture : IDisposable
        {
            public Server Server { get; private set; }
            public int Port { get; private set; }

            public ServerFixture()
            {
                // Runs before the ini write and the SQL calls below, which work in the root it
                // prepares.
                TestRoot.Init();
                IniFile ini = new IniFile(ClassConst.rep_travail + "config.ini");
                ini.IniWriteValue("SERVICE", "GUID", ServerGuid);
                ini.IniWriteValue("SERVICE", "ADRESSEMACWHITE", "000000000000");
                // Picks the SQL Compact backend for the ClassSQL calls that follow; the server is
                // given the matching SQLMode.SQLCompact.
                ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
                // a peer known from the database and not running: GetMontparnasseList has one line to answer
                ClassSQL.Execute("DELETE FROM MONTPARNASSES");
                // The admin test expects "Montparnasse synsync-test-peer" in the answer to
                // GetMontparnasseListFromServer, which comes from this row.
                ClassSQL.Execute("INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID) VALUES('127.0.0.2','synsync-test-peer')");

                // Binding to port 0 lets the OS choose a free port; the listener is stopped at
                // once so the server can bind that same number.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();

                // A static setting, so it is assigned before the instance exists; 5 seconds keeps
                // a push to a client whose listener has stopped from holding up the next test.
                Server.DefaultCommunicationTimeoutInSeconds = 5;
                // An activity interval of 1 and StatsMode are what ActivityAndStatsAreLogged
                // relies on: a fresh timestamp in SyncServerActivity.log and "TreatReceiveData
                // took" in SyncServerStats.log.
                Server = new Server(ServerGuid, false, Port) { SQLMode = SQLMode.SQLCompact, DefaultIntervalToLogActivity = 1, StatsMode = true };
                Server.StartServer();
            }

            public void Dispose()
            {
                // Stops the server once every test in the class has run.
                Server.StopServer();
            }
        }

        readonly ServerFixture fixture;

        public SynSyncTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>A registered application's client, its received texts queued.</summary>
        Client NewClient(out ConcurrentQueue<string> received, out string label)
        {
            // Waits for the server to finish any update in progress, so a new client is not
            // registered while pushes to earlier clients are still going out.
            Assert.True(WaitFor(() => !Server.UpdateInProcess));
            // The random GUID prefix keeps each label unique across tests. The fixed
            // "^VEGA5^SYNSYNCTEST" suffix is the part that
            // SoftLicenceAndGroupReceiversReachTheRegisteredApplications targets without a GUID.
            label = Guid.NewGuid().ToString() + "^VEGA5^SYNSYNCTEST";
            // Registers the label in APPLICATIONS, which the server requires before it routes
            // messages to that client.
            Assert.True(new SynRegister.SynRegister().Enregistre(label));
            ConcurrentQueue<string> queue = new ConcurrentQueue<string>();
            Client client = new Client(label, fixture.Port);
            // Every message the client surfaces is queued. A ConcurrentQueue lets the test thread
            // read while the handler adds.
            client.OnMessageReceived += (s, e) => queue.Enqueue(e.Message);
            received = queue;
            return client;
        }

        /// <summary>Connect (PING__CLIENT__) and wait until the server lists the client as alive.</summary>
        string Connect(Client client, string label)
        {
            string answer = client.Connect();
            // Connect returns once the answer is in. The server records the client in its own list
            // separately, so the test polls that list before going on.
            Assert.True(WaitFor(() => Known(label) != null && Known(label).IsAlive));
            return answer;
        }

        static bool WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            // Integer division turns milliseconds into whole seconds: 15000 waits 15 s, 3000 waits
            // 3 s, and anything under 1000 becomes 0.
            return TestRoot.Attendre(condition, milliseconds / 1000);
        }

        static string Xml(string guid, string sender, string receiver, string command, bool prio = false)
        {
            SynXML.SynXML xml = new SynXML.SynXML();
            // Arguments are message id, sender, sender version "0.1", receiver, an empty session,
            // the command and the priority flag. The receiving client reports the command as its
            // name.
            xml.xml_addMessage(guid, sender, "0.1", receiver, "", command, 1, prio);
            // One item Texte=bonjour, which the receiving client hands to OnXmlWDCommand as
            // "Texte$bonjour".
            xml.xml_addItem(guid, "Texte", "bonjour", "");
            return xml.xml_getXML();
        }

        ClientInfo Known(string label)
        {
            // Searches a ToList copy of the server's list and returns null when the label is not
            // there yet.
            return fixture.Server.ListLocalClients.ToList().FirstOrDefault(c => c.ClientGUID == label);
        }

        [Fact]
        public void ServerStartListensOnItsPort()
        {
            using (TcpClient tcp = new TcpClient())
            {
                // A bare TCP connect is enough to prove the server accepts on its port.
                tcp.Connect(IPAddress.Loopback, fixture.Port);
                Assert.True(tcp.Connected);
            }
            // The server closes its side of a connection that the peer has closed (none left in CLOSE_WAIT).
            Assert.True(WaitFor(() => !TcpState(fixture.Port, "08")));

            // Stopped, the server no longer listens on its port; started again, it listens anew.
            fixture.Server.StopServer();
            // "0A" is the listening state in /proc/net/tcp, so this waits up to 5 s for the
            // listener to go away.
            Assert.True(WaitFor(() => !TcpState(fixture.Port, "0A"), 5000));
            // Restarted here so the remaining tests still find the shared server running.
            fixture.Server.StartServer();
            Assert.True(WaitFor(() => TcpState(fixture.Port, "0A")));
        }

        /// <summary>Whether a socket of this machine on that local port is in that state (hex code of /proc/net/tcp).</summary>
        static bool TcpState(int port, string state)
        {
            // Skips the header row and splits each row on spaces. Column 1 is the local
            // "address:port" in hex and column 3 the state code; port 40000, for example, is
            // matched as ":9C40". Only /proc/net/tcp is read, so only IPv4 sockets on Linux are
            // seen.
            return File.ReadAllLines("/proc/net/tcp").Skip(1).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Any(c => c[1].EndsWith(":" + port.ToString("X4")) && c[3] == state);
        }

        [Fact]
        public void ClientConnectGetsPongAndTheClientList()
        {
            ConcurrentQueue<string> received; string label;
            using (Client client = NewClient(out received, out label))
            {
                // The connect answer carries "PONG" from the server.
                Assert.Contains("PONG", Connect(client, label));

                // The server keeps the port the client listens on, which is where it pushes
                // messages to that client.
                Assert.Equal(client.ListenDefaultSocketPort, Known(label).CommunicationPort);
                // The client's own copy of the client list is filled by the server's push, so it
                // is polled.
                Assert.True(WaitFor(() => client.cl_KnownClients.Any(c => c.ClientGUID == label)));
            }
        }

        [Fact]
        public void ApplicationMessageIsRoutedToTheSecondClientAndTheSenderGetsFound()
        {
            ConcurrentQueue<string> receivedA, receivedB; string labelA, labelB;
            using (Client a = NewClient(out receivedA, out labelA))
            using (Client b = NewClient(out receivedB, out labelB))
            {
                string command = null, parameters = null;
                // Returning true from the handler reports the command as handled; the lambda keeps
                // the command name and its parameters for the asserts below.
                b.OnXmlWDCommand += (name, p) => { command = name; parameters = p; return true; };
                Connect(a, labelA);
                Connect(b, labelB);

                string guid = Guid.NewGuid().ToString();
                // Addressed to B's full label, so the server routes it to that one client.
                a.SendMessage(Xml(guid, labelA, labelB, "Bonjour"));

                Assert.True(WaitFor(() => command != null));
                Assert.Equal("Bonjour", command);
                Assert.Equal("Texte$bonjour", parameters);
                // Once B has the message, the server tells the sender with the exact text "FOUND".
                Assert.True(WaitFor(() => receivedA.Contains("FOUND")));
                // The sender also records the message's status under its GUID, and it must be
                // marked delivered.
                Assert.True(a.cl_FoundStatusMessages.Single(m => m.GuidMessage == guid).IsDelivered);
            }
        }

        [Fact]
        public void SoftLicenceAndGroupReceiversReachTheRegisteredApplications()
        {
            ConcurrentQueue<string> receivedA, receivedB; string labelA, labelB;
            using (Client a = NewClient(out receivedA, out labelA))
            using (Client b = NewClient(out receivedB, out labelB))
            {
                ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
                b.OnXmlWDCommand += (name, p) => { commands.Enqueue(name); return true; };
                Connect(a, labelA);
                Connect(b, labelB);

                // The receiver is software^licence without a GUID prefix, so every registered
                // client with that suffix qualifies, B included.
                a.SendMessage(Xml(Guid.NewGuid().ToString(), labelA, "VEGA5^SYNSYNCTEST", "ParLicence"));
                // A group name as receiver; B's OnXmlWDCommand must see both commands.
                a.SendMessage(Xml(Guid.NewGuid().ToString(), labelA, "VEGA", "ParGroupe"));

                Assert.True(WaitFor(() => commands.Contains("ParLicence") && commands.Contains("ParGroupe")));
            }
        }

        [Fact]
        public void AdminCommandsAreAnsweredThroughOnMessageReceived()
        {
            ConcurrentQueue<string> received; string label;
            using (Client client = NewClient(out received, out label))
            {
                Connect(client, label);
                string guid = Guid.NewGuid().ToString();
                // The receiver label is registered nowhere, so the message stays stored on the
                // server for GetMessages and GetMessagesContent to report.
                client.SendMessage(Xml(guid, label, Guid.NewGuid() + "^VEGA5^NOWHERE", "PourPersonne"));

                // the server treats each message on its own thread: a command is sent again until its answer matches
                Func<Action, Func<string, bool>, bool> answered = (send, match) =>
                {
                    // Up to 5 rounds. Each round empties the queue first so an old answer cannot
                    // match, resends, and waits 3 s, which makes about 15 s in the worst case.
                    for (int attempt = 0; attempt < 5; attempt++)
                    {
                        string ignored;
                        while (received.TryDequeue(out ignored)) { }
                        send();
                        if (WaitFor(() => received.Any(match), 3000)) return true;
                    }
                    return false;
                };

                // "ANSWER_GetMessages_" is 19 characters, so Substring(19) is the count:
                // "ANSWER_GetMessages_3" gives 3.
                Assert.True(answered(() => client.GetNbMessagesFromServer(), m => m.StartsWith("ANSWER_GetMessages_") && int.Parse(m.Substring(19)) >= 1), "GetMessages");
                Assert.True(answered(() => client.GetMessagesContentFromServer(), m => m.StartsWith("ANSWER_GetMessagesContent_") && m.Contains(guid)), "GetMessagesContentFromServer");
                Assert.True(answered(() => client.GetClientListFromServer(), m => m.Contains("Client " + label)), "GetClientListFromServer");
                Assert.True(answered(() => client.GetMontparnasseListFromServer(), m => m.Contains("Montparnasse synsync-test-peer")), "GetMontparnasseListFromServer");
                Assert.True(answered(() => client.GetOtherClientsFromServer(), m => m.StartsWith("CLIENTINFOS:") && m.Contains(label)), "GetOtherClientsFromServer");
                Assert.True(answered(() => client.GetAllOtherClientsFromServer(), m => m.StartsWith("CLIENTINFOS:") && m.Contains(label)), "GetAllOtherClientsFromServer");
                Assert.True(answered(() => client.ForceRefreshClientsFromServer(), m => m.StartsWith("CLIENTINFOS:")), "ForceRefreshClientsFromServer");
                // Matched by equality, so only the exact text "ANSWER_ClearMessages_0" passes.
                Assert.True(answered(() => client.ClearMessagesFromServer(), m => m == "ANSWER_ClearMessages_0"), "ClearMessagesFromServer");

                // no answer: their effect is seen through the next answers
                string log = ClassConst.CheminVega(@"C:\Vega5\syncom\ServerMessages.txt");
                client.AutoLogMessages();
                // The check reads the file inside the retry loop, so every attempt both resends
                // and rereads the log.
                Assert.True(answered(() => client.GetClientListFromServer(), m => File.Exists(log) && File.ReadAllText(log).Contains("GetClientList")), "AutoLogMessages");
                client.AutoLogMessages();

                bool newMessages = false;
                NewMessages onNewMessages = () => newMessages = true;
                // A plain server event, hooked only for this step and unhooked below so the
                // handler does not stay on the shared server for later tests.
                fixture.Server.OnNewMessages += onNewMessages;
                // Addressed to the server's own GUID with command NewMessages, which is what
                // raises OnNewMessages.
                client.SendMessage(Xml(Guid.NewGuid().ToString(), label, ServerGuid, "NewMessages"));
                Assert.True(WaitFor(() => newMessages), "NewMessages");
                fixture.Server.OnNewMessages -= onNewMessages;

                string other = Guid.NewGuid().ToString();
                // A second undeliverable message, so ClearAll is checked on a message that
                // GetMessagesContent is first seen to hold.
                client.SendMessage(Xml(other, label, Guid.NewGuid() + "^VEGA5^NOWHERE", "PourPersonne"));
                Assert.True(answered(() => client.GetMessagesContentFromServer(), m => m.Contains(other)));
                client.ClearAll();
                Assert.True(answered(() => client.GetMessagesContentFromServer(), m => m.StartsWith("ANSWER_GetMessagesContent_") && !m.Contains(other)), "ClearAll");
            }
        }

        [Fact]
        public void PriorityMessageIsStoredInMessagesPrioritaires()
        {
            ConcurrentQueue<string> receivedA, receivedB; string labelA, labelB;
            using (Client a = NewClient(out receivedA, out labelA))
            using (Client b = NewClient(out receivedB, out labelB))
            {
                Connect(a, labelA);
                Connect(b, labelB);
                string guid = Guid.NewGuid().ToString();
                a.SendMessage(Xml(guid, labelA, labelB, "Urgent", true));

                // Polls the database directly: the priority flag in the XML must put exactly one
                // row for this id into MESSAGES_PRIORITAIRES.
                Assert.True(WaitFor(() => ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE = '" + guid + "'") == 1));
                // A priority message gets the same "FOUND" report as a normal one.
                Assert.True(WaitFor(() => receivedA.Contains("FOUND")));
            }
        }

        [Fact]
        public void ChatIsRelayedToTheLocalReceiver()
        {
            ConcurrentQueue<string> receivedA, receivedB; string labelA, labelB;
            using (Client a = NewClient(out receivedA, out labelA))
            using (Client b = NewClient(out receivedB, out labelB))
            {
                Connect(a, labelA);
                Connect(b, labelB);
                // The raw chat line is "CHAT:" + sender + ">" + receiver + "|" + text; the GUID in
                // the text makes the match unique to this test.
                string chat = "CHAT:" + labelA + ">" + labelB + "|bonjour " + Guid.NewGuid();
                // Send pushes the raw string, not an XML message, and B must get exactly that
                // string back.
                a.Send(chat);

                Assert.True(WaitFor(() => receivedB.Contains(chat)));
            }
        }

        [Fact]
        public void DisposeDisconnectsTheClient()
        {
            ConcurrentQueue<string> received; string label;
            // No using block here, because disposing is the step under test.
            Client client = NewClient(out received, out label);
            Connect(client, label);

            client.Dispose();

            // The server keeps the entry but marks it not alive once the client has gone.
            Assert.True(WaitFor(() => !Known(label).IsAlive));
        }

        [Fact]
        public void MessageToAKilledClientIsNotReportedFound()
        {
            ConcurrentQueue<string> received; string label;
            using (Client a = NewClient(out received, out label))
            {
                Connect(a, label);
                // a client registered on a port where nothing listens any more
                string killed = Guid.NewGuid() + "^VEGA5^KILLED";
                // A hand-made ping line, CONST_DEFAULT_CLIENT_PING|label|port, makes the server
                // list a client at a free port where nothing listens.
                a.Send(a.CONST_DEFAULT_CLIENT_PING + "|" + killed + "|" + TestRoot.PortLibre(), true);
                Assert.True(WaitFor(() => Known(killed) != null));

                a.SendMessage(Xml(Guid.NewGuid().ToString(), label, killed, "Bonjour"));

                // Expects the 3 s wait to run out: the push to the dead port fails, so no "FOUND"
                // comes back.
                Assert.False(WaitFor(() => received.Contains("FOUND"), 3000));
            }
        }

        [Fact]
        public void OldMessageCleanUpKeepsMessagesForThirtyMinutesThenReportsUndeliveredOnesNotFound()
        {
            ConcurrentQueue<string> receivedA, receivedB; string labelA, labelB;
            using (Client a = NewClient(out receivedA, out labelA))
            using (Client b = NewClient(out receivedB, out labelB))
            {
                Connect(a, labelA);
                Connect(b, labelB);
                string delivered = Guid.NewGuid().ToString(), undelivered = Guid.NewGuid().ToString();
                a.SendMessage(Xml(delivered, labelA, labelB, "Bonjour"));
                a.SendMessage(Xml(undelivered, labelA, Guid.NewGuid() + "^VEGA5^NOWHERE", "PourPersonne"));
                // Queue entries are matched whole, so "FOUND" and "NOT FOUND" are two different
                // texts, one for each message.
                Assert.True(WaitFor(() => receivedA.Contains("FOUND") && receivedA.Contains("NOT FOUND")));

                // Calls the server's private cleanup timer handler by reflection, with a null
                // sender and null args, so the cleanup runs now rather than on its timer.
                Action clean = () => typeof(Server).GetMethod("ClearOldMessagesTimer_Elapsed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fixture.Server, new object[] { null, null });
                Func<string> content = () =>
                {
                    string ignored;
                    // Emptying the queue here also drops the earlier FOUND/NOT FOUND, so the wait
                    // after the second cleanup needs a new "NOT FOUND".
                    while (receivedA.TryDequeue(out ignored)) { }
                    a.GetMessagesContentFromServer();
                    Assert.True(WaitFor(() => receivedA.Any(m => m.StartsWith("ANSWER_GetMessagesContent_"))));
                    // Returns the first content answer after the request, which lists the message
                    // GUIDs the server still holds.
                    return receivedA.First(m => m.StartsWith("ANSWER_GetMessagesContent_"));
                };

                // Both messages are just a few seconds old, so this first pass keeps them.
                clean();
                string kept = content();
                Assert.Contains(delivered, kept);
                Assert.Contains(undelivered, kept);

                // both sent 31 minutes ago
                var messages = (List<SyncMessage>)typeof(Server).GetProperty("ReceivedMessages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(fixture.Server);
                // Iterates over a copy of the matching entries and sets each send time 31 minutes
                // back, past the 30 minutes the cleanup keeps.
                foreach (SyncMessage m in messages.Where(m => m.GuidMessage == delivered || m.GuidMessage == undelivered).ToList())
                    m.SendTime = DateTime.Now.AddMinutes(-31);
                clean();
                // The old undelivered message makes the cleanup report "NOT FOUND" to its sender
                // before removing it.
                Assert.True(WaitFor(() => receivedA.Contains("NOT FOUND")));
                string left = content();
                Assert.DoesNotContain(delivered, left);
                Assert.DoesNotContain(undelivered, left);
            }
        }

        [Fact]
        public void ActivityAndStatsAreLogged()
        {
            string activity = Path.Combine(ClassConst.rep_travail, "SyncServerActivity.log");
            string stats = Path.Combine(ClassConst.rep_travail, "SyncServerStats.log");
            ConcurrentQueue<string> received; string label;
            // The client is disposed right after connecting; the log files are checked after that.
            using (Client client = NewClient(out received, out label))
                Connect(client, label);

            DateTime written;
            // The activity log holds a single date that must parse and be less than a minute old,
            // so the logger has written it recently.
            Assert.True(WaitFor(() => File.Exists(activity) && DateTime.TryParse(File.ReadAllText(activity), out written) && written > DateTime.Now.AddMinutes(-1)));
            Assert.True(WaitFor(() => File.Exists(stats) && File.ReadAllText(stats).Contains("TreatReceiveData took")));
        }
    }
}
