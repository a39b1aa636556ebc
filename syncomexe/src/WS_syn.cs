/*
 * Moves SynCom messages between the local database tables and a remote data web service, in both
 * directions. For outbound traffic, SendLoop calls SendLot, which batches each local application's
 * rows from WS_MESSAGES, encrypts, compresses and posts them, deletes the rows whose GUIDs the
 * server returns, then reports those GUIDs as processed. Send does the same one row at a time, and
 * SendMessagePrio does it for WS_MESSAGES_PRIORITAIRES. For inbound traffic, Get and
 * GetMessagePrio download each application's compressed, encrypted batch and hand it to
 * traiteMessage, which posts the messages locally and reports the accepted GUIDs back. All methods
 * share four SynCom instances, one SynConfig and the ms_b_Connect flag, which they flip so that
 * each connect or disconnect transition is logged once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Web;

using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;

using syncom;
using ElsaNor;
using SynSecure;
using BravaTor;

namespace syncomexe
{
    /**
     * @brief Classe static pour gérer l'envoi et la récupération des messages SynCom via un Web Service.
     */
    public static class WS_syn
    {
        /// <summary>
        /// Re-entry guard for VerifieEnvoiJourneeWS. It is set at entry and cleared in that
        /// method's finally block, so a call made while a check is running returns at once.
        /// </summary>
        static bool VerifieJournee = false;
        /// <summary>
        /// Instance used by Get and by non-priority traiteMessage. Its fromWS flag is true only
        /// while Get is running a pass.
        /// </summary>
        static SynCom m_syncomReception = new SynCom();
        /// <summary>
        /// Instance used by Send and SendLot to parse outgoing XML and to list the local
        /// applications.
        /// </summary>
        static SynCom m_syncomEmission = new SynCom();
        /// <summary>
        /// Instance used by GetMessagePrio and by traiteMessage when _prio is true, so priority
        /// receptions run their own message session.
        /// </summary>
        static SynCom m_syncomMessagePrio = new SynCom();
        /// <summary>
        /// Instance used by SendMessagePrio only, to list the emitting applications.
        /// </summary>
        static SynCom m_syncomMessageSendPrio = new SynCom();
        /// <summary>
        /// Supplies UrlDonnees, WsMaster, WsNbMessage, LimitMessagesInTable and BinaryV2, and
        /// records the time of the last successful download.
        /// </summary>
        static SynConfig m_config = new SynConfig();
        /// <summary>
        /// Last known state of the link to the remote server. It starts true, so the first failure
        /// writes one "Déconnexion" line. Later failures write nothing until a success sets it back
        /// to true and writes a "Connexion" line.
        /// </summary>
        static bool ms_b_Connect = true;

        // Clé et vecteur d'initialisation du cryptage des échanges
        const string CRYPTAGE_KEY = "CRYPTAGE_KEY_PLACEHOLDER";

        /// <summary>
        /// Encrypts with the same constant as both key and initialization vector. The web-service
        /// password and most arguments pass through here before every call.
        /// </summary>
        static string crypte(string chaine)
        {
            string ret;
            ret = Crypte.CrypteChaine(chaine, CRYPTAGE_KEY, CRYPTAGE_KEY);
            return ret;
        }
        /// <summary>
        /// Reverses crypte with the same constant and is applied to the encrypted replies from the
        /// service. Replies from the zip batch posts are only decompressed, not passed through
        /// here.
        /// </summary>
        static string decrypte(string chaine)
        {
            string ret;
            ret = Crypte.DeCrypteChaine(chaine, CRYPTAGE_KEY, CRYPTAGE_KEY, false);
            return ret;
        }

        // Double les apostrophes d'une valeur insérée dans une requête SQL
        static string echappeSql(string valeur)
        {
            // A null value becomes an empty string, so the query gets '' instead of failing on the
            // concatenation. For example, l'app becomes l''app, which SQL reads back as l'app.
            return valeur == null ? "" : valeur.Replace("'", "''");
        }

        // Vérifie qu'un identifiant peut servir de nom de fichier dans le répertoire des binaires
        private static bool estNomFichierValide(string nom)
        {
            // GetInvalidFileNameChars includes the path separators, so an identifier such as a\b
            // is refused. This matters because traiteMessage appends the identifier directly to
            // the binaries directory path.
            return !String.IsNullOrEmpty(nom)
                && nom != "."
                && nom != ".."
                && nom.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// essai counts the attempts already made. Each exception calls the method again with essai
        /// + 1 until essai reaches 2, so there are at most three attempts before "" is returned.
        /// </summary>
        public static string GetAPP(int essai = 0)
        {
            try
            {
                LogSAT.Debug("Récupération des applications sur le serveur de synchronisation distante.", typeof(WS_syn));

                WebServiceAccess ws = new WebServiceAccess();
                // The address override follows TestDorsatix and applies only when UrlDonnees is
                // non-empty. Otherwise the access object keeps the address it already had. Every
                // call site in this class uses the same sequence.
                SynCom.TestDorsatix(ws);

                if (m_config.UrlDonnees != "")
                {
                    ws.SeturlWsDonnees(m_config.UrlDonnees);
                }

                // The password goes out encrypted, and the application list comes back encrypted
                // and is decrypted before it is returned.
                return decrypte(ws.WS_Donnees.GetApplications(crypte(Secure.GetMotDePasseWS())));
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la récupération des applications sur le serveur de synchronisation distante.", ex, typeof(WS_syn));
                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);

                // On retente, deux fois au plus
                return essai < 2 ? GetAPP(essai + 1) : "";
            }
        }

        /// <summary>
        /// Returns "" when the server answers with an empty string and null when any exception
        /// occurs, so callers can tell "no shares" from "call failed".
        /// </summary>
        public static string GetPartages(string Application)
        {
            try
            {
                LogSAT.Debug("Récupération des partages sur le serveur de synchronisation distante.", typeof(WS_syn));
                WebServiceAccess ws = new WebServiceAccess();
                SynCom.TestDorsatix(ws);

                if (m_config.UrlDonnees != "")
                {
                    ws.SeturlWsDonnees(m_config.UrlDonnees);
                }


                string ret = "";
                // Both the password and the application name are encrypted. An empty reply is not
                // passed to decrypte.
                string retcrypt = ws.WS_Donnees.GetPartages(crypte(Secure.GetMotDePasseWS()), crypte(Application));
                if (retcrypt != "")
                {
                    ret = decrypte(retcrypt);
                }

                return ret;


            }
            catch (Exception ex)
            {

                // Only the first failure after a connected state writes the disconnection line.
                // Repeated failures just log the error.
                if (ms_b_Connect)
                {
                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                    ms_b_Connect = false;
                }
                LogSAT.Fatal("Erreur lors de récupération des partages sur le serveur de synchronisation distante.", ex, typeof(WS_syn));
                Log.EcrireSynchroDistante("Erreur dans GetPartages :" + ex.Message, Log.NIVEAULOG.ERROR);
                return null;
            }
        }

        /// <summary>
        /// Returns false in two cases: when SendLot returns false and when SendLot throws. In the
        /// second case the message, stack trace and source are each written to the remote-sync log.
        /// </summary>
        public static bool SendLoop()
        {
            try
            {
                if (!SendLot())
                {
                    LogSAT.Error("Erreur lors de l'envoi par lots de message sur le serveur de synchro distante.", typeof(WS_syn));
                    Log.EcrireSynchroDistante("Erreur lors de l'envoi de message par lots", Log.NIVEAULOG.WARNING);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroDistante("Erreur SendLoop " + ex.Message, Log.NIVEAULOG.ERROR);
                Log.EcrireSynchroDistante("Trace : " + ex.StackTrace, Log.NIVEAULOG.ERROR);
                Log.EcrireSynchroDistante("Source : " + ex.Source, Log.NIVEAULOG.ERROR);
                return false;
            }
            return true;
        }

        // Récupere plusieur applications
        public static bool Get()
        {
            bool bEncoreMessageRecu = false;

            try
            {
                LogSAT.Debug("On va récupérer les messages sur le serveur de la synchronisation distante.", typeof(WS_syn));

                // The '$'-separated application list is split with empty entries removed, so res
                // holds only real application names.
                string[] res = m_syncomReception.GetApplications(m_config.WsMaster).Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                // While set, the reception instance knows its messages come from the web service.
                // The finally block clears it on every exit, including the early returns.
                m_syncomReception.fromWS = true;

                // Si on a trop de messages dans la table MESSAGES
                if (m_syncomReception.getNbMessages() >= res.Length * m_config.LimitMessagesInTable)
                {
                    LogSAT.Info("Il y a trop de messages dans la table MESSAGES, on ne va pas récupérer les messages", typeof(WS_syn));
                    return false;
                }

                foreach (string app in res)
                {
                    try
                    {
                        // A new access object is created for each application, so a failure on one
                        // does not leave state behind for the next.
                        WebServiceAccess ws = new WebServiceAccess();

                        SynCom.TestDorsatix(ws);

                        if (m_config.UrlDonnees != "")
                        {
                            ws.SeturlWsDonnees(m_config.UrlDonnees);
                        }

                        if (app != "")
                        {
                            m_syncomReception.EnvoyerEvenementWindows("Demande de messages sur le serveur pour " + app);
                            Log.EcrireSynchroDistante("Demande de messages pour " + app, Log.NIVEAULOG.INFO);
                            string message = "";
                            try
                            {
                                string cryptapplication = crypte(app);
                                // The last argument false asks for the normal queue
                                // (GetMessagePrio passes true). The reply is decompressed first
                                // and then decrypted, the reverse of how the batches are built on
                                // the sending side.
                                message = Compression.Decompress(ws.WS_Donnees.MessageReceptionZip(crypte(Secure.GetMotDePasseWS()), cryptapplication, EnumCompressionType.TARBZIP2, false), BravaTor.EnumCompressionType.TAR_BZIP2);
                                message = decrypte(message);

                                // Tout va bien on à pas d'erreur
                                m_config.SaveLastDateGetWS();

                                if (!ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Connexion au serveur distant");
                                    ms_b_Connect = true;
                                }

                            }
                            catch (System.Exception ex2)
                            {
                                if (ms_b_Connect)
                                {
                                    ms_b_Connect = false;
                                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                }

                                LogSAT.Fatal("Exception lors de demande de message pour " + app + "sur le serveur de synchronisation distante.", typeof(WS_syn));
                                Log.EcrireSynchroDistante(ex2.Message, Log.NIVEAULOG.ERROR);
                                // A download failure for one application ends the whole pass with
                                // false. The remaining applications are not queried until the next
                                // call.
                                return false;
                            }

                            Log.EcrireSynchroDistante("Fin de la demande de messages pour " + app, Log.NIVEAULOG.INFO);

                            // An empty reply means nothing is pending for this application, so
                            // traiteMessage is skipped and bEncoreMessageRecu keeps its current
                            // value.
                            if (message != "")
                            {

                                Log.EcrireSynchroDistante("Fin de reception de message pour " + app + " (début de traitement)", Log.NIVEAULOG.INFO);

                                // Each application with a non-empty reply overwrites the flag.
                                // Only the last one processed decides whether Get runs another
                                // pass.
                                bEncoreMessageRecu = traiteMessage(message, app, ws.WS_Donnees, false);

                                Log.EcrireSynchroDistante("Fin de traitement de message et de la procedure de demande pour " + app, Log.NIVEAULOG.INFO);

                            }
                        }
                    }
                    catch (NullReferenceException)
                    {
                        return false;
                    }
                    catch (Exception ex)
                    {
                        LogSAT.Fatal("Exception lors de demande de message sur le serveur de synchronisation distante.", typeof(WS_syn));
                        Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                        return false;

                    }



                }

            }
            catch (Exception ex)
            {
                Log.EcrireSynchroDistante("Get WebService:" + ex.Message, Log.NIVEAULOG.ERROR);
                return false;
            }
            finally
            {
                m_syncomReception.fromWS = false;
            }

            // Get keeps calling itself until a pass finds no pending messages or the last
            // processing fails. Each new pass re-checks the table-size threshold first, so a full
            // MESSAGES table also stops the repetition.
            if (bEncoreMessageRecu)
                return Get();

            return true;
        }

        /// <summary>
        /// Takes one decrypted batch for nomApplication and rebuilds a standalone XML document for
        /// each message. It downloads and verifies any BINAIRE_Add file, posts each message inside
        /// a session, then reports the accepted GUIDs to the server for this application and the
        /// non-unique-receiver GUIDs for every other local application. It returns false at the
        /// first failure.
        /// </summary>
        private static bool traiteMessage(string message, string nomApplication, ServiceDonnees InstanceWebService, bool _prio = false)
        {
            // The server sends the whole batch under one XML declaration and one SyncCom root.
            // These tags are stripped below and added back around each message.
            string debTag = @"<?xml version=""1.0"" encoding=""utf-8""?><SyncCom>";
            string finTag = @"</SyncCom>";
            string endmsg = "</message>";
            StringBuilder sb = new StringBuilder();

            FileStream fs = null;
            byte[] binaire = null;

            string guid = "";
            string guidStringBuilder = "";
            string guidsAutresApplications = "";
            List<string> ListExpediteurs = new List<string>();

            // This split keeps empty entries. The reporting loop at the end skips them together
            // with nomApplication itself.
            string[] listAppli = m_syncomReception.GetApplications(m_config.WsMaster).Split(new char[] { '$' });
            WebServiceAccess ws2 = new WebServiceAccess();

            string sLicence;
            sLicence="";

            // Selects the priority or normal reception instance, so session start, session end and
            // posting all go to the same object.
            SynCom CompleteWithAppSyncCom;
            if (_prio)
                CompleteWithAppSyncCom = m_syncomMessagePrio;
            else
                CompleteWithAppSyncCom =  m_syncomReception;





            try
            {

                // When the licence file exists, its LICENCE/CLE1 value is read. A non-empty value
                // together with BinaryV2 selects the V2 binary and MD5 calls further down.
                if (File.Exists(ClassConst.Path_LicenceFile))
                {
                    IniFile ini = new IniFile(ClassConst.Path_LicenceFile);

                    sLicence += ini.IniReadValue("LICENCE", "CLE1");
                }


                CompleteWithAppSyncCom.EnvoyerEvenementWindows("Traite WS le message de : " + nomApplication);
                Log.EcrireSynchroDistante("Traite le message : " + message, Log.NIVEAULOG.INFO);
                LogSAT.Debug("On traite le message :" + message, typeof(WS_syn));

                // Compression "avant" l'envoi du message au format XML
                // De plus, les envois se font dorénavant par lots de messages
                // On doit donc traiter une liste de messages
                message = message.Replace(debTag, "");
                message = message.Replace(finTag, "");

                // Stays false while messages are posted one by one and is set back to true only
                // after the session has ended.
                CompleteWithAppSyncCom.InsertTraite = false;

                // Opens the session that MessageSessionFin or MessagePrioSessionFin closes after
                // the loop. The early returns inside the loop exit without reaching that close.
                if (_prio)
                    CompleteWithAppSyncCom.MessagePrioSessionDebute();
                else
                    CompleteWithAppSyncCom.MessageSessionDebute();

                foreach (string msg in Regex.Split(message, endmsg))
                {
                    sb = new StringBuilder();
                    if (msg == "")
                        continue;

                    sb.Append(debTag);
                    sb.Append(msg);
                    sb.Append(endmsg);
                    sb.Append(finTag);
                    // The instance is reset before each load, so the xml_ getters see only the
                    // current message.
                    CompleteWithAppSyncCom.xml_RAZMessage();
                    CompleteWithAppSyncCom.xml_LoadMessage(sb.ToString());

                    // xml_getMessages returns '^'-separated identifiers. The first one is used as
                    // the GUID for every lookup on this message.
                    guid = CompleteWithAppSyncCom.xml_getMessages().Split('^')[0];

                    // Comparing both sides in upper case makes the command match regardless of its
                    // letter case.
                    if (CompleteWithAppSyncCom.xml_getCommand(guid).ToUpper() == "BINAIRE_Add".ToUpper())
                    {
                        // Tout de suite on récupére le fichier car PARFOIS le md5 est récupéré avant le fichier !!!
                        try
                        {
                            fs = null;
                            binaire = null;

                            // The GUID becomes a file name in the binaries directory, so a value
                            // with separators or other invalid characters aborts the whole batch
                            // before anything is written.
                            if (!estNomFichierValide(guid))
                            {
                                LogSAT.Error("Identifiant de binaire invalide reçu du serveur de synchronisation distant : " + guid, typeof(WS_syn));
                                Log.EcrireSynchroDistante("Identifiant de binaire invalide pour le message " + guid + ".", Log.NIVEAULOG.WARNING);
                                return false;
                            }

                            // Source precedence: the UseAzure flag first, then the V2 call when a
                            // licence key exists and BinaryV2 is on, otherwise the original call.
                            // The MD5 below is fetched from the same source.
                            if (SynCom.Config.UseAzure)
                            {
                                binaire = InstanceWebService.GetFichierBinAzure(crypte(Secure.GetMotDePasseWS()), guid, nomApplication);
                            }
                            else if (sLicence != "" && m_config.BinaryV2)
                            {
                                binaire = InstanceWebService.GetFichierBinV2(crypte(Secure.GetMotDePasseWS()), guid, sLicence);
                            }
                            else
                            {
                                binaire = InstanceWebService.GetFichierBin(crypte(Secure.GetMotDePasseWS()), guid);
                            }


                            // A missing binary aborts the batch before the message is posted, so
                            // its GUID is never reported as processed.
                            if (binaire == null)
                            {
                                LogSAT.Error("Probléme lors du téléchargement sur le serveur de synchronisation distant du binaire: " + guid, typeof(WS_syn));
                                Log.EcrireSynchroDistante("Binaire à null pour le message " + guid + ".", Log.NIVEAULOG.WARNING);
                                return false;
                            }

                            // FileMode.Create replaces any existing file with the same GUID name.
                            fs = new FileStream(ClassConst.rep_binaire(false) + guid, FileMode.Create);
                            fs.Write(binaire, 0, binaire.Length);
                            // Records the GUID as a binary being received. The finally block
                            // clears the whole list on every exit from this method.
                            SynCom.ListBinaireEncours.Add(guid);
                            fs.Close();
                            fs = null;

                            string md5 = "";

                            if (SynCom.Config.UseAzure)
                            {
                                md5 = InstanceWebService.GetMd5OnAzure(crypte(Secure.GetMotDePasseWS()), guid, nomApplication);
                            }
                            else if (sLicence != "" && m_config.BinaryV2)
                            {
                                md5 = InstanceWebService.GetMd5V2(crypte(Secure.GetMotDePasseWS()), guid, sLicence);
                            }
                            else
                            {
                                md5 = InstanceWebService.GetMd5(crypte(Secure.GetMotDePasseWS()), guid);
                            }


                            // The hash is computed on the file just written to disk, not on the
                            // byte array in memory.
                            string m = Tools.MD5(ClassConst.rep_binaire(false) + guid);

                            // String.Compare is case-sensitive here, so both hashes must use the
                            // same hexadecimal letter case to count as equal.
                            if (String.Compare(md5, m) != 0)
                            {
                                LogSAT.Error("MD différent avec le serveur de synchronisation distant pour le binaire: " + guid, typeof(WS_syn));
                                Log.EcrireSynchroDistante("Erreur de md5 pour le message " + guid + ".", Log.NIVEAULOG.WARNING);
                                return false;
                            }

                            LogSAT.Debug("On enregistre le fichier  : " + guid ?? "", typeof(WS_syn));
                            Log.EcrireSynchroDistante("On écrit le fichier : " + guid ?? "", Log.NIVEAULOG.INFO);
                        }
                        catch (System.Exception ex)
                        {
                            LogSAT.Fatal("Impossible de télécharger : " + guid ?? "", ex, typeof(WS_syn));
                            Log.EcrireSynchroDistante("Impossible de télécharger \n" + ex.Message  + Environment.NewLine + "StackTrace :" + ex.StackTrace + Environment.NewLine + sb.ToString(), Log.NIVEAULOG.ERROR);

                            // Cleanup after a failed download closes any open stream and deletes
                            // the partial file. A failure during cleanup is logged, and the method
                            // still returns false.
                            try
                            {
                                if (fs != null)
                                    fs.Close();
                                if (File.Exists(ClassConst.rep_binaire(false) + guid))
                                    File.Delete(ClassConst.rep_binaire(false) + guid);
                            }

                            catch (Exception ex2)
                            {
                                LogSAT.Fatal("Impossible de supprimer le fichier :" + ClassConst.rep_binaire(false) + guid, ex2, typeof(WS_syn));
                                Log.EcrireSynchroDistante("Impossible de supprimer le fichier :" + ClassConst.rep_binaire(false) + guid + " \n" + ex2.Message + Environment.NewLine + "StackTrace :" + ex2.StackTrace + Environment.NewLine + sb.ToString(), Log.NIVEAULOG.ERROR);
                            }
                            return false;
                        }
                    }



                    // Signature verification is turned off only around the local posting of a
                    // message received from the server, then turned back on.
                    ClassConst.VerifieSignature = false;
                    string retour = CompleteWithAppSyncCom.MessagePoste(nomApplication, sb.ToString(),_prio);
                    ClassConst.VerifieSignature = true;


                    // Each distinct sender is kept once, so the last-access dates updated at the
                    // end are touched once per sender.
                    if (!ListExpediteurs.Contains(CompleteWithAppSyncCom.xml_getSender(guid)))
                        ListExpediteurs.Add(CompleteWithAppSyncCom.xml_getSender(guid));



                    // Any answer other than "OK" abandons the rest of the batch, and none of its
                    // GUIDs are reported to the server.
                    if (retour != "OK")
                    {
                        return false;

                    }
                    else
                    {
                        // WebServices OK

                        Log.EcrireSynchroDistante("Message reçu " + guid + " " + CompleteWithAppSyncCom.xml_getCommand(guid) + "\n" + sb.ToString(), Log.NIVEAULOG.INFO);

                        // Accepted GUIDs are joined with '^'. For example, g1 then g2 gives
                        // "g1^g2", the format MessageTraite receives.
                        if (guidStringBuilder == "")
                            guidStringBuilder = guid;
                        else
                            guidStringBuilder = guidStringBuilder + "^" + guid;

                        // Les messages sans destinataire unique sont aussi signalés
                        // comme traités pour les autres applications locales
                        if (guid != "" && !SynMessage.IsUniqueReceiver(CompleteWithAppSyncCom.xml_getReceiver(guid)))
                        {
                            if (guidsAutresApplications == "")
                                guidsAutresApplications = guid;
                            else
                                guidsAutresApplications = guidsAutresApplications + "^" + guid;
                        }
                    }
                }

                // If the session fails to close, both lists are emptied, so the server is sent an
                // encrypted empty list instead of GUIDs that were not committed.
                if (_prio)
                {
                    if (!CompleteWithAppSyncCom.MessagePrioSessionFin(""))
                    {
                        guidStringBuilder = "";
                        guidsAutresApplications = "";
                    }
                }
                else if (!CompleteWithAppSyncCom.MessageSessionFin(""))
                {
                    guidStringBuilder = "";
                    guidsAutresApplications = "";
                }
                Log.Ecrire("On a inséré les messages et on efface SynCom.ListBinaireEncours", Log.NIVEAULOG.INFO);


                CompleteWithAppSyncCom.InsertTraite = true;

                // Reporting uses a fresh ServiceDonnees on a separate access object rather than
                // the InstanceWebService passed in.
                ws2.WS_Donnees = new ServiceDonnees();

                SynCom.TestDorsatix(ws2);

                if (m_config.UrlDonnees != "")
                {
                    ws2.SeturlWsDonnees(m_config.UrlDonnees);
                }


                // Runs only after all messages were posted and the session was closed, once per
                // distinct sender.
                foreach (string expe in ListExpediteurs)
                {
                    CompleteWithAppSyncCom.UpdateApplicationDateLastAccess(expe, true);

                }
                Log.EcrireSynchroDistante("Envoi des guid à traiter au serveur : " + guidStringBuilder, Log.NIVEAULOG.INFO);
                // Reports this application's accepted GUIDs with the priority flag of the batch.
                // The final true differs from the false passed by SendLot and SendMessagePrio.
                ws2.WS_Donnees.MessageTraite(crypte(Secure.GetMotDePasseWS()), crypte(nomApplication), crypte(guidStringBuilder), _prio,true);
                Log.EcrireSynchroDistante("Fin Envoi des guid à traiter au serveur : " + guidStringBuilder, Log.NIVEAULOG.INFO);


                Log.EcrireSynchroDistante("Envoi des guid pour les autres applications du réseau locale à traiter au serveur : " + message, Log.NIVEAULOG.INFO);
                // The same guidsAutresApplications list is sent once for each other non-empty
                // local application, so each sees those messages as processed too.
                foreach (string app in listAppli)
                {
                    if (app != "" && app != nomApplication)
                    {
                        if (ws2.WS_Donnees == null)
                            ws2.WS_Donnees = new ServiceDonnees();

                        SynCom.TestDorsatix(ws2);

                        if (m_config.UrlDonnees != "")
                        {
                            ws2.SeturlWsDonnees(m_config.UrlDonnees);
                        }
                        ws2.WS_Donnees.MessageTraite(crypte(Secure.GetMotDePasseWS()), crypte(app), crypte(guidsAutresApplications), _prio,true);
                    }
                }
                Log.EcrireSynchroDistante("Fin Envoi des guid pour les autres applications du réseau locale à traiter au serveur : " + message, Log.NIVEAULOG.INFO);




            }
            catch (Exception ex)
            {
                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                return false;
            }
            finally
            {
                // Runs on success and on every early return or exception, so ListBinaireEncours
                // never carries entries from one batch to the next.
                SynCom.ListBinaireEncours.Clear();
            }
            return true;
        }

        /// <summary>
        /// Compares today's rows in the local MESSAGES table with what the server holds for each
        /// application, and re-posts any message the server reports as missing. The guard field
        /// lets only one check run at a time.
        /// </summary>
        public static void VerifieEnvoiJourneeWS()
        {
            try
            {
                if (VerifieJournee)
                    return;

                VerifieJournee = true;
                Log.Ecrire("Vérification des messages de la journée ...", Log.NIVEAULOG.DETAIL);
                List<SynMessage> listMessages = new List<SynMessage>();

                string lstMessage = "";


                // Under a culture whose short date uses slashes, they become dots. The result is
                // compared by exact equality with DATEMESSAGE.
                string date = DateTime.Today.ToShortDateString();
                date = date.Replace('/', '.');

                // Expected column order: 0 is the GUID, 1 the application, 2 the sender and 4 the
                // XML.
                List<object[]> lstTmpMessages = ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES WHERE DATEMESSAGE ='" + echappeSql(date) + "';");

                WebServiceAccess ws = new WebServiceAccess();

                for (int i = 0; i < lstTmpMessages.Count; i++)
                {
                    string application = lstTmpMessages[i][1].ToString();
                    string sender = lstTmpMessages[i][2].ToString();
                    string guid = lstTmpMessages[i][0].ToString();
                    string xml = lstTmpMessages[i][4].ToString();

                    SynMessage newSynMessage = new SynMessage(guid, sender, application, xml, null);
                    listMessages.Add(newSynMessage);

                    // Builds a '^'-terminated list, for example "g1^g2^". Unlike most calls, it is
                    // sent to MessagesEnBase without passing through crypte.
                    lstMessage += newSynMessage.IdMessage + "^";
                }

                try
                {

                    //Get All Applications
                    SynCom.TestDorsatix(ws);
                    if (m_config.UrlDonnees != "")
                    {
                        // The address is set here directly on WS_Donnees.Url instead of through
                        // SeturlWsDonnees.
                        ws.WS_Donnees.Url = m_config.UrlDonnees;
                    }

                    string[] listAppli = m_syncomReception.GetApplications(m_config.WsMaster).Split(new char[] { '$' });
                    for (int j = 0; j < listAppli.Length; j++)
                    {
                        // For each local application the server answers with the '^'-separated
                        // GUIDs it does not hold. An empty answer means nothing is missing.
                        string missingMessage = ws.WS_Donnees.MessagesEnBase(crypte(Secure.GetMotDePasseWS()), lstMessage, listAppli[j]);
                        if (missingMessage != "")
                        {
                            Log.Ecrire("Messages non présent sur Web Service : " + missingMessage, Log.NIVEAULOG.WARNING);
                            foreach (string guid in missingMessage.Split('^'))
                            {
                                if (guid != "")
                                {
                                    // Looks up the local message whose IdMessage matches the
                                    // missing GUID, so it can be re-posted with its original
                                    // emitter.
                                    SynMessage msg = listMessages.Find(
                                        delegate(SynMessage m)
                                        {
                                            return m.IdMessage == guid;
                                        }
                                    );

                                    Log.Ecrire("Préparation envoi " + msg.IdMessage, Log.NIVEAULOG.DETAIL);
                                    // The re-post is encrypted like a normal send. A non-"OK"
                                    // answer is only logged, and the loop goes on with the next
                                    // GUID.
                                    string retour = decrypte(ws.WS_Donnees.MessagesPoste(crypte(Secure.GetMotDePasseWS()), crypte(msg.Message), crypte(msg.Emetteur), false));
                                    Log.Ecrire("Envoyé " + msg.IdMessage, Log.NIVEAULOG.DETAIL);

                                    if (retour != "OK")
                                    {
                                        Log.Ecrire(msg.IdMessage + " message non parti " + retour, Log.NIVEAULOG.WARNING);
                                    }

                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
                }
                finally
                {
                    // The service object is disposed and cleared whether the comparison succeeded
                    // or threw.
                    if (ws.WS_Donnees != null)
                    {
                        ws.WS_Donnees.Dispose();
                        ws.WS_Donnees = null;
                    }
                }
                Log.Ecrire("Vérification des messages de la journée terminée...", Log.NIVEAULOG.INFO);
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
            }
            finally
            {
                // Clearing the guard here lets the next call run even when this one threw.
                VerifieJournee = false;
            }
        }

        // Envoi des messages un par un
        public static bool Send()
        {
            LogSAT.Debug("Envoi des messages sur le serveur de synchronisation distante.", typeof(WS_syn));
            // Every row is read, oldest IDNUMMESSAGE first. Column 0 is the GUID, 1 the
            // destination, 2 the application and 4 the XML.
            List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT * FROM WS_MESSAGES ORDER BY IDNUMMESSAGE ASC ;");
            int nbMessageReturn = list.Count;

            WebServiceAccess ws = new WebServiceAccess();

            string destinataire = "";
            string application = "";
            string guid = "";
            string xml = "";
            string _id = "";

            for (int i = 0; i < nbMessageReturn; i++)
            {
                try
                {
                    SynCom.TestDorsatix(ws);

                    if (m_config.UrlDonnees != "")
                    {
                        ws.SeturlWsDonnees(m_config.UrlDonnees);
                    }

                    destinataire = list[i][1].ToString();
                    application = list[i][2].ToString();
                    guid = list[i][0].ToString();
                    xml = list[i][4].ToString();

                    m_syncomEmission.xml_RAZMessage();
                    m_syncomEmission.xml_LoadMessage(xml);

                    _id = guid;

                    bool retourComplementaire = true;

                    // For BINAIRE_Add, the file named by the message's FICHIER value is uploaded
                    // before the message itself is posted.
                    if (m_syncomEmission.xml_getCommand(_id).ToUpper() == "BINAIRE_Add".ToUpper())
                    {
                        retourComplementaire = ws.WS_Donnees.SendBinaire(crypte(Secure.GetMotDePasseWS()), _id, File.ReadAllBytes(m_syncomEmission.xml_getValue(_id, "FICHIER")), application);
                    }

                    // A failed binary upload is only logged. The message is still posted and can
                    // still be deleted from the table.
                    if (!retourComplementaire)
                    {
                        LogSAT.Error("Probléme rencontré lors de l'envoi du binaire " + _id + " sur le serveur de synchronisation distante.", typeof(WS_syn));
                        Log.Ecrire("Message binaire non parti " + _id + "\n" + xml, Log.NIVEAULOG.WARNING);
                    }

                    Log.Ecrire("Préparation envoi " + guid, Log.NIVEAULOG.INFO);
                    string retour = decrypte(ws.WS_Donnees.MessagesPoste(crypte(Secure.GetMotDePasseWS()), crypte(xml), crypte(application), false));
                    Log.Ecrire("Envoyé " + guid, Log.NIVEAULOG.INFO);

                    if (retour == "OK")
                    {
                        // The XML is reloaded so the first identifier from xml_getMessages can
                        // serve for the server-side check.
                        m_syncomEmission.xml_RAZMessage();
                        m_syncomEmission.xml_LoadMessage(xml);

                        string index = m_syncomEmission.xml_getMessages().Split(new char[] { '^' })[0];

                        // Les envois de type WS ne sont pas vérifiés sur le serveur
                        if (destinataire != "WS")
                        {
                            // A message the server does not confirm stops the whole run with
                            // false, and its row stays in WS_MESSAGES.
                            if (!ws.WS_Donnees.MessageEnBase(crypte(Secure.GetMotDePasseWS()), index, application))
                            {
                                LogSAT.Error("Probléme rencontré lors de l'envoi du message " + index + " sur le serveur de synchronisation distante.", typeof(WS_syn));
                                Log.Ecrire("Message non parti " + index + "\n" + xml, Log.NIVEAULOG.WARNING);
                                return false;
                            }

                            Log.Ecrire("Message parti " + index + " " + m_syncomEmission.xml_getCommand(index), Log.NIVEAULOG.INFO);
                        }

                        // The row is deleted only after an "OK" answer and, for non-WS
                        // destinations, server confirmation.
                        ClassSQL.Execute("DELETE FROM WS_MESSAGES WHERE IDMESSAGE='" + echappeSql(guid) + "'");
                    }
                    else
                    {
                        // A non-"OK" answer stops the run, so the rows after it are not attempted
                        // in this call and stay queued.
                        return false;
                    }
                }
                catch (NullReferenceException ex)
                {
                    Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
                    return false;
                }
                catch (Exception ex)
                {
                    LogSAT.Fatal("Probléme rencontré lors de l'envoi des messages sur le serveur de synchronisation distante.", ex, typeof(WS_syn));
                    Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
                    return false;
                }
            }

            return true;
        }

        // Envoi des messages sous forme de lots
        public static bool SendLot()
        {
            bool encoreEnvoi = false;
            bool envoiFait = false;
            // 75 stays as the batch size only if reading WsNbMessage throws.
            int limit = 75;
            StringBuilder strBuilder = new StringBuilder();
            

            try
            {
                limit = m_config.WsNbMessage;    
            }
            catch
            {
                ;
            }
            

            // The split keeps empty entries, and the loop skips them. The same list is reused
            // later to report processed GUIDs for every local application.
            string[] listAppli = m_syncomEmission.GetApplications(m_config.WsMaster).Split(new char[] { '$' });



            foreach (string emetteur in listAppli)
            {

                if (emetteur == "")
                    continue;

                m_syncomEmission.EnvoyerEvenementWindows("Envoi des messages pour " + emetteur);
                Log.EcrireSynchroDistante("Debut envoi des messages pour " + emetteur, Log.NIVEAULOG.INFO);
                // strBuilder collects the quoted GUIDs for this emitter's DELETE ... IN list, so
                // it is cleared before each emitter.
                strBuilder.Clear();
                // On envoit les messages par application
                LogSAT.Debug("Envoi des message sur le serveur de synchronisation distante pour " + emetteur, typeof(WS_syn));

                // Takes at most limit rows for this emitter, oldest first. A later pass picks up
                // the rest.
                List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT TOP(" + limit + ")  * FROM WS_MESSAGES WHERE EMETTEUR ='" + echappeSql(emetteur) + "' ORDER BY IDNUMMESSAGE ASC ;");
                if (list != null)
                {
                    int nbMessageReturn = list.Count;
                    string destinataire = "";
                    string application = "";
                    string guid = "";
                    string xml = "";
                    string messages = "";


                    // //////////////////////////////////////
                    // S'il reste plus de 25 messages à partir, on relance la fonction SendLot()
                    //
                    // Exemple :
                    // sur 50 dont
                    // 40 sont pour le serveur et 10 pour des applications locales ,
                    // 
                    // au bout des 45 il est impossible d'atteindre les 50max
                    // donc on relance l'envoi de message
                    //
                    int iMessagesPartent = ClassSQL.NbEnreg("SELECT COUNT(*) FROM WS_MESSAGES WHERE EMETTEUR ='" + echappeSql(emetteur) + "'");
                    // Counts every queued row for the emitter, not only this batch. For example,
                    // with 100 rows and limit 75 the first pass sees 100 > 25 and may run again.
                    // The second pass sees the 25 remaining rows, which is not above 25, so it
                    // stops.
                    if (iMessagesPartent > 25)
                        encoreEnvoi = true;
                    // //////////////////////////////////////



                    WebServiceAccess ws = new WebServiceAccess();

                    for (int i = 0; i < nbMessageReturn; i++)
                    {
                        destinataire = list[i][1].ToString();
                        application = list[i][2].ToString();
                        guid = list[i][0].ToString();
                        xml = list[i][4].ToString();

                        /* Le serveur ne connait pas les envois de type WS !! */
                        /* Il faut les envoyer un par un ... dommage */
                        if (destinataire == "WS")
                        {
                            // Envois par WS, on envoit la trame sans passer par le serveur

                            string retour = "";

                            try
                            {
                                SynCom.TestDorsatix(ws);

                                if (m_config.UrlDonnees != "")
                                {
                                    ws.SeturlWsDonnees(m_config.UrlDonnees);
                                }

                                retour = decrypte(ws.WS_Donnees.MessagesPoste(crypte(Secure.GetMotDePasseWS()), crypte(xml), crypte(application), false));
                            }
                            catch (Exception exe)
                            {
                                if (ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                    ms_b_Connect = false;
                                }

                                Log.EcrireSynchroDistante(exe.Message, Log.NIVEAULOG.ERROR);

                                continue;
                            }

                            if (retour == "OK")
                            {
                                ClassSQL.Execute("DELETE FROM WS_MESSAGES WHERE IDMESSAGE='" + echappeSql(guid) + "'");
                                Log.EcrireSynchroDistante("Message parti " + guid, Log.NIVEAULOG.INFO);
                            }
                            else
                            {
                                LogSAT.Error("Message " + guid + " non enregistré sur le serveur de synchronisation distante.", typeof(WS_syn));
                                Log.EcrireSynchroDistante("Message non parti " + guid + " raison :" + retour, Log.NIVEAULOG.WARNING);
                                // Quelle conduite tenir lorsque le message n'est pas parti ?
                                // On ne l'efface pas pour l'instant sur l'idée qu'il est encore utile 
                            }


                        }
                        else
                        {


                            // Other rows are parsed only to detect a BINAIRE_Add command that
                            // needs its file uploaded before the batch.
                            m_syncomEmission.xml_RAZMessage();
                            m_syncomEmission.xml_LoadMessage(xml);

                            string _id = guid;

                            bool retourComplementaire = true;
                            if (m_syncomEmission.xml_getCommand(_id).ToUpper() == "BINAIRE_Add".ToUpper())
                            {

                                try
                                {
                                    SynCom.TestDorsatix(ws);

                                    if (m_config.UrlDonnees != "")
                                    {
                                        ws.SeturlWsDonnees(m_config.UrlDonnees);
                                    }

                                    string cheminDestinationBinaire = m_syncomEmission.xml_getValue(_id, "FICHIER");

                                    // Three passes decode a value HTML-encoded up to three times.
                                    // For example, "&amp;amp;" becomes "&amp;" and then "&", and
                                    // the third pass leaves "&" unchanged.
                                    cheminDestinationBinaire = m_syncomEmission.HTMLdecode(cheminDestinationBinaire);
                                    cheminDestinationBinaire = m_syncomEmission.HTMLdecode(cheminDestinationBinaire);
                                    cheminDestinationBinaire = m_syncomEmission.HTMLdecode(cheminDestinationBinaire);

                                    // When EXPORTINITIAL is set, the file is taken from the
                                    // binaries directory under the message id, and the FICHIER
                                    // path is not used.
                                    if (!String.IsNullOrEmpty(m_syncomEmission.xml_getValue(_id, "EXPORTINITIAL")))
                                    {
                                        cheminDestinationBinaire = Path.Combine(ClassConst.rep_binaire(false), _id);
                                        string md5_tmp_v2 = Tools.MD5(cheminDestinationBinaire);

                                        // 5 * 60 * 1000 = 300000 ms, a five-minute timeout for the
                                        // upload call.
                                        ws.WS_Donnees.Timeout = 5 * 60 * 1000;

                                        // BinaryV2 chooses the V2 upload. In both cases the
                                        // locally computed MD5 is sent along with the file bytes.
                                        if (!m_config.BinaryV2)
                                        {
                                            retourComplementaire = ws.WS_Donnees.SendBinaireWithMd5(
                                                crypte(Secure.GetMotDePasseWS()),
                                                _id,
                                                File.ReadAllBytes(cheminDestinationBinaire),
                                                application,
                                                md5_tmp_v2
                                            );
                                        }
                                        else
                                        {
                                            retourComplementaire = ws.WS_Donnees.SendBinaireWithMd5V2(
                                                crypte(Secure.GetMotDePasseWS()),
                                                _id,
                                                File.ReadAllBytes(cheminDestinationBinaire),
                                                application,
                                                md5_tmp_v2
                                            );
                                        }
                                    }
                                    else if (File.Exists(cheminDestinationBinaire))
                                    {
                                        FileInfo fi = new FileInfo(cheminDestinationBinaire);

                                        // An empty file is only logged and is still uploaded with
                                        // its MD5.
                                        if(fi.Length == 0)
                                        {
                                            LogSAT.Debug("le fichier " + cheminDestinationBinaire + " à une taille de 0.", typeof(WS_syn));
                                            Log.EcrireSynchroDistante("Fichier " + cheminDestinationBinaire + " à zero.", Log.NIVEAULOG.DETAIL);
                                        }

                                        string md5_tmp_v2 = Tools.MD5(cheminDestinationBinaire);

                                        ws.WS_Donnees.Timeout = 5 * 60 * 1000;

                                        if (!m_config.BinaryV2)
                                        {
                                            retourComplementaire = ws.WS_Donnees.SendBinaireWithMd5(
                                                crypte(Secure.GetMotDePasseWS()),
                                                _id,
                                                File.ReadAllBytes(cheminDestinationBinaire),
                                                application,
                                                md5_tmp_v2
                                            );
                                        }
                                        else
                                        {
                                            retourComplementaire = ws.WS_Donnees.SendBinaireWithMd5V2(
                                                crypte(Secure.GetMotDePasseWS()),
                                                _id,
                                                File.ReadAllBytes(cheminDestinationBinaire),
                                                application,
                                                md5_tmp_v2
                                            );
                                        }
                                    }
                                    else
                                    {
                                        // Le fichier n'existe pas !
                                        retourComplementaire = false;

                                        if (strBuilder.Length > 0)
                                        {
                                            strBuilder.AppendLine(",'" + echappeSql(_id) + "'");
                                        }
                                        else
                                        {
                                            strBuilder.AppendLine("'" + echappeSql(_id) + "'");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (ms_b_Connect)
                                    {
                                        Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                        ms_b_Connect = false;
                                    }
                                    LogSAT.Fatal("Erreur lors de l'envoi d'un message binaire pour le serveur de synchronisation distante", ex, typeof(WS_syn));
                                    Log.EcrireSynchroDistante(ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERROR);

                                    continue;
                                }


                            }

                            // A message whose binary did not upload is left out of the batch, so
                            // the server never receives it in this pass.
                            if (!retourComplementaire)
                            {
                                LogSAT.Error("Message binaire " + _id + " non enregistré sur le serveur de synchronisation distante.", typeof(WS_syn));
                                Log.EcrireSynchroDistante("Message binaire non parti " + _id + "\n" + xml, Log.NIVEAULOG.WARNING);
                            }
                            else
                            {
                                // With UseCounter on, each message accepted into the batch is
                                // recorded as a WS_SEND entry for its application.
                                if (SynCom.Config.UseCounter)
                                {
                                    SynMessage message = new SynMessage(guid, application, destinataire, xml, null);
                                    BravaTor.BaseTools.MessageCounter.AddMessage(BravaTor.BaseTools.MessageCounter.TuyauType.WS_SEND, application, message.GetFonctionMessage(), DateTime.Now, guid);

                                }
                                // The batch is the plain concatenation of the XML documents. The
                                // receiving side splits such a string on the closing message tag.
                                messages = messages + xml;
                            }

                        }


                    }

                    if (messages != "")
                    {

                        // The batch is encrypted first and then compressed, the order that
                        // traiteMessage's caller undoes by decompressing and then decrypting.
                        messages = crypte(messages);
                        string retour3 = "";

                        try
                        {
                            SynCom.TestDorsatix(ws);

                            if (m_config.UrlDonnees != "")
                            {
                                ws.SeturlWsDonnees(m_config.UrlDonnees);
                            }

                            Log.EcrireSynchroDistante("Envoi des Messages", Log.NIVEAULOG.INFO);

                            byte[] res;

                            res = Compression.Compress(messages, BravaTor.EnumCompressionType.TAR_BZIP2);

                            // The false flag marks a non-priority batch, and the emitter name is
                            // encrypted. The reply is only decompressed and read as '^'-separated
                            // GUIDs in plain text.
                            retour3 = Compression.Decompress(ws.WS_Donnees.MessagesPosteZip(crypte(Secure.GetMotDePasseWS()), res, EnumCompressionType.TARBZIP2, crypte(emetteur), false), BravaTor.EnumCompressionType.TAR_BZIP2);
                            Log.EcrireSynchroDistante("Reçu GUID " + retour3, Log.NIVEAULOG.INFO);

                            if (!ms_b_Connect)
                            {
                                Log.EcrireLogConnexionServeurDistant("Connexion au serveur distant");
                                ms_b_Connect = true;
                            }

                        }
                        catch (Exception ex)
                        {
                            LogSAT.Fatal("Erreur lors de l'envoi des messages sur le serveur de synchronisation distante.", ex, typeof(WS_syn));

                            if (ms_b_Connect)
                            {
                                Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                ms_b_Connect = false;
                            }
                            Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
                            // When the post fails, nothing is deleted for this emitter and
                            // envoiFait is not set, so all its rows stay queued.
                            continue;
                        }

                        // An empty reply or one containing "Application non enregistrée" skips the
                        // deletion, including the ids of missing files collected earlier.
                        if (!String.IsNullOrEmpty(retour3) && !retour3.Contains("Application non enregistrée"))
                        {
                            Log.EcrireSynchroDistante("GUID à supprimé " + retour3, Log.NIVEAULOG.INFO);
                            // Each GUID is quoted and comma-prefixed after the first. For example,
                            // "g1^g2" produces 'g1' and ,'g2' on separate lines, which SQL reads
                            // as IN ('g1', 'g2').
                            foreach (string item in retour3.Split('^'))
                            {
                                if (strBuilder.Length > 0)
                                {
                                    strBuilder.AppendLine(",'" + echappeSql(item) + "'");
                                }
                                else
                                {
                                    strBuilder.AppendLine("'" + echappeSql(item) + "'");
                                }
                            }

                            try
                            {
                                if (strBuilder.Length > 0)
                                {
                                    ClassSQL.Execute("DELETE FROM WS_MESSAGES WHERE IDMESSAGE IN (" + strBuilder.ToString() + ");");
                                    // Set only after the DELETE ran without throwing. It is one of
                                    // the two conditions for starting another pass.
                                    envoiFait = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                LogSAT.Fatal("Erreur lors de la suppression des messages, dans la table WS_MESSAGE, partis pour le serveur de synchronisation distante.", ex, typeof(WS_syn));
                                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                            }

                            //Pour toutes les applications enregistré avec m_syncomEmission
                            //On informe le serveur que les messages avec les GUIDS envoyés on été traités
                            //
                            try
                            {
                                Log.EcrireSynchroDistante("On informe le serveur que les applications locales ont traités ces messages " + retour3, Log.NIVEAULOG.INFO);
                                // The returned GUIDs are reported as processed for every non-empty
                                // local application, the emitter included, with the non-priority
                                // flag.
                                foreach (string app in listAppli)
                                {
                                    if (app != "")
                                    {
                                        if (ws.WS_Donnees == null)
                                            ws.WS_Donnees = new ServiceDonnees();

                                        SynCom.TestDorsatix(ws);

                                        if (m_config.UrlDonnees != "")
                                        {
                                            ws.SeturlWsDonnees(m_config.UrlDonnees);
                                        }
                                        ws.WS_Donnees.MessageTraite(crypte(Secure.GetMotDePasseWS()), crypte(app), crypte(retour3), false, false);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogSAT.Fatal("Erreur lorsque l'on informe le serveur de synchronisation distante que les messages ont été traités par les applications locales .", ex, typeof(WS_syn));

                                if (ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                    ms_b_Connect = false;
                                }
                                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);

                            }

                        }

                        Log.EcrireSynchroDistante("Fin de l'envoi des messages pour " + emetteur, Log.NIVEAULOG.INFO);

                    }

                }

            }

            // A new pass starts only when some emitter had more than 25 queued rows and at least
            // one DELETE succeeded. Without a successful delete, the same rows would be picked
            // again.
            if (encoreEnvoi && envoiFait)
            {

                Log.EcrireSynchroDistante("Relance envoi des messages", Log.NIVEAULOG.INFO);
                return SendLot();
            }

            Log.EcrireSynchroDistante("Je sors de SendLots", Log.NIVEAULOG.INFO);
            return true;


        }

        public static bool SendMessagePrio()
        {
            // 25 is the fallback batch size. It is replaced by the same WsNbMessage setting that
            // SendLot uses.
            int limit = 25;
            StringBuilder strBuilder = new StringBuilder();
            string[] listApp = new string[0];
            int nbMessageReturn = 0;
            string destinataire = "";

            string guid = "";
            string xml = "";
            byte[] b = new byte[0]; ;
            byte[] b2 = new byte[0]; ;

            string retourserveur = "";
            WebServiceAccess ws = new WebServiceAccess();

            try
            {
                LogSAT.Debug("On envoit les messages prioritaires sur le serveur de synchronisation distante.", typeof(WS_syn));


                try
                {
                    limit = m_config.WsNbMessage;
                }
                catch
                {
                    ;
                }


                listApp = m_syncomMessageSendPrio.GetApplications(m_config.WsMaster).Split(new char[] { '$' });


                foreach (string emetteur in listApp)
                {

                    if (emetteur == "")
                        continue;

                    m_syncomMessageSendPrio.EnvoyerEvenementWindows("Envoi des messages pour " + emetteur);
                    strBuilder.Clear();

                    // Priority rows come from their own table, oldest first, limited to limit rows
                    // per emitter.
                    List<object[]> list = ClassSQL.ExecuteAvecRetour("SELECT TOP(" + limit + ")  * FROM WS_MESSAGES_PRIORITAIRES WHERE EMETTEUR ='" + echappeSql(emetteur) + "' ORDER BY IDNUMMESSAGE ASC ;");
                    if (list != null)
                    {
                        nbMessageReturn = list.Count;
                        destinataire = "";

                        guid = "";
                        xml = "";

                        string messages = "";

                        // Every row is added to the batch whatever its destination, with no
                        // BINAIRE_Add handling and no per-row WS posting as in SendLot.
                        for (int i = 0; i < nbMessageReturn; i++)
                        {
                            destinataire = list[i][1].ToString();
                            string application = list[i][2].ToString();
                            guid = list[i][0].ToString();
                            xml = list[i][4].ToString();



                            messages = messages + xml;
                        }

                        messages = crypte(messages);

                        try
                        {
                            SynCom.TestDorsatix(ws);

                            if (m_config.UrlDonnees != "")
                            {
                                ws.SeturlWsDonnees(m_config.UrlDonnees);
                            }

                            Log.EcrireSynchroDistante("Envoi des Messages Prioritaires", Log.NIVEAULOG.INFO);

                            b = BravaTor.Compression.Compress(messages, BravaTor.EnumCompressionType.TAR_BZIP2);

                            // The true flag tells the server this is a priority batch. The rest of
                            // the exchange matches SendLot.
                            b2 = ws.WS_Donnees.MessagesPosteZip(crypte(Secure.GetMotDePasseWS()), b, EnumCompressionType.TARBZIP2, crypte(emetteur), true);


                            // The connection is marked restored as soon as the post returns,
                            // before its reply is decompressed.
                            if(!ms_b_Connect)
                            {
                                Log.EcrireLogConnexionServeurDistant("Connexion au serveur distant");
                                ms_b_Connect = true;
                            }
                            retourserveur = BravaTor.Compression.Decompress(b2, BravaTor.EnumCompressionType.TAR_BZIP2);
                            Log.EcrireSynchroDistante("Reçu GUID Messages Prioritaires" + retourserveur, Log.NIVEAULOG.INFO);

                        }
                        catch (Exception ex)
                        {
                            LogSAT.Fatal("Erreur lors de l'envoi les messages prioritaires sur le serveur de synchronisation distante.", ex, typeof(WS_syn));

                            if (ms_b_Connect)
                            {
                                Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                ms_b_Connect = false;
                            }
                            Log.Ecrire(ex.Message, Log.NIVEAULOG.ERROR);
                            // A failed post leaves this emitter's rows queued, and the next
                            // emitter is still tried.
                            continue;
                        }

                        // Same filter as in SendLot. An empty reply or one containing "Application
                        // non enregistrée" deletes nothing.
                        if (!String.IsNullOrEmpty(retourserveur) && !retourserveur.Contains("Application non enregistrée"))
                        {
                            Log.EcrireSynchroDistante("GUID prio à supprimé " + retourserveur, Log.NIVEAULOG.INFO);
                            foreach (string item in retourserveur.Split('^'))
                            {
                                if (strBuilder.Length > 0)
                                {
                                    strBuilder.AppendLine(",'" + echappeSql(item) + "'");
                                }
                                else
                                {
                                    strBuilder.AppendLine("'" + echappeSql(item) + "'");
                                }
                            }

                            try
                            {
                                if (strBuilder.Length > 0)
                                {
                                    // Removes only the priority rows whose GUIDs the server
                                    // returned.
                                    ClassSQL.Execute("DELETE FROM WS_MESSAGES_PRIORITAIRES WHERE IDMESSAGE IN (" + strBuilder.ToString() + ");");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                            }

                            //Pour toutes les applications enregistré avec m_syncomMessageSendPrio
                            //On informe le serveur que les messages avec les GUIDS envoyés on été traités
                            //
                            try
                            {
                                Log.EcrireSynchroDistante("On informe le serveur que les applications locales ont traités ces messages prioritaires " + retourserveur, Log.NIVEAULOG.INFO);
                                foreach (string app in listApp)
                                {
                                    if (app != "")
                                    {
                                        if (ws.WS_Donnees == null)
                                            ws.WS_Donnees = new ServiceDonnees();

                                        SynCom.TestDorsatix(ws);

                                        if (m_config.UrlDonnees != "")
                                        {
                                            ws.SeturlWsDonnees(m_config.UrlDonnees);
                                        }
                                        // Reported with the priority flag true and the last flag
                                        // false, once for each local application.
                                        ws.WS_Donnees.MessageTraite(crypte(Secure.GetMotDePasseWS()), crypte(app), crypte(retourserveur), true, false);
                                    }

                                }
                            }
                            catch (Exception ex)
                            {

                                if (ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                    ms_b_Connect = false;
                                }

                                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                            }
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // Reached for failures outside the per-emitter handling, such as reading the
                // application list. It is the only path that returns false.
                if (ms_b_Connect)
                {
                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                    ms_b_Connect = false;
                }
                Log.EcrireSynchroDistante(exe.Message, Log.NIVEAULOG.ERROR);
                return false;
            }

            return true;
        }

        // Récupération des messages prioritaires de toutes les applications
        public static bool GetMessagePrio()
        {
            WebServiceAccess ws = new WebServiceAccess();

            try
            {
                LogSAT.Debug("On récupére les messages prioritaires sur le serveur de synchronisation distante.", typeof(WS_syn));

                // Empty names are removed, so only real applications are queried for priority
                // messages.
                string[] res = m_syncomMessagePrio.GetApplications(m_config.WsMaster).Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
                m_syncomMessagePrio.fromWS = true;

                foreach (string app in res)
                {
                    try
                    {
                        // A new service object is assigned for each application before the address
                        // is set.
                        ws.WS_Donnees = new ServiceDonnees();
                        SynCom.TestDorsatix(ws);

                        if (m_config.UrlDonnees != "")
                        {
                            ws.SeturlWsDonnees(m_config.UrlDonnees);
                        }

                        if (app != "")
                        {
                            m_syncomMessagePrio.EnvoyerEvenementWindows("Demande de messages prioritaires sur le serveur pour " + app);
                            Log.EcrireSynchroDistante("Demande de messages prioritaires pour " + app, Log.NIVEAULOG.INFO);
                            string message = "";
                            try
                            {
                                string cryptapplication = crypte(app);
                                // The true flag asks for the priority queue. The reply is
                                // decompressed and then decrypted, as in Get.
                                message = Compression.Decompress(ws.WS_Donnees.MessageReceptionZip(crypte(Secure.GetMotDePasseWS()), cryptapplication, EnumCompressionType.TARBZIP2, true), BravaTor.EnumCompressionType.TAR_BZIP2);
                                message = decrypte(message);

                                m_config.SaveLastDateGetWS();

                                if (!ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Connexion au serveur distant");
                                    ms_b_Connect = true;
                                }
                            }
                            catch (Exception ex2)
                            {
                                LogSAT.Fatal("Erreur lors de la récupération des messages prioritaires pour l'application " + app, ex2, typeof(WS_syn));

                                if (ms_b_Connect)
                                {
                                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                                    ms_b_Connect = false;
                                }
                                Log.EcrireSynchroDistante(ex2.Message, Log.NIVEAULOG.ERROR);
                                // A download failure for one application ends the whole call with
                                // false.
                                return false;
                            }

                            Log.EcrireSynchroDistante("Fin de la demande de messages prioritaires pour " + app, Log.NIVEAULOG.INFO);

                            if (message != "")
                            {
                                // The processing result is ignored. There is no repeat pass and no
                                // table-size check, unlike Get.
                                traiteMessage(message, app, ws.WS_Donnees, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSAT.Fatal("Erreur lors de la récupération des messages prioritaires.", ex, typeof(WS_syn));

                        if (ms_b_Connect)
                        {
                            Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                            ms_b_Connect = false;
                        }
                        Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroDistante(ex.Message, Log.NIVEAULOG.ERROR);
                return false;
            }
            finally
            {
                // Cleared on every exit, so priority reception does not leave the instance marked
                // as coming from the web service.
                m_syncomMessagePrio.fromWS = false;
            }
        }

        public static bool Test()
        {
            bool b_test = true;

            try
            {
                WebServiceAccess ws = new WebServiceAccess();

                SynCom.TestDorsatix(ws);

                if (m_config.UrlDonnees != "")
                {
                    ws.SeturlWsDonnees(m_config.UrlDonnees);
                }

                // Only an "OK" answer from the up call counts as reachable. Any other text marks
                // the server as down.
                if (ws.WS_Donnees.up(crypte(Secure.GetMotDePasseWS())) == "OK")
                    b_test = true;
                else
                    b_test = false;


                if (b_test)
                {
                    // Pas de coupure de connexion
                    if (!ms_b_Connect)
                    {
                        // The reconnection line is written only when the previous state was
                        // disconnected. The flag itself is set in both cases.
                        Log.EcrireLogConnexionServeurDistant("Reconnexion au serveur distant");
                    }
                    ms_b_Connect = true;
                }
                else
                {
                    // Connexion coupée
                    if (ms_b_Connect)
                    {
                        Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");
                    }
                    ms_b_Connect = false;
                }

            }
            catch (Exception exe)
            {

                LogSAT.Fatal("Erreur lors du test du serveur de synchronisation distante.", exe, typeof(WS_syn));

                Log.EcrireSynchroDistante("Erreur test server :" + exe.Message, Log.NIVEAULOG.ERROR);
                // An exception counts as the server being down, and a disconnection line is
                // written only on the transition from connected.
                b_test = false;

                if (ms_b_Connect)
                    Log.EcrireLogConnexionServeurDistant("Déconnexion au serveur distant");

                ms_b_Connect = false;
            }

            return b_test;
        }
    }
}
