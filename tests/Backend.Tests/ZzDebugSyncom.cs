using System;
using System.IO;
using System.Linq;
using ElsaNor;
using BravaTor;
using syncom;
using Xunit;
namespace Backend.Tests
{
    public class ZzDebugSyncom
    {
        public ZzDebugSyncom() { TestRoot.Init(); }
        [Fact]
        public void Dbg()
        {
            ClassSQL.SetChoixBdd(ClassSQL.ChoixBDD.COMPACTSQLCE);
            var w = new StringWriter();
            var syn = new SynCom();
            string lic = SyncomTests.Licence();
            string a = SyncomTests.App("LOGA", lic), b = SyncomTests.App("LOGB", lic);
            syn.ApplicationEnregistre(a); syn.ApplicationEnregistre(b);
            string dossier = Path.Combine(ClassConst.rep_VegaFiles, "w" + lic);
            w.WriteLine(dossier);
            Directory.CreateDirectory(dossier);
            syn.FileWatch(a, "LOGB^" + lic, "1.0", ClassConst.rep_VegaFiles);
            string fichier = Path.Combine(dossier, "note.doc");
            File.WriteAllText(fichier, "contenu");
            System.Threading.Thread.Sleep(4000);
            foreach (var r in ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE, EMETTEUR FROM MESSAGES WHERE EMETTEUR = '" + a + "'")) w.WriteLine(string.Join("|", r));
            w.WriteLine("eve " + new IniFile(ClassConst.rep_travail + "config.ini").IniReadValue("FILES","EVE"));
            File.WriteAllText("/tmp/sc/dbg.txt", w.ToString());
        }
    }
}
