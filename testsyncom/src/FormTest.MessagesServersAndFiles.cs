/*
 * A Windows Forms test window with diagnostic handlers for a message-exchange system. It inspects,
 * counts, purges and serializes rows in the message tables through ElsaNor.ClassSQL, switches
 * database backends, and drives SynCom operations. It checks file signatures and runs compression
 * and XML-to-JSON conversions. A small raw TCP file transfer on port 9050 has two halves.
 * BTN_SendFile_Click_1 puts a chosen path in textBox1, and BTN_Send_Click then sends a frame
 * holding the name length, the name and the file bytes. BTN_Server_Click starts StartListening on
 * thread t1, whose accept and read callbacks share the flag and receivedPath fields to tell the
 * header chunk from the data chunks that follow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Linq;


using syncom;
using BravaTor;
using SynXML;
using ElsaNor;
using BrideVex;
using RensaVan;
using Ionic.Zlib;
using Ionic.Zip;
using System.Text.RegularExpressions;

namespace testsyncom
{
    public partial class FormTest : Form
    {
        /// <summary>
        /// Sert à décompresser les chaînes de caractères compressées en GZip et encodées en base 64
        /// </summary>
        public static string DecompressString(string compressedText)
        {
            // The decoded bytes must start with a 4-byte length of the uncompressed text, read in
            // BitConverter's byte order, followed by the GZip data. For a 10-byte UTF-8 string,
            // the first four bytes give 10 and a 10-byte output buffer is allocated.
            byte[] gzBuffer = Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream())
            {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                // Only the GZip payload after the 4-byte length prefix goes into the stream.
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                // Write left the position at the end of the stream; without rewinding, GZipStream
                // would find nothing to read.
                ms.Position = 0;
                using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked, so the loop continues until the
                    // buffer is full or the stream ends. If the stream ends early, the unfilled
                    // bytes stay zero and decode as NUL characters.
                    while (offset < buffer.Length && (read = zip.Read(buffer, offset, buffer.Length - offset)) > 0)
                    {
                        offset += read;
                    }
                }

                // The whole buffer is decoded, so its length is always the prefixed length,
                // whatever was actually read.
                return Encoding.UTF8.GetString(buffer);
            }
        }
        private void button25_Click(object sender, EventArgs e)
        {
        }

        private void BTN_DonneesNonLu_Click(object sender, EventArgs e)
        {
            // on fait appel aux applications non lu
            String ProbleMessage = "";
            SynCom syn = new SynCom();
            // The typed software name is both the sender excluded by the query and the application
            // whose processed-message records are checked below, so an empty name stops here.
            if (SAI_DonneesLOG.Text == "") { MessageBox.Show("Il faut au moins le nom d'un logiciel..."); return; };

            // on lit les messages en base
            string sql = "SELECT * from MESSAGES WHERE EMETTEUR NOT LIKE '" + SAI_DonneesLOG.Text.Replace("'", "''") + "' ORDER BY IDNUMMESSAGE";
            // Each row is an object array in the table's column order; the indexes 0, 1 and 2 used
            // below depend on that order. Doubling single quotes keeps a name with an apostrophe
            // from ending the SQL string literal.
            List<object[]> datas = ElsaNor.ClassSQL.ExecuteAvecRetour(sql);

            // A null result is taken to mean the read failed, as opposed to an empty list, which
            // means no rows matched.
            if (datas == null)
            {
                MessageBox.Show("Erreur de lecture de la base de données...");
                return;
            }

            int i_MaxCouple = datas.Count;
            for (int i = 0; i < i_MaxCouple; i++)
            {
                try
                {
                    // on teste si le message est consultable et non traité par l'application
                    Boolean b_Error = false;
                    //lecture des données
                    string SQLMESS_IDMESSAGE = datas[i][0].ToString();
                    // Column 1 holds the sender and column 2 the destination type, which is
                    // resolved to a software entry for the collaboration test.
                    string SQLMESS_EMETTEUR = datas[i][1].ToString();
                    string SQLMESS_TYPEDEST = datas[i][2].ToString();

                    LIB_DonneesEnCours.Text = "Traite le message " + SQLMESS_IDMESSAGE;
                    // The loop runs on the UI thread, so Refresh is needed to repaint the progress
                    // label before the next database call.
                    this.Refresh();
                    // on verifie si le message est recu
                    string NomLogiciel = syn.get_NomLogiciel(SAI_DonneesLOG.Text);
                    // Despite its name, b_Error marks a message this application should have
                    // received. It is set when the sender is in the group of the resolved software
                    // name and the two software entries are collaborative.
                    if (BrideVex.Group.EstDansGroupe(SQLMESS_EMETTEUR, NomLogiciel))
                    {
                        if (RensaVan.Partage.SontCollaboratifs(syn.get_Logiciel(SAI_DonneesLOG.Text), syn.get_Logiciel(SQLMESS_TYPEDEST), false))
                        {
                            b_Error = true;
                        }
                    }
                    // A sender equal to the typed name also marks the message, independently of
                    // the group test above.
                    if (SQLMESS_EMETTEUR == SAI_DonneesLOG.Text)
                    {
                        b_Error = true;
                    }
                    // For each marked message, the id is listed when MESSAGESTRAITES has no row
                    // pairing this application with the message id. The result is the list of
                    // messages that should have been handled but were not.
                    if (b_Error)
                    {
                        // il est dans le groupe et recoit ce type de message
                        // on verifie si le message est traité
                        string sql2 = "SELECT * from MESSAGESTRAITES WHERE APPLICATION LIKE '" + SAI_DonneesLOG.Text.Replace("'", "''") + "' AND IDMESSAGE = '" + SQLMESS_IDMESSAGE.Replace("'", "''") + "'";
                        List<object[]> datasmes2 = ElsaNor.ClassSQL.ExecuteAvecRetour(sql2);
                        if (datasmes2 == null)
                        {
                            // A failed read is reported the same way as a missing record, so such
                            // an id is listed rather than skipped.
                            ProbleMessage = ProbleMessage + SQLMESS_IDMESSAGE + "\r\n";
                        }
                        else if (datasmes2.Count < 1)
                        {
                            ProbleMessage = ProbleMessage + SQLMESS_IDMESSAGE + "\r\n";
                        }


                    }
                }
                catch (Exception ex)
                {
                    // An exception for one message is shown, and the loop goes on with the next
                    // row.
                    MessageBox.Show(ex.Message.ToString());
                }
            }
            // The count is every row the query returned, not only the marked ones.
            MessageBox.Show("Lecture de " + i_MaxCouple.ToString());
            MessageBox.Show("Liste ID : \r\n" + ProbleMessage);
        }


        private void button26_Click(object sender, EventArgs e)
        {
            // After confirmation, every message, processed-message, web-service message, archive
            // and lock row is deleted, along with the per-station message tables.
            if (MessageBox.Show("Etes-vous de vouloir effacer TOUT les messages de la base de données de la gare?", "Suppression messages", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                ClassSQL.Execute("DELETE FROM MESSAGESTRAITES");
                ClassSQL.Execute("DELETE FROM MESSAGESTRAITESRESEAU");
                ClassSQL.Execute("DELETE FROM MESSAGES");
                ClassSQL.Execute("DELETE FROM WS_MESSAGES");
                SynConfig syn2 = new SynConfig();
                ClassSQL.Execute("DELETE FROM ARCHIVES");

                // Each station has its own pair of tables whose names end with its guid; the name
                // is double-quoted so the guid's characters are accepted in the identifier.
                foreach (SynGare gare in m_syn.GetMontparnasses())
                {
                    ClassSQL.Execute("DELETE FROM \"MESSAGES_" + gare.guid + "\"");
                    ClassSQL.Execute("DELETE FROM \"MESSAGESTRAITES_" + gare.guid + "\"");
                }
                ClassSQL.Execute("DELETE FROM LOCKENREGISTREMENT");
                // The grid is reloaded so it no longer shows the deleted rows.
                RempliDataGrid();

            }
        }

        private void button27_Click(object sender, EventArgs e)
        {
            // Only files directly in the working directory are considered; subfolders are not
            // searched.
            String lrepert = new SynCom().GetRepertoireTravail();
            var files = Directory.GetFiles(lrepert);
            foreach (String f in files)
            {
                // GetExtension includes the dot and the comparison is case-sensitive, so a file
                // ending in ".TXT" is kept.
                if (System.IO.Path.GetExtension(f) == ".txt")
                {
                    File.Delete(f);
                }
            }
        }

        private void BTN_Power_Click(object sender, EventArgs e)
        {
            // SetAllPermission runs only when the current user is an administrator; otherwise a
            // message is shown and nothing changes.
            if (Tools.IsUserAdministrator() == false) { MessageBox.Show("N'est pas admin"); return; }
            Tools.SetAllPermission();
        }

        private void BTN_SendFile_Click(object sender, EventArgs e)
        {
        }
        private void BTN_SendFile_Click_1(object sender, EventArgs e)
        {
            // Provide fully qualified splitter.
            //this is just in case if the user has double backslashes like C:\\Temp\\Files\\customer.txt then it will take care to split and show up only file name.
            char[] splitter = m_splitter.ToCharArray();
            // The dialog result is ignored, so after a cancel FileName keeps its previous value,
            // which is empty the first time.
            openFileDialog1.ShowDialog();
            textBox1.Text = openFileDialog1.FileName; // This will return fully qualified path with file name.
            // The last piece of the split is the bare file name. With a backslash splitter,
            // "C:\Temp\a.txt" splits into three pieces, and m_fName becomes "a.txt".
            m_split = textBox1.Text.Split(splitter);
            int i = m_split.Length;
            m_fName = m_split[i - 1].ToString();
        }
        private void BTN_Send_Click(object sender, EventArgs e)
        {
            //connect to a remote device
            Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // The frame is a 4-byte name length, then the UTF-8 name, then the raw file bytes. For
            // the name "a.txt" (5 bytes) and a 100-byte file, the array is 109 bytes, with the
            // name at offset 4 and the data at offset 9.
            byte[] fName = Encoding.UTF8.GetBytes(Path.GetFileName(this.textBox1.Text));
            byte[] fData = File.ReadAllBytes(this.textBox1.Text);
            byte[] fNameLen = BitConverter.GetBytes(fName.Length);

            m_clientData = new byte[4 + fName.Length + fData.Length];
            fNameLen.CopyTo(m_clientData, 0);
            fName.CopyTo(m_clientData, 4);
            fData.CopyTo(m_clientData, 4 + fName.Length);

            // Port 9050 is the port StartListening binds. No data length is sent, so the receiver
            // learns the file has ended only when this socket closes.
            client.Connect(this.textBox_IP.Text, 9050);
            client.Send(m_clientData);

            // Closing the socket makes the receiver's EndReceive return 0, which ends its read
            // chain.
            client.Close();
        }
        private void BTN_Server_Click(object sender, EventArgs e)
        {
            // StartListening never returns while it runs, so it gets its own thread; t1 is kept so
            // button28 can stop it.
            t1 = new Thread(new ThreadStart(StartListening));
            t1.Start();
        }
        #region server
        /// <summary>
        /// Shared between the listener loop and AcceptCallback. It is reset before each BeginAccept
        /// and set once that accept completes, so only one accept is pending at a time.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);
        public void StartListening()
        {
            byte[] bytes = new Byte[1024];
            // The listener accepts IPv4 connections on any local address, on the same port
            // BTN_Send_Click connects to.
            IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, 9050);
            Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                listener.Bind(ipEndPoint);
                // Up to 100 connections may wait in the backlog before they are accepted.
                listener.Listen(100);
                while (true)
                {
                    allDone.Reset();
                    listener.BeginAccept(
                        new AsyncCallback(AcceptCallback),
                        listener);
                    // This blocks the listener thread until AcceptCallback signals, then loops to
                    // post the next accept.
                    allDone.WaitOne();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// This runs on a thread-pool thread once a client connects, and starts the receive chain
        /// for that connection.
        /// </summary>
        public void AcceptCallback(IAsyncResult ar)
        {
            // Signalling first lets the listener thread post the next accept while this connection
            // is being set up.
            allDone.Set();
            // Get the socket that handles the client request.
            Socket listener = (Socket)ar.AsyncState;
            Socket handler = listener.EndAccept(ar);

            // Create the state object.
            StateObject state = new StateObject();
            state.workSocket = handler;
            // The first read gets up to 1024 bytes. The flag reset after it tells ReadCallback
            // that the next chunk starts with the name header.
            handler.BeginReceive(state.buffer, 0, 1024, 0, new AsyncCallback(ReadCallback), state);
            // on a pas encore reçu le bon fichier
            flag = 0;
        }
        public void ReadCallback(IAsyncResult ar)
        {
            // The value 1 is never used for writing. The flag == 1 branch is reachable only in the
            // same call that has just read the real length from the header.
            int fNameLen = 1;
            String content = String.Empty;
            // Retrieve the state object and the handler socket
            // from the asynchronous state object.
            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;
            // Read data from the client socket.
            int iRx = handler.EndReceive(ar);
            if (iRx > 0)
            {
                if (flag == 0)
                {
                    // The header must arrive whole in the first chunk: a 4-byte name length
                    // followed by that many UTF-8 name bytes.
                    fNameLen = BitConverter.ToInt32(state.buffer, 0);
                    // GetFileName drops any folder parts in the sent name, so only the bare name
                    // is passed to ClassConst.CheminVega to build the destination.
                    String fName = Path.GetFileName(Encoding.UTF8.GetString(state.buffer, 4, fNameLen));
                    receivedPath = ClassConst.CheminVega("C:\\" + fName);
                    flag++;
                }
                if (flag >= 1)
                {
                    // The file is opened in append mode for each chunk and closed after it. If a
                    // file of the same name already exists, it is extended, not replaced.
                    BinaryWriter bWrite = new BinaryWriter(File.Open(receivedPath, FileMode.Append));
                    if (flag == 1)
                    {
                        // In the first chunk, the file data follows the header. With a 5-byte name
                        // and a full 1024-byte chunk, 1015 bytes are written, starting at offset
                        // 9.
                        bWrite.Write(state.buffer, 4 + fNameLen, iRx - (4 + fNameLen));
                        flag++;
                    }
                    else
                    {
                        bWrite.Write(state.buffer, 0, iRx);
                    }
                    bWrite.Close();
                    // The next read is posted only after the current chunk is written, so chunks
                    // reach the file in the order they were received.
                    handler.BeginReceive(state.buffer, 0, 1024, 0, new AsyncCallback(ReadCallback), state);
                }
            }
        }

        #endregion

        private void button28_Click(object sender, EventArgs e)
        {
            // This stops the listener thread started by BTN_Server_Click.
            t1.Abort();
        }

        private void button29_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Etes-vous de vouloir purger manuellement les messages qui ont été traités?", "Purge messages", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                SynCom syn = new SynCom();
                syn.purgeBDD(true, false);
            }
        }

        private void button30_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Etes-vous de vouloir supprimer ce message : " + SAI_IdmessageEnBase.Text + "?", "Purge messages", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // The id comes from the text box that dataGridView1_RowEnter fills with the first
                // cell of the current row.
                ClassSQL.Execute("DELETE FROM MESSAGES WHERE  IDMESSAGE = '" + SAI_IdmessageEnBase.Text.Replace("'", "''") + "';");
            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            int i = e.RowIndex;
            // Entering a row copies its first cell, the message id, so button30 deletes the row
            // the user last moved to.
            SAI_IdmessageEnBase.Text = dataGridView1.Rows[i].Cells[0].Value.ToString();
        }

        private void button31_Click(object sender, EventArgs e)
        {
            Process[] aProcs = Process.GetProcesses();
            foreach (Process proc in aProcs)
            {
                string pName = proc.ProcessName;
                // These three process names are skipped before their modules are inspected.
                if (pName.Equals("Idle") == false && pName.Equals("DLLHOST") == false && pName.Equals("svchost") == false)
                {
                    try
                    {
                        Console.WriteLine("Name:  " + pName);
                        Console.WriteLine("PID:  " + proc.Id);
                        Console.WriteLine("Modules:");
                        if (proc.Id == 4516)
                        {
                            MessageBox.Show("word");
                        }
                        // Reading Modules can throw for processes this one may not inspect; the
                        // catch logs the process as not handled and moves on.
                        foreach (ProcessModule pMod in proc.Modules)
                        {
                            Console.WriteLine(pMod.FileName);
                            // The match ignores case. A match at index 0 is not counted because
                            // the test is > 0.
                            if (pMod.FileName.IndexOf("syncom.dll", StringComparison.OrdinalIgnoreCase) > 0)
                            {
                                MessageBox.Show(pName + " utilise la synchro");
                            }
                        }
                    }
                    catch
                    {
                        Console.WriteLine(pName + " non traité");
                    }
                }
            }
        }

        private void button32_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            syn.StartStopService(false);
        }

        private void button33_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            syn.StartStopService(true);
        }



        private void BTN_NewGet_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
        }

        private void m_bt_ReceptionApplication_Click(object sender, EventArgs e)
        {
            try
            {
                SynCom syn = new SynCom();
                // Errors from receiving messages for the named application are shown instead of
                // ending the handler.
                syn.MessageReception(SAI_APPLI.Text);
            }
            catch (Exception eee)
            {
                MessageBox.Show("Attention erreur :" + eee.Message);
            }
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // on met en place le raccourcis clavier
            if (keyData == Keys.F5)
            {
                // F5 reloads the message grid and rebuilds both station tables.
                RempliDataGrid();
                BuildDynTableMontparnasseTraitesReseau();
                BuildDynTableMontparnasse();
            }
            // The base call always runs, so F5 still goes through normal key handling after the
            // refresh.
            return base.ProcessCmdKey(ref msg, keyData);

        }
        private void button35_Click(object sender, EventArgs e)
        {
            SynCom syn2 = new SynCom();

            MessageBox.Show(syn2.getNbMessages().ToString() + " messages");
        }

        private void button34_Click(object sender, EventArgs e)
        {
            // The % signs on both sides match the fixed text anywhere in the sender value.
            ClassSQL.Execute("DELETE FROM MESSAGES WHERE EMETTEUR LIKE '%a51afe5b-4bf7-4fd7-b64f-c834bc368c05^VEGA5^000133%'");
        }





        private void button34_Click_1(object sender, EventArgs e)
        {
            int i = 0;

            string selectionNbEttarchive = "SELECT COUNT(DISTINCT IDMESSAGE) FROM ARCHIVES ;";
            // When ClassSQL reports the compact engine, a derived-table form is used that counts
            // distinct message ids without COUNT(DISTINCT).
            if (ClassSQL.UseSqlCe() == true)
            {
                selectionNbEttarchive = "select count(*) from ( select distinct IDMESSAGE FROM ARCHIVES ) x";
            }
            i = ClassSQL.NbEnreg(selectionNbEttarchive);
            MessageBox.Show(i.ToString());
        }

        private void button36_Click(object sender, EventArgs e)
        {
            MessageBox.Show(new SynCom().GetNomLogiciel("VEGA5", "000133", ""));
        }






        private void button37_Click(object sender, EventArgs e)
        {
        }

        private void button37_Click_1(object sender, EventArgs e)
        {
            // on vérifie que tout est bien signé avant de faire le passage
            String tapplication = @"P:\Vega5\ MASTER\exe.net\docsynchro";
            // Every syn*.dll here is passed to SignePFX, and each one for which it returns false
            // is reported.
            String[] files = Directory.GetFiles(tapplication, "syn*.dll");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            // The results for these executables, and for those in the next folder, are ignored, so
            // a failure there shows no message.
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                Tools.SignePFX((String)filename);
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\TestEligibilite";
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                Tools.SignePFX((String)filename);
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\_dll communes tous projets\";
            files = Directory.GetFiles(tapplication, "syn*.dll");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\syncom\";
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\SynchroMessage\synsyncclient\";
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\SynchroMessage\synsyncserver\";
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            tapplication = @"P:\Vega5\ MASTER\exe.net\SynchroMessage\";
            files = Directory.GetFiles(tapplication, "*.exe");
            foreach (String filename in files)
            {
                if (!Tools.SignePFX((String)filename))
                {
                    MessageBox.Show(filename + " non signé");
                }
            }
            // This message appears after all folders are processed, whether or not any file was
            // reported as not signed.
            MessageBox.Show("L'installeur peut être généré");
        }

        private void button38_Click(object sender, EventArgs e)
        {
            if (!Tools.SignePFX(@"P:\Vega5\ MASTER\exe.net\docsynchro\InstalleurSyncom.msi"))
            { MessageBox.Show("Non signé"); }

        }

        private void button39_Click(object sender, EventArgs e)
        {
            String sURL = "http://203.0.113.10/sendmail/Mail.asmx";
            try
            {
                Process _P = new Process();
                _P.StartInfo.FileName = @"wsdl";
                _P.StartInfo.WorkingDirectory = @"C:\Program Files (x86)\Microsoft SDKs\Windows\v7.0A\Bin";
                // The WSDL tool writes a generated proxy source file. Start returns without
                // waiting, so that file may not exist yet when the handler returns.
                _P.StartInfo.Arguments = sURL + @"?WSDL /out:C:\WS_Mail.cs";
                _P.Start();
            }
            catch (System.Exception ex)
            {

            }
        }

        private void button32_Click_1(object sender, EventArgs e)
        {
            // The backend choice is changed before the reload, so the grid shows data from the
            // newly chosen database.
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.BDDSQLSERVER);

            RempliDataGrid();
        }

        private void button33_Click_1(object sender, EventArgs e)
        {
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            RempliDataGrid();
        }

        private void button40_Click(object sender, EventArgs e)
        {
            // The grid is reloaded in web-service mode right after the mode is set.
            ClassConst.ModeWebService = true;
            RempliDataGrid();
        }

        private void button41_Click(object sender, EventArgs e)
        {
            SynCom com = new SynCom();
            com.NewMessagesForApplications();
        }

        private void button42_Click(object sender, EventArgs e)
        {
            ClassSQL.Execute("DELETE FROM MESSAGESTRAITES");
            RempliDataGrid();
        }

        private void button43_Click(object sender, EventArgs e)
        {
            ClassSQL.writeBin("9a244576-c85c-4c8d-aefd-97369dfe52f3");
        }
        private void m_bt_GetNextCompteur_Click(object sender, EventArgs e)
        {
            long lRes = 0;
            List<long> Result = new List<long>();
            SynCom syn = new SynCom();
            // A row in dataGridView2 must be selected; its first cell names the application whose
            // next message id is requested.
            if (dataGridView2.SelectedRows.Count > 0)
            {
                // Values below 2 use the overload that returns one id. The checkbox is negated, so
                // a checked box passes false.
                if (m_nud_NbCurseur.Value < 2)
                {
                    lRes = syn.GetNextIDMessageForThisApplication(dataGridView2.SelectedRows[0].Cells[0].Value.ToString()
                    , !m_cb_Own_message.Checked);
                    MessageBox.Show("Le compteur est de : " + lRes);

                }
                else
                {
                    Result = syn.GetNextIDMessageForThisApplication(dataGridView2.SelectedRows[0].Cells[0].Value.ToString()
                    , (int)m_nud_NbCurseur.Value
                    , !m_cb_Own_message.Checked);
                    String time = "";
                    foreach (var item in Result)
                    {
                        // The ids are joined with ", ", including a trailing one; for a cursor of
                        // 3 this gives a text such as "5, 6, 7, ".
                        time += item + ", ";
                    }
                    MessageBox.Show("Les idNumMessage sont  : " + time);

                }
            }
            else { MessageBox.Show("Sélectionner une ligne dans le tableau à gauche "); }
        }

        private void button44_Click(object sender, EventArgs e)
        {
            ClassSQL.Execute("DELETE FROM MESSAGESTRAITES");
        }

        private void button45_Click(object sender, EventArgs e)
        {
            int i = 0;
            // The derived table counts every MESSAGESTRAITES row, not distinct ids.
            i = ClassSQL.NbEnreg("select count(*) from ( select  IDMESSAGE FROM MESSAGESTRAITES ) x");
            MessageBox.Show(i.ToString());
        }

        private void richTextBox2_TextChanged(object sender, EventArgs e)
        {
        }

        private void button46_Click(object sender, EventArgs e)
        {
            try
            {
                Process _P = new Process();
                _P.StartInfo.FileName = @"regasm";
                _P.StartInfo.WorkingDirectory = @"C:\Windows\Microsoft.NET\Framework\v2.0.50727\";
                _P.StartInfo.Arguments = @"c:\vega5\syncom.dll /tlb:c:\vega5\syncom.tlb";
                _P.Start();
            }
            catch (System.Exception ex)
            {

            }
        }

        private void m_cb_Test_CheckedChanged(object sender, EventArgs e)
        {
            ClassSQL.BaseTest = m_cb_Test.Checked;
            RempliDataGrid();
        }

        private void label8_Click(object sender, EventArgs e)
        {

        }

        private void m_tb_ApplicationWs_TextChanged(object sender, EventArgs e)
        {

        }

        private void m_bt_BnMessageWS_Click(object sender, EventArgs e)
        {
            // The count is taken by loading every WS_MESSAGES row.
            int nb = ClassSQL.ExecuteAvecRetour("SELECT  * FROM WS_MESSAGES ORDER BY IDMESSAGE ASC ;").Count;
            MessageBox.Show("Message dans WS_MESSAGES :" + nb);
        }

        private void button47_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            syn.EnvoyerEvenementWindows("test message");
        }

        private void button48_Click(object sender, EventArgs e)
        {
            MessageBox.Show(Tools.IsUserAdministrator().ToString());
        }


        private void m_bt_SerializeXml_Click(object sender, EventArgs e)
        {
            // The row arrays follow the SELECT column order, which is what the index reads below
            // rely on.
            List<object[]> myPlugDb = ClassSQL.ExecuteAvecRetour("SELECT TOP(50) IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE FROM MESSAGES");
            MESSAGELIST messageList = new MESSAGELIST();
            MESSAGEARCHIVELIST archiveList = new MESSAGEARCHIVELIST();
            if (myPlugDb != null && myPlugDb.Count > 0)
            {
                for (int i = 0; i < myPlugDb.Count; i++)
                {
                    ElsaNor.MESSAGEDB Structuremessage = new ElsaNor.MESSAGEDB();
                    // Each archive entry takes only the id and date of its message.
                    MESSAGEARCHIVEDB StructuremessageArchive = new MESSAGEARCHIVEDB();
                    Structuremessage.IDMESSAGE = myPlugDb[i][0].ToString();
                    StructuremessageArchive.IDMESSAGE = myPlugDb[i][0].ToString();
                    Structuremessage.TYPEDEST = myPlugDb[i][1].ToString();
                    Structuremessage.EMETTEUR = myPlugDb[i][2].ToString();
                    Structuremessage.DATEMESSAGE = myPlugDb[i][3].ToString();
                    StructuremessageArchive.DATEMESSAGE = Structuremessage.DATEMESSAGE;
                    Structuremessage.MESSAGE = myPlugDb[i][4].ToString();
                    messageList.messages.Add(Structuremessage);
                    archiveList.archives.Add(StructuremessageArchive);
                }
                // Both lists are converted to XML and shown one after the other, only when at
                // least one row was read.
                MessageBox.Show(SynXML.SynXML.xml_ConvertObject(messageList));
                MessageBox.Show(SynXML.SynXML.xml_ConvertObject(archiveList));
            }
        }

        private void m_bt_GetNextIdMessage_Click(object sender, EventArgs e)
        {
            try
            {
                SynCom syn = new SynCom();
                string requete = syn.GetRequeteNextIDMessageForThisApplication(dataGridView2.SelectedRows[0].Cells[0].Value.ToString(),
                    (int)m_nud_NbCurseur.Value > 0 ? (int)m_nud_NbCurseur.Value : 1, !m_cb_Own_message.Checked, false);
                var nbMessages = syn.GetNbMessagesToGetToApplication(dataGridView2.SelectedRows[0].Cells[0].Value.ToString());
                MessageBox.Show(requete);
                Clipboard.SetText(requete);
            }
            catch (Exception e2) { MessageBox.Show(e2.Message); }
        }

        private void m_bt_GetPartagesWs_Click(object sender, EventArgs e)
        {
            SynCom syn = new SynCom();
            syn.GetPartagesOnWS(m_tb_GetPartageWS.Text);
        }
        private void button49_Click(object sender, EventArgs e)
        {
            ClassSQL.writeBin(SAI_IdBin.Text);

        }

        private void button50_Click(object sender, EventArgs e)
        {

            SynCom _syncom = new SynCom();
            // This round trip shows HTMLencode on an accented file name next to HTMLdecode on a
            // path holding numeric character entities.
            string pathtext = "Hydrangeas - N° ér.jpg";
            string pathtext2 = _syncom.HTMLencode(pathtext);
            string ppppx = "C:\\\\Vega5\\\\Fichiers\\\\Dossiers\\\\dos00002\\\\Hydrangeas - N&#194;&#176; &#195;&#169;r.jpg";
            string dddddd = _syncom.HTMLdecode(ppppx);
            MessageBox.Show(pathtext2 + " : " + dddddd);

        }
        public static string DecodeHtmlChars(string source)
        {
            // Splitting on "&#x" puts the text before the first entity in piece 0, which is never
            // decoded. Each later piece starts with hex digits, ends them at ';' and then has
            // ordinary text.
            string[] codes = source.Split(new string[] { "&#x" }, StringSplitOptions.None);
            for (int i = 1; i < codes.Length; ++i)
            {
                int index = codes[i].IndexOf(';');
                // A piece with no ';' is kept as it is, but the "&#x" that preceded it is lost,
                // because Join adds no separator.
                if (index < 0) continue;
                string str = codes[i].Substring(0, index);

                try
                {
                    // The digits are read as hex. For "A&#x41;B", the pieces are "A" and "41;B",
                    // 0x41 is 65, 'A' replaces "41;", and the result is "AAB".
                    int dec = Convert.ToInt32(str, 16);

                    codes[i] = ((char)dec).ToString() + codes[i].Substring(index + 1);
                }
                catch { /* NOOP */ }
            }
            return String.Join("", codes);
        }


        private void button51_Click(object sender, EventArgs e)
        {



        }

        private void m_bt_TestVersion1_3_Click(object sender, EventArgs e)
        {
            SQlEvolution.DeleteDateInIDMessageToMessage(true);
        }
        private void m_bt_DeleteVersion_Click(object sender, EventArgs e)
        {

            try
            {
                if (m_dgv_Version.SelectedRows.Count > 0)
                {
                    // The first cell of the selected version row is its id; quotes are doubled for
                    // the SQL literal.
                    ClassSQL.Execute("DELETE FROM VERSION WHERE IDVERSION = '"
                        + m_dgv_Version.SelectedRows[0].Cells[0].Value.ToString().Replace("'", "''") + "';");
                }
                else
                {
                    MessageBox.Show("Sélectionnez une version à supprimer");
                }
            }
            catch (Exception e2)
            {
                MessageBox.Show(e2.Message);
            }
        }


        private void m_bt_TestVersion1_4_Click(object sender, EventArgs e)
        {
            SQlEvolution.UpdateBD1_4(true);
        }


        private void m_bt_PurgeDeadApplication_Click(object sender, EventArgs e)
        {

            // The boolean argument picks the application kind to purge: false here and true in the
            // web-service handler below.
            m_syn.PurgeDeadApplications(15, false);
        }

        private void m_btPurgeMontparnasse_Click(object sender, EventArgs e)
        {
            m_syn.PurgeDeadMontparnasses(15);
        }


        private void m_bt_PurgeWSApplicationDead_Click(object sender, EventArgs e)
        {
            m_syn.PurgeDeadApplications(15, true);
        }


        private void m_bt_CompressZip_Click(object sender, EventArgs e)
        {
            SevenZipParameter Param = new SevenZipParameter();
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Both the source folder and the output zip path must be filled in. The stopwatch
            // starts before this check, so the time shown includes the whole call.
            if (this.m_tb_PathToCompress.Text != "" && this.m_tb_OutPathZip.Text != "")
            {
                Param.AlternateEncoding = System.Text.Encoding.UTF8;
                Param.AlternateEncodingUsage = ZipOption.AsNecessary;
                Param.CompressionLevel = CompressionLevel.Level4;
                Param.CompressionMethod = CompressionMethod.Deflate;
                Param.Encryption = EncryptionAlgorithm.None;
                Param.ExtensionFileIgnored = "";
                Param.ParallelDeflateMaxBufferPairs = 32;
                Param.ParallelDeflateThreshold = -1;
                Param.SaveProgress += SaveProgress;
                Param.Strategy = CompressionStrategy.Default;
                Param.UseZip64WhenSaving = Zip64Option.AsNecessary;
                // MyZipError shows a message box for each file the zip library reports as failing,
                // and SaveProgress logs progress to the console.
                Param.ZipError += (new EventHandler<ZipErrorEventArgs>(MyZipError));
                Compression.SevenZip_CompressDirectory(
                    this.m_tb_PathToCompress.Text,
                    this.m_tb_OutPathZip.Text,
                    Param
                );
                // The elapsed time is read after SevenZip_CompressDirectory returns, so it covers
                // the full compression.
                MessageBox.Show("Fini en " + stopwatch.ElapsedMilliseconds + " ms");
            }
            else { MessageBox.Show("Veuillez vérifier les chemin du zip"); }
        }

        public static void MyZipError(Object sender, ZipErrorEventArgs e)
        {
            MessageBox.Show(e.FileName + " " + e.Exception);
        }

        // Callback used for diagnostics.
        public void SaveProgress(object sender, SaveProgressEventArgs e)
        {
            try
            {
                // Any exception while writing the progress line is swallowed, so logging never
                // stops the compression.
                Console.WriteLine("Save Progress du zip " + e.EntriesSaved + "/" + e.EntriesTotal + " : " + e.BytesTransferred + "/" + e.TotalBytesToTransfer);
            }
            catch { /* NOOP */ }
        }

        /// <summary>
        /// Taking an object parameter fits a thread start delegate. The value must be a boxed int;
        /// any other type throws InvalidCastException.
        /// </summary>
        private void TestCompress(Object temp)
        {
            SevenZipParameter Param = new SevenZipParameter();
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            Param.AlternateEncoding = System.Text.Encoding.UTF8;
            Param.AlternateEncodingUsage = ZipOption.AsNecessary;
            // Values from 0 to 9 pick the matching level. Any other int leaves the level at the
            // parameter object's default.
            switch ((int)temp)
            {
                case 0: Param.CompressionLevel = CompressionLevel.None; break;
                case 1: Param.CompressionLevel = CompressionLevel.Level1; break;
                case 2: Param.CompressionLevel = CompressionLevel.Level2; break;
                case 3: Param.CompressionLevel = CompressionLevel.Level3; break;
                case 4: Param.CompressionLevel = CompressionLevel.Level4; break;
                case 5: Param.CompressionLevel = CompressionLevel.Level5; break;
                case 6: Param.CompressionLevel = CompressionLevel.Level6; break;
                case 7: Param.CompressionLevel = CompressionLevel.Level7; break;
                case 8: Param.CompressionLevel = CompressionLevel.Level8; break;
                case 9: Param.CompressionLevel = CompressionLevel.Level9; break;
            }
            Param.CompressionMethod = CompressionMethod.Deflate;
            Param.Encryption = EncryptionAlgorithm.None;
            Param.ExtensionFileIgnored = "";
            Param.ParallelDeflateMaxBufferPairs = 32;
            Param.ParallelDeflateThreshold = -1;
            Param.SaveProgress += SaveProgress;
            Param.Strategy = CompressionStrategy.Default;
            Param.UseZip64WhenSaving = Zip64Option.AsNecessary;
            Param.ZipError += (new EventHandler<ZipErrorEventArgs>(MyZipError));
            Compression.SevenZip_CompressDirectory(
                this.m_tb_PathToCompress.Text,
                @"G:\test" + temp + ".zip",
                Param
            );
        }

        private void button18_Click_1(object sender, EventArgs e)
        {


        }



        private void m_bt_XMLToJSON_Click(object sender, EventArgs e)
        {
            var xmlCached = m_rtb_MobileXml.Text;
            // Both conversions read the same cached XML and are appended, separated by a dashed
            // line. The output box keeps growing with each click because its text is never
            // cleared.
            m_rtb_MobileJSON.Text += BravaTor.DataParsing.XMLJson.XMLToJson(xmlCached);
            m_rtb_MobileJSON.Text += Environment.NewLine + "-----------------------------------------" + Environment.NewLine;
            m_rtb_MobileJSON.Text += BravaTor.DataParsing.XMLJson.XMLToJsonForTitan(xmlCached);
        }
    }
}
