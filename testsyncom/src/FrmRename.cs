using System.Windows.Forms;

namespace testsyncom
{
    /// <summary>
    /// Fenêtre de renommage d'une application : affiche son identifiant et son nom, rend le nouveau nom.
    /// </summary>
    public partial class FrmRename : Form
    {
        public FrmRename(string idApplication, string nomApplication)
        {
            InitializeComponent();
            m_l_IdApplication.Text = idApplication;
            m_tb_NomApplication.Text = nomApplication;
        }

        /// <summary>
        /// Nouveau nom saisi.
        /// </summary>
        public string NameApplication
        {
            get { return m_tb_NomApplication.Text; }
        }
    }
}
