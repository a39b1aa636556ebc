namespace testsyncom
{
    partial class FormParserXMLtest
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox m_rtb_Xml;
        private System.Windows.Forms.RichTextBox m_rtb_Resultat;
        private System.Windows.Forms.Button m_bt_Parser;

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
            this.m_rtb_Xml = new System.Windows.Forms.RichTextBox();
            this.m_rtb_Resultat = new System.Windows.Forms.RichTextBox();
            this.m_bt_Parser = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_rtb_Xml
            // 
            this.m_rtb_Xml.Location = new System.Drawing.Point(12, 12);
            this.m_rtb_Xml.Name = "m_rtb_Xml";
            this.m_rtb_Xml.Size = new System.Drawing.Size(380, 400);
            this.m_rtb_Xml.TabIndex = 0;
            this.m_rtb_Xml.Text = "";
            // 
            // m_rtb_Resultat
            // 
            this.m_rtb_Resultat.Location = new System.Drawing.Point(398, 12);
            this.m_rtb_Resultat.Name = "m_rtb_Resultat";
            this.m_rtb_Resultat.ReadOnly = true;
            this.m_rtb_Resultat.Size = new System.Drawing.Size(380, 400);
            this.m_rtb_Resultat.TabIndex = 1;
            this.m_rtb_Resultat.Text = "";
            // 
            // m_bt_Parser
            // 
            this.m_bt_Parser.Location = new System.Drawing.Point(12, 418);
            this.m_bt_Parser.Name = "m_bt_Parser";
            this.m_bt_Parser.Size = new System.Drawing.Size(120, 23);
            this.m_bt_Parser.TabIndex = 2;
            this.m_bt_Parser.Text = "Parser";
            this.m_bt_Parser.UseVisualStyleBackColor = true;
            this.m_bt_Parser.Click += new System.EventHandler(this.m_bt_Parser_Click);
            // 
            // FormParserXMLtest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(790, 453);
            this.Controls.Add(this.m_bt_Parser);
            this.Controls.Add(this.m_rtb_Resultat);
            this.Controls.Add(this.m_rtb_Xml);
            this.Name = "FormParserXMLtest";
            this.Text = "Test du parseur XML";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
