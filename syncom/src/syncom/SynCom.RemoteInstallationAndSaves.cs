/*
 * Reads and marks synchronization messages kept in SQL Server tables, and moves a per-licence
 * backup between this machine, an FTP folder and the data web service. Message tables are MESSAGES
 * and MESSAGESTRAITES; when the separate-table setting applies, "_" plus the licence is appended
 * to their names. Pending messages are read from a cursor kept in APPLICATIONS.CURSEUR. Marking
 * messages as processed inserts rows into MESSAGESTRAITES and then recomputes that cursor through
 * the InitialCursor stored procedure. A restore downloads the backup, installs or extracts it,
 * then asks the service to mark messages older than the backup date as processed. String values
 * put into SQL text go through EchapperChaineSql; most failures are logged and turned into null,
 * false or zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using Ionic.Zip;
using syncom.FTP;
using SynConst;
using SynRegister;
using SynSecure;
using ElsaNor;
using BravaTor;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Management;
using System.ServiceModel;
using Newtonsoft.Json;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        /// <summary>
        /// Retourne la liste des partages d'application
        /// </summary>
        /// <returns>Retourne la liste des partages avec un objet partages</returns>
        public List<SynShare> GetAllPartages()
        {
            // On success the result holds one share per PARTAGES row; on failure it is replaced by
            // null.
            List<SynShare> list = new List<SynShare>();
            string sqlquery = "SELECT * FROM PARTAGES";
            SynShare share = new SynShare();
            try
            {
                // The caller gets null both when the SQL helper returns null and when an exception
                // is caught. An empty PARTAGES table gives an empty list, not null.
                List<object[]> listReturn = ClassSQL.ExecuteAvecRetour(sqlquery);
                if (listReturn == null) return null;
                if (listReturn.Count > 0)
                {
                    for (int i = 0; i < listReturn.Count; i++)
                    {
                        // Only the first two columns of each row are read, so this depends on the
                        // column order of SELECT * on PARTAGES.
                        share = new SynShare(listReturn[i][0].ToString(), listReturn[i][1].ToString());
                        list.Add(share);
                    }
                }

            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                return null;
            }


            return list;
        }

        /// <summary>
        /// Retourne le nombre de message envoyé par l'application
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public long GetNbMessagesSending(string _application)
        {
            // Zero is returned on error as well as when nothing was sent, so callers cannot tell
            // the two apart.
            long nbReturn = 0;
            string sqlquery = "MESSAGES";

            try
            {
                // The licence suffix is added only when both web-service mode and the
                // separate-table setting are on.
                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                    sqlquery += "_" + get_Licence(_application);

                // COUNT(DISTINCT IDMESSAGE) counts each message identifier once. For example,
                // three rows carrying two different IDMESSAGE values give 2.
                nbReturn = ClassSQL.NbEnreg("SELECT COUNT(DISTINCT IDMESSAGE) FROM " + sqlquery + " WHERE EMETTEUR = '" + EchapperChaineSql(_application) + "';");


            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);



            }
            return nbReturn;

        }

        /// <summary>
        /// permet de charger les messages en files d'attentes
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public List<SynMessage> GetMessagesSending(string _application)
        {

            // When the SQL helper returns null the result is an empty list; only a caught
            // exception gives null.
            List<SynMessage> list = new List<SynMessage>();
            SynMessage message;
            string sqlquery = "MESSAGES";

            try
            {

                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                {
                    sqlquery += "_" + get_Licence(_application);
                }
                // Column positions 0 to 5 below follow the order of this SELECT list, so the list
                // and the reads must change together.
                List<object[]> listReturn = ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE,IDNUMMESSAGE FROM " + sqlquery + "  WHERE EMETTEUR ='" + EchapperChaineSql(_application) + "' ");
                if (listReturn != null)
                {
                    for (int i = 0; i < listReturn.Count; i++)
                    {
                        message = new SynMessage();
                        message.IdMessage = listReturn[i][0].ToString();
                        message.Destinataire = listReturn[i][1].ToString();
                        message.Emetteur = listReturn[i][2].ToString();
                        // DateTime.Parse uses the current culture. A value it cannot read throws,
                        // and the catch then discards the whole batch and returns null.
                        message.DateMessage = DateTime.Parse(listReturn[i][3].ToString());
                        message.Message = listReturn[i][4].ToString();
                        message.IdnumMessage = long.Parse(listReturn[i][5].ToString());
                        list.Add(message);
                    }

                }
            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                return null;
            }

            return list;
        }

        /// <summary>
        /// permet de charger les messages à récupérer
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public List<SynMessage> GetMessagesToRecover(string _application, bool _transformJson = false, bool _MessageToMobile = false)
        {

            List<SynMessage> list = new List<SynMessage>();
            SynMessage message;
            // Batch size comes from configuration and becomes the TOP value of the query below.
            int numPaq = Config.NbMessageLotToRest;
            SynApplicationMetier appli;
            string tabMSG = "MESSAGES";
            string tabMSGTraitees = "MESSAGESTRAITES";
            try
            {

                // The application object supplies the licence used for the table suffix and the
                // "name^licence" address form.
                appli = new SynApplicationMetier(_application);
                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                {
                    tabMSGTraitees = tabMSGTraitees + "_" + appli.GetNumLicence();
                }
                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                {
                    tabMSG += "_" + appli.GetNumLicence();
                }

                // Returns the oldest pending messages first: those whose IDNUMMESSAGE is at or
                // above the application's cursor, not sent by the application itself, and
                // addressed either to "name^licence" or to the application name. For example, with
                // a cursor of 120 and a batch size of 50, at most 50 rows starting at IDNUMMESSAGE
                // 120 come back in ascending order. If the application has no APPLICATIONS row,
                // the subquery yields NULL, the comparison is never true and no rows are returned.
                List<object[]> listReturn = ClassSQL.ExecuteAvecRetour("SELECT TOP(" + numPaq + ")  IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE,IDNUMMESSAGE from " + tabMSG + "  WHERE IDNUMMESSAGE >= (SELECT CURSEUR from APPLICATIONS  WHERE APPLICATION = '" + EchapperChaineSql(_application) + "') " +
                    " AND EMETTEUR <>'" + EchapperChaineSql(_application) + "' " +
                    " AND " +
                    " (TYPEDEST = '" + appli.NomApplication + "^" + appli.NumLicence + "' OR TYPEDEST = '" + EchapperChaineSql(_application) + "' ) "+
                    "    " +
                    "ORDER BY IDNUMMESSAGE ");
                if (listReturn != null)
                {
                    for (int i = 0; i < listReturn.Count; i++)
                    {
                        message = new SynMessage();
                        message.IdMessage = listReturn[i][0].ToString();
                        message.Destinataire = listReturn[i][1].ToString();
                        message.Emetteur = listReturn[i][2].ToString();
                        message.DateMessage = DateTime.Parse(listReturn[i][3].ToString());
                        message.Message = listReturn[i][4].ToString();
                        // When requested, the XML body is converted to JSON before the message is
                        // handed back; the stored text stays unchanged.
                        if (_transformJson)
                            message.Message = BravaTor.DataParsing.XMLJson.XMLToJsonForTitan(message.Message);
                        // long.Parse throws on an empty or non-numeric IDNUMMESSAGE, which sends
                        // the whole call to the catch and returns null.
                        message.IdnumMessage = long.Parse(listReturn[i][5].ToString());
                        list.Add(message);
                    }

                }
            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                return null;
            }


            return list;
        }

        /// <summary>
        /// permet de charger les messages à récupérer
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public List<SynMessage> LoadMoreMessagesToRecover(string _application, long startPoint, int nbMessages)
        {
            // Unlike GetMessagesToRecover, the starting point and batch size are chosen by the
            // caller rather than by the stored cursor and configuration, and the selection is done
            // by a stored procedure.
            List<SynMessage> list = new List<SynMessage>();
            SynMessage message;
            int numPaq = nbMessages;
            SynApplicationMetier appli;
            string tabMSG = "MESSAGES";
            string tabMSGTraitees = "MESSAGESTRAITES";
            try
            {
                appli = new SynApplicationMetier(_application);
                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                {
                    tabMSGTraitees = tabMSGTraitees + "_" + appli.GetNumLicence();
                }
                if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
                {
                    tabMSG += "_" + appli.GetNumLicence();
                }

                // Initialisation des paramètres de la procédure stockée.
                List<SqlParameter> listParam = new List<SqlParameter>();

                {
                    SqlParameter param = new SqlParameter("@nbmessages", System.Data.SqlDbType.Int);
                    param.Value = numPaq;
                    listParam.Add(param);
                }
                {
                    // Declared as six characters, which bounds the licence values this procedure
                    // call is built for.
                    SqlParameter param = new SqlParameter("@licence", System.Data.SqlDbType.NVarChar, 6);
                    param.Value = appli.NumLicence;
                    listParam.Add(param);
                }
                {
                    SqlParameter param = new SqlParameter("@application", System.Data.SqlDbType.NVarChar, 255);
                    param.Value = _application;
                    listParam.Add(param);
                }
                {
                    SqlParameter param = new SqlParameter("@logiciel", System.Data.SqlDbType.NVarChar, 255);
                    // Same "name^licence" address form that GetMessagesToRecover compares against
                    // TYPEDEST.
                    param.Value = appli.NomApplication + "^" + appli.NumLicence;
                    listParam.Add(param);
                }
                {
                    // The stored procedure decides where to begin from this value instead of from
                    // APPLICATIONS.CURSEUR.
                    SqlParameter param = new SqlParameter("@startpoint", System.Data.SqlDbType.BigInt);
                    param.Value = startPoint;
                    listParam.Add(param);
                }

                // The procedure's first result table must return its columns in the order read
                // below: identifier, recipient, sender, date, body, numeric id.
                DataSet result = ClassSQL.ExecuteProcStockAvecRetour("LoadMessageToApplication", listParam);

                // La requête a échoué et la méthode précédente renvoit null (pas de DataSet)
                if (result != null && result.Tables.Count > 0)
                {
                    // On ajoute tous les messages de la requête dans la liste des messages a retourner.
                    for (int i = 0; i < result.Tables[0].Rows.Count; i++)
                    {
                        // Each row goes through the same parse steps as the other readers, so one
                        // bad date or id makes the method return null.
                        DataRow row = result.Tables[0].Rows[i];
                        message = new SynMessage();
                        message.IdMessage = row[0].ToString();
                        message.Destinataire = row[1].ToString();
                        message.Emetteur = row[2].ToString();
                        message.DateMessage = DateTime.Parse(row[3].ToString());
                        message.Message = row[4].ToString();
                        message.IdnumMessage = long.Parse(row[5].ToString());
                        list.Add(message);
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                return null;
            }
            return list;
        }

        /// <summary>
        /// Retourne le nombre de messages traités dont l'IDNUMMESSAGE est vide
        /// </summary>
        /// <param name="_Licence"></param>
        /// <returns></returns>
        public long GetNbMessagesTreatedNull(string _Licence)
        {

            // There is no try/catch here, so an exception from NbEnreg reaches the caller instead
            // of being logged and turned into zero as in GetNbMessagesSending.
            string sqlquery = "MESSAGESTRAITES";
            if (ClassConst.ModeWebService && ms_config.WSSeperateTable)
            {
                sqlquery += "_" + _Licence;
            }
            // Counts processed rows that were stored without a numeric message id.
            return ClassSQL.NbEnreg("SELECT COUNT(IDMESSAGE) FROM " + sqlquery + " WHERE IDNUMMESSAGE IS NULL");

        }


        /// <summary>
        /// Envoi le fichier .zip réprésentant la sauvegarde sur le serveur.
        /// </summary>
        /// <param name="_nomApplication"></param>
        /// <returns></returns>
        public bool StartingRemoteSynchro(string _nomApplication)
        {
            // Returns true on success and also when the server has no backup folder for the
            // licence; it returns false only after a caught exception.
            FTPTools ftpTools = new FTPTools();
            var nomLicence = "";
            var LocalFile = "";
            FormAttend formWait = new FormAttend("Téléchargement de la sauvegarde...");
            BackgroundWorker worker = new BackgroundWorker();
            // Extraction target is the parent of the resolved installation folder, so archive
            // entries are expected to carry that folder level in their own paths.
            string pathZip = Path.GetFullPath(Path.Combine(ClassConst.CheminVega("c:\\Vega5\\"), ".."));
            bool rst = true;
            // Stays at MinValue unless a downloaded file name parses as a date; that value is
            // later sent to the service as the backup date.
            DateTime dateFTP = DateTime.MinValue;

            WebServiceAccess wscom = new WebServiceAccess();
            string Licence = "";
            try
            {
                // The data service proxy is created on demand, then pointed at the configured URL
                // when one is set. An empty URL keeps the proxy's default endpoint.
                if (wscom.WS_Donnees == null)
                {
                    wscom.WS_Donnees = new ServiceDonnees();
                }
                TestDorsatix(wscom);
                if (ms_config.UrlDonnees != "")
                {
                    wscom.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                wscom.WS_Donnees.ApplicationEnregistre(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), Crypte.CrypteChaine(Licence, "abc123deaoezdf78", "abc123deaoezdf78"), false);

                // Licence becomes the name of the licence's folder under Sauvegarde_Vega on the
                // FTP server.
                Licence = get_Licence(_nomApplication);
                nomLicence = Licence + ClassConst.EXTENSIONZIP;
                // Empty entries are dropped from the split listing. A restore only starts when a
                // folder name equals the licence exactly.
                string[] listeDirectory = ftpTools.ListDirectories(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, "Sauvegarde_Vega").Split(new[] { FTPTools.CONST_FTP_FILE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                if (listeDirectory.Contains(Licence))
                {
                    formWait.Show();
                    try
                    {
                        string[] fichiersLicence = ftpTools.ListFileInDirectory(ms_config.FTPServer, ms_config.FTPLogin,
                            ms_config.FTPPassword, "Sauvegarde_Vega\\" + Licence).Split(new[] { FTPTools.CONST_FTP_FILE_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                        // Every file in the licence folder is downloaded, but LocalFile and
                        // dateFTP keep only the values of the last name in listing order.
                        // SendSaveOnSever empties the folder before each upload, so normally there
                        // is one file.
                        foreach (var chaineDateAvecZip in fichiersLicence)
                        {
                            LocalFile = Path.Combine(ClassConst.rep_binaire(false), chaineDateAvecZip);
                            // The name is expected as text, then "_", then date and time separated
                            // by "-", then an extension. The part between the first "_" and the
                            // first "." has "-" turned into a space and is parsed as "yyyyMMdd
                            // HHmmss". A name with no "_" makes the index access throw, which
                            // lands in the inner catch. A name that does not match the format
                            // leaves dateFTP at MinValue.
                            DateTime.TryParseExact(chaineDateAvecZip.Split('.')[0].Split('_')[1].Replace('-', ' '), "yyyyMMdd HHmmss", null, System.Globalization.DateTimeStyles.None, out dateFTP);
                            ftpTools.GetFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, chaineDateAvecZip, ClassConst.rep_binaire(false), "Sauvegarde_Vega\\" + Licence, true, true);
                        }
                    }
                    catch (Exception exp)
                    {
                        // A download failure returns false at once; the finally block of the outer
                        // try still closes and disposes the wait form.
                        rst = false;

                        Log.Ecrire("Erreur lors du téléchargment FTP du fichier " + nomLicence + " \n" + exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);

                        formWait.SetTexte("Erreur lors du téléchargement FTP de la sauvegarde...");
                        Thread.Sleep(5000);
                        return rst;
                    }

                    formWait.SetTexte("Décompression de la sauvegarde...");
                    // The existing data folder is renamed with a time suffix rather than deleted,
                    // so its contents are kept aside before the backup is unpacked.
                    if (Directory.Exists(ClassConst.rep_VegaFiles))
                    {
                        string newName = ClassConst.rep_VegaFiles.TrimEnd(Path.DirectorySeparatorChar);
                        newName += "-" + DateTime.Now.ToString("yyyy dd mm hh-mm");
                        Directory.Move(ClassConst.rep_VegaFiles, newName);
                    }
                    // An executable backup is run as an installer and the process is then killed.
                    // On this path NoteTreatedMessageOnServerAfterInstallation is never reached.
                    if (LocalFile.EndsWith(".exe"))
                    {
                        InstallArchiveVega5(LocalFile);
                        System.Windows.Forms.Application.Exit();
                        Process.GetCurrentProcess().Kill();
                    }
                    else
                    {
                        // The zip path is used for archives. While the background worker is busy,
                        // DoEvents keeps the UI thread processing messages so the wait form stays
                        // responsive.
                        using (ZipFile zip = new ZipFile(LocalFile))
                        {
                            worker.RunWorkerAsync();

                            while (worker.IsBusy)
                            {
                                System.Windows.Forms.Application.DoEvents();
                            }

                            // Files already present under the target folder are replaced without
                            // prompting.
                            zip.ExtractAll(pathZip, ExtractExistingFileAction.OverwriteSilently);
                        }
                        if (System.Windows.Forms.MessageBox.Show("Si vous faites une installation synchro distante, voulez vous récupérer une réservation d'un identifiant d'application?", "Réservation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        {
                            GetReservationRemoteSynchro();
                        }
                    }

                    // The backup date from the file name lets the server mark messages older than
                    // the backup as processed for this application.
                    NoteTreatedMessageOnServerAfterInstallation(_nomApplication, dateFTP);

                    formWait.SetTexte("Fin de la récupération de données...");
                    Thread.Sleep(3000);
                    formWait.Close();
                }
                else
                {
                    // No backup folder for this licence: the user is told, and rst remains true.
                    System.Windows.Forms.MessageBox.Show("Il n'y a pas de sauvegarde à récupérer pour cette licence sur le serveur.");
                }

            }
            catch (Exception exp)
            {
                // Any other failure, including errors from the web service, listing, extraction or
                // move, is reported on the wait form for five seconds and logged, and the method
                // returns false.
                rst = false;
                formWait.SetTexte("Erreur lors de la récupération de la sauvegarde...");
                Thread.Sleep(5000);
                Log.Ecrire("Erreur lors de la récupération de la sauvegarde sur le cloud \n" + exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);


            }
            finally
            {
                formWait.Close();
                formWait.Dispose();
            }
            return rst;
        }


        /// <summary>
        /// Static, and blocks the caller: it runs the downloaded installer, optionally gets a
        /// reservation, then runs the install batch. Each step starts only after the previous
        /// process has exited.
        /// </summary>
        public static void InstallArchiveVega5(string LocalFile)
        {
            Process processFtp = new Process();

            ProcessStartInfo startInfo = new ProcessStartInfo(LocalFile);
            // Shell execution lets the file's own association start it, which is needed to launch
            // an executable or batch file by path without redirected streams.
            startInfo.UseShellExecute = true;
            startInfo.RedirectStandardOutput = false;
            startInfo.RedirectStandardInput = false;
            startInfo.RedirectStandardError = false;
            startInfo.CreateNoWindow = true;
            startInfo.WorkingDirectory = "C:\\\\";
            startInfo.Arguments = "";
            // on lance le process.
            Process.Start(startInfo).WaitForExit();
            // When this fixed network file is present, a marker value is set through a static
            // setter before the reservation prompt.
            if (File.Exists("\\\\devserver.example\\Droits\\droits.txt"))
            {
                SetChezDorsatix("1234dorsatix5678");
            }

            // Same reservation prompt as in the zip branch of StartingRemoteSynchro, so both
            // restore paths offer it.
            if (System.Windows.Forms.MessageBox.Show("Si vous faites une installation synchro distante, voulez vous récupérer une réservation d'un identifiant d'application?", "Réservation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                GetReservationRemoteSynchro();
            }
            Process processBat = new Process();
            //Pour lancer le fichier bat


            ProcessStartInfo startInfo_bat = new ProcessStartInfo(@"C:\Vega5\outils\synchro\install\InstallVega5.bat");
            startInfo_bat.UseShellExecute = true;
            startInfo_bat.RedirectStandardOutput = false;
            startInfo_bat.RedirectStandardInput = false;
            startInfo_bat.RedirectStandardError = false;
            startInfo_bat.CreateNoWindow = true;
            startInfo_bat.WorkingDirectory = ClassConst.rep_Vega;
            startInfo_bat.Arguments = "";
            // The batch runs from the installation folder and is waited on; the caller kills the
            // process right after this method returns.
            Process.Start(startInfo_bat).WaitForExit();

        }

        /// <summary>
        /// Met à jour les messages déjà traités de l'applications (message qui vienent d'être téléchargers si non deja présents dans sa table courante)
        /// </summary>
        /// <param name="_Application"></param>
        /// <param name="_dateSave"></param>
        /// <param name="_idnumapplication"></param>
        /// <returns></returns>
        public bool NoteTreadtedMessage(string _Application, DateTime _dateSave, int _idnumapplication)
        {
            // Marks as processed for the application every message it would otherwise receive
            // again that is older than the backup date, then moves its cursor past them.
            bool bRetour = true;


            try
            {
                string Licence = get_Licence(_Application);

                // Left empty, so the query below adds no extra filter.
                string sqlquerycompl = "";

                long curseur = GetCurseur(_Application);

                string sqlquery = "MESSAGESTRAITES";
                string sqltablmsg = "MESSAGES";
                // Here only the separate-table setting is tested, not web-service mode as in the
                // readers above.
                if (ms_config.WSSeperateTable)
                {
                    sqlquery = sqlquery + "_" + Licence;
                    sqltablmsg = sqltablmsg + "_" + Licence;
                }

                // Copies into MESSAGESTRAITES the messages at or above the current cursor, dated
                // before _dateSave, not sent by the application, and addressed to its software
                // name or to itself. The date is written as a "dd-MM-yyyy HH:mm:ss" literal, so
                // SQL Server reads it according to the session's date format.
                bRetour = ClassSQL.Execute("INSERT INTO " + sqlquery + "(IDMESSAGE,APPLICATION,IDNUMMESSAGE,IDNUMAPPLICATION)\r\n                  \r\n                  SELECT m.IDMESSAGE,'" + EchapperChaineSql(_Application) + "',m.IDNUMMESSAGE," + _idnumapplication + " FROM " + sqltablmsg + " as m WHERE IDNUMMESSAGE >= " + curseur + " AND DATEMESSAGE < '" + _dateSave.ToString("dd-MM-yyyy HH:mm:ss") + "' \r\n                   AND EMETTEUR <> '" + EchapperChaineSql(_Application) + "' AND (TYPEDEST = '" + get_Logiciel(_Application) + "' OR TYPEDEST = '" + EchapperChaineSql(_Application) + "') \r\n                       " + sqlquerycompl + "");

                // The cursor is recomputed only after a successful insert, so a failed insert
                // leaves it where it was.
                if (bRetour)
                {
                    //On rèecalcule le curseur pour déclarer les messages traités comme tel.
                    RecalculCursor(_Application, Licence);

                }

            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                bRetour = false;
            }


            return bRetour;

        }

        /// <summary>
        /// Recalcul du curseur (sur le serveur ou le client)
        /// </summary>
        public bool RecalculCursor(string _Application, string Licence)
        {
            // Parameters are passed to the stored procedure instead of being put into SQL text, so
            // no escaping is needed here.
            Log.DebugEcrire(string.Format("On va recalculer pour l'application {0} de la licence {1}", _Application, Licence), true);
            List<SqlParameter> listeparam = new List<SqlParameter>();
            SqlParameter param = new SqlParameter("@Application", System.Data.SqlDbType.NVarChar);
            param.Value = _Application;
            listeparam.Add(param);
            SqlParameter param2 = new SqlParameter("@licence", System.Data.SqlDbType.NVarChar);
            param2.Value = Licence;
            listeparam.Add(param2);
            SqlParameter param3 = new SqlParameter("@logiciel ", System.Data.SqlDbType.VarChar, -1);
            // A size of -1 declares a VarChar(max) parameter.
            param3.Size = -1;
            param3.Value = get_NomLogiciel(_Application);
            listeparam.Add(param3);
            // The result is the stored procedure helper's success flag; exceptions are not caught
            // here.
            return ClassSQL.ExecuteProcStock("InitialCursor", listeparam);
        }

        /// <summary>
        /// Recalcul du curseur (sur le serveur ou le client)
        /// </summary>
        public void RecalculCursorOnServer(string application)
        {
            try
            {
                LogSAT.Debug("Demande de recalcul du curseur.", typeof(SynCom));
                // Asks the maintenance service to recompute the cursor on the server side, sending
                // the encrypted service password and a marker value read locally.
                var maintClient = CreateWcfMaintenanceClient();
                maintClient.RecalculCursor(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), application, GetChezDorsatix());

            }
            catch (Exception exp)
            {

                // Errors are only logged. The method returns nothing, so the caller cannot tell
                // whether the server recomputed the cursor.
                LogSAT.Fatal("Erreur dans la demande de recalul du curseur sur le serveur", exp, typeof(SynCom));
            }
        }

        public bool NoteTreadtedMessageSendBy(string _ApplicationSender)
        {
            bool bRetour = true;


            try
            {
                string Licence = get_Licence(_ApplicationSender);
                string sqlquerycompl = "";

                List<object[]> list = ClassSQL.ExecuteAvecRetour("(SELECT APPLICATION1 AS res FROM PARTAGES WHERE APPLICATION2 = '" + get_Logiciel(_ApplicationSender) + "') UNION (SELECT APPLICATION2 AS res FROM PARTAGES AS PARTAGES_1 WHERE APPLICATION1 =  '" + get_Logiciel(_ApplicationSender) + "');");
                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            sqlquerycompl += "OR EMETTEUR = '" + list[i][0] + "' ";

                            if (i != list.Count - 1)
                            {
                                sqlquerycompl += " OR ";
                            }

                        }

                    }
                }

                string sqlquery = "MESSAGESTRAITES";
                string sqltablmsg = "MESSAGES";
                if (ms_config.WSSeperateTable)
                {
                    sqlquery = sqlquery + "_" + Licence;
                    sqltablmsg = sqltablmsg + "_" + Licence;
                }

                // Every other application of the same licence gets the sender's messages marked as
                // processed; the sender itself is skipped. For example, with applications A, B and
                // C and sender A, rows are inserted for B and C only.
                List<SynApplicationMetier> apps = GetApplicationsByLicence(Licence);
                foreach (var app in apps)
                {
                    if (app.Get_NomApplicationMetier() == _ApplicationSender)
                    {
                        continue;
                    }

                    // The LEFT OUTER JOIN with "mt.IDNUMMESSAGE IS NULL" keeps only messages not
                    // yet marked for that application. Running the method twice therefore inserts
                    // nothing new the second time.
                    string request = "INSERT INTO " + sqlquery + "(IDMESSAGE,APPLICATION,IDNUMMESSAGE,IDNUMAPPLICATION)" +
                        "                  SELECT m.IDMESSAGE,'" + app.Get_NomApplicationMetier() + "',m.IDNUMMESSAGE," + app.IDNum + "\r\n" +
                        "                  FROM " + sqltablmsg + " as m " +
                        "                  LEFT OUTER JOIN " + sqlquery + " as mt ON mt.IDNUMMESSAGE=m.IDNUMMESSAGE AND mt.APPLICATION = '" + app.Get_NomApplicationMetier() + "'" +
                        "                  WHERE EMETTEUR = '" + EchapperChaineSql(_ApplicationSender) + "' AND mt.IDNUMMESSAGE IS NULL";
                    // &= keeps the loop going after a failed insert, but one failure makes the
                    // final result false.
                    bRetour &= ClassSQL.Execute(request);

                }
            }
            catch (Exception exp)
            {

                Log.Ecrire(exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                bRetour = false;
            }


            return bRetour;

        }

        /// <summary>
        /// Permet de sauvegarder le message comme étant traité pour l'application cliente (grâce au webservice);
        /// </summary>
        /// <param name="_nomApplication"></param>
        /// <param name="_DateSaveFTP"></param>
        public void NoteTreatedMessageOnServerAfterInstallation(string _nomApplication, DateTime _DateSaveFTP)
        {
            try
            {

                WebServiceAccess wscom = new WebServiceAccess();
                if (wscom.WS_Donnees == null)
                {
                    wscom.WS_Donnees = new ServiceDonnees();
                }
                TestDorsatix(wscom);
                if (ms_config.UrlDonnees != "")
                {
                    wscom.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Five minutes (300000 ms), because the server marks every message older than the
                // backup in a single call.
                wscom.WS_Donnees.Timeout = 300000;

                // A false answer is shown to the user and logged as a warning. An exception is
                // only logged, and nothing is returned to the caller in either case.
                if (!wscom.WS_Donnees.NoteTreatedMessageToInstallation(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), _nomApplication, _DateSaveFTP))
                {
                    System.Windows.Forms.MessageBox.Show("Impossible de marquer les messages traités aprés installation");
                    Log.Ecrire("Impossible de marquer les messages traités aprés installation ", Log.NIVEAULOG.WARN);
                }
            }
            catch (Exception exp)
            {

                Log.Ecrire("Erreur lorsdu marquage des messages traités aprés installation \n" + exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
            }

        }

        /// <summary>
        /// Envoie la sauvegarde sur le serveur FTP et signale la nouvelle sauvegarde au service de données
        /// </summary>
        /// <param name="_pathSaveZip"></param>
        /// <param name="_nomApplication"></param>
        /// <param name="_dateOfZip"></param>
        /// <returns></returns>
        public bool SendSaveOnSever(string _pathSaveZip, string _nomApplication, DateTime _dateOfZip)
        {
            // Returns false on any caught failure; the wait form is always closed and disposed in
            // finally.
            FTPTools ftpTools = new FTPTools();
            bool rst = true;
            var licence = "";
            FormAttend formWait = new FormAttend("Envoi de la sauvegarde...");

            string fullpath = "";
            WebServiceAccess wscom = new WebServiceAccess();
            try
            {
                licence = get_Licence(_nomApplication);
                // Same folder layout, Sauvegarde_Vega then the licence, that StartingRemoteSynchro
                // lists and downloads from.
                fullpath = "Sauvegarde_Vega" + FTPTools.CONST_FTP_SEPARATOR + licence;
                ftpTools.CheckIfFolderExistsAndCreateIfNot(ms_config.FTPServer, fullpath, ms_config.FTPLogin, ms_config.FTPPassword);
                //on supprime les anciennes sauvegardes 
                foreach (var filename in ftpTools.ListFileInDirectory(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, fullpath).Split(new[] { FTPTools.CONST_FTP_FILE_SEPARATOR }))
                {
                    if (!string.IsNullOrEmpty(filename))
                        ftpTools.DeleteFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, filename, fullpath, true);
                }

                // Uploaded after the deletions, which is why the restore side can take the last
                // listed file as the backup.
                ftpTools.SendFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, _pathSaveZip, true, fullpath, true);

                formWait.SetTexte("Fin de l'envoi de la sauvegarde...");
                Thread.Sleep(1000);
                formWait.SetTexte("Suppression des messages sauvegardés antérieurs...");
                if (wscom.WS_Donnees == null)
                {
                    wscom.WS_Donnees = new ServiceDonnees();
                }
                TestDorsatix(wscom);
                if (ms_config.UrlDonnees != "")
                {
                    wscom.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Tells the data service that a new backup exists for the licence, along with the
                // zip's date. Here the licence is sent as is, not encrypted.
                wscom.WS_Donnees.UploadNewVegaSave(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), licence, _dateOfZip);
            }
            catch (Exception exp)
            {
                rst = false;
                formWait.SetTexte("Erreur lors de l'envoi de la sauvegarde...");
                Thread.Sleep(5000);
                Log.Ecrire("Erreur lors de l'envoi de la sauvegarde sur le cloud \n" + exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
            }
            finally
            {
                formWait.Close();
                formWait.Dispose();
            }
            return rst;
        }

        /// <summary>
        /// Supprime les messages sauvegardés antérieurs à la date donnée
        /// </summary>
        /// <param name="_licence"></param>
        /// <param name="_date"></param>
        /// <param name="_test"></param>
        /// <returns></returns>
        public bool DeleteSavedMessages(string _licence, DateTime _date, bool _test)
        {
            bool ret = true;
            string endtable = "";
            try
            {
                // The test flag puts "TEST_" before the licence in the table name; the table lives
                // in the SYNBASE_SAUVEGARDE database.
                if (_test) endtable = "TEST_";
                // Removes saved messages strictly older than _date. The date literal uses the same
                // "dd-MM-yyyy HH:mm:ss" form as NoteTreadtedMessage.
                ret = ClassSQL.Execute("DELETE FROM SYNBASE_SAUVEGARDE.dbo.MESSAGES_" + endtable + _licence + " WHERE DATEMESSAGE < '" + _date.ToString("dd-MM-yyyy HH:mm:ss") + "';");

            }
            catch (Exception e)
            {
                ret = false;
                Log.Ecrire(e.Message + "\n" + e.StackTrace, Log.NIVEAULOG.ERROR);
            }
            return ret;
        }

        /// <summary>
        /// Télécharge le messages de sauvegardes pour la première synchro
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        public string GetMessagesSauvegardes(string _licence, bool _test)
        {
            string liste = "";
            string texte = "";
            string endtable = "";
            try
            {
                if (_test) endtable = "TEST_";
                // _licence is a string, so the numeric format leaves it unchanged and the table
                // name uses the licence exactly as passed. A missing table gives an empty string
                // rather than an error.
                if (!ClassSQL.TableExist("SYNBASE_SAUVEGARDE.dbo.MESSAGES_" + endtable + string.Format("{0:000000}", _licence)))
                {
                    return "";
                }

                Log.wsEcrire("Demande des messages de sauvegarde pour la licence " + _licence + " ", Log.NIVEAULOG.INFO);

                List<object[]> listReturn = ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE \r\n                  FROM SYNBASE_SAUVEGARDE.dbo.MESSAGES_" + endtable + string.Format("{0:000000}", _licence) + " ;");
                if (listReturn != null)
                {
                    int count = listReturn.Count;
                    Log.wsEcrire("On a récupérés " + count + " messages sauvegardés ", Log.NIVEAULOG.INFO);
                    for (int i = 0; i < count; i++)
                    {
                        // Each saved row holds a full XML document, and the MESSAGE bodies are
                        // concatenated in the order the query returns them.
                        texte = listReturn[i][4].ToString();
                        liste += texte;
                    }
                    if (liste != "")
                    {
                        string entete = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
                        string fin = "</SyncCom>";
                        // Every copy of the XML declaration and SyncCom wrapper is removed,
                        // leaving a run of message elements. For example, two rows holding the
                        // wrapper around "<message>a</message>" and "<message>b</message>" give
                        // "<message>a</message><message>b</message>". GetMessageSaved splits this
                        // format again.
                        liste = liste.Replace(entete, "");
                        liste = liste.Replace(fin, "");
                    }
                    else
                    {
                        Log.wsEcrire("Pas de message sauvegardés pour la licence " + _licence + " ", Log.NIVEAULOG.INFO);
                    }
                }
                Log.wsEcrire("Fin de la demande des messages de sauvegarde pour la licence " + _licence + " ", Log.NIVEAULOG.INFO);
            }
            catch (Exception e)
            {
                Log.Ecrire(e.Message + "\n" + e.StackTrace, Log.NIVEAULOG.ERROR);
            }
            // On an exception the method returns whatever had been built so far, usually an empty
            // string.
            return liste;
        }

        /// <summary>
        /// Permet de retélécharger les anciens messages lors de l'installation distante
        /// </summary>
        /// <param name="_nomApplication"></param>
        /// <param name="_waitingForm">Le formulaire de sauvegarde en avant plan</param>
        /// <returns></returns>
        public bool GetMessageSaved(string _nomApplication, FormAttend _waitingForm)
        {
            string messageENTETE = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";

            string messageFIN = "</SyncCom>";
            string messageFIN_UN_MESSSAGE = "</message>";

            // Scan position in the decrypted text. Together with buffSB it cuts the stream into
            // single messages.
            int indiceLastMessageRecupered = 0;
            string messages = "";
            StringBuilder buffSB = new StringBuilder();
            string licence;
            bool rst = true;
            byte[] bin = null;
            string fichier = "";
            WebServiceAccess wscom = new WebServiceAccess();
            try
            {


                licence = get_Licence(_nomApplication);
                if (wscom.WS_Donnees == null)
                {
                    wscom.WS_Donnees = new ServiceDonnees();
                }
                TestDorsatix(wscom);
                if (ms_config.UrlDonnees != "")
                {
                    wscom.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                wscom.WS_Donnees.Timeout = 300000;
                // The service compresses the payload; decompression and decryption below must
                // follow in this order to get back the text built by GetMessagesSauvegardes.
                var msgs = wscom.WS_Donnees.GetMessagesToStarting(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), Crypte.CrypteChaine(licence, "abc123deaoezdf78", "abc123deaoezdf78"), EnumCompressionType.Compress);
                string str = Compression.Decompress(msgs, BravaTor.EnumCompressionType.DontCompress);
                str = Crypte.DeCrypteChaine(str, Const.GetKey("abcdefg12345hi67"), Const.GetVector("abcdefg12345hi67"), false);
                // fromWS stays true while the saved messages are posted and is reset after the
                // session ends or on an early return.
                fromWS = true;
                if (str != "")
                {
                    // Every message posted in the loop falls between this session start and
                    // MessageSessionFin.
                    MessageSessionDebute();
                    // Reads one character at a time, so a message is cut as soon as its closing
                    // tag has been added to the buffer.
                    for (; indiceLastMessageRecupered < str.Length; ++indiceLastMessageRecupered)
                    {
                        buffSB.Append(str[indiceLastMessageRecupered]);
                        // "</message>" is 10 characters, so the buffer's last 10 characters are
                        // compared with it. For example, "<message>x</message>" has length 20,
                        // passes the length test and ends with the tag, so it becomes one message.
                        // Text after the last closing tag is never posted.
                        if (buffSB.Length > 11 && (buffSB.ToString().Substring(buffSB.Length - 10, 10)).Equals(messageFIN_UN_MESSSAGE))
                        {
                            // The saved messages had their wrapper removed, so each one is wrapped
                            // again to form a full document for the XML loader.
                            messages = messageENTETE + buffSB.ToString() + messageFIN;
                            xml_RAZMessage();
                            xml_LoadMessage(messages);
                            // The first field before "^" is both the command key and, for binary
                            // messages, the file name.
                            fichier = xml_getMessages().Split('^')[0];

                            // Signature checks and InsertTraite are turned off for each replayed
                            // message and turned back on after posting it or on an early return.
                            ClassConst.VerifieSignature = false;
                            InsertTraite = false;
                            //Verifie si il y a des fichiers binaire et les télécharge
                            if (xml_getCommand(fichier).ToUpper() == "BINAIRE_Add".ToUpper())
                            {
                                try
                                {
                                    bin = null;
                                    // The file contents come from the service before the message
                                    // is posted, so the file exists when the message is handled.
                                    bin = wscom.WS_Donnees.GetFichierBinSaved(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "abc123deaoezdf78", "abc123deaoezdf78"), fichier);

                                    string cheminFichier = ClassConst.rep_binaire(false) + fichier;
                                    // The name comes from the payload. Any name resolving outside
                                    // the binary folder stops the whole replay and returns false.
                                    if (!EstDansDossier(ClassConst.rep_binaire(false), cheminFichier))
                                    {
                                        Log.EcrireSynchroDistante("Nom de fichier binaire invalide : " + fichier, Log.NIVEAULOG.ERROR);
                                        InsertTraite = true;
                                        ClassConst.VerifieSignature = true;
                                        fromWS = false;
                                        return false;
                                    }
                                    // FileMode.Create replaces an existing file of the same name.
                                    FileStream fstr = new FileStream(cheminFichier, FileMode.Create);
                                    fstr.Write(bin, 0, bin.Length);
                                    fstr.Close();
                                }
                                catch (Exception exp)
                                {
                                    Log.EcrireSynchroDistante("Impossible de télécharger \n" + exp.Message + messages, Log.NIVEAULOG.ERROR);
                                    InsertTraite = true;
                                    ClassConst.VerifieSignature = true;
                                    fromWS = false;
                                    return false;
                                }
                            }
                            MessagePoste(_nomApplication, messages);
                            InsertTraite = true;
                            ClassConst.VerifieSignature = true;
                            // The buffer is cleared so the next message starts fresh.
                            buffSB.Remove(0, buffSB.Length);
                        }
                    }

                    MessageSessionFin("");
                    fromWS = false;
                }
            }
            catch (Exception exp)
            {


                // Failures are shown on the caller's wait form for five seconds, then logged, and
                // the method returns false.
                _waitingForm.SetTexte("Erreur lors de la récupération des messages...");
                Thread.Sleep(5000);
                Log.Ecrire("Erreur lors de la récupération des messages de démmarage \n" + exp.StackTrace + "\n" + exp.Message + "\n" + exp.Source, Log.NIVEAULOG.ERROR);
                rst = false;
            }
            return rst;
        }

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une requête SQL
        /// </summary>
        /// <param name="_valeur"></param>
        /// <returns></returns>
        private static string EchapperChaineSql(string _valeur)
        {
            // Doubles each apostrophe so the value stays a single literal in SQL text; for example
            // "l'app" becomes "l''app". A null input returns null, which string concatenation then
            // treats as an empty string.
            return _valeur == null ? null : _valeur.Replace("'", "''");
        }

        /// <summary>
        /// Vérifie que le chemin reste dans le dossier donné
        /// </summary>
        /// <param name="_dossier"></param>
        /// <param name="_chemin"></param>
        /// <returns></returns>
        private static bool EstDansDossier(string _dossier, string _chemin)
        {
            // GetFullPath resolves relative parts, and an empty or null folder falls back to the
            // current directory.
            string dossierComplet = Path.GetFullPath(string.IsNullOrEmpty(_dossier) ? "." : _dossier);
            if (!dossierComplet.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dossierComplet = (Path.GetDirectoryName(dossierComplet) ?? dossierComplet).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
            string cheminComplet = Path.GetFullPath(_chemin);
            // ".." segments are already resolved, so a name like "..\autre.dat" under a folder
            // "C:\app\bin\" becomes "C:\app\autre.dat" and fails the prefix test. The comparison
            // ignores case, and the folder path itself is rejected because the result must be
            // strictly longer than the prefix.
            return cheminComplet.StartsWith(dossierComplet, StringComparison.OrdinalIgnoreCase)
                && cheminComplet.Length > dossierComplet.Length;
        }
    }
}
