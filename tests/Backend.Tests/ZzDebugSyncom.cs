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
            string p1 = syn.GetGuid(); syn.MessagePoste(a, SyncomTests.Message(syn, p1, a, "LOGB^" + lic));
            string p2 = syn.GetGuid(); syn.MessagePoste(a, SyncomTests.Message(syn, p2, a, "LOGB^" + lic));
            foreach (var r in ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE, IDNUMMESSAGE, TYPEDEST FROM MESSAGES WHERE IDMESSAGE IN ('"+p1+"','"+p2+"')")) w.WriteLine(string.Join(" | ", r));
            bool e; w.WriteLine("dyn0 " + syn.GetCurseurDynamique(b, out e) + " cur " + syn.GetCurseur(b) + " next " + syn.GetNextIDMessageForThisApplication(b, true));
            string r1 = syn.MessageReception(b); w.WriteLine("r1 has p1 " + r1.Contains(p1) + " p2 " + r1.Contains(p2) + " cur " + syn.GetCurseur(b));
            w.WriteLine("traite " + syn.MessageTraite(b, p1));
            foreach (var r in ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGESTRAITES WHERE APPLICATION='"+b+"'")) w.WriteLine("MT " + string.Join(" | ", r));
            w.WriteLine("dyn1 " + syn.GetCurseurDynamique(b, out e) + " err " + e + " cur " + syn.GetCurseur(b) + " next " + syn.GetNextIDMessageForThisApplication(b, true));
            string r2 = syn.MessageReception(b); w.WriteLine("r2 has p1 " + r2.Contains(p1) + " p2 " + r2.Contains(p2) + " cur " + syn.GetCurseur(b));
            syn.MessageMarquerNonLu(b, p1);
            w.WriteLine("dyn2 " + syn.GetCurseurDynamique(b, out e) + " cur " + syn.GetCurseur(b) + " next " + syn.GetNextIDMessageForThisApplication(b, true));
            string r3 = syn.MessageReception(b); w.WriteLine("r3 has p1 " + r3.Contains(p1) + " p2 " + r3.Contains(p2) + " cur " + syn.GetCurseur(b));
            string cs = "Data Source=" + ClassSQL.GetBddFile();
            using (var con = new System.Data.SqlServerCe.SqlCeConnection(cs))
            {
                con.Open();
                string cond = " AND (TYPEDEST = '" + b + "' OR  SUBSTRING(TYPEDEST,(CHARINDEX('^',TYPEDEST)+1),6) =  '" + lic + "'  ) ";
                foreach (string q in new[] {
                  "SELECT SUBSTRING(TYPEDEST,(CHARINDEX('^',TYPEDEST)+1),6), CHARINDEX('^',TYPEDEST) FROM MESSAGES WHERE IDMESSAGE='"+p2+"'",
                  @"SELECT TOP(1) IDNUMMESSAGE FROM MESSAGES LEFT OUTER JOIN MESSAGESTRAITES as mt ON MESSAGES.IDMESSAGE = mt.IDMESSAGE AND mt.APPLICATION = '" + b + @"' WHERE EMETTEUR <> '" + b + "' " + cond + @" AND mt.IDMESSAGE IS NULL ORDER BY IDNUMMESSAGE;" })
                {
                    try { var cmd = new System.Data.SqlServerCe.SqlCeCommand(q, con); var rd = cmd.ExecuteReader(); while (rd.Read()) { var v = new object[rd.FieldCount]; rd.GetValues(v); w.WriteLine("Q " + string.Join(" | ", v)); } }
                    catch (Exception ex) { w.WriteLine("ERR " + ex.Message); }
                }
            }
            File.WriteAllText("/tmp/sc/dbg.txt", w.ToString());
        }
    }
}
