/*
 * A Windows Forms harness drives the sync library by hand: each button calls one library or
 * web-service operation and shows the result in a message box, a text box or a grid. The
 * constructor reads the WebService app setting, builds the shared m_syn instance, then fills the
 * grids from local database tables and adds one label and grid per Montparnasse entry when the
 * local node is master. Many handlers reuse m_syn, while others build a fresh SynCom for a single
 * call. The constructor asks Windows to keep the system awake, and OnClosed gives back the
 * execution state saved at that point.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using BravaTor;
using ElsaNor;
using syncom;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using BrideVex;
using RensaVan;
using SynSecure;
using System.Threading;
using System.Configuration;
using System.Diagnostics;
using System.Xml.Serialization;
using Ionic.Zip;
using System.IO.Compression;
using System.Text.RegularExpressions;
using SynXML;
using Microsoft.Win32;

namespace testsyncom
{
    public partial class FormTest : Form
    {
        #region Variables

        /// <summary>
        /// Windows power flags, OR-ed together in the constructor: ES_CONTINUOUS keeps the request
        /// in force until it is replaced, and ES_SYSTEM_REQUIRED stops the system from sleeping
        /// while the request holds.
        /// </summary>
        public const uint ES_CONTINUOUS = 0x80000000;
        public const uint ES_SYSTEM_REQUIRED = 0x00000001;

        /// <summary>
        /// Win32 import that posts a message to a window; the handle and both parameters are passed
        /// as 32-bit ints.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(int hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Win32 import that sets the thread's execution state and returns the previous state, or 0
        /// when the call fails.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
        public static extern uint SetThreadExecutionState(uint esFlags);

        /// <summary>
        /// Win32 import that registers a message string and returns its message identifier;
        /// SetLastError lets a failure code be read after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        static extern uint RegisterWindowMessage(String lpString);

        /// <summary>
        /// Shared library instance, created in the constructor before the controls exist and used
        /// by most handlers for local database and application calls.
        /// </summary>
        private SynCom m_syn = null;
        /// <summary>
        /// Execution state that Windows returned when the constructor made its keep-awake request;
        /// OnClosed passes it back to restore the earlier behaviour.
        /// </summary>
        uint m_previousExecutionState = 0;
        private IContainer components;

        private Button button1;
        private Button button2;
        private Button button4;
        private Button button3;
        private Button button10;

        private Button button11;
        private Button button12;
        private Button button13;
        private Button button16;
        private Button button26;
        private Button button27;
        private Button BTN_Power;
        private OpenFileDialog openFileDialog1;
        private Button button29;
        private Button button31;
        private Button button32;
        private Button button33;
        private Button button40;
        private Button m_bt_PurgeBinaire;
        private Button button43;
        private Button m_bt_versionSyncom;
        private ContextMenuStrip m_mc_menuappplication;
        private ToolStripMenuItem toolStripMenuItem1;
        private GroupBox m_gb_ProductionMenuGauche;
        private GroupBox m_gb_ChezDorsatixMenuGauche;
        private TabPage m_tb_prio;
        private Button m_bt_AddMessagePrio;
        private Button m_bt_NbMessageTraiteReseauPrio;
        private Button m_bt_NBMessageTraitesPrio;
        private Button m_bt_NbMessagesPrio;
        private DataGridView m_dgv_messagestraitesreseau_prio;
        private DataGridView m_dgv_messagestraitesprio;
        private DataGridView m_dgv_messagesprio;
        private TabPage m_tb_Mobile;
        private Button m_bt_JSONToXML;
        private Button m_bt_XMLToJSON;
        private Label label9;
        private RichTextBox m_rtb_MobileJSON;
        private RichTextBox m_rtb_MobileXml;
        private Label label8;
        private TabPage TabVersion;
        private Button n_bt_version1_9;
        private Button n_bt_version1_8;
        private Button m_bt_TestVersion17;
        private Button m_bt_TestVersion1_6;
        private Button m_bt_TestVersion1_5;
        private Button m_bt_TestVersion1_4;
        private Button m_bt_DeleteVersion;
        private Button m_bt_TestVersion1_3;
        private Label m_l_PasVersion;
        private DataGridView m_dgv_Version;
        private TabPage tabPage12;
        private Label label7;
        private Button button28;
        private Button BTN_Server;
        private Button BTN_Send;
        private TextBox textBox_IP;
        private TextBox textBox1;
        private Button BTN_SendFile;
        private TabPage tabPage11;
        private Button m_bt_ExportToMontparnasse;
        private ComboBox m_cb_montarparnasseexport;
        private Button m_bt_GetPathExportFile;
        private TextBox m_tb_PathExportFile;
        private TextBox SAI_DonneesLOG;
        private Label label11;
        private Button m_bt_ExportJson;
        private Button m_bt_DeleteArchives;
        private NumericUpDown m_nud_MontArchivesKeeping;
        private Label label10;
        private Label LIB_DonneesEnCours;
        private Button BTN_DonneesNonLu;
        private Label label6;
        private TabPage tabPage10;
        private DataGridView dataGridView11;
        private Button BTN_Search;
        private TextBox SAI_search;
        private TabPage tabPage9;
        private RichTextBox richTextBox2;
        private TabPage tabPage5;
        private RichTextBox richTextBox1;
        private TabPage tabPage8;
        private Button button56;
        private Button m_bt_TestWebDav;
        private Button m_bt_PurgeLog;
        private Button m_bt_CreateArchiFile;
        private Button m_bt_TestVersion;
        private Button m_bt_Fatal;
        private Button button55;
        private Button m_bt_SearchPort5050;
        private Button button52;
        private Button m_bt_MD5;
        private Button m_bt_TestIni;
        private Button button18;
        private Button m_bt_CompressZip;
        private TextBox m_tb_OutPathZip;
        private TextBox m_tb_PathToCompress;
        private TextBox SAI_IdBin;
        private RichTextBox m_rtb_txtCompress;
        private RichTextBox TXT_HTML;
        private Button button51;
        private Button button50;
        private Button button49;
        private Button m_bt_SerializeXml;
        private Button button48;
        private Button button47;
        private Button button46;
        private Button button41;
        private Button button5;
        private Button button38;
        private Button button37;
        private Button BTN_NewGet;
        private Button button25;
        private Button button24;
        private Button button17;
        private TabPage tabPage7;
        private Button m_bt_CalculVm3PAssword;
        private TextBox m_tb_licencemdp;
        private TextBox SAI_Vecteur;
        private TextBox SAI_Cle;
        private RichTextBox SAI_Secure;
        private Label label5;
        private Button BTN_Dechiffre;
        private Label label4;
        private Button BTN_Crypte;
        private Label label3;
        private TabPage tabPage6;
        private GroupBox m_gb_ChezDorsatixWS;
        private Button m_bt_updateDate;
        private TextBox m_tb_appUpdateDate;
        private Button m_bt_testSynchroVersion;
        private Button m_bt_UpdateVersion;
        private TextBox m_tb_GetPartageWS;
        private Button m_bt_GetPartagesWs;
        private Button button53;
        private Button button54;
        private Button button15;

        private Button m_bt_PurgeWSApplicationDead;
        private Button m_bt_test;
        private Button button39;
        private Button button14;
        private GroupBox m_gb_ProductionWS;
        private Button m_bt_SaveApplicationOnServer;
        private Button button42;
        private Button m_bt_BnMessageWS;
        private DataGridView dataGridView10;
        private DataGridView dataGridView9;
        private DataGridView dataGridView8;
        private TabPage tabPage4;
        private Button button19;
        private Button button9;
        private TextBox SAI_Partage2;
        private TextBox SAI_Partage1;
        private TextBox SAI_NomLogPartage;
        private TextBox SAI_NomLogiciel2;
        private TextBox SAI_NomLogiciel1;
        private Button button8;
        private Button button7;
        private DataGridView dataGridView6;
        private TabPage tabPage3;
        private Button button6;
        private Label label2;
        private Label label1;
        private TextBox SAI_NomLogiciel;
        private TextBox SAI_NomGroup;
        private DataGridView dataGridView5;
        private TabPage m_tb_MessageTraitesReseauMontparnasse;
        private FlowLayoutPanel m_flp_montparnassemessagetraitesreseau;
        private TabPage m_tb_messagesmontparnasses;
        private FlowLayoutPanel m_flp_dyn;
        private TabPage tabPage2;
        private Button m_bt_DeleteMontparnasse;
        private Button m_btPurgeMontparnasse;
        private DataGridView dataGridView7;
        private DataGridView dataGridView4;
        private TabPage m_ongletsLock;
        private Button m_bt_NbLockOneFile;
        private Button m_bt_GetLock;
        private DataGridView m_dgv_Lock;
        private TabPage tabPage1;
        private Button m_bt_PurgeDeadApplication;

        private Button m_bt_GetNextIdMessage;
        private NumericUpDown m_nud_NbCurseur;
        private CheckBox m_cb_Test;
        private Button button45;
        private Button button44;
        private CheckBox m_cb_Own_message;
        private Button m_bt_GetNextCompteur;
        private Button button36;
        private Button button34;
        private Button button35;
        private Button m_bt_ReceptionApplication;
        private Button button30;
        private TextBox SAI_Mail;
        private TextBox SAI_IdmessageEnBase;
        private TextBox SAI_APPLI;
        private Button button22;
        private Button button23;
        private Button button21;
        private Button button20;
        private Button BTN_Enreg;
        private DataGridView dataGridView3;
        private DataGridView dataGridView2;
        private DataGridView dataGridView1;
        private TabControl m_onglets;
        private string m_fName;
        private string[] m_split;
        private Button m_bt_ClearArchives;
        private string m_splitter = "'\\'";
        private byte[] m_clientData;
        private Button m_bt_RAZ_FlagBaseCorrompu;
        private Button button57;
        private Button button58;
        private Button button59;
        private Button button60;
        private Button button61;
        private string receivedPath = "yok";
        private Thread t1;
        int flag;
        #endregion

        [XmlArray("MessagesTraites")]
        [XmlArrayItem("MessageTraite")]
        List<MESSAGETRAITEDB> testlist = new List<MESSAGETRAITEDB>();
        /// <summary>
        /// Steps run in a fixed order: the SynCom instance and its database access check come
        /// before InitializeComponent, and every grid and panel fill comes after it, because those
        /// methods assign to controls that InitializeComponent creates.
        /// </summary>
        public FormTest()
        {
            // Stays false when the WebService setting is missing, empty or not a valid boolean,
            // because TryParse writes false when parsing fails.
            bool ws = false;
            if (ConfigurationManager.AppSettings["WebService"] != null && ConfigurationManager.AppSettings["WebService"] != "")
            {
                bool.TryParse(ConfigurationManager.AppSettings["WebService"], out ws);
            }
            // Trim removes the leading whitespace so the text starts at the XML declaration before
            // the converter parses it.
            string exampleMessageToProcess = @"                                                                                                                                                                                                             <?xml version=""1.0"" encoding=""utf - 8""?><SyncCom><message guid_message=""02af2bef - 522c - 4b67 - 881e-6bb4f04817b0"" guid_sender=""1fa05294 - ea28 - 4fa9 - 918f - 0497cfd769db ^ VEGA5 ^ 010770"" guid_receiver=""VEGA5 ^ 010770"" guid_session="""" date=""20170811 - 14504937"" signature=""fAL8o5ROSjBdJNYS2n6BMjXcdp2osw6ToEFp636xgfqgWR2VBos0geL5LaIQMAQglnYTOPHsRpzJFL9afmlyY7DPzDv9 + 2oq9lGAKGiEJq0 = "" version_sender=""0.5"" version_syncom=""1.0"" type=""1""><name>BINAIRE_Add</name><FICHIER type=""1"">C:\Vega5\Fichiers\FacturesTla\TLA_000011517.FSE</FICHIER></message></SyncCom>".Trim();
            SynXML.SynXML converter = new SynXML.SynXML();
            converter.xml_LoadMessages(exampleMessageToProcess);
            m_syn = new SynCom(ws);
            // Database access is tested before any grid queries the tables.
            m_syn.TestAccesDB();
            InitializeComponent();
            RempliDataGrid();
            this.BuildDynTableMontparnasse();
            this.BuildDynTableMontparnasseTraitesReseau();

            // Each Montparnasse guid becomes an item in the export combo box, in the order
            // GetMontparnasses returns them.
            foreach (var montparnasse in m_syn.GetMontparnasses())
            {
                m_cb_montarparnasseexport.Items.Add(montparnasse.guid);
            }

            // The returned value is the state in force before this call; 0 means the request
            // failed, which the next check reports before closing the form.
            m_previousExecutionState = SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED);
            Log.DebugEcrire("m_previousExecutionState " + m_previousExecutionState, true);
            if (m_previousExecutionState == 0)
            {
                MessageBox.Show("Call to SetThreadExecutionState failed unexpectedly.", "Erreur");
                Close();
            }

            // Outside the Dorsatix setting, HideOnProduction removes the development tabs and
            // controls, so a production user sees only the remaining pages.
            if (!SynCom.GetChezDorsatix())
            {
                HideOnProduction();
            }
        }
        /// <summary>
        /// Removes ten tab pages and hides the development group boxes and buttons. Removal only
        /// detaches each tab from m_onglets; the tab objects are still referenced by their fields.
        /// </summary>
        void HideOnProduction()
        {
            m_onglets.TabPages.Remove(tabPage3);
            m_onglets.TabPages.Remove(tabPage4);
            m_onglets.TabPages.Remove(tabPage5);
            m_onglets.TabPages.Remove(tabPage7);
            m_onglets.TabPages.Remove(tabPage8);
            m_onglets.TabPages.Remove(tabPage9);
            m_onglets.TabPages.Remove(tabPage10);
            m_onglets.TabPages.Remove(tabPage11);
            m_onglets.TabPages.Remove(tabPage12);
            m_onglets.TabPages.Remove(m_tb_Mobile);
            m_gb_ChezDorsatixWS.Visible = false;
            m_btPurgeMontparnasse.Visible = false;
            m_gb_ChezDorsatixMenuGauche.Visible = false;
            m_cb_Test.Visible = false;
            button36.Visible = false;
            m_bt_PurgeDeadApplication.Visible = false;
            m_bt_GetNextCompteur.Visible = false;
            m_cb_Own_message.Visible = false;
            m_bt_GetNextIdMessage.Visible = false;

        }
        /// <summary>
        /// Passes back the state saved in the constructor, ending the keep-awake request made
        /// there. A return of 0 means the restore failed, and only the log shows it.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            Log.DebugEcrire("OnCLosed", true);
            if (SetThreadExecutionState(m_previousExecutionState) == 0)
            {
                Log.DebugEcrire("Passe pas par là", true);
            }
            Log.DebugEcrire("Passe là", true);
        }

        /// <summary>
        /// Logs the new power mode; its signature matches a SystemEvents.PowerModeChanged handler.
        /// </summary>
        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            Log.DebugEcrire("OnPowerModeChanged" + e.Mode, true);
        }

        /// <summary>
        /// For every application the master web service lists, fetches its pending messages from
        /// the server, then decompresses and decrypts them and shows each result in the clipboard
        /// and a message box.
        /// </summary>
        private void m_bt_test_Click(object sender, EventArgs e)
        {
            WebServiceAccess wsAccess = new WebServiceAccess();
            // The application list comes back as one string separated by '$'; RemoveEmptyEntries
            // drops empty pieces, so "A$$B$" yields only A and B.
            string[] _cAp = m_syn.GetApplications(SynCom.Config.WsMaster).Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
            SynCom.TestDorsatix(wsAccess);
            // The data service URL is switched only when a URL is configured; an empty string
            // keeps the URL already set on wsAccess.
            if (SynCom.Config.UrlDonnees != "")
            {
                wsAccess.SeturlWsDonnees(SynCom.Config.UrlDonnees);
            }
            for (int i = 0; i < _cAp.Length; i++)
            {
                string cAp = _cAp[i];
                if (cAp != "")
                {
                    m_syn.EnvoyerEvenementWindows("Demande de messages sur le serveur pour " + cAp);
                    Log.EcrireSynchroDistante("Demande de messages pour " + cAp);
                    string msg = "";
                    // The application name is encrypted with the same key and vector as the
                    // password before both are sent.
                    string cAppli = crypte(cAp);
                    byte[] zip = wsAccess.WS_Donnees.MessageReceptionZip(crypte(SynSecure.Secure.GetMotDePasseWS()), cAppli, EnumCompressionType.ZIP_DELAUT, false);
                    // Processing runs in the reverse order of sending: the zip bytes are
                    // decompressed first and the resulting text is decrypted afterwards.
                    msg = Compression.Decompress(zip, BravaTor.EnumCompressionType.ZIP);
                    msg = decrypte(msg);
                    // The same text goes to the clipboard and to the dialog, so a long message can
                    // be pasted elsewhere even when the dialog cannot show all of it.
                    Clipboard.SetText("Message pour : " + cAp + Environment.NewLine + Environment.NewLine + Environment.NewLine + msg);
                    MessageBox.Show("Message pour : " + cAp + Environment.NewLine + Environment.NewLine + Environment.NewLine + msg);
                }
            }
        }
        /// <summary>
        /// Returns Base64 of a 4-byte prefix holding the UTF-8 byte length of the input, followed
        /// by the GZip data. For "abc" the prefix holds 3, so a reader can size its buffer before
        /// decompressing.
        /// </summary>
        public static string CompressString(string text)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(text);
            var ms = new MemoryStream();
            // The leaveOpen argument true keeps ms usable after the using block; disposing the
            // GZipStream flushes the last compressed block into ms.
            using (var zip = new GZipStream(ms, CompressionMode.Compress, true))
            {
                zip.Write(buffer, 0, buffer.Length);
            }

            // Rewinds the stream so the read below starts at the first compressed byte and not at
            // the end.
            ms.Position = 0;

            var compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            var gzBuffer = new byte[compressed.Length + 4];
            Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            // The prefix is written into bytes 0 to 3, which the previous copy left free by
            // starting at offset 4; the byte order is BitConverter's, which follows the machine.
            Buffer.BlockCopy(BitConverter.GetBytes(buffer.Length), 0, gzBuffer, 0, 4);
            return Convert.ToBase64String(gzBuffer);
        }
        /// <summary>
        /// Encrypts with one fixed string used as both key and vector; decrypte uses the same pair,
        /// so text from crypte is meant to pass through decrypte.
        /// </summary>
        private static string crypte(string chaine)
        {
            return Crypte.CrypteChaine(chaine, "CHANGE_ME_KEY_16", "CHANGE_ME_KEY_16");
        }
        private static string decrypte(string chaine)
        {
            return Crypte.DeCrypteChaine(chaine, "CHANGE_ME_KEY_16", "CHANGE_ME_KEY_16");
        }
        /// <summary>
        /// Runs only when the local node is master. It clears the panel first, so a second call
        /// replaces the controls instead of adding a second copy, then adds a label and a grid for
        /// each Montparnasse.
        /// </summary>
        private void BuildDynTableMontparnasse()
        {
            if (!SynCom.Config.LocalMaster)
            {
                return;
            }

            m_flp_dyn.Controls.Clear();

            // These first instances are replaced on each pass, so the panel only ever holds the
            // controls created inside the loop.
            DataGridView view = new DataGridView();
            Label label = new Label();
            foreach (var loc in m_syn.GetMontparnasses())
            {
                label = new Label();
                label.Width = 799;
                label.Text = " Montparnasse :" + loc.guid + " (" + loc.ip + ")";
                view = new DataGridView();
                view.Width = 799;
                // The guid is appended to the grid name, so each grid name is distinct as long as
                // the guids are distinct.
                view.Name = "dataGridViewMessageMontparnasse" + loc.guid;
                // The table name is quoted because it contains the guid; for a guid g the query
                // reads the table "MESSAGES_g".
                view.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from \"MESSAGES_" + loc.guid + "\"");
                m_flp_dyn.Controls.Add(label);
                m_flp_dyn.Controls.Add(view);
            }
        }

        /// <summary>
        /// Same pattern as BuildDynTableMontparnasse, but each grid reads that Montparnasse's
        /// MESSAGESTRAITESRESEAU_&lt;guid&gt; table.
        /// </summary>
        private void BuildDynTableMontparnasseTraitesReseau()
        {
            if (!SynCom.Config.LocalMaster)
            {
                return;
            }

            m_flp_montparnassemessagetraitesreseau.Controls.Clear();

            DataGridView view = new DataGridView();
            Label label = new Label();
            foreach (var loc in m_syn.GetMontparnasses())
            {
                label = new Label();
                label.Width = 799;
                label.Text = " Montparnasse :" + loc.guid + " (" + loc.ip + ")";
                view = new DataGridView();
                view.Width = 799;
                view.Name = "dataGridViewMontparnasseTraitesReseau" + loc.guid;
                view.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from \"MESSAGESTRAITESRESEAU_" + loc.guid + "\"");
                m_flp_montparnassemessagetraitesreseau.Controls.Add(label);
                m_flp_montparnassemessagetraitesreseau.Controls.Add(view);
            }
        }


        /// <summary>
        /// Reloads every table on the form with a full SELECT * and clears the version label; the
        /// buttons that change the database call it to refresh what is shown.
        /// </summary>
        private void RempliDataGrid()
        {
            dataGridView1.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGES");
            dataGridView2.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from APPLICATIONS");
            dataGridView3.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGESTRAITES");
            dataGridView4.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGESTRAITESRESEAU");
            dataGridView5.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from GROUPES");
            dataGridView6.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from PARTAGES");
            dataGridView7.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MONTPARNASSES");
            dataGridView8.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from WS_MESSAGES");
            dataGridView9.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from WS_PARTAGES");
            dataGridView10.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from WS_APPLICATIONS");
            m_dgv_Version.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from VERSION");
            m_dgv_messagesprio.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGES_PRIORITAIRES");
            m_dgv_messagestraitesprio.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGESTRAITES_PRIORITAIRES");
            m_dgv_messagestraitesreseau_prio.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGESTRAITESRESEAU_PRIORITAIRES");

            m_dgv_Lock.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from LOCKENREGISTREMENT");
            m_l_PasVersion.Text = "";
        }

        /// <summary>
        /// Starts SynCom.exe with the TEST argument, resolving the working directory to c:\vega5;
        /// the handler does not wait for the process to finish.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = "SynCom.exe"
                    ,
                    Arguments = "TEST"
                    ,
                    WorkingDirectory = "c:\\vega5"
                }
            };
            process.Start();
        }



        /// <summary>
        /// Switches the backend to Firebird, then deletes its database file if one exists. The
        /// grids are reloaded afterwards, so they show the state without that file.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.Firebird);
            if (File.Exists(ClassSQL.GetBddFile()))
            {
                File.Delete(ClassSQL.GetBddFile());
            }
            RempliDataGrid();
        }
        /// <summary>
        /// Runs the Firebird to Compact SQL migration, then refreshes the grids so they show the
        /// migrated data.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            SynCom.MigrationFirebirdToCompactSQL(true);
            RempliDataGrid();
        }
        private void button3_Click_1(object sender, EventArgs e)
        {
            RempliDataGrid();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            FormParserXMLtest f = new FormParserXMLtest();
            f.Show();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows True or False depending on whether the named software belongs to the named group.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            MessageBox.Show(BrideVex.Group.EstDansGroupe(SAI_NomGroup.Text, SAI_NomLogiciel.Text).ToString());
        }

        private void button7_Click(object sender, EventArgs e)
        {
            m_syn.PartageAjoute(SAI_NomLogiciel1.Text, SAI_NomLogiciel2.Text);
        }

        /// <summary>
        /// Lists the shares of one software, one per line under a header; when there are none, only
        /// the header is shown.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            IList<string> pSL = Partage.GetPartages(SAI_NomLogPartage.Text, false);
            string sado = "Liste des partages";
            for (int i = 0; i < pSL.Count; i++)
            {
                sado = sado + "\r\n" + pSL[i];

            }
            MessageBox.Show(sado);
        }

        private void button9_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Partage.SontCollaboratifs(SAI_Partage1.Text, SAI_Partage2.Text, false).ToString());
        }

        private void button10_Click(object sender, EventArgs e)
        {
            m_syn.purgeMessageQuandToutLu("","");
        }
        private void button11_Click(object sender, EventArgs e)
        {
            MessageBox.Show(m_syn.GetApplications(false));
        }
        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Rebuilds the local database: deletes database.fdb, recreates it, then refreshes the
        /// grids before removing vgsync.ini. File.Delete does not throw when the file does not
        /// exist.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)
        {
            File.Delete(ClassConst.CheminVega(ClassConst.rep_travail + "\\database.fdb"));
            ClassSQL.create_database(true);
            RempliDataGrid();
            File.Delete(ClassConst.CheminVega("c:\\Vega5\\vgsync.ini"));
        }

        /// <summary>
        /// Starts syncomexe.exe in c:\vega5 without arguments and does not wait for it.
        /// </summary>
        private void button13_Click(object sender, EventArgs e)
        {
            var process = new Process
            {
                StartInfo =
                {
                    FileName = "syncomexe.exe"
                    ,
                    WorkingDirectory = "c:\\vega5"
                }
            };
            process.Start();
        }



        /// <summary>
        /// Encrypts the text box content with the key and vector typed by the user; BTN_Dechiffre
        /// with the same two values turns it back.
        /// </summary>
        private void BTN_Crypte_Click(object sender, EventArgs e)
        {
            SAI_Secure.Text = Crypte.CrypteChaine(SAI_Secure.Text, SAI_Cle.Text, SAI_Vecteur.Text);
        }

        private void BTN_Dechiffre_Click(object sender, EventArgs e)
        {
            SAI_Secure.Text = Crypte.DeCrypteChaine(SAI_Secure.Text, SAI_Cle.Text, SAI_Vecteur.Text);
        }

        /// <summary>
        /// Runs the wsdl tool to generate a C# proxy for the production service into
        /// C:\WS_Donnees.cs. The empty catch means a missing tool or folder produces no message.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)
        {

            try
            {
                var process = new Process
                {
                    StartInfo =
                        {
                            FileName = "wsdl"
                            ,
                            WorkingDirectory = "C:\\Program Files (x86)\\Microsoft SDKs\\Windows\\v7.0A\\Bin"
                            ,
                            Arguments = ClassConst.URLPROD + "?WSDL /out:C:\\WS_Donnees.cs"
                        }
                };
                process.Start();
            }
            catch
            { }
        }

        private void button15_Click(object sender, EventArgs e)
        {
            ClassSQL.create_database(true);
        }

        /// <summary>
        /// Registers the typed application name through a new SynCom instance rather than the
        /// shared m_syn.
        /// </summary>
        private void BTN_Enreg_Click(object sender, EventArgs e)
        {
            new SynCom().ApplicationEnregistre(SAI_APPLI.Text);
        }

        private void button16_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            MessageBox.Show(syn.GetNomFichierXML(syn.GetGuid()));

        }

        private void button17_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            TXT_HTML.Text = syn.HTMLdecode(TXT_HTML.Text);
        }

        private void button18_Click(object sender, EventArgs e)
        {
            RempliDataGrid();
        }

        private void button19_Click(object sender, EventArgs e)
        {
            new SynCom().PartageSupprime(SAI_NomLogiciel1.Text, SAI_NomLogiciel2.Text);
        }

        private void button20_Click(object sender, EventArgs e)
        {
            new SynCom().ApplicationDesenregistre(SAI_APPLI.Text);
        }

        /// <summary>
        /// Shows whether the typed message id is present, then shows the id's length so stray
        /// spaces or missing characters can be spotted.
        /// </summary>
        private void button21_Click(object sender, EventArgs e)
        {
            MessageBox.Show(new SynCom().MessageEstPresent(SAI_IdmessageEnBase.Text).ToString());
            MessageBox.Show(SAI_IdmessageEnBase.Text.Length.ToString());
        }

        /// <summary>
        /// Loads the message by id and shows one dialog per recipient; a null list shows nothing.
        /// </summary>
        private void button22_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            SynMessage test = new SynMessage(SAI_IdmessageEnBase.Text, true, syn, "");
            List<SynApplicationMetier> DJSOn = test.GetDestinataires();
            if (DJSOn != null)
            {
                for (int i = 0; i < DJSOn.Count; i++)
                {
                    MessageBox.Show(DJSOn[i].Get_NomApplicationMetier());
                }
            }
        }

        /// <summary>
        /// Reads the message text, shows it and copies it to the clipboard.
        /// </summary>
        private void button23_Click(object sender, EventArgs e)
        {
            string gyg = new SynCom().MessageLire(SAI_IdmessageEnBase.Text);
            MessageBox.Show(gyg);
            Clipboard.SetText(gyg);
        }


        /// <summary>
        /// Single quotes in the search text are doubled so the text stays inside the LIKE literal;
        /// for example l'appli becomes l''appli, and % on both sides matches the text anywhere in
        /// the message.
        /// </summary>
        private void BTN_Search_Click(object sender, EventArgs e)
        {
            dataGridView11.DataSource = ElsaNor.ClassSQL.RempliDataGrid("SELECT * from MESSAGES WHERE MESSAGE LIKE '%" + SAI_search.Text.Replace("'", "''") + "%'");
        }

        /// <summary>
        /// Compresses the text box content in both BINAIRE and ZIP formats, then decompresses each
        /// one back into the box. The ZIP result is overwritten at once, so the text left showing
        /// is the BINAIRE round trip.
        /// </summary>
        private void button24_Click(object sender, EventArgs e)
        {
            try
            {
                var compressText = Compression.Compress(m_rtb_txtCompress.Text, BravaTor.EnumCompressionType.BINAIRE);
                var compressText2 = Compression.Compress(m_rtb_txtCompress.Text, BravaTor.EnumCompressionType.ZIP);
                m_rtb_txtCompress.Text = "";
                m_rtb_txtCompress.Text = Compression.Decompress(compressText2, BravaTor.EnumCompressionType.ZIP);
                m_rtb_txtCompress.Text = "";
                m_rtb_txtCompress.Text = Compression.Decompress(compressText, BravaTor.EnumCompressionType.BINAIRE);
            }
            catch (Exception ex)
            {
                // Any failure in compression or decompression is shown as its message and leaves
                // the box with whatever text it held at that point.
                MessageBox.Show(ex.Message);
            }



        }
    }
}
