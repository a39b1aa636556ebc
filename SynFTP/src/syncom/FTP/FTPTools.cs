using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using BravaTor;
using System.Net.NetworkInformation;
using System.Diagnostics;
namespace syncom.FTP
{
    /// <summary>
    /// Outils pour vos transferts FTP (envois de fichiers vers un serveur distant, récupération de fichiers distants)
    /// </summary>
    public class FTPTools
    {
        #region Senders commun
        /// <summary>
        /// Regarde si le fichier est ouvert par une autre application
        /// </summary>
        /// <param name="sFilePath">Chemin vers le fichier à vérifier</param>
        private bool IsOpen(string sFilePath)
        {
            // Opening with FileShare.None fails when any other process holds the file, so any
            // exception here, including a missing file, is reported as "open". Read access alone
            // is asked, as the upload only reads the file.
            try
            {
                //On ouvre le fichier pour vérification mais finalement on le ferme pour pourvoir l'upload par la suite
                using (FileStream oFileStream = new FileStream(sFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None))
                { }
                // The using block has already released the handle, so the later File.OpenRead in
                // SendFile is not blocked by this check.
                return false;
            }
            catch { return true; }
        }
        #endregion
        #region SendFile
        /*Voir http://forums.fr.microsoft.com/MSDNFRForums/p/80415/2753695.aspx */

        /// <summary>
        /// PreTraitement du lancement d'un transfert sur FTP. Permet de créer si nécessaire le dossier de destination avant le transfert
        /// de fichiers. Ce prétraitement est évidement utelisé par l'envois de fichier qu'il soit par bloc ou complet
        /// </summary>
        public  void CheckIfFolderExistsAndCreateIfNot(string sServer, string sDestinationFolder, string sLogin, string sPassword)
        {
            string sCompleteUri = sServer.EndsWith(CONST_FTP_SEPARATOR) ? sServer + sDestinationFolder : sServer + CONST_FTP_SEPARATOR + sDestinationFolder;
            //Ajout du préfixe FTP si le serveur fourni n'est pas complet
            if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sCompleteUri; }
            //On ajoute le SEPARATEUR à la fin de l'adresse si nécessaire
            if (!sCompleteUri.EndsWith(CONST_FTP_SEPARATOR)) { sCompleteUri = sCompleteUri + CONST_FTP_SEPARATOR; }
            NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);
            try
            {
                // Listing details is used as an existence probe: if the folder is missing the
                // server rejects the command, GetResponse throws, and control falls to the catch.
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                ftpWebRequest.Credentials = distantServerCreds;
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                using (FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                }

            }
            catch
            {
                // Any failure of the probe, not only a missing folder, leads to a MakeDirectory
                // attempt. If that also fails, the exception propagates to the caller.
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                ftpWebRequest.Credentials = distantServerCreds;
                ftpWebRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                using (FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                }
                return;
            }
            finally
            {

            }
        }

        //Listening en continu pour reprise en cas de coupure du réseau
        private bool m_b_NetworkState = true;
        /// <summary>
        /// Measures how long the network stays down. It is reset and started on loss and stopped on
        /// recovery, so the elapsed time covers the last outage.
        /// </summary>
        Stopwatch m_sw_timerNetworkDown = new Stopwatch();

        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public FTPTools()
        {
            // Subscribing a static system event keeps this instance reachable for as long as the
            // subscription exists, because the handler is never removed in the code shown.
            NetworkChange.NetworkAvailabilityChanged += new NetworkAvailabilityChangedEventHandler(NetworkChange_NetworkAvailabilityChanged);
        }

        /// <summary>
        /// Envoi un fichier sur un serveur FTP distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP de destination (si vous ne spécifiez pas ftp:// devant votre adresse, cette dernière sera automatiquement ajoutée)</param>
        /// <param name="sLogin">Login du serveur distant</param>
        /// <param name="sPassword">Mot de passe utilisateur</param>
        /// <param name="sFilePath">Chemin complet du fichier à transférer</param>
        /// <param name="bPassiveMode">true si vous voulez utiliser un mode passif en connexion (ce qui facilite le plus souvent le passage des firewall)</param>
        /// <param name="sDestinationFolder">Dossier distant dans lequel vous souhaitez transférer votre fichier (ce dernier sera crée s'il n'existe pas)</param>
        /// <param name="bDisplayProgressForm">Autorise (true) l'affichage du formulaire de progression de l'envois</param>
        /// <exception cref="System.ArgumentNullException">Si tous les paramètres en entrée ne sont pas spécifiés</exception>
        /// <exception cref="System.ArgumentException">Si le fichier à uploader n'existe pas ou si il est ouvert par une autre application</exception>
        /// <exception cref="System.Exception">Toutes erreurs concernant l'upload</exception>
        public void SendFile(string sServer, string sLogin, string sPassword, string sFilePath, bool bPassiveMode = true, string sDestinationFolder = "", bool bDisplayProgressForm = true)
        {
            #region Tests sur les paramètres d'entrées


            // Server, login and password are all mandatory, so anonymous logins with an empty
            // password are rejected.
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.SendFile() : Server must be filled"); }
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.SendFile() : Login must be filled"); }
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.SendFile() : Password must be filled"); }
            if (string.IsNullOrEmpty(sFilePath)) { throw new ArgumentNullException("sFilePath", "FTPTools.SendFile() : Path to file must be filled"); }

            // Existence is checked before IsOpen, because IsOpen would also report a missing file
            // as open and the caller would get the wrong message.
            if (!File.Exists(sFilePath)) { throw new ArgumentException(string.Format("FTPTools.SendFile() : File {0} doesn't exists", sFilePath), "sFilePath"); }
            // There is a gap between this check and the later read, so another process can still
            // open the file before the upload starts.
            if (IsOpen(sFilePath)) { throw new ArgumentException(string.Format("FTPTools.SendFile() : File {0} is already opened in another application, cannot proceed", sFilePath), "sFilePath"); }
            #endregion
            #region Calcul de l'adresse finale
            //On commence par calculer l'adresse finale d'upload
            string sCompleteUri = sServer;
            //Ajout du préfixe FTP si le serveur fourni n'est pas complet
            if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sServer; }
            //On ajoute le SEPARATEUR à la fin de l'adresse si nécessaire
            if (!sCompleteUri.EndsWith(CONST_FTP_SEPARATOR)) { sCompleteUri = sCompleteUri + CONST_FTP_SEPARATOR; }


            //Ajout du chemin du dossier si nécessaire
            if (!string.IsNullOrEmpty(sDestinationFolder.Trim()))
            {
                //S'il s'agit d'un chemin complet décomposé avec '/' on le décompose en sous dossier
                string[] paths = sDestinationFolder.Split('/');
                // String.Split always returns at least one element, so this branch always runs and
                // the else branch is not reached. A folder like "a//b" yields an empty segment
                // that is still probed.
                if (paths != null && paths.Length > 0)
                {
                    //Une pile pour pouvoir prendre les dossiers du dernier au premier
                    Stack<string> oStack = new Stack<string>();
                    //On parcourt en sens inverse les répertoire à scanner
                    for (int i = paths.Length - 1; i >= 0; i--)
                        oStack.Push(paths[i]);
                    //Une chaîne pour concaténer les chemins
                    string sBaseCheckFolder = string.Empty;
                    //Tant que l'on a pas vidé les dossiers à scanner
                    while (oStack.Count > 0)
                    {
                        //On récupère le premier dossier
                        string sCheckFolder = oStack.Pop();
                        //On regarde si ce dossier existe au sein du serveur
                        this.CheckIfFolderExistsAndCreateIfNot(sCompleteUri + sBaseCheckFolder, sCheckFolder, sLogin, sPassword);
                        //S'il existe on passe au suivant et ainsi de suite ... 
                        sBaseCheckFolder = sBaseCheckFolder + sCheckFolder + CONST_FTP_SEPARATOR;
                    }
                    //On as maintenant un URL complet qui va nous permettre d'uploader le fichier au bon emplacement
                }
                else
                {
                    // The Trim above only decides whether a folder is present. The untrimmed value
                    // is used in the URI, so surrounding spaces become part of the path.
                    this.CheckIfFolderExistsAndCreateIfNot(sCompleteUri, sDestinationFolder, sLogin, sPassword);
                }
                sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sDestinationFolder : sCompleteUri + CONST_FTP_SEPARATOR + sDestinationFolder;
            }
            #endregion
            
            //On prépare les logins du compte FTP
            NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);
          
            //On récupère le nom du fichier pour le forger à la suite de l'adresse FTP
            string sFilename = Path.GetFileName(sFilePath);
            sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFilename : sCompleteUri + CONST_FTP_SEPARATOR + sFilename;
            #region Création de la connexion FTP
            // Declared outside the try so the upload block below can reuse the configured request.
            FtpWebRequest ftpWebRequest = null;
            //On as l'ensemble des tests fonctionnels ici, on peut procéder à la création de la connexion
            try
            {
                // WebRequest.Create throws on a malformed URI. The catch below replaces that
                // exception and loses its details.
                ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                ftpWebRequest.Method = WebRequestMethods.Ftp.UploadFile;
                // Binary mode keeps bytes unchanged. ASCII mode would rewrite line endings and
                // break non-text files.
                ftpWebRequest.UseBinary = true;
                ftpWebRequest.UsePassive = bPassiveMode;
                // The value is in milliseconds (10 s). It bounds GetRequestStream and GetResponse,
                // but not the individual write calls on the stream.
                ftpWebRequest.Timeout = CONST_FTP_DEFAULT_TIMEOUT;
                ftpWebRequest.Credentials = distantServerCreds;
            }
            catch
            {
                // The original exception is not kept as the inner exception, so only this message
                // reaches the caller.
                throw new Exception(string.Format("Impossible de créer la connexion FTP au serveur {0} avec le login {1}. Vérifier les identifiants et chemin.", sCompleteUri, sLogin));
            }
            #endregion

            // The size is read before upload and is used only for the percentage. A zero-byte file
            // never enters the loop, so no division by zero happens.
            long fileSize = new FileInfo(sFilePath).Length;

            // GetRequestStream opens the data connection, so connection and authentication errors
            // surface inside this try and close any progress form.
            try
            {
                // The local file is opened for read only after IsOpen has confirmed no exclusive
                // lock is held by this process.
                using (Stream fileStream = File.OpenRead(sFilePath))
                {
                    using (Stream ftpStream = ftpWebRequest.GetRequestStream())
                    {
                        // The running total is a long so files larger than 2 GB do not overflow
                        // the byte count.
                        long transferred = 0;
                        int read;
                        double percentDone = 0;
                        // A 16 KB buffer (1 << 14 = 16384) is used. A 40000-byte file takes three
                        // reads: 16384, 16384 and 7232 bytes.
                        byte[] buffer = new byte[DEFAULT_BUFFER_SIZE];

                        // Read returns 0 only at end of file. A short read is still written in
                        // full using the actual count.
                        while ((read = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            // Only the bytes actually read are written, so the last partial buffer
                            // does not send stale data.
                            ftpStream.Write(buffer, 0, read);
                            transferred += read;
                            //Event FTP pour notifier de l'état de la progression 
                            if (null != this.UploadFTPProgression)
                            {
                                // Example: 16384 of 40000 bytes gives 40.96, which is rounded up
                                // to 41. Clamping to 0–100 keeps the value in range if the file
                                // grows during the upload.
                                percentDone = ((double)transferred / fileSize) * 100;
                                if (percentDone < 0) percentDone = 0;
                                if (percentDone > 100) percentDone = 100;
                                // Handlers run synchronously on the upload thread between chunks,
                                // so a slow handler slows the transfer.
                                this.UploadFTPProgression(Convert.ToInt32(Math.Ceiling(percentDone)));
                            }
                            //En cas d'impossibilité de notifier d'une quelconque manière l'avancement, on affiche une fenêtre type progression bar
                            else if (bDisplayProgressForm)
                            {
                                // This branch runs on every chunk while no handler is subscribed,
                                // and each pass creates and shows a new form, overwriting the
                                // reference to the previous one.
                                oProgressForm = new SynFTP.ProgressForm();
                                oProgressForm.moFTPTools = this;
                                oProgressForm.Show();
                            }
                        }
                    }
                }
                //Sécurité supplémentaire
                ftpWebRequest.GetResponse().Close();

                #region Fermeture des objets graphiques

                //Fermeture des formulaires de progression
                if (null != oProgressForm) oProgressForm.Close();

                #endregion
            }
            catch
            {
                #region Fermeture des objets graphique

                //Fermeture des formulaires de progression
                if (null != oProgressForm) oProgressForm.Close();
                #endregion
                // The exception is rethrown with "throw;", which keeps the original stack trace
                // after the progress form is closed.
                throw;
            }
        }
        #endregion
        #region GetFile

        /// <summary>
        /// Récupère un fichier depuis un serveur distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP</param>
        /// <param name="sLogin">Login du serveur FTP</param>
        /// <param name="sPassword">Mot de passe du serveur</param>
        /// <param name="sFileToRetrieve">Nom du fichier à récupérer</param>
        /// <param name="sLocalPath">Chemin local dans lequel l'on souhaite stocker le fichier distant</param>
        /// <param name="sFTPDirectory">Chemin (facultatif) du fichier distant. Si le fichier est à la racine on ne rempli pas cette variable</param>
        /// <param name="bPassiveMode">true si connexion passive sur le serveur FTP</param>
        /// <param name="bDisplayProgressForm">true si l'on souhaite afficher le formulaire de progression</param>
        public void GetFile(string sServer, string sLogin, string sPassword, string sFileToRetrieve, string sLocalPath, string sFTPDirectory = "", bool bPassiveMode = true, bool bDisplayProgressForm = true)
        {
            // Counts consecutive attempts that made no progress. It is reset whenever bytes
            // arrive, so at most 7 passes in a row can end without data.
            int iTimeOut = 0;
            // This is the byte offset already written locally. It serves both as the resume point
            // on the server and as the seek position in the local file.
            long filepos = 0;
            int bytesRead;
            double percentDone = 0.0;
            // The buffer is 16 KB, the same size used for upload.
            byte[] buffer = new byte[DEFAULT_BUFFER_SIZE];

            #region Tests sur les entrées
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.GetFile() : Server must be filled"); }
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.GetFile() : Login must be filled"); }
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.GetFile() : Password must be filled"); }
            if (string.IsNullOrEmpty(sFileToRetrieve)) { throw new ArgumentNullException("sFileToRetrieve", "FTPTools.GetFile() : Need name to retrieve file must be filled"); }
            if (string.IsNullOrEmpty(sLocalPath)) { throw new ArgumentNullException("sLocalPath", "FTPTools.GetFile() : Need local path to retrieve file must be filled"); }

            //Variation par rapport à la fonction d'envois de fichier, on crée le dossier de sortie s'il n'existe pas
            if (!Directory.Exists(sLocalPath))
                Directory.CreateDirectory(sLocalPath);

            //Le fichier local doit rester dans le dossier de sortie
            string sLocalBase = Path.GetFullPath(sLocalPath);
            // The trailing separator keeps the prefix test strict. Without it, base "C:\out" would
            // also accept "C:\out2\x".
            if (!sLocalBase.EndsWith(Path.DirectorySeparatorChar.ToString())) sLocalBase = sLocalBase + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so a name like "..\x" is rejected by the prefix
            // check below instead of writing outside the folder.
            string sLocalFilePath = Path.GetFullPath(Path.Combine(sLocalBase, sFileToRetrieve));
            if (!sLocalFilePath.StartsWith(sLocalBase, StringComparison.OrdinalIgnoreCase))
            {
                // The check runs after CreateDirectory, so the output folder exists even when the
                // name is rejected.
                throw new ArgumentException(string.Format("FTPTools.GetFile() : File {0} must stay within local path {1}", sFileToRetrieve, sLocalPath), "sFileToRetrieve");
            }

            #endregion

            #region Calcul du nom du fichier à uploader
            //On commence par calculer l'adresse finale d'upload
            string sCompleteUri = sServer;
            //Ajout du préfixe FTP si le serveur fourni n'est pas complet
            if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sServer; }

            //Ajout du chemin du dossier FTP distant si nécessaire
            if (!string.IsNullOrEmpty(sFTPDirectory.Trim()))
            {
                // The trimmed folder is used here, unlike SendFile, which keeps surrounding
                // spaces.
                sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFTPDirectory.Trim() : sCompleteUri + CONST_FTP_SEPARATOR + sFTPDirectory.Trim();
            }
            #endregion

            //On prépare les logins du compte FTP
            NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);
            //On forge l'adresse pour atteindre le fichier sur le serveur FTP distant
            sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFileToRetrieve : sCompleteUri + CONST_FTP_SEPARATOR + sFileToRetrieve;
            #region Calcul de la taille du fichier
            //Le destination folder, le filename et le fichier local
            FtpWebRequest oFtpWebRequest = null;
            // This size is the stop condition for the download loop. If the server reports -1
            // (unknown), filepos never matches it, all 7 attempts are used and the download fails.
            long iRemoteFileSize = 0;
            // The size request is separate from the download. A server that rejects the SIZE
            // command makes the whole download fail here.
            try
            {
                oFtpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                oFtpWebRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                oFtpWebRequest.UseBinary = true;
                oFtpWebRequest.UsePassive = bPassiveMode;
                oFtpWebRequest.Timeout = CONST_FTP_DEFAULT_TIMEOUT;
                oFtpWebRequest.Credentials = distantServerCreds;
                using (FtpWebResponse oFtpWebResponse = (FtpWebResponse)oFtpWebRequest.GetResponse())
                {
                    // ContentLength holds the size reported by the server.
                    iRemoteFileSize = oFtpWebResponse.ContentLength;

                }
            }
            catch (Exception op_X)
            {
                // The inner exception is flattened into the message text, not kept as an
                // InnerException.
                throw new Exception("FTPTools.GetFile() : Cannot retrieve file size on distant server. Exception : " + op_X.ToString());
            }
            #endregion

            // Only exceptions escaping the retry loop reach this catch, mainly the request
            // creation error and an incomplete download, even though the message mentions file size.
            try
            {
                #region Téléchargement du fichier (avec capacité de monitoring des erreurs réseau)
                // Each pass is one download attempt. The loop ends when filepos equals the remote
                // size, or after 7 consecutive passes with no data received.
                while (iTimeOut < 7)
                {
                    //Calcul de la requete FTP
                    oFtpWebRequest = null;
                    try
                    {
                        oFtpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                        oFtpWebRequest.Method = WebRequestMethods.Ftp.DownloadFile;
                        oFtpWebRequest.UseBinary = true;
                        oFtpWebRequest.UsePassive = bPassiveMode;
                        oFtpWebRequest.Timeout = CONST_FTP_DEFAULT_TIMEOUT;
                        oFtpWebRequest.Credentials = distantServerCreds;
                        // On a retry, ContentOffset asks the server to resume (REST) from the
                        // bytes already saved, so transferred data is not downloaded again.
                        if (0 < iTimeOut) oFtpWebRequest.ContentOffset = filepos;

                    }
                    catch
                    {
                        // Failing to build the request is treated as fatal rather than retried,
                        // because a retry would build the same URI again.
                        throw new Exception(string.Format("FTPTools.GetFile() : Impossible de créer la connexion FTP au serveur {0} avec le login {1}. Vérifier les identifiants et chemin.", sCompleteUri, sLogin));
                    }
                    //Envois de la requête 
                    try
                    {
                        using (FtpWebResponse oFtpWebResponse = (FtpWebResponse)oFtpWebRequest.GetResponse())
                        {
                            using (Stream oStreamFtp = oFtpWebResponse.GetResponseStream())
                            {
                                // OpenWrite does not truncate an existing file. Together with the
                                // seek, this is what allows a resume; SetLength drops whatever an
                                // older, longer file of the same name had beyond the bytes received.
                                using (Stream oFileStream = File.OpenWrite(sLocalFilePath))
                                {
                                    //On se place à la position déjà téléchargée en cas de reprise
                                    oFileStream.Seek(filepos, SeekOrigin.Begin);
                                    oFileStream.SetLength(filepos);
                                    // The percentage restarts at 0 on each attempt, but it is
                                    // recomputed from the cumulative filepos, so reported progress
                                    // does not go backwards.
                                    percentDone = 0.0;
                                    buffer = new byte[DEFAULT_BUFFER_SIZE];
                                    //Tant que le byte reader remonte des données
                                    while ((bytesRead = oStreamFtp.Read(buffer, 0, buffer.Length)) != 0)
                                    {

                                        //Ecriture dans le fichier les données lues
                                        oFileStream.Write(buffer, 0, bytesRead);
                                        // This counts absolute bytes written across all attempts,
                                        // so the next attempt resumes exactly at this offset.
                                        filepos += bytesRead;
                                        //Reset du timer de timeout
                                        iTimeOut = 0;
                                        //Timer de progression de notifier de l'état du téléchargement
                                        if (null != this.DownloadFTPProgression)
                                        {
                                            // Example: 3 MB received of 12 MB gives 25. A zero
                                            // remote size would produce NaN, but an empty file
                                            // yields no reads, so this line is not reached.
                                            percentDone = ((double)filepos / iRemoteFileSize) * 100;
                                            if (percentDone < 0) percentDone = 0;
                                            if (percentDone > 100) percentDone = 100;
                                            // The handler is called synchronously on the download
                                            // thread after every chunk.
                                            this.DownloadFTPProgression(Convert.ToInt32(Math.Ceiling(percentDone)));
                                        }
                                            //En cas d'impossibilité de notifier d'une quelconque manière l'avancement, on affiche une fenêtre type progression bar
                                        else if (bDisplayProgressForm)
                                        {
                                            // Created on every chunk while no handler is
                                            // subscribed, as in SendFile.
                                            oProgressForm = new SynFTP.ProgressForm("Téléchargement en cours...");
                                            oProgressForm.moFTPTools = this;
                                            oProgressForm.Show();
                                        }

                                    }
                                }
                            }
                        }


                    }
                    catch (Exception s_X)
                    {
                        // Network errors are logged and swallowed so the loop can retry from
                        // filepos. The double semicolon is an empty statement.
                        Log.Ecrire(String.Format("Erreur dans le download FTP du fichier {0}\n{1}", sFileToRetrieve, s_X.Message), Log.NIVEAULOG.BRAVATOR_ERROR); ;
                    }

                    // A completed file is detected only by exact byte count. When it matches, the
                    // loop ends and the method returns normally.
                    if (filepos == iRemoteFileSize)
                    {
                        if (null != oProgressForm) oProgressForm.Close();
                        break;
                    }

                    // If all 7 attempts end without data, the loop exits and the partial file is
                    // reported below.
                    iTimeOut++;
                }
                if (filepos != iRemoteFileSize)
                    throw new Exception(string.Format("FTPTools.GetFile() : Download of {0} stopped at {1} of {2} bytes.", sFileToRetrieve, filepos, iRemoteFileSize));

                #endregion

            }
            catch (Exception op_X)
            {
                // The message mentions file size, but this catch wraps failures from the download
                // phase.
                throw new Exception("FTPTools.GetFile() : Cannot retrieve file size on distant server. Exception : " + op_X.ToString());
            }
        }
        #endregion
        #region GestionDocument FTP
        /// <summary>
        /// Teste la présence d'un document éventuel sur un serveur FTP distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP</param>
        /// <param name="sLogin">Login du serveur FTP</param>
        /// <param name="sPassword">Mot de passe du serveur</param>
        /// <param name="sFileToTest">Nom du fichier à tester</param>
        /// <param name="sFTPDirectory">Chemin (facultatif) du fichier distant. Si le fichier est à la racine on ne rempli pas cette variable</param> 
        /// <returns>true if file exists</returns>
        public bool CheckFileIfExist(string sServer, string sLogin, string sPassword, string sFileToTest, string sFTPDirectory = "")
        {
            // This initial value is always overwritten or the method throws, so it never reaches
            // the return unchanged.
            bool bExist = true;
            //Tests des paramètres en entrée
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.GetFile() : Server must be filled"); }
            // The messages name GetFile because they are shared text. The parameter name is the
            // accurate part.
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.GetFile() : Login must be filled"); }
            // A password is mandatory here as in the other methods.
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.GetFile() : Password must be filled"); }
            // The name is required so the search has a target.
            if (string.IsNullOrEmpty(sFileToTest)) { throw new ArgumentNullException("sFileToTest", "FTPTools.GetFile() : Need name to delete file must be filled"); }

            // The '|'-joined listing is split into names, so "a.txt" matches only an entry of that
            // exact name, not "data.txt".
            try
            {
                //On scanne le contenu du dossier distant à la recherche du fichier spécifié
                bExist = Array.IndexOf(this.ListFileInDirectory(sServer, sLogin, sPassword, sFTPDirectory).Split(CONST_FTP_FILE_SEPARATOR), sFileToTest) >= 0;
            }
            catch (Exception s_X)
            {
                // Only the inner exception of the caught error is kept. If it was null, the cause
                // is lost.
                throw new Exception(string.Format("Erreur dans la vérification de l'existence de {0} se trouvant dans le dossier {1} du serveur {2}.", sFileToTest, sFTPDirectory, sServer), s_X.InnerException);
            }

            // Folders are excluded from the listing, so a folder with this name gives false.
            return bExist;
        }

        /// <summary>
        /// Liste les fichiers présents dans un répertoire distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP</param>
        /// <param name="sLogin">Login du serveur FTP</param>
        /// <param name="sPassword">Mot de passe du serveur</param>
        /// <param name="sFTPDirectory">Chemin (facultatif) du fichier distant. Si le fichier est à la racine on ne rempli pas cette variable</param> 
        /// <returns>Une concaténation des fichiers séparées par le caractère défini dans FTPTools.CONST_FTP_FILE_SEPARATOR</returns>
        public string ListFileInDirectory(string sServer, string sLogin, string sPassword, string sFTPDirectory = "")
        {
            // Set before validation. The null check below guards the StartsWith call that follows.
            string sCompleteUri = sServer;
            // An empty folder or a listing with only directories returns an empty string.
            string sFileResult = "";
            // Holds one line of the listing at a time.
            string sLine = "";
            //Tests des paramètres en entrée
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.GetFile() : Server must be filled"); }
            // Login is validated before any network access.
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.GetFile() : Login must be filled"); }
            // A password is mandatory.
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.GetFile() : Password must be filled"); }
            // Any failure in building the URI or in the request is wrapped below.
            try
            {
                //On ajoute le préfixe du protocole
                if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sServer; }
                //on ajoute le chemin distant
                sCompleteUri = sServer.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFTPDirectory : sCompleteUri + CONST_FTP_SEPARATOR + sFTPDirectory;
                //On prépare les logins du compte FTP
                NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);
                //On prépare la requête sur le serveur distant
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                // Passive mode and timeout are left at their defaults here, unlike in the transfer
                // methods.
                ftpWebRequest.Credentials = distantServerCreds;
                // The detailed (LIST) format is needed to tell folders from files by their leading
                // 'd'.
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                // The response must be disposed to release the control connection.
                using (FtpWebResponse response = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                    // The reader uses the default UTF-8 encoding for file names.
                    using (StreamReader sreader = new StreamReader(response.GetResponseStream()))
                    {
                        // Parse errors stop the listing; they are written to the console and
                        // rethrown, so no partial result is returned.
                        try
                        {
                            //Tant sue l'on as des fichiers à lire
                            while (sreader.Peek() != -1)
                            {
                                // Each line follows the Unix-style listing format shown below.
                                sLine = sreader.ReadLine();
                                // Only lines starting with 'd' are folders. Symbolic links ('l')
                                // and other entries are treated as files.
                                if (!sLine.StartsWith("d"))
                                {
                                    /*Le fichier Line contient avec des espaces le nom des fichiers comme ceci
                                     * dr-xr-x--t   1 10        10            8192 Nov 14  2011 _private
                                     * dr-xr-xr-x   1 10        10              88 Jul  3  2012 cgi-bin
                                     * 
                                     * Le fichier descriptif peut avoir plusieurs espaces et il faut bien correctement identifier le 9ieme élément (début à l'indice 0) sachant
                                     * que Line.Split met l'ensemble des résultats dans un tableau
                                       exemple => drwxrwxrwx    1 owner    group               0 Aug 31 12:34 XADissCfcPic.txt
                                    
                                     Avec RemoveEmptyEntries nous supprimons tous les tableaux vides pour éviter les problèmes (comme on l'a vu ci dessus)
                                     */
                                    sFileResult = string.Concat(sFileResult, sLine.Split(new string[] { " " }, 9, StringSplitOptions.RemoveEmptyEntries)[8], CONST_FTP_FILE_SEPARATOR);
                                }

                            }
                        }
                        catch (Exception Ex) { Console.WriteLine(Ex.ToString()); throw; }

                    }
                }
            }
            catch (Exception s_X)
            {
                // Only the inner exception is kept, as in the other methods.
                throw new Exception(string.Format("Erreur dans le listing du dossier {0} du serveur {1}.", sFTPDirectory, sServer), s_X.InnerException);
            }

            // Each name is followed by '|', including the last, e.g. "a.txt|b.txt|".
            return sFileResult;
        }

        /// <summary>
        /// Liste les dossiers présents dans un répertoire distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP</param>
        /// <param name="sLogin">Login du serveur FTP</param>
        /// <param name="sPassword">Mot de passe du serveur</param>
        /// <param name="sFTPDirectory">Chemin (facultatif) du dossier distant. Si le dossier est à la racine on ne rempli pas cette variable</param> 
        /// <returns>Une concaténation des dossiers séparées par le caractère défini dans FTPTools.CONST_FTP_FILE_SEPARATOR</returns>
        public string ListDirectories(string sServer, string sLogin, string sPassword, string sFTPDirectory = "")
        {
            // Same URI construction as ListFileInDirectory.
            string sCompleteUri = sServer;
            // An empty result means no folders were found.
            string sFileResult = "";
            // Holds one line of the listing at a time.
            string sLine = "";
            //Tests des paramètres en entrée
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.GetFile() : Server must be filled"); }
            // Login is validated before any network access.
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.GetFile() : Login must be filled"); }
            // A password is mandatory.
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.GetFile() : Password must be filled"); }
            // Any failure is wrapped below.
            try
            {
                //On ajoute le préfixe du protocole
                if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sServer; }
                //on ajoute le chemin distant
                sCompleteUri = sServer.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFTPDirectory : sCompleteUri + CONST_FTP_SEPARATOR + sFTPDirectory;
                //On prépare les logins du compte FTP
                NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);
                //On prépare la requête sur le serveur distant
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                // Defaults are used for passive mode and timeout.
                ftpWebRequest.Credentials = distantServerCreds;
                // The detailed format is required to see the 'd' type flag.
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                // The response is disposed to free the connection.
                using (FtpWebResponse response = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                    // The reader uses the default UTF-8 encoding.
                    using (StreamReader sreader = new StreamReader(response.GetResponseStream()))
                    {
                        // Parse errors end the listing; they are written to the console and rethrown.
                        try
                        {
                            //Tant sue l'on as des fichiers à lire
                            while (sreader.Peek() != -1)
                            {
                                // One listing line at a time.
                                sLine = sreader.ReadLine();
                                // The same 'd' test as ListFileInDirectory, inverted, so "." and
                                // ".." are included if the server lists them.
                                if (sLine.StartsWith("d"))
                                {
                                    /*Le fichier Line contient avec des espaces le nom des fichiers comme ceci
                                     * dr-xr-x--t   1 10        10            8192 Nov 14  2011 _private
                                     * dr-xr-xr-x   1 10        10              88 Jul  3  2012 cgi-bin
                                     * 
                                     * Le fichier descriptif peut avoir plusieurs espaces et il faut bien correctement identifier le 9ieme élément (début à l'indice 0) sachant
                                     * que Line.Split met l'ensemble des résultats dans un tableau
                                       exemple => drwxrwxrwx    1 owner    group               0 Aug 31 12:34 XADissCfcPic.txt
                                    
                                     Avec RemoveEmptyEntries nous supprimons tous les tableaux vides pour éviter les problèmes (comme on l'a vu ci dessus)
                                     */
                                    sFileResult = string.Concat(sFileResult, sLine.Split(new string[] { " " }, 9, StringSplitOptions.RemoveEmptyEntries)[8], CONST_FTP_FILE_SEPARATOR);
                                }

                            }
                        }
                        catch (Exception Ex) { Console.WriteLine(Ex.ToString()); throw; }

                    }
                }
            }
            catch (Exception s_X)
            {
                // Only the inner exception of the original error is kept.
                throw new Exception(string.Format("Erreur dans le listing du dossier {0} du serveur {1}.", sFTPDirectory, sServer), s_X.InnerException);
            }

            // Folder names are each followed by '|'.
            return sFileResult;
        }




        /// <summary>
        /// Supprime un fichier distant
        /// </summary>
        /// <param name="sServer">Adresse du serveur FTP</param>
        /// <param name="sLogin">Login du serveur FTP</param>
        /// <param name="sPassword">Mot de passe du serveur</param>
        /// <param name="sFileToDelete">Nom du fichier à supprimer</param>
        /// <param name="sFTPDirectory">Chemin (facultatif) du fichier distant. Si le fichier est à la racine on ne rempli pas cette variable</param>
        /// <param name="bPassiveMode">true si connexion passive sur le serveur FTP</param>
        public void DeleteFile(string sServer, string sLogin, string sPassword, string sFileToDelete, string sFTPDirectory = "", bool bPassiveMode = true)
        {
            #region Tests sur les entrées
            // Validation mirrors GetFile; the message text names GetFile.
            if (string.IsNullOrEmpty(sServer)) { throw new ArgumentNullException("sServer", "FTPTools.GetFile() : Server must be filled"); }
            // Login is required.
            if (string.IsNullOrEmpty(sLogin)) { throw new ArgumentNullException("sLogin", "FTPTools.GetFile() : Login must be filled"); }
            // A password is required.
            if (string.IsNullOrEmpty(sPassword)) { throw new ArgumentNullException("sPassword", "FTPTools.GetFile() : Password must be filled"); }
            // An empty name would target the folder itself, so it is rejected.
            if (string.IsNullOrEmpty(sFileToDelete)) { throw new ArgumentNullException("sFileToDelete", "FTPTools.GetFile() : Need name to delete file must be filled"); }
            #endregion

            #region Calcul du nom du fichier à supprimer
            //On commence par calculer l'adresse finale du fichier
            string sCompleteUri = sServer;
            // URI building is inside the try, so its errors are wrapped like server errors.
            try
            {
                //Ajout du préfixe FTP si le serveur fourni n'est pas complet
                if (!sServer.StartsWith(CONST_FTP_PROTOCOL)) { sCompleteUri = CONST_FTP_PROTOCOL + sServer; }

                //Ajout du chemin du dossier FTP distant si nécessaire
                if (!string.IsNullOrEmpty(sFTPDirectory.Trim()))
                {
                    // The folder is trimmed here, matching GetFile.
                    sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFTPDirectory.Trim() : sCompleteUri + CONST_FTP_SEPARATOR + sFTPDirectory.Trim();
                }
                #endregion

                sCompleteUri = sCompleteUri.EndsWith(CONST_FTP_SEPARATOR) ? sCompleteUri + sFileToDelete : sCompleteUri + CONST_FTP_SEPARATOR + sFileToDelete;

                //On prépare les logins du compte FTP
                NetworkCredential distantServerCreds = new NetworkCredential(sLogin, sPassword);

                // Each call opens a new request. There is no connection reuse across operations.
                FtpWebRequest ftpWebRequest = (FtpWebRequest)WebRequest.Create(sCompleteUri);
                // A missing file makes GetResponse throw, and the error is wrapped below.
                ftpWebRequest.Method = WebRequestMethods.Ftp.DeleteFile;
                // The binary setting has no effect on DELE but keeps the setup uniform.
                ftpWebRequest.UseBinary = true;
                // Passive mode follows the caller's setting.
                ftpWebRequest.UsePassive = bPassiveMode;
                // Times out after 10 s.
                ftpWebRequest.Timeout = CONST_FTP_DEFAULT_TIMEOUT;
                // Credentials are set last, before the request is sent.
                ftpWebRequest.Credentials = distantServerCreds;
                // Disposing the response is what completes the request.
                using (FtpWebResponse ftpWebResponse = (FtpWebResponse)ftpWebRequest.GetResponse())
                {
                    //close the response
                }
            }
            catch (Exception s_X)
            {
                // Only the inner exception is preserved.
                throw new Exception(string.Format("Erreur dans la suppression de {0} se trouvant dans le dossier {1} du serveur {2}.", sFileToDelete, sFTPDirectory, sServer), s_X.InnerException);
            }

        }
        #endregion 
        #region Private method
        /// <summary>
        /// On surveille l'état du réseau
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">True si le réseau est up</param>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            //Si le réseau est pas up
            m_b_NetworkState = e.IsAvailable;
            // This runs on a system thread. The field is written here without synchronization.
            if (!m_b_NetworkState)
            {
                // Outages are only logged and timed here. The download retries do not read this
                // state.
                Log.MessageReseauEcrire("Le réseau est tombé.", Log.NIVEAULOG.BRAVATOR_ERROR);
                //Le réseau est coupé, on démarre le chrono de coupure
                m_sw_timerNetworkDown.Reset();
                // Reset before Start makes the stopwatch time only the current outage.
                m_sw_timerNetworkDown.Start();
                // Leaves the handler after starting the outage timer.
                return;
            }
            else
            {
                // Recovery is logged at error level, matching the loss message.
                Log.MessageReseauEcrire("Le réseau est up.", Log.NIVEAULOG.BRAVATOR_ERROR);
                // Stopped, not reset, so the last outage length stays readable until the next
                // loss.
                m_sw_timerNetworkDown.Stop();
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Constante FTP : TimeOut de connexion défini à 10s
        /// </summary>
        public const int CONST_FTP_DEFAULT_TIMEOUT = 10000;
        //buffer for Transfer
        public const int DEFAULT_BUFFER_SIZE = (int)(1 << 14);
        /// <summary>
        /// Two minutes in milliseconds (120000).
        /// </summary>
        public const int LimitTimeout = 2 * 60000;

        /// <summary>
        /// Préfixe du protocole FTP
        /// </summary>
        public static readonly string CONST_FTP_PROTOCOL = "ftp://";
        /// <summary>
        /// Séparateur des chemins FTP
        /// </summary>
        public static readonly string CONST_FTP_SEPARATOR = "/";
        /// <summary>
        /// Séparateur des noms de fichiers dans les listings
        /// </summary>
        public static readonly char CONST_FTP_FILE_SEPARATOR = '|';

        /// <summary>
        /// Pour la gestion de la progressbar du formulaire ProgressForm
        /// </summary>
        /// <param name="iPurcentDone">Pourcentage de transfert effectué</param>
        public delegate void UpdateProgression(int iPurcentDone);
        /// <summary>
        /// Boîte de dialogue pour marquer la progression du transfert en cours
        /// </summary>
        private SynFTP.ProgressForm oProgressForm { get; set; }

        /// <summary>
        /// Evénement associé à la progression lors de l'upload
        /// </summary>
        public event UpdateProgression UploadFTPProgression;
        /// <summary>
        /// Evénement associé à la progression lors du download
        /// </summary>
        public event UpdateProgression DownloadFTPProgression;
        #endregion
    }
}
