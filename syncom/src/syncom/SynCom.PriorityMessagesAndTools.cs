/*
 * Serves priority messages to stations and to applications, records which ones each has handled,
 * and bundles general helpers: log upload, ping, HTTP GET, local IP lookup, parsing of
 * '^'-separated application labels, message counts and file output. A priority read selects rows
 * from MESSAGES_PRIORITAIRES that have no matching row for the caller in a processed table, then
 * joins their payloads. Nothing is marked as handled during that read. The caller must then call
 * MessagePrioritaireBienRecuParGare (stations) or MessagePrioritaireTraite (applications), after
 * which the same message no longer comes back. MessagePrioSessionDebute clears the
 * m_synMessagePrioSession buffer and MessagePrioSessionFin writes it out, so they are meant to be
 * called in that order.
 */
using syncom.FTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using BravaTor;
using ElsaNor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Windows;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        /// <summary>
        /// Returns the payloads of up to N priority messages that this station has not yet
        /// acknowledged. N comes from ms_str_NbMessagesMaxEnvoi and defaults to 25. The result is a
        /// bare concatenation, without the SyncCom envelope that the application path adds. It is
        /// "" when the table is empty, when the query returns null, or on any exception, so the
        /// caller cannot tell these cases apart. Rows stay eligible until
        /// MessagePrioritaireBienRecuParGare records them.
        /// </summary>
        public string MessagePrioritaireReceptionGare(string gare)
        {

            string retour = "";
            // Used whenever the setting is empty or does not parse. For example, "abc" gives 25
            // and "10" gives 10.
            int _nbMessagesMaxEnvoi = 25;
            int toto = 0;
            int numero = 0;

            string GUID = "";

            string GUIDS = "";
            try
            {
                // Counts the whole priority table, not only the rows for this station. A non-zero
                // count can therefore still give an empty result, but a count of 0 skips the query
                // entirely.
                int nbMessages = getNbMessagesPrioritaires();
                if (nbMessages == 0)
                {
                    return "";
                }


                if (ms_str_NbMessagesMaxEnvoi != "")
                {
                    try
                    {
                        _nbMessagesMaxEnvoi = int.Parse(ms_str_NbMessagesMaxEnvoi);
                    }
                    catch
                    {
                        _nbMessagesMaxEnvoi = 25;
                    }
                }
                // A null station becomes an empty string, and each single quote is doubled so the
                // value stays inside the SQL literal. For example, O'X becomes O''X.
                string gareSql = (gare ?? "").Replace("'", "''");
                // The LEFT JOIN looks for an acknowledgement row for this station and message
                // number. Keeping only rows where the joined IDNUMMESSAGE IS NULL leaves the
                // unacknowledged messages, taken in ascending message-number order.
                string requete = "SELECT TOP (" + _nbMessagesMaxEnvoi + ") mp.IDMESSAGE,mp.MESSAGE FROM MESSAGES_PRIORITAIRES as mp  " +
                      "LEFT OUTER JOIN MESSAGESTRAITESRESEAU_PRIORITAIRES  as mtrp ON mtrp.MONTPARNASSE='" + gareSql + "' AND mtrp.IDNUMMESSAGE = mp.IDNUMMESSAGE " +
                      "WHERE mtrp.IDNUMMESSAGE IS NULL " +
                       "ORDER BY mp.IDNUMMESSAGE";

                // A null result from the query helper means nothing is sent.
                List<object[]> liste_Messages = ElsaNor.ClassSQL.ExecuteAvecRetour(requete);

                if (liste_Messages == null)
                {
                    return "";
                }

                Log.bench("Envoi de " + liste_Messages.Count + " messages");
                for (toto = 0; toto < liste_Messages.Count; toto++)
                {
                    object[] data = liste_Messages[toto];
                    GUID = data[0].ToString();
                    // Each payload is placed in front of the previous text, so the ascending rows
                    // come out reversed. Rows 1, 2, 3 with payloads A, B, C give "CBA".
                    retour = data[1].ToString() + retour;

                    // The ids are collected only for the log line, each one followed by ';'. For
                    // example, "id1;id2;".
                    GUIDS = GUIDS + GUID + ";";
                    numero++;
                }
                Log.bench("Fin Envoi des messages prioritaire");
                Log.EcrireSynchroPrioritaire("Renvoi Id pour gare : " + GUIDS, Log.NIVEAULOG.INFO);
                return retour;
            }
            catch (System.Exception ex)
            {
                Log.EcrireSynchroPrioritaire(ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

        /// <summary>
        /// Records that a station received a priority message by copying that message's
        /// IDNUMMESSAGE into MESSAGESTRAITESRESEAU_PRIORITAIRES together with the message id and
        /// the station. TOP(1) caps the insert at one row even if the id appears more than once. If
        /// no message has that id, the SELECT yields no row to insert. An exception is logged and
        /// gives false.
        /// </summary>
        public bool MessagePrioritaireBienRecuParGare(string guidMessage, string guidGare)
        {
            try
            {
                string guidMessageSql = (guidMessage ?? "").Replace("'", "''");
                string guidGareSql = (guidGare ?? "").Replace("'", "''");
                return ElsaNor.ClassSQL.Execute("INSERT INTO  MESSAGESTRAITESRESEAU_PRIORITAIRES(IDMESSAGE,MONTPARNASSE,IDNUMMESSAGE) (SELECT TOP(1) '" + guidMessageSql + "','" + guidGareSql + "',IDNUMMESSAGE FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE='" + guidMessageSql + "');");
            }
            catch (System.Exception ex)
            {
                Log.EcrireSynchroPrioritaire(ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.ERREUR);

            }
            return false;
        }


        /// <summary>
        /// Opens a buffering session by emptying m_synMessagePrioSession and setting
        /// m_bo_enregMessage to false. MessagePrioSessionFin sets the flag back to true.
        /// </summary>
        public void MessagePrioSessionDebute()
        {
            try
            {

                m_bo_enregMessage = false;
                this.m_synMessagePrioSession.Clear();

            }
            catch (System.Exception ex)
            {

                Log.EcrireSynchroPrioritaire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
            }
        }

        /// <summary>
        /// Closes a session and persists whatever was buffered since MessagePrioSessionDebute. The
        /// flag is set to true first, so it is restored even when the buffer is empty or the write
        /// fails. An empty buffer returns true with no database call. The buffer is not cleared
        /// here; the next MessagePrioSessionDebute clears it.
        /// </summary>
        public bool MessagePrioSessionFin(string _nomapplication)
        {

            try
            {
                m_bo_enregMessage = true;

                if (this.m_synMessagePrioSession.Count < 1)
                {
                    return true;
                }

                List<ElsaNor.MESSAGEDB> liste = new List<ElsaNor.MESSAGEDB>();
                MESSAGELIST _messageList = new MESSAGELIST();
                MESSAGEARCHIVELIST _messageArchiveList = new MESSAGEARCHIVELIST();
                // Each buffered item becomes a MESSAGEDB whose IDMESSAGE and IDMESSAGESANSDATE
                // both take the item's IdMessage.
                foreach (var vatiable in this.m_synMessagePrioSession)
                {
                    string date = System.DateTime.Now.ToString("yyyyMMdd-HHmmssff");
                    ClassSQL.Aujourdhui();

                    ElsaNor.MESSAGEDB data = new ElsaNor.MESSAGEDB();


                    data.IDMESSAGE = vatiable.IdMessage;
                    data.IDMESSAGESANSDATE = vatiable.IdMessage;
                    data.TYPEDEST = vatiable.Destinataire;
                    data.EMETTEUR = vatiable.Emetteur;
                    data.MESSAGE = vatiable.Message;
                    liste.Add(data);


                    // Only in web-service mode is DATEMESSAGE stamped as "dd/MM/yyyy HH:mm" and
                    // the row added to the XML lists. The plain list is filled in both modes but
                    // read only by the non-web-service branch.
                    if (ClassConst.ModeWebService)
                    {
                        MESSAGEARCHIVEDB _messageArchiveDb = new MESSAGEARCHIVEDB();
                        _messageArchiveDb.IDMESSAGE = data.IDMESSAGESANSDATE;
                        _messageArchiveDb.DATEMESSAGE = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm");
                        data.DATEMESSAGE = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm");

                        _messageList.messages.Add(data);
                        _messageArchiveList.archives.Add(_messageArchiveDb);
                    }

                }



                if (ClassConst.ModeWebService)
                {
                    // The message list is serialised to XML and handed to the
                    // "MessagePrioXMLInsert" call. Its boolean result becomes the method's result,
                    // with a log line on success.
                    if (ElsaNor.ClassSQL.ExecuteXml("MessagePrioXMLInsert", SynXML.SynXML.xml_ConvertObject(_messageList), null))
                    {
                        Log.EcrireSynchroPrioritaire("Avant MessageSauvegardeXMLInsert || m_config.SaveMessageActive : " + ms_config.SaveMessageActive.ToString() + " _nomapplication " + _nomapplication, Log.NIVEAULOG.INFO);
                        return true;
                    }
                    return false;

                }
                else
                {
                    // Outside web-service mode, the rows are inserted directly through
                    // ClassSQL.InsertMessages.
                    return ElsaNor.ClassSQL.InsertMessages(liste, false, true, "");
                }
            }
            catch (System.Exception ex)
            {

                Log.EcrireSynchroPrioritaire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }

        }

        /// <summary>
        /// Counts every row of MESSAGES_PRIORITAIRES, whatever its recipient. Errors give 0, which
        /// the reception methods treat as "nothing to send".
        /// </summary>
        public int getNbMessagesPrioritaires()
        {
            try
            {

                int _return = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGES_PRIORITAIRES ;");

                return _return;
            }
            catch (System.Exception ex)
            {
                Log.EcrireSynchroPrioritaire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return 0;
            }
        }

        /// <summary>
        /// Returns up to N priority messages for an application, merged into one SyncCom XML
        /// document. N defaults to 25. It skips messages the application emitted itself and
        /// messages it has already recorded through MessagePrioritaireTraite.
        /// m_bo_ReceptionMessagePrioApplication is true while the method runs, a call that finds it
        /// already true returns "" at once, and the finally block sets it back to false.
        /// </summary>
        public string MessagePrioritaireReception(string Application)
        {
            try
            {
                if (m_bo_ReceptionMessagePrioApplication == true) //Enléve l'attente dans MessageReception si cette fonction est déjà en cours mais retourn "" sans doute plus rapide
                {
                    return "";
                }
                m_bo_ReceptionMessagePrioApplication = true;

                // Both helper starts run on every call that passes the flag check, before the
                // message count is taken.
                this.startSyncomexeHttp();
                this.startSyncomexe();


                int nbMessages = getNbMessagesPrioritaires();
               
                if (nbMessages == 0)
                {
                    return "";
                }
                string obj_Envoi = "";
                string guid = "";
                string messageEnvoi = "";

                string XmL = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                string XmL2 = "</SyncCom>";

                int _nbMessagesMaxEnvoi = 25;

                Log.Ecrire("MessageReception : " + Application);


                // An unregistered application is registered on the fly. Only if both the check and
                // the registration fail does the method return a plain text message, not XML, with
                // the name appended directly after the text.
                if (!ApplicationEstEnregistre(Application) && !ApplicationEnregistre(Application))
                    return "Application non enregistrée" + Application;

                if (ms_str_NbMessagesMaxEnvoi != "")
                {
                    try
                    {
                        _nbMessagesMaxEnvoi = int.Parse(ms_str_NbMessagesMaxEnvoi);
                    }
                    catch
                    {
                        _nbMessagesMaxEnvoi = 25;
                    }
                }

                this.EnvoyerEvenementWindows("Demande reception messages prioritaires pour " + Application);


                string requete = "";

                string applicationSql = (Application ?? "").Replace("'", "''");
                // get_Logiciel turns a label such as "g^Soft^12" into "Soft^12", so a message can
                // target either the exact application string or this shorter label.
                string logicielSql = (get_Logiciel(Application) ?? "").Replace("'", "''");

                // SELECT * returns the MESSAGES_PRIORITAIRES columns first, followed by those from
                // the join. The loop reads index 0 as the message id and index 4 as the payload,
                // so it depends on that column order.
                requete = "SELECT  TOP (" + _nbMessagesMaxEnvoi + ") * from MESSAGES_PRIORITAIRES as mp  " +
                           "LEFT OUTER JOIN MESSAGESTRAITES_PRIORITAIRES  as mtp ON mp.IDNUMMESSAGE = mtp.IDNUMMESSAGE AND mtp.APPLICATION = '" + applicationSql + "' " +
                           "WHERE mp.EMETTEUR <> '" + applicationSql + "' " +
                           "AND" +
                           "(" +
                           "mp.TYPEDEST = '" + applicationSql + "' " +
                           "OR " +
                           "mp.TYPEDEST = '" + logicielSql + "'" +
                           ")" +
                           "AND " +
                           "mtp.IDNUMMESSAGE IS NULL " +
                            "ORDER BY mp.IDNUMMESSAGE";

                List<object[]> liste_Messages = ElsaNor.ClassSQL.ExecuteAvecRetour(requete);

                if (liste_Messages == null)
                {
                    return "";
                }

                int nbLigne = liste_Messages.Count;
                Log.Ecrire("Analyse de " + nbLigne + " messages");
                // When nothing matches, the full query text is logged to help find out why.
                if (nbLigne == 0)
                {
                    Log.Ecrire("Requete pour analyse " + requete + " messages");
                }

                for (int numeroLigne = 0; numeroLigne < nbLigne; numeroLigne++)
                {
                    try
                    {
                        this.EnvoyerEvenementWindows("Analyse message prioritaire pour reception : " + guid);

                        Log.Ecrire("Analyse de " + guid + " prioritaire");
                        object[] data = liste_Messages[numeroLigne];
                        guid = data[0].ToString();
                        string emetteur = data[1].ToString().Trim();
                        string destinataire = data[2].ToString().Trim();
                        messageEnvoi = data[4].ToString();
                        obj_Envoi += messageEnvoi;
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure on one row abandons the whole batch: the flag is cleared and
                        // "" is returned, so no partial result is sent.
                        if (ClassConst.ModeWebService)
                        {
                            Log.wsEcrire(ex.ToString(), Log.NIVEAULOG.CRITIQUE);
                        }
                        this.m_bo_ReceptionMessagePrioApplication = false;
                        return "";
                    }

                }
                // Each stored payload is a complete document with its own XML header and SyncCom
                // root. Removing every copy of the exact header and closing tag, then wrapping the
                // text once, merges them. For example, two payloads holding <a/> and <b/> become
                // one header followed by <SyncCom><a/><b/></SyncCom>. Only the exact header string
                // is removed.
                if (obj_Envoi != "")
                {
                    obj_Envoi = obj_Envoi.Replace(XmL, "");
                    obj_Envoi = obj_Envoi.Replace(XmL2, "");
                    obj_Envoi = XmL + obj_Envoi + XmL2;
                }
                return obj_Envoi;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
            finally
            {

                m_bo_ReceptionMessagePrioApplication = false;
            }
        }

        /// <summary>
        /// Marks messages as processed for an application through ClassSQL.ExecuteInsertGuids. This
        /// is what keeps them out of later MessagePrioritaireReception results. A false result is
        /// written to both LogSAT and Log at CRITIQUE level before being returned. An exception
        /// returns false.
        /// </summary>
        public bool MessagePrioritaireTraite(string Application, string GUIDMessage)
        {
            try
            {

                bool codeRetour = ElsaNor.ClassSQL.ExecuteInsertGuids(GUIDMessage, Application, true, true);
                if (codeRetour == false)
                {
                    BravaTor.LogSAT.Error( "Erreur lors du traitement des messages "+GUIDMessage+ " pour " + Application, typeof(SynCom)); 
                    Log.Ecrire("Erreur lors du traitement des messages " + GUIDMessage + " pour " + Application, Log.NIVEAULOG.CRITIQUE);
                }

                return codeRetour;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Web-service read of priority messages, merged into one SyncCom document. Unlike
        /// MessagePrioritaireReception, it has no TOP limit, no filter on the emitter and no
        /// processed-table filter, so the same messages come back on every call. It sets
        /// m_bo_ReceptionMessageApplication, not the priority flag, and clears it in finally.
        /// </summary>
        public string MessagePrioReceptionToWS(string Application)
        {
            try
            {
                this.m_bo_ReceptionMessageApplication = true;
                int _nbMessagesMaxEnvoi = ms_config.WsNbMessage;
                string requete = "";
                string obj_Envoi = "";
                string messageEnvoi = "";


                // The first Format puts the literal text "{0}" back into the query, leaving a
                // placeholder for the second Format to fill with a WHERE clause or with nothing.
                requete = string.Format("SELECT  * from MESSAGES_PRIORITAIRES {0} ORDER BY IDNUMMESSAGE ASC ", "{0}");

                if (string.IsNullOrEmpty(Application) == false)
                {
                    // For "g^Soft^12", this produces WHERE TYPEDEST ='g^Soft^12' OR TYPEDEST =
                    // 'Soft^12'. The names go in as format arguments, so any braces they contain
                    // are not treated as placeholders.
                    requete = string.Format(requete, string.Format(" WHERE TYPEDEST ='{0}' OR TYPEDEST = '{1}'", Application.Replace("'", "''"), (get_Logiciel(Application) ?? "").Replace("'", "''")));
                }
                else
                {
                    // A null or empty application selects every priority message.
                    requete = string.Format(requete, "");
                }

                List<object[]> liste_Messages = ElsaNor.ClassSQL.ExecuteAvecRetour(requete);
                if (liste_Messages == null)
                {
                    return "";
                }
                int nbLigne = liste_Messages.Count;
                string XmL = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                string XmL2 = "</SyncCom>";
                for (int numeroLigne = 0; numeroLigne < nbLigne; numeroLigne++)
                {
                    object[] data = liste_Messages[numeroLigne];
                    messageEnvoi = data[4].ToString();
                    string GUID = data[0].ToString();
                    obj_Envoi += messageEnvoi;
                }
                // Uses the same envelope merge as MessagePrioritaireReception. Only a non-empty
                // result is logged, and only in web-service mode.
                if (obj_Envoi != "")
                {
                    obj_Envoi = obj_Envoi.Replace(XmL, "");
                    obj_Envoi = obj_Envoi.Replace(XmL2, "");
                    obj_Envoi = XmL + obj_Envoi + XmL2;
                    if (ClassConst.ModeWebService)
                        Log.wsEcrire("MessageReception return " + obj_Envoi);
                    return obj_Envoi;
                }
                return "";

            }
            catch (System.Exception ex)
            {
                Log.wsEcrire(ex.Message, Log.NIVEAULOG.ERREUR);
                return "";
            }
            finally
            {
                #region fin catch
                m_bo_ReceptionMessageApplication = false;
                #endregion
            }
        }

        /// <summary>
        /// Delegates to SynXML. A serialisation error is logged and gives "".
        /// </summary>
        public string xml_ConvertObject(Object ObjectToSerialize)
        {
            try
            {
                return SynXML.SynXML.xml_ConvertObject(ObjectToSerialize);
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

        /// <summary>
        /// True when the process lookup finds at least one match. A lookup error also gives false,
        /// so a failure looks the same as "not running".
        /// </summary>
        public bool IsStarted(string executable)
        {
            try
            {
                return (Tools.GetProcessesByName(executable).Length > 0);
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// An exception gives false, so a failed check looks the same as "not in use".
        /// </summary>
        public bool IsFileinUse(string strFile)
        {
            try
            {
                return Tools.IsFileinUse(strFile);
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }


        /// <summary>
        /// Uploads yesterday's log files. Files in the log folder whose path contains yesterday's
        /// date as yyyyMMdd are zipped into Logs-&lt;Identifiant&gt;-&lt;that date&gt; plus the zip
        /// extension. The zip is sent over FTP to Logs/&lt;licence&gt; for every distinct licence
        /// number among the applications, and then the local zip is deleted. When no file matches,
        /// nothing is created or sent. Any exception stops the remaining uploads and skips the
        /// deletion; it is logged and not rethrown.
        /// </summary>
        public void SendLogClient()
        {
            try
            {
                List<string> listeFile = new List<string>();

                string fichierZip = "";

                syncom.FTP.FTPTools oFTP = new syncom.FTP.FTPTools();


                List<string> _listNuminstall = new List<string>();

                // Licence numbers are de-duplicated, so two applications sharing a licence cause
                // only one upload.
                foreach (SynApplicationMetier _app in GetAllApplications())
                {
                    if (!_listNuminstall.Contains(_app.GetNumLicence()))
                    {
                        _listNuminstall.Add(_app.GetNumLicence());
                    }
                }


                foreach (string fic in System.IO.Directory.GetFiles(ClassConst.rep_log))
                {
                    string file = fic;
                    DateTime yesterday = System.DateTime.Now;
                    yesterday = yesterday.AddDays(-1);


                    // The match is a substring test on the full path. A run on day D selects names
                    // containing D-1 in yyyyMMdd form, for example "…20240101…" when run the next
                    // day.
                    if (file.Contains(yesterday.ToString("yyyyMMdd")))
                    {
                        listeFile.Add(fic);
                    }

                }
                if (listeFile.Count > 0)
                {

                    //création fichier log zip
                    fichierZip = "Logs-" + Config.Identifiant + "-" +
                                                DateTime.Now.AddDays(-1).ToString("yyyyMMdd")
                                                + ClassConst.EXTENSIONZIP;
                    // The archive is written next to the logs because the upload and the delete
                    // both use that same path.
                    using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                    {


                        // Zip64 is used only when sizes require it, and UTF-8 is used only for
                        // entry names that cannot be stored in the default encoding. BestSpeed
                        // favours compression time over size.
                        zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
                        zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestSpeed;
                        zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.AsNecessary;
                        zip.AlternateEncodingUsage = Ionic.Zip.ZipOption.AsNecessary;
                        zip.AlternateEncoding = Encoding.UTF8;


                        foreach (string fic in listeFile)
                        {
                            zip.AddFile(fic);
                        }
                        zip.Save(Path.Combine(ClassConst.rep_log, fichierZip));
                    }

                    foreach (string _fichierClient in _listNuminstall)
                    {
                        // The remote folder is created if it is missing before each upload,
                        // because a new licence has no folder yet.
                        oFTP.CheckIfFolderExistsAndCreateIfNot(ms_config.FTPServer, "Logs" + syncom.FTP.FTPTools.CONST_FTP_SEPARATOR + _fichierClient, ms_config.FTPLogin, ms_config.FTPPassword);
                        oFTP.SendFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword
                        , Path.Combine(ClassConst.rep_log, fichierZip), true
                        , "Logs" + syncom.FTP.FTPTools.CONST_FTP_SEPARATOR + _fichierClient, false);
                    }

                    //supression fichier log zip
                    File.Delete(Path.Combine(ClassConst.rep_log, fichierZip));
                }

            }
            catch (Exception _ex)
            {
                Log.Ecrire("Erreur lors de l'envoi des logs ou clients :" + _ex.Message + Environment.NewLine + _ex.StackTrace, Log.NIVEAULOG.ERREUR);
            }


        }



        /// <summary>
        /// Runs the schema updates with the argument true. Errors are only logged, so the caller
        /// cannot tell whether the update succeeded.
        /// </summary>
        public void UpdateDatabase()
        {
            try
            {
                ElsaNor.SQlEvolution.UpdateAll(true);
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
            }
        }
      

        /// <summary>
        /// Ping l'adresse spécifiée.
        /// </summary>
        /// <param name="Adresse">Le HostName ou l'adresse à pinger.</param>
        public bool Ping(string Adresse)
        {
            // Sends one echo request and returns true only when the reply status is Success. There
            // is no try block here, so exceptions from Send, for example an unresolvable host,
            // reach the caller.
            System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
            System.Net.NetworkInformation.PingOptions options = new System.Net.NetworkInformation.PingOptions();
            // Use the default Ttl value which is 128,
            // but change the fragmentation behavior.
            options.DontFragment = true;
            // Create a buffer of 32 bytes of data to be transmitted.
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = Encoding.ASCII.GetBytes(data);
            // Send takes this value in milliseconds, so a reply slower than 120 ms counts as a
            // failure.
            int timeout = 120;
            System.Net.NetworkInformation.PingReply reply = pingSender.Send(Adresse, timeout, buffer, options);
            // On success, the reply details are printed to the console; they are not written to
            // the log.
            if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                System.Console.WriteLine("Address: {0}", reply.Address.ToString());
                System.Console.WriteLine("RoundTrip time: {0}", reply.RoundtripTime);
                System.Console.WriteLine("Time to live: {0}", reply.Options.Ttl);
                System.Console.WriteLine("Don't fragment: {0}", reply.Options.DontFragment);
                System.Console.WriteLine("Buffer size: {0}", reply.Buffer.Length);

                return true;
            }
            return false;
        }


        #region httprequete
        /// <summary>
        /// v2
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string httprequete(string url)
        {
            try
            {
                string html = "";
                try
                {
                    // Performs an HTTP/1.0 GET without keep-alive and without the Expect:
                    // 100-continue handshake. The connection and read timeouts, in milliseconds,
                    // come from ms_config.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.ServicePoint.Expect100Continue = false;
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.KeepAlive = false;
                    request.Timeout = ms_config.TimeOut;
                    request.ReadWriteTimeout = ms_config.ReadWriteTimeOut;

                    // GetResponse throws for non-success status codes as well as network errors.
                    // Both land in the inner catch, which logs the exception and the URL and
                    // returns "". A failure therefore looks the same as an empty body.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    // The body is always decoded as UTF-8, whatever charset the response declares.
                    Encoding encoding = Encoding.UTF8;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                    {
                        html = reader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    Log.HttpEcrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                    Log.HttpEcrire(url, Log.NIVEAULOG.ERREUR);
                    return "";
                }

                return html;
            }
            catch (Exception ex)
            {
                Log.HttpEcrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }

        }
        #endregion

        #region get_IpFromHost

        public string get_IpFromHost(string host, bool lectureIni = true)
        {
            try
            {
                // Delegates to the configuration object. Errors give "".
                return ms_config.get_IpFromHost(host, lectureIni);
            }
            catch (System.Exception _ex)
            {
                Log.Ecrire(_ex.StackTrace + "\n" + _ex.Message + "\n" + _ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

        public string GetMonIp()
        {
            try
            {
                string ipadd = ("127.0.0.1");

                IPGlobalProperties.GetIPGlobalProperties();
                NetworkInterface[] networkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();


                if ((networkInterfaces == null) || (networkInterfaces.Length < 1))
                {
                    Log.Ecrire("  No network interfaces found.");
                    return ipadd;
                }

                IniFile _iniFile = new IniFile(ClassConst.rep_travail + "config.ini");
                // A non-empty ADRESSEMACWHITE restricts the search to one adapter, and the usual
                // type and status filters are then skipped.
                string macConfiguration = _iniFile.IniReadValue("SERVICE", "ADRESSEMACWHITE");

                foreach (NetworkInterface _unconnection in networkInterfaces)
                {

                    IPInterfaceProperties _connection = _unconnection.GetIPProperties();

                    if (macConfiguration != "")
                    {
                        // PhysicalAddress.ToString gives uppercase hex digits with no separators,
                        // such as 001A2B3C4D5E. The configured value must match that form exactly.
                        if (_unconnection.GetPhysicalAddress().ToString() == macConfiguration)
                        {
                            foreach (UnicastIPAddressInformation unicast in _connection.UnicastAddresses)
                            {
                                if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    ipadd = unicast.Address.ToString();
                                    _iniFile.IniWriteValue("SERVICE", "ADRESSE", ipadd);
                                    _iniFile.IniWriteValue("SERVICE", "ADRESSEMAC", _unconnection.GetPhysicalAddress().ToString());
                                }
                            }
                        }

                    }
                    else
                    {
                        // Without a configured MAC, an adapter qualifies only if it is not
                        // loopback, its description has no "virtual" in any case, it is one of the
                        // listed Ethernet types or Wi-Fi, and it is Up. The | operators give the
                        // same result as || here.
                        if (_unconnection.NetworkInterfaceType != NetworkInterfaceType.Loopback
                          && (_unconnection.Description.IndexOf("virtual", StringComparison.CurrentCultureIgnoreCase) == -1)
                          && ((((((_unconnection.NetworkInterfaceType == NetworkInterfaceType.Ethernet) | (_unconnection.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit)) | (_unconnection.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx)) | (_unconnection.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT)) | (_unconnection.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)))
                          && (_unconnection.OperationalStatus == OperationalStatus.Up))
                        {

                            foreach (UnicastIPAddressInformation unicast in _connection.UnicastAddresses)
                            {
                                if (unicast.Address.AddressFamily == AddressFamily.InterNetwork)
                                {
                                    ipadd = unicast.Address.ToString();
                                    _iniFile.IniWriteValue("SERVICE", "ADRESSE", ipadd);
                                    _iniFile.IniWriteValue("SERVICE", "ADRESSEMAC", _unconnection.GetPhysicalAddress().ToString());
                                }
                            }
                        }
                    }
                }

                return ipadd;
            }
            catch (System.Exception _ex)
            {
                Log.Ecrire(_ex.StackTrace + "\n" + _ex.Message + "\n" + _ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }

        }


        /// <summary>
        /// Static pass-through to Tools. Unlike the other helpers, it catches nothing here.
        /// </summary>
        public static bool CheckInternetConnection()
        {
            return Tools.CheckForInternetConnection();
        }
        #endregion

        #region get GUID
        /// <summary>
        /// Format APPLICATION ETIQUETTE : 
        /// GUID + index("^")= index(0) + index("^")=index(1)
        /// GUID et index("^")= index à 0 forcément + index("^")=index(1)= APPLICATION [ si on souhaite ne pas rentrer de numéro, il faut mettre un vide
        /// </summary>
        /// <param name="NomLogiciel"></param>
        /// <returns></returns>
        public string get_Logiciel(string NomLogiciel)
        {
            try
            {
                // Returns the second and third '^' fields joined by '^', so "g^Soft^12" gives
                // "Soft^12" and "a^b^c^d" gives "b^c". With fewer than three fields, the index
                // error is caught and the input comes back unchanged. A null input comes back as
                // null.
                return NomLogiciel.Split('^')[1] + "^" + NomLogiciel.Split('^')[2];

            }
            catch
            {
                return NomLogiciel;
            }
        }

        /// <summary>
        /// Format APPLICATION ETIQUETTE : 
        /// GUID + index("^")= index(0) + index("^")=index(1)
        /// GUID et index("^")= index à 0 forcément + index("^")=index(1)= APPLICATION [ si on souhaite ne pas rentrer de numéro, il faut mettre un vide
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public string get_Licence(string _application)
        {
            string _return = "";
            try
            {
                // Returns the third field only when there are at least three fields. Otherwise, or
                // for a null input, the result is "".
                if (_application.Split('^').Length > 2)
                {
                    _return = _application.Split('^')[2];
                }
            }
            catch (Exception ex)
            {
                if (ClassConst.ModeWebService)
                    Log.wsEcrire(_application + ":get_Licence:" + ex.ToString() + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERREUR);

            }
            return _return;
        }

        public string get_Guid(string _application)
        {
            string _return = "";
            try
            {
                // Returns the text before the first '^', or the whole string if there is none. A
                // null input is logged and gives "".
                _return = _application.Split('^')[0];
            }
            catch (Exception ex)
            {
                Log.wsEcrire(_application + ":get_Guid:" + ex.ToString() + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERREUR);
            }
            return _return;
        }

        /// <summary>
        /// Format APPLICATION ETIQUETTE : 
        /// GUID + index("^")= index(0) + index("^")=index(1)
        /// GUID et index("^")= index à 0 forcément + index("^")=index(1)= APPLICATION [ si on souhaite ne pas rentrer de numéro, il faut mettre un vide
        /// </summary>
        /// <param name="NomLogiciel"></param>
        /// <returns></returns>
        public string get_NomLogiciel(string NomLogiciel)
        {
            string _return = "";
            try
            {
                // Returns the second field only for labels with at least three fields, so "a^b"
                // gives "", not "b".
                if (NomLogiciel.Split('^').Length > 2)
                {
                    _return = NomLogiciel.Split('^')[1];
                }
                else
                {
                    _return = "";
                }
            }
            catch (System.Exception ex)
            {
                if (ClassConst.ModeWebService)
                    Log.wsEcrire(NomLogiciel + ":get_NomLogiciel:" + ex.ToString(), Log.NIVEAULOG.ERREUR);
            }
            return _return;
        }
        #endregion

        public bool MessageEstPresent(string idmessage)
        {
            try
            {
                // True when at least one MESSAGES row has this id. A null result or an error gives
                // false.
                List<object[]> liste_Message = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES WHERE  IDMESSAGE = '" + (idmessage ?? "").Replace("'", "''") + "';");

                if (liste_Message == null)
                {
                    return false;
                }

                if (liste_Message.Count > 0)
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }

        }

        public int getNbMessages()
        {
            try
            {

                // Counts only the MESSAGES table. Errors give 0.
                int _return = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGES ;");

                return _return;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return 0;
            }
        }
        public int getNbMessagesMontparnasse(string _guidmontparnasse)
        {
            try
            {
                // Counts the per-station table named MESSAGES_<guid>. The name is double-quoted
                // with embedded quotes doubled, so "abc" gives "MESSAGES_abc". A missing table or
                // any other error gives 0.
                int _return = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM \"MESSAGES_" + (_guidmontparnasse ?? "").Replace("\"", "\"\"") + "\" ;");
                return _return;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return 0;
            }
        }

        public int getNbMessagesLocalTotal()
        {
            try
            {
                int _return = 0;

                // The total adds MESSAGES, the two queues counted by the configuration, each
                // station's table on a local master, and the web-service count. An exception in
                // any of these steps returns 0 for the whole total, not a partial sum. Per-station
                // errors already come back as 0 inside getNbMessagesMontparnasse and do not abort
                // it.
                _return = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM MESSAGES ;");
                _return += SynCom.ms_config.GetNbMessageInTBSYNMESSAGES();
                _return += SynCom.ms_config.GetNbMessageInTB_SYNCHROHF();

                if (SynCom.ms_config.LocalMaster)
                {
                    foreach (SynGare _gare in this.GetMontparnasses())
                    {
                        _return += this.getNbMessagesMontparnasse(_gare.guid);
                    }
                }
                _return += this.getNbMessagesWS();

                return _return;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return 0;
            }
        }

        public string MessageLire(string idmessage)
        {
            try
            {
                // Returns column 4 of the first matching row, the same position the reception
                // methods read as the payload. There is no null check here, so a null result
                // raises an exception that the catch turns into "".
                List<object[]> liste_Message = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * from MESSAGES WHERE IDMESSAGE  = '" + (idmessage ?? "").Replace("'", "''") + "'");

                if (liste_Message.Count > 0)
                {

                    return liste_Message[0][4].ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
        }

        public string CreateFileMessage(string idmessage, string message)
        {
            try
            {
                // With a working folder "C:\w\" and id "m1", the path is "C:\w\m1.xml".
                string fichier = ClassConst.rep_travail + idmessage + ".xml";
                // The "_" suffix makes GetDirectoryName return the working folder itself, and a
                // separator is then added. This stops a sibling folder such as "C:\w2" from
                // passing the prefix test.
                string dossierTravail = Path.GetDirectoryName(Path.GetFullPath(ClassConst.rep_travail + "_"));
                if (!dossierTravail.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    dossierTravail += Path.DirectorySeparatorChar;
                }
                // An id that resolves outside the working folder, such as "..\x", is logged and
                // gets null.
                if (!Path.GetFullPath(fichier).StartsWith(dossierTravail, StringComparison.OrdinalIgnoreCase))
                {
                    Log.Ecrire("Identifiant de message invalide : " + idmessage, Log.NIVEAULOG.ERREUR);
                    return null;
                }
                // An existing file is left untouched, and its path is returned just as for a new
                // file.
                if (!File.Exists(fichier))
                {
                    using (StreamWriter outfile = new StreamWriter(fichier))
                    {
                        outfile.Write(message);
                        outfile.Flush();
                        outfile.Close();
                    }
                }
                return fichier;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return null;
            }
        }

        public void TestAccesDB()
        {
            try
            {
                // Runs a read of APPLICATIONS and discards the result. The only effect is a log
                // entry on failure; nothing is returned.
                ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS;");
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
            }
        }


        public bool TestBase()
        {
            // Returns true without touching the database.
            return true;
        }

        /// <summary>
        /// Returns true only if a read permission demand on the working folder succeeds and the
        /// first line of the database file can be read. Either failure gives false.
        /// </summary>
        public static bool ReadFileSecureDB()
        {
            try
            {
                System.Security.CodeAccessPermission dirPerm = null;

                //Then set a about access permission to a directory:
                dirPerm = new FileIOPermission(FileIOPermissionAccess.Read, ClassConst.rep_travail);

                try
                {
                    dirPerm.Demand();
                    Console.WriteLine("Access granted.");
                }
                catch (System.Security.SecurityException)
                {
                    Console.WriteLine("Access denied.");
                    return false;
                }

                StreamReader strReader = null;
                try
                {
                    // The reader is closed in finally, so the file is released even when ReadLine
                    // throws.
                    strReader = new StreamReader(File.OpenRead(ElsaNor.ClassSQL.GetBddFile()));

                    // Reading a line
                    strReader.ReadLine();
                }
                catch (System.Exception)
                {
                    return false;
                }
                finally
                {
                    if (strReader != null)
                    {
                        strReader.Close();
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        public bool writeBin(string idmessage, string path)
        {
            try
            {
                Log.bench("writeBin");
                // Logs a bench mark and delegates to ClassSQL.writeBin. Errors give false.
                return ElsaNor.ClassSQL.writeBin(idmessage, path);
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        public bool writeBin(string idmessage)
        {
            try
            {
                Log.bench("writeBin");
                return ElsaNor.ClassSQL.writeBin(idmessage);
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        public void delBin(string file)
        {
            try
            {
                // Delegates to ClassSQL.delBin. Errors are logged and not rethrown.
                ElsaNor.ClassSQL.delBin(file);
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
            }
        }

        private byte[] ObjectToByteArray(Object obj)
        {
            try
            {
                // A null object gives null. Any object whose type BinaryFormatter cannot serialise
                // throws, and the catch also turns that into null.
                if (obj == null)
                    return null;
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return null;
            }
        }

        public bool ChargeTousMessages()
        {
            try
            {
                string guid = "";
                // Reads every MESSAGES row. The result depends only on whether a list came back,
                // so an empty table gives true, and null or an error gives false.
                List<object[]> liste_Message = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES;");
                if (liste_Message == null)
                {
                    return false;
                }

                if (liste_Message.Count > 0)
                {
                    object[] data = liste_Message[0];
                    guid = data[4].ToString();
                }

                return true;
            }


            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        public void multitache()
        {
            // Blocks the calling thread for two seconds.
            System.Threading.Thread.Sleep(2000);
        }

        /// <summary>
        /// groupement des messages en envoi normal ou web
        /// </summary>
        /// <returns></returns>
        public bool ParLots()
        {
            // Returns true in all cases.
            return true;
        }

        private string FormatMessage(List<SynMessage> tab_Messages)
        {
            try
            {
                // A null list throws at Count and the catch returns null, while an empty list
                // returns "". Callers must handle both.
                int nbMessages = tab_Messages.Count;
                if (nbMessages == 0)
                {
                    return "";
                }

                string messageEnvoi = "";
                for (int numeroLigne = 0; numeroLigne < nbMessages; numeroLigne++)
                {
                    messageEnvoi += tab_Messages[numeroLigne].Message;
                }

                // Uses the same merge as the reception methods: every exact XML header and closing
                // SyncCom tag is removed, and one envelope is put around the joined payloads.
                if (messageEnvoi != "")
                {
                    string XmL = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                    string XmL2 = "</SyncCom>";

                    messageEnvoi = messageEnvoi.Replace(XmL, "");
                    messageEnvoi = messageEnvoi.Replace(XmL2, "");
                    messageEnvoi = XmL + messageEnvoi + XmL2;
                    return messageEnvoi;
                }
                return messageEnvoi;
            }
            catch (System.Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                return null;
            }
        }
    }
}
