using System;
using System.Windows.Forms;

namespace testsyncom
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Comme WinForms sous Windows (Mono fermerait la fenêtre) : une exception dans un gestionnaire d'événement est montrée et la fenêtre reste.
            Application.ThreadException += (s, e) => { if (new ThreadExceptionDialog(e.Exception).ShowDialog() == DialogResult.Abort) Application.Exit(); };
            Application.Run(new FormTest());
        }
    }
}
