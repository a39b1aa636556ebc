using System;
using ElsaNor;
using syncom;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The engine syncom.SynCom as a host application calls it, on the local database (SQLite stand-in of SQL Server
    /// Compact) in the temporary root: a message between local applications.
    /// </summary>
    public class SyncomTests
    {
        static readonly Random hasard = new Random();

        public SyncomTests()
        {
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
        }

        /// <summary>A licence of its own for each test: the cursors and the sharing rules key on the licence.</summary>
        internal static string Licence() { lock (hasard) return hasard.Next(100000, 999999).ToString(); }

        internal static string App(string logiciel, string licence) { return Guid.NewGuid() + "^" + logiciel + "^" + licence; }

        /// <summary>A message built and signed by SynCom's own XML helpers.</summary>
        internal static string Message(SynCom syn, string id, string emetteur, string destinataire)
        {
            syn.xml_RAZMessage();
            syn.xml_addMessage(id, emetteur, "1.0", destinataire, "", "TEST_Add", 0);
            syn.xml_addItem(id, "CHAMP", "valeur", "1");
            return syn.xml_getXML();
        }

        [Fact]
        public void SignedMessagePostedByOneApplicationIsReceivedByASharingApplication()
        {
            string lic = Licence();
            string a = App("LOGA", lic), b = App("LOGB", lic);
            SynCom syn = new SynCom();
            Assert.True(syn.ApplicationEnregistre(a));
            Assert.True(syn.ApplicationEnregistre(b));
            Assert.True(syn.PartageAjoute(a, b));

            string id = syn.GetGuid();
            Assert.Equal("OK", syn.MessagePoste(a, Message(syn, id, a, "LOGB^" + lic)));

            string recu = new SynCom().MessageReception(b);
            Assert.Contains("guid_message=\"" + id + "\"", recu);
            Assert.Contains("CHAMP", recu);
        }
    }
}
