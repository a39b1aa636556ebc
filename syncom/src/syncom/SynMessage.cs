/*
 * Represents one routed message: its id, sender, receiver, raw XML body, date, database number and
 * priority flag. The instance is filled from arguments or from a row of a MESSAGES table, and its
 * body is read through one XML parser that each reader resets before loading. Enregistre is the
 * main path. It parses the body, may check the signature, rejects duplicates through EstEnBase or
 * EstEnBaseServeur, checks recipients through GetDestinataires, checks or copies the binary file
 * for BINAIRE_Add commands, then inserts the row and archives the id. Lu and EstLu write and query
 * per-application processed marks, with table names built by adding suffixes to base names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BravaTor;
using Newtonsoft.Json;
using SynXML;
using SynSecure;
using ElsaNor;

namespace syncom
{
    /// <summary>
    /// Only members marked DataMember are serialized. The priority flag, the SynCom link and the
    /// parser are not, so a deserialized instance has none of them until they are set. The
    /// IdMessage property is exposed under the name "IdMessage" and is required.
    /// </summary>
    [DataContract]
    public class SynMessage
    {
        /// <summary>
        /// Emetteur
        /// </summary>
        [DataMember]
        public string emetteur;
        /// <summary>
        /// Destinataire
        /// </summary>
        [DataMember]
        public string destinataire;

        /// <summary>
        /// Message
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(RawJsonConverter))]
        public string message;
        /// <summary>
        /// Id du message
        /// </summary>
        [DataMember]
        public string idMessage;

        /// <summary>
        /// date du message
        /// </summary>
        [DataMember]
        public DateTime dateMessage = DateTime.MinValue;

        /// <summary>
        /// id base de donnée du message
        /// </summary>
        [DataMember]
        public long idnumMessage = 0;


        /// <summary>
        /// When true, "_PRIORITAIRES" is appended to the table name in EstEnBase, EstEnBaseServeur,
        /// Lu and EstLu. Clone copies it, but Enregistre's duplicate check reads this field and not
        /// its own priority argument.
        /// </summary>
        public bool prioritaire = false;



        /// <summary>
        /// Built once, at type initialization, by plain concatenation, so ClassConst.rep_travail
        /// must end with a directory separator for the file to sit inside that directory. An
        /// exception here would surface as a TypeInitializationException on first use of the class.
        /// </summary>
        private static IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
        /// <summary>
        /// Outcome of Enregistre. OK is returned after the insert, or after all checks when
        /// insertion is disabled. DEJAPRESENT means the id was found in the target table or in the
        /// archive. NON means no recipient was found or the source file is missing. ERREUR covers a
        /// failed signature, blob failures, a failed insert and any caught exception.
        /// </summary>
        public enum AjoutBase
        {
            OK = 1,
            DEJAPRESENT = 2,
            ERREUR = -1,
            FLUXNONSIGNE = 3,
            NON = 4
        }
        private const int tailleIdAvecDate = 54;

        /// <summary>
        /// Used for HTML decoding in GetPathFile and Enregistre and for the software lookup in
        /// GetDestinataires. The argument constructors always set it, while the parameterless one
        /// leaves it null. Only GetDestinataires creates one when it is missing.
        /// </summary>
        private SynCom syn;

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une requête SQL.
        /// </summary>
        private static string Echappe(string valeur)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, for
            // example O'Brien becomes O''Brien. Null stays null, and concatenating null into the
            // query string adds nothing, so the literal becomes ''.
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Indique si la valeur peut servir de nom de fichier dans le répertoire des binaires.
        /// </summary>
        private static bool EstNomFichierValide(string nom)
        {
            // Rejects null, empty, "." and "..", and any character from GetInvalidFileNameChars,
            // which includes '/'. Enregistre uses it before idMessage becomes a file name in the
            // binary directory, so the id cannot name a parent or a subdirectory.
            return !string.IsNullOrEmpty(nom) && nom != "." && nom != ".."
                && nom.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        [DataMember(IsRequired = true, Name = "IdMessage")]
        public string IdMessage
        {
            get { return idMessage; }
            set { idMessage = value; }
        }
        /// <summary>
        /// DateMessage
        /// </summary>
        public DateTime DateMessage
        {
            get { return dateMessage; }
            set { dateMessage = value; }
        }

        /// <summary>
        /// IdnumMessage
        /// </summary>
        public long IdnumMessage
        {
            get { return idnumMessage; }
            set { idnumMessage = value; }
        }
        /// <summary>
        /// emetteur
        /// </summary>
        public string Emetteur
        {
            get { return emetteur; }
            set { emetteur = value; }
        }


        /// <summary>
        /// Destinataire
        /// </summary>
        public string Destinataire
        {
            get { return destinataire; }
            set { destinataire = value; }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        public string FormatMessage
        {
            get
            {

                // Inserts a newline and two spaces before each occurrence of "guid_receiver",
                // "signature" and "version_sender" in the viewed text, so each starts on its own
                // line. The replacement is purely textual, so it also applies when these words
                // appear inside values.
                return new SynXML.SynXML().xml_View( this .message).Replace(  "guid_receiver", System.Environment.NewLine + "  guid_receiver").
                    Replace("signature", System.Environment.NewLine + "  signature").
                    Replace("version_sender", System.Environment.NewLine + "  version_sender")
                    
                    ;
            


            }
            // Assignments are discarded; the value is always recomputed from the message field.
            set
            {
            }
        }

        /// <summary>
        /// One parser per instance, shared by GetMethode, GetSession, GetPathFile and Enregistre.
        /// Each of them calls xml_RAZMessage before xml_LoadMessages so content from an earlier
        /// load does not mix in. Clone hands the same parser object to the copy, so loads on either
        /// instance replace what the other loaded.
        /// </summary>
        SynXML.SynXML xmlParser = new SynXML.SynXML();
        //********************************************************
        //  Fonction : public SynMessage(string idmessage, string emetteur, string destinataire, string message)
        //  Entrées : idmessage : code, le destinataire ,le message (au format brut envoyé par Syn)
        //  Sorties : -
        //  Descriptions : 
        //  Constructeur.
        //********************************************************
        public SynMessage(string idmessage, string emetteur, string destinataire, string message, SynCom syncom = null)
        {
            Log.bench("Init SynMessage");
            idMessage = idmessage;
            // Sender and receiver are trimmed, so a null for either throws NullReferenceException.
            // The message body is stored exactly as received.
            this.emetteur = emetteur.Trim();
            this.message = message;
            this.destinataire = destinataire.Trim();
            // Reuses the caller's SynCom when one is given; otherwise a new one is created per
            // message.
            if (syncom == null)
            {
                syn = new SynCom();
            }
            else
            {
                this.syn = syncom;
            }
            Log.bench("Fin SynMessage");
         
        }

        /// <summary>
        /// Leaves every string field null and the SynCom link null; Clone relies on it and fills
        /// the fields through its object initializer.
        /// </summary>
        public SynMessage()
        {
        }

        /// <param name="idmessageSansDate"></param>
        /// <param name="lire">Si vrai, lit les propriétés d'un message déjà existant en base</param>
        /// <param name="_montparnasse">Paramètre par défaut.</param>
        public SynMessage(string idmessageSansDate, bool lire = true, SynCom syncom = null, string _montparnasse = "")
        {
            // Fields start as empty strings so that, when lire is false, the query fails or no row
            // matches, the instance holds "" rather than null. idMessage then takes the argument.
            idMessage = "";
            destinataire = "";
            emetteur = "";
            message = "";
            if (syncom == null)
            {
                syn = new SynCom();
            }
            else
            {
                syn = syncom;

            }

            idMessage = idmessageSansDate;
            if (lire)
            {
                string basem  = "MESSAGES";
                if (!string.IsNullOrEmpty(_montparnasse))
                {
                    // With a suffix the table name becomes a quoted identifier, for example "ABC"
                    // gives "MESSAGES_ABC" in double quotes; without one the plain MESSAGES table
                    // is used unquoted.
                    basem = "\"" + basem + "_" + _montparnasse + "\"";
                }

                // A null result means the query failed and leaves the empty defaults in place.
                List<object[]> t = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * from " + basem + " WHERE IDMESSAGE = '" + Echappe(idmessageSansDate) + "'");
                if (t != null)
                {
                    // Columns are read by position: 0 id, 1 receiver, 2 sender, 4 body; column 3
                    // is not read. If several rows match, the last one overwrites the earlier
                    // ones.
                    for (int i = 0, l = t.Count; i < l; i++)
                    {
                        idMessage = t[i][0].ToString();
                        destinataire = t[i][1].ToString().Trim();
                        emetteur = t[i][2].ToString().Trim();
                        message = t[i][4].ToString();
                    }
                }

            }
        }

        /// <summary>
        /// Adds the application only when no entry with the same Get_NomApplicationMetier is
        /// already present. The comparison is case-sensitive ordinal string equality. The same list
        /// object is mutated and returned, which keeps the result free of duplicate names.
        /// </summary>
        private List<SynApplicationMetier> SynApplicationsMetier_Add(List<SynApplicationMetier> appsMetier, SynApplicationMetier UneApp)
        {
            bool bo_existe = false;
            foreach (SynApplicationMetier o_app in appsMetier)
            {
                if (o_app.Get_NomApplicationMetier() == UneApp.Get_NomApplicationMetier())
                {
                    bo_existe = true;
                }
            }

            if (bo_existe == false)
            {
                appsMetier.Add(UneApp);
            }
            return appsMetier;
        }


        /// <summary>
        /// Resolves the receiver to applications with their IDNUM. Splitting on '^' into exactly
        /// three parts, as in "a^b^c", means an application name matched on APPLICATION; any other
        /// shape is matched on LOGICIEL. A failed query returns null. An exception, such as a null
        /// receiver, is logged and the list built so far is returned.
        /// </summary>
        public List<SynApplicationMetier> GetDestinatairesWS()
        {
            List<SynApplicationMetier> appsListe = new List<SynApplicationMetier>();
            try
            {
                string sqlQuery = "";

                if (destinataire.Split(new char[] { '^' }).Length == 3)
                {
                    sqlQuery = "SELECT APPLICATION,IDNUM FROM APPLICATIONS WHERE APPLICATION = '" + Echappe(destinataire) + "'";
                }
                else
                {
                    sqlQuery = "SELECT APPLICATION,IDNUM FROM APPLICATIONS WHERE LOGICIEL = '" + Echappe(destinataire) + "'";
                }

                List<object[]> appsRequest = ClassSQL.ExecuteAvecRetour(sqlQuery);

                //Si appsRequest null erreur de lecture de requete sql
                if (appsRequest == null)
                    return null;

                for (int i = 0; i < appsRequest.Count; i++)
                {
                    SynApplicationMetier UneApp = new SynApplicationMetier(appsRequest[i][0].ToString(), false);
                    int idnum = 0;
                    // A non-numeric IDNUM leaves idnum at 0, since TryParse writes 0 on failure.
                    int.TryParse(appsRequest[i][1].ToString(), out idnum);
                    UneApp.IDNum = idnum;

                    appsListe = SynApplicationsMetier_Add(appsListe, UneApp);


                }
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur durant pour définir les destinataires : " + e.Message + ":" + e.StackTrace, Log.NIVEAULOG.ERROR);
            }

            return appsListe;
        }

        /// <summary>
        /// Builds the recipient list: first the sender, if it exists in APPLICATIONS, then the
        /// applications reached from the receiver, then those linked through PARTAGES. Any failed
        /// query returns null and drops the partial list. Enregistre reads Count on the result, so
        /// a null there raises an exception that its catch turns into ERREUR.
        /// </summary>
        public List<SynApplicationMetier> GetDestinataires()
        {
            List<SynApplicationMetier> appsListe = new List<SynApplicationMetier>();


            try
            {
                //ajoute l'application émettrice dans la liste
                List<object[]> appsRequest = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION = '" + Echappe(emetteur) + "'");


                //Si appsRequest null erreur de lecture de requete sql
                if (appsRequest == null)
                    return null;

                // Only the existence of the sender row matters here; the list entry is built from
                // the emetteur field itself.
                if (appsRequest.Count > 0)
                {
                    SynApplicationMetier appEmetteurListeEnvoi = new SynApplicationMetier(emetteur, false);
                    appsListe = SynApplicationsMetier_Add(appsListe, appEmetteurListeEnvoi);
                }

                // A three-part receiver names one application exactly, and no shares are consulted
                // in that branch.
                if (destinataire.Split(new char[] { '^' }).Length == 3)
                {
                    appsRequest = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION = '" + Echappe(destinataire) + "'");
                    //Si appsRequest null erreur de lecture de requete sql
                    if (appsRequest == null)
                        return null;
                    for (int i = 0; i < appsRequest.Count; i++)
                    {
                        // SELECT * is read by position, so the application name is expected in the
                        // first column of APPLICATIONS.
                        SynApplicationMetier UneApp = new SynApplicationMetier(appsRequest[i][0].ToString(), false);

                        appsListe = SynApplicationsMetier_Add(appsListe, UneApp);
                    }
                }
                else
                {
                    if (syn == null)
                    {
                        syn = new SynCom();
                    }

                    string StrLogiciel = "";
                    // A two-part receiver is taken as the software key directly; anything else,
                    // including an empty receiver, falls back to the software key SynCom reports
                    // for the sender.
                    if (destinataire.Split(new char[] { '^' }).Length == 2)
                    {
                        StrLogiciel = destinataire;
                    }
                    else
                    {
                        StrLogiciel = syn.get_Logiciel(emetteur);

                    }




                    // The leading % makes this match every application name that ends with the
                    // key, for example key "b^c" matches "a^b^c".
                    appsRequest = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION LIKE '%" + Echappe(StrLogiciel) + "'");
                    //Si appsRequest null erreur de lecture de requete sql
                    if (appsRequest == null)
                        return null;

                    for (int i = 0; i < appsRequest.Count; i++)
                    {
                        SynApplicationMetier UneApp = new SynApplicationMetier(appsRequest[i][0].ToString(), false);
                        appsListe = SynApplicationsMetier_Add(appsListe, UneApp);
                    }

                    //Recherche les partages
                    List<object[]> PartagesRequest = ClassSQL.ExecuteAvecRetour("SELECT * FROM PARTAGES WHERE APPLICATION1='" + Echappe(StrLogiciel) + "' OR APPLICATION2='" + Echappe(StrLogiciel) + "';");

                    //Si appsRequest null erreur de lecture de requete sql
                    if (PartagesRequest == null)
                        return null;

                    // For each share row, the first two columns are read as the pair. The key can
                    // be in either position, and the other column gives the shared software. When
                    // both columns equal the key, the second check wins and the key itself is
                    // searched again, which adds nothing new because of the duplicate check.
                    for (int i = 0; i < PartagesRequest.Count; i++)
                    {
                        //on recupere l'application partagée
                        string StrLogicielPartage = "";
                        if (PartagesRequest[i][0].ToString() == StrLogiciel)
                        {
                            StrLogicielPartage = PartagesRequest[i][1].ToString();
                        }
                        if (PartagesRequest[i][1].ToString() == StrLogiciel)
                        {
                            StrLogicielPartage = PartagesRequest[i][0].ToString();
                        }

                        if (StrLogicielPartage != "")
                        {
                            appsRequest = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION LIKE '%" + Echappe(StrLogicielPartage) + "'");
                            //Si appsRequest null erreur de lecture de requete sql
                            if (appsRequest == null)
                                return null;

                            for (int j = 0; j < appsRequest.Count; j++)
                            {
                                SynApplicationMetier UneApp = new SynApplicationMetier(appsRequest[j][0].ToString(), false);
                                appsListe = SynApplicationsMetier_Add(appsListe, UneApp);
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur durant pour définir les destinataires : " + e.Message + ":" + e.StackTrace, Log.NIVEAULOG.ERROR);
            }

            return appsListe;
        }

        /// <summary>
        /// An empty body returns "" without parsing; a null body is not equal to "" and is passed
        /// to the parser.
        /// </summary>
        public string GetMethode()
        {
            string methode = "";

            if (message != "")
            {
                xmlParser.xml_RAZMessage();
                xmlParser.xml_LoadMessages(message);
                methode = xmlParser.xml_getCommand(idMessage);
            }
            return methode;
        }

        public string GetSession()
        {

            // When sessions are disabled in the configuration the body is not parsed at all.
            if (!SynCom.Config.SessionActive)
            {
                return "";
            }
            string methode = "";

            if (message != "")
            {
                xmlParser.xml_RAZMessage();
                xmlParser.xml_LoadMessages(message);
                methode = xmlParser.xml_getSession(idMessage);
            }
            return methode;
        }
      
        /// <summary>
        /// Returns the FICHIER value for this id, HTML-decoded once through SynCom. Any exception,
        /// including a missing SynCom, is logged together with the whole body, and "" is returned.
        /// </summary>
        public string GetPathFile()
        {
            try
            {
                xmlParser.xml_RAZMessage();
                xmlParser.xml_LoadMessages(message);

                return syn.HTMLdecode(xmlParser.xml_getValue(idMessage, "FICHIER"));
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.Message + System.Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                BravaTor.Log.Ecrire("Message :" + message, Log.NIVEAULOG.ERROR);
                return "";
            }
        }
        /// <summary>
        /// Looks for the id in the live table, then in ARCHIVES. The name is "MESSAGES", plus
        /// "_PRIORITAIRES" when prioritaire is set, plus "_" and the application when one is given.
        /// For example, priority with "X" gives the quoted table MESSAGES_PRIORITAIRES_X.
        /// </summary>
        public bool EstEnBase(string _application = "")
        {
            BravaTor.Log.Ecrire("EstEnBase", Log.NIVEAULOG.DEBUG);
            string bases = "MESSAGES";

            if (prioritaire)
            {
                bases += "_PRIORITAIRES";
            }
            if (!string.IsNullOrEmpty(_application))
            {
                bases += "_" + _application;
            }

            List<object[]> result = ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE FROM \"" + bases + "\" WHERE  IDMESSAGE = '" + Echappe(idMessage) + "';");

            // A failed query answers false directly, without consulting the archive.
            if (result == null )
                return false;

            if (result.Count >0)
            {
                return true;
            }

            // No live row falls back to the archive, so an id archived by Enregistre still counts
            // as present after Supprime removed it from the live table.
            return EstEnArchive();
        }

        /// <summary>
        /// Server-side duplicate check through the stored procedure MessageEnBase, which receives
        /// the id and the table name as parameters. Priority gives MESSAGES_PRIORITAIRES and takes
        /// precedence; otherwise a sender of three or more '^' parts adds its third part, for
        /// example "a^b^c" gives MESSAGES_c. ARCHIVES is not consulted here.
        /// </summary>
        public bool EstEnBaseServeur()
        {
            BravaTor.Log.Ecrire("EstEnBase", Log.NIVEAULOG.DEBUG);
            string bases = "MESSAGES";

            if (prioritaire)
            {
                bases += "_PRIORITAIRES";
            }
            else if (!string.IsNullOrEmpty(emetteur) && emetteur.Split(new char[] { '^' }).Length >= 3)
            {
                bases += "_" + emetteur.Split(new char[] { '^' })[2];
            }

            List<System.Data.SqlClient.SqlParameter> MyListParams = new List<System.Data.SqlClient.SqlParameter>();
            System.Data.SqlClient.SqlParameter paramIdMessage = new System.Data.SqlClient.SqlParameter("@idmessage", System.Data.SqlDbType.NVarChar);
            paramIdMessage.Value = idMessage;
            MyListParams.Add(paramIdMessage);

            System.Data.SqlClient.SqlParameter paramTable = new System.Data.SqlClient.SqlParameter("@table", System.Data.SqlDbType.NVarChar);
            paramTable.Value = bases;
            MyListParams.Add(paramTable);

            System.Data.DataSet dset = ClassSQL.ExecuteProcStockAvecRetour("MessageEnBase", MyListParams);

            // True only when the first returned table has at least one row; a null DataSet or no
            // tables gives false.
            if (dset != null)
            {
                if (dset.Tables.Count > 0)
                {
                    if (dset.Tables[0].Rows.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


  
        /// <summary>
        /// Records that an application has processed this message and always returns true. An empty
        /// id returns immediately without writing, but a null id does not match "" and continues.
        /// </summary>
        public bool Lu(SynApplicationMetier uneApp, bool verifie = true)
        {
            //Message vide
            if (idMessage == "")
                return true;



            string bases = "MESSAGESTRAITES";
            string basem = "MESSAGES";
            if (prioritaire)
            {
                bases += "_PRIORITAIRES";
            }
            //Indique que les messages traites sont enregistres dans une base par poste distant.
            if (BravaTor.ClassConst.ModeWebService && SynCom.Config.WSSeperateTable)
            {
                bases = bases + "_" + uneApp.GetNumLicence();
                basem = basem + "_" + uneApp.GetNumLicence();
            }

            // With verifie set, an existing mark for the same id and application name returns true
            // before any insert, so repeated calls do not add rows. With separate tables the match
            // goes through IDNUMMESSAGE, looked up from the message table by id.
            if (verifie)
            {
                string sqlQueryVerifie = "";

                //Indique que les messages traites sont enregistres dans une base par poste distant.
                if (BravaTor.ClassConst.ModeWebService && SynCom.Config.WSSeperateTable)
                {
                    sqlQueryVerifie = "SELECT COUNT(IDMESSAGE) FROM " + bases + " WHERE  IDNUMMESSAGE = (SELECT IDNUMMESSAGE FROM " + basem + " WHERE IDMESSAGE='" + Echappe(idMessage) + "') AND APPLICATION = '" + Echappe(uneApp.Get_NomApplicationMetier()) + "';";
                }
                else
                {
                    sqlQueryVerifie = "SELECT COUNT(IDMESSAGE) FROM " + bases + " WHERE IDMESSAGE='" + Echappe(idMessage) + "' AND APPLICATION = '" + Echappe(uneApp.Get_NomApplicationMetier()) + "';";
                }

                if (ElsaNor.ClassSQL.NbEnreg(sqlQueryVerifie) > 0)
                    return true;
            }

            string sqlQuery = "INSERT INTO  " + bases + " (IDMESSAGE,APPLICATION) VALUES('" + Echappe(idMessage) + "','" + Echappe(uneApp.Get_NomApplicationMetier()) + "');";

            // In web-service mode the row also stores IDNUMMESSAGE, taken from the first matching
            // message row. That lookup uses MESSAGES or MESSAGES_licence, without the priority
            // suffix, even when the processed table has it.
            if (BravaTor.ClassConst.ModeWebService)
            {
                string basesm = "MESSAGES";
                if (SynCom.Config.WSSeperateTable)
                {
                    basesm = basesm + "_" + uneApp.GetNumLicence();
                }
                
                sqlQuery = "INSERT INTO  " + bases + " (IDMESSAGE,APPLICATION,IDNUMMESSAGE) VALUES('" + Echappe(idMessage) + "','" + Echappe(uneApp.Get_NomApplicationMetier()) + "',(SELECT TOP(1) IDNUMMESSAGE FROM " + basesm + " WHERE IDMESSAGE = '" + Echappe(idMessage) + "'));";
                BravaTor.Log.Ecrire("Marque le message " + idMessage + " pour " + uneApp.Get_NomApplicationMetier(), Log.NIVEAULOG.DEBUG);

            }
            else
            {
                BravaTor.Log.Ecrire("Marque le message " + idMessage + " pour " + uneApp.Get_NomApplicationMetier(), Log.NIVEAULOG.DEBUG);
            }

            // The result of Execute is not inspected, so a failed insert still returns true.
            ElsaNor.ClassSQL.Execute(sqlQuery);

            return true;
        }


        /// <summary>
        /// Asks whether the application has processed this message, using the same table naming as
        /// Lu. With separate tables the match uses IDNUMMESSAGE and the application's IDNum,
        /// written as a quoted literal. Otherwise it uses the id and the application name.
        /// </summary>
        public bool EstLu(SynApplicationMetier uneApp)
        {
            string bases = "MESSAGESTRAITES";
            string basem = "MESSAGES";
            string sqlQueryVerifie = "";
            if (prioritaire)
            {
                bases += "_PRIORITAIRES";
            }
            //Indique que les messages traites sont enregistres dans une base par poste distant.
            if (BravaTor.ClassConst.ModeWebService && SynCom.Config.WSSeperateTable)
            {
                bases = bases + "_" + uneApp.NumLicence;
                basem = basem + "_" + uneApp.NumLicence;

                sqlQueryVerifie = "SELECT COUNT(IDMESSAGE) FROM " + bases + " WHERE IDNUMMESSAGE = (SELECT IDNUMMESSAGE FROM " + basem + " WHERE IDMESSAGE='" + Echappe(this.idMessage) + "') AND IDNUMAPPLICATION = '" + uneApp.IDNum + "';";
            }
            else
            {
                sqlQueryVerifie = "SELECT COUNT(IDMESSAGE) FROM " + bases + " WHERE IDMESSAGE='" + Echappe(this.idMessage) + "' AND APPLICATION = '" + Echappe(uneApp.Get_NomApplicationMetier()) + "';";

            }

            if (ElsaNor.ClassSQL.NbEnreg(sqlQueryVerifie) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Deletes the live row, then re-reads it to confirm. True only when the re-read succeeds
        /// and finds no row; a failed re-read is logged and gives false. ARCHIVES and the processed
        /// tables are left untouched. The gare suffix builds a quoted name such as MESSAGES_X.
        /// </summary>
        public bool Supprime(string gare="")
        {
            string basem = "MESSAGES";
            if (!string.IsNullOrEmpty(gare))
            {
                 basem = basem + "_" + gare;
            }
            ElsaNor.ClassSQL.Execute("DELETE FROM \"" + basem + "\" WHERE  IDMESSAGE = '" + Echappe(this.idMessage) + "';");
            string sqlQueryVerifie = "SELECT * FROM \"" + basem + "\" WHERE  IDMESSAGE = '" + Echappe(idMessage) + "';";
            
            List<object[]> resultatHost = ElsaNor.ClassSQL.ExecuteAvecRetour(sqlQueryVerifie);

            //S'il y a un problème avec la requete, alors on considere que le message n'a pas pu être supprimé
            if (resultatHost == null)
            {
                BravaTor.Log.Ecrire("Requete de recherche échouée", Log.NIVEAULOG.FATAL);
                return false;
            }

            //S'il y a au moins un message avec ce id en base contenant des informations
            if (resultatHost.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the query succeeds and returns at least one row; a failed query counts as
        /// absent.
        /// </summary>
        public bool EstEnArchive()
        {
            List<object[]> result = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE FROM ARCHIVES WHERE  IDMESSAGE = '" + Echappe(idMessage) + "';");
            if (result == null)
                return false;

            if (result.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the steps in order, and each can end the call early with its AjoutBase value. The
        /// order is: parse, signature check, duplicate check, recipient check, blob handling,
        /// filling an empty receiver or sender, insert, archive. Any exception is logged and gives
        /// ERREUR, and the timing mark in finally runs on every exit.
        /// </summary>
        public AjoutBase Enregistre(bool VerifierSignature = true, bool bo_enregMessage = true, bool _bo_messageprio = false, string _montparnasse ="", bool _bo_CopyToBinaire= true)
        {
            try
            {
                BravaTor.Log.bench("Enregistre SynMessage");
                //Inserer le message dans le fichier de travail
                xmlParser.xml_RAZMessage();
                xmlParser.xml_LoadMessages(message);

                //date courant 
                string dateMaintenant = ElsaNor.ClassSQL.Maintenant();
                // The signature is never checked in web-service mode or when
                // ClassConst.VerifieSignature is off, whatever the caller passed.
                if (ClassConst.ModeWebService)
                {
                    VerifierSignature = false;
                }

                if (!ClassConst.VerifieSignature)
                {
                    VerifierSignature = false;
                }
                if (VerifierSignature)
                {
                    //Verificationde la signature
                    BravaTor.Log.Ecrire("Vérification du flux ", Log.NIVEAULOG.DEBUG);
                    if (SynSecure.Crypte.VerifieFluxSignature(xmlParser.xml_getSignature(idMessage)) == false)
                    {
                        Log.Ecrire("Flux non signé ", Log.NIVEAULOG.FATAL);
                        return AjoutBase.ERREUR;
                    }
                    Log.Ecrire("Vérification du flux OK", Log.NIVEAULOG.DEBUG);
                }



                Log.Ecrire("traitement id ", Log.NIVEAULOG.DEBUG);

                Log.Ecrire("traitement id OK ", Log.NIVEAULOG.DEBUG);

                //controle si le message est deja present dans la table où il sera enregistré
                if (BravaTor.ClassConst.ModeWebService)
                {
                    if (EstEnBaseServeur() == true)
                    {
                        return AjoutBase.DEJAPRESENT;
                    }
                }
                else if (EstEnBase(_bo_messageprio ? "" : _montparnasse) == true)
                {
                    return AjoutBase.DEJAPRESENT;
                }

                // The recipient check runs only outside web-service mode and when LocalMaster is
                // off; the second if is the body of the first. An empty list gives NON.
                if(!ClassConst.ModeWebService && !SynCom.Config.LocalMaster)
                if (GetDestinataires().Count == 0)
                {
                    return AjoutBase.NON;
                }

                BravaTor.Log.Ecrire("Get commande ", Log.NIVEAULOG.DEBUG);

                // The command is compared case-insensitively by upper-casing both sides, and the
                // blob step can be skipped with _bo_CopyToBinaire.
                if (xmlParser.xml_getCommand(idMessage).ToUpper() == "BINAIRE_Add".ToUpper() && _bo_CopyToBinaire)
                {
                    string fichier = xmlParser.xml_getValue(idMessage, "FICHIER");
                    // The id is validated as a file name in both modes, before any path is built
                    // from it.
                    if (!EstNomFichierValide(idMessage))
                    {
                        Log.Ecrire("Identifiant de message invalide pour un blob : " + idMessage, Log.NIVEAULOG.FATAL);
                        return AjoutBase.ERREUR;
                    }
                    if (!ClassConst.ModeWebService)
                    {

                        // The FICHIER value goes through HTMLdecode three times in a row before it
                        // is used as the source path.
                        fichier = syn.HTMLdecode(fichier);
                        fichier = syn.HTMLdecode(fichier);
                        fichier = syn.HTMLdecode(fichier);

                        if (System.IO.File.Exists(fichier))
                        {
                            // An existing target is kept as is: no copy and no checksum comparison
                            // are done, and saving continues. File.Copy is only reached when the
                            // target is absent, since it does not overwrite.
                            if (System.IO.File.Exists(ClassConst.rep_binaire(false) + idMessage) == false)
                            {
                                System.IO.File.Copy(fichier, ClassConst.rep_binaire(false) + idMessage);
                                if (System.IO.File.Exists(ClassConst.rep_binaire(false) + idMessage) == false)
                                {
                                    Log.Ecrire("Blob non enregistré", Log.NIVEAULOG.FATAL);
                                    return AjoutBase.ERREUR;
                                }

                                //Calcul du md5s erveur
                                string Md5File = Tools.MD5(ClassConst.rep_binaire(false) + idMessage);
                                //Calcul du md5 local
                                string Md5LocalFile = Tools.MD5(fichier);

                                //On vérifie le md5
                                if (Md5File != Md5LocalFile)
                                {
                                    Log.Ecrire("Blob non enregistré mauvaise somme de contrôle", Log.NIVEAULOG.FATAL);
                                    //Si les md5 ne correspondent pas on supprime le fichier.
                                    try
                                    {
                                        System.IO.File.Delete(ClassConst.rep_binaire(false) + idMessage);
                                    }
                                    catch (Exception o)
                                    {
                                        Log.Ecrire("Impossible de supprimer " + ClassConst.rep_binaire(false) + idMessage + " quand le md5s erveur est différent du Md5 local." + ":" + o.Message + System.Environment.NewLine + o.StackTrace, Log.NIVEAULOG.ERROR);
                                    }
                                    return AjoutBase.ERREUR;
                                }
                            }
                        }
                        else
                        {
                            Log.Ecrire("Fichier : " + fichier + " non trouvé. On n'enregistre pas le message.", Log.NIVEAULOG.FATAL);
                            // A missing source file gives NON rather than ERREUR, so the message
                            // is skipped without counting as an error.
                            return AjoutBase.NON;
                        }
                    }
                    else if (!Tools.IsOnAzure())
                    {
                        // In web-service mode, away from Azure, nothing is copied; the blob must
                        // already exist. It can be in the default binary directory or under
                        // rep_SeperateBinaries in a folder named after the sender's third '^'
                        // part. On Azure no file check is made.
                        string defaultFilePath = System.IO.Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), idMessage);
                        string seperateFilePath = "";

                        if (!string.IsNullOrEmpty(emetteur))
                        {
                            if (emetteur.Split('^').Length == 3)
                            {
                                seperateFilePath = System.IO.Path.Combine(ClassConst.rep_binaire(ClassSQL.BaseTest), System.IO.Path.Combine(ClassConst.rep_SeperateBinaries, System.IO.Path.Combine(emetteur.Split('^')[2], idMessage)));
                            }
                            // A sender without three parts makes the separate path equal to the
                            // default one. An empty sender leaves it "", and File.Exists("") is
                            // false, so only the default path can satisfy the check.
                            if (string.IsNullOrEmpty(seperateFilePath))
                            {
                                seperateFilePath = defaultFilePath;
                            }
                        }

                        if (System.IO.File.Exists(defaultFilePath) == false && System.IO.File.Exists(seperateFilePath) == false)
                        {
                            Log.Ecrire("Blob non enregistré Mode WebService :" + defaultFilePath + " ou :" + seperateFilePath, Log.NIVEAULOG.FATAL);
                            return AjoutBase.ERREUR;
                        }
                    }
                }


                // Receiver and sender are filled from the XML only after the recipient and blob
                // checks, so those checks saw the empty values. A null receiver or sender throws
                // here, and the catch turns that into ERREUR.
                if (destinataire.Trim() == "")
                {
                    destinataire = xmlParser.xml_getReceiver(idMessage);
                }

                if (emetteur.Trim() == "")
                {
                    emetteur = xmlParser.xml_getSender(idMessage);
                }

                BravaTor.Log.Ecrire("Enregistre message ", Log.NIVEAULOG.DEBUG);

                // With bo_enregMessage false nothing is written, and OK only means that all checks
                // passed.
                if (bo_enregMessage)
                {
                    if (ElsaNor.ClassSQL.ExecuteMessage(idMessage, destinataire, emetteur, dateMaintenant, message, _bo_messageprio, _montparnasse) == false)
                    {
                        BravaTor.Log.Ecrire("Requete INSERT FAILED", Log.NIVEAULOG.FATAL);
                        return AjoutBase.ERREUR;
                    }
                    BravaTor.Log.Ecrire("Enregistre OK", Log.NIVEAULOG.DEBUG);

                    // Only messages saved without the _montparnasse suffix are archived. Archive's
                    // result is ignored, so a failed archive still returns OK.
                    if (string.IsNullOrEmpty(_montparnasse))
                    {
                        Archive();
                    }
                }

                return AjoutBase.OK; 
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.Message + e.StackTrace, Log.NIVEAULOG.ERROR);
                return AjoutBase.ERREUR;
            }
            finally
            {
                BravaTor.Log.bench("Fin Enregistre SynMessage");
            }
        }

        //********************************************************
        // Fonction : public bool Archive()
        // Entrées :
        // Sorties : True si tout se passe bien
        // Descriptions :
        // Enregistre le message dans la base de données = archive du message
        //********************************************************
        public bool Archive()
        {
            // Inserts the id and today's date into ARCHIVES, which makes EstEnBase report the id
            // as present from then on. The date string from Aujourdhui is concatenated without
            // escaping. False is returned only when an exception is thrown; a failure reported by
            // Execute without an exception still returns true.
            try
            {
                //date courant 
                string DateMaintenant = ElsaNor.ClassSQL.Aujourdhui();
                string sqlQuery = "INSERT INTO ARCHIVES (IDMESSAGE , DATEMESSAGE)";
                sqlQuery = sqlQuery + "VALUES ('" + Echappe(idMessage) + "', '" + DateMaintenant + "');";
                ElsaNor.ClassSQL.Execute(sqlQuery);
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Mise en archive " + e.Message + e.StackTrace, Log.NIVEAULOG.ERROR);
                return false;
            }
            return true;
        }
        /// <summary>
        ///  Valide que la chaine est un guid
        /// </summary>
        /// <param name="receiver"></param>
        /// <returns></returns>
        public static bool IsUniqueReceiver(string receiver)
        {
            // Accepts any text the Guid(string) constructor parses, such as 32 hexadecimal digits
            // with or without hyphens or braces. A null or badly formatted string throws inside
            // the constructor and gives false.
            try
            {
                new Guid(receiver);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Clone un message.
        /// </summary>
        /// <returns></returns>
        public SynMessage Clone()
        {

            // A shallow copy. Strings and the date are copied by value, but the SynCom link and
            // the XML parser are the same objects as the original's, so parsing through one
            // instance replaces what the other had loaded.
            return new SynMessage()
            {
                DateMessage = this.dateMessage,
                Destinataire = this.destinataire,
                Emetteur = this.Emetteur,
                IdMessage = this.idMessage,
                IdnumMessage = this.idnumMessage,
                Message = this.message,
                prioritaire = this.prioritaire,
                syn = this.syn,
                xmlParser = this.xmlParser
            };

        }
        /// <summary>
        /// Uses its own fresh parser, so the shared parser's loaded content is left untouched and
        /// no reset is needed. It returns the "name" value under this id, or "" after logging any
        /// exception.
        /// </summary>
        public string GetFonctionMessage()
        {
            string retVal = "";

            try
            {


                SynXML.SynXML x = new SynXML.SynXML();
                x.xml_LoadMessages(this.Message);

                retVal = x.xml_getValue(this.IdMessage, "name");
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire("Erreur GetFonctionMessage :" + e.Message + System.Environment.NewLine + e.StackTrace,  Log.NIVEAULOG.ERROR);
                retVal = "";
            }

            return retVal;
        }
    }

}
