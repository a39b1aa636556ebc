using System;
using System.IO;
using System.Linq;
using BravaTor;
using ElsaNor;
using syncom;
using Xunit;
using static Backend.Tests.SyncomTests;

namespace Backend.Tests
{
    /// <summary>
    /// syncom's local jobs (issue 5), each through SynCom as a host application calls it, on the local database in the
    /// temporary root; then the rules they rest on.
    /// </summary>
    public class SyncomLocalTests
    {
        readonly SynCom syn;
        readonly string lic;

        public SyncomLocalTests()
        {
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            syn = new SynCom();
            lic = Licence();
        }

        string Registered(string logiciel)
        {
            string app = App(logiciel, lic);
            Assert.True(syn.ApplicationEnregistre(app));
            return app;
        }

        string Post(string emetteur, string destinataire, bool prio = false)
        {
            string id = syn.GetGuid();
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, emetteur, "1.0", destinataire, "", "TEST_Add", 0, prio);
            syn.xml_addItem(id, "CHAMP", "valeur", "1");
            Assert.Equal("OK", syn.MessagePoste(emetteur, syn.xml_getXML(), prio));
            return id;
        }

        // Job 1
        [Fact]
        public void PostStoresNormalPriorityAndBinaryMessagesAndRefusesUnsignedOrUnregistered()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            string normal = Post(a, "LOGB^" + lic);
            Assert.True(syn.MessageEstPresent(normal));
            int prio = syn.getNbMessagesPrioritaires();
            Post(a, "LOGB^" + lic, true);
            Assert.Equal(prio + 1, syn.getNbMessagesPrioritaires());

            string fichier = Path.Combine(TestRoot.Init(), "piece-" + Guid.NewGuid() + ".bin");
            File.WriteAllBytes(fichier, new byte[] { 1, 2, 3, 4 });
            string bin = syn.GetGuid();
            syn.xml_RAZMessage();
            syn.xml_addMessage(bin, a, "1.0", "LOGB^" + lic, "", "BINAIRE_Add", 0);
            syn.xml_addItem(bin, "FICHIER", fichier, "1");
            Assert.Equal("OK", syn.MessagePoste(a, syn.xml_getXML()));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(ClassConst.rep_binaire(false) + bin));

            string signe = Message(syn, syn.GetGuid(), a, "LOGB^" + lic);
            string id = syn.GetGuid();
            string nonSigne = System.Text.RegularExpressions.Regex.Replace(Message(syn, id, a, "LOGB^" + lic), "signature=\"[^\"]*\"", "signature=\"x\"");
            Assert.NotEqual("OK", syn.MessagePoste(a, nonSigne));
            Assert.False(syn.MessageEstPresent(id));
            Assert.StartsWith("Application non enregistrée", syn.MessagePoste(App("LOGX", lic), signe));
        }

        // Job 2
        [Fact]
        public void ReceiveReadCountMarkUnreadAndAcknowledgeWithCursors()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            string id = Post(a, "LOGB^" + lic);
            Assert.Contains(id, syn.MessageLire(id));

            Assert.Contains(id, syn.MessageReception(b));
            long curseur = syn.GetCurseur(b);
            Assert.Equal(curseur, syn.GetNextIDMessageForThisApplication(b, true));
            Assert.True(syn.MessageTraite(b, id));
            Assert.DoesNotContain(id, syn.MessageReception(b));
            syn.MessageMarquerNonLu(b, id);
            Assert.Contains(id, syn.MessageReception(b));
            syn.SetCurseur(b, 42);
            Assert.Equal(42, syn.GetCurseur(b));
            syn.ResetCurseur(b);
            Assert.Equal(0, syn.GetCurseur(b));

            string prio = Post(a, "LOGB^" + lic, true);
            Assert.Contains(prio, syn.MessagePrioritaireReception(b));
            Assert.True(syn.MessagePrioritaireTraite(b, prio));
            Assert.DoesNotContain(prio, syn.MessagePrioritaireReception(b));
        }

        // Job 3
        [Fact]
        public void BuildAndReadMessageXml()
        {
            string id = syn.GetGuid();
            string app = "g^LOGA^" + lic;
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, app, "2.5", "LOGB^" + lic, "session", "FICHE_Add", 0);
            syn.xml_addItem(id, "NOM", syn.HTMLencode("a<b&c"), "1");
            string xml = syn.xml_getXML();

            syn.xml_RAZMessage();
            syn.xml_LoadMessage(xml);
            Assert.Equal(id, syn.xml_getMessages().Split('^')[0]);
            Assert.Equal(app, syn.xml_getSender(id));
            Assert.Equal("LOGB^" + lic, syn.xml_getReceiver(id));
            Assert.Equal("session", syn.xml_getSession(id));
            Assert.Equal("2.5", syn.xml_getVersionEmetteur(id));
            Assert.Equal("FICHE_Add", syn.xml_getCommand(id));
            Assert.Equal("a<b&c", syn.HTMLdecode(syn.xml_getValue(id, "NOM")));
            Assert.Equal(id + ".xml", syn.GetNomFichierXML(id));
            Assert.Equal("LOGA^" + lic, syn.get_Logiciel(app));
            Assert.Equal(lic, syn.get_Licence(app));
            Assert.Equal("g", syn.get_Guid(app));
        }

        // Rule: a message reaches only the applications that share with its sender.
        [Fact]
        public void MessageReachesOnlyApplicationsSharingWithItsSender()
        {
            string a = Registered("LOGA"), b = Registered("LOGB"), c = Registered("LOGC");
            Assert.True(syn.PartageAjoute(a, b));
            string id = Post(a, "LOGA^" + lic);
            Assert.Contains(id, syn.MessageReception(b));
            Assert.DoesNotContain(id, syn.MessageReception(c));
        }

        // Rule: the cursor skips what an application already treated.
        [Fact]
        public void CursorSkipsWhatTheApplicationAlreadyTreated()
        {
            string a = Registered("LOGA"), b = Registered("LOGB");
            string premier = Post(a, "LOGB^" + lic), second = Post(a, "LOGB^" + lic);
            syn.MessageReception(b);
            long avant = syn.GetCurseur(b);
            Assert.True(syn.MessageTraite(b, premier));
            string recu = syn.MessageReception(b);
            Assert.True(syn.GetCurseur(b) > avant);
            Assert.DoesNotContain(premier, recu);
            Assert.Contains(second, recu);
        }
    }
}
