using System;
using System.Collections.Generic;
using System.Linq;
using SynSync.Common;
using BravaTor;

namespace SynSync.Server
{
    /// <summary>
    /// Application cliente connue d'un serveur SynSync (locale ou rattachée à un montparnasse)
    /// </summary>
    public class ClientInfo
    {
        private const char CONST_CLIENT_SEPARATOR = '|';
        private const char CONST_FIELD_SEPARATOR = ';';

        public string ClientGUID { get; private set; }
        /// <summary>
        /// Port d'écoute local du client
        /// </summary>
        public int CommunicationPort { get; set; }
        public bool IsAlive { get; set; }
        public bool IsLocal { get; private set; }
        public DateTime LastSeenUp { get; set; }

        public ClientInfo(string sClientGUID, int iCommunicationPort, bool bIsAlive, bool bIsLocal)
        {
            ClientGUID = sClientGUID;
            CommunicationPort = iCommunicationPort;
            IsAlive = bIsAlive;
            IsLocal = bIsLocal;
            LastSeenUp = DateTime.Now;
        }

        /// <summary>
        /// Envoi d'un message au port d'écoute du client, qui doit répondre OK. Faux si le client ne répond pas.
        /// </summary>
        public bool SendMessage(SyncMessage oMessage)
        {
            try
            {
                return new SocketHelper() { DefaultCommunicationTimeOut = Server.DefaultCommunicationTimeoutInSeconds }.SendMessageToLocalPort(oMessage, CommunicationPort, "OK");
            }
            catch (Exception exc)
            {
                Log.EcrireSyncServ(String.Format("ClientInfo.SendMessage() : Cannot send message to client {0} on port {1}. Exception : {2}", ClientGUID, CommunicationPort, exc.Message), Log.NIVEAULOG.WARNING);
                return false;
            }
        }

        /// <summary>
        /// GUID;port;vivant| (le port n'est donné que pour une liste locale). Sans ':' car la liste suit CLIENTINFOS:
        /// </summary>
        public string Serialize(bool bIsLocal)
        {
            return String.Format("{0}{1}{2}{1}{3}{4}", ClientGUID, CONST_FIELD_SEPARATOR, bIsLocal ? CommunicationPort : 0, IsAlive, CONST_CLIENT_SEPARATOR);
        }

        public static IEnumerable<ClientInfo> DeserializeToCollection(string sSerializedClients, bool bIsLocal)
        {
            List<ClientInfo> oClients = new List<ClientInfo>();
            if (String.IsNullOrEmpty(sSerializedClients))
                return oClients;

            foreach (string sClient in sSerializedClients.Split(new char[] { CONST_CLIENT_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] sFields = sClient.Split(CONST_FIELD_SEPARATOR);
                oClients.Add(new ClientInfo(sFields[0], int.Parse(sFields[1]), bool.Parse(sFields[2]), bIsLocal));
            }
            return oClients;
        }

        public override string ToString()
        {
            return String.Format("Client {0} port {1} alive {2} last seen {3}{4}", ClientGUID, CommunicationPort, IsAlive, LastSeenUp.ToString("dd/MM/yyyy HH:mm:ss"), Environment.NewLine);
        }
    }
}
