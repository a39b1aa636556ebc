/*
 * These handlers run manual test actions against remote services and local maintenance routines.
 * The web service handlers share one sequence: create a WebServiceAccess, give it a ServiceDonnees
 * when WS_Donnees is null, call SynCom.TestDorsatix with it, then set its data URL before calling
 * WS_Donnees. Every call to the data service sends the WS password after passing it through
 * Crypte.CrypteChaine. The other handlers work locally: a WebDAV upload, an INI flag reset, a
 * database evolution step and archive clearing through m_syn.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using syncom;
using BravaTor;
using BravaTor.WebService;
using SynSecure;
using ElsaNor;
using BrideVex;

namespace testsyncom
{
    public partial class FormTest : Form
    {
        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only when disposing is true, which is the call
            // from Dispose(), not from a finalizer; base.Dispose runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region webdav
        private void m_bt_TestWebDav_Click(object sender, EventArgs e)
        {
                BravaTor.WebService.WebDAVClient webdacv=new BravaTor.WebService.WebDAVClient();
                webdacv.Server = "http://203.0.113.10/";
                webdacv.User = "administrator";
                webdacv.Pass = "WEBDAV_PASSWORD_PLACEHOLDER";
                // The directory is created only when Exist reports it missing, and the upload runs
                // in both cases, so the remote path /test/Install.txt lands in an existing or
                // newly created folder.
                if (!webdacv.Exist("/test"))
                {
                    webdacv.CreateDir("/test");
                } 
                webdacv.Upload("C:\\Install.txt","/test/Install.txt"); 
        }
        #endregion
        #region versionning

        private void m_bt_UpdateVersion_Click(object sender, EventArgs e)
        {
            // Each handler builds its own WebServiceAccess rather than sharing one, so nothing set
            // here carries over to other buttons.
            WebServiceAccess webAccess = new WebServiceAccess();
            //on test l'initialisation des ws
            if (webAccess.WS_Donnees == null)// sinon classe haute disponibilité
                webAccess.WS_Donnees = new ServiceDonnees();
            SynCom.TestDorsatix(webAccess);//on test les ws
            // The configured URL overrides the service address only when it is non-empty;
            // otherwise whatever address the access object holds after TestDorsatix is kept.
            if (SynCom.Config.UrlDonnees != "")
                webAccess.SeturlWsDonnees(SynCom.Config.UrlDonnees);
            foreach (SynApplicationMetier appli in m_syn.GetAllApplications())
            {
                 // Sets synchro version 0.5 for each application returned by m_syn, encrypting the
                 // application identifier with the same key pair as the password.
                 webAccess.WS_Donnees.ChangeApplicationSynchroVersion(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"), SynSecure.Crypte.CrypteChaine(appli.GetApplication(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"), 0.5);
            }
        }

        private void m_bt_testSynchroVersion_Click(object sender, EventArgs e)
        {            
            WebServiceAccess webAccess = new WebServiceAccess();
            //on test l'initialisation des ws
            if (webAccess.WS_Donnees == null)// sinon classe haute disponibilité
                webAccess.WS_Donnees = new ServiceDonnees();
            SynCom.TestDorsatix(webAccess);//on test les ws
            if (SynCom.Config.UrlDonnees != "")
                webAccess.SeturlWsDonnees(SynCom.Config.UrlDonnees);

            //affichage de toutes les applications du locju
            string retour = "";
            foreach (SynApplicationMetier appli in m_syn.GetAllApplications())
            {
                // Here the application identifier is sent unencrypted, unlike in the version
                // update handler, and one message box appears per application.
                retour = webAccess.WS_Donnees.ApplicationIsCompatible(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"), appli.GetApplication());
                MessageBox.Show("Compatibilité de l'application " + appli.GetApplication() + " : " + retour);
            }
            // A fixed caret-separated identifier, checked once after the loop with the same call.
            String sdb = "392C32D8-337E-489C-AB30-DA15FA59BB5D^MOBILE^999904";
            retour = webAccess.WS_Donnees.ApplicationIsCompatible(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"), sdb);
            MessageBox.Show("Compatibilité de l'application " +" d'hugo" +sdb + " : " + retour);
        }
        #endregion


        private void m_bt_GetPartagesWs_Click_1(object sender, EventArgs e)
        {
       
        }

        private void n_bt_version1_9_Click(object sender, EventArgs e)
        {
            // Runs the 1.9 database evolution step directly from the form, passing true.
            SQlEvolution.UpdateBD1_9(true);
        }



        #region allocation
        private void button56_Click(object sender, EventArgs e)
        {
            try
            {
                WebServiceAccess webAccess = new WebServiceAccess();
                //on teste initialisation des ws
                if (webAccess.WS_Donnees == null)// sinon classe haute disponibilité
                    webAccess.WS_Donnees = new ServiceDonnees();
                SynCom.TestDorsatix(webAccess);//on test les ws
                // Ignores Config.UrlDonnees and points the data service at the production
                // constant.
                webAccess.SeturlWsDonnees(BravaTor.ClassConst.URLSERVERPROD);
                Stopwatch sw = new Stopwatch();
                StringBuilder sb = new StringBuilder();
                // Fetches the same file 20 times; resetting the stopwatch before each start makes
                // every timing cover a single call only.
                for (int j = 0; j < 20; j++)
                {
                    sw.Reset();
                    sw.Start();
                    byte[] buff = webAccess.WS_Donnees.GetFichierBin(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"), "00001d8b-7f21-432d-a3ca-b872571444e9");
                    sw.Stop();
                    // A null buffer is logged as a result instead of being read, so a missing file
                    // does not end the loop.
                    if (buff != null)
                        sb.Append("Essai "+ j + " : Taille : " + buff.Length);
                    else
                        sb.Append("Essai " + j + " : buff null");
                    sb.Append("Essai " + j + " : Temps : " + sw.ElapsedMilliseconds + " ms");
                }
                MessageBox.Show(sb.ToString());
            }
            catch (Exception ex)
            {
                // An exception during setup or any attempt skips the remaining attempts and the
                // summary, showing only the error message.
                MessageBox.Show("Erreur test ddl " + ex.Message);
            }
        }

        #endregion

        private void m_bt_updateDate_Click(object sender, EventArgs e)
        {
            WebServiceAccess webAccess = new WebServiceAccess();
            //on test l'initialisation des ws
            if (webAccess.WS_Donnees == null)// sinon classe haute disponibilité
                webAccess.WS_Donnees = new ServiceDonnees();
            SynCom.TestDorsatix(webAccess);//on test les ws
            if (SynCom.Config.UrlDonnees != "")
                webAccess.SeturlWsDonnees(SynCom.Config.UrlDonnees);
            // The text box content is encrypted and sent as typed, with no check for an empty
            // value.
            webAccess.WS_Donnees.UpdateApplicationDateLastAccess(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"),
                SynSecure.Crypte.CrypteChaine(m_tb_appUpdateDate.Text, "CRYPT_KEY_PLACEHOLDER", "CRYPT_KEY_PLACEHOLDER"));

        }

        private void m_bt_RAZ_FlagBaseCorrompu_Click(object sender, EventArgs e)
        {
            // The INI path is the directory constant followed directly by the file name.
            IniFile CIniFile = new IniFile(ClassConst.rep_VegaFiles + "vg5.ini");           
            // Writes "0" to the TABLEMANQUANTE key of the SYNCHRO section in the vg5.ini that ClassSQL sets.
            CIniFile.IniWriteValue("SYNCHRO", "TABLEMANQUANTE", "0");
        }

        private void m_bt_ClearArchives_Click(object sender, EventArgs e)
        {
            // ClearArchives reports success as a boolean, and each outcome gets its own message.
            if(m_syn.ClearArchives())
                MessageBox.Show("Suppression archives effectué");
            else
                MessageBox.Show("Erreur lors de la suppression archives effectué");
        }

      
    }
}
