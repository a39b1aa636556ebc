/*
 * Receives batches of synchronisation messages from a remote station (a montparnasse), stores them
 * and acknowledges them over HTTP, and provides the database helpers for station contact dates,
 * vacation state and message cursors. ReadXmlMessages drives the receive path: it opens a message
 * session on the receiving SynCom and handles each SyncCom document. For BINAIRE_Add it first
 * fetches and MD5-checks the binary, and its finally block closes the session, where
 * MessageSessionFin writes the buffered messages before the acknowledgements are sent.
 * MessageSessionDebute and MessageSessionFin work as a pair on the same instance, sharing
 * m_synMessageSession and m_bo_enregMessage, and act only when OptimiseInsert is set. The cursor
 * methods build SQL that selects the next message numbers addressed to an application.
 */
#region USING

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Serialization;
using RensaVan;
using BravaTor;
using SynConst;
using ElsaNor;
using SynSecure;
using BrideVex;

#endregion

namespace syncom
{
    /// <summary>
    /// Classe des fonctions de synchronisation
    /// </summary>
    public partial class SynCom : Isyncom
    {
        #region PROPRIETES

        /// <summary>
        /// Vérifie que le fichier nommé reste dans le répertoire des binaires
        /// </summary>
        private static bool FichierDansRepertoire(string repertoire, string nomFichier)
        {
            // Rejects any name that resolves outside the directory; any exception from path
            // resolution, such as invalid characters, becomes false, so the caller treats the name
            // as invalid.
            try
            {
                // Appending a dummy file name and taking its directory yields the directory itself
                // as a full path; for example "C:\bin\" becomes "C:\bin\x", whose directory is
                // "C:\bin".
                string racine = Path.GetDirectoryName(Path.GetFullPath(repertoire + "x"));
                // Normalises the root to end with exactly one separator, so "C:\bin" becomes
                // "C:\bin\" and a sibling such as "C:\binaries\f" cannot pass the prefix test.
                racine = racine.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // GetFullPath resolves ".." segments, so "..\a.dll" under "C:\bin\" becomes
                // "C:\a.dll" and fails the prefix test below.
                string complet = Path.GetFullPath(repertoire + nomFichier);
                // The length test excludes a name that resolves to the root itself: an empty name
                // gives "C:\bin\", which has the root's length, so the result is false. The prefix
                // comparison ignores case, as Windows paths do.
                return complet.Length > racine.Length && complet.StartsWith(racine, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// On essaye de récupérer les messages SOCKET
        /// </summary>
        private void ReadXmlMessages(string retourXML, SynGare montparnasse, SynCom synReception, string str_guid, int tour, bool _export = false)
        {
            // Holds the last URL built; it is reused for the MD5 query, the download and each
            // acknowledgement request.
            string str_url ="";
            // Export runs skip station bookkeeping; otherwise a station marked as on vacation is
            // switched back to working as soon as it delivers messages.
            if (!_export && MontparnasseIsVacancy(montparnasse.guid))
            {
                
                PassWorkingMontparnasse(montparnasse.guid);
            }

            // Ids of messages accepted in optimised mode; the finally block acknowledges them to
            // the sender once the session has been saved.
            List<string> listTemp = new List<string>();
            string strSeparator = "</SyncCom>";
            try
            {
                // Contact date updates and Windows events are skipped in export mode, while the
                // log line below is always written.
                if (!_export)
                {
                    UpdateMontparnasseDateLastAccess(montparnasse.guid);
                }

                if (!_export)
                {
                    EnvoyerEvenementWindows("Analyse message reçu par " + montparnasse.ip);
                }
                Log.EcrireSynchroLocalReception("Analyse message reçu par " + montparnasse.ip, Log.NIVEAULOG.DEBUG);

                // InsertTraite stays false while the session runs, so MessageSessionFin on
                // synReception does not record MESSAGESTRAITES rows for this batch; it is set back
                // to true only after the session ends in finally.
                synReception.InsertTraite = false;
                // Starts the receive session on synReception before any document is handled; the
                // finally block closes it with MessageSessionFin even when the loop returns early.
                synReception.MessageSessionDebute();

                listTemp.Clear();
                // Splitting on the closing tag leaves one piece per document plus the trailing
                // text, and reversing handles them last to first. Example:
                // "<SyncCom>A</SyncCom><SyncCom>B</SyncCom>" splits into "<SyncCom>A",
                // "<SyncCom>B" and "", which after reversal are handled as "", B, A.
                string[] res = Regex.Split(retourXML,strSeparator);
                Array.Reverse(res);
                foreach (string Xml in res)
                {
                    // Skips the empty piece that follows the final closing tag.
                    if (Xml == "")
                        continue;
                    // The split removed the separator, so it is appended again to give the parser
                    // a complete document.
                    string message = Xml+strSeparator;
                    // The same synReception instance parses every piece, so the previous document
                    // is cleared before loading the next.
                    synReception.xml_RAZMessage();
                    synReception.xml_LoadMessage(message);

                    // Message ids are caret-separated; only the first id of each document is
                    // handled, and the sender and receiver are read for that id.
                    string[] listIdMessages = synReception.xml_getMessages().Split('^');
                    string idMessage = listIdMessages[0];
                    string emetteur = synReception.xml_getSender(idMessage);
                    string dest = synReception.xml_getReceiver(idMessage);

                    // An empty id means the document could not be read; it is logged and the loop
                    // moves on to the next piece instead of stopping.
                    if (idMessage == "") 
                    {
                        
                        Log.EcrireSynchroLocalReception("on s'arrete erreur de lecture du fichier XML.", Log.NIVEAULOG.ERREUR);
                        continue;
                    }
                    if (!_export)
                    {
                        synReception.EnvoyerEvenementWindows("Reception du message " + idMessage);
                    }
                    Log.EcrireSynchroLocalReception("traitement du message en reception :" + idMessage, Log.NIVEAULOG.DEBUG);

                    // Updates the sender application's contact date only outside export and only
                    // when the document names a sender.
                    if (!_export && emetteur != "")
                        UpdateApplicationDateLastAccess(emetteur);

                    SynMessage synMessage = new SynMessage(idMessage, emetteur, dest, synReception.xml_getXML(), this);

                    // True means the message may be stored: non-binary commands set it directly,
                    // and BINAIRE_Add sets it only when the file is present locally and, after a
                    // download, its checksum matches.
                    bool binaire_recu = false;

                    // The command comparison ignores case by upper-casing both sides; for
                    // BINAIRE_Add the message id is also the file name inside the binary
                    // directory.
                    if (synReception.xml_getCommand(idMessage).ToUpper() == "BINAIRE_Add".ToUpper())
                    {
                        // Ids that would resolve outside the binary directory are refused before
                        // any file is read, written or deleted.
                        if (!FichierDansRepertoire(ClassConst.rep_binaire(), idMessage))
                        {
                            binaire_recu = false;
                            Log.EcrireSynchroLocalReception("Nom de fichier invalide pour " + idMessage, Log.NIVEAULOG.ERREUR);
                        }
                        else if (File.Exists(ClassConst.rep_binaire() + idMessage))
                        {
                            // A file already present is accepted without checking its MD5.
                            binaire_recu = true;
                        }
                        else
                        {

                            // Asks the sender's web server for the file's MD5 before downloading;
                            // an empty answer is logged as the file having been removed on the
                            // sender.
                            str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MD5:" + idMessage ;
                            string str_MD5 = httprequete(str_url);
                            if (!string.IsNullOrEmpty(str_MD5))
                            {
                                str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/" + idMessage;

                                // Any existing copy is deleted first so that only this download's
                                // output is checked.
                                string pathBinaire = ClassConst.rep_binaire() + idMessage;
                                if (File.Exists(pathBinaire))
                                    File.Delete(pathBinaire);
                                Log.EcrireSynchroLocalReception("Telechargement du fichier " + str_url, Log.NIVEAULOG.TRAITEMENT);
                                // Registers the file as being downloaded; the list is cleared in
                                // finally once the session has been saved.
                                ListBinaireEncours.Add(idMessage);
                                // The first download's return value is not used; file existence
                                // decides, and if no file appeared, a second attempt's return
                                // value becomes the outcome.
                                DownloadFile(str_url, pathBinaire);
                                if (!File.Exists(ClassConst.rep_binaire() + idMessage))
                                {
                                     binaire_recu=DownloadFile(str_url, pathBinaire);
                                }
                                else
                                {
                                    binaire_recu = true;
                                }
                                if (binaire_recu)
                                {
                                    // Compares the local MD5 with the sender's; on a mismatch the
                                    // file is downloaded once more and checked again, and a second
                                    // mismatch deletes it and leaves binaire_recu false.
                                    string MD5 = Tools.MD5(ClassConst.rep_binaire() + idMessage);
                                    if (str_MD5 != MD5)
                                    {
                                        binaire_recu = false;
                                        Log.EcrireSynchroLocalReception("Fichier " + idMessage + " mal téléchargé. MD5 différent", Log.NIVEAULOG.ERREUR);
                                        if (DownloadFile(str_url, pathBinaire))
                                        {
                                            MD5 = Tools.MD5(ClassConst.rep_binaire() + idMessage);
                                            if (str_MD5 != MD5)
                                            {
                                                binaire_recu = false;
                                                try
                                                {
                                                    // A failed deletion is only logged, since
                                                    // binaire_recu is already false.
                                                    File.Delete(ClassConst.rep_binaire() + idMessage);
                                                }
                                                catch (Exception exMD5)
                                                {
                                                    Log.EcrireSynchroLocalReception("Erreur lors de la suppression du fichier :" + ClassConst.rep_binaire() + idMessage + " lors du les md5 sont différents. " + exMD5.Message + System.Environment.NewLine + exMD5.StackTrace, Log.NIVEAULOG.ERREUR);
                                                }
                                                Log.EcrireSynchroLocalReception("Fichier " + idMessage + " mal téléchargé. MD5 différent", Log.NIVEAULOG.ERREUR);
                                            }
                                            else
                                            {
                                                binaire_recu = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Log.EcrireSynchroLocalReception("Fichier " + idMessage + " mal téléchargé.", Log.NIVEAULOG.ERREUR);
                                }
                            }
                            else
                            {
                                binaire_recu = false;
                                Log.EcrireSynchroLocalReception("MD5 de l'émetteur vide pour " + idMessage + ", donc fichier effacé du poste emetteur", Log.NIVEAULOG.ERREUR);
                            }
                        }
                    }
                    else
                    {
                        binaire_recu = true;
                    }

                    // A missing binary ends the whole batch: later documents are not handled, but
                    // the finally block still closes the session and acknowledges what was
                    // accepted so far.
                    if (!binaire_recu) return;

                    // Non-optimised mode stores and acknowledges each message at once; optimised
                    // mode hands it to MessagePoste and acknowledges only after the session is
                    // saved.
                    if (!ms_config.OptimiseInsert)
                    {
                        // Enregistre's result decides what follows: OK marks a new insert,
                        // DEJAPRESENT counts as stored but not newly inserted, and any other value
                        // ends the batch.
                        SynMessage.AjoutBase ajout = synMessage.Enregistre(false, true, false, "", true);

                        bool ajoutBase = false;
                        bool bo_HasInsert = false;
                        if (ajout == SynMessage.AjoutBase.OK)
                        {
                            ajoutBase = true;
                            bo_HasInsert = true;
                        }
                        else 
                        {
                            if (ajout == SynMessage.AjoutBase.DEJAPRESENT) ajoutBase = true;
                        }

                        if (ajoutBase)
                        {
                            // On a WS master only a newly inserted message is forwarded to the web
                            // service, so a duplicate is not sent again; a failed forward ends the
                            // batch before the acknowledgement.
                            if (ms_config.WsMaster && bo_HasInsert)
                            {
                                // On envoi en plus le message au WS pour n'importe quel master
                                if (!synReception.SendMessageWS(idMessage, synMessage.Destinataire, synMessage.Emetteur, synMessage.Message))
                                {
                                    return;
                                }
                            }
                            // On marque le message comme ayant déjà été reçu
                            if (ElsaNor.ClassSQL.Execute("INSERT INTO  MESSAGESTRAITESRESEAU VALUES('" + EchapperSql(idMessage) + "','" + EchapperSql(montparnasse.guid) + "');"))
                            {
                                // After the id is recorded with the sender's guid in
                                // MESSAGESTRAITESRESEAU, the sender is told over HTTP that it
                                // arrived; any answer other than "OK" ends the batch.
                                str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MESSAGEBIENRECU:" + idMessage + ":" + str_guid;
                                string reponse = synReception.httprequete(str_url);
                                if (reponse != "OK")
                                {
                                    Log.EcrireSynchroLocalReception("Message " + idMessage + " Non reçu", Log.NIVEAULOG.ERREUR);
                                    return;
                                }
                            }
                            else 
                            {
                                // When the id cannot be recorded the batch ends without sending
                                // the acknowledgement.
                                Log.EcrireSynchroLocalReception("Insertion de " + idMessage + " dans MESSAGESTRAITESRESEAU.", Log.NIVEAULOG.ERREUR);
                                return;
                            }
                            
                        }
                        else
                        {
                            Log.EcrireSynchroLocalReception(idMessage + " Pas OK.", Log.NIVEAULOG.ERREUR);
                            return;
                            
                        }
                    }
                    else
                    {
                        // fromLocal is forced to true only for the MessagePoste call and restored
                        // afterwards; the export flag is handed to synReception for that call.
                        bool fromLoc = synReception.fromLocal;
                        synReception.fromLocal = true;
                        synReception.m_bo_ExportMessageRunning = _export;
                        string ret = synReception.MessagePoste(emetteur, message, false);
                        synReception.fromLocal = fromLoc;

                        // Any result other than "OK" ends the batch, and the id is not added to
                        // the acknowledgement list.
                        if (ret != "OK")
                        {
                            return;
                        }


                        //We add the message to the list of message that it will be altered further down
                        listTemp.Add(idMessage);
                    }
                                        
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; the finally block still runs.
                Log.EcrireSynchroLocalReception((ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source), Log.NIVEAULOG.EXCEPTION);
            }
            finally
            {
                // Le message venant du WS_CLIENT est en local ------
                bool Termintrait =  synReception.MessageSessionFin(montparnasse.guid);
                // ------ Fin message venant du WS_CLIENT est en local                     
                
                synReception.InsertTraite = true;

                // MessageSessionFin returns true when there was nothing to save or the save
                // succeeded; only then are acknowledgements sent, the binary list cleared and a
                // follow-up read considered.
                if (Termintrait)
                {
                    // In non-optimised mode each message was already acknowledged inside the loop,
                    // so nothing more is sent here.
                    if (ms_config.OptimiseInsert)
                    {

                        //Si on est en mode export messages asychrone
                        if (ms_config.ExportByMessage && ms_config.GetExportMessageAsking())
                        {
                            // Export mode acknowledges through files in the Ack subfolder of the
                            // binary directory, so an acknowledgement that fails now can be resent
                            // on a later round.
                            string MsgsAckPath = Path.Combine(ClassConst.rep_binaire(), ClassConst.rep_Ack);
                            if (!Directory.Exists(MsgsAckPath))
                                Directory.CreateDirectory(MsgsAckPath);
                            int essai_httpMarq = 0;
                            string reponse = "";
                            // Acknowledgement files left by earlier rounds are resent first; each
                            // is deleted only after an "OK" answer.
                            foreach (string ackFile in Directory.GetFiles(MsgsAckPath, "*.ack"))
                            {
                                string ackFileName = Path.GetFileName(ackFile);
                                str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MESSAGESBIENRECU:" + HttpUtility.UrlEncode(ackFileName);
                                Log.EcrireSynchroLocalReception("On essaye de renvoyer le fichier " + str_url, Log.NIVEAULOG.DEBUG);

                                 // Each request is tried at most four times: the counter reaches 4
                                 // on the fourth call and the loop breaks.
                                 essai_httpMarq = 0;
                                 reponse = "";
                                 while (reponse != "OK")
                                 {
                                     essai_httpMarq++;
                                     reponse = synReception.httprequete(str_url);
                                     if (essai_httpMarq == 4) break; 
                                 }
                                if (reponse != "OK")
                                {
                                    Log.EcrireSynchroLocalReception("Impossible de marquer le message HTTP :" + ackFile.ToString() +System.Environment.NewLine
                                    +" reponse http :"+reponse, Log.NIVEAULOG.ERREUR);
                                }
                                else
                                {
                                    if (File.Exists(ackFile))
                                    {
                                        File.Delete(ackFile);
                                    }
                                }
                            }
                                
                            // The name joins the sender guid and the current time to the second;
                            // the file is written before the request so it remains if the request
                            // fails.
                            string filePath="AckTo_"+montparnasse.guid+"_"+DateTime.Now.ToString("yyyyMMdd-HHmmss.ack");
                            string filePathComplete = Path.Combine(MsgsAckPath, filePath);
                            StringBuilder listAck = new StringBuilder();
                                using (StreamWriter _ackFile = new StreamWriter(filePathComplete))
                                {
                                        
                                    //Contenu du fichier:id1$id2$id3
                                    foreach (string  id_msg in  listTemp)
                                    {
                                        // Ids are joined with "$", so "a", "b" and "c" give
                                        // "a$b$c"; with no accepted ids the file is empty.
                                        if (listAck.Length == 0)
                                        {
                                            listAck.Append(id_msg);
                                        }
                                        else
                                        {
                                            listAck.Append("$" + id_msg);
                                        }
                                    }

                                    _ackFile.Write(listAck.ToString());
                                    _ackFile.Flush();
                                    _ackFile.Close();
                                }

                                // Only the URL-encoded file name is sent; the local file is
                                // removed after an "OK" answer and otherwise kept for the next
                                // round.
                                str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MESSAGESBIENRECU:" + HttpUtility.UrlEncode(filePath);
                                reponse = "";
                                essai_httpMarq = 0;
                                while (reponse != "OK")
                                {
                                    essai_httpMarq++;
                                    reponse = synReception.httprequete(str_url);
                                    if (essai_httpMarq == 4) break; 
                                }
                                if (reponse != "OK")
                                {
                                    Log.EcrireSynchroLocalReception("Impossible de marquer le message HTTP :" + filePath + System.Environment.NewLine
                                    + " reponse http :" + reponse, Log.NIVEAULOG.ERREUR);
                                }
                                else
                                {
                                    if (File.Exists(filePathComplete))
                                    {
                                        File.Delete(filePathComplete);
                                    }
                                }
                        }
                        else
                        {
                            //We look into the list of message that has bento change for this round, for the alter
                            foreach (string idMsg in listTemp)
                            {
                                // Without export, each accepted id is acknowledged separately with
                                // up to four attempts; the first id that still fails stops the
                                // loop, leaving later ids unacknowledged.
                                str_url = "http://" + montparnasse.ip + ":" + ClassConst.PortWebServerGare + "/MESSAGEBIENRECU:" + idMsg + ":" + str_guid;
                                string reponse = "";
                                int essai_httpMarq = 0;
                                while (reponse != "OK")
                                {
                                    essai_httpMarq++;
                                    reponse = synReception.httprequete(str_url);
                                    if (essai_httpMarq == 4) break; 
                                }
                                if (reponse != "OK")
                                {
                                    Log.EcrireSynchroLocalReception("Impossible de marquer le message HTTP :" + idMsg, Log.NIVEAULOG.ERREUR);
                                    break;
                                }
                            }
                        }
                    }

                    // The in-progress binary list is cleared only when the session was saved.
                    ListBinaireEncours.Clear();
                    // Only the first pass (tour 0) posts a follow-up read command, and only while
                    // synchronisation is active.
                    if (SynSyncActive() && tour == 0)
                    {
                        PostLireMessagesCommand();
                    }
                }
            }
        }

        /// <summary>
        /// Vérifie la présence d'un message en base de donnée
        /// </summary>
        private bool MessageDejaTraite(string Application, string idMessage)
        {
            // Returns true when at least one MESSAGESTRAITES row matches both the application and
            // the id; a query error is logged and reported as not processed.
            try
            {
                List<object[]> res =
                ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * from MESSAGESTRAITES WHERE APPLICATION = '" + EchapperSql(Application) +
                                                  "' AND IDMESSAGE = '" + EchapperSql(idMessage) + "'");
                if (res.Count > 0)
                {
                    Log.Ecrire("Message deja traité", Log.NIVEAULOG.DEBUG);
                    return true;
                }
                else
                {
                    Log.Ecrire("Message non traité", Log.NIVEAULOG.DEBUG);
                    return false;
                }
                
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
                return false;
            }
        }

        /// <summary>
        /// Met à jour le dernier contact de la montparnasse
        /// </summary>
        public void UpdateMontparnasseDateLastAccess(string ch_V_montparnasse)
        {
            try
            {
                // An empty guid returns without touching the database.
                if (ch_V_montparnasse == "") return;

                // Outside web-service mode the update runs only when VERSION has a row with id
                // '1.4'; an empty result skips it, while a null result lets the update go ahead.
                if (!ClassConst.ModeWebService)
                {
                    List<Object[]> res =
                       ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.4';");
                    if (res != null)
                    {
                        if (res.Count == 0) return;
                    }
                }
                // GETDATE() stamps the database server's time rather than this machine's clock.
                ElsaNor.ClassSQL.Execute("UPDATE MONTPARNASSES SET DATEDERNIERCONTACT = GETDATE() WHERE GUID = '"
                    +EchapperSql(ch_V_montparnasse)+"'");
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
            }
        }

        /// <summary>
        /// Met à jour le dernier contact de la station si on a bien trouvé le bon mot de passe de la station
        /// </summary>
        public void UpdateApplicationDateLastAccess(string ch_V_application, bool ws = false)
        {
            try
            {
                if (ch_V_application == "") return;

                // Web-service mode stamps with CURRENT_TIMESTAMP; otherwise the same VERSION gate
                // as for stations applies and GETDATE() is used.
                string maintenant = "CURRENT_TIMESTAMP";

                if (!ClassConst.ModeWebService)
                {
                    List<Object[]> res =
                       ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM VERSION WHERE IDVERSION ='1.4';");
                    if (res != null)
                    {
                        if (res.Count == 0) return;
                    }
                    maintenant = "GETDATE()";
                }
                string table = "APPLICATIONS";
                //Dans le cas ou la demande est faites pour un WS_CLIENT
                //on utilise un autre table
                if (ws)
                {
                    // A WS_CLIENT request updates WS_APPLICATIONS instead of APPLICATIONS, with
                    // the same column and filter.
                    table = "WS_" + table;
                }

                ElsaNor.ClassSQL.Execute("UPDATE " + table + " SET DATEDERNIERCONTACT = " + maintenant + " WHERE APPLICATION = '" + EchapperSql(ch_V_application) + "'");
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroLocalReception(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
            }
        }
        /// <summary>
        /// Met à jour le dernier contact de la station si on a bien trouvé le bon mot de passe de la station pour le serveur
        /// </summary>
        public void UpdateApplicationDateLastAccessServeur(string application)
        {
            try
            {
                // An empty name returns without calling the procedure.
                if (application == "") return;


                // The name goes to the UpdateApplicationDateLastAccess stored procedure as a typed
                // NVarChar parameter rather than inside the SQL text.
                List<SqlParameter> iProc_Parameters = new List<SqlParameter>();

                SqlParameter _application = new SqlParameter("@Application", SqlDbType.NVarChar);
                _application.Value = application;
                iProc_Parameters.Add(_application);

                ElsaNor.ClassSQL.ExecuteProcStock("UpdateApplicationDateLastAccess", iProc_Parameters);
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroLocalReception(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
            }
        }

        #endregion

        /// <summary>
        /// Sends one UDP datagram to the broadcast address on port 9999 so that services on the
        /// local network can answer; no reply is read here.
        /// </summary>
        public void Broadcast()
        {
            EnvoyerEvenementWindows("Envoi broadcast pour trouver service");
            int portEcoute = 9999;

            // The key and vector from the Const helpers encrypt the fixed text "BROADCAST", which
            // is then sent as UTF-8 bytes.
            string strCle = Const.GetKey("PLACEHOLDER_KEY_");
            string strInitVector = Const.GetVector("PLACEHOLDER_KEY_");

            // A new client is opened for each broadcast and closed right after the single send.
            UdpClient udpClient = new UdpClient();
            IPEndPoint ipEp = new IPEndPoint(IPAddress.Broadcast , portEcoute);
            string strMsg = Crypte.CrypteChaine("BROADCAST", strCle, strInitVector);

            byte[] envoi = Encoding.UTF8.GetBytes(strMsg);

            udpClient.Send(envoi, envoi.Length, ipEp);
            udpClient.Close();
        }
        #region MESSAGE SESSION
        /// <summary>
        /// Utilisé pour gérer l'optimisation des messages en réception
        /// </summary>
        public void MessageSessionDebute()
        {
            try
            {
                // Does nothing unless OptimiseInsert is set, like MessageSessionFin, which also
                // returns at once in that case.
                if (!ms_config.OptimiseInsert)
                    return;

                //Si l'on est sur un master WS, on remet a 0 la liste des messages enregistré dans la session
                if (ms_config.WsMaster)
                {
                    WsMessageSessionDebute();
                }

                    // Clearing the buffer and setting m_bo_enregMessage false starts a new
                    // session; MessageSessionFin sets the flag back to true.
                    m_bo_enregMessage = false;
                    m_synMessageSession.Clear();
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroLocalReception((ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source), Log.NIVEAULOG.EXCEPTION);

            }
        }

        /// <summary>
        /// Enregistre en base les messages recu par la session
        /// envoi les retour de messages aux différent local master
        /// </summary>
        public bool MessageSessionFin(string _nomapplication)
        {
            try
            {
                // Returns true with nothing written when OptimiseInsert is off.
                if (!ms_config.OptimiseInsert)
                    return true;
                // The flag is set before the empty check, so after any call in optimised mode it
                // is true.
                m_bo_enregMessage = true;

                // A session that buffered no messages counts as a successful save.
                if (m_synMessageSession.Count < 1)
                    return true;

                List<MESSAGEDB> list = new List<MESSAGEDB>();

                MESSAGELIST messagesList = new MESSAGELIST();
                MESSAGEARCHIVELIST messagesArchivesList = new MESSAGEARCHIVELIST();

                DateTime Now = DateTime.Now;
                Now.ToString("yyyyMMdd-HHmmssff");
                ClassSQL.Aujourdhui();

                MESSAGEDB messageDB = new MESSAGEDB();
                MESSAGEARCHIVEDB messageArchiveDB = new MESSAGEARCHIVEDB();

                foreach (SynMessage synMessage in m_synMessageSession)
                {
                    // Each buffered message becomes a MESSAGEDB whose IDMESSAGE and
                    // IDMESSAGESANSDATE both take the message id.
                    messageDB = new MESSAGEDB();
                    messageDB.IDMESSAGE = synMessage.IdMessage;
                    messageDB.IDMESSAGESANSDATE = synMessage.IdMessage;
                    messageDB.TYPEDEST = synMessage.Destinataire;
                    messageDB.EMETTEUR = synMessage.Emetteur;
                    messageDB.MESSAGE = synMessage.Message;

                    list.Add(messageDB);

                    // Si mode WebService, on remplit aussi la table MESSAGEARCHIVELIST
                    if (ClassConst.ModeWebService)
                    {
                        messageArchiveDB = new MESSAGEARCHIVEDB();
                        messageArchiveDB.IDMESSAGE = messageDB.IDMESSAGESANSDATE;
                        Now= DateTime.Now;
                        // Dates are read from the local clock for each message and formatted as
                        // day/month/year hours:minutes.
                        messageArchiveDB.DATEMESSAGE = Now.ToString("dd/MM/yyyy HH:mm");
                        Now = DateTime.Now;
                        messageDB.DATEMESSAGE= Now.ToString("dd/MM/yyyy HH:mm");
                        messagesList.messages.Add(messageDB);
                        messagesArchivesList.archives.Add(messageArchiveDB);

                    }
                }
                	
                // Web-service mode writes the batch as XML through stored procedures; the licence
                // of the named application is passed as @licence.
                if (ClassConst.ModeWebService)
                {
                    Dictionary<String, String> parameters = new Dictionary<String, String>();
                    SynApplicationMetier a = new SynApplicationMetier(_nomapplication,false) ;
                    parameters.Add("@licence", a.GetNumLicence());

                    bool res = true;
                    // With separate tables the licence-aware procedure is used; otherwise
                    // MessageXMLInsert receives no parameters.
                    if (ms_config.WSSeperateTable)
                    {
                        
                        
                        res = ElsaNor.ClassSQL.ExecuteXml("MessageXMLInsertByLicence", SynXML.SynXML.xml_ConvertObject(messagesList), parameters);
                    }
                    else
                    {
                        res = ElsaNor.ClassSQL.ExecuteXml("MessageXMLInsert", SynXML.SynXML.xml_ConvertObject(messagesList));
                    }
                    //Par contre on sauvegarde tous les messages
                    if (res)
                    {
                        Log.Ecrire("Avant MessageSauvegardeXMLInsert || SaveIsActive(_nomapplication) : " + SaveIsActive(_nomapplication)+ 
                            " _nomapplication "+_nomapplication,
                            Log.NIVEAULOG.DEBUG);

                        // A backup copy is written only for a named application with saving
                        // active; its result does not change the return value, which is true once
                        // the main insert succeeded.
                        if (_nomapplication != "" && SaveIsActive(_nomapplication))
                        {
                            ElsaNor.ClassSQL.ExecuteXml("MessageSauvegardeXMLInsert", SynXML.SynXML.xml_ConvertObject(messagesList), parameters);
                            Log.Ecrire("Apres MessageSauvegardeXMLInsert ", Log.NIVEAULOG.DEBUG);
                        }
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }
                else if (ms_config.WsMaster && !WSMessageSessionFin())
                {
                    // On a WS master the session is saved by WSMessageSessionFin; when that
                    // succeeds, control falls through to the local insert below.
                    Log.EcrireSynchroDistante("Probléme lors de l'enregistrement des WS_MESSAGES en utilisant la session", Log.NIVEAULOG.ERREUR);
                    return false;
                }
                else
                {

                    // A local master copies the batch once for each known station except the
                    // sender (guid equal to _nomapplication), then once with an empty station; the
                    // first failed copy returns false.
                    if (ms_config.LocalMaster)
                    {
                        bool bo_res = true;
                        foreach (var party in GetMontparnasses())
                        {
                            if (_nomapplication != party.guid)
                            {
                                bo_res &= ElsaNor.ClassSQL.InsertMessages(list, false, false, party.guid);
                                if (bo_res == false) return false;
                            }
                        }
                        bo_res &= ElsaNor.ClassSQL.InsertMessages(list, false, false, "");
                        // Processed-message rows are recorded only when InsertTraite is true and a
                        // name is given; ReadXmlMessages keeps InsertTraite false during this
                        // call.
                        if (bo_res && InsertTraite && !string.IsNullOrEmpty(_nomapplication))
                        {
                            bo_res &= ElsaNor.ClassSQL.InsertMessagesTraites(list, _nomapplication);
                        }

                        return bo_res;
                    }

                    // Other nodes insert the batch once and record it as processed on the network;
                    // a name containing "^" is replaced by this node's identifier, so "a^b" is
                    // recorded under ms_config.Identifiant and "station1" under itself.
                    bool res = ClassSQL.InsertMessages(list, false, false, "");
                    
                    if (_nomapplication.Contains("^"))
                    {
                        res &= ClassSQL.InsertMessagesTraitesReseau(list, ms_config.Identifiant);
                    }
                    else
                    {
                        res &= ClassSQL.InsertMessagesTraitesReseau(list, _nomapplication);
                    }
                    return res;
                }
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
                // Any exception returns false, so ReadXmlMessages sends no acknowledgement.
                return false;
            }
        }

        /// <summary>
        /// Toggles m_bo_DisconnectLimit, which suspends the message-count limit: it turns on after
        /// m_sw_chronoLimiteUp passes TimeoutManageLimitMessage and turns off after
        /// TimeDisconnectLimit or when the table is under the allowed total.
        /// </summary>
        private void ManageLimitMessagesInTable(SynCom synReception)
        {

            bool _messageEnCours = false;
            try
            {
                Log.EcrireSynchroLocalReception("On rentre dans la gestion des limites.", Log.NIVEAULOG.ERREUR);
                // The disconnect stopwatch restarts only on the transition, so repeated calls
                // while disconnected do not extend the pause.
                if (m_sw_chronoLimiteUp.ElapsedMilliseconds > ms_config.TimeoutManageLimitMessage && !_messageEnCours && !m_bo_DisconnectLimit)
                {
                    Log.EcrireSynchroLocalReception("On deconnecte la limite.", Log.NIVEAULOG.ERREUR);
                    m_bo_DisconnectLimit = true;
                    m_sw_chronoDisconnectLimit.Reset();
                    m_sw_chronoDisconnectLimit.Start();
                }

                if (m_bo_DisconnectLimit)
                {

                    // The allowed total is LimitMessagesInTable times the number of "$"-separated
                    // applications, with empty entries removed. Example: limit 1000 and "A$B$C"
                    // give 3000; with 2500 messages in the table, 3000 > 2500 and the limit is
                    // re-engaged.
                    if (m_sw_chronoDisconnectLimit.ElapsedMilliseconds > ms_config.TimeDisconnectLimit || (ms_config.LimitMessagesInTable * synReception.GetApplications(ms_config.WsMaster).Split(new char[] { '$' }, System.StringSplitOptions.RemoveEmptyEntries).Length) > synReception.getNbMessages())
                    {
                        Log.EcrireSynchroLocalReception("On réenclenche la limite.", Log.NIVEAULOG.ERREUR);
                        m_bo_DisconnectLimit = false;
                        m_sw_chronoDisconnectLimit.Stop();
                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged, and both flags keep their current values.
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
            }
        }

/// <summary>
/// Passe une montparnasse en mode vacance
/// </summary>
        public void PassVacancyMontparnasse(string _montparnasse)
        {
            // Builds an UPDATE setting ENVACANCE to 1 for the station's GUID and logs the station
            // at TRAITEMENT level.
            string req = "UPDATE MONTPARNASSES SET ENVACANCE=1 WHERE GUID='" + _montparnasse + "'";
            Log.EcrireSynchroLocalReception("LA gare " + _montparnasse + " est en vacances.", Log.NIVEAULOG.TRAITEMENT);
        }
        /// <summary>
        /// Permet de faire repasser une station en mode non vacance
        /// </summary>
        private void PassWorkingMontparnasse(string _montparnasse)
        {
            // Builds the matching UPDATE that sets ENVACANCE back to 0 for the station's GUID,
            // then logs at TRAITEMENT level.
            string req = "UPDATE MONTPARNASSES SET ENVACANCE=0 WHERE GUID='" + _montparnasse + "'";
            Log.EcrireSynchroLocalReception("LA gare " + _montparnasse + " est en vacances.", Log.NIVEAULOG.TRAITEMENT);
        }
        /// <summary>
        /// Vérifie si une montparnasse est en vacances
        /// </summary>
        private bool MontparnasseIsVacancy(string _montparnasse)
        {

            // A station with no row, or a null query result, counts as not on vacation.
            bool _envacance = false;
            List<Object[]> montRes = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT ENVACANCE FROM MONTPARNASSES WHERE GUID ='" + EchapperSql(_montparnasse) + "';");
            if (montRes != null)
            {
                if (montRes.Count == 0) return _envacance;
                // Converts the first column of the first row; a bit value of 1 gives true.
                _envacance = Convert.ToBoolean(montRes[0][0]);
            }
            return _envacance;
        }

        #endregion

        /// <summary>
        /// Asks the list overload for a single id; returns 0 when none is found or on any
        /// exception, including when the overload returns null.
        /// </summary>
        public long GetNextIDMessageForThisApplication(string Application, bool WithoutOwnMessage = false)
        {
            try
            {
                List<long> result = GetNextIDMessageForThisApplication(Application, 1, WithoutOwnMessage);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return 0;

            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
                return 0;
            }
        }
        /// <summary>
        /// Returns up to nb_curseur message numbers addressed to the application, starting from its
        /// cursor, or null on error.
        /// </summary>
        public List<long> GetNextIDMessageForThisApplication(string Application, int nb_curseur, bool WithoutOwnMessage = false)
        {
            try
            {

                List<long> listIdMessage = new List<long>();
                bool curseurDynIsFull = false;
                long curseurDyn = 0;
                
                if (ClassConst.ModeWebService)
                {
                    // The cursor helper also reports curseurDynIsFull, which decides the sort
                    // order below.
                    curseurDyn = GetCurseurDynamiqueWS(Application,out curseurDynIsFull);
                }
                else
                {
                    curseurDyn = GetCurseurDynamique(Application, out curseurDynIsFull);
                }
                // The original dynamic cursor is kept because curseurDyn is later overwritten by
                // the fallback and by the parsed ids.
                long oldCurseurDyn = curseurDyn;
                long curseurSta = GetCurseur(Application);


                // A zero dynamic cursor falls back to the static cursor from GetCurseur.
                if (curseurDyn == 0)
                {
                    curseurDyn = curseurSta;
                }
                //Recupere le logiciel emetteur car il est inscrit en plus du logicel destinataire ne plus inscrit
                string logiciel = get_Logiciel(Application);

                string NomLogiciel = get_NomLogiciel(Application);
                string licence =  get_Licence(Application);

                // Excludes messages the application sent itself.
                string requeteTypedest = " AND EMETTEUR <> '" + EchapperSql(Application) + "'";
                string requeteEmetteur = "";


                string insertTable = "MESSAGES";


                Log.Ecrire("Prochain idMessage pour " + Application, Log.NIVEAULOG.DEBUG);


                // With separate tables per licence the query reads MESSAGES_ followed by the
                // licence, such as MESSAGES_ABC123.
                if (ClassConst.ModeWebService)
                {
                    if (ms_config.WSSeperateTable)
                    {
                        insertTable = insertTable + "_" + licence;
                    }
                    WithoutOwnMessage = true;
                }

                //Case parallele test (Master et segmente)
                List<object[]> test = ElsaNor.ClassSQL.ExecuteAvecRetour("(SELECT APPLICATION1 AS res FROM PARTAGES WHERE APPLICATION2 = '"+EchapperSql(get_Logiciel(Application))
                    +"') UNION (SELECT APPLICATION2 AS res FROM PARTAGES AS PARTAGES_1 WHERE APPLICATION1 =  '"+EchapperSql(get_Logiciel(Application))+"');");
                if (test != null && test.Count > 0)
                {
                    for (int i = 0; i < test.Count; i++)
                    {
                        if (test[i][0].ToString() != get_Logiciel(Application))
                        {
                            requeteEmetteur += "EMETTEUR = '" + test[i][0] + "' ";
                        }
                        else
                        {
                            requeteEmetteur += "EMETTEUR = '" + test[i][1] + "' ";
                        }
                        if (i != test.Count - 1)
                        {
                            requeteEmetteur += " OR ";
                        }
                    }
                }

                // Selects ids at or above the cursor addressed to either the application's
                // software or the application itself, in ascending order. Example: nb_curseur 5
                // and cursor 120 return the five lowest matching ids from 120 upward.
                string requete = @"
                                SELECT TOP(" + nb_curseur + @") IDNUMMESSAGE 
                                FROM " + insertTable + @" 
                                WHERE IDNUMMESSAGE >= " + curseurDyn + @" " + requeteTypedest + @" AND 
                                (TYPEDEST = '" + EchapperSql(logiciel) + @"' OR TYPEDEST = '" + EchapperSql(Application) + @"'
                             
                                ) ORDER BY IDNUMMESSAGE";

                // With no dynamic cursor and curseurDynIsFull false, the order is reversed, so the
                // query returns the highest matching ids instead.
                if (oldCurseurDyn == 0 && curseurDynIsFull == false)
                {
                    Log.Ecrire("On a plus de message à lire pour " + Application + ", on récupére le dernier curseur " + Application, Log.NIVEAULOG.DEBUG);
                    requete += " DESC";
                }
                List<object[]> res =
                    ElsaNor.ClassSQL.ExecuteAvecRetour(requete);


                if (res != null)
                {
                    if (res.Count > 0)
                    {
                        for (int i = 0; i < res.Count; i++)
                        {
                            // Values that do not parse as long are skipped; curseurDyn ends up
                            // holding the last parsed value, or 0 if that parse failed, and is
                            // only used for the log line.
                            if (long.TryParse(res[i][0].ToString(), out curseurDyn))
                            {
                                listIdMessage.Add(curseurDyn);
                            }
                        }
                    }
                }
                Log.Ecrire("Id Message trouvé : " + curseurDyn, Log.NIVEAULOG.DEBUG);
                return listIdMessage;
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
                return null;
            }
        }
        
        /// <summary>
        /// Builds, without running it, the SQL that selects the next ids for the application from
        /// its static cursor; returns an empty string on error.
        /// </summary>
        public string GetRequeteNextIDMessageForThisApplication(string Application, int nb_curseur, bool WithoutOwnMessage = false, bool _TestWithGroup = false)
        {
            try
            {
                long curseurSta = GetCurseur(Application);

                //Recupere le logiciel emetteur car il est inscrit en plus du logicel destinataire ne plus inscrit
                string logiciel = get_Logiciel(Application);
                string nomLogiciel = get_NomLogiciel(Application);
                string licence = get_Licence(Application);

                // Excludes messages the application sent itself, as in the list overload.
                string requeteTypedest = " AND EMETTEUR <>'" + EchapperSql(Application) + "'";
                string requeteEmetteur = "";
                string insertTable = "MESSAGES";

                Log.Ecrire("Prochain idMessage pour " + Application, Log.NIVEAULOG.DEBUG);

                if (ClassConst.ModeWebService)
                {
                    WithoutOwnMessage = true;
                    if (ms_config.WSSeperateTable)
                    {
                        insertTable = insertTable + "_" + get_Licence(Application);
                    }
                }

                //Case parallele test (Master et segmente)
                List<object[]> test = ElsaNor.ClassSQL.ExecuteAvecRetour("(SELECT APPLICATION1 AS res FROM PARTAGES WHERE APPLICATION2 = '" + EchapperSql(get_Logiciel(Application))
                    + "') UNION (SELECT APPLICATION2 AS res FROM PARTAGES AS PARTAGES_1 WHERE APPLICATION1 =  '" + EchapperSql(get_Logiciel(Application)) + "');");
                // Each partner software from PARTAGES adds an OR clause comparing six characters
                // of EMETTEUR taken after the first "^" found from position 38; partners P1 and P2
                // give " OR (SUBSTRING(...) = 'P1'  OR SUBSTRING(...) = 'P2' )".
                if (test != null && test.Count > 0)
                {
                    requeteEmetteur = " OR (";
                    for (int i = 0; i < test.Count; i++)
                    {
                        
                        requeteEmetteur += "SUBSTRING(EMETTEUR,(CHARINDEX('^',EMETTEUR,38)+1),6) = '" + test[i][0] + "' ";
                        if (i != test.Count - 1)
                        {
                            requeteEmetteur += " OR ";
                        }
                    }
                    if (!string.IsNullOrEmpty(requeteEmetteur))
                    {
                        requeteEmetteur += ")";
                    }
                }

                // By default TYPEDEST matches when the six characters after its first "^" equal
                // the licence, so "LOGI^ABC123" yields "ABC123"; _TestWithGroup instead requires
                // TYPEDEST to equal the software.
                string groupSelection = "SUBSTRING(TYPEDEST,(CHARINDEX('^',TYPEDEST)+1),6) =  '" + licence + "'";
                if (_TestWithGroup)
                {
                    groupSelection = "TYPEDEST = '" + logiciel + "'";
                }
                // Unlike the list overload, this query includes the partner clause, so messages
                // sent by sharing software also match.
                string requete = @"
                                SELECT TOP(" + nb_curseur + @") IDNUMMESSAGE 
                                FROM " + insertTable + @" 
                                WHERE IDNUMMESSAGE >= " + curseurSta + @" " + requeteTypedest + @" AND 
                                (" + groupSelection + @" OR TYPEDEST = '" + EchapperSql(Application) + @"'
                                 " + requeteEmetteur + @"
                                ) ORDER BY IDNUMMESSAGE";

               return requete;
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.EXCEPTION);
                return "";
            }
        }
    }
}
