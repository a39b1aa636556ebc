/*
 * Maintenance and network synchronisation for SynCom: purging the ARCHIVES and STAT_APPLICATION
 * tables and old export files, rebuilding ARCHIVES, and exchanging message batches between
 * stations and a master over HTTP. On the serving side, MessageReceptionGare and
 * MessageReceptionGareAtMaster each build one string of concatenated message XML for a station.
 * They pick up to a configured count of messages that have no row yet in the "processed" tables.
 * MessageBienRecuParGare adds that row, so a message keeps being sent until it is confirmed. On
 * the receiving side, GetMessagesFromGare checks buffer limits and export mode, pulls a batch and
 * calls itself again until the server returns nothing. Most SQL is built by string concatenation,
 * with EchapperValeurSql and EchapperIdentifiantSql doubling quote characters in the values and
 * table names used by the network methods.
 */
using System;
using BravaTor;
using ElsaNor;
using RensaVan;
using SynXML;
using SynConst;
using SynSecure;
using Ionic.Zip;
using SynFTP;
using syncom;
using System.ServiceModel;
using System.Collections.Generic;
using BrideVex;
#region Nouvelles Classes
using SynRegister;
using BravaTor.BaseTools;
using System.Threading;
using System.Net;
using System.Runtime.InteropServices;
#endregion

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        #region METHODES MAINTENANCE

        /// <summary>
        /// Purge les archives à partir du mois lu dans le fichier de config
        /// </summary>
        public void purgeArchives(string _timekeeparchive)
        {
            try
            {
                DateTime currentDate = DateTime.Now;
                int monthKeepArchive = 0;

                // A null or empty setting stops the purge before any parsing, so no DELETE runs
                // and the table keeps all its rows.
                if (string.IsNullOrEmpty(_timekeeparchive))
                {
                    BravaTor.Log.Ecrire("La valeur du mois que l'on garde pour purger les archives est null.", BravaTor.Log.NIVEAULOG.ERREUR);
                    return;
                }

                // Only a whole number is accepted; text such as "3.5" or "six" is logged as an
                // error and nothing is deleted.
                if (!int.TryParse(_timekeeparchive, out monthKeepArchive))
                {
                    BravaTor.Log.Ecrire("La valeur du mois que l'on garde pour purger les archives n'est pas un entier.", BravaTor.Log.NIVEAULOG.ERREUR);
                    return;
                }
                
                // The cutoff is the current time moved back by the month count: with "3", rows
                // dated more than three months before now are deleted. An out-of-range count makes
                // AddMonths throw, which lands in the catch below.
                currentDate = currentDate.AddMonths(-(monthKeepArchive));

                // The date literal's layout depends on the mode: day/month/year in web service
                // mode, year/month/day otherwise, so the database must read the matching layout
                // for the comparison to be correct.
                if (BravaTor.ClassConst.ModeWebService)
                {
                    ClassSQL.Execute("DELETE FROM ARCHIVES WHERE DATEMESSAGE < '" + currentDate.ToString("dd/MM/yyyy HH:mm") + "'");
                }
                else
                {
                    ClassSQL.Execute("DELETE FROM ARCHIVES WHERE DATEMESSAGE < '" + currentDate.ToString("yyyy/MM/dd HH:mm") + "'");
                }

            }
            catch (System.Exception e)
            {
                // Every failure, including a failed DELETE that throws, is only logged as a
                // warning; the method returns no status.
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.WARNING);
            }
        }


        /// <summary>
        /// Efface la table archives
        /// </summary>
        /// <returns></returns>
        public Boolean ClearArchives()
        {
            try
            {
                BravaTor.LogSAT.Info("On va effacer toutes les données de la table ARCHIVES", typeof(SynCom));

                // The table is emptied by dropping it and creating it again rather than by
                // deleting rows. If the drop fails, nothing else is attempted and false is
                // returned.
                if (ClassSQL.Execute("DROP TABLE ARCHIVES"))
                {
                    BravaTor.LogSAT.Debug("On a bien supprimé la table ARCHIVES", typeof(SynCom));
                    Boolean bo_ResultCreateTable = false;
                    // Counter shared by both retry loops. With the pre-increment test, the
                    // statement runs at most five times: the first try, then retries while i goes
                    // 1, 2, 3, 4, stopping when i reaches 5.
                    byte i = 0;
                    do
                    {
                        BravaTor.LogSAT.Debug("Tentatives de recréation de la table ARCHIVES", typeof(SynCom));
                        bo_ResultCreateTable = ClassSQL.Execute("CREATE TABLE ARCHIVES (IDMESSAGE NVARCHAR(255) NOT NULL, DATEMESSAGE DATETIME );");
                    } while (!bo_ResultCreateTable && ++i < 5);

                    if (bo_ResultCreateTable)
                    {
                        BravaTor.LogSAT.Debug("On a bien recrée la table ARCHIVES", typeof(SynCom));
                    }
                    else
                    {
                        BravaTor.LogSAT.Error("Probléme lors de la recreation la table ARCHIVES", typeof(SynCom));
                        // At this point the table has been dropped but not recreated, so ARCHIVES
                        // is absent when false is returned.
                        return false;
                    }

                    // Reset so the index creation gets its own five attempts.
                    bo_ResultCreateTable = false;
                    i = 0;
                    do
                    {
                        BravaTor.LogSAT.Debug("Tentatives de recréation l'index de la table ARCHIVES", typeof(SynCom));
                        bo_ResultCreateTable = ClassSQL.Execute("CREATE INDEX index_ARCHIVES_IDMESSAGE on ARCHIVES(IDMESSAGE);");
                    } while (!bo_ResultCreateTable && ++i < 5);

                    if (bo_ResultCreateTable)
                    {
                        BravaTor.LogSAT.Debug("On a bien recrée  l'index de la table ARCHIVES", typeof(SynCom));
                    }
                    else
                    {
                        BravaTor.LogSAT.Error("Probléme lors de l'index de la table ARCHIVES", typeof(SynCom));
                        return false;
                    }
                }
                else
                {
                    BravaTor.LogSAT.Info("Probléme lors de la suppression de la table ARCHIVES", typeof(SynCom));
                    return false;
                }
                // True is reached only when the drop, the table creation and the index creation
                // all succeeded.
                return true;
            }
            catch (System.Exception e)
            {
                BravaTor.LogSAT.Fatal("Erreur dans l'effacement des données de la table ARCHIVES.", e, typeof(SynCom));
                return false;
            }
        }

        /// <summary>
        /// Purge les fichiers d'export anciens et les dossiers binaires mobiles
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="_dayKeepExport"></param>
        public void purgeExportVM3(string _path, string _dayKeepExport)
        {
            try
            {
                // Only files directly in _path with the .vegam3 extension are examined; a missing
                // directory makes GetFiles throw and ends the whole purge in the catch.
                string[] files = System.IO.Directory.GetFiles(_path, "*.vegam3");
                double dayKeepExport;
                // An unreadable retention setting falls back to 7 days; a decimal such as "1.5" is
                // accepted because the value is a double.
                if(!double.TryParse(_dayKeepExport, out dayKeepExport))
                {
                    dayKeepExport = 7;
                }

                string nameFile = "";
                foreach (string file in files)
                {
                    nameFile = System.IO.Path.GetFileNameWithoutExtension(file);
                    DateTime dateCreation = System.IO.File.GetCreationTime(file);
                    // Example: with 7 days, a file created 8.5 days ago gives TotalDays 8.5 > 7
                    // and is a candidate. CanDeleteExport is called only for files past the age
                    // limit, because && short-circuits, and it must also return true before
                    // anything is deleted.
                    if ((DateTime.Now - dateCreation).TotalDays > dayKeepExport &&  CanDeleteExport( nameFile))
                    {
                        BravaTor.Log.Ecrire("On supprime le fichier " + file, BravaTor.Log.NIVEAULOG.DEBUG);
                        System.IO.File.Delete(file);

                        //On supprime le .zip du fichier si il existe
                        if (System.IO.File.Exists(System.IO.Path.Combine(_path, nameFile + ".zip")))
                        {
                            BravaTor.Log.Ecrire("On supprime le fichier " + System.IO.Path.Combine(_path, nameFile + ".zip"), BravaTor.Log.NIVEAULOG.DEBUG);
                            System.IO.File.Delete(System.IO.Path.Combine(_path, nameFile + ".zip"));
                        }
                    }
                }
                // Second phase: every subfolder of the mobile binary directory is checked,
                // independently of the export file retention setting.
                foreach (string folder in System.IO.Directory.GetDirectories(BravaTor.ClassConst.rep_WsBinaryMobile(ClassSQL.BaseTest)))
                {
                    nameFile = new System.IO.DirectoryInfo(folder).Name;
                    DateTime dateCreation = System.IO.Directory.GetLastWriteTime(folder);
                    // Folders untouched for more than 120 minutes, by last write time, are
                    // removed.
                    if ((DateTime.Now - dateCreation).TotalMinutes > 120)
                    {
                        // Only the folder's own files are deleted. Directory.Delete without the
                        // recursive flag throws if anything remains, such as a subfolder, and that
                        // exception stops the rest of the purge.
                        foreach (string subfile in System.IO.Directory.GetFiles(folder))
                        {
                            System.IO.File.Delete(subfile);
                        }
                        System.IO.Directory.Delete(folder);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception ends the purge at that point; files already deleted stay deleted
                // and nothing is reported to the caller.
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.WARNING);
            }
        }

        /// <summary>
        /// Purge les anciennes statistiques de page
        /// </summary>
        /// <param name="_KeepPeriod"></param>
        public void purgeStatApplication(string _KeepPeriod)
        {
            try
            {
                // int.Parse throws on a null or non-numeric period, which goes to the catch, so no
                // row is deleted.
                DateTime currentDate = DateTime.Now.AddMonths(-int.Parse(_KeepPeriod));

                // Unlike purgeArchives, the date literal always uses the day/month/year layout,
                // whatever the mode.
                ClassSQL.Execute("DELETE FROM STAT_APPLICATION WHERE Date < '" + currentDate.ToString("dd/MM/yyyy HH:mm") + "';");

            }
            catch (System.Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.WARNING);
            }
        }
        #endregion
        #region METHODES RESEAU

        /// <summary>
        /// Called by GetMessagesFromGare after a batch has been received and read.
        /// </summary>
        public void NouveauMessageEnBase()
        {
        }

        /// <summary>
        /// Méthode pour télécharger un fichier reçu en binaire
        /// </summary>
        /// <param name="remoteFilename"></param>
        /// <param name="localFilename"></param>
        /// <returns></returns>
        public static bool DownloadFile(string remoteFilename, string localFilename)
        {
            try
            {
                // One request per download: Expect100Continue off, HTTP/1.0 and no keep-alive, so
                // the connection is not reused between files.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFilename);
                request.ServicePoint.Expect100Continue = false;
                request.ProtocolVersion = HttpVersion.Version10;
                request.KeepAlive = false;
                // Both the connection timeout and the per-read timeout come from configuration;
                // exceeding either raises an exception handled by the catch below.
                request.Timeout = ms_config.TimeOutDownload;
                request.ReadWriteTimeout = ms_config.ReadWriteTimeOutDownload;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (System.IO.Stream responseStream = response.GetResponseStream())
                {
                    // The existing file is removed first because FileMode.OpenOrCreate would
                    // otherwise keep the old length, leaving stale bytes after the end of a
                    // shorter new download.
                    if (System.IO.File.Exists(localFilename))
                    {
                        System.IO.File.Delete(localFilename);
                    }
                    using (System.IO.FileStream fs = new System.IO.FileStream(localFilename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
                    {
                        byte[] buffer = new byte[1024 * 100];
                        int bytesRead = 0;
                        // Copies in chunks until Read returns 0, meaning the response is complete.
                        // Each chunk is flushed to disk immediately.
                        while ((bytesRead = responseStream.Read(buffer, 0, 10400)) > 0)
                        {
                            fs.Write(buffer, 0, bytesRead);
                            fs.Flush();
                        }
                        fs.Close();
                    }
                    responseStream.Close();
                }
                // True only after the whole response body has been written.
                return true;
            }
            catch (System.Exception e)
            {
                // Failures are written to the reception log with the URL; a partly written local
                // file may remain, and false is returned.
                BravaTor.Log.EcrireSynchroLocalReception(e.Message + "\r\n" + remoteFilename, BravaTor.Log.NIVEAULOG.ERREUR);
            }
            return false;
        }


        /// <summary>
        /// Permet de marquer le message comme traité par la gare indiquée
        /// </summary>
        /// <param name="guidMessage"></param>
        /// <param name="guidGare"></param>
        public bool MessageBienRecuParGare(string guidMessage, string guidGare)
        {
            try
            {
                // Stays 0 when the message is not found, and the INSERT below still runs with that
                // value.
                int workref = 0;
                // On commence par récupére le numéro du message 
                string table = "MESSAGES";
                // On a local master, each station has its own quoted table named MESSAGES_ plus
                // the station identifier; otherwise the shared MESSAGES table is searched.
                if (ms_config.LocalMaster)
                {
                    table = "\"" + table + "_" + EchapperIdentifiantSql(guidGare) + "\"";
                }
                List<object[]> lstObject = ClassSQL.ExecuteAvecRetour("SELECT IDNUMMESSAGE FROM " + table + " WHERE  IDMESSAGE = '" + EchapperValeurSql(guidMessage) + "';");
                // Null marks a failed query, which stops here; an empty list only means the
                // message was not found.
                if (lstObject == null)
                {
                    BravaTor.Log.Ecrire("Requete de recherche échouée... ", BravaTor.Log.NIVEAULOG.ERREUR);
                    return false;
                }

                // Only the first row is used; if IDNUMMESSAGE is not an integer, int.Parse throws
                // and the method returns false.
                if (lstObject.Count != 0)
                {
                    workref = int.Parse(lstObject[0][0].ToString());
                }
                // On créé l'enregistrement
                string requete = "";
                // Local master: the row goes into the station's own processed table with
                // IDNUMMESSAGE, which MessageReceptionGareAtMaster joins on. Otherwise the shared
                // table gets the message id and the station id by column position; the number
                // looked up above is not used in that case.
                if (ms_config.LocalMaster)
                {
                    requete = "INSERT INTO  \"MESSAGESTRAITESRESEAU_" + EchapperIdentifiantSql(guidGare) + "\"(IDMESSAGE,IDNUMMESSAGE) VALUES('" + EchapperValeurSql(guidMessage) + "'," + workref + ");";
                }
                else
                {
                    requete = "INSERT INTO  MESSAGESTRAITESRESEAU VALUES('" + EchapperValeurSql(guidMessage) + "','" + EchapperValeurSql(guidGare) + "');";
                }
                // True only when the INSERT succeeds; from then on the selection queries skip this
                // message for this station.
                if (ClassSQL.Execute(requete))
                {
                    return true;
                }

            }
            catch (System.Exception e)
            {
                BravaTor.Log.Ecrire(e.Message + "\n" + e.StackTrace, BravaTor.Log.NIVEAULOG.WARNING);
            }
            // Reached after a failed INSERT or any exception.
            return false;
        }

        /// <summary>
        /// Envoi de manière webservice les messages à envoyer à la gare
        /// </summary>
        /// <param name="gare"></param>
        /// <returns></returns>
        public string MessageReceptionGare(string gare)
        {
            try
            {
                //Si il n'y a rien dans base alors on fait rien
                if (getNbMessages() == 0)
                {
                    return "";
                }
                // Batch size defaults to 25 messages per call.
                int localeMessageMaxSend = 25;
                string lesmsgenvoyer = "";
                // A non-numeric configured maximum falls back to 25 instead of failing the call.
                if (ms_str_NbMessagesMaxEnvoi != "")
                {
                    try
                    {
                        localeMessageMaxSend = int.Parse(ms_str_NbMessagesMaxEnvoi);
                    }
                    catch
                    {
                        localeMessageMaxSend = 25;
                    }
                }
                // Accumulates the concatenated message XML that forms the whole reply.
                string sCadrinoXmlRetour = "";

                // On récupère les IDMESSAGES en base qui ne sont pas traités par la gare
                string requete =
                    @"SELECT TOP (" + localeMessageMaxSend.ToString() + @")
                    IDMESSAGE,MESSAGE FROM MESSAGES WHERE IDMESSAGE NOT IN 
                    (SELECT IDMESSAGE FROM  MESSAGESTRAITESRESEAU WHERE MESSAGES.IDMESSAGE=MESSAGESTRAITESRESEAU.IDMESSAGE AND MESSAGESTRAITESRESEAU.MONTPARNASSE ='" + EchapperValeurSql(gare) + "') ORDER BY IDNUMMESSAGE";

                // On utilise la méthode spécifique pour éviter d'avoir les infos en retour
                List<object[]> lstObject = ClassSQL.ExecuteAvecRetour(requete);
                // The SQL text is written to the emission log before the result is checked.
                BravaTor.Log.EcrireSynchroLocalEmission("SQL :" + requete, BravaTor.Log.NIVEAULOG.INFO);
                // A failed query returns an empty reply, the same as "nothing to send".
                if (lstObject == null)
                {
                    return "";
                }
                int i = 0;
                int itab = 0;
                BravaTor.Log.bench("Envoi de " + lstObject.Count + " messages");
                // Rows arrive in IDNUMMESSAGE order, and at most the TOP count are returned by the
                // query.
                for (itab = 0; itab < lstObject.Count; itab++)
                {
                    string idMessage = lstObject[itab][0].ToString();

                    string idMessageCourant = idMessage;
                    // On compose notre XML complet
                    // On récupére les messages
                    List<object[]> lstObject2 = ClassSQL.ExecuteAvecRetour("SELECT MESSAGE,IDNUMMESSAGE FROM MESSAGES WHERE  IDMESSAGE = '" + EchapperValeurSql(idMessageCourant) + "';");
                    // If the per-message lookup fails, the messages gathered so far are returned.
                    // They are still unconfirmed, so they will be selected again on a later call.
                    if (lstObject2 == null)
                    {
                        // On a eu un probléme pendant la récupération
                        BravaTor.Log.EcrireSynchroLocalEmission("Requete de recherche échouée... ", BravaTor.Log.NIVEAULOG.INFO);
                        BravaTor.Log.EcrireSynchroLocalEmission("Fin envoi", BravaTor.Log.NIVEAULOG.INFO);
                        return sCadrinoXmlRetour;
                    }
                    else
                    {
                        if (lstObject2.Count == 0)
                        {
                            BravaTor.Log.EcrireSynchroLocalEmission("Requete de recherche échouée sur idmessage " + idMessageCourant, BravaTor.Log.NIVEAULOG.INFO);
                            BravaTor.Log.EcrireSynchroLocalEmission("Fin envoi", BravaTor.Log.NIVEAULOG.INFO);
                            return sCadrinoXmlRetour;
                        }
                        // Each message is put in front of the previous ones, so the reply is in
                        // reverse order. Example: rows A, B, C give "CBA".
                        string MessageOri = lstObject2[0][0].ToString();
                        // On encpasule dans notre xml complet
                        sCadrinoXmlRetour = MessageOri + sCadrinoXmlRetour;

                        // Binary messages need their file in the binary folder under the message
                        // id before they can be sent.
                        SynMessage SynMessage = new SynMessage(idMessage, "", "", MessageOri, this);
                        if (SynMessage.GetMethode().ToUpper() == "BINAIRE_Add".ToUpper())
                        {
                            String sPath = SynMessage.GetPathFile();
                            // The path from the message goes through HTMLdecode twice before use.
                            sPath = HTMLdecode(sPath);
                            sPath = HTMLdecode(sPath);
                            // Destination name is the binary folder followed directly by the
                            // message id, with no extension.
                            string DestPath = BravaTor.ClassConst.rep_binaire(false) + idMessage;

                            if (!System.IO.File.Exists(DestPath))
                            {
                                //Il se peut qu'il soit encore en réception sur le poste
                                if (System.IO.File.Exists(sPath))
                                {
                                    //On recopie le fichier dans le dossier binaire avec le bon nom
                                    System.IO.File.Copy(sPath, DestPath);
                                }
                                else
                                {
                                    BravaTor.Log.EcrireSynchroLocalEmission("Binaire absent du dossier binaire et de l'original, on supprime le message", BravaTor.Log.NIVEAULOG.ERREUR);
                                    // When neither copy exists, the message is deleted and an
                                    // empty string is returned, so messages already gathered in
                                    // this batch are not sent on this call.
                                    SynMessage.Supprime("");
                                    return "";
                                }
                            }

                            // Checked again after the copy; if the file still is not there, the
                            // whole batch is abandoned.
                            if (!System.IO.File.Exists(DestPath))
                            {
                                BravaTor.Log.EcrireSynchroLocalEmission("Binaire absent pour : " + lesmsgenvoyer, BravaTor.Log.NIVEAULOG.ERREUR);
                                return "";
                            }

                        }
                        // Semicolon-separated list of the sent ids, used only for logging and the
                        // Windows event.
                        lesmsgenvoyer = lesmsgenvoyer + idMessageCourant + ";";
                        i++;
                        // When counting is enabled, each sent message is recorded as a unicast to
                        // this station with its function and the current time.
                        if (ms_config.UseCounter)
                        {
                            SynMessage messTemp = new SynMessage(idMessage, "", "", MessageOri, null);
                            MessageCounter.AddMessage(MessageCounter.TuyauType.UNICAST, "gare:" + gare, messTemp.GetFonctionMessage(), DateTime.Now, idMessage);
                        }
                        // Stops once the configured maximum is reached. Since TOP already limits
                        // the rows, this mainly adds the Windows event before returning the same
                        // reply.
                        if (i >= localeMessageMaxSend)
                        {
                            BravaTor.Log.EcrireSynchroLocalEmission("Renvoi Id pour gare : " + lesmsgenvoyer, BravaTor.Log.NIVEAULOG.INFO);
                            EnvoyerEvenementWindows("Renvoi message pour gare : " + lesmsgenvoyer);
                            // OBLIGATOIRE car on compte sur le retour que la gare enregistre 
                            return sCadrinoXmlRetour;
                        }
                    }
                }
                // Normal end: every selected message was added to the reply.
                BravaTor.Log.bench("Fin Envoi des messages");
                BravaTor.Log.EcrireSynchroLocalEmission("Renvoi Id pour gare : " + lesmsgenvoyer, BravaTor.Log.NIVEAULOG.INFO);
                return sCadrinoXmlRetour;
            }
            catch (System.Exception e)
            {
                // Any exception discards the batch and returns an empty string.
                BravaTor.Log.EcrireSynchroLocalEmission(e.Message + "\n" + e.StackTrace, BravaTor.Log.NIVEAULOG.WARNING);
                return "";
            }
            finally
            {
                // Runs on every exit, including the early returns, so each call logs its
                // destination.
                BravaTor.Log.EcrireSynchroLocalEmission("Envoyé à " + gare, BravaTor.Log.NIVEAULOG.INFO);
            }
        }

        /// <summary>
        /// Envoi de manière webservice les messages à envoyer au montparnasse en local
        /// </summary>
        /// <param name="gare">Nom de la source des messages à récupérer</param>
        /// <returns></returns>
        public string MessageReceptionGareAtMaster(string gare)
        {
            // Same defaults as MessageReceptionGare: at most 25 messages and a cursor starting at
            // 0.
            int localeMessageMaxSend = 25;
            string lesmsgenvoyer = "";
            string sCadrinoXmlRetour = "";
            int _curseur = 0;
            string _valCurseur = "";
            string tableMessageGare = "";
            string _requete = "";
            string _messagetraitereseau = "";
            int _i = 0;
            string nommessage = "";
            string val = "";
            string IdMessage = "";
            try
            {
                // The unquoted name is used for the existence check, before quoting and escaping
                // for the query below.
                tableMessageGare = "MESSAGES_" + gare;
                // On teste si la table existe
                if (!ElsaNor.ClassSQL.TableExist(tableMessageGare))
                {
                    return "";
                }


                //Si il n'y a rien dans base alors on fait rien
                if (getNbMessagesMontparnasse(gare) == 0)
                {
                    return "";
                }

                // A non-numeric configured maximum falls back to 25.
                if (ms_str_NbMessagesMaxEnvoi != "")
                {
                    try
                    {
                        localeMessageMaxSend = int.Parse(ms_str_NbMessagesMaxEnvoi);
                    }
                    catch
                    {
                        localeMessageMaxSend = 25;
                    }
                }

                // on lit le curseur
                _valCurseur = ms_myIni.IniReadValue("CURSEUR", gare);
                // The cursor comes from the ini section CURSEUR under the station's key. A missing
                // value keeps 0, so the search starts from the first message.
                if (_valCurseur != "")
                {
                    try
                    {
                        _curseur = int.Parse(_valCurseur);
                    }
                    catch
                    {
                        // An unreadable cursor stops the call with an empty reply rather than
                        // scanning from 0.
                        return "";
                    }
                }

                // Both table names are wrapped in double quotes, with any quote inside the station
                // name doubled.
                _messagetraitereseau = "\"" + "MESSAGESTRAITESRESEAU_" + EchapperIdentifiantSql(gare) + "\"";
                tableMessageGare = "\"" + EchapperIdentifiantSql(tableMessageGare) + "\"";

                // On récupère les IDMESSAGES en base qui ne sont pas traités par la gare
                _requete =
                    @"SELECT TOP (" + localeMessageMaxSend.ToString() + @")
                    m.IDMESSAGE,m.MESSAGE FROM " + tableMessageGare + @" as m
                    LEFT OUTER JOIN " + _messagetraitereseau + @" as mtr ON m.IDNUMMESSAGE = mtr.IDNUMMESSAGE 
                    WHERE m.IDNUMMESSAGE >= " + _curseur + @" 
                    AND mtr.IDNUMMESSAGE IS NULL
                    ORDER BY m.IDNUMMESSAGE";

                // On utilise la méthode spécifique pour éviter d'avoir les infos en retour
                List<object[]> lstObject = ClassSQL.ExecuteAvecRetour(_requete);
                // Example: cursor 120 and limit 25 select at most 25 rows with IDNUMMESSAGE of at
                // least 120 that have no matching IDNUMMESSAGE in the station's processed table,
                // in ascending order.
                BravaTor.Log.EcrireSynchroLocalEmission("SQL :" + _requete, BravaTor.Log.NIVEAULOG.INFO);
                // A failed query, such as a missing processed table, gives an empty reply.
                if (lstObject == null)
                {
                    return "";
                }

                // on encapsule les messages pour la gare dans la variable de sortie
                BravaTor.Log.bench("Envoi de " + lstObject.Count + " messages");
                _i = 0;
                // The message text is taken from the first query's second column, without a second
                // lookup. The reply is again built in reverse order.
                for (int i = 0; i < lstObject.Count; i++)
                {
                    // Le message
                    nommessage = lstObject[i][1].ToString();
                    IdMessage = lstObject[i][0].ToString();

                    // On ajoute le message 
                    sCadrinoXmlRetour = nommessage + sCadrinoXmlRetour;
                    // on ajoute l'id
                    lesmsgenvoyer = lesmsgenvoyer + IdMessage + ";";
                    _i++;

                    // on vérifie si le message est un binaire, on recopie le fichier dans le dossier binaire si il n'y est pas
                    SynMessage SynMessage = new SynMessage(IdMessage, "", "", nommessage, this);
                    // The message and its id are added before this check, but an empty return
                    // below still discards the whole reply.
                    if (SynMessage.GetMethode().ToUpper() == "BINAIRE_Add".ToUpper())
                    {
                        String sPath = SynMessage.GetPathFile();
                        sPath = HTMLdecode(sPath);
                        sPath = HTMLdecode(sPath);
                        string DestPath = BravaTor.ClassConst.rep_binaire(false) + IdMessage;

                        if (!System.IO.File.Exists(DestPath))
                        {
                            // Il se peut qu'il soit encore en réception sur le poste
                            if (System.IO.File.Exists(sPath))
                            {
                                // On recopie le fichier dans le dossier binaire avec le bon nom
                                System.IO.File.Copy(sPath, DestPath);
                            }
                            else
                            {
                                BravaTor.Log.EcrireSynchroLocalEmission("Binaire absent du dossier binaire et de l'original, on supprime le message", BravaTor.Log.NIVEAULOG.ERREUR);
                                // Deletion receives the station name here, while
                                // MessageReceptionGare passes an empty string.
                                SynMessage.Supprime(gare);
                                return "";
                            }
                        }

                        if (!System.IO.File.Exists(DestPath))
                        {
                            BravaTor.Log.EcrireSynchroLocalEmission("Binaire absent pour : " + lesmsgenvoyer, BravaTor.Log.NIVEAULOG.ERREUR);
                            return "";
                        }
                    }
                    // Same counting as in MessageReceptionGare, but the id is read back from the
                    // temporary message object.
                    if (ms_config.UseCounter)
                    {
                        SynMessage messTemp = new SynMessage(IdMessage, "", "", nommessage, null);
                        MessageCounter.AddMessage(MessageCounter.TuyauType.UNICAST, "gare:" + gare, messTemp.GetFonctionMessage(), DateTime.Now, messTemp.IdMessage);
                    }
                }
                BravaTor.Log.bench("Fin Envoi des messages");
                BravaTor.Log.EcrireSynchroLocalEmission("Renvoi Id pour gare : " + lesmsgenvoyer, BravaTor.Log.NIVEAULOG.INFO);
                // The cursor is only read here; it is not moved forward, and exclusion relies on
                // the processed table.
                return sCadrinoXmlRetour;
            }
            catch (System.Exception e)
            {
                BravaTor.Log.EcrireSynchroLocalEmission(e.Message + "\n" + e.StackTrace, BravaTor.Log.NIVEAULOG.WARNING);
                sCadrinoXmlRetour = "";
            }
            // Reached only through the catch, with the reply already cleared.
            return sCadrinoXmlRetour;
        }

        /// <summary>
        /// Permet à un RS de récupérer ses messages sur le montparnasse
        /// </summary>
        public void GetMessagesFromGare(SynCom synReception, SynGare montparnasse, int tour = 0)
        {
            // Re-entrance guard: a call made while a reception is already running returns at once.
            if (m_bo_ReceptionMessageReseauLocalEnCours)
            {
                return;
            }

            // In export-by-message mode, the running flag is cleared once configuration no longer
            // reports an export request, and while it stays set no reception is done. These
            // returns happen before the guard is set.
            if (ms_config.ExportByMessage)
            {
                if (!ms_config.GetExportMessageAsking())
                {
                    m_bo_ExportMessageRunning=false;
                }

                if (m_bo_ExportMessageRunning)
                {
                    return;
                }
            }

            // Set before the try so the finally clears it on every exit from here on.
            m_bo_ReceptionMessageReseauLocalEnCours = true;
            String _url = "";
            String guid = "";
            String xmlResult = "";
            Boolean bo_SendInformationMessageOk = false;
            try
            {
                // The request is announced as a Windows event and in the reception log before any
                // check.
                EnvoyerEvenementWindows("Demande message : " + montparnasse.ip);
                BravaTor.Log.EcrireSynchroLocalReception("Demande message : " + montparnasse.ip, BravaTor.Log.NIVEAULOG.INFO);

                // 20170713 on vérifie pas si le tampon est plein pour toutes les RS uniquement pour ceux qui ont des apps
                // On check nbApp car on sait que le master a déjà un contrôle avant de répondre à une demande de message
                int nbApp = 0;
                // Buffer check. The number of applications is the count of non-empty '$'-separated
                // entries, and GetApplications is not called when the disconnect limit flag is
                // set. Example: limit 1000 with 3 applications gives 3000, so 3000 or more pending
                // messages cancel this request.
                if (!m_bo_DisconnectLimit && (nbApp = (synReception.GetApplications(ms_config.WsMaster).Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries)).Length) > 0 && ms_config.LimitMessagesInTable * nbApp <= synReception.getNbMessages())
                {
                    EnvoyerEvenementWindows("Demande message : " + montparnasse.ip + " annulée car tampon plein");
                    if (ms_config.WsMaster)
                    {
                        // On va vérifiar si cela fait longtemps
                        if (!m_sw_chronoLimiteUp.IsRunning)
                        {
                            // On a master, the first time the limit is reached only starts the
                            // timer; later hits while it runs hand over to
                            // ManageLimitMessagesInTable.
                            BravaTor.Log.EcrireSynchroLocalReception("Limite atteinte on démarre le chrono de Limite.", BravaTor.Log.NIVEAULOG.ERREUR);
                            m_sw_chronoLimiteUp.Reset();
                            m_sw_chronoLimiteUp.Start();
                        }
                        else
                        {
                            ManageLimitMessagesInTable(synReception);
                        }
                    }
                    return;
                }

                // Below the limit: a master stops the limit timer and, if the disconnect timer is
                // running, lets ManageLimitMessagesInTable evaluate it.
                if (ms_config.WsMaster)
                {
                    //On arrête de chrono lors de la verification
                    if (m_sw_chronoLimiteUp.IsRunning)
                    {
                        BravaTor.Log.EcrireSynchroLocalReception("On arrête le chrono de la limite.", BravaTor.Log.NIVEAULOG.ERREUR);
                        m_sw_chronoLimiteUp.Stop();
                    }

                    // On verifie à la fin car il faut au moins que tous les rs ait récupérer une fois pour dire que tous est bien récupéré sinon pour les lignes qui cessent de desservir on risque que le sw ne s'arrete jamais
                    if (m_sw_chronoDisconnectLimit.IsRunning)
                    {
                        ManageLimitMessagesInTable(synReception);
                    }

                }

                // Hors master local, on vérifie que le serveur distant répond OUI avant de continuer
                if (!ms_config.LocalMaster)
                {
                    // A non-master receiver continues only when the server's ESTMASTER reply is
                    // exactly "OUI".
                    _url = "http://" + montparnasse.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/ESTMASTER:";
                    xmlResult = synReception.httprequete(_url); // serveur avec port et sous rep
                    if (xmlResult != "OUI")
                    {
                        return;
                    }
                }

                // Gestion des exports messages, on demande au wsmaster si il est en mode connecté
                guid = ms_myIni.IniReadValue("SERVICE", "GUID");
                if (!ms_config.LocalMaster && ms_config.ExportByMessage)
                {
                    BravaTor.Log.EcrireSynchroLocalReception("On rentre dans la gestion  de l'export message", BravaTor.Log.NIVEAULOG.DEBUG);

                    // Asks the server how many messages it holds for this GUID. A reply that is
                    // not an integer counts as 0 and ends the call.
                    _url = "http://" + montparnasse.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/NBMESSAGESMONTPARNASSES?" + guid;
                    xmlResult = synReception.httprequete(_url); // serveur avec port et sous rep
                    int i_NbMessageForUs = 0;
                    int.TryParse(xmlResult, out i_NbMessageForUs);

                    if (i_NbMessageForUs == 0)
                    {
                        return;
                    }

                    // plus mode connecté alors on demande
                    if (i_NbMessageForUs > ms_config.NbMessagesToExport)
                    {
                        // Above the configured threshold, an export is requested instead of a
                        // normal transfer. The asking and running flags then block later
                        // receptions until configuration stops reporting the request.
                        BravaTor.Log.EcrireSynchroLocalReception("On demande un export", BravaTor.Log.NIVEAULOG.DEBUG);
                        ms_config.SetExportMessageAsking(true);
                        m_bo_ExportMessageRunning = true;
                        _url = "http://" + montparnasse.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/EXPORTMESSAGES?" + guid;
                        synReception.httprequete(_url);
                        return;
                    }
                }

                // on récupère les messages pour notre gare
                bo_SendInformationMessageOk = false;
                // The batch request carries the service GUID from the ini file, so the server can
                // select this station's messages.
                _url = "http://" + montparnasse.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/RECEPTIONMESSAGEGARE:" + guid;
                xmlResult = synReception.httprequete(_url); // serveur avec port et sous rep
                // An empty reply means nothing was received; no flag is set, so the loop of calls
                // ends here.
                if (xmlResult != "")
                {
                    // Le serveur montparnasse est joignable
                    bo_SendInformationMessageOk = true;
                    // The current round number is passed on with the reply.
                    ReadXmlMessages(xmlResult, montparnasse, synReception, guid, tour, false);
                }

                if (bo_SendInformationMessageOk)
                {
                    BravaTor.Log.EcrireSynchroLocalReception("Envoi evenement nouveau message", BravaTor.Log.NIVEAULOG.INFO);
                    NouveauMessageEnBase();

                    // The guard is cleared before calling itself again so the nested call gets
                    // past the first check. It keeps pulling batches until a reply comes back
                    // empty, and each batch adds one stack frame.
                    m_bo_ReceptionMessageReseauLocalEnCours = false;
                    GetMessagesFromGare(synReception, montparnasse, tour + 1); 
                }
                return;

            }
            catch (System.Exception e)
            {
                BravaTor.Log.EcrireSynchroLocalReception(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.WARNING);
                return;
            }
            finally
            {
                // Clears the guard on every exit, including after the nested calls have returned.
                m_bo_ReceptionMessageReseauLocalEnCours = false;
            }
        } // END Fonction : GetMessagesFromGare()

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une requête SQL
        /// </summary>
        private static string EchapperValeurSql(string valeur)
        {
            // Null passes through unchanged; otherwise each apostrophe is doubled, so l'a becomes
            // l''a inside a quoted SQL literal.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Double les guillemets d'un identifiant inséré dans une requête SQL
        /// </summary>
        private static string EchapperIdentifiantSql(string identifiant)
        {
            // Doubles each double quote so a name like a"b becomes a""b inside the surrounding
            // double-quoted identifier.
            return identifiant == null ? null : identifiant.Replace("\"", "\"\"");
        }

        #endregion
    } // END Class : SynCom
    
} // END Namespace : syncom
