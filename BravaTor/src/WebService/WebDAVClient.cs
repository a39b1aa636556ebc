using System;
using System.IO;
using System.Net;

namespace BravaTor.WebService
{
    /// <summary>
    /// Client WebDAV sur HTTP : test d'existence (PROPFIND), création de dossier (MKCOL) et envoi de fichier (PUT).
    /// </summary>
    public class WebDAVClient
    {
        /// <summary>
        /// Adresse du serveur, par exemple http://serveur/
        /// </summary>
        public string Server = "";
        public string User = "";
        public string Pass = "";

        /// <summary>
        /// Vrai si le chemin distant existe sur le serveur.
        /// </summary>
        public bool Exist(string remotePath)
        {
            HttpWebRequest request = CreateRequest(remotePath, "PROPFIND");
            request.Headers.Add("Depth", "0");
            try
            {
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.NotFound)
                {
                    response.Close();
                    return false;
                }
                throw;
            }
        }

        /// <summary>
        /// Crée le dossier distant.
        /// </summary>
        public void CreateDir(string remotePath)
        {
            HttpWebRequest request = CreateRequest(remotePath, "MKCOL");
            using (request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Envoie le fichier local au chemin distant.
        /// </summary>
        public void Upload(string localFile, string remotePath)
        {
            byte[] content = File.ReadAllBytes(localFile);
            HttpWebRequest request = CreateRequest(remotePath, "PUT");
            request.ContentLength = content.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(content, 0, content.Length);
            }
            using (request.GetResponse())
            {
            }
        }

        private HttpWebRequest CreateRequest(string remotePath, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Server.TrimEnd('/') + "/" + remotePath.TrimStart('/'));
            request.Method = method;
            request.Credentials = new NetworkCredential(User, Pass);
            return request;
        }
    }
}
