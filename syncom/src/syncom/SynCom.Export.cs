using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravaTor;
using ElsaNor;
using syncom.FTP;

namespace syncom
{
    /// <summary>
    /// Export des messages (VM3, autre gare) et fichier de l'architecture du dossier Vega5.
    /// </summary>
    public partial class SynCom : Isyncom
    {
        /// <summary>
        /// Démarre un export : jusqu'à EndExport, les messages postés pour une application MOBILE
        /// sont écrits dans le dossier binaires\Export\ (AddMessageInExport) au lieu de la base.
        /// </summary>
        /// <param name="_type">Type d'export</param>
        /// <param name="_singleFile">Tous les messages d'un destinataire dans un seul fichier</param>
        /// <param name="_montparnasseCible">Guid de la gare à qui l'export est destiné</param>
        /// <param name="_fileExportName">Fichier d'export déjà prêt (export direct), sinon vide</param>
        public void StartExport(ExportType _type, bool _singleFile, string _montparnasseCible, string _fileExportName)
        {
            ms_ExportType = _type;
            ms_bo_ExportInSingleFile = _singleFile;
            ms_str_MontparnasseCible = _montparnasseCible ?? "";
            ms_str_FileExportName = _fileExportName ?? "";
            _BinariesExportZip = null;

            // Un export repart d'un dossier vide : les fichiers d'export sont écrits en ajout.
            string _str_path = Path.Combine(ClassConst.rep_binaire(false), ClassConst.rep_ExportDirectory);
            if (Directory.Exists(_str_path))
            {
                foreach (string _file in Directory.GetFiles(_str_path))
                {
                    if (!string.Equals(Path.GetFullPath(_file), ms_str_FileExportName == "" ? "" : Path.GetFullPath(ms_str_FileExportName), StringComparison.OrdinalIgnoreCase))
                        File.Delete(_file);
                }
            }
            ms_bo_ExportRunning = true;
        }

        /// <summary>
        /// Termine l'export démarré par StartExport selon son type : message binaire de l'export VM3
        /// local, envoi de l'export VM3 sur le serveur, ou fichier prêt pour la gare cible.
        /// </summary>
        /// <param name="_str_application">Application destinataire de l'export VM3</param>
        /// <param name="_str_emetteur">Application émettrice</param>
        public bool EndExport(string _str_application, string _str_emetteur)
        {
            bool _bo_return = true;
            ExportType _type = ms_ExportType;
            // Les messages postés pour finir l'export vont dans la base, plus dans l'export.
            ms_bo_ExportRunning = false;
            try
            {
                switch (_type)
                {
                    case ExportType.VM3LOCAL:
                        EndExportVMLocal(_str_application, _str_emetteur);
                        break;
                    case ExportType.VM3SENDONSERVER:
                        _bo_return = EndExportVMOnServer(_str_application, _str_emetteur);
                        break;
                    case ExportType.MESSAGETRANSFERTLOCALINSINGLEFILE:
                        EndExportTranfertLocalInSingleFile();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la fin de l'export.", ex, typeof(SynCom));
                _bo_return = false;
            }
            finally
            {
                if (_BinariesExportZip != null)
                    _BinariesExportZip.Dispose();
                _BinariesExportZip = null;
                ms_ExportType = ExportType.NONE;
                ms_str_FileExportName = "";
                ms_str_MontparnasseCible = "";
            }
            return _bo_return;
        }

        /// <summary>
        /// Un export VM3 (licence.vegam3) peut être supprimé quand aucune application de sa licence
        /// n'est en export manuel (AUTO_EXPORT_ACTIF à 0) : comme pour la purge des messages, un
        /// export manuel est gardé.
        /// </summary>
        /// <param name="name">Licence (nom du fichier sans extension)</param>
        private bool CanDeleteExport(string name)
        {
            List<object[]> _manuels = ClassSQL.ExecuteAvecRetour("SELECT DORSATIX_APPLICATION_ID FROM VM3_CORRESPONDENCE WHERE AUTO_EXPORT_ACTIF = 0");
            return _manuels != null && !_manuels.Any(r => get_Licence(r[0].ToString()) == name);
        }

        /// <summary>
        /// Écrit le contenu du dossier, une ligne par dossier ("d-") et par fichier ("f-"), décalée
        /// d'une tabulation par niveau, en descendant dans les sous-dossiers.
        /// </summary>
        private void AddDirectoryInfo(StreamWriter sw, string dir, int depth)
        {
            string _decalage = new string('\t', depth);
            foreach (string _dossier in Directory.GetDirectories(dir))
            {
                sw.WriteLine(_decalage + "d-" + Path.GetFileName(_dossier));
                AddDirectoryInfo(sw, _dossier, depth + 1);
            }
            foreach (string _fichier in Directory.GetFiles(dir))
            {
                sw.WriteLine(_decalage + "f-" + Path.GetFileName(_fichier));
            }
        }

        /// <summary>
        /// Envoie le fichier de l'architecture du dossier Vega5 (CreateFileArchitectureFile) sur le
        /// serveur FTP, dans le dossier de chaque licence du poste comme les logs (SendLogClient),
        /// sous un nom qui porte l'identifiant du poste.
        /// </summary>
        public bool UploadFileArchitecture()
        {
            try
            {
                string _fichier = Path.Combine(ClassConst.rep_travail, ClassConst.NAMEFILEARCHIFILE);
                string _envoi = _fichier + "-" + Config.Identifiant;
                File.Copy(_fichier, _envoi, true);

                FTPTools oFTP = new FTPTools();
                foreach (string _licence in GetAllApplications().Select(a => a.GetNumLicence()).Distinct())
                {
                    oFTP.CheckIfFolderExistsAndCreateIfNot(ms_config.FTPServer, "Logs" + FTPTools.CONST_FTP_SEPARATOR + _licence, ms_config.FTPLogin, ms_config.FTPPassword);
                    oFTP.SendFile(ms_config.FTPServer, ms_config.FTPLogin, ms_config.FTPPassword, _envoi, true, "Logs" + FTPTools.CONST_FTP_SEPARATOR + _licence, false);
                }
                File.Delete(_envoi);
                return true;
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de l'envoi du fichier de l'architecture de Vega5.", ex, typeof(SynCom));
                return false;
            }
        }
    }
}
