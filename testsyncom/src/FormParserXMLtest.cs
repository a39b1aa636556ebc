using System;
using System.Text;
using System.Windows.Forms;

namespace testsyncom
{
    /// <summary>
    /// Fenêtre de test du parseur XML : un flux SyncCom collé à gauche est lu par SynXML, chaque message est décrit à droite.
    /// </summary>
    public partial class FormParserXMLtest : Form
    {
        public FormParserXMLtest()
        {
            InitializeComponent();
        }

        private void m_bt_Parser_Click(object sender, EventArgs e)
        {
            SynXML.SynXML parser = new SynXML.SynXML();
            if (!parser.xml_LoadMessages(m_rtb_Xml.Text))
            {
                m_rtb_Resultat.Text = "XML invalide";
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string guid in parser.xml_getMessages().Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sb.AppendLine("Message : " + guid);
                sb.AppendLine("Emetteur : " + parser.xml_getSender(guid));
                sb.AppendLine("Destinataire : " + parser.xml_getReceiver(guid));
                sb.AppendLine("Date : " + parser.xml_getDate(guid));
                sb.AppendLine("Commande : " + parser.xml_getCommand(guid));
                foreach (string item in parser.xml_getItems(guid).Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    sb.AppendLine("  " + item + " = " + parser.xml_getValue(guid, item));
                }
                sb.AppendLine();
            }
            m_rtb_Resultat.Text = sb.ToString();
        }
    }
}
