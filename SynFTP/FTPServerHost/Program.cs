/*
 * Starts an FTP server bound to the loopback address, serving the folder given as the first
 * argument on the port given as the second, creating that folder if needed, and then blocks the
 * main thread indefinitely.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using ixlatix.FTP.Server;

namespace SynFTPServer
{
    /// <summary>
    /// Starts the embedded FTP server (ixlatix.FTP.Server.FTPServer) on 127.0.0.1.
    /// Usage: SynFTPServer.exe folder port
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: SynFTPServer.exe <folder> <port>");
                return 1;
            }
            string sRoot = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(sRoot);
            // A non-numeric port makes int.Parse throw before the server starts.
            FTPServer oServer = new FTPServer(int.Parse(args[1]), sRoot) { ListeningAddress = IPAddress.Loopback };
            oServer.StartServer();
            Console.WriteLine("FTP server on 127.0.0.1:{0}, folder {1}", args[1], sRoot);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
