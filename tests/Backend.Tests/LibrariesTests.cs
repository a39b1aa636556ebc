/*
 * Drives the base libraries in-process: working paths, logging, ini files, port probing, string
 * and file encryption, station signatures, the SyncCom XML envelope, compression, XML/JSON
 * conversion and HTML report filling. xUnit builds a new instance per test, so TestRoot.Init runs
 * before each one and gives the shared root folder. Tests that need their own files get them from
 * Fichier, which puts each file in a fresh GUID-named folder so tests cannot collide. Several
 * checks rely on what Init prepares: the working directory, the station's config.ini with its
 * SERVICE GUID that signatures use, and the Synchro_Full.html template.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using BravaTor;
using BravaTor.DataParsing;
using BravaTor.Report;
using Ionic.Zip;
using SynConst;
using SynSecure;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The jobs of the base libraries (BravaTor, SynSecure, SynXML, SynConst) through their own code.
    /// </summary>
    public class LibrariesTests
    {
        /// <summary>
        /// Root folder from TestRoot.Init; the paths test expects the working directory to be its
        /// syncom subfolder.
        /// </summary>
        readonly string racine;

        public LibrariesTests()
        {
            racine = TestRoot.Init();
        }

        /// <summary>
        /// Returns the path of a file that is not created yet, inside a new unique folder, so two
        /// calls in one test give two different folders; the directory zip test takes
        /// Path.GetDirectoryName of the result to get a folder it can fill.
        /// </summary>
        string Fichier(string nom)
        {
            string dossier = Path.Combine(racine, "lib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            return Path.Combine(dossier, nom);
        }

        [Fact]
        public void Paths_MapVega5RootToRealFolders()
        {
            // The working directory ends with a separator, which is why other paths are built by
            // plain concatenation, as with rep_log plus the daily file name below.
            Assert.Equal(Path.Combine(racine, "syncom") + Path.DirectorySeparatorChar, ClassConst.rep_travail);
            string binaires = ClassConst.rep_binaire();
            Assert.Equal(Path.Combine(racine, "syncom", "binaires") + Path.DirectorySeparatorChar, binaires);
            // Whatever rep_binaire does, the binaires folder must exist once it returns.
            Assert.True(Directory.Exists(binaires));
        }

        [Fact]
        public void Log_WritesDailyTopicFiles_AndFiltersInfo()
        {
            string texte = "ligne " + Guid.NewGuid();
            Log.Ecrire(texte, Log.NIVEAULOG.ERROR);
            Log.EcrireSQL(texte, Log.NIVEAULOG.WARNING);
            // No level is given here, and under the test configuration this line must not reach
            // the log file.
            Log.Ecrire("info " + texte);

            // Log files are named per local day, as yyyyMMdd followed by -log.txt or
            // -SQLERRORlog.txt.
            string jour = DateTime.Now.ToString("yyyyMMdd");
            string log = File.ReadAllText(ClassConst.rep_log + jour + "-log.txt");
            Assert.Contains(" : ERREUR : ", log);
            Assert.Contains(texte, log);
            Assert.DoesNotContain("info " + texte, log); // INFO only when [LOG] NIVEAU1=1
            // EcrireSQL writes to its own SQLERRORlog file, not to the general log.
            Assert.Contains(texte, File.ReadAllText(ClassConst.rep_log + jour + "-SQLERRORlog.txt"));
        }

        [Fact]
        public void IniFile_WritesAndReadsValues_MissingKeyGivesDefault()
        {
            IniFile ini = new IniFile(Fichier("test.ini"));
            ini.IniWriteValue("BDD", "CREATION", "ENCOURS");
            ini.IniWriteValue("BDD", "NB", "42");
            ini.IniWriteValue("FILES", "EVE", "0");

            // Lookups ignore case: the value was written under BDD/CREATION and is read back under
            // bdd/creation.
            Assert.Equal("ENCOURS", ini.IniReadValue("bdd", "creation"));
            Assert.Equal(42, ini.IniReadInt("BDD", "NB"));
            // The stored "0" reads as false.
            Assert.False(ini.IniReadBool("FILES", "EVE"));
            // ReadSection returns key=value lines in write order, holding only that section's
            // keys.
            Assert.Equal(new[] { "CREATION=ENCOURS", "NB=42" }, ini.ReadSection("BDD"));

            // A missing key gives an empty string, the supplied default (7 here) for IniReadInt,
            // and false for IniReadBool.
            Assert.Equal("", ini.IniReadValue("BDD", "ABSENT"));
            Assert.Equal(7, ini.IniReadInt("BDD", "ABSENT", 7));
            Assert.False(ini.IniReadBool("BDD", "ABSENT"));
        }

        [Fact]
        public void Firewall_APortThatDoesNotAnswerIsNotOk_WhateverTheLaterPorts()
        {
            // No station server on 127.0.0.4, but the SynSync port 5959 answers there.
            TcpListener synsync = new TcpListener(IPAddress.Parse("127.0.0.4"), 5959);
            synsync.Start();
            try
            {
                Firewall ports = new Firewall("127.0.0.4");
                // The status is trimmed before comparing, so surrounding whitespace or a trailing
                // newline in etat does not matter.
                Assert.Equal("Le port TCP " + ClassConst.PortWebServerGare + " ne répond pas", ports.etat.ToString().Trim());
                Assert.False(ports.EtatOk);
            }
            finally
            {
                synsync.Stop();
            }
        }

        [Fact]
        public void IniFile_ReadersNeverSeeAHalfWrittenFile_WritersLoseNoKey()
        {
            IniFile ini = new IniFile(Fichier("config.ini"));
            ini.IniWriteValue("SERVICE", "GUID", "station-guid");
            // Each writer makes 200 writes cycling over 20 keys, CLE0 to CLE19; the last write to
            // CLE19 has i = 199 (199 % 20 = 19), so each section must end with "199" if no write
            // is lost.
            Func<string, Thread> writer = section => new Thread(() => { for (int i = 0; i < 200; i++) ini.IniWriteValue(section, "CLE" + i % 20, i.ToString()); });
            Thread one = writer("UN"), two = writer("DEUX");
            one.Start(); two.Start();
            List<string> read = new List<string>();
            while (one.IsAlive || two.IsAlive) read.Add(ini.IniReadValue("SERVICE", "GUID"));
            one.Join(); two.Join();

            // Every read made while both writers run must return the GUID; an empty or other value
            // would mean a reader saw a partly rewritten file.
            Assert.Equal(new[] { "station-guid" }, read.Distinct());
            Assert.Equal("199", ini.IniReadValue("UN", "CLE19"));
            Assert.Equal("199", ini.IniReadValue("DEUX", "CLE19"));
        }

        [Fact]
        public void Crypte_String_RoundTrip_AndBadInputReturnedUnchanged()
        {
            // The key and vector are 16 characters each.
            string cle = "0123456789abcdef", iv = "fedcba9876543210";
            string chiffre = Crypte.CrypteChaine("Bonjour Vega", cle, iv);
            Assert.NotEqual("Bonjour Vega", chiffre);
            Assert.Equal("Bonjour Vega", Crypte.DeCrypteChaine(chiffre, cle, iv));

            // Input that is not base64 comes back unchanged by default; with the last argument
            // true the same input throws FormatException instead.
            Assert.Equal("pas du base64 !", Crypte.DeCrypteChaine("pas du base64 !", cle, iv));
            Assert.Equal("texte", Crypte.CrypteChaine("texte", "", ""));   // empty key: clear text
            Assert.Throws<FormatException>(() => Crypte.DeCrypteChaine("pas du base64 !", cle, iv, true));
        }

        [Fact]
        public void Crypte_File_RoundTrip()
        {
            string clair = Fichier("clair.txt"), chiffre = Fichier("chiffre.bin"), retour = Fichier("retour.txt");
            File.WriteAllText(clair, "contenu binaire é\u00e0\n");
            Crypte.EncryptFile("0123456789abcdef", "fedcba9876543210", clair, chiffre);
            Crypte.DecryptFile("0123456789abcdef", "fedcba9876543210", chiffre, retour);

            // The ciphertext bytes differ from the plain bytes, and decryption restores the exact
            // bytes, accented UTF-8 characters included.
            Assert.NotEqual(File.ReadAllBytes(clair), File.ReadAllBytes(chiffre));
            Assert.Equal(File.ReadAllBytes(clair), File.ReadAllBytes(retour));
        }

        [Fact]
        public void Signature_OfThisStationVerifies_OtherIsRefused()
        {
            string signature = Crypte.GetFluxSignature();
            Assert.True(Crypte.VerifieFluxSignature(signature));
            // After a signature is produced, the station's config.ini holds a non-empty SERVICE
            // GUID.
            Assert.NotEqual("", new IniFile(ClassConst.rep_travail + "config.ini").IniReadValue("SERVICE", "GUID"));

            // A random string with the SYNCOM prefix must not verify, so the check depends on more
            // than the prefix.
            Assert.False(Crypte.VerifieFluxSignature("SYNCOM" + Guid.NewGuid() + Guid.NewGuid()));
        }

        [Fact]
        public void WsPassword_AndVm3ExportPassword()
        {
            Assert.True(Secure.VerifyMtpWS(Secure.GetMotDePasseWS()));
            Assert.False(Secure.VerifyMtpWS("mauvais"));
            // Fixed expected outputs; a one-digit input still yields a six-character result.
            Assert.Equal("357917", Secure.CalculPasswordExportVM3("123456"));
            Assert.Equal("000011", Secure.CalculPasswordExportVM3("1"));
        }

        [Fact]
        public void Keys_OnlyForTheRightPassword()
        {
            // GetKey and GetVector return 16 characters for the accepted password and an empty
            // string for any other value, null included.
            Assert.Equal(16, Const.GetKey("PASSWORD_TO_SET_").Length);
            Assert.Equal(16, Const.GetVector("PASSWORD_TO_SET_").Length);
            Assert.Equal("", Const.GetKey("abcdefg12345hi67"));
            Assert.Equal("", Const.GetVector(null));
        }

        [Fact]
        public void SynXML_BuildsAndParsesTheEnvelope()
        {
            SynXML.SynXML emission = new SynXML.SynXML();
            emission.xml_addMessage("g1", "emetteur^1^123456", "5.0", "dest^2^123456", "s1", "BINAIRE_Add", 1, true);
            // The value holds <, > and &, which must come back unescaped after the XML round trip.
            emission.xml_addItem("g1", "FICHIER", "a<b>&c", "1");
            emission.xml_addMessage("g2", "emetteur^1^123456", "5.0", "dest^2^123456", "s1", "PARTAGEDEL", 1);
            Assert.Equal(2, emission.xml_countMessages());

            SynXML.SynXML reception = new SynXML.SynXML();
            // The XML is reloaded into a separate instance, so every value below comes from
            // parsing, not from the builder's state.
            Assert.True(reception.xml_LoadMessages(emission.xml_getXML()));
            // Message guids are joined with ^ in the order they were added.
            Assert.Equal("g1^g2", reception.xml_getMessages());
            Assert.Equal("emetteur^1^123456", reception.xml_getSender("g1"));
            Assert.Equal("dest^2^123456", reception.xml_getReceiver("g1"));
            Assert.Equal("BINAIRE_Add", reception.xml_getCommand("g1"));
            Assert.Equal("a<b>&c", reception.xml_getValue("g1", "FICHIER"));
            Assert.Equal("FICHIER", reception.xml_getItems("g1"));
            Assert.Equal("1", reception.xml_getPrio("g1"));
            Assert.True(Crypte.VerifieFluxSignature(reception.xml_getSignature("g1")));

            // an item named message is not listed as a message
            emission.xml_addItem("g2", "message", "x", "1");
            Assert.Equal("g1^g2", emission.xml_getMessages());
            // the converted object is XML that loads, declaration first
            string converti = SynXML.SynXML.xml_ConvertObject(new List<string> { "a" });
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", converti);
            new XmlDocument().LoadXml(converti);

            // Truncated XML makes the load return false rather than throw.
            Assert.False(reception.xml_LoadMessages("<SyncCom><message>"));
            // an empty element is closed: its next sibling stays beside it
            Assert.Contains("<b />" + Environment.NewLine + "  <c>1</c>" + Environment.NewLine + "</a>", reception.xml_View("<a><b/><c>1</c></a>"));
        }

        [Fact]
        public void Compression_RoundTrips_InEveryFormat()
        {
            // The 2000 repeated characters make the text compressible, so every real format must
            // come out smaller than its UTF-8 size; the é checks that non-ASCII text survives.
            string texte = "<SyncCom><message guid_message=\"é\"/></SyncCom>" + new string('x', 2000);
            foreach (EnumCompressionType type in new[] { EnumCompressionType.DontCompress, EnumCompressionType.ZIP, EnumCompressionType.BINAIRE, EnumCompressionType.GZip, EnumCompressionType.TAR_BZIP2 })
            {
                byte[] donnees = Compression.Compress(texte, type);
                Assert.Equal(texte, Compression.Decompress(donnees, type));
                if (type != EnumCompressionType.DontCompress)
                    Assert.True(donnees.Length < Encoding.UTF8.GetByteCount(texte), type.ToString());
            }
            // the web service names of the same formats
            Assert.Equal(texte, Compression.Decompress(Compression.Compress(texte, EnumCompressionType.ZIP_DELAUT), EnumCompressionType.ZIP));
            // Data compressed under the web service name TARBZIP2 decompresses as TAR_BZIP2, as
            // ZIP_DELAUT does as ZIP above.
            Assert.Equal(texte, Compression.Decompress(Compression.Compress(texte, EnumCompressionType.TARBZIP2), EnumCompressionType.TAR_BZIP2));
        }

        [Fact]
        public void Compression_ZipsADirectory_SkippingIgnoredExtensions()
        {
            string dossier = Path.GetDirectoryName(Fichier("a.txt"));
            File.WriteAllText(Path.Combine(dossier, "a.txt"), "A");
            Directory.CreateDirectory(Path.Combine(dossier, "sous"));
            File.WriteAllText(Path.Combine(dossier, "sous", "b.txt"), "B");
            File.WriteAllText(Path.Combine(dossier, "c.tmp"), "C");
            string zip = Fichier("sortie.zip");

            // The ignored extension is given without a dot; entries from subfolders are named with
            // a forward slash, as in sous/b.txt.
            Compression.SevenZip_CompressDirectory(dossier, zip, new SevenZipParameter { ExtensionFileIgnored = "tmp" });

            using (ZipFile lu = ZipFile.Read(zip))
            {
                Assert.True(lu.ContainsEntry("a.txt"));
                Assert.True(lu.ContainsEntry("sous/b.txt"));
                Assert.False(lu.ContainsEntry("c.tmp"));
            }
        }

        [Fact]
        public void XMLJson_ConvertsBothWays_TitanKeepsTheMessage()
        {
            // An attribute and a child element survive XML to JSON and back unchanged.
            Assert.Equal("<a x=\"1\"><b>t</b></a>", XMLJson.JsonToXML(XMLJson.XMLToJson("<a x=\"1\"><b>t</b></a>")));

            SynXML.SynXML xml = new SynXML.SynXML();
            xml.xml_addMessage("g1", "emetteur", "5.0", "MOBILE", "", "PATIENT_Add", 1);
            xml.xml_addItem("g1", "NOM", "Dupont", "1");
            xml.xml_addMessage("g2", "emetteur", "5.0", "MOBILE", "", "PATIENT_Del", 1);
            // The mobile JSON leaves out the signature, which JsonToXMLForTitan later puts back
            // from its argument.
            string json = XMLJson.XMLToJsonForTitan(xml.xml_getXML());
            Assert.DoesNotContain("signature", json);
            // Two messages: the mobile's JSON holds them in an array, which the plain conversion puts back under SyncCom
            SynXML.SynXML simple = new SynXML.SynXML();
            Assert.True(simple.xml_LoadMessages(XMLJson.JsonToXML(json)));
            Assert.Equal("PATIENT_Del", simple.xml_getCommand("g2"));

            string signature = Crypte.GetFluxSignature();
            SynXML.SynXML retour = new SynXML.SynXML();
            // The signature passed here must appear on the rebuilt messages, and both messages
            // must keep their command and items.
            Assert.True(retour.xml_LoadMessages(XMLJson.JsonToXMLForTitan(json, signature)));
            Assert.Equal("PATIENT_Add", retour.xml_getCommand("g1"));
            Assert.Equal("Dupont", retour.xml_getValue("g1", "NOM"));
            Assert.Equal(signature, retour.xml_getSignature("g1"));
            Assert.Equal("PATIENT_Del", retour.xml_getCommand("g2"));
        }

        [Fact]
        public void HTMLReportParser_FillsTheShippedTemplate()
        {
            // The template is read from the working directory.
            HTMLReportParser parser = new HTMLReportParser(Path.Combine(ClassConst.rep_travail, "Synchro_Full.html"));
            // Each dictionary key fills a placeholder such as $RESULTAT$ in the template; none may
            // be left in the output.
            string rapport = parser.ParseReportAndGetResults(new Dictionary<string, string> { { "MODE", "distante" }, { "RESULTAT", "Incompatible" }, { "RESULTAT_COLOR", "red" } });

            string html = File.ReadAllText(rapport);
            // The result is the path of the filled report, written under the working directory.
            Assert.StartsWith(ClassConst.rep_travail, rapport);
            Assert.Contains("(distante)", html);
            Assert.Contains("color:red\">Incompatible", html);
            Assert.DoesNotContain("$RESULTAT$", html);
        }
    }
}
