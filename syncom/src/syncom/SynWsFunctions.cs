/*
 * Provides web-service helpers that check an application's registration and password, post a batch
 * of XML messages for an application, and mark message ids as processed. CommonWsMessagePoste
 * opens a normal or priority session on the SynCom it is given, posts each message, closes the
 * session, and then calls CommonWsMessageTraite to acknowledge any mobile duplicates that the
 * session collected. CommonWsMessageTraite records processed ids through XML-based inserts and,
 * for normal traffic, moves the application's cursor. The static m_syn and the registration lock
 * are shared by every caller in the process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace syncom
{
    public static class SynWsFunctions
    {
        /// <summary>
        /// Created once when the type loads; TestAppli uses this single instance for all callers.
        /// </summary>
        private static SynCom m_syn = new SynCom(true);
        private static object m_objlockRegisterApplication = new object();
        
        /// <summary>
        /// Returns true at once when the server already knows the application; only otherwise does
        /// it take the lock and return what ApplicationEnregistre reports, so concurrent calls for
        /// unknown applications reach that call one at a time.
        /// </summary>
        public static bool TestAppli(string _application)
        {
            if (m_syn.ApplicationEstEnregistreServeur(_application))
                return true;

            lock (m_objlockRegisterApplication)
            {
                return m_syn.ApplicationEnregistre(_application);
            }
        }

        /// <summary>
        /// A missing or empty Test key leaves ClassSQL.BaseTest as it was; any other value must be
        /// true or false, since bool.Parse throws FormatException otherwise.
        /// </summary>
        public static void EnModeTest()
        {
            if (ConfigurationManager.AppSettings["Test"] != null && ConfigurationManager.AppSettings["Test"] != "") {
                ElsaNor.ClassSQL.BaseTest = bool.Parse(ConfigurationManager.AppSettings["Test"]);
            }
        }

        /// <summary>
        /// The password arrives encrypted; if decryption fails, the empty string returned by
        /// decrypte is what gets verified.
        /// </summary>
        public static bool TestMdp(string mdp)
        {
            return SynSecure.Secure.VerifyMtpWS(decrypte(mdp));
        }

        /// <summary>
        /// Any exception from decryption is logged as a warning with its stack trace and turned
        /// into an empty string, so it never reaches the caller.
        /// </summary>
        public static string decrypte(string chaine)
        {
            try
            {
                return SynSecure.Crypte.DeCrypteChaine(chaine, "PLACEHOLDER_KEY_", "PLACEHOLDER_KEY_", false);
            }catch (Exception ex)
            {
                BravaTor.Log.wsEcrire(ex.Message + ex.StackTrace, BravaTor.Log.NIVEAULOG.WARNING);
                return "";
            }
        }

        /// <summary>
        /// Returns the '^'-joined ids of messages accepted or already stored, an empty string when
        /// the session fails to close, or an error text when the application is not registered, so
        /// callers must tell these three apart. _prio selects the priority session pair and skips
        /// both the last-access update and the billing row.
        /// </summary>
        public static string CommonWsMessagePoste(string _Contenufichiers, string _Application, bool _prio, SynCom _mySynCom, bool _useStat = false)
        {
            string s1 = "";
            string sepMsg = "</SyncCom>";
            StringBuilder AllMessages = new StringBuilder();
            string str2 = "";
            string sender = "";
            string receiver = "";
            string ret = "";
            STATMESSAGELIST m = new STATMESSAGELIST();
            int nb = 0;

            // Checked before any session is opened, so an unregistered caller leaves no open
            // session.
            if (!_mySynCom.ApplicationEstEnregistreServeur(_Application))
            {
                BravaTor.LogSAT.Warn("L'application " + _Application + " ne peut pas poster de message car elle n'est pas enregistré", typeof(SynCom));
                return "Application non enregistrée" + _Application;
            }

            if (!_prio)
            {
                _mySynCom.UpdateApplicationDateLastAccessServeur(_Application);
            }

            // The session opened here is closed after the loop by the matching Fin call, and the
            // two calls must stay paired on the same path.
            if (_prio)
                _mySynCom.MessagePrioSessionDebute();
            else
                _mySynCom.MessageSessionDebute();

            // Découpage des tous les messages du _Contenufichiers
            foreach (string msg in System.Text.RegularExpressions.Regex.Split(_Contenufichiers, sepMsg))
            {
                // Regex.Split removes the separator, so it is appended back to rebuild each
                // complete message. For example, "<SyncCom>a</SyncCom><SyncCom>b</SyncCom>" splits
                // into "<SyncCom>a", "<SyncCom>b" and "", and the trailing empty piece is skipped,
                // so two messages are posted.
                if (msg != "")
                {
                    AllMessages.Append(msg);
                    AllMessages.Append(sepMsg);
                    BravaTor.Log.wsEcrire("poste message " + AllMessages.ToString(), BravaTor.Log.NIVEAULOG.ALL);
                    // Lancement de la procédure supprimant tous les messages de la boite aux lettres pour éviter d'utiliser des messages déjà en base

                    _mySynCom.xml_RAZMessage();
                    _mySynCom.xml_LoadMessage(AllMessages.ToString());

                    // Only the first '^'-separated entry is kept; it is the key for the sender and
                    // receiver lookups and the id added to the result.
                    str2 = _mySynCom.xml_getMessages().Split('^')[0];
                    sender = _mySynCom.xml_getSender(str2);
                    receiver = _mySynCom.xml_getReceiver(str2);

                    BravaTor.Log.wsEcrire("Avant Message Poste", BravaTor.Log.NIVEAULOG.ALL);

                    // C'est la méthode de poste du serveur

                    ret = _mySynCom.MessagePoste(sender, AllMessages.ToString(), _prio);
                    // Counts every post attempt, whatever its result, for the STAT_APPLICATION
                    // row.
                    nb = nb + 1;
                    BravaTor.Log.wsEcrire("Resultat poste message " + ret, BravaTor.Log.NIVEAULOG.ALL);
                    // OK and DEJA PRESENT both add the id to the result, except OK messages whose
                    // receiver is WS; any other answer is logged as an error and leaves the id out
                    // of the result.
                    switch (ret)
                    {
                        case "OK":
	                        if (receiver != "WS")
	                        {
                                if (s1 == "")
                                {
                                    s1 = str2;
                                }
                                else
                                {
                                    s1 = s1 + "^" + str2;
                                }
                                BravaTor.Log.wsEcrire("AJOUT MESSAGE " + AllMessages.ToString(), BravaTor.Log.NIVEAULOG.ALL);
	                        }
                            break;
                        case "DEJA PRESENT":
                            BravaTor.Log.wsEcrire("Deja en base", BravaTor.Log.NIVEAULOG.ALL);
                            if (s1 == "")
                            {
                                s1 = str2;
                            }
                            else
                            {
                                s1 = s1 + "^" + str2;
                            }
                            break;
                        default:
                            BravaTor.Log.wsEcrire(ret, BravaTor.Log.NIVEAULOG.ERROR);
                            BravaTor.Log.wsEcrire(AllMessages.ToString(), BravaTor.Log.NIVEAULOG.ERROR);
                            break;
                    }
                    // A fresh builder for each message keeps the next message from carrying this
                    // one's text.
                    AllMessages = new StringBuilder();
                }
            }
            
            if (_prio)
            {
                if (!_mySynCom.MessagePrioSessionFin(_Application))
                    return "";
            }
            else
            {
                if (!_mySynCom.MessageSessionFin(_Application))
                    return "";
            }

            // Duplicates flagged during the session are acknowledged with cursor calculation on,
            // and the list is cleared only when that call returns true.
            if (_mySynCom.IdMessagesMobileDuplicated != null && !String.IsNullOrEmpty(_mySynCom.IdMessagesMobileDuplicated.ToString()))
            {
                if (CommonWsMessageTraite(_Application, _mySynCom.IdMessagesMobileDuplicated.ToString(), _prio, true, _mySynCom))
                {
                    _mySynCom.IdMessagesMobileDuplicated = new StringBuilder();
                }
            }

            if (_useStat)
            {
                // Runs only when _useStat is set, and passes the STATMESSAGELIST created at the
                // start of this method.
                ElsaNor.ClassSQL.ExecuteXml("StatMessageXMLInsert", _mySynCom.xml_ConvertObject(m), null);

                //Statistique des applications envois pour la facturation
                if (!_prio) { // On ne tient pas compte du trafic des messages priods car ils sont reservé au système d administration
                    // Apostrophes in the name are doubled before it goes into the SQL literal; nb
                    // is the attempt count from the loop.
                    ElsaNor.ClassSQL.Execute("INSERT INTO STAT_APPLICATION(Application,NbMessage,Type,Date) VALUES('" + (_Application ?? "").Replace("'", "''") + "'," + nb + ",0,GetDate());");
                }

            }
            
            BravaTor.Log.wsEcrire("Fin boucle MessagesPoste", BravaTor.Log.NIVEAULOG.ALL);
            return s1;
        }
                
 
        /// <summary>
        /// Splits idmessage on '^', skips empty entries, and builds both the records to insert and
        /// a quoted comma list of ids; for "A^^B'C" that list is 'A','B''C'. When no id remains,
        /// nothing is written and only the end is logged. success is never changed, so the result
        /// is true unless an exception escapes.
        /// </summary>
        public static bool CommonWsMessageTraite(string Application, string idmessage, bool _prio, bool _calculcursor, SynCom syn)
        {
            bool success = true;
            MESSAGETRAITELIST m = new MESSAGETRAITELIST();
            MESSAGETRAITEDB t;
            t = new MESSAGETRAITEDB();
            StringBuilder MessagesIds = new StringBuilder();

            foreach (string str2 in idmessage.Split('^'))
            {
                if (!String.IsNullOrEmpty(str2))
                {
                    t = new MESSAGETRAITEDB();
                    t.APPLICATION = Application;
                    t.IDMESSAGE = str2;
                    m.messagesTraites.Add(t);

                    if (MessagesIds.Length > 0)
                        MessagesIds.Append(",");
                    
                    MessagesIds.Append('\'');

                    MessagesIds.Append(str2.Replace("'", "''"));
                    
                    MessagesIds.Append('\'');
                }
            }

            if (m.messagesTraites.Count > 0)
            {

                // Both operands are plain bools, so & gives the same result as &&; the cursor
                // moves only for normal traffic with _calculcursor set.
                if (!_prio &  _calculcursor)
                {
                    if (SynCom.Config.WSSeperateTable)
                    {
                        BravaTor.Log.wsEcrire(BravaTor.Tools.Get_ipREST() + ":" + Application + ":On calcule le curseur pour avec " + idmessage, BravaTor.Log.NIVEAULOG.ALL);
                        List<SqlParameter> paramList = new List<SqlParameter>();
                        SqlParameter param = new SqlParameter("@Application", SqlDbType.NVarChar);
                        param.Value = Application;
                        paramList.Add(param);
                        // A size of -1 maps the parameter to varchar(max), so a long id list is
                        // not cut short.
                        SqlParameter paramIdmessage = new SqlParameter("@Idmessages ", SqlDbType.VarChar, -1);
                        paramIdmessage.Size = -1;
                        paramIdmessage.Value = MessagesIds.ToString();
                        paramList.Add(paramIdmessage);
                        SqlParameter paramLicence = new SqlParameter("@Licence", SqlDbType.NVarChar);
                        paramLicence.Value = syn.get_Licence(Application);
                        paramList.Add(paramLicence);

                        ElsaNor.ClassSQL.ExecuteProcStock("CalculCursor", paramList);
                    }
                    else
                    {
                        // Sets CURSEUR to the highest IDNUMMESSAGE among the given ids, using the
                        // quoted list built above.
                        ElsaNor.ClassSQL.Execute("UPDATE APPLICATIONS SET CURSEUR=(SELECT MAX(IDNUMMESSAGE) FROM MESSAGES WHERE IDMESSAGE IN (" + MessagesIds.ToString() + ")) WHERE APPLICATION='" + (Application ?? "").Replace("'", "''") + "'");
                    }
                }

                // Priority ids go to their own insert; normal ids are inserted by licence when
                // WSSeperateTable is on, with the licence number taken from SynApplicationMetier.
                if (_prio)
                {
                    ElsaNor.ClassSQL.ExecuteXml("MessagePrioTraitesXMLInsert", syn.xml_ConvertObject(m), null);
                }
                else 
                {
                    if (SynCom.Config.WSSeperateTable)
                    {
                        Dictionary<string, string> dico = new Dictionary<string, string>();
                        SynApplicationMetier applicationM = new SynApplicationMetier(Application, false, null);
                        dico.Add("@licence", applicationM.GetNumLicence());
                        ElsaNor.ClassSQL.ExecuteXml("MessageTraitesXMLInsertByLicence", syn.xml_ConvertObject(m), dico);
                    }
                    else
                        ElsaNor.ClassSQL.ExecuteXml("MessageTraitesXMLInsert", syn.xml_ConvertObject(m), null);
                }
            }

            BravaTor.Log.wsEcrire(BravaTor.Tools.Get_ipREST() + ":" + Application + ":Fin MessageTraite", BravaTor.Log.NIVEAULOG.ALL);

            return success;
        }


    }
}
