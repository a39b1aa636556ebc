using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BravaTor;
using syncom;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The hosted parts: the WinDev bridge (WL) on its host stand-in, the server supervisor (IISGestion) and the web
    /// service's password check.
    /// </summary>
    public class HostsTests
    {
        public HostsTests()
        {
            TestRoot.Init();
        }

        [Fact]
        public void WinDevProcedureCallRunsThroughTheBridge()
        {
            Assert.Null(WL.CPG_InterfaceNet_Publique.TRAITEMENT_pg_Executer("pg_Test", "a;b"));
            Assert.Null(WL.CPG_InterfaceNet_Publique.TRAITEMENT_pg_ExecuterAvecRetour("pg_Test", "a;b"));
        }

        /// <summary>
        /// IISGestion, started as the README starts it, on a copy of its .config that points at a SOAP stand-in on a free
        /// port and at a pickup folder of the test.
        /// </summary>
        [Fact]
        public void SupervisorReportsTheServiceUpThenDownAndMails()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            string dossier = Path.Combine(TestRoot.Init(), "iisgestion-" + Guid.NewGuid().ToString("N"));
            string courrier = Path.Combine(dossier, "mail");
            Directory.CreateDirectory(courrier);
            int port = TestRoot.PortLibre();
            File.Copy(Path.Combine(bin, "IISGestion.exe"), Path.Combine(dossier, "IISGestion.exe"));
            File.WriteAllText(Path.Combine(dossier, "IISGestion.exe.config"), File.ReadAllText(Path.Combine(bin, "IISGestion.exe.config"))
                .Replace("127.0.0.1:8099", "127.0.0.1:" + port).Replace("/tmp/syncom-mail", courrier));

            string sortie = "";
            Process service = Programme(Path.Combine(bin, "ServiceDonneesStandIn.exe"), port + " \"" + Path.Combine(dossier, "ws") + "\"", null);
            Process gestion = Programme(Path.Combine(dossier, "IISGestion.exe"), "", ligne => { lock (dossier) sortie += ligne + "\n"; });
            try
            {
                Func<string, bool> attend = texte => SpinWait.SpinUntil(() => { lock (dossier) return sortie.Contains(texte); }, 60000);
                Assert.True(attend("Etat IIS : Base Prod : UP"), sortie);
                service.Kill();
                Assert.True(attend("Etat IIS : Base Prod : DOWN"), sortie);
                Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(courrier, "*.eml").Length > 0, 30000));
            }
            finally
            {
                foreach (Process p in new[] { service, gestion })
                    try { p.Kill(); } catch (InvalidOperationException) { }
            }
        }

        /// <summary>SynGestion's timers, started by Init, fire no more after StopTimer (here the restart timer, due after 1 s).</summary>
        [Fact]
        public void SupervisorTimersStopWithStopTimer()
        {
            string log = ClassConst.rep_log, texte = "";
            ChangedTexteDel ecrit = t => { lock (log) texte += t; };
            SynGestionConfig.RelanceIIS = false;
            SynGestionConfig.IntervalTimerRestart = 1000;
            SynGestion.OnTextActionMustChange += ecrit;
            try
            {
                SynGestion.Init();
                SynGestion.StopTimer();
                Thread.Sleep(2500);
                lock (log) Assert.DoesNotContain("RELANCE IIS", texte);
            }
            finally
            {
                SynGestion.OnTextActionMustChange -= ecrit;
                ClassConst.ModeWebService = false;
                ClassConst.rep_log = log;
            }
        }

        static Process Programme(string exe, string arguments, Action<string> sortie)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true, WorkingDirectory = bin
            };
            // A program copied out of bin/ finds its assemblies and the native stand-ins there.
            psi.EnvironmentVariables["MONO_PATH"] = bin;
            psi.EnvironmentVariables["LD_LIBRARY_PATH"] = bin;
            Process p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { if (e.Data != null && sortie != null) sortie(e.Data); };
            p.BeginOutputReadLine();
            return p;
        }

        [Fact]
        public void WebServicePasswordMustArriveEncryptedWithTheServiceKey()
        {
            try
            {
                string mdp = SynSecure.Secure.GetMotDePasseWS();
                Assert.True(SynWsFunctions.TestMdp(SynSecure.Crypte.CrypteChaine(mdp, "PLACEHOLDER_KEY_", "PLACEHOLDER_KEY_")));
                Assert.False(SynWsFunctions.TestMdp(SynSecure.Crypte.CrypteChaine("autre", "PLACEHOLDER_KEY_", "PLACEHOLDER_KEY_")));
                Assert.False(SynWsFunctions.TestMdp(SynSecure.Crypte.CrypteChaine(mdp, "OTHER_KEY_123456", "OTHER_KEY_123456")));
                Assert.Equal(mdp, SynWsFunctions.decrypte(SynSecure.Crypte.CrypteChaine(mdp, "PLACEHOLDER_KEY_", "PLACEHOLDER_KEY_")));
            }
            finally
            {
                // SynWsFunctions starts a server-mode SynCom, which switches the process to the server database.
                ClassConst.ModeWebService = false;
            }
        }
    }
}
