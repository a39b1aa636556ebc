using System;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using BravaTor;
using SynFTP.FTP.Server;
namespace ixlatix.FTP.Server
{
    /// <summary>
    /// Classe livrée par CodeProject
    /// http://www.codeproject.com/Articles/9868/Simple-FTP-server
    /// </summary>
    public class FTPServer
    {
        //This is the TcpListener defined for listening
        public TcpListener FTPTcpListener { get; set; }
        /// <summary>
        /// When empty, a fixed default root is used for each accepted client.
        /// </summary>
        public string FTPRootDirectory { get; set; }
        //This is the port which is being used for this FTPServer
        public int ListeningPort { get; set; }
        //Adresse d'écoute (toutes les interfaces par défaut)
        public IPAddress ListeningAddress { get; set; } = IPAddress.Any;
        //thread object for receieing incomming client requests
        public Thread ListeningThread { get; set; }

        /// <summary>
        /// Keeps the accept loop blocked until the callback signals that a client was taken or the
        /// accept failed.
        /// </summary>
        private ManualResetEvent moWaiterEvent;
        /// <summary>
        /// This loop flag is written by StopServer and read by the listening thread without
        /// volatile.
        /// </summary>
        private bool mbServerInFunction { get; set; }
        /// <summary>
        /// Creates the Server
        /// </summary>
        /// <param name="iListeningPort">listening in port</param>
        public FTPServer(int iListeningPort)
        {
            // The port is only bound in Receive, so an occupied port is reported through the log,
            // not by this constructor.
            this.ListeningPort = iListeningPort;
            // Created unsignaled, so the first WaitOne blocks until an accept completes.
            moWaiterEvent = new ManualResetEvent(false);
        }

        /// <summary>
        /// Creates the Server
        /// </summary>
        /// <param name="iListeningPort">Listening port</param>
        /// <param name="sStartDirectory">Root directory (destination for all arriving files)</param>
        public FTPServer(int iListeningPort, string sStartDirectory)
            : this(iListeningPort)
        {
            // This directory is passed to every ClientConnection created after this point.
            FTPRootDirectory = sStartDirectory;
        }

        /// <summary>
        /// Start to listen on port asked in contructor
        /// </summary>
        public void StartServer()
        {
            // Set before the thread starts, so the loop condition is true on its first check.
            mbServerInFunction = true;

            //this thread is used for receiving incoming client requests 
            ListeningThread = new Thread(new ThreadStart(Receive));
            // A second call starts another thread that tries to bind the same port.
            ListeningThread.Start();
        }

        /// <summary>
        /// Stop listening the port passed in the contructor
        /// </summary>
        public void StopServer()
        {
            // Clearing the flag alone does not wake a thread blocked in WaitOne, so the listener
            // is also stopped below.
            mbServerInFunction = false;
            // Stop the server
            if (FTPTcpListener != null)
            {
                // Stopping the listener completes the pending accept with an error, which signals
                // the event and unblocks the loop.
                FTPTcpListener.Stop();
            }
            //abort listener thread
            if (ListeningThread != null)
            {
                // Thread.Abort is available on .NET Framework and raises ThreadAbortException in
                // Receive, which that method's catch logs.
                ListeningThread.Abort();
            }
        }

        /// <summary>
        /// Receive incomming files in root directory
        /// </summary>
        private void Receive()
        {
            // Any failure, including a port that is already in use, is logged and ends the
            // listening thread.
            try
            {
                // Create the listening socket...
                FTPTcpListener = new TcpListener(ListeningAddress, ListeningPort);
                // If TcpListener couldn't listen for incomming traffic
                FTPTcpListener.Start(150);
                // One accept is pending at a time. The loop waits for it before issuing the next.
                while (mbServerInFunction)
                {
                    // Set to the state of non-signaled...
                    moWaiterEvent.Reset();
                    // Accept the connection. 
                    FTPTcpListener.BeginAcceptTcpClient(new AsyncCallback(AcceptTcpClient), FTPTcpListener);
                    // Blocks until AcceptTcpClient runs, so BeginAccept calls do not pile up.
                    moWaiterEvent.WaitOne();
                }
                // Reached only when the flag is cleared between accepts.
                FTPTcpListener.Stop();
            }
            catch (Exception ex)
            {
                // A global catch, so that an exception on this thread does not crash the process.
                Log.EcrireSynFTP(string.Format("FTPServer.Receive() : Global exception {0}",ex.ToString()), Log.NIVEAULOG.BRAVATOR_ERROR);
            }
        }

        /// <summary>
        /// Accepts an incoming client and hands it to a worker thread
        /// </summary>
        /// <param name="result">Result of the asynchronous accept</param>
        private void AcceptTcpClient(IAsyncResult result)
        {

            // The event is signaled first, so the next accept is queued even if this client fails
            // below.
            moWaiterEvent.Set();
            try
            {
                // After Stop, this throws ObjectDisposedException, which is caught and logged.
                TcpClient tcpclient = FTPTcpListener.EndAcceptTcpClient(result);

                // The fallback root is used when no directory was configured.
                ClientConnection FTPClient = new ClientConnection(tcpclient, string.IsNullOrEmpty(FTPRootDirectory) ? "D:\\FTP" : FTPRootDirectory);
                // Each client is served on a pool thread, so a slow client does not block
                // accepting others.
                ThreadPool.QueueUserWorkItem(new WaitCallback(FTPClient.HandleClient), tcpclient);
            }
            catch (Exception ex)
            {
                // Failures for one client are logged and do not stop the listener.
                Log.EcrireSynFTP(string.Format("FTPServer.AcceptTcpClient() : Global exception {0}",ex.ToString()), Log.NIVEAULOG.BRAVATOR_ERROR);
            }
        }
    }
}
