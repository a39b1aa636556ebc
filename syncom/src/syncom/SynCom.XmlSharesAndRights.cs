/*
 * Exposes SynCom operations backed by three sources: local SQL tables, a remote data web service,
 * and a single shared XML message parser. Most members wrap their work in a try block that logs
 * the exception and returns a fallback value (null, "", false, 0, -1 or a marker string), so
 * callers must test for that value rather than catch. Every web-service call follows the same
 * sequence: create a WebServiceAccess, make sure WS_Donnees exists, call TestDorsatix, apply
 * ms_config.UrlDonnees when it is set, then encrypt the password and the arguments with cleCrypte
 * and vecteurCrypte. Share methods update both RensaVan.Partage and the remote service. The
 * eligibility methods share the currentReport field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.ServiceModel;
using System.Management;
using System.Runtime.InteropServices;
using SynLog = BravaTor.Log;
using BravaTor;
using SynXML;
using ElsaNor;
using SynFTP;
using BrideVex;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        /// <summary>
        /// Retourne le nom d'une tech à partir du nom logiciel et du numéro de version
        /// </summary>
        /// <param name="NomLogiciel"></param>
        /// <param name="NumVersion"></param>
        /// <returns></returns>
        public string GetNomLogiciel(string NomLogiciel, string NumVersion, string lstPS)
        {
            // Looks up the stored application name for a software name and version. In web-service
            // mode, or when no row matches, it builds an identifier instead.
            try
            {
                // Default result, built before the lookup. If GetGuid() yields G, with NomLogiciel
                // "ABC" and NumVersion "2", this gives "G^ABC^2".
                string str = GetGuid() + "^" + NomLogiciel + "^" + NumVersion;
                if (!ClassConst.ModeWebService)
                {
                    // The leading % makes this a suffix match on "name^version". With "ABC" and
                    // "2", any APPLICATION value ending in "ABC^2" matches. Quotes are doubled so
                    // a name such as O'Neil stays inside the SQL literal, and null arguments
                    // become empty strings.
                    List<object[]> table = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION LIKE '%" + (NomLogiciel ?? "").Replace("'", "''") + "^" + (NumVersion ?? "").Replace("'", "''") + "'");
                    if (table == null)
                    {
                        // A null result from the query is treated as a failure, like an exception
                        // below, and the method returns null.
                        SynLog.Ecrire("GetNomLogiciel: la requête APPLICATIONS n'a rien retourné", Log.NIVEAULOG.LOGFATAL);
                        return null;
                    }
                    if (table.Count > 0)
                    {
                        // Only the first column of the first matching row is used, and lstPS is
                        // not appended on this path.
                        str = table[0][0].ToString();
                        return str;
                    }
                }
                // Reached in web-service mode or when the query returned no rows. lstPS is
                // concatenated with no separator. A null lstPS passes this test, and concatenating
                // it adds nothing.
                if (lstPS != "")
                {
                    str += lstPS;
                }
                return str;
            }
            catch (Exception ex)
            {
                // Any exception, like a null query result, turns into a null return, so callers
                // must handle null.
                SynLog.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return null;
            }
        }

        public bool PartageAjoute(string Application, string NomApplicationCollaboratif)
        {
            try
            {
                // Empty names are refused before any work is done. A null name is not caught here
                // and goes on to get_Logiciel.
                if (Application == "")
                {
                    return false;
                }
                if (NomApplicationCollaboratif == "")
                {
                    return false;
                }
                // Both names are normalised once, so the remote call and the local share use the
                // same values.
                Application = get_Logiciel(Application);
                NomApplicationCollaboratif = get_Logiciel(NomApplicationCollaboratif);
                bool result = true;

                // Si on est sur un WS Master : on demande quand même au GMC de gérer les !collabo car il gère le cross GMC.
                if (ms_config.WsMaster)
                {
                    // On a master web-service node, the remote data service is also asked to
                    // record the share. This block builds the client the same way as the other
                    // remote calls in this file.
                    WebServiceAccess wsa = new WebServiceAccess();
                    if (wsa.WS_Donnees == null)
                        wsa.WS_Donnees = new syncom.ServiceDonnees();
                    TestDorsatix(wsa);
                    if (ms_config.UrlDonnees != "")
                    {
                        wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                    }
                    // The password and both application names are encrypted with cleCrypte and
                    // vecteurCrypte before sending. The boolean reply is folded into result.
                    result &= wsa.WS_Donnees.PartageAjoute(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(Application, cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(NomApplicationCollaboratif, cleCrypte, vecteurCrypte));
                }
                // &= does not short-circuit, so the local share is added even when the remote call
                // returned false. The method returns true only if both steps succeeded.
                result &= RensaVan.Partage.AjoutePartage(Application, NomApplicationCollaboratif);
                return result;

            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return false;
            }
        }

        public bool PartageSupprime(string Application, string NomApplicationCollaboratif)
        {
            try
            {
                if (Application == "")
                {
                    return false;
                }
                if (NomApplicationCollaboratif == "")
                {
                    return false;
                }
                Application = get_Logiciel(Application);
                NomApplicationCollaboratif = get_Logiciel(NomApplicationCollaboratif);
                // The message GUID is stored in msgSupp, which is later overwritten with the
                // finished XML.
                string msgSupp = "";
                msgSupp = GetGuid();
                // m_xmlParser is shared by the whole class. It is cleared first, then filled with
                // one message and its two items, then serialised; changing this order would mix in
                // leftovers from an earlier message.
                xml_RAZMessage();
                xml_addMessage(msgSupp, Application, "", "WS", "", "PARTAGEDEL", 1);
                xml_addItem(msgSupp, "APPLICATION1", Application, "1");
                xml_addItem(msgSupp, "APPLICATION2", NomApplicationCollaboratif, "1");
                msgSupp = xml_getXML();
                // The return value of SendMessageWS is not checked. The method's result depends
                // only on the local removal on the next line.
                SendMessageWS("", "WS", Application, msgSupp);
                return RensaVan.Partage.SupprimePartage(Application, NomApplicationCollaboratif);

            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return false;
            }
        }


        /// <summary>
        /// Formate le nom des applications puis indique si elles sont collaboratives
        /// </summary>
        /// <param name="Application1"></param>
        /// <param name="Application2"></param>
        /// <returns></returns>
        public bool ApplicationsSontCollaboratifs(string Application1, string Application2)
        {
            try
            {
                // Both names are normalised with get_Logiciel before the check. A false caused by
                // an exception looks the same as "not collaborative".
                Application1 = get_Logiciel(Application1);
                Application2 = get_Logiciel(Application2);
                return RensaVan.Partage.SontCollaboratifs(Application1, Application2);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return false;
            }
        }

        /// <summary>
        /// Retourne le nom du fichier de sauvegarde du message d'erreur
        /// </summary>
        /// <param name="guidMessage"></param>
        /// <returns></returns>
        public string GetNomFichierXML(string guidMessage)
        {
            // Appends the extension with no validation; for example, "abc" becomes "abc.xml".
            return guidMessage + ".xml";
        }

        /// <summary>
        /// Purge la base des messages.
        /// </summary>
        /// <returns></returns>
        public Int32 purgeBDD(bool supprimer = false, bool _prio = false)
		{
			try
			{
                // When _prio is false, the one-argument overload of _purgeBDD runs with its own
                // defaults. Any exception returns 0.
                if (_prio)
                    return _purgeBDD(supprimer, _prio);
                else
                    return _purgeBDD(supprimer);
			}
			catch (Exception ex)
			{
				BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
				return 0;
			}
		}

        /// <summary>
        ///  Retourne la liste des application enregistrees dans notre vision
        /// </summary>
        /// <returns></returns>
        public string GetApplications(bool inclureAppWS = false)
        {
            try
            {
		        // results stays "" if the first query returns null. The inner catch keeps whatever
		        // was collected before a failure.
		        string results = "";
                string tmp = "";
                try
                {
                    // On prend la liste des applications basées sur la syncho
                    List<object[]> table = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS ");
                    // A null table from APPLICATIONS returns an empty string.
                    if (table == null)
                        return results;
                    for (int i = 0; i < table.Count; i++)
                    {
                        tmp = table[i][0].ToString();
                        results += tmp;
                        // i never equals table.Count inside the loop, so every name, including the
                        // last, is followed by "$". For example, rows A and B give "A$B$".
                        if (i != table.Count)
                            results += "$";
                    }

                    // Ajoute aussi les applications Synchrone
                    if (inclureAppWS == true)
                    {
                        // A null table here returns only the APPLICATIONS part that was already
                        // built.
                        table = ClassSQL.ExecuteAvecRetour("SELECT * FROM WS_APPLICATIONS");
                        if (table == null)
                            return results;
                        for (int i = 0; i < table.Count; i++)
                        {
                            tmp = table[i][0].ToString();
                            // A name is skipped when it already occurs anywhere in the accumulated
                            // string, even as part of a longer name. For example, after "A$B$", WS
                            // rows C and A add only "C$".
                            if (results.Contains(tmp) == false)
                            {
                                results += tmp;
                                if (i != table.Count)
                                    results += "$";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Inner failures log a short message and fall through to return the partial
                    // list. The outer catch returns "".
                    SynLog.Ecrire("GetApplications: " + ex.Message, Log.NIVEAULOG.LOGFATAL);
                }

                return results;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }


        /********************** Méthodes XML *********************/
        /// <summary>
        /// Initialise le parser XML pour recevoir un nouveau message
        /// </summary>
        /// <returns></returns>
        public Boolean xml_RAZMessage()
        {
            try
            {
                // Resets the shared parser. Call this before xml_addMessage when building a new
                // message.
                return m_xmlParser.xml_RAZMessage();
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return false;
            }
        }

        /// <summary>
        /// Charge un flux XML de message dans le parser
        /// </summary>
        /// <param name="xml_flux"></param>
        /// <returns></returns>
        public Boolean xml_LoadMessage(String xml_flux)
        {
            try
            {
                // Surrounding whitespace is trimmed before parsing. A null flux throws, which is
                // logged and returns false.
                return m_xmlParser.xml_LoadMessages(xml_flux.Trim());
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                // The rejected XML text goes to the debug log to help diagnose parse failures.
                BravaTor.Log.DebugEcrire("XML mauvais : " + xml_flux,true);
                return false;
            }
        }

        /// <summary>
        /// Renvoie le flux XML en cours de construction dans le parser.
        /// </summary>
        /// <returns></returns>
        public String xml_getXML()
        {
            try
            {
                // Serialises everything added to the shared parser since the last xml_RAZMessage.
                return m_xmlParser.xml_getXML();
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Construit un nouveau message.
        /// </summary>
        /// <param name="guid_message"></param>
        /// <param name="guid_sender"></param>
        /// <param name="version_sender"></param>
        /// <param name="guid_receiver"></param>
        /// <param name="guid_session"></param>
        /// <param name="information_name"></param>
        /// <param name="message_type"></param>
        /// <returns></returns>
        public String xml_addMessage(String guid_message, String guid_sender, String version_sender, String guid_receiver, String guid_session, String information_name, int message_type, bool _bo_prio = false)
        {
            try
            {
                // Returns whatever the parser returns for the new message, or "" on exception.
                // _bo_prio is passed through unchanged.
                return m_xmlParser.xml_addMessage(guid_message, guid_sender, version_sender, guid_receiver, guid_session, information_name, message_type, _bo_prio);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Ajoute un item à un message.
        /// </summary>
        /// <param name="guid_message"></param>
        /// <param name="nom_rubrique"></param>
        /// <param name="valeur_rubrique"></param>
        /// <param name="type_rubrique"></param>
        /// <returns></returns>
        public String xml_addItem(String guid_message, String nom_rubrique, String valeur_rubrique, String type_rubrique)
        {
            try
            {
                // Adds an item to the message identified by guid_message in the shared parser. The
                // result is "" on exception.
                return m_xmlParser.xml_addItem(guid_message, nom_rubrique, valeur_rubrique, type_rubrique);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend le contenu de la variable comprenant tous les messages analysés par le parser
        /// </summary>
        /// <returns></returns>
        public String xml_getMessages()
        {
            try
            {
                return m_xmlParser.xml_getMessages();
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend le contenu du noeud rootParent $Syncom
        /// </summary>
        /// <returns></returns>
        public String xml_getSyncomNode()
        {
            try
            {
                return m_xmlParser.xml_getSyncomNode();
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
        return "";
            }
        }

        /// <summary>
        /// Rend la valeur contenue dans le tag Sender d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getSender(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getSender(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend la valeur contenue dans le tag receiver d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getReceiver(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getReceiver(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend la valeur comprise dans le tag Session d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getSession(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getSession(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
		        return "";
	        }
        }

        /// <summary>
        /// Rend la valeur compriseà l'adresse VersionEmeteur d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getVersionEmetteur(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getVersionEmetteur(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend la valeur comprise dans le tag Date d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getDate(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getDate(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend la valeur comprise dans le tag Adresse d'un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getCommand(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getCommand(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend tous les items compris dans un Message
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public String xml_getItems(String guid_message)
        {
            try
            {
                return m_xmlParser.xml_getItems(guid_message);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /// <summary>
        /// Rend la valeur comprise dans un item spécifié, dans un message spécifié
        /// </summary>
        /// <param name="guid_message"></param>
        /// <param name="item_name"></param>
        /// <returns></returns>
        public String xml_getValue(String guid_message, String item_name)
        {
            try
            {
                // Unlike the other wrappers, a failure here is swallowed without logging. A
                // missing item and an error both give "".
                return m_xmlParser.xml_getValue(guid_message, item_name);
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Met en forme un flux XML apres son passage par le parser
        /// </summary>
        /// <param name="xml_flux"></param>
        /// <returns></returns>
        public String xml_View(String xml_flux)
        {
            try
            {
                return m_xmlParser.xml_View(xml_flux);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        public String HTMLdecode(String texte)
        {
            try
            {
                return BravaTor.Tools.HTMLdecode(texte);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                // On failure the input is returned unchanged, so the caller always gets a string
                // back.
                return texte;
            }
        }

        public String HTMLencode(String texte)
        {
            try
            {
                // HttpUtility.HtmlEncode escapes <, >, &, quotes and the apostrophe (as &#39;).
                // The replacements below then adjust that output.
                texte = System.Web.HttpUtility.HtmlEncode(texte);
                texte = texte.Replace("&#39;", "&rsquo;");
                // "^" is the field separator used in strings such as those built by GetNomLogiciel
                // and GetGroupes, so it is swapped for "¤" to keep encoded text from splitting
                // them.
                texte = texte.Replace("^", "¤");
                // Line breaks become <br> after encoding, so the tag is not escaped. For example,
                // "a'b^c\r\nd" becomes "a&rsquo;b¤c<br>d".
                texte = texte.Replace("\r\n", "<br>");
                return texte;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return texte;
            }
        }

        /// <summary>
        /// Retourne la liste des groupes auquel le logiciel appartient
        /// </summary>
        /// <param name="Logiciel"></param>
        /// <returns></returns>
        public string GetGroupes(string Logiciel)
        {
            try
            {
                string retour = "";
                // The name is quote-escaped like in GetNomLogiciel. A null table makes table.Count
                // throw, which the catch turns into a null return.
                List<object[]> table = ClassSQL.ExecuteAvecRetour("SELECT * FROM GROUPES WHERE LOGICIEL='" + (Logiciel ?? "").Replace("'", "''") + "'");
                for (int i = 0; i < table.Count; i++)
                {
                    // Each group is followed by "^". For example, rows G1 and G2 give "G1^G2^",
                    // and no rows give "".
                    retour += table[i][0].ToString() + "^";
                }
                return retour;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return null;
            }
        }

        /// <summary>
        /// Retourne le chemin du repertoire de travail.
        /// </summary>
        /// <returns></returns>
        public string GetRepertoireTravail()
        {
            try
            {
                // Writes a timing mark before returning the configured working directory.
                Log.bench("INIT GetRepertoireTravail");
                return ClassConst.rep_travail;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return "";
            }
        }

        /**************** Méthode Config ******************/
        /// <summary>
        /// Ecrit la Config dans le fichier de config déclaré dans priod
        /// </summary>
        public
        void SauvegardeConfiguration()
        {
            try
            {
                // Persists ms_config. A failure is only logged, so callers are not told the save
                // failed.
                ms_config.Save();
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
            }
        }

        /*************************Méthodes du Web Service ***********************/
        public void GetPartagesOnWS(string _application)
        {
            try
            {
                Log.Ecrire("On récupére les partages WS pour :" + _application);
                string retour = "";

                WebServiceAccess wsa = new WebServiceAccess();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }

                // Asks the remote service for the shares of the normalised application. The
                // password and the name are encrypted before sending.
                string _retCrypt = wsa.WS_Donnees.GetPartages(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(get_Logiciel(_application), cleCrypte, vecteurCrypte));
                if (_retCrypt != "")
                {
                    retour = SynSecure.Crypte.DeCrypteChaine(_retCrypt, SynConst.Const.GetKey("REPLACE_WITH_KEY"), SynConst.Const.GetVector("REPLACE_WITH_KEY"));
                }

                // An empty or absent reply leaves retour empty, and nothing is changed locally.
                if (retour != "")
                {
                    // Applications séparées par $
                    string[] applications = retour.Split('$');
                    foreach (string app in applications)
                    {
                        // Empty entries, such as one after a trailing "$", and the application
                        // itself are ignored.
                        if (app != "" && app != get_Logiciel(_application))
                        {
                            // Only applications not yet recorded as a web-service share (third
                            // argument true) are added. This prevents duplicate entries on
                            // repeated calls.
                            if (!RensaVan.Partage.SontCollaboratifs(get_Logiciel(_application), app, true))
                            {
                                // Two local entries are written: one flagged as a web-service
                                // share and one plain share.
                                RensaVan.Partage.AjoutePartage(get_Logiciel(_application), app, true);
                                RensaVan.Partage.AjoutePartage(get_Logiciel(_application), app);
                                Log.Ecrire("On ajoute un partage WS entre " + get_Logiciel(_application) + " et " + app);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur dans GetPartages :" + ex.Message, Log.NIVEAULOG.LOGFATAL);
            }
        }

        public bool SynSyncActive()
        {
            // Reads the SYNCHROSYNCHRONE flag from the SERVICE section of the INI file.
            return ms_myIni.IniReadBool("SERVICE", "SYNCHROSYNCHRONE");
        }


		  public bool SendCurrentEligibilityReport()
        {
            // Sends the report held in currentReport, which InitEligibilityTest or
            // DoEligibilityTest must have set first.
            return this.SendEligibilityReport(this.currentReport);
        }

        public int getNbMessagesWS()
        {
            try
            {
                // Counts the rows in the local WS_MESSAGES table. An error returns 0, the same as
                // an empty table.
                Int32 nbEnregistrement = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM WS_MESSAGES ;");
                return nbEnregistrement;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return 0;
            }
        }

        public DateTime getDateMontparnasseDernierContact(string Montparnasse)
        {
            // DateTime.MinValue is returned for a null result, for no rows (indexing row 0
            // throws), and for a value DateTime.Parse cannot read.
            DateTime result = DateTime.MinValue;
            try
            {
                List<object[]> sqlRes = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT DATEDERNIERCONTACT FROM MONTPARNASSES WHERE MONTPARNASSE = '" + (Montparnasse ?? "").Replace("'", "''") + "' ;");
                if (sqlRes == null)
                {
                    return result;
                }
                // DateTime.Parse uses the current culture, so the stored text must match that
                // culture's date format.
                result = DateTime.Parse(sqlRes[0][0].ToString());
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                return result;
            }
        }
        public long getNbMessagesOnWS(string _Application)
        {
            // -1 stays the result when the remote call throws, which separates an error from a
            // count of 0.
            long nbEnregistrement = -1;
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                nbEnregistrement = wsa.WS_Donnees.GetNbMessages(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte), _Application);
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
            }
            return nbEnregistrement;
        }

        public string CalculPasswordExportVM3(string _licence)
        {
            try
            {
                string password = SynSecure.Secure.CalculPasswordExportVM3(_licence);
                return password;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                // On exception the literal "Erreur" is returned in place of a password, so callers
                // must compare against it.
                return "Erreur";
            }
        }

		public bool RemoveApplicationOnServer(string _Application)
		{
			BravaTor.LogSAT.Debug("On essaye de désenregistrer l'application " + _Application + " sur le serveur de synchronisation distante.", typeof(SynCom));
			try
			{
				WebServiceAccess wsa = new WebServiceAccess();
				if (wsa.WS_Donnees == null)
					wsa.WS_Donnees = new syncom.ServiceDonnees();
				TestDorsatix(wsa);
				if (ms_config.UrlDonnees != "")
				{
					wsa.SeturlWsDonnees(ms_config.UrlDonnees);
				}
				// Returns the service's boolean reply and logs success or failure at matching
				// levels.
				bool bResult = wsa.WS_Donnees.ApplicationDesenregistre(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte), _Application);
				if (bResult == true)
					BravaTor.LogSAT.Info("Désenregistrement sur le serveur de l'application  " + _Application + " effectué.", typeof(SynCom));
				else
					BravaTor.LogSAT.Error("Probléme lors du désenregistrement sur le serveur de l'application  " + _Application + " effectué.", typeof(SynCom));
				

				return bResult;
			}
			catch (Exception ex)
			{
                BravaTor.Log.Ecrire("Erreur lorsque l'on veut supprimer une application sur le serveur :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
				BravaTor.LogSAT.Fatal("Erreur dans le désenregistrement de l'application "+ _Application+" sur le serveur de synchronisation distante.",ex, typeof(SynCom));
				return false;
			}
		}

        public bool RemoveApplicationOnServerWithSecurity(string _Application, string _ApplicationVega)
        {
            BravaTor.LogSAT.Debug("On essaye de désenregistrer avec sécurité l'application " + _Application + " sur le serveur de synchronisation distante.", typeof(SynCom));
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Sends, each encrypted, the password, the target application, the requesting
                // application, this machine's IP from GetMonIp and its machine name.
                int result = wsa.WS_Donnees.ApplicationDesenregistreWithSecurity(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine(_Application, cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine(_ApplicationVega, cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine(GetMonIp(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine(System.Environment.MachineName, cleCrypte, vecteurCrypte));
                // Reply codes: 1 means done, 0 means failure, and 2 means the requesting
                // application is not authorised. A code other than 0, 1 or 2 matches no branch and
                // returns true.
                bool bResult = true;
                if (result == 1)
                {
                    BravaTor.LogSAT.Info("Désenregistrement avec sécurité sur le serveur de l'application  " + _Application + " effectué.", typeof(SynCom));
                    bResult = true;
                }
                else if (result == 0)
                {
                    BravaTor.LogSAT.Error("Probléme lors du désenregistrement sur le serveur de l'application  " + _Application + " effectué.", typeof(SynCom));
                    bResult = false;
                }
                else if (result == 2)
                {
                    BravaTor.LogSAT.Error("Probléme lors du désenregistrement sur le serveur de l'application  " + _Application + " effectué, l'application " + _ApplicationVega + " n'est pas autorisé à le faire.", typeof(SynCom));
                    bResult = false;
                }

                return bResult;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur lorsque l'on veut supprimer une application sur le serveur :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                BravaTor.LogSAT.Fatal("Erreur dans le désenregistrement de l'application " + _Application + " sur le serveur de synchronisation distante.", ex, typeof(SynCom));
                return false;
            }
        }
		
        public string ControlMessages(string montparnasse = "")
        {
            string results = "";
            string montparnasseMessages = "MESSAGES";
            if (!string.IsNullOrEmpty(montparnasse))
            {
                // The name becomes part of a table name, where quote escaping cannot apply. Only
                // letters, digits and underscores are accepted, and anything else returns "".
                // char.IsLetterOrDigit also accepts non-ASCII letters.
                if (!montparnasse.All(c => char.IsLetterOrDigit(c) || c == '_'))
                {
                    return results;
                }
                montparnasseMessages += "_" + montparnasse;
            }
            // For example, "A1" queries MESSAGES_A1. The query selects stored messages whose text
            // does not contain the closing tag "</SyncCom>". This method has no try block, so
            // database errors reach the caller.
            DataSet dsData = ElsaNor.ClassSQL.ExecuteAvecDataSet("SELECT IDMESSAGE FROM " + montparnasseMessages + " WHERE MESSAGE NOT LIKE '%</SyncCom>%'");
            for (int i = 0; i < dsData.Tables[0].Rows.Count; i++)
            {
                // IDs are joined with "^" and no trailing separator. For example, IDs 12 and 15
                // give "12^15", and no rows give "".
                if (!string.IsNullOrEmpty(results))
                {
                    results += "^" + dsData.Tables[0].Rows[i][0].ToString();
                }
                else
                {
                    results = dsData.Tables[0].Rows[i][0].ToString();
                }
            }
            return results;
        }

        public Int32 GetRightNbVegaMax(string _licence)
        {
            BravaTor.LogSAT.Debug("On demande le nombre de Vega max pour la licence " + _licence + " sur le serveur de synchronisation distante.", typeof(SynCom));
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Asks for the licence's maximum count for the "VEGA" type. The type and the
                // licence are encrypted.
                Int32 result = wsa.WS_Donnees.GetNbApplicationMax(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(),cleCrypte,vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine("VEGA", cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(_licence, cleCrypte, vecteurCrypte));
                BravaTor.LogSAT.Debug("On a droit à " + result + " VEGA max.", typeof(SynCom));
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur lors de la demande du droit de nombre de Vega max  :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                BravaTor.LogSAT.Fatal("Erreur lors de la demande du droit de nombre de Vega max " + _licence + " sur le serveur de synchronisation distante.", ex, typeof(SynCom));
                // -1 signals an error, distinct from any count the service returns.
                return -1;
            }
        }

        
        public Int32 GetRightNbMobileMax(string _licence)
        {
            BravaTor.LogSAT.Debug("On demande le nombre de Mobile max pour la licence " + _licence + " sur le serveur de synchronisation distante.", typeof(SynCom));
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Same request as GetRightNbVegaMax, with the type "MOBILE".
                Int32 result = wsa.WS_Donnees.GetNbApplicationMax(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine("MOBILE", cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(_licence, cleCrypte, vecteurCrypte));
                BravaTor.LogSAT.Debug("On a droit à " + result + " Mobile max.", typeof(SynCom));
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur lors de la demande du droit de nombre de Mobile max  :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                BravaTor.LogSAT.Fatal("Erreur lors de la demande du droit de nombre de Mobile max " + _licence + " sur le serveur de synchronisation distante.", ex, typeof(SynCom));
                return -1;
            }
        }

        /// <summary>
        /// Retourne le nombre de Vega utilisé
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        public Int32 GetRightNbVegaUsed(string _licence)
        {
            BravaTor.LogSAT.Debug("On demande le nombre de Vega utilisé pour la licence " + _licence + " sur le serveur de synchronisation distante.", typeof(SynCom));
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Asks for the number of "VEGA" applications in use under the licence. -1 is
                // returned on exception.
                Int32 result = wsa.WS_Donnees.GetNbApplicationUsed(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine("VEGA", cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(_licence, cleCrypte, vecteurCrypte));
                BravaTor.LogSAT.Debug("On a " + result + " VEGA utilisé.", typeof(SynCom));
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur lors de la demande du nombre de Vega utilisé  :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                BravaTor.LogSAT.Fatal("Erreur lors de la demande du nombre de Vega utilisé " + _licence + " sur le serveur de synchronisation distante.", ex, typeof(SynCom));
                return -1;
            }
        }

        /// <summary>
        /// Retourne le nombre de Mobile utilisé
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        public Int32 GetRightNbMobileUsed(string _licence)
        {
            BravaTor.LogSAT.Debug("On demande le nombre de Mobile utilisé pour la licence " + _licence + " sur le serveur de synchronisation distante.", typeof(SynCom));
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // Same request with the type "MOBILE". -1 is returned on exception.
                Int32 result = wsa.WS_Donnees.GetNbApplicationUsed(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine("MOBILE", cleCrypte, vecteurCrypte), SynSecure.Crypte.CrypteChaine(_licence, cleCrypte, vecteurCrypte));
                BravaTor.LogSAT.Debug("On a droit à " + result + " Mobile max.", typeof(SynCom));
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("Erreur lors de la demande du nombre de Mobile utilisé  :" + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.LOGFATAL);
                BravaTor.LogSAT.Fatal("Erreur lors de la demande du nombre de Mobile utilisé " + _licence + " sur le serveur de synchronisation distante.", ex, typeof(SynCom));
                return -1;
            }
        }
                
        public bool UpdateVersionOnServer(string _application, double _version)
        {
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                // The application name is encrypted, while _version is sent as a plain double.
                // false is returned on exception.
                bool result = wsa.WS_Donnees.ChangeApplicationSynchroVersion(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(),cleCrypte,vecteurCrypte), 
                    SynSecure.Crypte.CrypteChaine(_application,cleCrypte,vecteurCrypte),_version);
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.LogSAT.Fatal("Exception lors de la mise à jour de la version synchro sur le serveur.", ex, typeof(SynCom));
                return false;
            }
        }

        public string VersionIsCompatible(string _application)
        {
            try
            {
                WebServiceAccess wsa = new WebServiceAccess();
                if (wsa.WS_Donnees == null)
                    wsa.WS_Donnees = new syncom.ServiceDonnees();
                TestDorsatix(wsa);
                if (ms_config.UrlDonnees != "")
                {
                    wsa.SeturlWsDonnees(ms_config.UrlDonnees);
                }
                string result = wsa.WS_Donnees.ApplicationIsCompatible(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), cleCrypte, vecteurCrypte),
                    SynSecure.Crypte.CrypteChaine(_application, cleCrypte, vecteurCrypte));
                return result;
            }
            catch (Exception ex)
            {
                BravaTor.LogSAT.Fatal("Exception lors de la demande de la compatibilité de la version.", ex, typeof(SynCom));
                // On exception the marker "COMPATIBILITY_ERROR" is returned in place of the
                // service's reply string.
                return "COMPATIBILITY_ERROR";
            }
        }
		public void InitEligibilityTest(int type)
        {
            // Replaces any existing report. The int is cast to the enum without a range check.
            this.currentReport = new EligibilityReport((TypeEligibilityReport)type);
        }

        public void DoEligibilityTest(TypeEligibilityReport type = TypeEligibilityReport.Remote)
        {
            // A new report is created only when none exists. An existing report keeps its own
            // type, and type then only affects the mail call.
            if (this.currentReport == null)
            {
                this.InitEligibilityTest((int)type);
            }
            this.currentReport.Load();
            // The report is mailed to "TODEFINE" at most once. It is sent only when
            // SENDTOCLIENTELE is set and REPPORTSENT is not yet set.
            if (ms_myIni.IniReadBool("ELIGIBILITY", "SENDTOCLIENTELE") && !ms_myIni.IniReadBool("ELIGIBILITY", "REPPORTSENT"))
            {
                this.ParseResultAndSendByMail("TODEFINE", type);
                // The flag is written after the send. If the send throws, the flag stays unset and
                // the next call tries again.
                ms_myIni.IniWriteValue("ELIGIBILITY", "REPPORTSENT", "1");
            }
        }

        public void DoEligibilityTestAndSendByMail(string dest, TypeEligibilityReport type = TypeEligibilityReport.Remote)
        {
            // The test step may already mail the report once to "TODEFINE". The next line then
            // always mails it to dest as well.
            this.DoEligibilityTest(type);
            this.ParseResultAndSendByMail(dest, type);
        }

    }
}
