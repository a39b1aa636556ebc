namespace SynFTP
{
    partial class ProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gb_debug = new System.Windows.Forms.GroupBox();
            this.lbl_file = new System.Windows.Forms.Label();
            this.lbl_pass = new System.Windows.Forms.Label();
            this.lbl_login = new System.Windows.Forms.Label();
            this.lbl_server = new System.Windows.Forms.Label();
            this.tb_pass = new System.Windows.Forms.TextBox();
            this.tb_login = new System.Windows.Forms.TextBox();
            this.tb_server = new System.Windows.Forms.TextBox();
            this.btn_send = new System.Windows.Forms.Button();
            this.btn_file = new System.Windows.Forms.Button();
            this.tb_filepath = new System.Windows.Forms.TextBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lbl_progress = new System.Windows.Forms.Label();
            this.fd_openfile = new System.Windows.Forms.OpenFileDialog();
            this.gb_debug.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb_debug
            // 
            this.gb_debug.Controls.Add(this.lbl_file);
            this.gb_debug.Controls.Add(this.lbl_pass);
            this.gb_debug.Controls.Add(this.lbl_login);
            this.gb_debug.Controls.Add(this.lbl_server);
            this.gb_debug.Controls.Add(this.tb_pass);
            this.gb_debug.Controls.Add(this.tb_login);
            this.gb_debug.Controls.Add(this.tb_server);
            this.gb_debug.Controls.Add(this.btn_send);
            this.gb_debug.Controls.Add(this.btn_file);
            this.gb_debug.Controls.Add(this.tb_filepath);
            this.gb_debug.Location = new System.Drawing.Point(12, 71);
            this.gb_debug.Name = "gb_debug";
            this.gb_debug.Size = new System.Drawing.Size(535, 104);
            this.gb_debug.TabIndex = 0;
            this.gb_debug.TabStop = false;
            this.gb_debug.Text = "Debug";
            // 
            // lbl_file
            // 
            this.lbl_file.AutoSize = true;
            this.lbl_file.Location = new System.Drawing.Point(7, 16);
            this.lbl_file.Name = "lbl_file";
            this.lbl_file.Size = new System.Drawing.Size(47, 13);
            this.lbl_file.TabIndex = 9;
            this.lbl_file.Text = "Fichier : ";
            // 
            // lbl_pass
            // 
            this.lbl_pass.AutoSize = true;
            this.lbl_pass.Location = new System.Drawing.Point(302, 58);
            this.lbl_pass.Name = "lbl_pass";
            this.lbl_pass.Size = new System.Drawing.Size(39, 13);
            this.lbl_pass.TabIndex = 8;
            this.lbl_pass.Text = "Pass : ";
            // 
            // lbl_login
            // 
            this.lbl_login.AutoSize = true;
            this.lbl_login.Location = new System.Drawing.Point(176, 58);
            this.lbl_login.Name = "lbl_login";
            this.lbl_login.Size = new System.Drawing.Size(42, 13);
            this.lbl_login.TabIndex = 7;
            this.lbl_login.Text = "Login : ";
            // 
            // lbl_server
            // 
            this.lbl_server.AutoSize = true;
            this.lbl_server.Location = new System.Drawing.Point(7, 58);
            this.lbl_server.Name = "lbl_server";
            this.lbl_server.Size = new System.Drawing.Size(53, 13);
            this.lbl_server.TabIndex = 6;
            this.lbl_server.Text = "Serveur : ";
            // 
            // tb_pass
            // 
            this.tb_pass.Location = new System.Drawing.Point(302, 73);
            this.tb_pass.Name = "tb_pass";
            this.tb_pass.PasswordChar = '*';
            this.tb_pass.Size = new System.Drawing.Size(117, 20);
            this.tb_pass.TabIndex = 4;
            this.tb_pass.UseSystemPasswordChar = true;
            // 
            // tb_login
            // 
            this.tb_login.Location = new System.Drawing.Point(179, 74);
            this.tb_login.Name = "tb_login";
            this.tb_login.Size = new System.Drawing.Size(117, 20);
            this.tb_login.TabIndex = 3;
            // 
            // tb_server
            // 
            this.tb_server.Location = new System.Drawing.Point(7, 74);
            this.tb_server.Name = "tb_server";
            this.tb_server.Size = new System.Drawing.Size(166, 20);
            this.tb_server.TabIndex = 2;
            // 
            // btn_send
            // 
            this.btn_send.Location = new System.Drawing.Point(427, 72);
            this.btn_send.Name = "btn_send";
            this.btn_send.Size = new System.Drawing.Size(102, 23);
            this.btn_send.TabIndex = 5;
            this.btn_send.Text = "Envoyer !";
            this.btn_send.UseVisualStyleBackColor = true;
            this.btn_send.Click += new System.EventHandler(this.btn_send_Click);
            // 
            // btn_file
            // 
            this.btn_file.Location = new System.Drawing.Point(426, 33);
            this.btn_file.Name = "btn_file";
            this.btn_file.Size = new System.Drawing.Size(103, 23);
            this.btn_file.TabIndex = 1;
            this.btn_file.Text = "Parcourir...";
            this.btn_file.UseVisualStyleBackColor = true;
            this.btn_file.Click += new System.EventHandler(this.btn_file_Click);
            // 
            // tb_filepath
            // 
            this.tb_filepath.Location = new System.Drawing.Point(8, 35);
            this.tb_filepath.Name = "tb_filepath";
            this.tb_filepath.ReadOnly = true;
            this.tb_filepath.Size = new System.Drawing.Size(412, 20);
            this.tb_filepath.TabIndex = 0;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 13);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(535, 43);
            this.progressBar1.TabIndex = 1;
            // 
            // lbl_progress
            // 
            this.lbl_progress.AutoSize = true;
            this.lbl_progress.Location = new System.Drawing.Point(256, 28);
            this.lbl_progress.Name = "lbl_progress";
            this.lbl_progress.Size = new System.Drawing.Size(21, 13);
            this.lbl_progress.TabIndex = 2;
            this.lbl_progress.Text = "0%";
            // 
            // fd_openfile
            // 
            this.fd_openfile.Title = "Choisissez un fichier à envoyer";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(560, 184);
            this.Controls.Add(this.lbl_progress);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.gb_debug);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.Text = "Envoi en cours ...";
            this.gb_debug.ResumeLayout(false);
            this.gb_debug.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gb_debug;
        private System.Windows.Forms.Label lbl_file;
        private System.Windows.Forms.Label lbl_pass;
        private System.Windows.Forms.Label lbl_login;
        private System.Windows.Forms.Label lbl_server;
        private System.Windows.Forms.TextBox tb_pass;
        private System.Windows.Forms.TextBox tb_login;
        private System.Windows.Forms.TextBox tb_server;
        private System.Windows.Forms.Button btn_send;
        private System.Windows.Forms.Button btn_file;
        private System.Windows.Forms.TextBox tb_filepath;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label lbl_progress;
        private System.Windows.Forms.OpenFileDialog fd_openfile;
    }
}
