// Stand-in for the central SOAP web service ServiceDonnees.asmx: the operations that the code calls (callers in
// syncom SynCom.*.cs, SynGestion.cs, syncomexe WS_syn.cs, testsyncom FormTest*.cs),
// answering from what it is sent: applications, shares, messages with their acknowledgements, binaries, record locks,
// saves and VM3 uploads. Binaries and VM3 uploads go to the data folder; the data the central server holds from its
// own administration (seat quotas per licence, compatible synchro versions) is read from <data folder>/central.ini.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using BravaTor;
using SynSecure;
using SynConst;

namespace ServiceDonneesStandIn
{
    /// <summary>
    /// Key and vector one caller encrypts with. EnClair: the caller sends its other parameters in clear.
    /// CleReponse/VecteurReponse: the pair it decrypts the answer with, when not the same.
    /// </summary>
    class Profil
    {
        public string Cle, Vecteur, CleReponse, VecteurReponse;
        public bool EnClair;

        public Profil(string cle, string vecteur, bool enClair = false, string cleReponse = null, string vecteurReponse = null)
        {
            Cle = cle; Vecteur = vecteur; EnClair = enClair;
            CleReponse = cleReponse ?? cle; VecteurReponse = vecteurReponse ?? vecteur;
        }
    }

    /// <summary>
    /// One call: its parameters read from the SOAP body, decrypted with the caller's key.
    /// </summary>
    class Appel
    {
        readonly XmlElement op;
        public Profil P;

        public Appel(XmlElement op) { this.op = op; }

        public string S(string nom)
        {
            foreach (XmlNode n in op.ChildNodes)
                if (n is XmlElement && n.LocalName == nom)
                    return ((XmlElement)n).GetAttribute("nil", "http://www.w3.org/2001/XMLSchema-instance") == "true" ? null : n.InnerText;
            return null;
        }
        public string D(string nom)
        {
            string s = S(nom);
            return s == null || P.EnClair ? s : Crypte.DeCrypteChaine(s, P.Cle, P.Vecteur);
        }
        public string E(string reponse) { return Crypte.CrypteChaine(reponse, P.CleReponse, P.VecteurReponse); }
        public bool B(string nom) { return XmlConvert.ToBoolean(S(nom)); }
        public double R(string nom) { return XmlConvert.ToDouble(S(nom)); }
        public DateTime T(string nom) { return XmlConvert.ToDateTime(S(nom), XmlDateTimeSerializationMode.Local); }
        public byte[] O(string nom) { string s = S(nom); return s == null ? null : Convert.FromBase64String(s); }
        public EnumCompressionType C(string nom) { return (EnumCompressionType)Enum.Parse(typeof(EnumCompressionType), S(nom)); }
    }

    class Application
    {
        public string Nom = "";
        public DateTime DernierAcces = DateTime.Now;
        public double? Version;
    }

    class Message
    {
        public string Id, Emetteur, Destinataire, Noeud;
        public bool Prio;
        public DateTime Date;
        public string Xml { get { return Operations.DEBUT + Noeud + Operations.FIN; } }
    }

    class Verrou
    {
        public string IdLock, Emetteur, Destinataire, IdEnregistrement, Fichier, Chemin;
        public DateTime Date;
        public bool Unlock;
        public override string ToString()
        {
            return IdLock + "£" + Emetteur + "£" + Destinataire + "£" + IdEnregistrement + "£" + Fichier + "£" + Chemin + "£" + Date;
        }
    }

    class Operations
    {
        public const string DEBUT = "<?xml version=\"1.0\" encoding=\"utf-8\"?><SyncCom>";
        public const string FIN = "</SyncCom>";

        // Keys of the callers (each caller's own literal or SynConst call)
        const string WS_SYN = "CRYPTAGE_KEY_PLACEHOLDER";       // WS_syn.CRYPTAGE_KEY
        const string SYNGESTION = "KEY_PLACEHOLDER_";           // SynGestion.VerifieWS, SynCom.GetApplicationOnWs
        const string REMOTE_INSTALLATION = "abc123deaoezdf78";  // SynCom.RemoteInstallationAndSaves.cs
        const string RECORDING_LOCKS = "YOUR_16_CHAR_KEY";      // SynCom.RecordingLocks.cs
        const string NETWORK_STATE = "KEYPLACEHOLDER16";        // SynCom.NetworkStateAndCounts.cs
        const string CLE_CRYPTAGE_WS = "CHANGE_ME_WS_KEY";      // SynCom.CLE_CRYPTAGE_WS
        const string FORMTEST = "CHANGE_ME_KEY_16";             // FormTest.crypte
        const string FORMTEST_VERSIONS = "CRYPT_KEY_PLACEHOLDER"; // FormTest.VersionsAndMaintenance.cs
        static readonly Profil CleCrypte = new Profil(Const.GetKey("abcdefg12345hi67"), Const.GetVector("abcdefg12345hi67")); // SynCom.cleCrypte/vecteurCrypte
        static readonly Profil WsSyn = new Profil(WS_SYN, WS_SYN);

        static readonly Dictionary<string, Profil[]> profils = new Dictionary<string, Profil[]>
        {
            { "up", new[] { new Profil(SYNGESTION, SYNGESTION), WsSyn } },
            { "GetApplications", new[] { WsSyn } },
            { "GetPartages", new[] { new Profil(CleCrypte.Cle, CleCrypte.Vecteur, false, Const.GetKey("REPLACE_WITH_KEY"), Const.GetVector("REPLACE_WITH_KEY")), WsSyn } },
            { "PartageAjoute", new[] { CleCrypte } },
            { "ApplicationEnregistre", new[] { new Profil(REMOTE_INSTALLATION, REMOTE_INSTALLATION), new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "ApplicationDesenregistre", new[] { CleCrypte } },
            { "ApplicationDesenregistreWithSecurity", new[] { CleCrypte } },
            { "GetNbMessages", new[] { CleCrypte } },
            { "GetNbApplicationMax", new[] { CleCrypte } },
            { "GetNbApplicationUsed", new[] { CleCrypte } },
            { "ChangeApplicationSynchroVersion", new[] { CleCrypte, new Profil(FORMTEST_VERSIONS, FORMTEST_VERSIONS) } },
            { "ApplicationIsCompatible", new[] { CleCrypte, new Profil(FORMTEST_VERSIONS, FORMTEST_VERSIONS, true) } },
            { "AllApplicationToLicence", new[] { new Profil(SYNGESTION, SYNGESTION) } },
            { "UpdateApplicationName", new[] { new Profil(SYNGESTION, SYNGESTION) } },
            { "UpdateApplicationDateLastAccess", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), new Profil(FORMTEST_VERSIONS, FORMTEST_VERSIONS) } },
            { "GetRemotePostes", new[] { new Profil(NETWORK_STATE, NETWORK_STATE) } },
            { "GetNbLocalMessageToSend", new[] { new Profil(NETWORK_STATE, NETWORK_STATE) } },
            // SynCom.GetMessageSaved decrypts the answer with SynConst's key for "abcdefg12345hi67"
            { "GetMessagesToStarting", new[] { new Profil(REMOTE_INSTALLATION, REMOTE_INSTALLATION, false, Const.GetKey("abcdefg12345hi67"), Const.GetVector("abcdefg12345hi67")) } },
            { "NoteTreatedMessageToInstallation", new[] { new Profil(REMOTE_INSTALLATION, REMOTE_INSTALLATION) } },
            { "UploadNewVegaSave", new[] { new Profil(REMOTE_INSTALLATION, REMOTE_INSTALLATION) } },
            { "GetFichierBinSaved", new[] { new Profil(REMOTE_INSTALLATION, REMOTE_INSTALLATION) } },
            { "VM3_UploadInitialExportWithIP", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "VM3_UploadInitialExportBinaries", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "LOCK_AddLockRecording", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "LOCK_UnlockRecording", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "LOCK_UnlockRecordingByID", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS), new Profil(RECORDING_LOCKS, RECORDING_LOCKS, true) } },
            { "LOCK_RecordingIsLock", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "LOCK_GetRecordingLock", new[] { new Profil(CLE_CRYPTAGE_WS, CLE_CRYPTAGE_WS) } },
            { "LOCK_UnlockAllForSender", new[] { new Profil(RECORDING_LOCKS, RECORDING_LOCKS) } },
            { "LOCK_GetLockForOneDest", new[] { new Profil(RECORDING_LOCKS, RECORDING_LOCKS) } },
            { "MessagesPoste", new[] { WsSyn } },
            { "MessagesPosteZip", new[] { WsSyn } },
            { "MessageReceptionZip", new[] { WsSyn, new Profil(FORMTEST, FORMTEST) } },
            { "MessageTraite", new[] { WsSyn } },
            { "MessagesEnBase", new[] { WsSyn } },
            { "MessageEnBase", new[] { WsSyn } },
            { "SendBinaire", new[] { WsSyn } },
            { "SendBinaireWithMd5", new[] { WsSyn } },
            { "SendBinaireWithMd5V2", new[] { WsSyn } },
            { "GetFichierBin", new[] { WsSyn, new Profil(FORMTEST_VERSIONS, FORMTEST_VERSIONS) } },
            { "GetFichierBinV2", new[] { WsSyn } },
            { "GetFichierBinAzure", new[] { WsSyn } },
            { "GetMd5", new[] { WsSyn } },
            { "GetMd5V2", new[] { WsSyn } },
            { "GetMd5OnAzure", new[] { WsSyn } },
        };

        readonly object verrou = new object();
        readonly string dossier, binaires;
        readonly Dictionary<string, Application> applications = new Dictionary<string, Application>();
        readonly HashSet<string> partages = new HashSet<string>();
        readonly List<Message> messages = new List<Message>();
        readonly Dictionary<string, HashSet<string>> traites = new Dictionary<string, HashSet<string>>();
        readonly List<Verrou> verrous = new List<Verrou>();
        readonly Dictionary<string, DateTime> sauvegardes = new Dictionary<string, DateTime>();

        public Operations(string dossier)
        {
            this.dossier = dossier;
            binaires = Path.Combine(dossier, "binaires");
            Directory.CreateDirectory(binaires);
        }

        public Resultat Appelle(XmlElement op)
        {
            Profil[] candidats;
            if (!profils.TryGetValue(op.LocalName, out candidats))
                throw new InvalidOperationException("Opération non prise en charge : " + op.LocalName);
            Appel a = new Appel(op);
            // The caller is the one whose key turns the web-service password into the first parameter
            string mdp = op.FirstChild == null ? null : op.FirstChild.InnerText;
            a.P = candidats.FirstOrDefault(p => Crypte.CrypteChaine(Secure.GetMotDePasseWS(), p.Cle, p.Vecteur) == mdp);
            if (a.P == null)
                throw new UnauthorizedAccessException("Mot de passe incorrect");
            lock (verrou)
                return Execute(op.LocalName, a);
        }

        Resultat Execute(string op, Appel a)
        {
            switch (op)
            {
                case "up":
                    return Resultat.De("OK");
                case "GetApplications":
                    return Resultat.De(a.E(string.Join("$", applications.Keys)));
                case "GetPartages":
                    {
                        string logiciel = Logiciel(a.D("Application"));
                        string liste = string.Join("$", partages.Where(p => p.StartsWith(logiciel + "|")).Select(p => p.Substring(logiciel.Length + 1)));
                        return Resultat.De(liste == "" ? "" : a.E(liste));
                    }
                case "PartageAjoute":
                    {
                        string a1 = a.D("Application"), a2 = a.D("NomApplicationCollaboratif");
                        partages.Add(a1 + "|" + a2);
                        partages.Add(a2 + "|" + a1);
                        return Resultat.De(true);
                    }
                case "ApplicationEnregistre":
                    {
                        string app = a.B("decrypted") ? a.S("Application") : a.D("Application");
                        if (string.IsNullOrEmpty(app)) return Resultat.De(false);
                        Enregistre(app);
                        return Resultat.De(true);
                    }
                case "ApplicationDesenregistre":
                    return Resultat.De(applications.Remove(a.S("Application")));
                case "ApplicationDesenregistreWithSecurity":
                    {
                        // 1 done, 0 unknown application, 2 the asking application is not of the same licence
                        string app = a.D("Application"), qui = a.D("ApplicationWhoDesenregistre");
                        if (!applications.ContainsKey(app)) return Resultat.De(0);
                        if (Licence(qui) != Licence(app)) return Resultat.De(2);
                        applications.Remove(app);
                        return Resultat.De(1);
                    }
                case "GetNbMessages":
                    {
                        string app = a.S("_application");
                        return Resultat.De((long)messages.Count(m => !m.Prio && Pour(m, app)));
                    }
                case "GetNbApplicationMax":
                    {
                        string v = new IniFile(Path.Combine(dossier, "central.ini")).IniReadValue(a.D("_licence"), a.D("_logiciel"));
                        int max;
                        return Resultat.De(int.TryParse(v, out max) ? max : 0);
                    }
                case "GetNbApplicationUsed":
                    {
                        string logiciel = a.D("_logiciel"), licence = a.D("_licence");
                        return Resultat.De(applications.Keys.Count(k => Licence(k) == licence && NomLogiciel(k).StartsWith(logiciel, StringComparison.OrdinalIgnoreCase)));
                    }
                case "ChangeApplicationSynchroVersion":
                    {
                        Application app;
                        if (!applications.TryGetValue(a.D("application"), out app)) return Resultat.De(false);
                        app.Version = a.R("version");
                        return Resultat.De(true);
                    }
                case "ApplicationIsCompatible":
                    return Resultat.De(Compatibilite(a.D("application")));
                case "AllApplicationToLicence":
                    {
                        string licence = a.D("_licence");
                        return Resultat.De(string.Join("$", applications.Where(k => Licence(k.Key) == licence)
                            .Select(k => k.Key + "£" + k.Value.DernierAcces + "£" + k.Value.Nom + (k.Value.Version.HasValue ? "£" + k.Value.Version.Value : ""))));
                    }
                case "UpdateApplicationName":
                    {
                        Application app;
                        if (!applications.TryGetValue(a.S("_application"), out app)) return Resultat.De(false);
                        app.Nom = a.S("_name");
                        return Resultat.De(true);
                    }
                case "UpdateApplicationDateLastAccess":
                    {
                        Application app;
                        if (applications.TryGetValue(a.D("application"), out app))
                            app.DernierAcces = DateTime.Now;
                        return Resultat.Void();
                    }
                case "GetRemotePostes":
                    {
                        string licence = a.D("licence");
                        return Resultat.De(string.Join("$", applications.Where(k => Licence(k.Key) == licence)
                            .Select(k => Guid(k.Key) + "£" + k.Value.DernierAcces + "£" + NomLogiciel(k.Key))));
                    }
                case "GetNbLocalMessageToSend":
                    {
                        // Messages waiting on the server for the applications of that workstation
                        string poste = a.D("_montparnasse");
                        return Resultat.De(messages.Count(m => applications.Keys.Any(k => Guid(k) == poste && Pour(m, k))));
                    }
                case "GetMessagesToStarting":
                    {
                        // Messages of the licence since its last save, as <message> elements; SynCom.GetMessageSaved reads the bytes
                        // with EnumCompressionType.DontCompress whatever type it asks for.
                        string licence = a.D("Licence");
                        DateTime depuis;
                        if (!sauvegardes.TryGetValue(licence, out depuis)) depuis = DateTime.MinValue;
                        string texte = string.Concat(messages.Where(m => m.Date > depuis && (Licence(m.Emetteur) == licence || Licence(m.Destinataire) == licence)).Select(m => m.Noeud));
                        return Resultat.De(Compression.Compress(a.E(texte), EnumCompressionType.DontCompress));
                    }
                case "NoteTreatedMessageToInstallation":
                    {
                        // What the save already holds is treated for the installed application
                        string app = a.S("Application");
                        DateTime date = a.T("dateSave");
                        foreach (Message m in messages.Where(m => m.Date <= date && Pour(m, app)).ToList())
                            Traite(app, m.Id);
                        return Resultat.De(true);
                    }
                case "UploadNewVegaSave":
                    sauvegardes[a.S("Licence")] = a.T("SaveDate");
                    return Resultat.De(true);
                case "GetFichierBinSaved":
                case "GetFichierBin":
                case "GetFichierBinV2":
                case "GetFichierBinAzure":
                    {
                        string chemin = Binaire(a.S("idMessage"));
                        return Resultat.De(chemin != null && File.Exists(chemin) ? File.ReadAllBytes(chemin) : null);
                    }
                case "GetMd5":
                case "GetMd5V2":
                case "GetMd5OnAzure":
                    {
                        string chemin = Binaire(a.S("idMessage"));
                        return Resultat.De(chemin != null && File.Exists(chemin) ? Tools.MD5(chemin) : "");
                    }
                case "VM3_UploadInitialExportWithIP":
                    {
                        string rep = Vm3(a.S("_licence"));
                        File.WriteAllBytes(Path.Combine(rep, "export"), a.O("_buffer"));
                        File.WriteAllText(Path.Combine(rep, "ip"), a.S("_IP") ?? "");
                        return Resultat.De(true);
                    }
                case "VM3_UploadInitialExportBinaries":
                    File.WriteAllBytes(Path.Combine(Vm3(a.S("_licence")), "binaires.zip"), a.O("_zip"));
                    return Resultat.De(true);
                case "LOCK_AddLockRecording":
                    // LockRecordingInsert creates LOCKENREGISTREMENT_<licence of the sender> unquoted: it fails for a licence that names no table
                    if (!Regex.IsMatch(Licence(a.D("_sender")), @"^\w*$")) return Resultat.De(false);
                    verrous.Add(new Verrou
                    {
                        IdLock = a.D("_ID_LOCK"), Emetteur = a.D("_sender"), Destinataire = a.D("_dest"),
                        IdEnregistrement = a.D("_ID_Recording"), Fichier = a.D("_HF_File"), Chemin = a.D("_Path_File"), Date = a.T("_date")
                    });
                    return Resultat.De(true);
                case "LOCK_UnlockRecording":
                    {
                        // This destination's row is unlocked; the record's rows go once no destination holds it
                        string id = a.D("_ID_Recording"), fichier = a.D("_HF_File"), dest = a.D("_dest");
                        foreach (Verrou v in verrous.Where(v => v.IdEnregistrement == id && v.Fichier == fichier && v.Destinataire == dest))
                            v.Unlock = true;
                        if (!verrous.Any(v => v.IdEnregistrement == id && v.Fichier == fichier && !v.Unlock))
                            verrous.RemoveAll(v => v.IdEnregistrement == id && v.Fichier == fichier);
                        return Resultat.De(true);
                    }
                case "LOCK_UnlockRecordingByID":
                    {
                        string id = a.D("_ID_LOCK"), dest = a.D("_dest");
                        foreach (Verrou v in verrous.Where(v => v.IdLock == id && v.Destinataire == dest))
                            v.Unlock = true;
                        if (!verrous.Any(v => v.IdLock == id && !v.Unlock))
                            verrous.RemoveAll(v => v.IdLock == id);
                        return Resultat.De(true);
                    }
                case "LOCK_RecordingIsLock":
                    return Resultat.De(VerrouDe(a) != null);
                case "LOCK_GetRecordingLock":
                    {
                        Verrou v = VerrouDe(a);
                        return Resultat.De(v == null ? "" : v.ToString());
                    }
                case "LOCK_UnlockAllForSender":
                    {
                        string emetteur = a.D("_sender");
                        verrous.RemoveAll(v => v.Emetteur == emetteur);
                        return Resultat.De(true);
                    }
                case "LOCK_GetLockForOneDest":
                    {
                        string dest = a.D("_dest");
                        return Resultat.De(verrous.Where(v => v.Destinataire == dest && !v.Unlock).Select(v => v.ToString()).ToArray());
                    }
                case "MessagesPoste":
                    {
                        string app = a.D("Application");
                        List<string> ids;
                        string r = Poste(a.D("Contenufichiers"), app, a.B("_prio"), true, out ids);
                        return Resultat.De(a.E(r ?? "OK"));
                    }
                case "MessagesPosteZip":
                    {
                        // Answer: the ^-list of the ids now on the server, compressed, not encrypted (WS_syn.SendLot)
                        EnumCompressionType type = a.C("type");
                        string app = a.D("Application");
                        string contenu = Crypte.DeCrypteChaine(Compression.Decompress(a.O("Contenufichiers"), type), a.P.Cle, a.P.Vecteur);
                        List<string> ids;
                        string r = Poste(contenu, app, a.B("_prio"), false, out ids);
                        return Resultat.De(Compression.Compress(r ?? string.Join("^", ids), type));
                    }
                case "MessageReceptionZip":
                    {
                        string app = a.D("Application");
                        bool prio = a.B("_prio");
                        string lot = string.Concat(messages.Where(m => m.Prio == prio && Pour(m, app)).Take(50).Select(m => m.Noeud));
                        return Resultat.De(Compression.Compress(a.E(lot == "" ? "" : DEBUT + lot + FIN), a.C("type")));
                    }
                case "MessageTraite":
                    {
                        string app = a.D("Application");
                        foreach (string id in a.D("idmessage").Split(new[] { '^' }, StringSplitOptions.RemoveEmptyEntries))
                            Traite(app, id);
                        return Resultat.De(true);
                    }
                case "MessagesEnBase":
                    return Resultat.De(string.Join("^", (a.S("guids") ?? "").Split(new[] { '^' }, StringSplitOptions.RemoveEmptyEntries).Where(id => !messages.Any(m => m.Id == id))));
                case "MessageEnBase":
                    return Resultat.De(messages.Any(m => m.Id == a.S("id")));
                case "SendBinaire":
                case "SendBinaireWithMd5":
                case "SendBinaireWithMd5V2":
                    {
                        string chemin = Binaire(a.S("fileName"));
                        if (chemin == null) return Resultat.De(false);
                        File.WriteAllBytes(chemin, a.O("buffer"));
                        if (op == "SendBinaire" || Tools.MD5(chemin) == a.S("_md5"))
                            return Resultat.De(true);
                        File.Delete(chemin);
                        return Resultat.De(false);
                    }
            }
            throw new InvalidOperationException("Opération non prise en charge : " + op);
        }

        /// <summary>
        /// Stores the messages of the concatenated SyncCom documents sent by app. A message to "WS" (sent one by one
        /// through MessagesPoste) is a command for this server: APPADD, APPDEL, PARTAGEADD, PARTAGEDEL.
        /// Returns an error text, or null when all went.
        /// </summary>
        string Poste(string contenu, string app, bool prio, bool commandes, out List<string> ids)
        {
            ids = new List<string>();
            if (!commandes && !applications.ContainsKey(app))
                return "Application non enregistrée" + app;
            foreach (string morceau in Regex.Split(contenu, FIN))
            {
                if (morceau.Trim() == "") continue;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(morceau.Trim() + FIN);
                foreach (XmlElement noeud in doc.SelectNodes("/SyncCom/message"))
                {
                    SynXML.SynXML x = new SynXML.SynXML();
                    x.xml_LoadMessages(DEBUT + noeud.OuterXml + FIN);
                    string id = x.xml_getMessages().Split('^')[0];
                    string emetteur = x.xml_getSender(id), dest = x.xml_getReceiver(id);
                    if (dest == "WS")
                    {
                        string a1 = x.xml_getValue(id, "APPLICATION1"), a2 = x.xml_getValue(id, "APPLICATION2");
                        switch (x.xml_getCommand(id))
                        {
                            case "APPADD": Enregistre(emetteur); break;
                            case "APPDEL": applications.Remove(emetteur); break;
                            case "PARTAGEADD": partages.Add(a1 + "|" + a2); partages.Add(a2 + "|" + a1); break;
                            case "PARTAGEDEL": partages.Remove(a1 + "|" + a2); partages.Remove(a2 + "|" + a1); break;
                            default: return "methode " + x.xml_getCommand(id) + " inconnue";
                        }
                        continue;
                    }
                    if (!applications.ContainsKey(app))
                        return "Application non enregistrée" + app;
                    if (!messages.Any(m => m.Id == id))
                        messages.Add(new Message { Id = id, Emetteur = emetteur, Destinataire = dest, Noeud = noeud.OuterXml, Prio = prio, Date = DateTime.Now });
                    ids.Add(id);
                }
            }
            return null;
        }

        void Enregistre(string app)
        {
            if (!applications.ContainsKey(app))
                applications[app] = new Application();
            applications[app].DernierAcces = DateTime.Now;
        }

        void Traite(string app, string id)
        {
            HashSet<string> ids;
            if (!traites.TryGetValue(app, out ids))
                traites[app] = ids = new HashSet<string>();
            ids.Add(id);
        }

        /// <summary>
        /// Whether message m waits for app: the rule of SynCom.MessageReception (same receiver; a three-part receiver
        /// only exactly; same software and licence; or software sharing with the sender's), neither sent by app nor
        /// treated by it.
        /// </summary>
        bool Pour(Message m, string app)
        {
            HashSet<string> ids;
            if (m.Emetteur == app || (traites.TryGetValue(app, out ids) && ids.Contains(m.Id)))
                return false;
            if (m.Destinataire == app) return true;
            if (m.Destinataire.Split('^').Length == 3) return false;
            return Logiciel(app) == Logiciel(m.Destinataire) || partages.Contains(Logiciel(app) + "|" + Logiciel(m.Emetteur));
        }

        Verrou VerrouDe(Appel a)
        {
            string id = a.D("_ID_Recording"), fichier = a.D("_HF_File"), dest = a.D("_dest");
            return verrous.FirstOrDefault(v => v.IdEnregistrement == id && v.Fichier == fichier && v.Destinataire == dest && !v.Unlock);
        }

        /// <summary>
        /// Compatibility of the application's synchro version with the other applications of its licence, as
        /// CompatibleSynchroVersion.GetCompatibility decides it, over the pairs of central.ini [COMPATIBILITE]
        /// (1=LOGICIEL_A;VERSION_A;LOGICIEL_B;VERSION_B, ...).
        /// </summary>
        string Compatibilite(string app)
        {
            string[] parties = app.Split('^');
            if (parties.Length < 3) return "COMPATIBILITY_ERROR";
            Application a;
            if (!applications.TryGetValue(app, out a) || !a.Version.HasValue) return "COMPATIBILITY_NO_EXIST";
            IniFile ini = new IniFile(Path.Combine(dossier, "central.ini"));
            List<Tuple<string, double, string, double>> paires = new List<Tuple<string, double, string, double>>();
            for (int i = 1; ; i++)
            {
                string[] p = ini.IniReadValue("COMPATIBILITE", i.ToString()).Split(';');
                if (p.Length < 4) break;
                double va = double.Parse(p[1], CultureInfo.InvariantCulture), vb = double.Parse(p[3], CultureInfo.InvariantCulture);
                if (p[0] == parties[1] && va == a.Version.Value) paires.Add(Tuple.Create(p[0], va, p[2], vb));
                else if (p[2] == parties[1] && vb == a.Version.Value) paires.Add(Tuple.Create(p[2], vb, p[0], va));
            }
            if (paires.Count == 0) return "COMPATIBILITY_NO_EXIST";
            foreach (KeyValuePair<string, Application> autre in applications.Where(k => k.Key.EndsWith(parties[2])))
            {
                string logiciel = autre.Key.Split('^')[1];
                double version = autre.Value.Version ?? 0;
                if (!paires.Exists(v => (v.Item1 == logiciel && v.Item2 == version) || (v.Item3 == logiciel && v.Item4 == version)))
                    return "COMPATIBILITY_NOK";
            }
            return "COMPATIBILITY_OK";
        }

        string Binaire(string id)
        {
            if (string.IsNullOrEmpty(id) || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || id == "." || id == "..")
                return null;
            return Path.Combine(binaires, id);
        }

        string Vm3(string licence)
        {
            string rep = Path.Combine(dossier, "vm3", string.Concat((licence ?? "").Split(Path.GetInvalidFileNameChars())));
            Directory.CreateDirectory(rep);
            return rep;
        }

        // The application label is GUID^SOFTWARE^LICENCE (SynCom.get_Logiciel / get_Licence / get_Guid / get_NomLogiciel)
        static string Logiciel(string app)
        {
            string[] p = (app ?? "").Split('^');
            return p.Length >= 3 ? p[1] + "^" + p[2] : app;
        }
        static string Licence(string app) { string[] p = (app ?? "").Split('^'); return p.Length > 2 ? p[2] : ""; }
        static string NomLogiciel(string app) { string[] p = (app ?? "").Split('^'); return p.Length > 2 ? p[1] : ""; }
        static string Guid(string app) { return (app ?? "").Split('^')[0]; }
    }
}
