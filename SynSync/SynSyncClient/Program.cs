using System;
using System.Linq;
using System.Threading;
using SynSync.Client;

namespace SynSyncClient
{
    /// <summary>
    /// Programme client SynSync d'une application locale, lancé par SynCom.SynSyncClient_Start avec /autoconnect.
    /// L'application est celle donnée en argument (GUID^LOGICIEL^LICENCE), sinon la première enregistrée
    /// dans APPLICATIONS. /autoconnect : se présente tout de suite au serveur. Tourne jusqu'à Ctrl+C.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string sApplication = args.FirstOrDefault(a => !a.StartsWith("/"));
            if (String.IsNullOrEmpty(sApplication))
                sApplication = new syncom.SynCom().GetApplications().Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (String.IsNullOrEmpty(sApplication))
            {
                Console.Error.WriteLine("SynSyncClient : no application registered");
                return 1;
            }

            Client oClient = new Client(sApplication);
            oClient.OnMessageReceived += (sender, e) => Console.WriteLine(e.Message);

            ManualResetEvent oStop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; oStop.Set(); };

            if (args.Any(a => a.Equals("/autoconnect", StringComparison.OrdinalIgnoreCase)))
                oClient.Connect();

            oStop.WaitOne();
            oClient.Dispose();
            return 0;
        }
    }
}
