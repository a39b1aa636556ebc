using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit.Abstractions;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestCollectionOrderer("Backend.Tests.OrdreDesClasses", "Backend.Tests")]

namespace Backend.Tests
{
    /// <summary>
    /// Points the program's root (c:\Vega5\ on Windows, ClassConst.CheminVega) at a fresh temp folder, once per
    /// process, with a syncom/config.ini that keeps the database code from killing or repairing the test process.
    /// Call it first in each test class constructor, before anything touches BravaTor.ClassConst.
    /// </summary>
    public static class TestRoot
    {
        static readonly object verrou = new object();
        static string racine;

        /// <summary>
        /// Runs when the test assembly is loaded: Mono may run the static initializers of the code under test (ClassConst,
        /// SynCom, ClassSQL) as soon as it compiles a test method that names them, before the method calls Init.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void AuChargement()
        {
            Init();
        }

        /// <summary>A TCP port that is free at this moment on the given address of this machine.</summary>
        public static int PortLibre(string adresse = "127.0.0.1")
        {
            TcpListener l = new TcpListener(IPAddress.Parse(adresse), 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Waits until the condition holds, at most the given seconds; gives the condition's last value.</summary>
        public static bool Attendre(Func<bool> condition, int secondes = 60)
        {
            DateTime fin = DateTime.Now.AddSeconds(secondes);
            while (DateTime.Now < fin)
            {
                if (condition()) return true;
                System.Threading.Thread.Sleep(200);
            }
            return condition();
        }

        public static string Init()
        {
            lock (verrou)
            {
                if (racine != null) return racine;
                string dossier = Path.Combine(Path.GetTempPath(), "vega5-tests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Path.Combine(dossier, "syncom"));
                File.WriteAllText(Path.Combine(dossier, "syncom", "config.ini"),
                    "[SERVICE]\nAUTOKILLBD=2\nAUTOREPAREBD=0\n");
                Environment.SetEnvironmentVariable("VEGA5_ROOT", dossier);
                racine = dossier;
                return racine;
            }
        }
    }
}

namespace Backend.Tests
{
    /// <summary>
    /// Runs the test classes in the order of their names, the same from one build to the next: the jobs that show
    /// windows from a thread of their own (FtpTests) run before the classes that drive the test window.
    /// </summary>
    public class OrdreDesClasses : Xunit.ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's marker for a module initializer, which .NET Framework 4.8 does not define.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
