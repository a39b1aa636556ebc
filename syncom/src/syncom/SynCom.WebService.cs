/*
 * Gives SynCom its web-service side of message synchronisation: per-licence backup flags, master
 * and nomade mode switches, registration of local applications with a remote data service, and
 * queuing, filtering, returning and acknowledging synchronisation messages. Outgoing messages go
 * through SendMessageWS. They are inserted straight into WS_MESSAGES or WS_MESSAGES_PRIORITAIRES,
 * or, between WsMessageSessionDebute and WSMessageSessionFin, buffered in m_synWSMessageSession
 * and bulk-inserted at the end. The m_bo_enregMessageWS flag chooses the path.
 * MessageReceptionToWS reads stored messages from an application's cursor, and MessageReceptionWS
 * filters a supplied list. GetMessagesPrioFromGare pulls priority messages from a station over
 * HTTP, posts them, acknowledges them and records them in a history table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using BrideVex;
using BravaTor;
using ElsaNor;
using System.Diagnostics;
using System.Text;
using System.Linq;
using Ionic.Zlib;
using System.Data.SqlClient;
using RensaVan;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using SynXML;
using System.Web;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        /// <summary>
        /// Every encrypted call in this file passes this value as both the second and the third
        /// argument of SynSecure.Crypte.CrypteChaine, for the service password and for application
        /// names.
        /// </summary>
        private const string CLE_CRYPTAGE_WS = "CHANGE_ME_WS_KEY";

        #region Fonction de config

        /// <summary>
        /// Upserts the backup flag for a licence in SAUVEGARDE_ACTIVE. It counts existing rows,
        /// inserts when there are none and updates otherwise, then returns the result of
        /// ClassSQL.Execute. Any exception is logged and gives false.
        /// </summary>
        public bool ActiveSave(string _licence, bool _actif)
        {
            try
            {
                Log.wsEcrire("On active la sauvegarde licence" + _licence, Log.NIVEAULOG.INFO);
                string sql = "SELECT COUNT(LICENCE) FROM SAUVEGARDE_ACTIVE WHERE LICENCE = '" + EchapperSql(_licence) + "'";
                List<Object[]> retour = ClassSQL.ExecuteAvecRetour(sql);

                // A null or empty result is treated like a count of zero, so the code falls
                // through to the INSERT branch.
                if (retour == null || retour.Count == 0 || Convert.ToInt32(retour[0][0]) == 0)
                {
                    Log.wsEcrire("On active la sauvegarde licence" + _licence, Log.NIVEAULOG.INFO);
                    // Convert.ToInt16 on a bool gives 1 for true and 0 for false, and that number
                    // is written as a literal into the statement.
                    sql = "INSERT INTO SAUVEGARDE_ACTIVE(LICENCE,SAUVEGARDEACTIVE,DATEINSTALLATION) VALUES('" + EchapperSql(_licence) + "'," + Convert.ToInt16(_actif) + ",GETDATE())";
                }
                else
                {
                    // Only re-enabling resets DATEINSTALLATION to GETDATE(). This restarts the day
                    // count that PurgeSave compares with KeepingSave. Disabling keeps the earlier
                    // date.
                    if (_actif)
                        sql = "UPDATE SAUVEGARDE_ACTIVE SET SAUVEGARDEACTIVE=" + Convert.ToInt16(_actif) + ",DATEINSTALLATION=GETDATE() WHERE LICENCE='" + EchapperSql(_licence) + "';";
                    else
                        sql = "UPDATE SAUVEGARDE_ACTIVE SET SAUVEGARDEACTIVE=" + Convert.ToInt16(_actif) + " WHERE LICENCE='" + EchapperSql(_licence) + "';";
                }
                bool result = ClassSQL.Execute(sql);
                return result;
            }
            catch (Exception e)
            {
                Log.wsEcrire("Erreur lors de l'activation de la sauvegarde \n" + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Maps the application to its licence through get_Licence and reads SAUVEGARDEACTIVE for
        /// that licence. It returns false for an empty application name, an empty licence, no
        /// matching row or any exception.
        /// </summary>
        public bool SaveIsActive(string _application)
        {
            bool etat = false;
            try
            {
                if (string.IsNullOrEmpty(_application))
                    return false;

                string _licence = get_Licence(_application);

                if (!string.IsNullOrEmpty(_licence))
                {
                    List<Object[]> result = ClassSQL.ExecuteAvecRetour("SELECT SAUVEGARDEACTIVE FROM SAUVEGARDE_ACTIVE WHERE LICENCE = '" + EchapperSql(_licence) + "'");
                    if (result != null && result.Count > 0)
                    {
                        // Only the first row is read, and its column value is converted with
                        // Convert.ToBoolean, so a stored 1 becomes true.
                        etat = Convert.ToBoolean(result[0][0]);
                    }
                }
            }
            catch (Exception e)
            {
                Log.wsEcrire("SaveIsActive : \n" + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                etat = false;
            }

            return etat;
        }

         

        /// <summary>
        /// Selects licences whose backup is active and whose DATEINSTALLATION is older than
        /// ms_config.KeepingSave days. For each one it disables the backup, deletes saved messages
        /// up to now and deletes every listed file in that licence's FTP folder. An exception stops
        /// the remaining licences and is only logged.
        /// </summary>
        public void PurgeSave()
        {
            try
            {
                FTP.FTPTools tools = new FTP.FTPTools();

                String strDir = "";

                // With KeepingSave = 30, a licence installed 31 days ago gives DATEDIFF 31 > 30
                // and is purged. One installed exactly 30 days ago is kept until the next day.
                List<object[]> licences = ClassSQL.ExecuteAvecRetour("SELECT LICENCE FROM SAUVEGARDE_ACTIVE WHERE SAUVEGARDEACTIVE=1 AND DATEDIFF(day,DATEINSTALLATION,GETDATE()) > " + ms_config.KeepingSave + ";");
                if (licences == null)
                    return;

                for (int i = 0; i < licences.Count; i++)
                {
                    // Disabling comes first, and the query requires SAUVEGARDEACTIVE=1. So a
                    // licence is no longer selected by later runs even if its file deletion below
                    // throws.
                    ActiveSave(licences[i][0].ToString(), false);

                    DeleteSavedMessages(licences[i][0].ToString(), DateTime.Now, ClassSQL.BaseTest);

                    // The remote folder is the fixed backup root joined to the licence key with
                    // the FTP separator constant.
                    strDir = "Sauvegarde_Vega" + FTP.FTPTools.CONST_FTP_SEPARATOR + licences[i][0].ToString();

                    var DirstrFiles = tools.ListFileInDirectory(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, strDir);
                    // The listing comes back as one string. Splitting it can yield empty entries,
                    // for example after a trailing separator, and those are skipped below.
                    var files = DirstrFiles.Split(FTP.FTPTools.CONST_FTP_FILE_SEPARATOR);
                    foreach (var item in files)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            tools.DeleteFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, item, strDir, true);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.wsEcrire("Erreur purge des sauvegarde \n" + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Persists WsMaster, sets the local master flag and then, for each station returned by
        /// GetMontparnasses, asks the user in a modal Yes/No box whether it will become remote. A
        /// Yes deletes that station by IP. WS_APPLICATIONS is emptied at the end whatever _actif
        /// is, so this must run where a user can answer the dialogs.
        /// </summary>
        public void ActivationMaster(bool _actif = true)
        {
            // synchronisation des logiciels autorisées à communiquer avec le web service 
            ms_config.WsMaster = _actif;
            // The config is saved before SetLocalMaster and the station questions, so the new
            // WsMaster value is stored even if a later step throws.
            ms_config.Save();

            // activation dans la table principal le mode master
            SetLocalMaster(_actif);

            // demande à l'utilisateur si les gares montparnasse doivent être à distance
            foreach (SynGare montparnasse in GetMontparnasses())
            {
                // The station name is shown only when it is non-empty; otherwise the question
                // shows just its guid.
                string question = "";

                if (!string.IsNullOrEmpty(montparnasse.Name))
                    question = "Cette gare : " + montparnasse.Name + " (" + montparnasse.guid + ") va t'elle se retrouver à distance?";
                else
                    question = "Cette gare : " + montparnasse.guid + " va t'elle se retrouver à distance?";

                if (MessageBox.Show(question, "Question montparnasse", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    deleteGare(montparnasse.ip);
            }

            ClassSQL.Execute("DELETE FROM WS_APPLICATIONS");
        }

        /// <summary>
        /// Sets WsMaster, LocalMaster and WsNomade to the same value and saves them. It then
        /// empties WS_APPLICATIONS, and empties MONTPARNASSES only when the mode is being enabled.
        /// </summary>
        public void ActivationNomade(bool _actif = true)
        {
            // synchronisation des logiciels autorisées à communiquer avec le web service 
            ms_config.WsMaster = _actif;
            ms_config.LocalMaster = _actif;
            ms_config.WsNomade = _actif;
            ms_config.Save();

            // effacement de toutes les applications
            ClassSQL.Execute("DELETE FROM WS_APPLICATIONS;");

            if(_actif)
                ClassSQL.Execute("DELETE FROM MONTPARNASSES;");
        }

        /// <summary>
        /// Reads the CLE1 key from the LICENCE section of the licence file and asks the maintenance
        /// WCF client for a reserved remote application. It writes the returned application to
        /// LOGICIEL/GUID in the general ini, then reports the reservation as used. Each outcome is
        /// shown in a message box, and exceptions are shown and logged.
        /// </summary>
        public static void GetReservationRemoteSynchro()
        {
            try
            {
                IMaintenance client = SynCom.CreateWcfMaintenanceClient();

                string licence = "";
                // Without the licence file nothing is sent to the server and the method returns
                // after the message box.
                if (File.Exists(BravaTor.ClassConst.Path_LicenceFile))
                {
                    IniFile INILicence = new IniFile(BravaTor.ClassConst.Path_LicenceFile);
                    licence += INILicence.IniReadValue("LICENCE", "CLE1");
                }
                else
                {
                    MessageBox.Show("Pas de fichier licence trouvé. Impossible de réserver les application distante");
                    return;
                }

                syncom.Maintenance.Reservation_RemoteApplication app = client.Get_ReservationRemoteApplication(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS),
                    licence, SynCom.GetChezDorsatix());

                // A reservation whose Guid is Guid.Empty counts as not found, and the ini file is
                // left untouched.
                if (app.Guid == Guid.Empty)
                {
                    MessageBox.Show("Reservation non récupérée.");
                    return;
                }


                IniFile inigeneral = new IniFile(BravaTor.ClassConst.Path_IniVGSYNC);
                // The GUID is written before ReservationRemoteApplicationUsed is called, so the
                // ini keeps it even when that call returns false.
                inigeneral.IniWriteValue("LOGICIEL", "GUID", app.Application);

                if (client.ReservationRemoteApplicationUsed(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), app,
                    SynCom.GetChezDorsatix()))
                {
                    MessageBox.Show("Reservation récupérée.");
                }
                else
                {
                    MessageBox.Show("Probléme lors de la récupération de la réservation.");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception lors de la récupération de réservation d'application sur le serveur synchro distant. Contacter un administrateur.");
                Log.Ecrire("Probléme lors de la récupération de reservation : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERROR);
            }
        }
        #endregion

        #region PoolWs

        // fonction appelé lors du démarrage pour enregistrer les applications locale sur le serveur distant
        public bool EnregistreApplicationOnWS()
        {
            // Registers each local application with the remote data service. The client is created
            // once, then the URL from ms_config.UrlDonnees is applied when it is non-empty. With
            // no applications the result stays true, and an exception returns false.
            try
            {
                bool result = true;
                WebServiceAccess wsa = new WebServiceAccess();
                foreach (SynApplicationMetier application in GetAllApplications())
                {
                    if (wsa.WS_Donnees == null)
                        wsa.WS_Donnees = new syncom.ServiceDonnees();

                    TestDorsatix(wsa);

                    if (ms_config.UrlDonnees != "")
                        wsa.SeturlWsDonnees(ms_config.UrlDonnees);

                    // &= evaluates its right side every time, so every application is still
                    // registered after one returns false, and the overall result becomes false.
                    result &= wsa.WS_Donnees.ApplicationEnregistre(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS),
                          SynSecure.Crypte.CrypteChaine(application.Get_NomApplicationMetier(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), false);
                }

                return result;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur dans l'enregistrement des applications sur le serveur distant.", e, typeof(SynCom));
                return false;
            }
        }

        /// <summary>
        /// Queues a message for the remote service. It returns true without storing anything when
        /// the web service is off, when this is not the master post, when running inside the web
        /// service, or when fromWS is set. Otherwise it names the message if needed, registers the
        /// sender, skips duplicates, then either inserts a row or buffers the message for the
        /// current session.
        /// </summary>
        public bool SendMessageWS(string filenameWExt, string typedest, string emetteur, string messageXML, bool _bo_prio = false)
        {
            try
            {
                // dans le cas ou le web service est désactivé
                if (!ms_config.WebServiceActif)
                {
                    return true;
                }

                // dans le cas ou on n'est pas sur le poste master
                if (!ms_config.WsMaster)
                {
                    return true;
                }

                // dans le cas ou l'on est appelé depuis le web service
                if (ClassConst.ModeWebService)
                {
                    return true;
                }

                // si message venant du anonymous
                if (fromWS)
                {
                    return true;
                }

                // An empty name is replaced by a new XML file name built from a fresh GUID with
                // ".xml" removed, so "x.xml" becomes "x".
                if (filenameWExt == "")
                {
                    filenameWExt = GetNomFichierXML(GetGuid());
                    filenameWExt = filenameWExt.Replace(".xml", "");
                }

                string dateMessage = ClassSQL.Maintenant();

                SynApplicationMetier application = new SynApplicationMetier(emetteur, true);
                // The sending application is registered with the service before its first message
                // is stored.
                if (!application.EstEnregistre())
                {
                    application.EnregistreWS();
                }              

                // The duplicate check looks only at the target table. An id already there returns
                // true without a second insert, and buffered session messages are checked
                // separately below.
                List<Object[]> idtest = ClassSQL.ExecuteAvecRetour("SELECT IDNUMMESSAGE FROM " + (_bo_prio ? "WS_MESSAGES_PRIORITAIRES" : "WS_MESSAGES") + " WHERE IDMESSAGE='" + EchapperSql(filenameWExt) + "'");
                if (idtest != null && idtest.Count > 0)
                {
                    return true;
                }

                Log.EcrireSynchroDistante(filenameWExt + " de " + emetteur + " va être envoyé au Web Service", Log.NIVEAULOG.DEBUG); 

                // m_bo_enregMessageWS true means messages are inserted right away; false means
                // WsMessageSessionDebute has switched to buffering in memory.
                if (m_bo_enregMessageWS)
                {
                    Log.EcrireSynchroDistante("En n'utilisant pas les sessions", Log.NIVEAULOG.DEBUG);
                }
                else
                {
                    Log.EcrireSynchroDistante("En utilisant les sessions", Log.NIVEAULOG.DEBUG);
                }

                // dans le cas standard (un message prioritaire n'attend pas la fin de session)
                if (m_bo_enregMessageWS || _bo_prio)
                {
                    // dans le cas ou l'on met à jour le poste distant directement
                    string sql = "INSERT INTO " + (_bo_prio ? "WS_MESSAGES_PRIORITAIRES" : "WS_MESSAGES") + " (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                    // All text fields go through EchapperSql. The date comes from
                    // ClassSQL.Maintenant and is placed between quotes unchanged.
                    sql += "VALUES ('" + EchapperSql(filenameWExt) + "', '" + EchapperSql(typedest) + "', '" + EchapperSql(emetteur) + "', '" + dateMessage + "', '" + EchapperSql(messageXML) + "');";

                    // A failed insert returns false, so the caller can tell that the message was
                    // not queued.
                    if (!ClassSQL.Execute(sql))
                    {
                        Log.EcrireSynchroDistante(filenameWExt + " ne sera pas envoyé", Log.NIVEAULOG.WARN);
                        return false;
                    }

                    Log.EcrireSynchroDistante(filenameWExt + " va être envoyé au Web Service", Log.NIVEAULOG.DEBUG); 
                }

                // dans le cas ou on l'enregistre en variable de session .net
                else
                {
                    // Buffered messages wait in m_synWSMessageSession until WSMessageSessionFin
                    // writes them. Priority messages never reach this branch because _bo_prio
                    // forces the insert path.
                    SynMessage message = new SynMessage();
                    message.IdMessage = filenameWExt;                
                    message.Message = messageXML;
                    message.Emetteur = emetteur;
                    message.Destinataire = typedest;
                    if (!SessionContainWsMessage(message.IdMessage))
                        m_synWSMessageSession.Add(message);
                }


                return true;
            }
            catch (Exception e)
            {
                Log.EcrireSynchroDistante(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Linear search of the session buffer by message id. An exception counts as not found, so
        /// the caller would add the message.
        /// </summary>
        private bool SessionContainWsMessage(string _idmessage)
        {
            bool result = false;

            try
            {
                var test = m_synWSMessageSession.Find(message => message.idMessage == _idmessage);

                if (test != null)
                    result = true;
                else
                    result = false;
            }
            catch (Exception e)
            {
                Log.EcrireSynchroDistante(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                result = false;
            }
            return result;
        }
       
        /// <summary>
        /// Filters a supplied message list for an application. It keeps messages not yet recorded
        /// in MESSAGESTRAITES and not sent by the application itself. A message must be addressed
        /// to the application, to the same logiciel code, or to a group it belongs to when sharing
        /// is collaborative. The kept XML is returned as one SyncCom document, or "" when nothing
        /// matches or on error.
        /// </summary>
        public string MessageReceptionWS(string Application, List<SynMessage> messages)
        {
            try
            {
                // on vérifie si l'application est bien enregistrée
                if (!ApplicationEstEnregistre(Application) && !ApplicationEnregistre(Application))
                    return "Application non enregistrée" + Application;

                List<string> treated = new List<string>();
                // Column 0 of each MESSAGESTRAITES row is taken as an already treated message id
                // for this application.
                List<Object[]> result = ClassSQL.ExecuteAvecRetour("SELECT * from MESSAGESTRAITES WHERE APPLICATION = '" + EchapperSql(Application) + "';");
                if (result != null)
                {
                    int allcount = result.Count;
                    for (int i = 0; i < allcount; i++)
                    {
                        treated.Add(result[i][0].ToString());
                    }
                }

                string concatMessage = "";
                // A null list returns "" only after the treated ids have been read.
                if (messages == null)
                    return "";

                int allcount2 = messages.Count;
                // At most 200 matches are taken. Each matching branch decrements the counter, and
                // the loop breaks at zero.
                int nbmaxmessage = 200;

                bool first = false;
                for (int i = 0; i < allcount2; i++)
                {
                    try
                    {
                        // first is reset for each message and stops the same XML being appended
                        // twice when both the logiciel test and the group test below match it.
                        first = false;

                        string strGUIDMessage = messages[i].IdMessage;

                        string Destinataire = messages[i].Destinataire;
                        string Emetteur = messages[i].Emetteur;

                        bool treat = true;
                        // List<string>.Find returns null when no id matches, so null here means
                        // the message has not been treated yet.
                        if (treated.Find(id => id == strGUIDMessage) == null)
                            treat = true;
                        else
                            treat = false;

                        // si le message vient du même logiciel on ne le traite pas
                        if (Application == Emetteur)
                            treat = false;

                        if (treat)
                        {
                            // A message addressed to exactly this application name is appended
                            // without further checks.
                            string strxml = messages[i].Message;

                            // si l'application est le même nom de logiciel
                            if (Application == Destinataire)
                            {
                                // pour mdt, on le remet le message dans le paquet retour
                                if (!first)
                                    concatMessage += strxml;
                                first = true;
                                nbmaxmessage--;
                                if (nbmaxmessage == 0)
                                    break;
                            }
                            // dans ce cas la on ne peut avoir que le code du logicil
                            else if (Destinataire.Split('^').Length != 3)
                            {
                                // Only recipients that do not split into three '^' parts are
                                // compared here. "A^B^C" is skipped, while "X" reaches the
                                // logiciel comparison.
                                string logiciel = get_Logiciel(Application);
                                string logiciel2 = get_Logiciel(Destinataire);
                                if (logiciel == logiciel2)
                                {
                                    if (m_createXML)
                                        CreateFileMessage(strGUIDMessage, strxml);

                                    if (!ClassConst.ModeWebService)
                                        Log.Ecrire("Traite le message " + strGUIDMessage, Log.NIVEAULOG.DEBUG);

                                    // dans ce cas on doit remettre le message dans le retour web service
                                    // pour mdt car lui va se marquer ce qu'il reçoit sinon 
                                    // il y a bcp trop de trafic pour rien

                                    if (!first)
                                        concatMessage += strxml;

                                    first = true;

                                    nbmaxmessage--;
                                    if (nbmaxmessage == 0)
                                        break;
                                }


                                // logiciel is reassigned to the software name for the group test.
                                // This test still runs after a logiciel match, which is why first
                                // matters.
                                logiciel = get_NomLogiciel(Application);
                                // on cherche si c'est pour un groupe
                                if (BrideVex.Group.EstDansGroupe(Destinataire, logiciel))
                                {
                                    // on rentre uniquement si il y a partage collaboratif
                                    if (Partage.SontCollaboratifs(get_Logiciel(Application), get_Logiciel(Emetteur), false))
                                    {
                                        if (m_createXML)
                                            CreateFileMessage(strGUIDMessage, strxml);
                                        if (!first) 
                                            concatMessage += strxml;
                                        first = true;
                                        nbmaxmessage--;
                                        if (nbmaxmessage == 0)
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An error on any single message ends the whole call with "" and discards
                        // the messages already collected.
                        if (ClassConst.ModeWebService)
                            Log.wsEcrire(e.ToString(), Log.NIVEAULOG.ERROR);
                        return "";
                    }
                }


                if (concatMessage != "")
                {
                    string _BaliseStart = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                    string _BaliseEnd = "</SyncCom>";

                    // Each stored message carries its own declaration and SyncCom root. Removing
                    // every copy and wrapping once turns "H A E H B E" into "H A B E", where H is
                    // the header and E the closing tag. Only exact matches of the header string
                    // are removed.
                    concatMessage = concatMessage.Replace(_BaliseStart, "");
                    concatMessage = concatMessage.Replace(_BaliseEnd, "");
                    concatMessage = _BaliseStart + concatMessage + _BaliseEnd;

                    if (ClassConst.ModeWebService)
                        Log.wsEcrire("MessageReception return " + concatMessage, Log.NIVEAULOG.DEBUG);

                    return concatMessage;
                }
                else
                    return "";

            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return "";
            }
        }
       

        /// <summary>
        /// Reads up to ms_config.WsNbMessage stored messages for an application, starting at its
        /// cursor. It excludes messages it sent and keeps those addressed to its logiciel code or
        /// its own name, in id order, and returns them wrapped in one SyncCom root. The out count
        /// is the number of rows read. m_bo_ReceptionMessageApplication stays true for the duration
        /// of the call.
        /// </summary>
        public string MessageReceptionToWS(string Application, out int nbmessage)
        {
            try
            {
                // The out parameter is assigned first so that every return path, including the
                // early ones, leaves it set.
                nbmessage = 0;

                m_bo_ReceptionMessageApplication = true;

                int nbmsg = (int)ms_config.WsNbMessage;

                // sous forme de xml
                string strxml = "";

                // le message id dans la base
                string strBDid = "";

                string strTable = "MESSAGES";

                StringBuilder concatMessage = new StringBuilder();

                string logiciel = get_Logiciel(Application);

                // si on écrit sur des tables distinctes
                if (ms_config.WSSeperateTable)
                {
                    // With separate tables the name becomes MESSAGES_ followed by the licence. A
                    // missing table returns "" with a count of 0.
                    strTable = strTable + "_" + this.get_Licence(Application);
                    if (!ClassSQL.TableExist(strTable))
                        return "";
                }

                // sous forme de string
                List<Object[]> result = ClassSQL.ExecuteAvecRetour(@" SELECT TOP(" + nbmsg + ") * from " + strTable + @" 
                           WHERE 
                           IDNUMMESSAGE >= (SELECT CURSEUR from APPLICATIONS 
                           WHERE IDNUM = " + CacheSynchro.GetIdNum(Application) + @") 
                           AND EMETTEUR <>'" + EchapperSql(Application) + @"' 
                           AND 
                           (TYPEDEST = '" + EchapperSql(logiciel) + @"'
                           OR
                           TYPEDEST = '" + EchapperSql(Application) + @"' )
                           ORDER BY IDNUMMESSAGE ");
                if (result == null)
                    return "";

                int nbResult = result.Count;

                nbmessage = nbResult;

                for (int i = 0; i < nbResult; i++)
                {
                    // ajoute le message
                    strxml = result[i][4].ToString();

                    // sauve la position
                    strBDid = result[i][0].ToString();

                    concatMessage.Append(strxml);
                };

                // dans le cas ou le premier puis le suivant est lu.... pour il y a eu une erreur  sur WS_MESSAGE_PRIORITAIRE
                if (nbResult == 1)
                {
                    // With exactly one row returned, strBDid holds that row's id. If MessageLu
                    // reports it as read, the cursor moves past it, for example from 57 to 58, so
                    // it is not returned on the next call. With several rows the cursor is not
                    // moved here.
                    TestProgressCursor(Application, strBDid);
                }

                if (concatMessage.Length > 0)
                {
                    string _BaliseStart = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                    string _BaliseEnd = "</SyncCom>";

                    // StringBuilder.Replace and Insert change the builder in place, giving the
                    // same single wrapper as in MessageReceptionWS.
                    concatMessage.Replace(_BaliseStart, "");
                    concatMessage.Replace(_BaliseEnd, "");
                    concatMessage.Insert(0, _BaliseStart);
                    concatMessage.Append(_BaliseEnd);

                    if (ClassConst.ModeWebService)
                        Log.wsEcrire("MessageReception return " + concatMessage.ToString(), Log.NIVEAULOG.DEBUG);

                    return concatMessage.ToString() ;
                }
                else
                    return "";
            }
            catch (Exception e)
            {
                // Errors are logged only to the web-service log, and the caller gets "" with
                // nbmessage reset to 0.
                Log.wsEcrire(e.Message, Log.NIVEAULOG.ERROR);

                nbmessage = 0;

                return "";
            }
            finally
            {
                // The reception flag is cleared on every exit from the try block, including the
                // early returns.
                m_bo_ReceptionMessageApplication = false;
            }
        }

        // 30/01/2014 on ne vérifie pas tout de suite si le message est lu apres insert mais on regardera seulement lors de la demande du message
        public void TestProgressCursor(string _Application, string _IDMESSAGE)
        {
            // GetCurseur and SetCurseur are separate calls, so the cursor moves by one from the
            // value read at that moment.
            if (MessageLu(_Application, _IDMESSAGE))
            {
                Log.wsEcrire("On avance le curseur de 1 pour " + _Application + " car " + _IDMESSAGE + " est lu.", Log.NIVEAULOG.INFO);
                SetCurseur(_Application, GetCurseur(_Application) + 1);
            }
        }

        /// <summary>
        /// Asks SynMessage.EstLu whether this application has read the message. In web-service mode
        /// the application's IDNum comes from CacheSynchro. An empty id or any exception gives
        /// false, which leaves the cursor where it is.
        /// </summary>
        private bool MessageLu(string Application, string GUIDMessage)
        {
            try
            {
                Log.Ecrire("Marque début" + GUIDMessage, Log.NIVEAULOG.DEBUG);

                if (GUIDMessage == "")
                    return false;

                SynMessage m = new SynMessage(GUIDMessage, false, null);
                SynApplicationMetier app = new SynApplicationMetier(Application, false, this);

                if (ClassConst.ModeWebService)
                {
                    app.IDNum = CacheSynchro.GetIdNum(Application);
                }

                bool ret = m.EstLu(app);

                Log.Ecrire("Marque fin" + GUIDMessage, Log.NIVEAULOG.DEBUG);

                return ret;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Switches SendMessageWS to buffering only when OptimiseInsert is on, the web service is
        /// active, this is the master post, not web-service mode and not fromWS. Under those
        /// conditions it clears the buffer. In any other case the current mode is left unchanged.
        /// </summary>
        public void WsMessageSessionDebute()
        {
            Log.EcrireSynchroDistante("On rentre dans WsMessageSessionDebute.", Log.NIVEAULOG.DEBUG);

            if (!ms_config.OptimiseInsert)
                return;

            if (!ms_config.WebServiceActif)
                return;

            if (!ms_config.WsMaster)
                return;

            if (ClassConst.ModeWebService)
                return;

            if (fromWS)
                return;

            Log.EcrireSynchroDistante("On efface message session.", Log.NIVEAULOG.DEBUG);
            m_bo_enregMessageWS = false;
            m_synWSMessageSession.Clear();
        }

        /// <summary>
        /// Under the same conditions as WsMessageSessionDebute, it switches back to direct inserts
        /// and bulk-writes the buffered messages. The buffer is not cleared here; the next
        /// WsMessageSessionDebute clears it. An empty buffer returns true.
        /// </summary>
        public bool WSMessageSessionFin()
        {
            if (!ms_config.WebServiceActif)
                return true;

            if (!ms_config.WsMaster)
                return true;

            if (ClassConst.ModeWebService)
                return true;

            if (fromWS)
                return true;

            if (!ms_config.OptimiseInsert)
                return true;

            // The mode is restored before the empty check, so later SendMessageWS calls insert
            // directly even when nothing was buffered.
            m_bo_enregMessageWS = true;

            if (m_synWSMessageSession.Count < 1)
                return true;

            Log.EcrireSynchroDistante("WS_SESSION il y a " + m_synWSMessageSession.Count + " messages.", Log.NIVEAULOG.DEBUG);

            List<MESSAGEDB> listMessages = new List<MESSAGEDB>();
            // One timestamp, formatted as date, dash, time and hundredths of a second, is shared
            // by every message in the batch.
            string dateMessage = DateTime.Now.ToString("yyyyMMdd-HHmmssff");
            foreach(SynMessage m in m_synWSMessageSession)
            {
                MESSAGEDB messagedb = new MESSAGEDB();

                Log.EcrireSynchroDistante("On enregistre " + m.IdMessage + " dans la bd.", Log.NIVEAULOG.DEBUG);

                messagedb.IDMESSAGE = m.IdMessage;
                messagedb.IDMESSAGESANSDATE = m.IdMessage;
                messagedb.TYPEDEST = m.Destinataire;
                messagedb.EMETTEUR = m.Emetteur;
                messagedb.MESSAGE = m.Message;
                messagedb.DATEMESSAGE = dateMessage;   
                listMessages.Add(messagedb);
            }

            // The batch is written through ClassSQL.InsertMessages, and its result is returned as
            // the session result.
            return ClassSQL.InsertMessages(listMessages, true, false);
        }

        #endregion

        // partie wsserver

        private void InitWsServer()
        {
            // on défini que cela sera un service web
            ClassConst.ModeWebService = true;

            // lecture de la base clé
            ClassSQL.InstanceSQLSERVER = ms_config.InstanceSQL;

            // On Azure the log folder is travail\log under the site root, taken from HttpContext
            // when a request is present or from WEBROOT_PATH otherwise. Elsewhere a non-empty
            // WSDirectoryLog replaces it.
            if (Tools.IsOnAzure())
            {
                if (HttpContext.Current != null)
                {
                    ClassConst.rep_log = HttpContext.Current.Server.MapPath("~/travail") + "\\log"; 
                }
                else
                {
                    ClassConst.rep_log = Environment.GetEnvironmentVariable("WEBROOT_PATH") + "\\travail\\log\\";
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ms_config.WSDirectoryLog) && ClassConst.rep_log != ms_config.WSDirectoryLog)
                    ClassConst.rep_log = ms_config.WSDirectoryLog;
            }

            // au cas ou ce dossier n'existerait pas
            if (!Directory.Exists(ClassConst.rep_log))
                Directory.CreateDirectory(ClassConst.rep_log);

            // Each directory setting replaces the ClassConst value only when it is non-empty, so
            // empty settings keep the existing paths.
            if (!string.IsNullOrEmpty(ms_config.WSDirectoryBinary) && ClassConst.rep_WsBinaire != ms_config.WSDirectoryBinary)
                ClassConst.rep_WsBinaire = ms_config.WSDirectoryBinary;

            if (!string.IsNullOrEmpty(ms_config.WSDirectoryBinaryTest) && ClassConst.rep_WsBinaireTest != ms_config.WSDirectoryBinaryTest)
                ClassConst.rep_WsBinaireTest = ms_config.WSDirectoryBinaryTest;

            if (!string.IsNullOrEmpty(ms_config.WSDirectoryExportVM3))
                ClassConst.repParent_WsExportVM3 = ms_config.WSDirectoryExportVM3;

            if (!string.IsNullOrEmpty(ms_config.WSDirectoryExportVM3Test))
                ClassConst.repParent_WsExportVM3Test = ms_config.WSDirectoryExportVM3Test;

            if (!string.IsNullOrEmpty(ms_config.WSDirectoryBinaryToMobile))
                ClassConst.repParent_WsBinaryMobile = ms_config.WSDirectoryBinaryToMobile;

            if (!string.IsNullOrEmpty(ms_config.WSDirectoryBinaryToMobileTest))
                ClassConst.repParent_WsBinaryMobileTest = ms_config.WSDirectoryBinaryToMobileTest;
        }

        // partie Synsyncserver
        public void UpdateDateLastAccessOnServer(string application)
        {
            // on met à jour sur le serveur distant le flag last access pour gérer l'état enligne ou pas sur le site web
            WebServiceAccess wsa = new WebServiceAccess();
            // Builds the data-service client in the same way as EnregistreApplicationOnWS. There
            // is no try/catch here, so failures reach the caller.
            if (wsa.WS_Donnees == null)
                wsa.WS_Donnees = new syncom.ServiceDonnees();

            TestDorsatix(wsa);
            if (ms_config.UrlDonnees != "")
                wsa.SeturlWsDonnees(ms_config.UrlDonnees);
            wsa.WS_Donnees.UpdateApplicationDateLastAccess(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(),
                CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), SynSecure.Crypte.CrypteChaine(application, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS));
        }

        /// <summary>
        /// Launches SynSyncServer.exe from the program folder, except in DOCSYNCHRO or SYNCOMEXE,
        /// compared case-insensitively, or when m_startService is false. Launch errors are only
        /// logged.
        /// </summary>
        public void SynSyncServer_Start()
        {
            if (ms_nomApp.ToUpper() == "DOCSYNCHRO")
                return;

            if (ms_nomApp.ToUpper() == "SYNCOMEXE")
                return;

            if (!m_startService)
                return;

            try
            {
                Process.Start(Path.Combine(ClassConst.rep_program(), "SynSyncServer.exe"));
            }
            catch (Exception e)
            {
                Log.EcrireSyncServ(e.Message, Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Same guards as SynSyncServer_Start, plus none in web-service mode. The client is started
        /// with /autoconnect.
        /// </summary>
        public void SynSyncClient_Start()
        {
            if (ms_nomApp.ToUpper() == "DOCSYNCHRO")
                return;

            if (ms_nomApp.ToUpper() == "SYNCOMEXE")
                return;

            if (!m_startService)
                return;

            if (ClassConst.ModeWebService)
                return;

            try
            {
                Log.EcrireSyncClient("Synchronous message client Started", Log.NIVEAULOG.DEBUG, "Global");

                Process.Start(Path.Combine(ClassConst.rep_program(), "SynSyncClient.exe"), "/autoconnect");

            }
            catch (Exception e)
            {
                Log.EcrireSyncClient(e.Message, Log.NIVEAULOG.ERROR, "Global");
            }
        }

        // recupére les message en prioritaire venant du réseau local
        public void GetMessagesPrioFromGare(SynCom synReception, SynGare montparnasse, int tour = 0)
        {
            // Pulls a station's priority messages over HTTP, posts each one through synReception,
            // acknowledges it to the station with up to four tries, and records the handled ids in
            // MESSAGESTRAITESRESEAU_PRIORITAIRES. This check returns before the try block, so a
            // second call made during a pull leaves the running pull's flag alone.
            if (m_bo_ReceptionMessagePrioReseauLocalEnCours)
                return;

            // variable pour récupérer le message priouritaire venu de la synchro sur le réseau local
            string strxml = "";
            string Retour = "";
            string xmlretour = "";
            string strsplitxml = "</SyncCom>";

            // dans le cas de décomposition de message
            string messageId = "";
            string Emetteur = "";
            string Recepteur = "";

            try
            {
                m_bo_ReceptionMessagePrioReseauLocalEnCours = true;

                // on tente de récupérer des messages sur la gare connectée
                EnvoyerEvenementWindows("Demande message prioritaire: " + montparnasse.ip);
                Log.EcrireSynchroPrioritaire("Demande message prioritaire: " + montparnasse.ip, Log.NIVEAULOG.DEBUG);

                string GUID = ms_myIni.IniReadValue("SERVICE", "GUID");
                // The request carries this instance's GUID from the SERVICE section. An empty
                // response means there is nothing to process.
                string url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/RECEPTIONMESSAGEPRIORITAIREGARE:" + GUID;
                xmlretour = synReception.httprequete(url);

                if (xmlretour != "")
                {
                    List<string> idmessages = new List<string>();

                    // on met à jour le temps d'accès afin de dire que la gare est active
                    UpdateMontparnasseDateLastAccess(montparnasse.guid);

                    EnvoyerEvenementWindows("Analyse message prioritaire reçu par " + montparnasse.ip);
                    Log.EcrireSynchroPrioritaire("Analyse message prioritaire reçu par " + montparnasse.ip, Log.NIVEAULOG.DEBUG);

                    // InsertTraite stays false until the acknowledgement step below ends. The
                    // loop's early returns exit without reaching MessagePrioSessionFin and without
                    // setting InsertTraite back to true.
                    synReception.InsertTraite = false;
                    synReception.MessagePrioSessionDebute();

                    // Splitting on the closing tag removes it, and it is added back to each piece
                    // below. "A</SyncCom>B</SyncCom>" gives "A", "B" and a trailing "".
                    string[] messages = System.Text.RegularExpressions.Regex.Split(xmlretour, strsplitxml);

                    // Pieces are handled last-first, so the empty trailing piece comes first and
                    // is skipped.
                    Array.Reverse(messages);

                    foreach (string message in messages)
                    {
                        try
                        {
                            if (message == "")
                                continue;

                            strxml = message + strsplitxml;

                            synReception.xml_RAZMessage();
                            synReception.xml_LoadMessage(strxml);

                            Retour = synReception.xml_getMessages();

                            // Only the first '^'-separated id reported for the piece is used as
                            // its message id.
                            string[] _retourMsg = Retour.Split('^');

                            messageId = _retourMsg[0];
                            Emetteur = synReception.xml_getSender(messageId);
                            Recepteur = synReception.xml_getReceiver(messageId);                          
                            if (messageId != "")
                            {
                                synReception.EnvoyerEvenementWindows("Reception du message prioritaire " + messageId);
                                Log.EcrireSynchroPrioritaire("traitement du message prioritaire en reception :" + messageId, Log.NIVEAULOG.DEBUG);

                                if (Emetteur != "")
                                    UpdateApplicationDateLastAccess(Emetteur, false);

                                SynMessage synmessage = new SynMessage(messageId, Emetteur, Recepteur, synReception.xml_getXML(), this);

                                // on enregistre le message prioritaire depuis sous forme de follower
                                bool _old_fromlocal = synReception.fromLocal;
                                // fromLocal is forced to true only while MessagePoste records the
                                // message, then restored to its previous value.
                                synReception.fromLocal = true;

                                string retourmessage = synReception.MessagePoste(Emetteur, strxml, true);

                                synReception.fromLocal = _old_fromlocal;

                                // Any answer other than "OK" stops the whole pull. Ids already
                                // posted in this pull are not acknowledged by this call.
                                if (retourmessage != "OK")
                                {
                                    Log.EcrireSynchroPrioritaire("Probléme lors de l'enregistrement du message " + messageId + ". On arrête", Log.NIVEAULOG.WARN);
                                    return;
                                }


                                idmessages.Add(messageId);                                    
                            }
                            else
                            {
                                Log.EcrireSynchroPrioritaire("Pas d'id de message pour  :" + montparnasse.ip + " avec le message " + strxml + Environment.NewLine + "On arrete probléme avec le xml", Log.NIVEAULOG.DEBUG);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.EcrireSynchroPrioritaire("Erreur traitement message prioritaire " + messageId + " pour " + montparnasse.ip + ". On arrête" + Environment.NewLine + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                            return;
                        }
                    }

                    // dans le cas ou cela sera envoyé sur le réseau
                    if (synReception.MessagePrioSessionFin(""))
                    {
                        // The history rows come from MESSAGES_PRIORITAIRES, so only ids present
                        // there are recorded, each tagged with the station guid.
                        string sqlBDHistoriquePrioritaire = @"INSERT INTO MESSAGESTRAITESRESEAU_PRIORITAIRES
                        (IDMESSAGE, MONTPARNASSE, IDNUMMESSAGE)
                        SELECT mp.IDMESSAGE, '" + montparnasse.guid + @"', mp.IDNUMMESSAGE
                        FROM MESSAGES_PRIORITAIRES as mp
                        WHERE mp.IDMESSAGE IN ";

                        StringBuilder paramIdMp = new StringBuilder();
                        paramIdMp.Append("(");

                        // on dit que c'est pris en compte pour qu'elle le supprime
                        // dans un premier temps on informe messages recu
                        foreach (string msgid in idmessages)
                        {
                            // The id joins the IN list before its acknowledgement, so an id whose
                            // acknowledgement fails is still recorded.
                            paramIdMp.Append("'" + EchapperSql(msgid) + "',");

                            url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MESSAGEPRIORITAIREBIENRECU:" + msgid + ":" + GUID;

                            // on demande 4 fois avant d'abandonner
                            string resultatTraitement = "";
                            int nbEssai = 0;

                            // Each try sends one request. An "OK" on the second try stops after
                            // two requests, and the fourth try ends the loop whatever the answer.
                            while (resultatTraitement != "OK")
                            {
                                nbEssai++;

                                resultatTraitement = synReception.httprequete(url);

                                if (nbEssai == 4)
                                    break;
                            }

                            if (resultatTraitement != "OK")
                            {
                                Log.EcrireSynchroLocalReception("Impossible de marquer le message HTTP :" + msgid, Log.NIVEAULOG.WARN);
                                // A failed acknowledgement stops the loop, so later ids are
                                // neither acknowledged nor added to the history list.
                                break;
                            }
                        }

                        synReception.InsertTraite = true;

                        // update l'historique des messages prioritaires traités
                        if (paramIdMp.ToString() != "(")
                        {
                            paramIdMp.Remove(paramIdMp.Length - 1, 1);
                            paramIdMp.Append(")");
                            sqlBDHistoriquePrioritaire += paramIdMp.ToString();
                            ClassSQL.Execute(sqlBDHistoriquePrioritaire);
                        }
                    }
                }
                return;
            }
            catch (Exception e)
            {
                Log.EcrireSynchroPrioritaire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return;
            }
            finally
            {
                // Once the try block is entered, the flag is cleared on every path, including the
                // early returns inside the message loop.
                m_bo_ReceptionMessagePrioReseauLocalEnCours = false;
            }
        }
    }
}
