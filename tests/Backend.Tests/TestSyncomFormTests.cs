using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using BravaTor;
using ElsaNor;
using syncom;
using testsyncom;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The jobs of the test window (testsyncom, FormTest): each one from its own control, on input typed into the window.
    /// The window runs on an STA thread on an X display (Xvfb started here when none is set); every message box is
    /// answered Yes and its text kept.
    /// </summary>
    public class TestSyncomFormTests
    {
        readonly string racine;

        public TestSyncomFormTests()
        {
            // The root is made once per process, so every test class shares this folder and files
            // written under it sit where the code under test reads and writes.
            racine = TestRoot.Init();
            // The database choice is set before any test touches ClassSQL.
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
        }

        [Fact]
        public void Window_OpensOnFreshRoot_ShowsTables_AndRefreshReloadsThem()
        {
            Fenetre(f =>
            {
                Assert.True(f.Visible);
                // Colonnes upper-cases the column names, so these checks hold whatever case the
                // tables give their columns.
                Assert.Contains("IDMESSAGE", Colonnes(Champ<DataGridView>(f, "dataGridView1")));
                Assert.Contains("APPLICATION", Colonnes(Champ<DataGridView>(f, "dataGridView2")));
                Assert.Equal(8, Champ<TabControl>(f, "m_onglets").TabCount); // developer tabs hidden on production

                // This row is written behind the window's back, so it can only show in the grid
                // after button3 reloads the tables; it is deleted afterwards to leave VERSION as
                // the other tests expect it.
                ClassSQL.Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('T1', '2020-01-01', 'refresh')");
                Clic(f, "button3");
                Assert.Contains("T1", Valeurs(Champ<DataGridView>(f, "m_dgv_Version"), 0));
                ClassSQL.Execute("DELETE FROM VERSION WHERE IDVERSION = 'T1'");
            });
        }

        [Fact]
        public void Version_DeleteSelectedRow_ThenUpgradeButtonPutsItBack()
        {
            Fenetre(f =>
            {
                DataGridView versions = Champ<DataGridView>(f, "m_dgv_Version");
                // Selectionne picks the row whose first cell is "1.9", the version the fresh
                // database carries.
                Selectionne(versions, "1.9");
                Clic(f, "m_bt_DeleteVersion");
                Assert.Empty(ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION = '1.9'"));

                // The 1.9 upgrade button writes the row back, so exactly one row is expected
                // again.
                Clic(f, "n_bt_version1_9");
                Assert.Single(ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION = '1.9'"));
            });
        }

        [Fact]
        public void Messages_PresenceAndReading_FromTheTypedId()
        {
            // Poste checks that the message is in the database before the window opens.
            string id = Poste(NouvelleApplication(), "T3");
            List<string> boites = Fenetre(f =>
            {
                Champ<TextBox>(f, "SAI_IdmessageEnBase").Text = id;
                Clic(f, "button21");
                Clic(f, "button23");
            });
            // The two clicks give three boxes, in this order: the presence as "True", a number
            // equal to the id's length, then a text that contains the id.
            Assert.Equal("True", boites[0]);
            Assert.Equal(id.Length.ToString(), boites[1]);
            Assert.Contains(id, boites[2]);
        }

        [Fact]
        public void Applications_RegisterRenameAndUnregister_FromTheWindow()
        {
            string app = Guid.NewGuid() + "^VEGA5^000200";
            Fenetre(f =>
            {
                Champ<TextBox>(f, "SAI_APPLI").Text = app;
                Clic(f, "BTN_Enreg");
                Assert.Single(ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION = '" + app + "'"));

                // The grid is reloaded first, or the new application would not be there to select.
                Clic(f, "button3");
                Selectionne(Champ<DataGridView>(f, "dataGridView2"), app);
                // The menu item opens FrmRename; Fenetre's timer types nouveauNom into it and
                // closes it with OK.
                Clic(f, "toolStripMenuItem1");
                Assert.Equal("Poste accueil", ClassSQL.ExecuteAvecRetour("SELECT NAME FROM APPLICATIONS WHERE APPLICATION = '" + app + "'")[0][0].ToString());

                // Unregistering is checked after the window has closed, through a SynCom of its
                // own.
                Clic(f, "button20");
            }, "Poste accueil");
            Assert.False(new SynCom().ApplicationEstEnregistre(app));
        }

        [Fact]
        public void Counter_NextMessageNumberOfTheSelectedApplication()
        {
            string app = NouvelleApplication();
            // A second application posts a message addressed to app, so the selected application
            // has traffic before its counter is asked for; the one box must start with the counter
            // text.
            Poste(NouvelleApplication(), "T5", app);
            List<string> boites = Fenetre(f =>
            {
                Selectionne(Champ<DataGridView>(f, "dataGridView2"), app);
                Clic(f, "m_bt_GetNextCompteur");
            });
            Assert.StartsWith("Le compteur est de : ", boites.Single());
        }

        [Fact]
        public void Purge_DeleteTypedMessage_AfterConfirmation()
        {
            string id = Poste(NouvelleApplication(), "T6");
            List<string> boites = Fenetre(f =>
            {
                Champ<TextBox>(f, "SAI_IdmessageEnBase").Text = id;
                // The delete asks for confirmation first, which the timer answers Yes; only the
                // box that reports the deletion is expected, and it names the id.
                Clic(f, "button30");
            });
            Assert.Contains(id, boites.Single());
            Assert.False(new SynCom().MessageEstPresent(id));
        }

        [Fact]
        public void Shares_AddThenCollaborative()
        {
            string a = Guid.NewGuid() + "^VEGA5^000300", b = Guid.NewGuid() + "^VEGA5^000301";
            List<string> boites = Fenetre(f =>
            {
                Champ<TextBox>(f, "SAI_NomLogiciel1").Text = a;
                Champ<TextBox>(f, "SAI_NomLogiciel2").Text = b;
                Clic(f, "button7");
                Champ<TextBox>(f, "SAI_Partage1").Text = "VEGA5^000300"; // a share joins the software of both applications
                Champ<TextBox>(f, "SAI_Partage2").Text = "VEGA5^000301";
                // Both clicks together must give a single box, "True", from the share.
                Clic(f, "button9");
            });
            Assert.Equal("True", boites.Single());
        }

        [Fact]
        public void Montparnasses_ExportFileAnnouncedToTheChosenStation_ThenDeleteEmptiesTheTable()
        {
            string guid = Guid.NewGuid().ToString();
            // The table is emptied and given one station, so the combo box offers this guid and
            // the delete at the end leaves the table empty.
            ClassSQL.Execute("DELETE FROM MONTPARNASSES");
            ClassSQL.Execute("INSERT INTO MONTPARNASSES (MONTPARNASSE, GUID, NOM) VALUES ('127.0.0.1', '" + guid + "', 'gare')");
            string fichier = Path.Combine(racine, "export-" + guid + ".txt");
            // The station port in use is kept to be restored in finally; a free loopback port is
            // taken for the listener that stands for the station.
            int portGare = ClassConst.PortWebServerGare, port = TestRoot.PortLibre();
            HttpListener gare = new HttpListener();
            gare.Prefixes.Add("http://127.0.0.1:" + port + "/");
            gare.Start();
            // The task answers one request and gives back its raw URL, so the test sees exactly
            // what the window sent.
            Task<string> annonce = Task.Run(() =>
            {
                HttpListenerContext requete = gare.GetContext();
                requete.Response.Close();
                return requete.Request.RawUrl;
            });
            try
            {
                Fenetre(f =>
                {
                    ClassConst.PortWebServerGare = port; // the station's HTTP port ([SERVICE] PORTGARE, read when SynCom starts)
                    Champ<ComboBox>(f, "m_cb_montarparnasseexport").SelectedItem = guid;
                    Champ<TextBox>(f, "m_tb_PathExportFile").Text = fichier;
                    Clic(f, "m_bt_ExportToMontparnasse");
                    Assert.True(annonce.Wait(10000));
                    // The path travels URL-encoded in the query: a path starting "/tmp/" is sent
                    // as "%2ftmp%2f".
                    Assert.Equal("/EXPORTFILEREADY?" + HttpUtility.UrlEncode(fichier), annonce.Result);

                    Clic(f, "m_bt_DeleteMontparnasse");
                });
                Assert.Empty(ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES"));
            }
            finally
            {
                // Listener closed and port restored even when an assertion above fails.
                gare.Close();
                ClassConst.PortWebServerGare = portGare;
            }
        }

        [Fact]
        public void Locks_OneBoxPerRegisteredApplication()
        {
            string app = NouvelleApplication();
            List<string> boites = Fenetre(f => Clic(f, "m_bt_GetLock"));
            // Applications registered by earlier tests get boxes too, so only the box of this
            // test's application is looked for.
            Assert.Contains(boites, b => b.StartsWith("Récupération informations lock pour " + app));
        }

        [Fact]
        public void Crypto_RoundTripWithTypedKey_AndZipOfAFolder()
        {
            string dossier = Path.Combine(racine, "zip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            File.WriteAllText(Path.Combine(dossier, "a.txt"), "contenu");
            string zip = dossier + ".zip";
            List<string> boites = Fenetre(f =>
            {
                RichTextBox texte = Champ<RichTextBox>(f, "SAI_Secure");
                // Key and vector are typed as 16 characters each; encrypting must change the text
                // and decrypting must give it back unchanged.
                Champ<TextBox>(f, "SAI_Cle").Text = "0123456789ABCDEF";
                Champ<TextBox>(f, "SAI_Vecteur").Text = "FEDCBA9876543210";
                texte.Text = "texte en clair";
                Clic(f, "BTN_Crypte");
                Assert.NotEqual("texte en clair", texte.Text);
                Clic(f, "BTN_Dechiffre");
                Assert.Equal("texte en clair", texte.Text);

                Champ<TextBox>(f, "m_tb_PathToCompress").Text = dossier;
                Champ<TextBox>(f, "m_tb_OutPathZip").Text = zip;
                // Compressing the folder gives one box, "Fini en " and the time taken, checked
                // after the window closes.
                Clic(f, "m_bt_CompressZip");
            });
            Assert.StartsWith("Fini en ", boites.Single());
            // Entry names may carry a folder before the file name, hence EndsWith.
            using (var archive = Ionic.Zip.ZipFile.Read(zip))
                Assert.Contains(archive.Entries, e => e.FileName.EndsWith("a.txt"));
        }

        [Fact]
        public void Mobile_XmlToJson_OfTheTypedXml()
        {
            Fenetre(f =>
            {
                Champ<RichTextBox>(f, "m_rtb_MobileXml").Text = "<PATIENT><NOM>Durand</NOM></PATIENT>";
                Clic(f, "m_bt_XMLToJSON");
                // Spaces are removed so the check holds whatever spacing the converter writes.
                Assert.Contains("\"NOM\":\"Durand\"", Champ<RichTextBox>(f, "m_rtb_MobileJSON").Text.Replace(" ", ""));
            });
        }

        [Fact]
        public void FileTransfer_SendsTypedFileToTheServerOverLoopback()
        {
            string nom = "envoi-" + Guid.NewGuid().ToString("N") + ".txt";
            string source = Path.Combine(racine, nom);
            File.WriteAllText(source, "données du fichier");
            string recu = Path.Combine(Path.GetDirectoryName(racine), nom); // where the server writes it: c:\ stands for the root's parent
            try
            {
                Fenetre(f =>
                {
                    // The receiving server is started before any send.
                    Clic(f, "BTN_Server");
                    Champ<TextBox>(f, "textBox_IP").Text = "127.0.0.1";
                    Champ<TextBox>(f, "textBox1").Text = source;
                    // BTN_Send is clicked again, for up to 10 seconds, as long as its handler
                    // throws; reflection hands that exception back wrapped in
                    // TargetInvocationException.
                    Attendre(() => { try { Clic(f, "BTN_Send"); return true; } catch (TargetInvocationException) { return false; } });
                    Assert.True(Attendre(() => File.Exists(recu) && File.ReadAllText(recu) == "données du fichier"));
                    // button28 stops the server before the window closes.
                    Clic(f, "button28");
                });
            }
            finally
            {
                // The received copy is removed even when the test fails.
                File.Delete(recu);
            }
        }

        /// <summary>
        /// Started as testsyncom.exe starts (Program.Main), a button whose handler throws ("Arrêter le serveur" before the
        /// server is started), clicked with the mouse, shows its error as WinForms does on Windows, and the window stays.
        /// </summary>
        [Fact]
        public void Start_ErrorInAButtonHandler_IsShownAndTheWindowStays()
        {
            // DISPLAY is set before the thread starts, so the window opens on it.
            Ecran.Init();
            string erreur = null;
            bool clic = false, ouverte = false;
            var fil = new Thread(() =>
            {
                // Every 100 ms on the window's thread: a pending error dialog is read and
                // dismissed; otherwise the first time the form is seen it is clicked once; once
                // the error has been read, the form's visibility is noted and it is closed.
                var pas = new System.Windows.Forms.Timer { Interval = 100 };
                pas.Tick += (s, e) =>
                {
                    FormTest f = Application.OpenForms.OfType<FormTest>().FirstOrDefault();
                    ThreadExceptionDialog dialogue = Application.OpenForms.OfType<ThreadExceptionDialog>().FirstOrDefault();
                    if (dialogue != null)
                    {
                        erreur = string.Join("\n", dialogue.Controls.Cast<Control>().Select(c => c.Text));
                        // Ignore lets the application go on, so the form must still be visible
                        // afterwards.
                        dialogue.DialogResult = DialogResult.Ignore;
                    }
                    else if (f != null && !clic)
                    {
                        clic = true;
                        // Souris posts real mouse messages, so the handler's exception passes
                        // through WinForms' own handling to ThreadExceptionDialog; Clic would
                        // instead throw it straight into this lambda.
                        Souris(Champ<Button>(f, "button28"));
                    }
                    else if (f != null && erreur != null)
                    {
                        ouverte = f.Visible;
                        pas.Stop();
                        f.Close();
                    }
                };
                pas.Start();
                // Runs testsyncom's entry point on this thread; the call returns once Main ends,
                // after the timer has closed the form.
                typeof(FormTest).Assembly.EntryPoint.Invoke(null, null);
            });
            fil.SetApartmentState(ApartmentState.STA);
            fil.Start();
            Assert.True(fil.Join(TimeSpan.FromSeconds(90)), "la fenêtre ne s'est pas fermée");
            // The dialog's texts carry the exception's details, which must name the failing
            // handler.
            Assert.Contains("button28_Click", erreur ?? "");
            Assert.True(ouverte);
        }

        /// <summary>A missing table sets the flag in the vg5.ini of ClassConst's fichiers folder; "RAZ flag base corrompue" clears it there.</summary>
        [Fact]
        public void RazFlagBaseCorrompue_ClearsTheFlagThatClassSqlSets()
        {
            // The fichiers folder is created first so the flag can be written to vg5.ini there.
            Directory.CreateDirectory(ClassConst.rep_VegaFiles);
            IniFile vg5 = new IniFile(ClassConst.rep_VegaFiles + "vg5.ini");
            // Querying a table that does not exist is what makes ClassSQL set TABLEMANQUANTE to
            // "1".
            ClassSQL.ExecuteAvecRetour("SELECT * FROM TABLE_ABSENTE");
            Assert.Equal("1", vg5.IniReadValue("SYNCHRO", "TABLEMANQUANTE"));
            Fenetre(f => Clic(f, "m_bt_RAZ_FlagBaseCorrompu"));
            Assert.Equal("0", vg5.IniReadValue("SYNCHRO", "TABLEMANQUANTE"));
        }

        // -------- helpers --------

        internal static string NouvelleApplication()
        {
            // Each call registers a new application under the same software and licence,
            // "VEGA5^000100".
            string app = Guid.NewGuid() + "^VEGA5^000100";
            Assert.True(new SynCom().ApplicationEnregistre(app));
            return app;
        }

        /// <summary>Posts one message from <paramref name="emetteur"/> (to every application, or to <paramref name="dest"/>) and returns its id.</summary>
        static string Poste(string emetteur, string texte, string dest = "")
        {
            string id = Guid.NewGuid().ToString();
            // An empty dest leaves the destination blank, so the message goes to every
            // application.
            SynXML.SynXML xml = new SynXML.SynXML();
            xml.xml_addMessage(id, emetteur, "1.0", dest, "", "TEST", 1);
            xml.xml_addItem(id, "TEXTE", texte, "1");
            new SynCom().MessagePoste(emetteur, xml.xml_getXML());
            Assert.True(new SynCom().MessageEstPresent(id));
            return id;
        }

        /// <summary>Opens FormTest, runs <paramref name="corps"/> on its thread, closes it; returns the texts of the message boxes.</summary>
        internal static List<string> Fenetre(Action<FormTest> corps, string nouveauNom = null)
        {
            Ecran.Init();
            var boites = new List<string>();
            Exception erreur = null;
            var fil = new Thread(() =>
            {
                FormTest f = null;
                // A WinForms timer ticks only while this thread pumps messages, which a modal
                // box's own loop does, so boxes are answered while the click that opened them has
                // not yet returned.
                var reponse = new System.Windows.Forms.Timer { Interval = 50 };
                reponse.Tick += (s, e) =>
                {
                    // The forms are copied first because closing one through DialogResult changes
                    // OpenForms during the loop.
                    foreach (Form ouverte in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Mono's message box form is internal, so it is matched by type name and
                        // its text read from the private field msgbox_text.
                        if (ouverte.GetType().Name == "MessageBoxForm")
                        {
                            boites.Add((string)ouverte.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ouverte));
                            ouverte.DialogResult = DialogResult.Yes;
                        }
                        else if (ouverte is FrmRename)
                        {
                            Champ<TextBox>(ouverte, "m_tb_NomApplication").Text = nouveauNom;
                            ouverte.DialogResult = DialogResult.OK;
                        }
                    }
                };
                reponse.Start();
                try
                {
                    f = new FormTest();
                    f.Show();
                    // Lets the shown form handle its pending messages before the body runs.
                    Application.DoEvents();
                    corps(f);
                }
                catch (Exception ex)
                {
                    // Kept and thrown again on the test thread, since xUnit sees only exceptions
                    // raised on its own thread.
                    erreur = ex;
                }
                finally
                {
                    reponse.Stop();
                    // Every form still open is closed, so no box or dialog carries over into the
                    // next test.
                    foreach (Form ouverte in Application.OpenForms.Cast<Form>().ToList())
                        ouverte.Close();
                    f?.Dispose();
                }
            });
            fil.SetApartmentState(ApartmentState.STA);
            fil.Start();
            // The window's thread gets 90 seconds to end; a body blocked on a box nobody answers
            // fails here.
            Assert.True(fil.Join(TimeSpan.FromSeconds(90)), "la fenêtre ne s'est pas fermée");
            if (erreur != null) throw new Exception("FormTest", erreur);
            return boites;
        }

        static T Champ<T>(object form, string nom)
        {
            // GetField gives null for a missing name, so a wrong control name ends in a
            // NullReferenceException.
            return (T)form.GetType().GetField(nom, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Raises the control's Click event, as a click does.</summary>
        internal static void Clic(Form f, string nom)
        {
            // OnClick is protected, so it is found and called by reflection; an exception from the
            // handler comes back wrapped in TargetInvocationException.
            object controle = f.GetType().GetField(nom, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            controle.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
                .Invoke(controle, new object[] { EventArgs.Empty });
        }

        /// <summary>A left click on the control through the window's message queue, as the mouse gives it (Mono's XplatUI).</summary>
        static void Souris(Control controle)
        {
            // XplatUI and Msg are internal types of Mono's System.Windows.Forms, reached only
            // through reflection.
            Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), msg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo poste = xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            // wParam is 1 (left button held) on the press and 0 on the release; lParam packs y in
            // the high word and x in the low one, so (5 << 16) | 5 = 327685.
            foreach (int message in new[] { 0x201, 0x202 }) // WM_LBUTTONDOWN, WM_LBUTTONUP at (5, 5)
                poste.Invoke(null, new object[] { controle.Handle, Enum.ToObject(msg, message), (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((5 << 16) | 5) });
        }

        static IEnumerable<string> Colonnes(DataGridView grille)
        {
            // The grid must be bound to a DataTable, or the cast throws.
            return ((DataTable)grille.DataSource).Columns.Cast<DataColumn>().Select(c => c.ColumnName.ToUpperInvariant());
        }

        static IEnumerable<string> Valeurs(DataGridView grille, int colonne)
        {
            // Convert.ToString turns an empty cell into "".
            return grille.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[colonne].Value));
        }

        static void Selectionne(DataGridView grille, string valeurColonne0)
        {
            grille.ClearSelection();
            // First throws when no row has that value, which fails the test.
            grille.Rows.Cast<DataGridViewRow>().First(r => Convert.ToString(r.Cells[0].Value) == valeurColonne0).Selected = true;
        }

        /// <summary>
        /// Unlike TestRoot.Attendre this waits at most 10 seconds, every 50 ms, and pumps the
        /// window's messages in between so the window keeps working; on timeout it gives false
        /// without a last check.
        /// </summary>
        static bool Attendre(Func<bool> condition)
        {
            Stopwatch chrono = Stopwatch.StartNew();
            while (!condition())
            {
                if (chrono.Elapsed > TimeSpan.FromSeconds(10)) return false;
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>An X display for the window: the one set, else an Xvfb of its own for this process.</summary>
        static class Ecran
        {
            static readonly object verrou = new object();
            static Process xvfb;

            public static void Init()
            {
                lock (verrou)
                {
                    // A display already set is used as it is.
                    if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"))) return;
                    // -displayfd 1 makes Xvfb print the display number it chose on its standard
                    // output, read below; once DISPLAY is set, later calls return at once, so one
                    // Xvfb serves the whole process.
                    xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -terminate -screen 0 1280x1024x24 -nolisten tcp")
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true
                    });
                    Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine().Trim());
                    // The Xvfb is killed when the test process exits.
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { xvfb.Kill(); } catch { } };
                }
            }
        }
    }

    /// <summary>
    /// The web-service job of the test window against the stand-in of the central SOAP service, which config.ini
    /// [WS] URLDONNEES points at.
    /// </summary>
    public class TestSyncomFormRemoteTests : IClassFixture<StandIns>, IDisposable
    {
        readonly IniFile config;

        public TestSyncomFormRemoteTests(StandIns centre)
        {
            TestRoot.Init();
            // The [WS] section of config.ini in the working folder is what SynConfig reads.
            config = new IniFile(ClassConst.rep_travail + "config.ini");
            config.IniWriteValue("WS", "URLDONNEES", centre.UrlDonnees);
            // The configuration is loaded again so SynCom sees the new URL.
            SynCom.Config = new SynConfig();
        }

        public void Dispose()
        {
            config.IniWriteValue("WS", "URLDONNEES", "");
            SynCom.Config = new SynConfig();
        }

        [Fact]
        public void WebService_ReceptionAndCompatibility_AskedForEachApplication()
        {
            string app = TestSyncomFormTests.NouvelleApplication();
            List<string> boites = TestSyncomFormTests.Fenetre(f =>
            {
                // Both jobs show one box for each registered application; only those for the
                // application registered here are checked.
                TestSyncomFormTests.Clic(f, "m_bt_test");
                TestSyncomFormTests.Clic(f, "m_bt_testSynchroVersion");
            });
            Assert.Contains(boites, b => b.StartsWith("Message pour : " + app));
            Assert.Contains(boites, b => b.StartsWith("Compatibilité de l'application " + app + " : "));
        }
    }
}
