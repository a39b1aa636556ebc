/*
 * Runs the workstation's SynSync server, identified by the configuration's Identifiant, with a SQL
 * Compact store and detailed logging when /debug is given. Ctrl+C is intercepted: cancelling the
 * default termination lets the main thread wake from its wait and stop the server before exiting.
 */
using System;
using System.Threading;
using SynSync.Server;

namespace SynSyncServer
{
    /// <summary>
    /// Programme du serveur SynSync du poste : identifiant = config.ini [SERVICE] GUID, base locale.
    /// Tourne jusqu'à Ctrl+C. Option /debug : journal détaillé.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string sServerGUID = new syncom.SynConfig().Identifiant;
            if (String.IsNullOrEmpty(sServerGUID))
            {
                Console.Error.WriteLine("SynSyncServer : config.ini [SERVICE] GUID is empty");
                return 1;
            }

            // The /debug switch is matched case-insensitively anywhere in the arguments.
            Server oServer = new Server(sServerGUID, Array.Exists(args, a => a.Equals("/debug", StringComparison.OrdinalIgnoreCase)));
            oServer.SQLMode = SQLMode.SQLCompact;

            ManualResetEvent oStop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; oStop.Set(); };

            oServer.StartServer();
            Console.WriteLine("SynSyncServer {0} listening on port {1}", sServerGUID, oServer.DefaultSocketPort);

            oStop.WaitOne();
            oServer.StopServer();
            return 0;
        }
    }
}
