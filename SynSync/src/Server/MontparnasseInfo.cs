/*
 * Keeps one connection to the SynSync server of another workstation (a montparnasse), and with it
 * that server's alive flag and the clients it reports. TryConnect drops the current socket, then
 * TestMontparnasse opens a new one and sends the alive check; only if the reply passes does
 * AskUpdateMontparnasseRelatedClients send GetClients. Every send goes through Exchange, which
 * holds a lock while using the shared socket. A failed connect or exchange leaves the socket null,
 * so the next alive check or client request reconnects first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using SynSync.Common;
using BravaTor;

namespace SynSync.Server
{
    /// <summary>
    /// Serveur SynSync d'un autre poste du réseau (montparnasse) et ses clients
    /// </summary>
    public class MontparnasseInfo
    {
        /// <summary>
        /// Lets only one request and its response use the shared socket at a time, so two callers
        /// cannot read each other's answers.
        /// </summary>
        private readonly object moLockSocket = new object();

        public string MontparnasseGUID { get; private set; }
        public IPAddress MontparnasseIP { get; set; }
        public int MontparnassePort { get; private set; }
        public Socket MontparnasseSocket { get; set; }
        public bool IsAlive { get; set; }
        public List<ClientInfo> RelatedClients { get; set; }

        /// <summary>
        /// Vrai si le poste a un accès réseau pour joindre le montparnasse
        /// </summary>
        public bool IsConnected
        {
            // Only checks that some network interface of this machine is up; it says nothing about
            // whether the montparnasse answers.
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); }
        }

        public MontparnasseInfo(string sMontparnasseGUID, string sMontparnasseIP, int iPort, bool bIsAlive)
        {
            MontparnasseGUID = sMontparnasseGUID;
            // IPAddress.Parse throws on a text that is not an address, so the object is never
            // built from a bad IP.
            MontparnasseIP = IPAddress.Parse(sMontparnasseIP);
            MontparnassePort = iPort;
            IsAlive = bIsAlive;
            RelatedClients = new List<ClientInfo>();
        }

        /// <summary>
        /// Ouvre la connexion vers le serveur du montparnasse
        /// </summary>
        public void CreateConnectSocket()
        {
            try
            {
                TcpClient oClient = new TcpClient();
                oClient.Connect(new IPEndPoint(MontparnasseIP, MontparnassePort));
                MontparnasseSocket = oClient.Client;
                // The setting is in seconds and ReceiveTimeout takes milliseconds: a setting of 5
                // gives 5000.
                MontparnasseSocket.ReceiveTimeout = Server.DefaultCommunicationTimeoutInSeconds * 1000;
            }
            catch (Exception exc)
            {
                // With a null socket Exchange returns null without sending anything, so the next
                // alive check sets IsAlive to false.
                MontparnasseSocket = null;
                Log.EcrireSyncServ(String.Format("MontparnasseInfo.CreateConnectSocket() : Cannot connect to montparnasse {0} ({1}). Exception : {2}", MontparnasseGUID, MontparnasseIP, exc.Message), Log.NIVEAULOG.WARNING);
            }
        }

        /// <summary>
        /// Test de vie : PING|guid du serveur local, le montparnasse répond PONG
        /// </summary>
        public void TestMontparnasse()
        {
            if (MontparnasseSocket == null || !MontparnasseSocket.Connected)
                CreateConnectSocket();

            // Sends the alive-request constant, a '|' and this server's unique ID.
            SyncMessage oResponse = Exchange(new SyncMessage(String.Format("{0}|{1}", Const.CONST_DEFAULT_ASKALIVEMESSAGE, Server.ServerUniqueID), false, false));
            // A null response, meaning no socket or a failed exchange, gives false; otherwise the
            // reply only has to contain the alive response.
            IsAlive = oResponse != null && oResponse.Message.Contains(Const.CONST_DEFAULT_RESPONSEALIVEMESSAGE);
        }

        /// <summary>
        /// Connexion, test de vie puis demande de ses clients
        /// </summary>
        public void TryConnect()
        {
            // Forces TestMontparnasse to open a new connection even when a socket already exists.
            MontparnasseSocket = null;
            TestMontparnasse();

            if (IsAlive)
                AskUpdateMontparnasseRelatedClients();
        }

        /// <summary>
        /// Demande ses clients au montparnasse : sa réponse CLIENTINFOS: arrive comme un message entrant
        /// </summary>
        public void AskUpdateMontparnasseRelatedClients()
        {
            if (MontparnasseSocket == null || !MontparnasseSocket.Connected)
                CreateConnectSocket();

            // The result of SendMessage is not used here.
            SendMessage(new SyncMessage("GetClients", Server.ServerUniqueID, MontparnasseGUID));
        }

        public bool SendMessage(SyncMessage oMessage)
        {
            SyncMessage oResponse = Exchange(oMessage);
            // Unlike the alive check, the reply must be exactly "OK".
            return oResponse != null && oResponse.Message == "OK";
        }

        private SyncMessage Exchange(SyncMessage oMessage)
        {
            if (MontparnasseSocket == null)
                return null;

            lock (moLockSocket)
            {
                try
                {
                    return new SocketHelper() { DefaultCommunicationTimeOut = Server.DefaultCommunicationTimeoutInSeconds }.SendMessageAndRetrieveResponse(oMessage, MontparnasseSocket);
                }
                catch (Exception exc)
                {
                    Log.EcrireSyncServ(String.Format("MontparnasseInfo.SendMessage() : Cannot send message to montparnasse {0}. Exception : {1}", MontparnasseGUID, exc.Message), Log.NIVEAULOG.WARNING);
                    // Closing and clearing the socket makes the next TestMontparnasse or
                    // AskUpdateMontparnasseRelatedClients reconnect, and the null return makes
                    // SendMessage return false.
                    if (MontparnasseSocket != null)
                        MontparnasseSocket.Close();
                    MontparnasseSocket = null;
                    return null;
                }
            }
        }

        public override string ToString()
        {
            // RelatedClients has a public setter and may have been set to null, so a null list
            // counts as 0 clients.
            return String.Format("Montparnasse {0} ip {1} alive {2} clients {3}{4}", MontparnasseGUID, MontparnasseIP, IsAlive, RelatedClients == null ? 0 : RelatedClients.Count, Environment.NewLine);
        }
    }
}
