using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BravaTor;
using ElsaNor;
using syncom;
using syncom.Maintenance;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The two stand-ins of the central server (stubs/ServiceDonnees, stubs/Maintenance), started as programs on free
    /// loopback ports for the tests of one class.
    /// </summary>
    public class StandIns : IDisposable
    {
        /// <summary>The licence whose seat quotas central.ini holds: VEGA 3, MOBILE 1.</summary>
        public readonly string Licence = new Random().Next(100000, 999999).ToString();
        public readonly string Donnees, UrlDonnees, UrlMaintenance;
        /// <summary>
        /// Filled from the process output thread under a lock on the list itself, so readers must
        /// take the same lock.
        /// </summary>
        public readonly List<string> SortieMaintenance = new List<string>();
        /// <summary>
        /// Every process started, killed in Dispose.
        /// </summary>
        readonly List<Process> programmes = new List<Process>();

        public StandIns()
        {
            TestRoot.Init();
            // A root per fixture, passed to both programs as VEGA5_ROOT; its syncom folder is
            // created empty.
            string racine = Path.Combine(Path.GetTempPath(), "standins-" + Guid.NewGuid().ToString("N"));
            Donnees = Path.Combine(racine, "donnees");
            Directory.CreateDirectory(Path.Combine(racine, "syncom"));
            Directory.CreateDirectory(Donnees);
            // The licence section gives VEGA=3 and MOBILE=1, the maxima that the seat test reads
            // back. The compatibility line names VEGA5 at 1.5, which is why the version test gets
            // COMPATIBILITY_OK for 1.5 and COMPATIBILITY_NO_EXIST for 1.6.
            File.WriteAllText(Path.Combine(Donnees, "central.ini"),
                "[" + Licence + "]\nVEGA=3\nMOBILE=1\n[COMPATIBILITE]\n1=VEGA5;1.5;MOBILE;2.0\n");

            // A new free port is asked for each program, so the two get different URLs.
            int port = TestRoot.PortLibre();
            UrlDonnees = "http://127.0.0.1:" + port + "/ServiceDonnees.asmx";
            Lance("ServiceDonneesStandIn.exe", port + " \"" + Donnees + "\"", racine, null);
            port = TestRoot.PortLibre();
            UrlMaintenance = "http://127.0.0.1:" + port + "/WcfMaintenance/WcfRemoteSynchoMaintenance.svc";
            Lance("MaintenanceStandIn.exe", port + " " + UrlDonnees, racine, SortieMaintenance);
        }

        /// <summary>
        /// Starts a program from bin under mono, with bin as working directory. It returns only
        /// after a stdout line contains "listening on", and throws after 60 s otherwise, which
        /// fails the fixture and so every test of the class.
        /// </summary>
        void Lance(string exe, string arguments, string racine, List<string> sortie)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, exe) + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = bin
            };
            psi.EnvironmentVariables["VEGA5_ROOT"] = racine;
            Process p = Process.Start(psi);
            programmes.Add(p);
            // Set on the output thread, waited on by this one.
            ManualResetEventSlim pret = new ManualResetEventSlim();
            p.OutputDataReceived += (s, e) =>
            {
                if (e.Data == null) return;
                if (e.Data.Contains("listening on")) pret.Set();
                if (sortie != null) lock (sortie) sortie.Add(e.Data);
            };
            // Standard error is read and discarded; reading it keeps the pipe from filling and
            // stalling the program.
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            if (!pret.Wait(60000))
                throw new InvalidOperationException(exe + " did not start");
        }

        /// <summary>
        /// Kill throws InvalidOperationException for a process that has already exited; that case
        /// is ignored so the loop still reaches the others.
        /// </summary>
        public void Dispose()
        {
            foreach (Process p in programmes)
            {
                try { p.Kill(); p.WaitForExit(5000); } catch (InvalidOperationException) { }
            }
        }
    }

    /// <summary>
    /// The remote jobs of syncom.SynCom on a WS master whose config.ini points at the stand-ins of the central server:
    /// registration and status, record locks, the VM3 export sent to the server, the eligibility report.
    /// </summary>
    public class RemoteTests : IClassFixture<StandIns>, IDisposable
    {
        /// <summary>
        /// Encrypts the web service password for the direct WCF maintenance calls of the
        /// reservation test.
        /// </summary>
        const string CLE_CRYPTAGE_WS = "CHANGE_ME_WS_KEY";
        /// <summary>
        /// Shared by all test instances; Licence() locks it because Random is not thread-safe.
        /// </summary>
        static readonly Random hasard = new Random();
        readonly StandIns centre;
        readonly SynCom syn;
        /// <summary>config.ini (which SynConfig.Save rewrites), the licence file and vgsync.ini of the root as they were,
        /// put back after each test.</summary>
        readonly Dictionary<string, byte[]> fichiers = new Dictionary<string, byte[]>();
        /// <summary>
        /// Applications this test registered in the local database; Dispose unregisters each one.
        /// </summary>
        readonly List<string> locales = new List<string>();

        /// <summary>
        /// Runs before every test, with the same StandIns each time.
        /// </summary>
        public RemoteTests(StandIns centre)
        {
            this.centre = centre;
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            // A null value records that the file did not exist, so Dispose deletes it rather than
            // writing it back.
            foreach (string fichier in new[] { ClassConst.rep_travail + "config.ini", ClassConst.Path_LicenceFile, ClassConst.Path_IniVGSYNC })
                fichiers[fichier] = File.Exists(fichier) ? File.ReadAllBytes(fichier) : null;
            // Written before new SynConfig() so that the new configuration reads these URLs and
            // the master flag.
            IniFile config = new IniFile(ClassConst.rep_travail + "config.ini");
            config.IniWriteValue("WS", "URLDONNEES", centre.UrlDonnees);
            config.IniWriteValue("WS", "URLMAINTENANCE", centre.UrlMaintenance);
            config.IniWriteValue("WS", "MASTER", "1");
            config.IniWriteValue("WS", "SERVERPROD", "0");
            // Config is static and is replaced before the SynCom that uses it is built.
            SynCom.Config = new SynConfig();
            syn = new SynCom();
        }

        /// <summary>
        /// Applications are unregistered before the files come back, then a new SynConfig rereads
        /// the restored config.ini so later tests do not see this test's settings.
        /// </summary>
        public void Dispose()
        {
            foreach (string app in locales)
                syn.ApplicationDesenregistre(app);
            foreach (KeyValuePair<string, byte[]> fichier in fichiers)
            {
                if (fichier.Value == null) File.Delete(fichier.Key);
                else File.WriteAllBytes(fichier.Key, fichier.Value);
            }
            SynCom.Config = new SynConfig();
        }

        /// <summary>
        /// Next's upper bound is exclusive: six-digit numbers from 100000 to 999998.
        /// </summary>
        static string Licence() { lock (hasard) return hasard.Next(100000, 999999).ToString(); }

        /// <summary>
        /// Application ids are GUID^software^licence, e.g. "&lt;guid&gt;^VEGA5^123456".
        /// </summary>
        static string App(string logiciel, string licence) { return Guid.NewGuid() + "^" + logiciel + "^" + licence; }

        /// <summary>Registers the application locally, then every local application on the server.</summary>
        string Enregistre(string logiciel, string licence)
        {
            // EnregistreApplicationOnWS sends every local application, so those registered earlier
            // in the same test go up again.
            string app = Local(App(logiciel, licence));
            Assert.True(syn.EnregistreApplicationOnWS());
            return app;
        }

        /// <summary>Registers the application in the local database, for this test only.</summary>
        string Local(string app)
        {
            // Recorded only on success, since a failed Assert throws first.
            Assert.True(syn.ApplicationEnregistre(app));
            locales.Add(app);
            return app;
        }

        /// <summary>
        /// Writes CLE1 of section LICENCE, creating the folder when missing; chosen over the
        /// parameterless Licence() by its argument.
        /// </summary>
        static void Licence(string licence)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ClassConst.Path_LicenceFile));
            new IniFile(ClassConst.Path_LicenceFile).IniWriteValue("LICENCE", "CLE1", licence);
        }

        /// <summary>
        /// The XML builder state lives in syn, so it is reset before the single message with its
        /// single CHAMP item is built.
        /// </summary>
        string Message(string id, string emetteur, string destinataire)
        {
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, emetteur, "1.0", destinataire, "", "TEST_Add", 0);
            syn.xml_addItem(id, "CHAMP", "valeur", "1");
            return syn.xml_getXML();
        }

        /// <summary>
        /// Finds message boxes by type name and sets their DialogResult on their own UI thread
        /// through BeginInvoke. An InvalidOperationException, which the form list or BeginInvoke
        /// can raise while a form closes, is ignored; the caller polls again.
        /// </summary>
        static void FermeBoites()
        {
            try
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f.GetType().Name == "MessageBoxForm" && f.IsHandleCreated)
                        f.BeginInvoke(new Action(() => f.DialogResult = DialogResult.OK));
            }
            catch (InvalidOperationException) { }
        }


        // --- registration and status

        [Fact]
        public void LocalApplicationsAreRegisteredOnTheServerAndListedBack()
        {
            // In the list returned by RemoteApplication, each application id is followed by "£".
            string a = Enregistre("VEGA5", Licence());
            syn.GetApplicationOnWs();
            Assert.Contains(a + "£", syn.RemoteApplication(true));
        }

        [Fact]
        public void NameChangedOnTheMasterIsSentToTheServer()
        {
            string a = Enregistre("VEGA5", Licence());
            Assert.True(syn.UpdateApplicationName(a, "Accueil"));
            syn.GetApplicationOnWs();
            Assert.Equal("Accueil", syn.LstRemoteApplication.Single(r => r.GetApplication() == a).Name);
        }

        [Fact]
        public void DateOfLastAccessIsUpdatedOnTheServer()
        {
            string a = Enregistre("VEGA5", Licence());
            // The 1.1 s pause and the cut to whole seconds make avant later than the registration
            // second. For instance, registered at 10:00:05.950, avant is 10:00:07.050 cut to
            // 10:00:07.000, so only the new access date can satisfy >= avant, even when stored
            // without fractions.
            Thread.Sleep(1100);
            DateTime avant = DateTime.Now;
            avant = avant.AddTicks(-(avant.Ticks % TimeSpan.TicksPerSecond));
            syn.UpdateDateLastAccessOnServer(a);
            syn.GetApplicationOnWs();
            Assert.True(syn.LstRemoteApplication.Single(r => r.GetApplication() == a).DateLastAccess >= avant);
        }

        [Fact]
        public void MessagesWaitingOnTheServerAreCountedForARemoteApplication()
        {
            string lic = Licence();
            // Registered on the server, then removed from the local database only, it becomes a
            // remote application of the same licence.
            string distante = Enregistre("MOBILE", lic);
            Assert.True(syn.ApplicationDesenregistre(distante));
            string a = Enregistre("VEGA5", lic);
            // the message of a queued for the server, as SendMessageWS queues it; syncomexe's WS_syn sends it
            string id = syn.GetGuid();
            // Queues the message as SendMessageWS would; quotes in the XML are doubled to fit the
            // SQL literal.
            Assert.True(ClassSQL.Execute("INSERT INTO WS_MESSAGES (IDMESSAGE, TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE) VALUES ('" + id + "', '" + distante + "', '" + a + "', '" + ClassSQL.Maintenant() + "', '" + Message(id, a, distante).Replace("'", "''") + "')"));
            Assert.True(syncomexe.WS_syn.SendLoop());

            Assert.Equal(1L, syn.getNbMessagesOnWS(distante));
            syn.GetApplicationOnWs();
            Assert.Contains(distante + "£", syn.RemoteApplication(false));
            Assert.Equal(1L, syn.LstRemoteApplication.Single(r => r.GetApplication() == distante).NbMessagesOnServer);

            // A priority message posted by a reaches the other site among its priority messages (WS_syn.GetMessagePrio)
            id = syn.GetGuid();
            // The last argument marks the message as priority, so it goes through SendMessagePrio
            // rather than SendLoop.
            Assert.Equal("OK", syn.MessagePoste(a, Message(id, a, distante), true));
            Assert.True(syncomexe.WS_syn.SendMessagePrio());
            // Fetches the batch as the other site would: the password and the site id are
            // encrypted with cle, and the returned batch is decompressed, then decrypted, before
            // the id is searched in it.
            string cle = "CRYPTAGE_KEY_PLACEHOLDER", mdp = SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cle, cle);
            byte[] lot = new ServiceDonnees { Url = centre.UrlDonnees }.MessageReceptionZip(mdp, SynSecure.Crypte.CrypteChaine(distante, cle, cle), EnumCompressionType.TARBZIP2, true);
            Assert.Contains(id, SynSecure.Crypte.DeCrypteChaine(Compression.Decompress(lot, EnumCompressionType.TAR_BZIP2), cle, cle, false));
        }

        [Fact]
        public void ApplicationRemovedFromTheServerNoLongerTakesASeat()
        {
            string lic = Licence();
            string a = Enregistre("VEGA5", lic);
            Assert.Equal(1, syn.GetRightNbVegaUsed(lic));
            // The second removal returns false because the application is no longer on the server.
            Assert.True(syn.RemoveApplicationOnServer(a));
            Assert.Equal(0, syn.GetRightNbVegaUsed(lic));
            Assert.False(syn.RemoveApplicationOnServer(a));
        }

        [Fact]
        public void RemovalWithSecurityIsLeftToAnApplicationOfTheSameLicence()
        {
            string lic = Licence();
            string a = Enregistre("MOBILE", lic);
            // An application of another licence is refused; only one of the same licence may
            // remove it.
            Assert.False(syn.RemoveApplicationOnServerWithSecurity(a, App("VEGA5", Licence())));
            Assert.True(syn.RemoveApplicationOnServerWithSecurity(a, App("VEGA5", lic)));
            Assert.Equal(0, syn.GetRightNbMobileUsed(lic));
        }

        [Fact]
        public void SeatRightsComeFromTheLicenceQuotasAndTheRegisteredApplications()
        {
            // The fixture's licence carries the quotas of central.ini; the used counts come from
            // these three registrations.
            Enregistre("VEGA5", centre.Licence);
            Enregistre("VEGA5", centre.Licence);
            Enregistre("MOBILE", centre.Licence);
            Assert.Equal(3, syn.GetRightNbVegaMax(centre.Licence));
            Assert.Equal(1, syn.GetRightNbMobileMax(centre.Licence));
            Assert.Equal(2, syn.GetRightNbVegaUsed(centre.Licence));
            Assert.Equal(1, syn.GetRightNbMobileUsed(centre.Licence));
        }

        [Fact]
        public void SynchroVersionSentToTheServerDecidesTheCompatibility()
        {
            string a = Enregistre("VEGA5", Licence());
            // 1.5 matches the compatibility entry of central.ini; 1.6 has none.
            Assert.True(syn.UpdateVersionOnServer(a, 1.5));
            Assert.Equal("COMPATIBILITY_OK", syn.VersionIsCompatible(a));
            Assert.True(syn.UpdateVersionOnServer(a, 1.6));
            Assert.Equal("COMPATIBILITY_NO_EXIST", syn.VersionIsCompatible(a));
        }

        [Fact]
        public void ShareAddedOnTheMasterIsReadBackFromTheServer()
        {
            string lic = Licence();
            // Neither application is registered anywhere; the share is keyed by software^licence
            // without the GUID.
            string a = App("LOGA", lic), b = App("LOGB", lic);
            Assert.True(syn.PartageAjoute(a, b));
            // Before GetPartagesOnWS the share is not known locally, so this proves the later true
            // comes from the server.
            Assert.False(RensaVan.Partage.SontCollaboratifs("LOGA^" + lic, "LOGB^" + lic, true));
            syn.GetPartagesOnWS(a);
            Assert.True(RensaVan.Partage.SontCollaboratifs("LOGA^" + lic, "LOGB^" + lic, true));
        }

        [Fact]
        public void RemoteStateListsTheWorkstationsOfTheLicence()
        {
            string lic = Licence();
            Licence(lic);
            // A licence without workstations on the server gets the common fields alone
            Assert.EndsWith("^" + Environment.MachineName, syn.StateSynchroNetwork(1));
            string a = Enregistre("VEGA5", lic);
            Assert.Contains("$" + syn.get_Guid(a) + "^distant^True^0^VEGA5^", syn.StateSynchroNetwork(1));
        }

        [Fact]
        public void CursorRecalculationIsAskedOfTheMaintenanceService()
        {
            string a = App("VEGA5", Licence());
            syn.RecalculCursorOnServer(a);
            Assert.True(TestRoot.Attendre(() => { lock (centre.SortieMaintenance) return centre.SortieMaintenance.Contains("RecalculCursor " + a); }, 30));
        }

        [Fact]
        public void ReservationOfTheLicenceBecomesTheApplicationOfThisWorkstation()
        {
            string lic = Licence();
            Licence(lic);
            // The reservation is made directly on the maintenance service, as another site would
            // make it.
            IMaintenance maintenance = SynCom.CreateWcfMaintenanceClient();
            string mdp = SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS);
            Reservation_RemoteApplication reservation = new Reservation_RemoteApplication { Licence = lic, Guid = Guid.NewGuid(), Software = "VEGA5" };
            Assert.True(maintenance.Reserve_RemoteApplications(mdp, new List<Reservation_RemoteApplication> { reservation }, false));

            // The job ends on a message box: it runs on a thread of its own and the box is closed as a user would
            Thread job = new Thread(() => { try { SynCom.GetReservationRemoteSynchro(); } catch (TypeInitializationException) { } }) { IsBackground = true };
            job.Start();
            Assert.True(TestRoot.Attendre(() => { FermeBoites(); return !job.IsAlive; }, 30));
            // An empty GUID means the reservation was consumed, and vgsync.ini now holds the
            // reserved application.
            Assert.Equal(Guid.Empty, maintenance.Get_ReservationRemoteApplication(mdp, lic, false).Guid);
            Assert.Equal(reservation.Application, new IniFile(ClassConst.Path_IniVGSYNC).IniReadValue("LOGICIEL", "GUID"));
        }

        // --- record locks on the server

        [Fact]
        public void LockSentToTheServerHoldsForItsDestinationUntilUnlocked()
        {
            string lic = Licence();
            string emetteur = App("VEGA5", lic), dest = App("VEGA5", lic);
            // The returned lock id is non-empty when the server took the lock.
            Assert.NotEqual("", syn.SendLockRecordingOnServer(emetteur, dest, "42", "CLIENT", "c:\\Vega5\\client.fic"));
            Assert.True(syn.RecordingIsLockOnServerForMe("42", "CLIENT", dest));
            Assert.True(syn.UnLockRecordingOnServer("42", "CLIENT", dest));
            Assert.False(syn.RecordingIsLockOnServerForMe("42", "CLIENT", dest));
        }

        [Fact]
        public void LockIsReleasedByItsId()
        {
            string lic = Licence();
            string dest = App("VEGA5", lic);
            string id = syn.SendLockRecordingOnServer(App("VEGA5", lic), dest, "7", "FACTURE", "f");
            Assert.True(syn.UnLockRecordingOnServerByID(id, dest));
            Assert.False(syn.RecordingIsLockOnServerForMe("7", "FACTURE", dest));
        }

        [Fact]
        public void LocksForALocalApplicationAreCopiedFromTheServer()
        {
            string lic = Licence();
            string dest = App("VEGA5", lic);
            // Locks are copied only for applications in the local database.
            Local(dest);
            string id = syn.SendLockRecordingOnServer(App("VEGA5", lic), dest, "8", "CLIENT", "f");
            Assert.True(syn.GetLockRecordingOnServer());
            Assert.Contains(id, syn.GetRecordingLockLocal(dest));
        }

        [Fact]
        public void LocksSavedLocallyAreEachKeptOrDroppedOnTheirOwnUpload()
        {
            string lic = Licence();
            // The server takes no lock of the first sender (its licence names no table), those of the second one.
            string refuse = Local(App("LOGA", lic + "-x")), emetteur = Local(App("LOGA", lic)), dest = App("LOGA", lic);
            foreach (string app in new[] { refuse, emetteur })
                Assert.True(ClassSQL.Execute("INSERT INTO LOCKENREGISTREMENT (ID_LOCK, Emetteur, Destinataire, ID_Enregistrement, HF_Fichier, Chemin_Fichier, Date, Unlock) VALUES ('" + Guid.NewGuid() + "', '" + app + "', '" + dest + "', '5', 'CLIENT', 'f', '" + ClassSQL.Maintenant() + "', 0)"));
            // One refusal makes the upload return false, yet the accepted lock still leaves the
            // local table and holds on the server.
            Assert.False(syn.SendLockRecordingSaveInLocal());
            Assert.Equal(0, ClassSQL.NbEnreg("SELECT COUNT(*) FROM LOCKENREGISTREMENT WHERE Emetteur = '" + emetteur + "'"));
            Assert.True(syn.RecordingIsLockOnServerForMe("5", "CLIENT", dest));
        }

        [Fact]
        public void AllLocksOfASenderAreReleased()
        {
            string lic = Licence();
            string emetteur = App("VEGA5", lic), dest = App("VEGA5", lic);
            // Two locks of one sender, both released by a single call.
            syn.SendLockRecordingOnServer(emetteur, dest, "1", "CLIENT", "f");
            syn.SendLockRecordingOnServer(emetteur, dest, "2", "CLIENT", "f");
            Assert.True(syn.UnlockAllForSenderOnServer(emetteur));
            Assert.False(syn.RecordingIsLockOnServerForMe("1", "CLIENT", dest));
            Assert.False(syn.RecordingIsLockOnServerForMe("2", "CLIENT", dest));
        }

        [Fact]
        public void UnlockMadeLocallyIsSentToTheServer()
        {
            string lic = Licence();
            string emetteur = App("VEGA5", lic), dest = App("VEGA5", lic);
            Local(dest);
            string id = syn.SendLockRecordingOnServer(emetteur, dest, "9", "CLIENT", "f");
            // The lock is copied into the local table first so that it can be unlocked locally by
            // id.
            Assert.True(syn.GetAllLockForMeOnServer(dest));
            Assert.True(syn.UnLockRecordingLocalById(id, dest, emetteur));
            // Sends the local unlock; afterwards the lock is gone both locally and on the server.
            Assert.True(syn.SendUnLockSaveInLocal());
            Assert.DoesNotContain(id, syn.GetRecordingLockLocal(dest));
            Assert.False(syn.RecordingIsLockOnServerForMe("9", "CLIENT", dest));
        }

        // --- VM3 export sent to the server

        [Fact]
        public void Vm3ExportIsUploadedToTheServer()
        {
            string lic = Licence();
            // The destination is software^licence without a GUID; the export file is filed under
            // that licence.
            string a = App("VEGA5", lic), mobile = "MOBILE^" + lic;
            Local(a);
            string id = syn.GetGuid();
            // Messages posted between StartExport and EndExport go into the export sent to the
            // server instead of the usual queue.
            syn.StartExport(SynCom.ExportType.VM3SENDONSERVER, true, "", "");
            Assert.Equal("OK", syn.MessagePoste(a, Message(id, a, mobile)));
            Assert.True(syn.EndExport(mobile, a));
            Assert.Contains(id, File.ReadAllText(Path.Combine(centre.Donnees, "vm3", lic, "export")));
        }

        // --- eligibility report sent over WCF

        [Fact]
        public void EligibilityReportSentOverWcfGetsAnIdThatTheWorkstationRecovers()
        {
            string lic = Licence();
            Licence(lic);
            // Builds the remote report that SendCurrentEligibilityReport uploads; the id the
            // server assigns is kept in currentReport.
            syn.DoEligibilityTest(TypeEligibilityReport.Remote);
            Assert.True(syn.SendCurrentEligibilityReport());
            long id = syn.currentReport.Id;
            Assert.True(id > 0);

            // Found again, not sent anew
            Poste poste = new Poste { EligibilityReport = new EligibilityReport(), ListLicences = new List<string> { lic } };
            // The station with the same licence recovers the existing id rather than sending the
            // report again.
            syn.RecoverEligibilityReportID(poste);
            Assert.Equal(id, poste.EligibilityReport.Id);
        }
    }
}
