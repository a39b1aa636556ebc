/*
 * Serves one FTP control connection: HandleClient reads CRLF lines, splits each into an
 * upper-cased command and its argument, and passes them to Execute, which answers with numeric
 * replies. Transfers need PASV first, because PASV opens a listener that Transfer accepts once and
 * then stops, while REST sets an offset that the next RETR or STOR consumes and resets. Path
 * arguments go through VirtualPath, which resolves them against the session's current directory,
 * then LocalPath, which maps them under the root and throws if they would leave it. An exception
 * from any command becomes a 550 reply, and the session continues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BravaTor;

namespace SynFTP.FTP.Server
{
    /// <summary>
    /// Session FTP d'un client accepté par FTPServer : les commandes envoyées par FTPTools (FtpWebRequest),
    /// servies sur le dossier racine du serveur. Tout login est accepté (le serveur n'a pas de comptes).
    /// </summary>
    public class ClientConnection
    {
        private TcpClient moClient;
        private string msRootDirectory;
        //Dossier courant de la session, chemin FTP depuis la racine
        private string msCurrentDirectory = "/";
        /// <summary>
        /// False until PASS; USER sets it back to false, so each USER needs a following PASS.
        /// </summary>
        private bool mbLogged;
        //Ecoute passive ouverte par PASV pour le prochain transfert
        private TcpListener moPassiveListener;
        //Position de reprise donnée par REST pour le prochain RETR/STOR
        private long mlRestartOffset;
        /// <summary>
        /// Set by HandleClient; Reply writes through it, so no reply can be sent before
        /// HandleClient starts.
        /// </summary>
        private StreamWriter moWriter;

        /// <summary>
        /// Crée la session
        /// </summary>
        /// <param name="client">Connexion de contrôle du client</param>
        /// <param name="rootDirectory">Dossier racine du serveur</param>
        public ClientConnection(TcpClient client, string rootDirectory)
        {
            moClient = client;
            // Kept as a full path with one trailing separator, so LocalPath's prefix test matches
            // whole folder names: root C:\ftp becomes C:\ftp\, and C:\ftp2\x fails the test.
            msRootDirectory = Path.GetFullPath(rootDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Sert le client jusqu'à QUIT ou la fermeture de la connexion (WaitCallback du ThreadPool)
        /// </summary>
        public void HandleClient(object state)
        {
            try
            {
                // Disposing the client closes the control connection after QUIT, at end of stream,
                // or on an error.
                using (moClient)
                {
                    NetworkStream oStream = moClient.GetStream();
                    StreamReader oReader = new StreamReader(oStream, new UTF8Encoding(false));
                    // AutoFlush sends each reply immediately, and NewLine is set because FTP
                    // replies end with CRLF; UTF8Encoding(false) writes no byte order mark.
                    moWriter = new StreamWriter(oStream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
                    Reply("220 Service ready");
                    string sLine;
                    // ReadLine returns null when the client closes the connection, which ends the
                    // session.
                    while ((sLine = oReader.ReadLine()) != null)
                    {
                        // Only the first space splits the line, so "stor a b.txt" gives command
                        // STOR and argument "a b.txt".
                        int iSpace = sLine.IndexOf(' ');
                        string sCommand = (iSpace < 0 ? sLine : sLine.Substring(0, iSpace)).ToUpperInvariant();
                        string sArgument = iSpace < 0 ? "" : sLine.Substring(iSpace + 1);
                        try
                        {
                            // Execute returns false only for QUIT.
                            if (!Execute(sCommand, sArgument)) break;
                        }
                        catch (Exception ex)
                        {
                            // CR and LF are replaced so the error stays on one reply line;
                            // otherwise the client would read the rest as extra replies.
                            Reply("550 " + ex.Message.Replace("\r", " ").Replace("\n", " "));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.EcrireSynFTP(string.Format("ClientConnection.HandleClient() : Global exception {0}", ex.ToString()), Log.NIVEAULOG.BRAVATOR_ERROR);
            }
            finally
            {
                // Stops a listener left open by a PASV that was never followed by a transfer.
                if (moPassiveListener != null) moPassiveListener.Stop();
            }
        }

        /// <summary>
        /// Exécute une commande, false quand la session se termine
        /// </summary>
        private bool Execute(string sCommand, string sArgument)
        {
            switch (sCommand)
            {
                case "USER": mbLogged = false; Reply("331 Password required"); return true;
                // Any password is accepted, even without a preceding USER.
                case "PASS": mbLogged = true; Reply("230 Logged in"); return true;
                case "QUIT": Reply("221 Goodbye"); return false;
            }
            // Before login, every command except USER, PASS and QUIT gets 530.
            if (!mbLogged) { Reply("530 Not logged in"); return true; }
            string sPath;
            switch (sCommand)
            {
                case "OPTS":
                case "NOOP":
                    Reply("200 OK"); break;
                case "SYST":
                    Reply("215 UNIX Type: L8"); break;
                case "TYPE":
                    Reply("200 Type set to " + sArgument); break;
                case "PWD":
                case "XPWD":
                    Reply("257 \"" + msCurrentDirectory + "\" is current directory"); break;
                case "CWD":
                case "CDUP":
                    // CDUP is resolved as ".." from the current directory; at "/" it stays "/".
                    sPath = VirtualPath(sCommand == "CDUP" ? ".." : sArgument);
                    // LocalPath throws for paths outside the root, and HandleClient turns that
                    // into a 550 reply.
                    if (!Directory.Exists(LocalPath(sPath))) { Reply("550 " + sPath + ": no such directory"); break; }
                    msCurrentDirectory = sPath;
                    Reply("250 Directory changed to " + sPath); break;
                case "PASV":
                    // A second PASV replaces the earlier listener.
                    if (moPassiveListener != null) moPassiveListener.Stop();
                    IPAddress oAddress = ((IPEndPoint)moClient.Client.LocalEndPoint).Address;
                    // The listener uses the address the control connection arrived on; an
                    // IPv4-mapped address is converted so the dotted form can go into the 227
                    // reply.
                    if (oAddress.IsIPv4MappedToIPv6) oAddress = oAddress.MapToIPv4();
                    moPassiveListener = new TcpListener(oAddress, 0);
                    moPassiveListener.Start(1);
                    int iPort = ((IPEndPoint)moPassiveListener.LocalEndpoint).Port;
                    Reply(string.Format("227 Entering Passive Mode ({0},{1},{2})", oAddress.ToString().Replace('.', ','), iPort >> 8, iPort & 0xFF)); break;
                case "REST":
                    // A non-numeric argument makes long.Parse throw, which yields a 550 reply.
                    mlRestartOffset = long.Parse(sArgument, CultureInfo.InvariantCulture);
                    Reply("350 Restarting at " + mlRestartOffset); break;
                case "LIST":
                case "NLST":
                    List(sCommand == "NLST", sArgument); break;
                case "RETR":
                    Retrieve(LocalPath(VirtualPath(sArgument))); break;
                case "STOR":
                    Store(LocalPath(VirtualPath(sArgument))); break;
                case "SIZE":
                    sPath = LocalPath(VirtualPath(sArgument));
                    // A directory also gets 550, because only files are checked.
                    if (!File.Exists(sPath)) { Reply("550 " + sArgument + ": no such file"); break; }
                    Reply("213 " + new FileInfo(sPath).Length); break;
                case "MKD":
                    sPath = VirtualPath(sArgument);
                    // Refused when a file or directory already has that name.
                    if (Directory.Exists(LocalPath(sPath)) || File.Exists(LocalPath(sPath))) { Reply("550 " + sPath + ": already exists"); break; }
                    Directory.CreateDirectory(LocalPath(sPath));
                    Reply("257 \"" + sPath + "\" created"); break;
                case "DELE":
                    sPath = LocalPath(VirtualPath(sArgument));
                    if (!File.Exists(sPath)) { Reply("550 " + sArgument + ": no such file"); break; }
                    File.Delete(sPath);
                    Reply("250 File deleted"); break;
                default:
                    Reply("502 Command not implemented"); break;
            }
            return true;
        }

        #region Transferts
        /// <summary>
        /// LIST (format long Unix : 9 champs, le nom en dernier) ou NLST (noms seuls) d'un dossier ou d'un fichier
        /// </summary>
        private void List(bool bNamesOnly, string sArgument)
        {
            //Les options éventuelles (-l, -a) ne sont pas des chemins
            if (sArgument.StartsWith("-")) sArgument = sArgument.IndexOf(' ') < 0 ? "" : sArgument.Substring(sArgument.IndexOf(' ') + 1);
            // An empty argument resolves to the current directory.
            string sPath = LocalPath(VirtualPath(sArgument));
            List<FileSystemInfo> oEntries = new List<FileSystemInfo>();
            if (Directory.Exists(sPath)) oEntries.AddRange(new DirectoryInfo(sPath).GetFileSystemInfos());
            else if (File.Exists(sPath)) oEntries.Add(new FileInfo(sPath));
            else { Reply("550 " + sArgument + ": no such file or directory"); return; }
            StringBuilder oListing = new StringBuilder();
            foreach (FileSystemInfo oEntry in oEntries)
            {
                if (bNamesOnly) { oListing.Append(oEntry.Name).Append("\r\n"); continue; }
                bool bDirectory = oEntry is DirectoryInfo;
                DateTime dDate = oEntry.LastWriteTime;
                // Entries changed within the last six months show the time, and older ones show
                // the year, as in ls output.
                string sDate = dDate.ToString(dDate > DateTime.Now.AddMonths(-6) ? "MMM dd HH:mm" : "MMM dd  yyyy", CultureInfo.InvariantCulture);
                // The size is right-aligned in 12 characters, and directories show 0.
                oListing.AppendFormat("{0} 1 owner group {1,12} {2} {3}\r\n", bDirectory ? "drwxr-xr-x" : "-rw-r--r--", bDirectory ? 0 : ((FileInfo)oEntry).Length, sDate, oEntry.Name);
            }
            byte[] oData = Encoding.UTF8.GetBytes(oListing.ToString());
            Transfer(oDataStream => oDataStream.Write(oData, 0, oData.Length));
        }

        /// <summary>
        /// RETR : envoie le fichier depuis la position donnée par REST
        /// </summary>
        private void Retrieve(string sPath)
        {
            long lOffset = mlRestartOffset;
            // The offset is read and cleared before any check, so it applies to one command only,
            // even one that fails.
            mlRestartOffset = 0;
            if (!File.Exists(sPath)) { Reply("550 No such file"); return; }
            using (FileStream oFile = File.OpenRead(sPath))
            {
                // A file opened for reading can be positioned past its end; CopyTo then sends
                // nothing.
                oFile.Seek(lOffset, SeekOrigin.Begin);
                Transfer(oDataStream => oFile.CopyTo(oDataStream));
            }
        }

        /// <summary>
        /// STOR : reçoit le fichier (à partir de la position donnée par REST)
        /// </summary>
        private void Store(string sPath)
        {
            long lOffset = mlRestartOffset;
            mlRestartOffset = 0;
            if (!Directory.Exists(Path.GetDirectoryName(sPath))) { Reply("553 No such directory"); return; }
            // With an offset, OpenOrCreate keeps the bytes before it; without one, Create empties
            // the file.
            using (FileStream oFile = new FileStream(sPath, lOffset > 0 ? FileMode.OpenOrCreate : FileMode.Create, FileAccess.Write))
            {
                oFile.Seek(lOffset, SeekOrigin.Begin);
                Transfer(oDataStream => oDataStream.CopyTo(oFile));
                // Cuts off old bytes past the received data: a 100-byte file with REST 40 and 30
                // bytes received ends at length 70.
                oFile.SetLength(oFile.Position);
            }
        }

        /// <summary>
        /// Ouvre la connexion de données passive, y fait le transfert puis la ferme
        /// </summary>
        private void Transfer(Action<Stream> oTransfer)
        {
            // The listener serves a single transfer, so each transfer needs its own PASV.
            if (moPassiveListener == null) { Reply("425 Use PASV first"); return; }
            Reply("150 Opening data connection");
            try
            {
                //Le client se connecte juste après la réponse à PASV : attente bornée à 10 s
                if (!moPassiveListener.Server.Poll(10000000, SelectMode.SelectRead)) { Reply("425 Can't open data connection"); return; }
                using (TcpClient oData = moPassiveListener.AcceptTcpClient())
                {
                    oTransfer(oData.GetStream());
                }
            }
            finally
            {
                // Runs even when the transfer throws, so no listener is reused after a failure.
                moPassiveListener.Stop();
                moPassiveListener = null;
            }
            // Sent only if the transfer did not throw; otherwise HandleClient replies 550.
            Reply("226 Transfer complete");
        }
        #endregion

        #region Chemins
        /// <summary>
        /// Chemin FTP absolu (depuis la racine, sans . ni ..) d'un argument relatif au dossier courant
        /// </summary>
        private string VirtualPath(string sPath)
        {
            string sFull = sPath.Replace('\\', '/');
            // Backslashes are accepted as separators, and a relative argument is appended to the
            // current directory.
            if (!sFull.StartsWith("/")) sFull = msCurrentDirectory + "/" + sFull;
            List<string> oSegments = new List<string>();
            foreach (string sSegment in sFull.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // ".." at the top is dropped, so the result never goes above "/": from /a,
                // "../../b" gives /b.
                if (sSegment == "..") { if (oSegments.Count > 0) oSegments.RemoveAt(oSegments.Count - 1); }
                else if (sSegment != ".") oSegments.Add(sSegment);
            }
            // No segments gives "/".
            return "/" + string.Join("/", oSegments);
        }

        /// <summary>
        /// Chemin local d'un chemin FTP ; il reste dans le dossier racine
        /// </summary>
        private string LocalPath(string sVirtualPath)
        {
            // /in/x.txt becomes in\x.txt under the root; GetFullPath resolves any remaining ".."
            // before the check.
            string sLocal = Path.GetFullPath(Path.Combine(msRootDirectory, sVirtualPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar)));
            // The separator is appended so the root folder itself passes the test; case is ignored
            // when comparing.
            if (!(sLocal + Path.DirectorySeparatorChar).StartsWith(msRootDirectory, StringComparison.OrdinalIgnoreCase))
                throw new UnauthorizedAccessException(sVirtualPath + ": outside the root folder");
            return sLocal;
        }
        #endregion

        private void Reply(string sReply)
        {
            moWriter.WriteLine(sReply);
        }
    }
}
