using System;
using System.IO;
using ElsaNor;
using syncom;
using Xunit;
namespace Backend.Tests
{
    public class ZzDebugSyncom
    {
        [Fact]
        public void Dbg()
        {
            TestRoot.Init();
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            var w = new StringWriter();
            var syn = new SynCom();
            string lic = SyncomTests.Licence();
            string a = SyncomTests.App("LOGA", lic), b = SyncomTests.App("LOGB", lic);
            syn.ApplicationEnregistre(a); syn.ApplicationEnregistre(b);
            string id = syn.GetGuid(); w.WriteLine(syn.MessagePoste(a, SyncomTests.Message(syn, id, a, "LOGB^" + lic)));
            w.WriteLine("lire " + syn.MessageLire(id).Contains(id));
            w.WriteLine("r1 " + syn.MessageReception(b).Contains(id));
            long curseur = syn.GetCurseur(b);
            w.WriteLine("cur " + curseur + " next " + syn.GetNextIDMessageForThisApplication(b, true));
            w.WriteLine("traite " + syn.MessageTraite(b, id));
            w.WriteLine("r2 " + syn.MessageReception(b).Contains(id));
            syn.MessageMarquerNonLu(b, id);
            bool e;
            w.WriteLine("dyn " + syn.GetCurseurDynamique(b, out e) + e + " cur " + syn.GetCurseur(b) + " next " + syn.GetNextIDMessageForThisApplication(b, true));
            w.WriteLine("r3 " + syn.MessageReception(b));
            string pr = syn.GetGuid();
            syn.xml_RAZMessage(); syn.xml_addMessage(pr, a, "1.0", "LOGB^" + lic, "", "TEST_Add", 0, true);
            w.WriteLine("postprio " + syn.MessagePoste(a, syn.xml_getXML(), true) + " nb " + syn.getNbMessagesPrioritaires());
            foreach (var r in ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES_PRIORITAIRES")) w.WriteLine("MP " + string.Join(" | ", r));
            w.WriteLine("rp " + syn.MessagePrioritaireReception(b));
            string cs = "Data Source=" + ClassSQL.GetBddFile();
            using (var con = new System.Data.SqlServerCe.SqlCeConnection(cs))
            {
                con.Open();
                string q = "SELECT  TOP (25) * from MESSAGES_PRIORITAIRES as mp  LEFT OUTER JOIN MESSAGESTRAITES_PRIORITAIRES  as mtp ON mp.IDNUMMESSAGE = mtp.IDNUMMESSAGE AND mtp.APPLICATION = '" + b + "' WHERE mp.EMETTEUR <> '" + b + "' AND(mp.TYPEDEST = '" + b + "' OR mp.TYPEDEST = 'LOGB^" + lic + "')AND mtp.IDNUMMESSAGE IS NULL ORDER BY mp.IDNUMMESSAGE";
                try { var cmd = new System.Data.SqlServerCe.SqlCeCommand(q, con); var rd = cmd.ExecuteReader(); while (rd.Read()) { var v = new object[rd.FieldCount]; rd.GetValues(v); w.WriteLine("Q " + string.Join(" | ", v)); } }
                catch (Exception ex) { w.WriteLine("ERR " + ex.Message); }
            }
            File.WriteAllText("/tmp/sc/dbg.txt", w.ToString());
        }
    }
}
