/*
 * Builds per-destination export files out of synchronisation messages, and keeps record locks both
 * in the local LOCKENREGISTREMENT table and on the remote data web service. AddMessageInExport
 * appends one message per call and gathers the binaries of BINAIRE_Add messages into the shared
 * _BinariesExportZip. The export is then closed by EndExportTranfertLocalInSingleFile,
 * EndExportVMOnServer or EndExportVMLocal; these use CreateFileVM3Export to turn the comma-joined
 * JSON into one document and SaveBinariesZip to write the zip. State shared across calls is the
 * single-file flag, the export type, the pending export file name and target, and the zip.
 * Creating a lock tries the server first and falls back to a local row, which
 * SendLockRecordingSaveInLocal later pushes and deletes; the unlock and check methods bring the
 * local table in line with the server's answer.
 */
using SynXML;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Linq;
using System.Runtime.InteropServices;
using RensaVan;
using SynSecure;
using BravaTor;
using ElsaNor;
using BravaTor.DataParsing;
using SynConst;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ionic.Zlib;

namespace syncom
{  
    /// <summary>
    /// Classe principale de l'objet de synchronisation.
    /// </summary>
    public partial class SynCom : Isyncom
    {



        /// <summary>
        /// Ajout d'un message dans le fichier d'export.
        /// </summary>
        string AddMessageInExport(SynMessage unMessage)
        {
            
           
            // Every export file and every copied binary goes under the export subdirectory of this
            // base folder, and the End methods look for them there. Each call returns "OK" or a
            // French error text instead of throwing.
            string _str_path = BravaTor.ClassConst.rep_binaire(false);
            System.IO.StreamWriter sw = null;
            try
            {
               
                _str_path = System.IO.Path.Combine(_str_path,BravaTor.ClassConst.rep_ExportDirectory);
              
               
                if (!System.IO.Directory.Exists(_str_path))
                {
                    System.IO.Directory.CreateDirectory(_str_path);
                }

               // Resetting and then loading the message into this object's own XML state must come
               // first: in the multi-file branch, xml_getCommand reads the command from the
               // message loaded here.
               xml_RAZMessage();
               xml_LoadMessage(unMessage.Message);

                if (ms_bo_ExportInSingleFile)
                {
                    // The writer opens in append mode, so each call adds to "export_" plus the
                    // destination name and the file grows until an End method reads it. The file
                    // is created on the first call.
                    sw = new System.IO.StreamWriter(System.IO.Path.Combine(_str_path, "export_" + unMessage.Destinataire), true);

                    // Both sides are upper-cased, so the method name matches BINAIRE_Add in any
                    // letter case.
                    if (unMessage.GetMethode().ToUpper() == "BINAIRE_Add".ToUpper())
                    {
                        // A separate SynXML instance parses the binary message, so the message
                        // already loaded into this object stays as it is.
                        SynXML.SynXML ssxml = new SynXML.SynXML();

                        ssxml.xml_RAZMessage();
                        ssxml.xml_LoadMessages(unMessage.message);

                        // The zip is created once, on the first binary message, and then reused by
                        // later calls, so it gathers the binaries of every BINAIRE_Add message
                        // until SaveBinariesZip writes it.
                        if (_BinariesExportZip == null)
                        {
                            _BinariesExportZip = new ZipFile();
                            // Zip64 is only used when the archive size needs it, and UTF-8 is only
                            // used for entry names that need it. BestSpeed trades archive size for
                            // speed, and a threshold of -1 turns off DotNetZip's parallel deflate.
                            _BinariesExportZip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                            _BinariesExportZip.CompressionLevel = CompressionLevel.BestSpeed;
                            _BinariesExportZip.AlternateEncodingUsage = ZipOption.AsNecessary;
                            _BinariesExportZip.AlternateEncoding = Encoding.UTF8;
                            _BinariesExportZip.ParallelDeflateThreshold = -1;
                        }

                        // The FICHIER item of the message holds the path of the binary on disk.
                        // That path is only checked for existence, so a relative path is resolved
                        // against the current directory.
                        string _fichier = ssxml.xml_getValue(unMessage.idMessage, "FICHIER");
                        if( System.IO.File.Exists( _fichier ) )
                        {
                            // The binary is copied into the export area under the message id.
                            // File.Copy throws if that name already exists, and the catch below
                            // then closes the export file and returns the error text.
                            System.IO.File.Copy(_fichier, System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), BravaTor.ClassConst.rep_ExportDirectory + unMessage.idMessage));
                            // The path built for the copy is added at the root of the archive
                            // because the directory-in-archive argument is empty. DotNetZip reads
                            // the file content when the zip is saved, not when the file is added.
                            _BinariesExportZip.AddFile(System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), BravaTor.ClassConst.rep_ExportDirectory + unMessage.idMessage), "");
                        }
                        else
                        {
                            // If the binary is missing, the message is logged and skipped: nothing
                            // is written to the export file, the writer is closed, and the caller
                            // still gets "OK".
                            Log.Ecrire("Impossible de trouver le binaire " + _fichier + " pour le message " + unMessage.idMessage + ".", Log.NIVEAULOG.MESSAGEINFORMATION);
                            LogSAT.Warn("Impossible de trouver le binaire " + _fichier + " pour le message " + unMessage.idMessage + ".", typeof(SynCom));
                            sw.Close();
                            return "OK";
                        }
                    }
                    

                    // Both VM3 export types write JSON. The message body is converted first, and
                    // then the whole SynMessage object is serialised with a trailing comma, giving
                    // for example "{a},{b}," after two calls. CreateFileVM3Export later trims that
                    // last comma. Any other export type appends the XML wrapped in a "message"
                    // node, with no separator.
                    if (ms_ExportType == ExportType.VM3LOCAL || ms_ExportType == ExportType.VM3SENDONSERVER)
                    {                      
                        unMessage.Message = BravaTor.DataParsing.XMLJson.XMLToJsonForTitan(unMessage.Message);
                      
                        var message = JsonConvert.SerializeObject(unMessage) + ",";
                  
                        sw.Write(message );
                    }
                    else
                        sw.Write(SynXML.SynXML.EncapsulateNode (unMessage.Message,"message"));
                    sw.Flush();
                    sw.Close();
                }
                else
                {
                    // With one file per command, the name also carries the command read from the
                    // loaded message, for example "export_" plus the destination, "_" and the
                    // command. The body is always converted to JSON with a trailing comma,
                    // whatever the export type.
                    sw = new System.IO.StreamWriter(System.IO.Path.Combine(_str_path, "export_" + unMessage.Destinataire + "_" + xml_getCommand(unMessage.IdMessage)), true);
                    sw.Write(BravaTor.DataParsing.XMLJson.XMLToJsonForTitan(unMessage.Message) + ",");
                    sw.Flush();
                    sw.Close();

                }
                return "OK";
            }
            catch (System.Exception e)
            {
                // The writer may still be open if the exception came from the binary copy or from
                // the write. Closing it here releases the file, so the next call can append to it.
                if (sw != null)
                    sw.Close();
                Log.Ecrire("erreur pour " + unMessage.Destinataire + " : " + e.Message + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERREUR );
                LogSAT.Fatal("erreur pour " + unMessage.Destinataire + " : " + e.Message, e, typeof(SynCom));
                return "Impossible d'ajouter ce message pour synchronisation";
            }
            
        }

        /// <summary>
        /// Tells the target named by ms_str_MontparnasseCible that the export file
        /// ms_str_FileExportName is complete, then clears both fields.
        /// </summary>
        private void EndExportTranfertLocalInSingleFile()
        {
            // GetIPMontparnasse turns the target name kept from the export into the address used
            // in the notification URL.
            string _str_ip = GetIPMontparnasse(ms_str_MontparnasseCible);

            Log.EcrireSynchroLocalEmission("EndExportTranfertLocalInSingleFile", Log.NIVEAULOG.MESSAGEINFORMATION);
            BravaTor.LogSAT.Info("On a fini de créer le fichier d'export de message pour " + ms_str_MontparnasseCible, typeof(SynCom));

            // The file name is URL-encoded into the query string of the EXPORTFILEREADY request,
            // sent to the ClassConst.PortWebServerGare port. Both fields are cleared only after
            // the request, so they must stay set until then.
            httprequete("http://" + _str_ip + ":" + ClassConst.PortWebServerGare + "/EXPORTFILEREADY?" + System.Web.HttpUtility.UrlEncode(ms_str_FileExportName));
            ms_str_FileExportName = "";
            ms_str_MontparnasseCible = "";
        }

        /// <summary>
        /// Wraps the export file, saves the binaries zip, uploads the export, and then uploads the
        /// binaries if there are any. It returns false if an upload fails or anything throws.
        /// </summary>
        private bool EndExportVMOnServer(string _str_application,string _str_emetteur)
        {
            try
            {
                bool _bo_return = true;


                // The JSON wrapping has to happen before the file bytes are read for the upload.
                // If the export file does not exist, the exception ends in the catch below and the
                // method returns false.
                string _str_Path = CreateFileVM3Export(_str_application);

                // This yields an empty string when no binary message was exported in this run, and
                // the binaries upload is then skipped.
                string _FileBinaries = SaveBinariesZip(_str_application);

                // Every web service call in this file is prepared in the same way: a new
                // WebServiceAccess, a data service created if none exists, TestDorsatix, and then
                // the configured URL applied only when it is not empty.
                WebServiceAccess wsApi = new WebServiceAccess();

                if (wsApi.WS_Donnees == null)
                    wsApi.WS_Donnees = new ServiceDonnees();

                TestDorsatix(wsApi);

                if (ms_config.UrlDonnees != "")
                    wsApi.SeturlWsDonnees(ms_config.UrlDonnees);


                // The web service password is encrypted with CLE_CRYPTAGE_WS, used as both key
                // arguments, before it is sent. The licence comes from the sender, and the
                // configured server IP goes with the file bytes.
                _bo_return = wsApi.WS_Donnees.VM3_UploadInitialExportWithIP(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), get_Licence(_str_emetteur), File.ReadAllBytes(_str_Path), ms_config.IpServeur);

               
                BravaTor.LogSAT.Info("On a fini de créer le fichier d'export VegaMobile 3 sur le serveur distant.", typeof(SynCom));


                // The binaries are uploaded only when the main export went through, so a failed
                // export never leaves a binaries upload on the server without its export.
                if (_bo_return && !String.IsNullOrEmpty(_FileBinaries))
                {
                   _bo_return = wsApi.WS_Donnees.VM3_UploadInitialExportBinaries(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), get_Licence(_str_emetteur), File.ReadAllBytes(_FileBinaries));
                }
               
                return _bo_return;
            }
            catch (Exception ex)
            {
                BravaTor.LogSAT.Fatal("Erreur lors de la fin de l'export de VM3 sur le serveur", ex, typeof(SynCom));
                return false;
            }
        }

        /// <summary>
        /// Writes the shared zip to "export_" plus the application plus ClassConst.EXTENSIONZIP in
        /// the export directory, and returns that path. It returns an empty string when no binary
        /// was added.
        /// </summary>
        private static string SaveBinariesZip(string _str_application)
        {
            string _FileBinaries = "";
            if (_BinariesExportZip != null)
            {

                _FileBinaries = System.IO.Path.Combine(System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), BravaTor.ClassConst.rep_ExportDirectory), "export_" + _str_application + ClassConst.EXTENSIONZIP);
                // The files are deleted only after Save, because Save is when DotNetZip reads the
                // copied binaries added earlier.
                _BinariesExportZip.Save(_FileBinaries);


                //on efface tous les fichiers qui ne sont pas terminés par l'application, comme ca on garde que le fichier fraichement venue et pas le précédent.

                foreach (string _s in System.IO.Directory.GetFiles(System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), BravaTor.ClassConst.rep_ExportDirectory)))
                {
                    // The test runs on the full path, so the JSON export and the zip of this
                    // application both contain "export_" plus the application and are kept. The
                    // copied binaries and the exports of other destinations are deleted.
                    if (!_s.Contains("export_" + _str_application))
                        System.IO.File.Delete(_s);
                }
            }

            return _FileBinaries;
        }

        /// <summary>
        /// Turns the comma-joined content of "export_" plus the application into one JSON document
        /// and returns its path. A missing file makes the StreamReader throw, and the exception
        /// goes to the caller.
        /// </summary>
        private string CreateFileVM3Export(string _str_application)
        {
            string _str_path = BravaTor.ClassConst.rep_binaire(false);

            string _str_filepath = "", _str_content="";

            _str_filepath = System.IO.Path.Combine(System.IO.Path.Combine(_str_path, BravaTor.ClassConst.rep_ExportDirectory), "export_" + _str_application);

            //lecture du fichier d'export.
            System.IO.StreamReader sr = new System.IO.StreamReader(_str_filepath);
            _str_content = sr.ReadToEnd();
            sr.Close();

            // If the wrapper prefix is already in the file, the file is returned unchanged. This
            // makes a second call safe: without this test the content would be wrapped twice.
            if (_str_content.Contains("{ \"Export\": ["))
            {
                LogSAT.Warn("Attention l'export VM3 a déja été crée auparavant.", typeof(SynCom));
                return _str_filepath;
            }


            // Only trailing commas are removed. For example, "{x},{y}," becomes "{ \"Export\":
            // [{x},{y}]}", and an empty file becomes "{ \"Export\": []}".
            _str_content = "{ \"Export\": [" + _str_content.TrimEnd(new char[] { ',' }) + "]}";

            System.IO.StreamWriter sw = new System.IO.StreamWriter(_str_filepath, false);
            sw.Write(_str_content);
            sw.Flush();
            sw.Close();

            return _str_filepath;
        }

        /// <summary>
        /// Hands the local export on as BINAIRE_Add messages instead of uploading it: one message
        /// for the whole file in single-file mode, or one stored message per export file otherwise.
        /// </summary>
        private void EndExportVMLocal(string _str_application, string _str_emetteur)
        {
            string _str_path = BravaTor.ClassConst.rep_binaire(false);
            string _str_filepath="", _str_message ="";

            if (ms_bo_ExportInSingleFile)
            {
                // The new GUID is used three times: as the message id, as the name of the copy in
                // the binary folder, and as the key in the EXPORTINITIAL download URL.
                string _GuidMessage = Guid.NewGuid().ToString();

                // An empty ms_str_FileExportName means the export was built by AddMessageInExport
                // and still has to be wrapped. Otherwise the direct-export file named there is
                // used as it is.
                if (String.IsNullOrEmpty(ms_str_FileExportName))
                {
                    _str_filepath = CreateFileVM3Export(_str_application);
                }
                else
                {
                    //Pour l'export direct.
                    _str_filepath = ms_str_FileExportName;
                }


                string _str_copie = System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), _GuidMessage);
                // The copy lives in the binary folder under the GUID, so the original can be
                // deleted at the end of this method while the message still points at an existing
                // file.
                System.IO.File.Copy(_str_filepath, _str_copie);

                //on crée le message binaire permettant de synchroniser l'export.
                xml_RAZMessage();
                // The builder is reset first so that only this message is in the XML. The version
                // "0.1" and the application go into the message as the other messages here do.
                xml_addMessage(_GuidMessage, _str_emetteur, "0.1", _str_application, "", "BINAIRE_Add", (int)BravaTor.ClassConst.LIBELLEBOOL.VRAI, false);
                xml_addItem(_GuidMessage, "FICHIER", _str_copie, ((int)BravaTor.ClassConst.IMPORTANCEMESSAGE.HMESSAGE + ""));
                // The EXPORTINITIAL item gives a URL on port 5050 of the configured server, with
                // the GUID as query, for fetching this export.
                xml_addItem(_GuidMessage, "EXPORTINITIAL", "http://" + ms_config.IpServeur + ":5050/GETEXPORTFILE?" + _GuidMessage, ((int)BravaTor.ClassConst.IMPORTANCEMESSAGE.HMESSAGE + ""));
                _str_message = xml_getXML();
                // The export message id is recorded in the configuration before the message is
                // posted.
                ms_config.SetMessageExport(_GuidMessage);

    

                //on poste le message binaire permettant de synchroniser l'export.
                MessagePoste(_str_emetteur, _str_message, false);



            }
            else
            {
                // Each file found in the export directory becomes its own message, including files
                // from earlier exports that are still there.
                foreach (string _file in System.IO.Directory.GetFiles(System.IO.Path.Combine(_str_path, BravaTor.ClassConst.rep_ExportDirectory)))
                {

                    string _GuidMessage = Guid.NewGuid().ToString();

                    // The file is copied to the binary folder under the new GUID, while the
                    // FICHIER item below keeps the path of the file in the export directory.
                    System.IO.File.Copy(_file, System.IO.Path.Combine(BravaTor.ClassConst.rep_binaire(false), _GuidMessage));

                    //on crée le message binaire permettant de synchroniser l'export.
                    xml_RAZMessage();
                    xml_addMessage(_GuidMessage, _str_emetteur, "0.1", _str_application, "", "BINAIRE_Add", (int)BravaTor.ClassConst.LIBELLEBOOL.VRAI, false);
                    xml_addItem(_GuidMessage, "FICHIER", _file, ((int)BravaTor.ClassConst.IMPORTANCEMESSAGE.HMESSAGE + ""));
                    _str_message = xml_getXML();

                    SynMessage message = new SynMessage(_GuidMessage, _str_emetteur, _str_application, _str_message,null);
                    // Here the message is stored through Enregistre instead of being posted with
                    // MessagePoste, as the single-file branch does.
                    message.Enregistre(false, true, false, "", true);

                }
            }

            // Only the single-file branch sets this path, so in multi-file mode the export files
            // are left in place. In the direct-export case, the file named by
            // ms_str_FileExportName is deleted too.
            if (!String.IsNullOrEmpty(_str_filepath))
                File.Delete(_str_filepath );
            
        }


        #region MANAGE LOCK RECORDING
            
        /// <summary>
        /// Creates a lock on the server and falls back to a local row when the server refuses it.
        /// It returns the lock GUID when either store accepted it, or an empty string.
        /// </summary>
        public string SendLockRecordingOnServer(string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File)
        {
            try
            {
                WebServiceAccess wsApi = new WebServiceAccess();

                if (wsApi.WS_Donnees == null)
                    wsApi.WS_Donnees = new ServiceDonnees();

                TestDorsatix(wsApi);

                if (ms_config.UrlDonnees != "")
                    wsApi.SeturlWsDonnees(ms_config.UrlDonnees);

                // The GUID is created here, not by the server, so the same id names the lock on
                // the server and in the local fallback row. SendLockRecordingSaveInLocal later
                // sends that id to the server again.
                Guid _gd_idlock = Guid.NewGuid();

                LogSAT.Debug("L'enregistrement " + _ID_Recording + " du fichier " + _HF_File + " est locké pour " + _dest + " par " + _sender , typeof(SynCom)); 
                
                // Each text argument is encrypted separately with CLE_CRYPTAGE_WS. The date is the
                // local time at the moment of the call.
                bool _bo_return = wsApi.WS_Donnees.LOCK_AddLockRecording(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_gd_idlock.ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_sender, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_dest, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_ID_Recording, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_HF_File, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,Crypte.CrypteChaine(_Path_File, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    ,System.DateTime.Now);



                if (!_bo_return)
                {
                    LogSAT.Error("Impossible d'enregistrer le lock d'enregistrement sur le serveur distant : enregistrement " + _ID_Recording + " du fichier " + _HF_File + " est locké pour " + _dest + " par " + _sender, typeof(SynCom ));
                    // The local row is stored with Unlock=0, which is the condition
                    // SendLockRecordingSaveInLocal selects on when it later pushes pending locks
                    // to the server.
                    _bo_return=ClassSQL.Execute(String.Format  (@"INSERT INTO LOCKENREGISTREMENT
                         (
                    ID_LOCK
                    ,Emetteur
                   ,Destinataire
                   ,ID_Enregistrement
                   ,HF_Fichier
                   ,Chemin_Fichier
                   ,Date
                   ,Unlock)
                    VALUES
                    ('{0}',
                    '{1}',
                    '{2}',
                    '{3}',
                    '{4}',
                    '{5}',
                    '{6}',
                    0
                    )
                    "
                  ,_gd_idlock
                  ,EchapperChaineSql(_sender)                               
                  ,EchapperChaineSql(_dest)
                  ,EchapperChaineSql(_ID_Recording)
                  ,EchapperChaineSql(_HF_File)
                  ,EchapperChaineSql(_Path_File)
                  , System.DateTime.Now
                  ));

                    // This lock log line is written before the insert result is checked, so it
                    // appears even when the local insert failed.
                    Log.EcrireLock(String.Format("Enregistrement en local du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}."
                    , _gd_idlock
                    , _ID_Recording
                    , _HF_File
                    , _Path_File
                    , _sender
                    , _dest), Log.NIVEAULOG.MESSAGEWARNING);

                    if (!_bo_return)
                        LogSAT.Error("Impossible d'enregistrer le lock d'enregistrement en local : enregistrement " + _ID_Recording + " du fichier " + _HF_File + " est locké pour " + _dest + " par " + _sender, typeof(SynCom));
                }

                else
                {
                    LogSAT.Debug("Enregistrement du lock d'enregistrement sur le serveur distant OK : enregistrement " + _ID_Recording + " du fichier " + _HF_File + " est locké pour " + _dest + " par " + _sender, typeof(SynCom));
                }
                // The result is the server outcome or, if the server refused, the local insert
                // outcome.
                if (_bo_return)
                    return _gd_idlock.ToString();
                else
                    return "";
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de l'insertion d'un lock d'enregistrement : enregistrement " + _ID_Recording + " du fichier " + _HF_File + " est locké pour " + _dest + " par " + _sender, e, typeof(SynCom));
                Log.EcrireSynchroDistante("SendLockRecordingOnServer : " + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return "";
            }
            


        }

        /// <summary>
        /// Stores a lock only in the local table, with the date from ClassSQL.Maintenant(). It
        /// returns the new lock GUID on success, or an empty string on failure or exception.
        /// </summary>
        public string SaveLockRecordingLocal(string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File)
        {
         
            try {
                Guid _gd_idlock = Guid.NewGuid();

                if (ClassSQL.Execute(String.Format(@"INSERT INTO LOCKENREGISTREMENT
                         (
                    ID_LOCK
                    ,Emetteur
                   ,Destinataire
                   ,ID_Enregistrement
                   ,HF_Fichier
                   ,Chemin_Fichier
                   ,Date
                   ,Unlock)
                    VALUES
                    ('{0}',
                    '{1}',
                    '{2}',
                    '{3}',
                    '{4}',
                    '{5}',
                    '{6}',
                    0
                    )
                    "
                      , _gd_idlock
                      , EchapperChaineSql(_sender)
                      , EchapperChaineSql(_dest)
                      , EchapperChaineSql(_ID_Recording)
                      , EchapperChaineSql(_HF_File)
                      , EchapperChaineSql(_Path_File)
                      , ElsaNor.ClassSQL.Maintenant()
                      )))
                {
                    Log.EcrireLock(String.Format("Enregistrement en local du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}."
                   , _gd_idlock
                   , _ID_Recording
                   , _HF_File
                   , _Path_File
                   , _sender
                   , _dest), Log.NIVEAULOG.MESSAGEWARNING);


                    return _gd_idlock.ToString();
                }
                else
                {
                    LogSAT.Error("Erreur lors de l'enregistrement d'un lock local :" + _ID_Recording + " de " + _sender + " pour " + _dest + ".", typeof(SynCom));
                    return "";
                }
              
                
            }catch ( Exception e)
            {
                LogSAT.Fatal("Erreur lors de l'enregistrement d'un lock local :" + _ID_Recording + " de " + _sender + " pour " + _dest + ".", e ,typeof(SynCom));
                return "";
            }

            
        }
            
        /// <summary>
        /// Pushes the unlocked local locks of each application to the server and deletes the rows
        /// the server accepted. It returns false if any push failed or anything threw.
        /// </summary>
        public bool SendLockRecordingSaveInLocal()
        {
            try
            {
                bool _bo_return = true;
                StringBuilder sb = new StringBuilder();

                // Without RemoveEmptyEntries, an empty segment of the application list is kept and
                // queried as an empty sender name.
                foreach (string currentApplication in GetApplications(false).Split('$'))
                {
                    string s_App = currentApplication;
                    // When the web service is not active, "VEGA5" in the application name is
                    // replaced by the local group name, because locks are stored under that name.
                    // GetLockRecordingOnServer applies the same mapping.
                    if (!ms_config.WebServiceActif)
                    {
                        s_App = s_App.Replace("VEGA5", ClassConst.GROUPELOGICIELVEGALOCAL);
                    }

                  
                      

                    // The column order sets the indexes used below: 0 lock id, 1 sender, 2
                    // destination, 3 record, 4 file, 5 path, 6 date.
                    List<object[]> _ls_lock = ClassSQL.ExecuteAvecRetour(@"SELECT ID_LOCK,Emetteur,Destinataire,ID_Enregistrement,HF_Fichier,Chemin_Fichier,Date FROM LOCKENREGISTREMENT
                    WHERE Emetteur='" + EchapperChaineSql(s_App) + "' AND Unlock=0");
                    if (_ls_lock != null && _ls_lock.Count > 0)
                    {


                        WebServiceAccess wsApi = new WebServiceAccess();

                        if (wsApi.WS_Donnees == null)
                            wsApi.WS_Donnees = new ServiceDonnees();

                        TestDorsatix(wsApi);

                        if (ms_config.UrlDonnees != "")
                            wsApi.SeturlWsDonnees(ms_config.UrlDonnees);



                        //on parcours la liste des lock enregistrements pour les envoyer sur le serveur distant si les locks sont pas pour mon application locale.

                        for (int i = 0; i < _ls_lock.Count; i++)
                        {
                            // A lock whose destination is this application itself is never sent
                            // and stays in the local table.
                            if (_ls_lock[i][2].ToString() != s_App)
                            {
                                
                                // Once one upload fails, the method returns false even if later
                                // uploads succeed; each lock is kept or deleted on its own result.
                                bool _bo_envoye = wsApi.WS_Donnees.LOCK_AddLockRecording(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][0].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][1].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][2].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][3].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][4].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , Crypte.CrypteChaine(_ls_lock[i][5].ToString(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                                    , System.DateTime.Parse(_ls_lock[i][6].ToString()));
                                _bo_return &= _bo_envoye;

                                if (!_bo_envoye)
                                {

                                    LogSAT.Error("Impossible d'enregistrer le lock d'enregistrement en local : enregistrement " + _ls_lock[i][3].ToString() + " du fichier " + _ls_lock[i][4].ToString() + " est locké pour " + _ls_lock[i][2].ToString() + " par " + s_App, typeof(SynCom));
                                }
                                else
                                {

                                    // Each accepted id is quoted and escaped into the IN list. For
                                    // ids a and b, the list is "'a','b'". The builder is created
                                    // once for all applications, so later DELETEs repeat ids that
                                    // were collected earlier.
                                    if (sb.Length == 0)
                                        sb.Append("'" + EchapperChaineSql(_ls_lock[i][0].ToString()) + "'");
                                    else
                                        sb.Append(",'" + EchapperChaineSql(_ls_lock[i][0].ToString()) + "'");

                                }

                               

                            }
                        }


                        if (sb.Length > 0)
                        {

                           
                            //on supprime les locks dont on a transferé les infos sur le serveur distant:
                            Log.EcrireLock(String.Format("On supprime les locks en local : {0}.", sb.ToString()), Log.NIVEAULOG.MESSAGEWARNING);

                            // Only locks the server accepted are deleted. Refused ones stay with
                            // Unlock=0 for the next run.
                            ClassSQL.Execute("DELETE FROM LOCKENREGISTREMENT WHERE ID_LOCK IN(" + sb.ToString() + ")");

                    }

                    }


                }

                return _bo_return;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de l'envoi des lock d'enregistrement enregistrés en local.", e, typeof(SynCom));
                return false;
            }
        }
        
        /// <summary>
        /// Fetches the server locks for every application. A failure for one application does not
        /// stop the others: for results true, false and true, the method returns false.
        /// </summary>
        public bool GetLockRecordingOnServer()
        {
            try
            {



                bool _bo_return = true;
                // Empty segments are dropped here, so no lookup runs for an empty application
                // name.
                string[] ls_app = GetApplications(false).Split( new char[]{'$'}, System.StringSplitOptions.RemoveEmptyEntries) ;

                foreach (string currentApplication in ls_app)
                {

                    string s_App = currentApplication;
                    if (!ms_config.WebServiceActif)
                    {
                        s_App = s_App.Replace("VEGA5", ClassConst.GROUPELOGICIELVEGALOCAL);
                    }


                    _bo_return &= GetAllLockForMeOnServer(s_App);


                }

                return _bo_return;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de la récupération des lock d'enregistrement enregistrés sur le serveur.", e, typeof(SynCom));
                return false;
            }
        }
            
        /// <summary>
        /// Marks the local rows unlocked before asking the server, so the local state shows the
        /// record as unlocked even when the server refuses. The rows are deleted only after the
        /// server accepts.
        /// </summary>
        public bool UnLockRecordingOnServer(string _ID_Recording, string _HF_File, string _dest)
        {
            try
            {


                WebServiceAccess wsApi = new WebServiceAccess();

                if (wsApi.WS_Donnees == null)
                    wsApi.WS_Donnees = new ServiceDonnees();

                TestDorsatix(wsApi);

                if (ms_config.UrlDonnees != "")
                    wsApi.SeturlWsDonnees(ms_config.UrlDonnees);

                LogSAT.Debug(_dest + " délocke l'enregistrement " + _ID_Recording + " du fichier " + _HF_File, typeof(SynCom));

                // The WHERE has no destination filter, so every local lock on this record and file
                // is marked, whoever it was for.
                ClassSQL.Execute("UPDATE LOCKENREGISTREMENT SET Unlock=1 WHERE ID_Enregistrement LIKE '"+EchapperChaineSql(_ID_Recording)+"' AND HF_Fichier LIKE '" +EchapperChaineSql(_HF_File)+"';");
                Log.EcrireLock(String.Format("On delocke l'enregistrement {0} du fichier {1}.",_ID_Recording, _HF_File), Log.NIVEAULOG.MESSAGEWARNING);

                bool _bo_return = wsApi.WS_Donnees.LOCK_UnlockRecording(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_ID_Recording, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_HF_File, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_dest, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS));

                if (_bo_return)
                {
                    Log.EcrireLock(String.Format("On supprime l'enregistrement {0} du fichier {1}.", _ID_Recording, _HF_File), Log.NIVEAULOG.MESSAGEWARNING);
                    // The result is true only when both the server unlock and the local delete
                    // succeeded.
                    _bo_return &= ClassSQL.Execute("DELETE LOCKENREGISTREMENT WHERE ID_Enregistrement LIKE '" + EchapperChaineSql(_ID_Recording) + "' AND HF_Fichier LIKE '" + EchapperChaineSql(_HF_File) + "';");
                }

                else
                    LogSAT.Error("Impossible de délocker l'enregistrement " + _ID_Recording + " du fichier " + _HF_File + " pour " + _dest, typeof(SynCom));
                    

                return _bo_return;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur quand " + _dest + " a essayé de délocker l'enregistrement " + _ID_Recording + " du fichier " + _HF_File, e, typeof(SynCom));
                Log.EcrireSynchroDistante("UnLockRecordingServer : " + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }
           

        }
           
        /// <summary>
        /// Marks a single lock, found by its id, as unlocked, but only when RecordingIsLock reports
        /// it for the given destination. Otherwise it returns false without touching the table.
        /// </summary>
        public bool UnLockRecordingLocalById(string _ID_LOCK, string _dest, string _sender)
        {
            try
            {

                if ( RecordingIsLock(_ID_LOCK, _dest, false))
                {
                    string _str_execute = String.Format(@"UPDATE LOCKENREGISTREMENT
            SET Unlock = 1
            WHERE ID_LOCK = '{0}';

            ", EchapperChaineSql(_ID_LOCK));

                    Log.EcrireLock(String.Format("On delocke l'enregistrement {0}.",_ID_LOCK), Log.NIVEAULOG.MESSAGEWARNING);


                    return ClassSQL.Execute(_str_execute);

                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du delockage de l'enregistrement " +_ID_LOCK, e, typeof(SynCom));
                return false;
            }

        }

        /// <summary>
        /// When RecordingIsLock reports the record and file as locked for the destination, every
        /// row for that record and file is marked unlocked, whatever its destination.
        /// </summary>
        public bool UnLockRecordingLocal(string _ID_Recording, string _HF_File, string _dest)
        {
            try
            {

                if (RecordingIsLock(_ID_Recording, _HF_File, _dest))
                {


                    string _str_execute = String.Format(@"UPDATE LOCKENREGISTREMENT
            SET Unlock = 1
            WHERE ID_Enregistrement LIKE '{0}' AND HF_Fichier LIKE '{1}';", EchapperChaineSql(_ID_Recording), EchapperChaineSql(_HF_File));


                    Log.EcrireLock(String.Format("On delocke l'enregistrement {0} du fichier {1}.", _ID_Recording, _HF_File), Log.NIVEAULOG.MESSAGEWARNING);

                    return ClassSQL.Execute(_str_execute);

                }
                else
                    return false;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors du delockage de l'enregistrement " + _ID_Recording, e, typeof(SynCom));
                return false;
            }

        }

        /// <summary>
        /// The server is asked first, and the local row is deleted only when the server accepted.
        /// If the server refuses, the local row is left untouched.
        /// </summary>
        public bool UnLockRecordingOnServerByID(string _ID_LOCK, string _dest)
        {
            try
            {


                WebServiceAccess wsApi = new WebServiceAccess();

                if (wsApi.WS_Donnees == null)
                    wsApi.WS_Donnees = new ServiceDonnees();

                TestDorsatix(wsApi);

                if (ms_config.UrlDonnees != "")
                    wsApi.SeturlWsDonnees(ms_config.UrlDonnees);

                LogSAT.Debug(_dest + " délocke l'enregistrement avec le guid de Lock " + _ID_LOCK, typeof(SynCom));

                bool _bo_return = wsApi.WS_Donnees.LOCK_UnlockRecordingByID(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_ID_LOCK, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_dest, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS));

                if (_bo_return) //si le serveur distant a répondu OK, 
                {
                    _bo_return &= ClassSQL.Execute("DELETE LOCKENREGISTREMENT WHERE ID_LOCK = '" + EchapperChaineSql(_ID_LOCK) + "';");
                    if (!_bo_return)
                        LogSAT.Error("Impossible de supprimer le lock, en local, de l'enregistrement avec le guid de Lock "  + _ID_LOCK + " pour " + _dest, typeof(SynCom));
                    else
                    {
                        Log.EcrireLock(String.Format("On supprime le lock sur l'enregistrement {0}.", _ID_LOCK), Log.NIVEAULOG.MESSAGEWARNING);
                    }

                }
                else
                    LogSAT.Error("Impossible de délocker l'enregistrement, sur le serveur distant, avec le guid de Lock" + _ID_LOCK + " pour " + _dest, typeof(SynCom));
                    
                return _bo_return;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur quand " + _dest + " a essayé de délocker l'enregistrement avec le guid de Lock " + _ID_LOCK, e, typeof(SynCom));
                Log.EcrireSynchroDistante("UnLockRecordingOnServer : " + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);
                return false;
            }

        }
            
        /// <summary>
        /// Asks the server whether the record is locked for the destination and copies the answer
        /// into the local table: a lock found on the server is added to the table, and no lock on
        /// the server removes the local rows. If the check throws, the answer comes from the local
        /// table.
        /// </summary>
        public bool RecordingIsLockOnServerForMe(string _ID_Recording, string _HF_File, string _dest)
        {
            try
            {


                WebServiceAccess wsApi = new WebServiceAccess();

                if (wsApi.WS_Donnees == null)
                    wsApi.WS_Donnees = new ServiceDonnees();

                TestDorsatix(wsApi);

                if (ms_config.UrlDonnees != "")
                    wsApi.SeturlWsDonnees(ms_config.UrlDonnees);

                bool _bo_return2 = wsApi.WS_Donnees.LOCK_RecordingIsLock(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                   , Crypte.CrypteChaine(_ID_Recording, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                   , Crypte.CrypteChaine(_HF_File, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                   , Crypte.CrypteChaine(_dest, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS));

                if (_bo_return2)
                {
                    // The details come back as one string split on '£'. Fields 0, 1, 5 and 6 are
                    // the lock id, sender, path and date. The other fields are not read.
                    string ret_recording_lock = wsApi.WS_Donnees.LOCK_GetRecordingLock(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_ID_Recording, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_HF_File, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS)
                    , Crypte.CrypteChaine(_dest, CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS));

                    string _str_sender = "";
                    string _str_id_lock = "";

                    // If the details string is empty, these defaults stay: empty id, sender and
                    // path, and the current time. The insert below is still attempted with them.
                    DateTime _dt_date = DateTime.Now;
                    string _str_path = "";

                    if (!string.IsNullOrEmpty(ret_recording_lock))
                    {
                        Log.DebugEcrire("EnregistrementLock :" + ret_recording_lock, true);
                        string[] _str_Enregistrementslock = ret_recording_lock.Split(new char[] { '£' });
                        _str_id_lock = _str_Enregistrementslock[0];
                        _str_sender = _str_Enregistrementslock[1];

                        _str_path = _str_Enregistrementslock[5];
                        _dt_date = DateTime.Parse(_str_Enregistrementslock[6]);
                       
                    }
                        LogSAT.Debug("On enregistre le lock d'enregistrement en local : " + _ID_Recording + " du fichier " + _HF_File + " de " + _str_sender + " pour " + _dest, typeof(SynCom));


                        string _str_execute = String.Format(@"INSERT INTO LOCKENREGISTREMENT
                            (ID_LOCK
                    ,Emetteur
                    ,Destinataire
                    ,ID_Enregistrement
                    ,HF_Fichier
                    ,Chemin_Fichier
                    ,Date
                    ,Unlock)
                    VALUES
                    ('{0}',
                    '{1}',
                    '{2}',
                    '{3}',
                    '{4}',
                    '{5}',
                    '{6}',
                    0
                    )
                    ", EchapperChaineSql(_str_id_lock)
                         , EchapperChaineSql(_str_sender)
                         , EchapperChaineSql(_dest)
                         , EchapperChaineSql(_ID_Recording)
                         , EchapperChaineSql(_HF_File)
                         , EchapperChaineSql(_str_path)
                         , _dt_date);

                    // The lock id is checked first, so repeated checks of the same server lock add
                    // only one local row.
                    if (!ExistLockLocal(_str_id_lock))
                    {
                        if (ClassSQL.Execute(_str_execute))
                        {
                            Log.EcrireLock(String.Format("Enregistrement en local du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}."
                            , _str_id_lock
                            , _ID_Recording
                            , _HF_File
                            , _str_path
                            , _str_sender
                            , _dest), Log.NIVEAULOG.MESSAGEWARNING);
                        }
                        else
                        {
                            //normalement avec le test si le lock exist en local on ne teste pas deux fois.
                            LogSAT.Error(String.Format("Erreur dans l'enregistrement du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}. "
                            , _str_id_lock
                            , _ID_Recording
                            , _HF_File
                            , _str_path
                            , _str_sender
                            , _dest), typeof(SynCom));
                        }
                    }


                }

                else
                {
                    //si ce n'est pas locké sur le serveur, on le supprime en local automatiquement.
                    
                        LogSAT.Debug("On supprime le lock d'enregistrement " + _ID_Recording + " du fichier " + _HF_File, typeof(SynCom));

                        // The server reported no lock, so every local row for this record and file
                        // is deleted, whatever its destination or id.
                        if (ClassSQL.Execute("DELETE LOCKENREGISTREMENT WHERE ID_Enregistrement LIKE '" + EchapperChaineSql(_ID_Recording) + "' AND HF_Fichier LIKE '" + EchapperChaineSql(_HF_File) + "';"))
                        {
                            Log.EcrireLock(String.Format("On supprime le lock sur l'enregistrement {0} du fichier {1}.", _ID_Recording, _HF_File), Log.NIVEAULOG.MESSAGEWARNING);
                        }
                        else
                        {
                            LogSAT.Error("Erreur dans la suppression de l'enregistrement " + _ID_Recording + " du fichier " + _HF_File + ".", typeof(SynCom));
                        }
                    

                }

                return _bo_return2;
            }
            catch (Exception e)
            {                
                LogSAT.Fatal("Erreur lors du test si l'enregistrement est locké : " + _ID_Recording + " du fichier " + _HF_File, e, typeof(SynCom));
                Log.EcrireSynchroDistante("RecordingIsLockOnServerForMe : " + e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERREUR);

                // If the server call or the local update throws, the answer falls back to the
                // local table's view of the lock.
                if (RecordingIsLock(_ID_Recording, _HF_File, _dest))
                    return true;

                return false;
            }
        }
        #endregion



    }


   

    
}
