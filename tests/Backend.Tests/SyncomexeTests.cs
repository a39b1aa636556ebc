using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using BravaTor;
using ElsaNor;
using syncom;
using Xunit;
using static Backend.Tests.TestRoot;

namespace Backend.Tests
{
    /// <summary>
    /// syncomexe: the real syncomexe.exe runs the stations of a LAN on one machine. Station A works in the
    /// test root (the test process is its application side, a syncomexe process serves it on 127.0.0.2); station B,
    /// the local master, is a second syncomexe process with its own root on 127.0.0.3. AddGare refuses 127.0.0.1,
    /// so the stations use .2 and .3. B learns of A the way a station is recorded on the master (its MONTPARNASSES
    /// row and its message tables), written into B's database before the exchange. For the remote half, station A is
    /// the web-service master of the SOAP stand-in (stubs/ServiceDonnees).
    /// </summary>
    public class SyncomexeTests : IClassFixture<StandIns>, IDisposable
    {
        const string IpA = "127.0.0.2", IpB = "127.0.0.3";
        const string CRYPTAGE_KEY = "CRYPTAGE_KEY_PLACEHOLDER";
        // StartStopService stops every syncomexe of the machine: a second run of these tests would stop this run's
        // stations. One run at a time holds this lock, from its first syncomexe test to its end.
        static readonly FileStream UnSeulLancement = Verrouille();
        static readonly int Port = TestRoot.PortLibre(IpA);
        static readonly string GuidA = Guid.NewGuid().ToString();
        readonly string guidB = Guid.NewGuid().ToString();
        readonly string licence = new Random().Next(100000, 999999).ToString();
        readonly string racineA, racineB;
        readonly List<Process> processus = new List<Process>();
        readonly List<string[]> anciennes = new List<string[]>();
        readonly StandIns centre;
        SynCom syn;

        public SyncomexeTests(StandIns centre)
        {
            this.centre = centre;
            racineA = TestRoot.Init();
            racineB = Path.Combine(Path.GetTempPath(), "vega5-gareB-" + Guid.NewGuid().ToString("N"));
            Prepare();
        }

        // Apart from the constructor: Mono runs the type initializers of SynCom and ClassSQL when it compiles the method
        // that uses them, which must come after TestRoot.Init().
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Prepare()
        {
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            // What server-mode tests may have left in this process
            ClassConst.ModeWebService = false;
            ClassConst.rep_WsBinaire = "";
            // Station A: a plain station (no web service, not master) on 127.0.0.2; the keys are given back in Dispose.
            foreach (string[] cle in new[] { new[] { "SERVICE", "GUID", GuidA }, new[] { "SERVICE", "ADRESSE", IpA }, new[] { "SERVICE", "PORTGARE", Port.ToString() },
                new[] { "SERVICE", "NOM", "GareA" }, new[] { "SERVICE", "START", "1" }, new[] { "SERVICE", "MASTERLOCAL", "0" }, new[] { "WS", "TIMERSYNCHRODISTANTE", "300" },
                new[] { "WS", "UTILISEWS", "0" }, new[] { "WS", "MASTER", "0" }, new[] { "WS", "NOMADE", "0" }, new[] { "WS", "URLDONNEES", "http://127.0.0.1:9/ServiceDonnees.asmx" },
                new[] { "SERVICE", "EXPORTBYMESSAGE", "0" }, new[] { "SERVICE", "EXPORTMESSAGESASKING", "0" } })
            {
                anciennes.Add(new[] { cle[0], cle[1], SynCom.ms_myIni.IniReadValue(cle[0], cle[1]) });
                SynCom.ms_myIni.IniWriteValue(cle[0], cle[1], cle[2]);
            }
            SynCom.Config.Load();
            syn = new SynCom();
            foreach (string table in new[] { "MONTPARNASSES", "MESSAGES", "MESSAGES_PRIORITAIRES", "MESSAGESTRAITESRESEAU", "MESSAGESTRAITESRESEAU_PRIORITAIRES" })
                ClassSQL.Execute("DELETE FROM " + table);

            Directory.CreateDirectory(Path.Combine(racineB, "syncom"));
            File.WriteAllText(Path.Combine(racineB, "syncom", "config.ini"),
                "[SERVICE]\nAUTOKILLBD=2\nAUTOREPAREBD=0\nSTART=1\nMASTERLOCAL=1\nNOM=GareB\nGUID=" + guidB + "\nADRESSE=" + IpB + "\nPORTGARE=" + Port +
                "\n[WS]\nTIMERSYNCHRODISTANTE=300\n");
        }

        public void Dispose()
        {
            foreach (Process p in processus)
            {
                try { if (!p.HasExited) p.Kill(); p.WaitForExit(5000); } catch (Exception) { }
            }
            foreach (string[] cle in anciennes)
                SynCom.ms_myIni.IniWriteValue(cle[0], cle[1], cle[2]);
            SynCom.Config = new SynConfig();
        }

        [DllImport("libc")]
        static extern int flock(int fd, int operation);

        static FileStream Verrouille()
        {
            FileStream verrou = new FileStream(Path.Combine(Path.GetTempPath(), "backend-syncomexe-tests.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            flock((int)verrou.SafeFileHandle.DangerousGetHandle(), 2); // LOCK_EX: waits while another run holds it
            return verrou;
        }

        string Http(string ip, string demande)
        {
            return syn.httprequete("http://" + ip + ":" + Port + "/" + demande);
        }

        /// <summary>Starts syncomexe.exe on a root, as startSyncomexe does (no argument), and waits for its station server.</summary>
        Process Syncomexe(string racine, string ip)
        {
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "syncomexe.exe")) { UseShellExecute = false };
            psi.EnvironmentVariables["VEGA5_ROOT"] = racine;
            Process p = Process.Start(psi);
            processus.Add(p);
            Assert.True(Attendre(() => Http(ip, "TEST") == "OK"), "syncomexe does not answer on " + ip + " in " + racine);
            return p;
        }

        int SqlB(string sql)
        {
            using (SqlCeConnection con = new SqlCeConnection("Data Source=" + Path.Combine(racineB, "syncom", "DB.sdf")))
            {
                con.Open();
                using (SqlCeCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    if (sql.StartsWith("SELECT")) return Convert.ToInt32(cmd.ExecuteScalar());
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Starts master B knowing station A and one application of its own; A records B through AddGare.</summary>
        string DemarreGares(bool avecA = true)
        {
            Syncomexe(racineB, IpB);
            Assert.True(Attendre(() => { try { return SqlB("SELECT COUNT(*) FROM VERSION WHERE IDVERSION = '1.9'") == 1; } catch (Exception) { return false; } }), "no database on B");
            string appB = Guid.NewGuid() + "^VEGA5^" + licence;
            SqlB("INSERT INTO APPLICATIONS (APPLICATION) VALUES('" + appB + "')");
            SqlB("INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID, NOM, DATEDERNIERCONTACT) VALUES ('" + IpA + "','" + GuidA + "','GareA', GETDATE())");
            SqlB("CREATE TABLE \"MESSAGES_" + GuidA + "\" ( IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY)");
            SqlB("CREATE TABLE \"MESSAGESTRAITESRESEAU_" + GuidA + "\" (IDMESSAGE NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL)");
            syn.AddGare(IpB, guidB);
            if (avecA) Syncomexe(racineA, IpA);
            return appB;
        }

        /// <summary>An application of station A posts a message (with a binary when a file is given).</summary>
        string Poste(bool prio = false, string fichier = null)
        {
            string app = Guid.NewGuid() + "^VEGA5^" + licence;
            Assert.True(syn.ApplicationEnregistre(app));
            string id = Guid.NewGuid().ToString();
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, app, "1", "VEGA5^" + licence, "", fichier == null ? "TEST" : "BINAIRE_Add", 1, prio);
            if (fichier != null) syn.xml_addItem(id, "FICHIER", fichier, "1");
            Assert.Equal("OK", syn.MessagePoste(app, syn.xml_getXML(), prio));
            return id;
        }

        string Message(string id, string emetteur, string destinataire)
        {
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, emetteur, "1.0", destinataire, "", "TEST_Add", 0);
            syn.xml_addItem(id, "CHAMP", "valeur", "1");
            return syn.xml_getXML();
        }

        static string Crypte(string valeur)
        {
            return SynSecure.Crypte.CrypteChaine(valeur, CRYPTAGE_KEY, CRYPTAGE_KEY);
        }

        [Fact]
        public void WebServiceMasterSendsToTheServerAndReceivesFromIt()
        {
            SynCom.ms_myIni.IniWriteValue("WS", "MASTER", "1");
            SynCom.ms_myIni.IniWriteValue("WS", "URLDONNEES", centre.UrlDonnees);
            SynCom.Config = new SynConfig();
            string distante = Guid.NewGuid() + "^MOBILE^" + licence;
            Assert.True(syn.ApplicationEnregistre(distante));
            Assert.True(syn.EnregistreApplicationOnWS());
            Assert.True(syn.ApplicationDesenregistre(distante));
            string locale = Guid.NewGuid() + "^VEGA5^" + licence;
            Assert.True(syn.ApplicationEnregistre(locale));
            Assert.True(syn.EnregistreApplicationOnWS());
            Assert.Equal("OK", syn.MessagePoste(locale, Message(Guid.NewGuid().ToString(), locale, distante)));

            Syncomexe(racineA, IpA);
            Assert.True(Attendre(() => syn.getNbMessagesOnWS(distante) == 1), "the message did not reach the server");

            string retour = Guid.NewGuid().ToString();
            new ServiceDonnees { Url = centre.UrlDonnees }.MessagesPoste(Crypte(SynSecure.Secure.GetMotDePasseWS()), Crypte(Message(retour, distante, locale)), Crypte(distante), false);
            Assert.True(Attendre(() => syn.MessageReception(locale).Contains(retour)), "the message queued on the server did not arrive");
        }

        [Fact]
        public void StationServerAnswersTheJ7Jobs()
        {
            string appB = DemarreGares(false);

            Assert.Equal(1, ClassSQL.NbEnreg("SELECT COUNT(*) FROM MONTPARNASSES WHERE GUID = '" + guidB + "' AND MONTPARNASSE = '" + IpB + "' AND NOM = 'GareB'"));
            Assert.Contains("$" + guidB + "^" + IpB + "^True^" + Environment.MachineName + "^", syn.StateSynchroNetwork(0));
            syn.SaveApplicationToOneGare(IpB);
            Assert.Equal(IpB, SynCom.ms_myIni.IniReadValue("APPLICATIONS", appB.Split('^')[0]));
            Assert.Equal("OUI", Http(IpB, "ESTMASTER:"));
            Assert.Equal("0", Http(IpB, "NBMESSAGESMONTPARNASSES?" + GuidA));
            Assert.Equal("", Http(IpB, "MD5:" + Guid.NewGuid()));
            // A name given on a station goes to its master.
            Assert.True(syn.UpdateApplicationName(appB, "Accueil"));
            Assert.Equal(1, SqlB("SELECT COUNT(*) FROM APPLICATIONS WHERE APPLICATION = '" + appB + "' AND NAME = 'Accueil'"));
        }

        [Fact]
        public void StationServerAnswersTestWhileAnotherRequestIsStillAnswered()
        {
            DemarreGares(false);
            SqlB("INSERT INTO \"MESSAGES_" + GuidA + "\" (IDMESSAGE, TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE) VALUES ('x','1','e',GETDATE(),'" + Message(Guid.NewGuid().ToString(), "e", "d") + "')");
            // Nothing answers on station A's address: B's export stays open while it tells A that the file is ready.
            TcpListener muette = new TcpListener(IPAddress.Parse(IpA), Port);
            muette.Start();
            try
            {
                Thread export = new Thread(() => Http(IpB, "EXPORTMESSAGES?" + GuidA)) { IsBackground = true };
                export.Start();
                Assert.True(Attendre(() => muette.Pending()), "B does not call A back");

                Stopwatch chrono = Stopwatch.StartNew();
                Assert.Equal("OK", Http(IpB, "TEST"));
                Assert.True(chrono.ElapsedMilliseconds < 2000 && export.IsAlive, "/TEST waited " + chrono.ElapsedMilliseconds + " ms");
            }
            finally
            {
                muette.Stop();
            }
        }

        [Fact]
        public void ReceiptFileLeftOverIsSentOnTheNextPull()
        {
            DemarreGares(false);
            // Station A's server serves its receipt files; the test pulls as A, so A's syncomexe knows no station.
            ClassSQL.Execute("DELETE FROM MONTPARNASSES");
            Syncomexe(racineA, IpA);
            string app = Guid.NewGuid() + "^VEGA5^" + licence;
            Assert.True(syn.ApplicationEnregistre(app));
            string id = Guid.NewGuid().ToString();
            SqlB("INSERT INTO \"MESSAGES_" + GuidA + "\" (IDMESSAGE, TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE) VALUES ('" + id + "','1','e',GETDATE(),'" + Message(id, Guid.NewGuid() + "^VEGA5^" + licence, app) + "')");
            string reste = Guid.NewGuid().ToString();
            string dossierAck = Path.Combine(ClassConst.rep_binaire(), ClassConst.rep_Ack);
            Directory.CreateDirectory(dossierAck);
            File.WriteAllText(Path.Combine(dossierAck, "AckTo_" + guidB + "_20260101-000000.ack"), reste);
            SynCom.ms_myIni.IniWriteValue("SERVICE", "EXPORTBYMESSAGE", "1");
            SynCom.ms_myIni.IniWriteValue("SERVICE", "EXPORTMESSAGESASKING", "1");
            SynCom.Config = new SynConfig();
            // B knows its stations by address: A's requests leave from A's address, as from A's own machine.
            ServicePoint versB = ServicePointManager.FindServicePoint(new Uri("http://" + IpB + ":" + Port + "/"));
            versB.BindIPEndPointDelegate = (point, distant, essai) => new IPEndPoint(IPAddress.Parse(IpA), 0);
            try
            {
                syn.GetMessagesFromGare(syn, new SynGare { ip = IpB, guid = guidB });
            }
            finally
            {
                versB.BindIPEndPointDelegate = null;
            }

            Assert.Equal(1, SqlB("SELECT COUNT(*) FROM \"MESSAGESTRAITESRESEAU_" + GuidA + "\" WHERE IDMESSAGE = '" + reste + "'"));
            Assert.Empty(Directory.GetFiles(dossierAck));
        }

        [Fact]
        public void MessageWithBinaryPostedOnAStationReachesTheMasterAndIsAcknowledged()
        {
            DemarreGares();
            string fichier = Path.Combine(racineA, "piece-" + Guid.NewGuid() + ".bin");
            byte[] contenu = new byte[50000];
            new Random().NextBytes(contenu);
            File.WriteAllBytes(fichier, contenu);

            string id = Poste(false, fichier);

            Assert.True(Attendre(() => ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGESTRAITESRESEAU WHERE IDMESSAGE = '" + id + "' AND MONTPARNASSE = '" + guidB + "'") == 1), "no acknowledgement from the master");
            Assert.Equal(1, SqlB("SELECT COUNT(*) FROM MESSAGES WHERE IDMESSAGE = '" + id + "'"));
            Assert.Equal(contenu, File.ReadAllBytes(Path.Combine(racineB, "syncom", "binaires", id)));
            Assert.Equal("OUI", Http(IpB, "BASE:" + id));
        }

        [Fact]
        public void PriorityMessageReachesTheMasterAndIsAcknowledged()
        {
            DemarreGares();
            string id = Poste(true);

            Assert.True(Attendre(() => ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGESTRAITESRESEAU_PRIORITAIRES WHERE IDMESSAGE = '" + id + "' AND MONTPARNASSE = '" + guidB + "'") == 1), "no acknowledgement from the master");
            Assert.Equal(1, SqlB("SELECT COUNT(*) FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE = '" + id + "'"));
        }

        [Fact]
        public void PurgeOnAStationAsksTheMaster()
        {
            DemarreGares();
            string id = Poste();
            Assert.True(Attendre(() => ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGESTRAITESRESEAU WHERE IDMESSAGE = '" + id + "'") == 1));
            // Station A's server stops and its receipt is lost: only the master's answer to /BASE: lets A delete the message.
            processus[1].Kill();
            processus[1].WaitForExit();
            ClassSQL.Execute("DELETE FROM MESSAGESTRAITESRESEAU");

            Assert.Equal(1, syn.purgeBDD(true));
            Assert.False(syn.MessageEstPresent(id));

            // No master answers: nothing may be deleted.
            processus[0].Kill();
            processus[0].WaitForExit();
            Poste();
            Assert.Equal(-1, syn.purgeBDD(true));
        }

        [Fact]
        public void StartStopServiceStartsAndStopsSyncomexe()
        {
            // The programs sit in rep_program(), the root, as in c:\Vega5\ on Windows.
            List<string> liens = new List<string>();
            foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                if (f.EndsWith(".exe") || f.EndsWith(".dll") || f.EndsWith(".so") || f.EndsWith(".config"))
                    liens.Add(f);
            Process.Start(new ProcessStartInfo("ln", "-s \"" + string.Join("\" \"", liens) + "\" \"" + racineA + "\"") { UseShellExecute = false }).WaitForExit();
            try
            {
                syn.StartStopService(true);
                Assert.True(Attendre(() => Http(IpA, "TEST") == "OK"), "syncomexe not started");

                syn.StartStopService(false);
                Assert.True(Attendre(() => !syn.IsStarted("syncomexe") && Http(IpA, "TEST") == ""), "syncomexe not stopped");
                Assert.Equal("0", SynCom.ms_myIni.IniReadValue("SERVICE", "START"));
            }
            finally
            {
                foreach (string f in liens) File.Delete(Path.Combine(racineA, Path.GetFileName(f)));
                SynCom.ms_myIni.IniWriteValue("SERVICE", "START", "1");
            }
        }

        [Fact]
        public void SyncomexeEndsWhenTheServiceIsSwitchedOff()
        {
            Process p = Syncomexe(racineB, IpB);

            new IniFile(Path.Combine(racineB, "syncom", "config.ini")).IniWriteValue("SERVICE", "START", "0");

            Assert.True(p.WaitForExit(20000));
        }
    }
}
