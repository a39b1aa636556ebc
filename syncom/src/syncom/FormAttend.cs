using System.Drawing;
using System.Windows.Forms;

namespace syncom
{
    /// <summary>
    /// Fenêtre d'attente affichée pendant un long traitement (sauvegarde, restauration) ;
    /// son texte dit l'étape en cours.
    /// </summary>
    public class FormAttend : Form
    {
        private Label m_label = new Label();

        public FormAttend(string texte)
        {
            Text = "Synchronisation";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(360, 80);
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(m_label);
            SetTexte(texte);
        }

        /// <summary>
        /// Change le texte affiché et redessine la fenêtre tout de suite
        /// </summary>
        public void SetTexte(string texte)
        {
            m_label.Text = texte;
            Refresh();
        }
    }
}
