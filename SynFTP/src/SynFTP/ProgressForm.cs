/*
 * Shows a 0–100 progress bar driven by the upload and download progress events of an FTPTools
 * instance. In debug mode it also shows a panel for picking a file and entering server, login and
 * password, and sends the file on click. OnLoad routes both events to one handler, so the instance
 * must be assigned before the form loads, or a new one is created.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace SynFTP
{
    public partial class ProgressForm : Form
    {
        public bool IsDebugMode { get; set; }

        public syncom.FTP.FTPTools moFTPTools { get; set; }

        /// <summary>
        /// Last percentage shown; repeated reports of the same value are ignored.
        /// </summary>
        private int LastPurcent { get; set; }

        #region Constructors

        public ProgressForm()
        {
            InitializeComponent();

            progressBar1.Value = 0;
            lbl_progress.Text = "0%";
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 100;
        }

        public ProgressForm(string _title)
        {
            InitializeComponent();

            progressBar1.Value = 0;
            lbl_progress.Text = "0%";
            progressBar1.Minimum = 0;
            progressBar1.Maximum = 100;

            this.Text = _title;
        }

        #endregion Constuctors

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A caller-supplied instance is kept; only a missing one is replaced.
            if (moFTPTools == null)
            {
                moFTPTools = new syncom.FTP.FTPTools();
            }

            moFTPTools.UploadFTPProgression += new syncom.FTP.FTPTools.UpdateProgression(moFTPTools_UpdateFTPProgression);
            moFTPTools.DownloadFTPProgression += new syncom.FTP.FTPTools.UpdateProgression(moFTPTools_UpdateFTPProgression);

            this.LastPurcent = 0;

            // Outside debug mode the close box and debug panel are hidden and the height shrinks
            // to 120, leaving only the bar and its label.
            this.ControlBox = this.IsDebugMode;

            if (!this.IsDebugMode)
            {
                this.gb_debug.Visible = false;
                this.Height = 120;
            }


        }

        private void btn_file_Click(object sender, EventArgs e)
        {
            if (fd_openfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tb_filepath.Text = fd_openfile.FileName;
                progressBar1.Value = 0;
                lbl_progress.Text = "0%";
                // Resetting LastPurcent means a new send's first reported value is not skipped as
                // a duplicate.
                this.LastPurcent = 0;
            }
        }

        private void btn_send_Click(object sender, EventArgs e)
        {
            // Fields are checked in order and the first empty one stops the send; all values, the
            // password included, are trimmed.
            if (string.IsNullOrEmpty(tb_filepath.Text.Trim()))
            {
                MessageBox.Show("Vous devez choisir un fichier !", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(tb_server.Text.Trim()))
            {
                MessageBox.Show("Vous devez entrer un serveur !", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(tb_login.Text.Trim()))
            {
                MessageBox.Show("Vous devez entrer un login !", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(tb_pass.Text.Trim()))
            {
                MessageBox.Show("Vous devez entrer un mot de passe !", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                string sAdditionalRemotePath = string.Empty;
                string sServer = tb_server.Text.Trim();
                int iPathStart = sServer.IndexOf('/', sServer.StartsWith("ftp://") ? "ftp://".Length : 0);
                if (sServer.Replace("ftp://", string.Empty).Contains('/') && iPathStart >= 0)
                {
                    sAdditionalRemotePath = sServer.Substring(iPathStart);
                    sServer = sServer.Substring(0, iPathStart);
                }

                moFTPTools.SendFile(sServer, tb_login.Text.Trim(), tb_pass.Text.Trim(), tb_filepath.Text.Trim(), true, sAdditionalRemotePath, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Erreur lors de l'envoi par FTP ! {0}", ex.Message), "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void moFTPTools_UpdateFTPProgression(int iPurcentDone)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // Calls from another thread re-enter this method on the UI thread and return,
                    // so controls are only touched there.
                    this.Invoke(new Action<int>(moFTPTools_UpdateFTPProgression), iPurcentDone);
                    return;
                }

                if (this.LastPurcent != iPurcentDone)
                {
                    this.LastPurcent = iPurcentDone;

                    // The guard keeps Value+1 within the bar's Maximum of 100 before Value is set
                    // back to the target.
                    if (this.LastPurcent < 100)
                    {
                        progressBar1.Value = this.LastPurcent + 1;
                    }
                    progressBar1.Value = this.LastPurcent;
                    lbl_progress.Text = this.LastPurcent.ToString() + "%";
                    // Pumps pending messages so the bar repaints even when progress is reported on
                    // the UI thread, as happens while btn_send_Click runs SendFile.
                    Application.DoEvents();
                }
            }
            catch (Exception exc)
            {
                // Display errors are only logged, so progress reporting never throws back into the
                // sender.
                BravaTor.Log.Ecrire(exc.Message + Environment.NewLine + exc.InnerException, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }
    }
}
