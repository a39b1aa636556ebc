using System;
using BravaTor;
using syncom;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The hosted parts: the WinDev bridge (WL) on its host stand-in, and the web service's password check (W1).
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
