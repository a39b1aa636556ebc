/*
 * Drives the syncom library through SynCom the way a host application does, against the local SQL
 * Compact database in the test root. Each test gets a new class instance, so the constructor
 * resets config.ini: the web-service addresses point at a closed loopback port and SERVICE/START
 * is 0. It then builds a SynCom and takes a licence from SyncomTests. Registered and Post are the
 * two steps most tests build on: register an application name, then post one signed XML message
 * and check for "OK". Tests that change shared ini keys, static fields or the culture put them
 * back in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using BravaTor;
using ElsaNor;
using syncom;
using Xunit;
using static Backend.Tests.SyncomTests;

namespace Backend.Tests
{
    /// <summary>
    /// syncom's local jobs, each through SynCom as a host application calls it, on the local database in the
    /// temporary root; then the rules they rest on.
    /// </summary>
    public class SyncomLocalTests
    {
        /// <summary>
        /// A new SynCom for each test, because xUnit creates the class once per test.
        /// </summary>
        readonly SynCom syn;
        /// <summary>
        /// The licence code, used as the licence part of every application name and receiver built
        /// below.
        /// </summary>
        readonly string lic;

        public SyncomLocalTests()
        {
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            // No test may reach an address that the code names: the remote services point at a closed loopback port.
            IniFile ini = new IniFile(ClassConst.rep_travail + "config.ini");
            ini.IniWriteValue("WS", "URLDONNEES", "http://127.0.0.1:9/ServiceDonnees.asmx");
            ini.IniWriteValue("WS", "URLMAINTENANCE", "http://127.0.0.1:9/WcfRemoteSynchoMaintenance.svc");
            // The tests are the host application: syncomexe is not started from them (SERVICE/START).
            ini.IniWriteValue("SERVICE", "START", "0");
            syn = new SynCom();
            lic = Licence();
        }

        string Registered(string logiciel)
        {
            // App builds the full application name from software and licence; registration must
            // succeed before that name can post or receive.
            string app = App(logiciel, lic);
            Assert.True(syn.ApplicationEnregistre(app));
            return app;
        }

        string Post(string emetteur, string destinataire, bool prio = false)
        {
            // The builder is reset first so the XML holds only this one message.
            string id = syn.GetGuid();
            syn.xml_RAZMessage();
            // The receivers used with Post are "software^licence" strings such as "LOGB^" + lic,
            // with version "1.0", an empty session and command TEST_Add.
            syn.xml_addMessage(id, emetteur, "1.0", destinataire, "", "TEST_Add", 0, prio);
            syn.xml_addItem(id, "CHAMP", "valeur", "1");
            // MessagePoste answers "OK" when it stores the message. Any other text is a refusal,
            // which fails the test here.
            Assert.Equal("OK", syn.MessagePoste(emetteur, syn.xml_getXML(), prio));
            return id;
        }

        // Job 1
        [Fact]
        public void PostStoresNormalPriorityAndBinaryMessagesAndRefusesUnsignedOrUnregistered()
        {
            // B is registered too, so its software exists as a receiver.
            string a = Registered("LOGA"), b = Registered("LOGB");
            string normal = Post(a, "LOGB^" + lic);
            Assert.True(syn.MessageEstPresent(normal));
            // Read before the priority post, so the check below counts just the one message it
            // adds.
            int prio = syn.getNbMessagesPrioritaires();
            Post(a, "LOGB^" + lic, true);
            Assert.Equal(prio + 1, syn.getNbMessagesPrioritaires());

            // A random file name in the test root, so repeated runs never clash.
            string fichier = Path.Combine(TestRoot.Init(), "piece-" + Guid.NewGuid() + ".bin");
            File.WriteAllBytes(fichier, new byte[] { 1, 2, 3, 4 });
            string bin = syn.GetGuid();
            syn.xml_RAZMessage();
            syn.xml_addMessage(bin, a, "1.0", "LOGB^" + lic, "", "BINAIRE_Add", 0);
            syn.xml_addItem(bin, "FICHIER", fichier, "1");
            Assert.Equal("OK", syn.MessagePoste(a, syn.xml_getXML()));
            // Posting a BINAIRE_Add whose FICHIER item names a file copies that file's bytes to
            // the binary folder, under the message id.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(ClassConst.rep_binaire(false) + bin));

            string signe = Message(syn, syn.GetGuid(), a, "LOGB^" + lic);
            string id = syn.GetGuid();
            // The signature attribute is replaced with "x", so the message no longer matches its
            // signature and must be refused and not stored.
            string nonSigne = System.Text.RegularExpressions.Regex.Replace(Message(syn, id, a, "LOGB^" + lic), "signature=\"[^\"]*\"", "signature=\"x\"");
            Assert.NotEqual("OK", syn.MessagePoste(a, nonSigne));
            Assert.False(syn.MessageEstPresent(id));
            // A validly signed message from an unregistered name is refused with a text that
            // starts "Application non enregistrée".
            Assert.StartsWith("Application non enregistrée", syn.MessagePoste(App("LOGX", lic), signe));
        }

        // Job 2
        [Fact]
        public void ReceiveReadCountMarkUnreadAndAcknowledgeWithCursors()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            string id = Post(a, "LOGB^" + lic);
            // MessageLire finds a message by its id alone.
            Assert.Contains(id, syn.MessageLire(id));

            Assert.Contains(id, syn.MessageReception(b));
            // With nothing treated yet, the cursor matches the next message id that
            // GetNextIDMessageForThisApplication gives for B.
            long curseur = syn.GetCurseur(b);
            Assert.Equal(curseur, syn.GetNextIDMessageForThisApplication(b, true));
            // Once B has treated it, the message leaves B's reception list; marking it unread
            // brings it back.
            Assert.True(syn.MessageTraite(b, id));
            Assert.DoesNotContain(id, syn.MessageReception(b));
            syn.MessageMarquerNonLu(b, id);
            Assert.Contains(id, syn.MessageReception(b));
            syn.SetCurseur(b, 42);
            Assert.Equal(42, syn.GetCurseur(b));
            // A reset puts the cursor back to 0, whatever SetCurseur wrote.
            syn.ResetCurseur(b);
            Assert.Equal(0, syn.GetCurseur(b));

            // Priority messages have a separate reception and treat path, checked the same way.
            string prio = Post(a, "LOGB^" + lic, true);
            Assert.Contains(prio, syn.MessagePrioritaireReception(b));
            Assert.True(syn.MessagePrioritaireTraite(b, prio));
            Assert.DoesNotContain(prio, syn.MessagePrioritaireReception(b));
        }

        // Job 3
        [Fact]
        public void BuildAndReadMessageXml()
        {
            string id = syn.GetGuid();
            // The name has three ^-separated parts: get_Guid gives "g", get_Logiciel "LOGA^" +
            // lic, and get_Licence the licence.
            string app = "g^LOGA^" + lic;
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, app, "2.5", "LOGB^" + lic, "session", "FICHE_Add", 0);
            // The value is HTML-encoded going in and decoded coming out, so "a<b&c" survives the
            // XML round trip.
            syn.xml_addItem(id, "NOM", syn.HTMLencode("a<b&c"), "1");
            string xml = syn.xml_getXML();

            syn.xml_RAZMessage();
            syn.xml_LoadMessage(xml);
            // xml_getMessages joins the loaded message ids with '^'; with one message loaded, the
            // first field is its id.
            Assert.Equal(id, syn.xml_getMessages().Split('^')[0]);
            Assert.Equal(app, syn.xml_getSender(id));
            Assert.Equal("LOGB^" + lic, syn.xml_getReceiver(id));
            Assert.Equal("session", syn.xml_getSession(id));
            Assert.Equal("2.5", syn.xml_getVersionEmetteur(id));
            Assert.Equal("FICHE_Add", syn.xml_getCommand(id));
            Assert.Equal("a<b&c", syn.HTMLdecode(syn.xml_getValue(id, "NOM")));
            // HTMLencode also turns an apostrophe into &rsquo; and CRLF into <br>, so "l'a\r\nb"
            // becomes "l&rsquo;a<br>b".
            Assert.Equal("l&rsquo;a<br>b", syn.HTMLencode("l'a\r\nb"));
            Assert.Equal(id + ".xml", syn.GetNomFichierXML(id));
            Assert.Equal("LOGA^" + lic, syn.get_Logiciel(app));
            Assert.Equal(lic, syn.get_Licence(app));
            Assert.Equal("g", syn.get_Guid(app));
        }

        // Job 4
        [Fact]
        public void ApplicationRegistry()
        {
            string a = App("LOGA", lic);
            Assert.False(syn.ApplicationEstEnregistre(a));
            Assert.True(syn.ApplicationEnregistre(a));
            Assert.True(syn.ApplicationEstEnregistre(a));
            // GetApplications lists each registered name followed by '$'.
            Assert.Contains(a + "$", syn.GetApplications());
            // A name with no licence part is neither registered nor found as registered.
            SynApplicationMetier refusee = new SynApplicationMetier("g^LOGA", true, syn);
            Assert.False(refusee.Enregistre());
            Assert.False(refusee.EstEnregistre());
            // Giving the software, the licence and an empty third argument yields the full name
            // registered above.
            Assert.Equal(a, syn.GetNomLogiciel("LOGA", lic, ""));
            Assert.True(syn.UpdateApplicationName(a, "Poste d'accueil", false, false));
            Assert.Equal("Poste d'accueil", syn.GetApplicationName(a));

            // Names written by SaveNoRegister come back from GetApplicationNoRegister as lines
            // starting with name + "$".
            new SynRegister.SynRegister().SaveNoRegister(a + "-x");
            Assert.Contains(syn.GetApplicationNoRegister(), l => l.StartsWith(a + "-x$"));
            Assert.True(syn.DeleteApplicationNoRegister(a + "-x"));
            Assert.DoesNotContain(syn.GetApplicationNoRegister(), l => l.StartsWith(a + "-x$"));

            string ancienne = Registered("LOGB");
            // Moving the last contact 30 days back makes this application dead for
            // PurgeDeadApplications. A, contacted just now, stays registered.
            ClassSQL.Execute("UPDATE APPLICATIONS SET DATEDERNIERCONTACT = DATEADD(day, -30, GETDATE()) WHERE APPLICATION = '" + ancienne + "'");
            syn.PurgeDeadApplications();
            Assert.False(syn.ApplicationEstEnregistre(ancienne));
            Assert.True(syn.ApplicationEstEnregistre(a));

            Assert.True(syn.ApplicationDesenregistre(a));
            Assert.False(syn.ApplicationEstEnregistre(a));
        }

        // Job 5
        [Fact]
        public void SharingAndGroups()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            Assert.False(syn.ApplicationsSontCollaboratifs(a, b));
            Assert.True(syn.PartageAjoute(a, b));
            // Sharing was added as (a, b) and is checked as (b, a), so it works both ways.
            Assert.True(syn.ApplicationsSontCollaboratifs(b, a));
            // Shares are looked up by "software^licence", and each side lists the other.
            Assert.Equal(new[] { "LOGB^" + lic }, syn.GetPartages("LOGA^" + lic));
            Assert.Equal("LOGA^" + lic, syn.GetPartagesForWindev("LOGB^" + lic));
            Assert.Contains(syn.GetAllPartages(), p => p.Application1 == "LOGA^" + lic && p.Application2 == "LOGB^" + lic);
            Assert.True(syn.PartageSupprime(a, b));
            Assert.False(syn.ApplicationsSontCollaboratifs(a, b));
            Assert.Equal("VEGA^", syn.GetGroupes("VEGA5"));
        }

        // Job 6
        [Fact]
        public void StationListAndRolesKeptLocally()
        {
            // The station's own address is saved so the finally block can put it back.
            string guid = Guid.NewGuid().ToString(), adresse = SynCom.ms_myIni.IniReadValue("SERVICE", "ADRESSE");
            syn.AddGare("127.0.0.2", guid);
            try
            {
                Assert.Contains("127.0.0.2$", syn.get_gares());
                // A message recorded twice for a station is kept once in that station's table (a local master's).
                Assert.True(ClassSQL.CreateTableMessageMontparnasse(guid));
                string a = Registered("LOGA"), pour = syn.GetGuid();
                Registered("LOGB");
                SynMessage m = new SynMessage(pour, a, "LOGB^" + lic, Message(syn, pour, a, "LOGB^" + lic), syn);
                // With the station GUID, Enregistre writes to that station's table. The same
                // message recorded twice gives OK, then DEJAPRESENT.
                Assert.Equal(SynMessage.AjoutBase.OK, m.Enregistre(false, true, false, guid));
                Assert.Equal(SynMessage.AjoutBase.DEJAPRESENT, m.Enregistre(false, true, false, guid));
                // The table name is double-quoted because the GUID contains hyphens.
                Assert.Equal(1, ClassSQL.NbEnreg("SELECT COUNT(*) FROM \"MESSAGES_" + guid + "\" WHERE IDMESSAGE = '" + pour + "'"));
                Assert.Contains(syn.GetMontparnasses(), g => g.guid == guid && g.ip == "127.0.0.2");
                Assert.Equal(guid, syn.GetMontparnassesByIP("127.0.0.2").guid);
                Assert.Equal("127.0.0.2", syn.GetMontparnassesByGUID(guid).ip);
                // Moving the station's last contact back 30 days lets PurgeDeadMontparnasses
                // remove it.
                ClassSQL.Execute("UPDATE MONTPARNASSES SET DATEDERNIERCONTACT = DATEADD(day, -30, GETDATE()) WHERE GUID = '" + guid + "'");
                syn.PurgeDeadMontparnasses();
                Assert.Null(syn.GetMontparnassesByGUID(guid));
                // Added again so that deleteGare by IP has a station to remove.
                syn.AddGare("127.0.0.2", guid);
                syn.deleteGare("127.0.0.2");
                Assert.Null(syn.GetMontparnassesByIP("127.0.0.2"));

                syn.SetLocalMaster(true);
                Assert.True(syn.IsLocalMaster());
                syn.SetWsMaster(true);
                Assert.True(syn.IsWSMaster());
                // A web-service master is the local master, even without SERVICE/MASTERLOCAL.
                SynCom.ms_myIni.IniWriteValue("SERVICE", "MASTERLOCAL", "");
                Assert.True(new SynConfig().LocalMaster);
                syn.SetWsMaster(false);
                Assert.False(syn.IsWSMaster());
                Assert.False(syn.ModePermissif());
                Assert.False(syn.IsSlowMachine());
                syn.SetSlowMachine(true);
                Assert.True(syn.IsSlowMachine());
                syn.SetSlowMachine(false);

                // The station's own address, written after the start, is read in this process.
                SynCom.ms_myIni.IniWriteValue("SERVICE", "ADRESSE", "127.0.0.2");
                // get_IpFromHost for this machine's own name returns the ADRESSE just written, not
                // a value read at start-up.
                Assert.Equal("127.0.0.2", syn.get_IpFromHost(System.Net.Dns.GetHostName()));
            }
            finally
            {
                // Puts back the address, station and both master flags, so the IsLocalMaster check
                // after the block sees them cleared.
                SynCom.ms_myIni.IniWriteValue("SERVICE", "ADRESSE", adresse);
                syn.deleteGare("127.0.0.2");
                syn.SetWsMaster(false);
                syn.SetLocalMaster(false);
            }
            Assert.False(syn.IsLocalMaster());
        }

        // Job 7
        [Fact]
        public void PurgesAndMaintenance()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The machine culture is saved first; the date loop below runs under it and then under
            // fr-FR.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            // The purges run with the local master flag set, which the finally block clears.
            syn.SetLocalMaster(true);
            try
            {
                // The purges look at every message and every known station: both start empty.
                ClassSQL.Execute("DELETE FROM MESSAGES");
                ClassSQL.Execute("DELETE FROM MONTPARNASSES");
                string a = Registered("LOGA"), b = Registered("LOGB");
                string lu = Post(a, "LOGB^" + lic);
                // B treats the message, which makes it a read message that purgeBDD may remove.
                Assert.True(syn.MessageTraite(b, lu));
                // While a purge runs (its guard set), the priority purge leaves that guard alone.
                System.Reflection.FieldInfo garde = typeof(SynCom).GetField("ms_bo_purgestart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                garde.SetValue(null, true);
                syn.purgeMessagePrioritaire();
                // The guard is still set after purgeMessagePrioritaire, so purgeBDD purges
                // nothing.
                Assert.Equal(0, syn.purgeBDD(true));
                garde.SetValue(null, false);
                // With the guard cleared, purgeBDD removes the one read message.
                Assert.Equal(1, syn.purgeBDD(true));
                Assert.False(syn.MessageEstPresent(lu), "purgeBDD");

                // The processed row of a purged message goes, its left-over binary too.
                Assert.True(syn.purgeMessageTraites(100) >= 1);
                Assert.Equal(0, ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE = '" + lu + "'"));
                // A binary file named after the purged message is created by hand.
                // SearchBinariesWithoutMessage(true) must not list it, yet purgeBinaire must
                // delete it.
                File.WriteAllText(ClassConst.rep_binaire(false) + lu, "reste");
                Assert.DoesNotContain(lu, syn.SearchBinariesWithoutMessage(true));
                syn.purgeBinaire();
                Assert.False(File.Exists(ClassConst.rep_binaire(false) + lu), "purgeBinaire");
                Assert.True(syn.ClearArchives());
                Assert.Equal(0, ClassSQL.NbEnreg("SELECT COUNT(*) FROM ARCHIVES"));

                // Messages older than 15 days go, today's stay; old work files move to histo\<date>\, today's stay,
                // on the machine's culture and under fr-FR.
                foreach (CultureInfo c in new[] { culture, new CultureInfo("fr-FR") })
                {
                    CultureInfo.CurrentCulture = c;
                    string vieux = Post(a, "LOGB^" + lic), neuf = Post(a, "LOGB^" + lic);
                    // Twenty days back is past the 15 days the purge keeps; neuf keeps today's
                    // date.
                    ClassSQL.Execute("UPDATE MESSAGES SET DATEMESSAGE = DATEADD(day, -20, GETDATE()) WHERE IDMESSAGE = '" + vieux + "'");
                    // Work files carry a yyyyMMdd prefix. The 20200101 one must move to
                    // histo\20200101\, while today's stays in place.
                    string fichier = ClassConst.rep_travail + "20200101-" + vieux + ".xml";
                    string recent = ClassConst.rep_travail + DateTime.Today.ToString("yyyyMMdd") + "-" + neuf + ".xml";
                    File.WriteAllText(fichier, "<SyncCom/>");
                    File.WriteAllText(recent, "<SyncCom/>");
                    syn.purgeMessageQuandToutLu(vieux, b);
                    Assert.False(syn.MessageEstPresent(vieux), "purgeMessageQuandToutLu " + c.Name);
                    Assert.True(syn.MessageEstPresent(neuf), "purgeMessageQuandToutLu today " + c.Name);
                    Assert.True(File.Exists(Path.Combine(ClassConst.rep_histo() + "20200101", "20200101-" + vieux + ".xml")));
                    Assert.True(File.Exists(recent), "today's work file " + c.Name);
                }

                // A log named for 400 days ago is purged. LogConnexionServeurDistant.log has no
                // date in its name and stays.
                string log = Path.Combine(ClassConst.rep_log, DateTime.Now.AddDays(-400).ToString("yyyyMMdd") + "-log.txt");
                File.WriteAllText(log, "ancien");
                File.WriteAllText(ClassConst.rep_log + "LogConnexionServeurDistant.log", "garde");
                syn.purgeLogs();
                Assert.False(File.Exists(log), "purgeLogs");
                Assert.True(File.Exists(ClassConst.rep_log + "LogConnexionServeurDistant.log"));
                syn.OptimiseDatabase();
                // OptimiseDatabase must leave the registrations in place.
                Assert.True(syn.ApplicationEstEnregistre(a));
            }
            finally
            {
                syn.SetLocalMaster(false);
                CultureInfo.CurrentCulture = culture;
            }
        }

        // Rule: a purge keeps unread messages.
        [Fact]
        public void PurgeKeepsUnreadMessages()
        {
            syn.SetLocalMaster(true);
            try
            {
                // The table is emptied so the purge count of 0 covers only this test's message.
                ClassSQL.Execute("DELETE FROM MESSAGES");
                string a = Registered("LOGA"), b = Registered("LOGB");
                string id = Post(a, "LOGB^" + lic);
                // Nobody has treated the message, so purgeBDD keeps it.
                Assert.Equal(0, syn.purgeBDD(true));
                Assert.True(syn.MessageEstPresent(id));
            }
            finally
            {
                syn.SetLocalMaster(false);
            }
        }

        // Job 8
        [Fact]
        public void LocalRecordLocks()
        {
            // The file name carries the licence, so these locks are kept apart from other tests'
            // locks.
            string a = App("LOGA", lic), b = App("LOGB", lic), fichier = "CLIENTS" + lic;
            // The arguments are source application, destination application, record "12", file and
            // folder; the returned lock id is what the destination is shown.
            string idLock = syn.SaveLockRecordingLocal(a, b, "12", fichier, "c:\\vega5\\fichiers");
            Assert.True(syn.ExistLockLocal(idLock));
            Assert.Contains(idLock, syn.GetRecordingLockLocal(b));
            string second = syn.SaveLockRecordingLocal(a, b, "13", fichier, "c:\\vega5\\fichiers");
            // Both locks are counted against the file, one for record 12 and one for record 13.
            Assert.Equal(2, syn.GetNbLocalLockForOneFile(fichier));
            Assert.Equal(0, syn.GetNbLocalLockForOneFile(fichier, a));

            // Unlocking by id needs the destination and the source, in that order; unlocking by
            // record needs the record, the file and the destination.
            Assert.True(syn.UnLockRecordingLocalById(idLock, b, a));
            Assert.True(syn.UnLockRecordingLocal("13", fichier, b));
            Assert.Equal(0, syn.GetNbLocalLockForOneFile(fichier));
        }

        // Rule: a lock is found only for its destination.
        [Fact]
        public void LockIsFoundOnlyForItsDestination()
        {
            string a = App("LOGA", lic), b = App("LOGB", lic), c = App("LOGC", lic);
            string idLock = syn.SaveLockRecordingLocal(a, b, "7", "FICHE" + lic, "c:\\vega5");
            Assert.Contains(idLock, syn.GetRecordingLockLocal(b));
            // C is not the lock's destination: it neither sees the lock nor can remove it, so the
            // file's count stays at 1.
            Assert.DoesNotContain(idLock, syn.GetRecordingLockLocal(c));
            Assert.False(syn.UnLockRecordingLocalById(idLock, c, a));
            Assert.Equal(1, syn.GetNbLocalLockForOneFile("FICHE" + lic));
        }

        // Job 9
        [Fact]
        public void FolderWatcherTurnsFileChangesIntoBinaryMessages()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            // The subfolder sits under the watched root, so a change in it is reported.
            string dossier = Path.Combine(ClassConst.rep_VegaFiles, "w" + lic);
            Directory.CreateDirectory(dossier);
            syn.FileWatch(a, "LOGB^" + lic, "1.0", ClassConst.rep_VegaFiles);
            string fichier = Path.Combine(dossier, "note.doc");
            // The watcher starts in the background: the file is written again until a message shows.
            for (int i = 0; i < 20 && ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGES WHERE EMETTEUR = '" + a + "'") == 0; i++)
            {
                File.WriteAllText(Path.Combine(ClassConst.rep_VegaFiles, "test.txt"), "ignoré " + i);
                File.WriteAllText(fichier, "contenu " + i);
                System.Threading.Thread.Sleep(500);
            }
            string sql = "SELECT MESSAGE FROM MESSAGES WHERE EMETTEUR = '" + a + "'";
            var messages = ClassSQL.ExecuteAvecRetour(sql).Select(r => r[0].ToString()).ToList();
            // The message is a BINAIRE_Add that names the changed file's full path.
            Assert.Contains(messages, m => m.Contains("BINAIRE_Add") && m.Contains(fichier));
            Assert.DoesNotContain(messages, m => m.Contains("test.txt"));
        }

        // Rules: each watcher's recipient gets its message of one file; under Mono a rename comes as Created and Deleted at
        // once; every file saved in one second and both halves of a rename get their message; a (Windows) rename goes
        // through the ignore rules.
        [Fact]
        public void FolderWatcherPostsEveryEventForEachRecipientButNoIgnoredRename()
        {
            string a = Registered("LOGA"), b = Registered("LOGB"), c = Registered("LOGC");
            string dossier = Path.Combine(TestRoot.Init(), "veille" + lic);
            Directory.CreateDirectory(dossier);
            // Two watchers on one folder with different recipients: one made through SynCom, for
            // B, and one made directly, for C.
            syn.FileWatch(a, "LOGB^" + lic, "1.0", dossier);
            FileWatch second = new FileWatch(syn, a, "LOGC^" + lic, "1.0", dossier);
            string compte = "SELECT COUNT(*) FROM MESSAGES WHERE EMETTEUR = '" + a + "'";
            // Waits up to 20 s until the sender has at least n stored messages.
            Action<int> attendre = n => TestRoot.Attendre(() => ClassSQL.NbEnreg(compte) >= n, 20);
            // Gives both watchers a second to start before the first write.
            System.Threading.Thread.Sleep(1000);
            File.WriteAllText(Path.Combine(dossier, "e.doc"), "seul");
            // One file with two recipients gives 2 messages. The next three files bring the total
            // to 2 + 3 × 2 = 8, and the rename adds a Del and an Add for each recipient: 12.
            attendre(2);
            foreach (string nom in new[] { "a.doc", "b.doc", "c.doc" })
                File.WriteAllText(Path.Combine(dossier, nom), nom);
            attendre(8);
            File.Move(Path.Combine(dossier, "a.doc"), Path.Combine(dossier, "d.doc"));
            File.WriteAllText(Path.Combine(dossier, "~$x.docx"), "verrou");
            // Calls FileSystemWatcher's protected OnRenamed on the second watcher with a made-up
            // rename from ~$x.docx to x.tmp. Both names must be dropped by the ignore rules.
            typeof(FileSystemWatcher).GetMethod("OnRenamed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(second.fileSystemWatcher, new object[] { new RenamedEventArgs(WatcherChangeTypes.Renamed, dossier, "~$x.docx", "x.tmp") });
            attendre(12);
            // One more second after the count is reached, so a late message would show up before
            // the negative check.
            System.Threading.Thread.Sleep(1000);
            string sql = "SELECT MESSAGE FROM MESSAGES WHERE EMETTEUR = '" + a + "'";
            var messages = ClassSQL.ExecuteAvecRetour(sql).Select(r => r[0].ToString()).ToList();
            foreach (string dest in new[] { "LOGB^" + lic, "LOGC^" + lic })
                foreach (string attendu in new[] { "BINAIRE_Add e.doc", "BINAIRE_Add a.doc", "BINAIRE_Add b.doc", "BINAIRE_Add c.doc", "BINAIRE_Del a.doc", "BINAIRE_Add d.doc" })
                    Assert.Contains(messages, m => m.Contains(dest) && m.Contains(attendu.Split(' ')[0]) && m.Contains(Path.Combine(dossier, attendu.Split(' ')[1])));
            Assert.DoesNotContain(messages, m => m.Contains("~$x.docx") || m.Contains("x.tmp"));
        }

        // Job 10
        [Fact]
        public void ExportToAnotherStationAndVm3LocalExport()
        {
            // The other station is a loopback listener: it records what it is told.
            int port;
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Asking for port 0 and stopping the listener at once yields a free port number for
            // the HTTP listener.
            l.Start(); port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port; l.Stop();
            var gare = new System.Net.HttpListener();
            // The other station is played by an HttpListener on 127.0.0.2.
            gare.Prefixes.Add("http://127.0.0.2:" + port + "/");
            gare.Start();
            var demandes = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var ecoute = new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var c = gare.GetContext();
                        demandes.Enqueue(c.Request.RawUrl);
                        // GETNOM requests get the name "GARE2"; every other request gets "OK".
                        // Each request URL is queued for the asserts.
                        byte[] r = System.Text.Encoding.UTF8.GetBytes(c.Request.RawUrl.StartsWith("/GETNOM") ? "GARE2" : "OK");
                        c.Response.OutputStream.Write(r, 0, r.Length);
                        c.Response.Close();
                    }
                }
                catch (Exception) { }
            });
            ecoute.IsBackground = true;
            ecoute.Start();
            int portGare = ClassConst.PortWebServerGare;
            // The export reaches the station on this static port, so it is swapped for the
            // listener's port and put back in finally.
            ClassConst.PortWebServerGare = port;
            string guid = Guid.NewGuid().ToString();
            try
            {
                syn.AddGare("127.0.0.2", guid);
                syn.StartExport(SynCom.ExportType.MONTPARNASSE, true, guid, "Export/export_" + guid);
                Assert.True(syn.EndExport("", ""));
                // Ending the export tells the station with an EXPORTFILEREADY request carrying the
                // station GUID.
                Assert.Contains(demandes, d => d.StartsWith("/EXPORTFILEREADY?") && d.Contains(guid));
            }
            finally
            {
                ClassConst.PortWebServerGare = portGare;
                syn.deleteGare("127.0.0.2");
                gare.Stop();
            }

            // VM3 local export: messages for MOBILE go to the export, which ends as one binary message.
            string a = Registered("LOGA"), mobile = Registered("MOBILE");
            // A VM3 local export takes an empty station and path.
            syn.StartExport(SynCom.ExportType.VM3LOCAL, true, "", "");
            // A binary whose copy is already in the export folder is refused; the export file stays usable.
            string piece = Path.Combine(TestRoot.Init(), "piece-" + Guid.NewGuid() + ".bin"), refuse = syn.GetGuid();
            File.WriteAllBytes(piece, new byte[] { 1 });
            Directory.CreateDirectory(Path.Combine(ClassConst.rep_binaire(false), ClassConst.rep_ExportDirectory));
            // An empty file under the id about to be posted, placed in the export folder, makes
            // the binary post fail.
            File.WriteAllBytes(Path.Combine(ClassConst.rep_binaire(false), ClassConst.rep_ExportDirectory + refuse), new byte[0]);
            syn.xml_RAZMessage();
            syn.xml_addMessage(refuse, a, "1.0", "MOBILE^" + lic, "", "BINAIRE_Add", 0);
            syn.xml_addItem(refuse, "FICHIER", piece, "1");
            Assert.NotEqual("OK", syn.MessagePoste(a, syn.xml_getXML()));
            string id = Post(a, "MOBILE^" + lic);
            // While the export runs, a message for MOBILE goes into the export and is not stored
            // in MESSAGES.
            Assert.False(syn.MessageEstPresent(id));
            Assert.True(syn.EndExport("MOBILE^" + lic, a));
            // Ending the export posts one binary message, and GetMessageExport gives its id.
            string binaire = SynCom.Config.GetMessageExport();
            Assert.True(syn.MessageEstPresent(binaire));
            // The binary message names the copy that it carries, which outlives the export file.
            syn.xml_RAZMessage();
            syn.xml_LoadMessage(syn.MessageLire(binaire));
            Assert.True(File.Exists(syn.HTMLdecode(syn.xml_getValue(binaire, "FICHIER"))));
            string export = File.ReadAllText(ClassConst.rep_binaire(false) + binaire);
            // The binary holds the export as JSON that starts with an "Export" array and includes
            // the exported message id.
            Assert.StartsWith("{ \"Export\": [", export);
            Assert.Contains(id, export);
            string apres = Post(a, "MOBILE^" + lic);
            // Once the export has ended, messages for MOBILE are stored normally again.
            Assert.True(syn.MessageEstPresent(apres));
        }

        // Job 11
        [Fact]
        public void ConfigurationAndState()
        {
            // The timeout is saved so the finally block can restore it and save again.
            int timeout = SynCom.Config.TimeOut;
            try
            {
                SynCom.ms_myIni.IniWriteValue("SERVICE", "AUTOKILLBD", "2");
                // Load picks up AUTOKILLBD=2. SauvegardeConfiguration then writes TIMEOUT and
                // still leaves AUTOKILLBD as it was.
                SynCom.Config.Load();
                SynCom.Config.TimeOut = 12345;
                syn.SauvegardeConfiguration();
                Assert.Equal("12345", new IniFile(ClassConst.rep_travail + "config.ini").IniReadValue("SERVICE", "TIMEOUT"));
                Assert.Equal("2", SynCom.ms_myIni.IniReadValue("SERVICE", "AUTOKILLBD"));
                // Settings are read on load, without a save.
                SynCom.ms_myIni.IniWriteValue("WS", "URLWEBDAV", "http://127.0.0.1:9/dav/");
                // A new SynConfig reads URLWEBDAV from the ini as it is now, without any save.
                Assert.Equal("http://127.0.0.1:9/dav/", new SynConfig().UrlWebDav);

                // Messages waiting for the applications, as SynConfig counts them, fail the service test.
                SynCom.ms_myIni.IniWriteValue("VEGA5", "MESSAGES", (ClassConst.nbMessagesMaxPourBase + 1).ToString());
                Assert.False(syn.TestService());
                Assert.StartsWith("Il y a ", SynCom.ms_myIni.IniReadValue("RAPPORT", "MESSAGETESTSERVICE"));
            }
            finally
            {
                SynCom.Config.TimeOut = timeout;
                syn.SauvegardeConfiguration();
            }
            Assert.Equal(ClassConst.rep_travail, syn.GetRepertoireTravail());
            SynCom.ms_myIni.IniWriteValue("SERVICE", "SYNCHROSYNCHRONE", "1");
            // SynSyncActive follows SERVICE/SYNCHROSYNCHRONE: "1" turns it on and "0" turns it
            // off.
            Assert.True(syn.SynSyncActive());
            SynCom.ms_myIni.IniWriteValue("SERVICE", "SYNCHROSYNCHRONE", "0");
            Assert.False(syn.SynSyncActive());

            // Both calls must just complete without throwing; their results are not checked.
            syn.GetVersion();
            syn.TestAccesDB();
            string etat = syn.StateSynchroNetwork(0);
            // The state line starts with the configured identifier and "^", and names this
            // machine.
            Assert.StartsWith(SynCom.Config.Identifiant + "^", etat);
            Assert.Contains(Environment.MachineName, etat);
            // IsStarted looks processes up by name: the test's own process is found, and a made-up
            // name is not.
            Assert.True(syn.IsStarted(System.Diagnostics.Process.GetCurrentProcess().ProcessName));
            Assert.False(syn.IsStarted("absent" + lic));

            Assert.True(syn.CreateFileArchitectureFile());
            string[] archi = File.ReadAllLines(Path.Combine(ClassConst.rep_travail, ClassConst.NAMEFILEARCHIFILE));
            // The architecture file lists directories as "d-" and files as "f-", one tab per
            // level. "\t\tf-config.ini" is therefore a file two levels below the root.
            Assert.Equal("d-" + ClassConst.rep_Vega, archi[0]);
            Assert.Contains("\td-syncom", archi);
            Assert.Contains("\t\tf-config.ini", archi);

            string motDePasse = syn.CalculPasswordExportVM3(lic);
            Assert.NotEqual("Erreur", motDePasse);
            // The password is not "Erreur", and the same licence gives the same password each
            // time.
            Assert.Equal(motDePasse, syn.CalculPasswordExportVM3(lic));
        }

        // Job 12
        [Fact]
        public void DailyReportAndEligibilityTest()
        {
            string a = Registered("LOGA");
            // The restart count appears in the report text and is set back to "0" once the report
            // is mailed.
            SynCom.ms_myIni.IniWriteValue("RAPPORT", "VEGARELANCESERVICE", "3");
            SynRapport rapport = new SynRapport(syn);
            Assert.Contains(a, rapport.rapport);
            Assert.Contains("Relance du service via Vega5 : 3", rapport.rapport);
            string depot = "/tmp/syncom-tests-mail";
            Directory.CreateDirectory(depot);
            // Mail leaves one file in this folder; the count taken before lets the test check for
            // exactly one more.
            int avant = Directory.GetFiles(depot).Length;
            rapport.Mail();
            string[] mails = Directory.GetFiles(depot);
            Assert.Equal(avant + 1, mails.Length);
            Assert.Contains(mails, f => File.ReadAllText(f).Contains(rapport.objet));
            Assert.Equal("0", SynCom.ms_myIni.IniReadValue("RAPPORT", "VEGARELANCESERVICE"));

            // The report is mailed once: REPPORTSENT absent means not sent yet.
            SynCom.ms_myIni.IniWriteValue("ELIGIBILITY", "SENDTOCLIENTELE", "1");
            syn.InitEligibilityTest((int)TypeEligibilityReport.Local);
            syn.DoEligibilityTest(TypeEligibilityReport.Local);
            // With SENDTOCLIENTELE set, the eligibility test marks REPPORTSENT as "1" once it has
            // sent the report.
            Assert.Equal("1", SynCom.ms_myIni.IniReadValue("ELIGIBILITY", "REPPORTSENT"));
            Assert.Equal(Environment.MachineName, syn.currentReport.ComputerName);
            Assert.NotEqual(ResultEligibilityTest.NoDefine, syn.currentReport.Passed);
            Assert.Contains("locale", syn.GetEligibilitySummary());
            // Forcing the result to Passable changes the summary's wording to "avec des réserves
            // locale".
            syn.currentReport.Passed = ResultEligibilityTest.Passable;
            Assert.EndsWith("avec des réserves locale", syn.GetEligibilitySummary());
            syn.SaveCurrentReportOnDisk();
            string html = File.ReadAllText(syn.currentReport.ReportFilePath);
            Assert.Contains(Environment.MachineName, html);
            // The saved HTML report has the $COMPUTERNAME$ placeholder replaced by the machine
            // name.
            Assert.DoesNotContain("$COMPUTERNAME$", html);
        }

        // Rule: a message reaches only the applications that share with its sender.
        [Fact]
        public void MessageReachesOnlyApplicationsSharingWithItsSender()
        {
            string a = Registered("LOGA"), b = Registered("LOGB"), c = Registered("LOGC");
            Assert.True(syn.PartageAjoute(a, b));
            // Addressed to the sender's own software, the message reaches B, which shares with A,
            // but not C, which does not.
            string id = Post(a, "LOGA^" + lic);
            Assert.Contains(id, syn.MessageReception(b));
            Assert.DoesNotContain(id, syn.MessageReception(c));
        }

        // Rule: the cursor skips what an application already treated.
        [Fact]
        public void CursorSkipsWhatTheApplicationAlreadyTreated()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            string premier = Post(a, "LOGB^" + lic), second = Post(a, "LOGB^" + lic);
            // A first reception run sets the cursor that the check below compares against.
            syn.MessageReception(b);
            long avant = syn.GetCurseur(b);
            Assert.True(syn.MessageTraite(b, premier));
            string recu = syn.MessageReception(b);
            // Treating the first message moves B's cursor forward, so the next reception lists
            // only the second message.
            Assert.True(syn.GetCurseur(b) > avant);
            Assert.DoesNotContain(premier, recu);
            Assert.Contains(second, recu);
        }
    }
}
