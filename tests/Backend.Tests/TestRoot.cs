using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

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
