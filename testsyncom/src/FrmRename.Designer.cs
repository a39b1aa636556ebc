namespace testsyncom
{
    partial class FrmRename
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_l_IdApplication;
        private System.Windows.Forms.TextBox m_tb_NomApplication;
        private System.Windows.Forms.Button m_bt_OK;
        private System.Windows.Forms.Button m_bt_Annuler;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            this.m_l_IdApplication = new System.Windows.Forms.Label();
            this.m_tb_NomApplication = new System.Windows.Forms.TextBox();
            this.m_bt_OK = new System.Windows.Forms.Button();
            this.m_bt_Annuler = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_l_IdApplication
            // 
            this.m_l_IdApplication.Location = new System.Drawing.Point(12, 9);
            this.m_l_IdApplication.Name = "m_l_IdApplication";
            this.m_l_IdApplication.Size = new System.Drawing.Size(360, 23);
            this.m_l_IdApplication.TabIndex = 0;
            // 
            // m_tb_NomApplication
            // 
            this.m_tb_NomApplication.Location = new System.Drawing.Point(12, 35);
            this.m_tb_NomApplication.Name = "m_tb_NomApplication";
            this.m_tb_NomApplication.Size = new System.Drawing.Size(360, 20);
            this.m_tb_NomApplication.TabIndex = 1;
            // 
            // m_bt_OK
            // 
            this.m_bt_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_bt_OK.Location = new System.Drawing.Point(216, 64);
            this.m_bt_OK.Name = "m_bt_OK";
            this.m_bt_OK.Size = new System.Drawing.Size(75, 23);
            this.m_bt_OK.TabIndex = 2;
            this.m_bt_OK.Text = "OK";
            this.m_bt_OK.UseVisualStyleBackColor = true;
            // 
            // m_bt_Annuler
            // 
            this.m_bt_Annuler.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_bt_Annuler.Location = new System.Drawing.Point(297, 64);
            this.m_bt_Annuler.Name = "m_bt_Annuler";
            this.m_bt_Annuler.Size = new System.Drawing.Size(75, 23);
            this.m_bt_Annuler.TabIndex = 3;
            this.m_bt_Annuler.Text = "Annuler";
            this.m_bt_Annuler.UseVisualStyleBackColor = true;
            // 
            // FrmRename
            // 
            this.AcceptButton = this.m_bt_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_bt_Annuler;
            this.ClientSize = new System.Drawing.Size(384, 99);
            this.Controls.Add(this.m_bt_Annuler);
            this.Controls.Add(this.m_bt_OK);
            this.Controls.Add(this.m_tb_NomApplication);
            this.Controls.Add(this.m_l_IdApplication);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "FrmRename";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Renommer l'application";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
