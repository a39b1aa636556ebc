/*
 * Keeps recording locks in a local LOCKENREGISTREMENT table and syncs them with the data web
 * service, and also handles per-application commentaries and the cleanup of message,
 * treated-message and binary data. On the client, GetAllLockForMeOnServer pulls a destination's
 * locks into the table with Unlock = 0. Local unlocks set Unlock = 1, and SendUnLockSaveInLocal
 * later pushes those rows to the server and deletes the ones the server accepted. In web service
 * mode, the server-side methods work on a table named LOCKENREGISTREMENT_ followed by a licence,
 * which is taken from the application string. Most statements are built by string concatenation,
 * with values passed through SqlEscape.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using BravaTor;
using SynXML;
using ElsaNor;
using SynSecure;
using Ionic.Zip;
using System.Threading;
using SynConst;
using syncom.Maintenance;
using SynFTP;
using System.Web;
using System.Management;
using RensaVan;
using Newtonsoft.Json;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        #region Methodes côté client

        #region Recording Lock

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// l'appli becomes l''appli; a null value is returned as null.
        /// </summary>
        private static string SqlEscape(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Asks the server to release every lock made by the sender; any exception is logged to
        /// both logs and the method returns false.
        /// </summary>
        public bool UnlockAllForSenderOnServer(string _sender)
        {
            try
            {
                WebServiceAccess CCweb = new WebServiceAccess();

                // The data-service proxy is created when missing, before TestDorsatix runs and
                // before the configured URL, when one is set, replaces the default address; the
                // same setup is repeated in the other server calls below.
                if (CCweb.WS_Donnees == null)
                {
                    CCweb.WS_Donnees = new ServiceDonnees();
                }
                TestDorsatix(CCweb);

                if (ms_config.UrlDonnees != "")
                {
                    CCweb.SeturlWsDonnees(ms_config.UrlDonnees);
                }

                LogSAT.Debug("On delocke tous les enregistrement fait par " + _sender, typeof(SynCom));

                // The web-service password and the sender are both encrypted with
                // Crypte.CrypteChaine before they are sent, and the server's boolean answer is
                // returned unchanged.
                return CCweb.WS_Donnees.LOCK_UnlockAllForSender(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "YOUR_16_CHAR_KEY", "YOUR_16_CHAR_KEY"),Crypte.CrypteChaine(_sender, "YOUR_16_CHAR_KEY", "YOUR_16_CHAR_KEY"));
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lorsque l'on essaye de délocker tous les enregistrement fait par " + _sender, ex, typeof(SynCom));

                Log.EcrireSynchroDistante("UnlockAllForSender : " + ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERR);

                return false;
            }
        }

        /// <summary>
        /// Downloads the locks the server holds for _dest and copies each new one into the local
        /// table, marked as still locked; it returns true once the loop ends, even when single
        /// inserts fail, and false only when an exception escapes.
        /// </summary>
        public bool GetAllLockForMeOnServer(string _dest)
        {
            try
            {
                WebServiceAccess CCweb = new WebServiceAccess();

                if (CCweb.WS_Donnees == null)
                {
                    CCweb.WS_Donnees = new ServiceDonnees();
                }

                TestDorsatix(CCweb);

                if (ms_config.UrlDonnees != "")
                {
                    CCweb.SeturlWsDonnees(ms_config.UrlDonnees);
                }

                LogSAT.Info("On récupére les locks d'enregistrement pour : " + _dest, typeof(SynCom));

                // Both the password and the destination are encrypted for the call; each returned
                // string describes one lock.
                List<string> lockEnregistrement = new List<string>(CCweb.WS_Donnees.LOCK_GetLockForOneDest(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "YOUR_16_CHAR_KEY", "YOUR_16_CHAR_KEY"),Crypte.CrypteChaine( _dest, "YOUR_16_CHAR_KEY", "YOUR_16_CHAR_KEY")));

                string emetteur = "", id_enregistrement = "", hf_file = "";

                DateTime date = DateTime.Now;
                string chemin_fichier = "";
                string idlock = "";

                if (lockEnregistrement != null)
                {
                    foreach (string tmp in lockEnregistrement)
                    {
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            // Fields are separated by '£': 0 is the lock ID, 1 the sender, 3 the
                            // record ID, 4 the file, 5 the path and 6 the date; field 2 is read
                            // but not used. A line with fewer than 7 fields, or a date that
                            // DateTime.Parse rejects, throws, so the catch returns false and the
                            // remaining lines are skipped.
                            string[] tab = tmp.Split('£');
                            idlock = tab[0];
                            emetteur = tab[1];
                            id_enregistrement = tab[3];
                            hf_file = tab[4];
                            chemin_fichier = tab[5];
                            date = DateTime.Parse(tab[6]);

                            LogSAT.Debug("On enregistre le lock d'enregistrement en local : " + id_enregistrement + " du fichier " + hf_file + " de " + emetteur + " pour " + _dest, typeof(SynCom));

                            // With _TestOnlyID true, this overload matches any row with this lock
                            // ID and destination, whatever its Unlock flag, so a lock already
                            // stored, even one already unlocked locally, is not inserted again.
                            if (!RecordingIsLock(idlock, _dest, true))
                            {
                                // The date is written month first, as MM/dd/yyyy HH:mm, and Unlock
                                // starts at 0.
                                string sql = string.Format(@"INSERT INTO LOCKENREGISTREMENT
                            (ID_LOCK
                    ,Emetteur
                    ,Destinataire
                    ,ID_Enregistrement
                    ,HF_Fichier
                    ,Chemin_Fichier
                    ,Date
                    ,Unlock)
                    VALUES
                    ('{0}',
                    '{1}',
                    '{2}',
                    '{3}',
                    '{4}',
                    '{5}',
                    '{6}',
                    0
                    )
                    ",SqlEscape(idlock), SqlEscape(emetteur), SqlEscape(_dest), SqlEscape(id_enregistrement), SqlEscape(hf_file), SqlEscape(chemin_fichier), date.ToString("MM/dd/yyyy HH:mm"));

                                // ExistLockLocal looks for the lock ID under any destination, so
                                // an ID already stored for another destination also blocks the
                                // insert.
                                if (!ExistLockLocal(idlock))
                                {
                                    if (ClassSQL.Execute(sql))
                                    {
                                        Log.EcrireLock(string.Format("Enregistrement en local du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}.", idlock, id_enregistrement, hf_file, chemin_fichier, emetteur, _dest), Log.NIVEAULOG.DEBUG);
                                    }
                                    else
                                    {
                                        LogSAT.Error(string.Format("Enregistrement en local du lock ({0}) : Enregistrement {1} du fichier {2} (se trouvant {3}) locké par {4} pour {5}.", idlock, id_enregistrement, hf_file, chemin_fichier, emetteur, _dest), typeof(SynCom));
                                    }
                                }
                            }
                            else
                            {
                                // This branch also runs for locks that are stored and still
                                // active, because the check above ignores the Unlock flag.
                                LogSAT.Trace("On a essayé d'enregistrer un lock d'enregistrement déja delocké : " + idlock + " pour " + _dest, typeof(SynCom));
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la récupération des locks pour cette application : " + _dest, ex, typeof(SynCom));

                return false;
            }
        }

        /// <summary>
        /// Sends to the server every lock that was unlocked locally (Unlock = 1) for each
        /// application, then deletes the local rows the server confirmed. The result is false if
        /// any server call refused, or if an exception occurred.
        /// </summary>
        public bool SendUnLockSaveInLocal()
        {
            try
            {
                bool retour = true;
                // The list of quoted lock IDs is built once, outside the application loop. Each
                // later DELETE therefore also repeats the IDs from earlier applications, and
                // deleting rows that are already gone changes nothing.
                StringBuilder dataIDLockUnlock = new StringBuilder();

                // GetApplications returns the application names joined with '$'.
                string[] applications = GetApplications(false).Split('$');

                foreach (string application in applications)
                {
                    string tmp_app = application;

                    // Without the web service, the VEGA5 part of the name is replaced by
                    // BravaTor.ClassConst.GROUPELOGICIELVEGALOCAL, so that it matches the
                    // Destinataire values stored locally.
                    if (!ms_config.WebServiceActif)
                    {
                        tmp_app = tmp_app.Replace("VEGA5", BravaTor.ClassConst.GROUPELOGICIELVEGALOCAL);
                    }

                    // Only rows already unlocked locally are selected. Each row holds ID_LOCK at
                    // index 0.
                    List<Object[]> lockEnreg = ClassSQL.ExecuteAvecRetour("SELECT ID_LOCK,Destinataire FROM LOCKENREGISTREMENT\r\n                    WHERE Destinataire='" + SqlEscape(tmp_app) + "' AND Unlock=1");

                    if (lockEnreg != null && lockEnreg.Count > 0)
                    {
                        WebServiceAccess CCweb = new WebServiceAccess();

                        if (CCweb.WS_Donnees == null)
                        {
                            CCweb.WS_Donnees = new ServiceDonnees();
                        }

                        TestDorsatix(CCweb);

                        if (ms_config.UrlDonnees != "")
                        {
                            CCweb.SeturlWsDonnees(ms_config.UrlDonnees);
                        }
                        bool lUnLockRetour = true;
                        // Each lock is sent on its own. A refused lock keeps its local row, so it
                        // is sent again on the next call.
                        for (int i = 0; i < lockEnreg.Count; ++i)
                        {
                            lUnLockRetour = CCweb.WS_Donnees.LOCK_UnlockRecordingByID(Crypte.CrypteChaine(Secure.GetMotDePasseWS(), "YOUR_16_CHAR_KEY", "YOUR_16_CHAR_KEY"), lockEnreg[i][0].ToString(), tmp_app);

                            if (!lUnLockRetour)
                            {
                                LogSAT.Warn("Le serveur renvoit une erreur lors du delockage de " + lockEnreg[i][0].ToString() +" pour " + tmp_app, typeof(SynCom));
                            }
                            else
                            {
                                // Builds a comma-separated list of quoted IDs, such as 'a','b',
                                // for the IN clause below.
                                if (dataIDLockUnlock.Length == 0)
                                {
                                    dataIDLockUnlock.Append("'" + SqlEscape(lockEnreg[i][0].ToString()) + "'");
                                }
                                else
                                {
                                    dataIDLockUnlock.Append(",'" + SqlEscape(lockEnreg[i][0].ToString()) + "'");
                                }
                            }
                            // retour is ANDed with each answer, so one refusal makes the whole
                            // method return false while the loop still goes on.
                            retour &= lUnLockRetour;
                        }

                        // A failed DELETE is only logged and does not change retour.
                        if (dataIDLockUnlock.Length > 0)
                        {
                            if (ClassSQL.Execute("DELETE FROM LOCKENREGISTREMENT WHERE ID_LOCK IN(" + dataIDLockUnlock.ToString() + ")"))
                            {
                                Log.EcrireLock(string.Format("On supprime les 'enregistrement de lock suivant {0}.", dataIDLockUnlock.ToString()), Log.NIVEAULOG.DEBUG);
                            }
                            else
                            {
                                LogSAT.Error(string.Format("Erreur dans la suppressions des locks {0}", dataIDLockUnlock.ToString()), typeof(SynCom));
                            }
                        }
                    }
                }

                return retour;
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de l'envoi des unlock d'enregistrement enregistrés en local.", ex, typeof(SynCom));

                return false;
            }
        }

        /// <summary>
        /// Joins the lines returned by RecordingLock.GetAllLockRecordingForOneDest with '$'. On an
        /// exception it returns an empty string, the same value it gives when there are no locks.
        /// </summary>
        public string GetRecordingLockLocal(string _dest)
        {
            StringBuilder outputLock = new StringBuilder();

            try
            {
                IEnumerable<string> allLock = RecordingLock.GetAllLockRecordingForOneDest(_dest, true);

                foreach (string line in allLock)
                {
                    if (outputLock.Length == 0)
                    {
                        outputLock.Append(line);
                    }
                    else
                    {
                        outputLock.Append('$');
                        outputLock.Append(line);
                    }
                }

            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la récupération des locks d'enregistrement dans la base locale.", ex, typeof(SynCom));

                return "";
            }

            return outputLock.ToString();
        }

        /// <summary>
        /// Counts the active locks for a file. When applicationEmettrice is given, locks whose
        /// sender is that application are left out. Returns -1 on error.
        /// </summary>
        public int GetNbLocalLockForOneFile(string _HF_File, string applicationEmettrice = "")
        {
            try
            {
                // The $EMETTRICE$ marker is always replaced before the query runs: with nothing,
                // or with a sender filter. For example, with applicationEmettrice X the query ends
                // with AND Unlock=0  AND Emetteur <> 'X'.
                StringBuilder sql = new StringBuilder("SELECT COUNT(*) FROM LOCKENREGISTREMENT WHERE HF_Fichier='" + SqlEscape(_HF_File) + "' AND Unlock=0 $EMETTRICE$");

                if (string.IsNullOrEmpty(applicationEmettrice))
                {
                    sql.Replace("$EMETTRICE$", "");
                }
                else
                {
                    sql.Replace("$EMETTRICE$", " AND Emetteur <> '" + SqlEscape(applicationEmettrice) + "'");
                }

                return ClassSQL.NbEnreg(sql.ToString());
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la récupération du nombre de locks pour le fichier " + _HF_File, ex, typeof(SynCom));

                return -1;
            }
        }

        /// <summary>
        /// True when any row has this lock ID, under any destination and whatever its Unlock flag;
        /// there is no try/catch, so database exceptions reach the caller.
        /// </summary>
        public bool ExistLockLocal(string IDLock)
        {
            if (ClassSQL.NbEnreg("SELECT COUNT(*) FROM LOCKENREGISTREMENT WHERE ID_LOCK='" + SqlEscape(IDLock) + "'") > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Inserts a lock through the LockRecordingInsert stored procedure, with Unlock set to 0
        /// and the licence worked out from the sender. Exceptions are not caught here.
        /// </summary>
        public bool AddLockRecording(string _ID_Lock, string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File, DateTime _date)
        {
            List<SqlParameter> listParam = new List<SqlParameter>();

            SqlParameter param = new SqlParameter("@ID_Lock", SqlDbType.NVarChar, 50);
            param.Value = _ID_Lock;
            listParam.Add(param);

            param = new SqlParameter("@sender", SqlDbType.NVarChar, 255);
            param.Value = _sender;
            listParam.Add(param);

            param = new SqlParameter("@receiver", SqlDbType.NVarChar, 255);
            param.Value = _dest;
            listParam.Add(param);

            param = new SqlParameter("@Id_Recording", SqlDbType.NVarChar, 255);
            param.Value = _ID_Recording;
            listParam.Add(param);

            param = new SqlParameter("@HF_File", SqlDbType.NVarChar, 255);
            param.Value = _HF_File;
            listParam.Add(param);

            param = new SqlParameter("@Path_File", SqlDbType.NVarChar, 255);
            param.Value = _Path_File;
            listParam.Add(param);

            param = new SqlParameter("@Date", SqlDbType.NVarChar, 50);
            // The date is sent as text in year/day/month order with seconds, unlike the MM/dd/yyyy
            // HH:mm text that GetAllLockForMeOnServer writes.
            param.Value = _date.ToString("yyyy/dd/MM HH:mm:ss");
            listParam.Add(param);

            param = new SqlParameter("@Unlock", SqlDbType.Bit);
            param.Value = 0;
            listParam.Add(param);

            param = new SqlParameter("@licence", SqlDbType.NVarChar, 255);
            param.Value = get_Licence(_sender);
            listParam.Add(param);

            return ClassSQL.ExecuteProcStock("LockRecordingInsert", listParam);
        }

        /// <summary>
        /// Marks one destination's lock on a record of a file as unlocked. When no destination
        /// still holds an active lock on that record and file, it deletes all rows for them.
        /// </summary>
        public bool UnlockRecording(string _ID_Recording, string _HF_File, string _dest)
        {
            string tablename = "LOCKENREGISTREMENT";

            // In web service mode the table name gets a suffix from the destination split on '^'.
            // With 3 parts the suffix comes from get_Licence; with 2 parts it is the second part,
            // so A^B gives LOCKENREGISTREMENT_B. With any other count the base table is used.
            if (BravaTor.ClassConst.ModeWebService)
            {
                if (_dest.Split('^').Length == 3)
                {
                    tablename += "_" + get_Licence(_dest);
                }
                else if (_dest.Split('^').Length == 2)
                {
                    tablename += "_" + _dest.Split('^')[1];
                }
            }

            bool retour = true;
            retour = ClassSQL.Execute(string.Format(@"UPDATE " + SqlIdentifier(tablename) + @"
            SET Unlock = 1
            WHERE ID_Enregistrement = '{0}' AND HF_Fichier = '{1}' AND Destinataire = '{2}';

            ",SqlEscape(_ID_Recording), SqlEscape(_HF_File), SqlEscape(_dest)));

            //on test si tous les applis ont bien delocké cet enregistrement.
            if (retour)
            {
                // This count covers every destination. For example, if three applications hold a
                // lock on the record and two have already unlocked it, the third call brings the
                // count to 0 and triggers the DELETE. Its result then becomes the return value.
                if (ClassSQL.NbEnreg(string.Format(@"SELECT COUNT(ID) FROM " + SqlIdentifier(tablename) + @"
            WHERE ID_Enregistrement = '{0}' AND HF_Fichier = '{1}' AND Unlock = 0",SqlEscape(_ID_Recording),SqlEscape(_HF_File))) == 0)
            {
                retour = ClassSQL.Execute(string.Format(@"DELETE FROM " + SqlIdentifier(tablename) + @"
                 WHERE ID_Enregistrement = '{0}' AND HF_Fichier = '{1}' ",SqlEscape(_ID_Recording), SqlEscape(_HF_File)));
            }
            }

            return retour;
        }

        /// <summary>
        /// Same release logic as UnlockRecording, keyed by lock ID. Other destinations holding the
        /// same lock ID keep the row set alive until they unlock too.
        /// </summary>
        public bool UnlockRecordingByID(string _ID_LOCK, string _destinataire)
        {
            bool retour = true;

            string tablename = "LOCKENREGISTREMENT";

            if (BravaTor.ClassConst.ModeWebService)
            {
                if (_destinataire.Split('^').Length == 3)
                {
                    tablename += "_" + get_Licence(_destinataire);
                }
                else if (_destinataire.Split('^').Length == 2)
                {
                    tablename += "_" + _destinataire.Split('^')[1];
                }
            }

            // When no row exists for this lock ID and destination, whether unlocked or not, there
            // is nothing to update and true is returned. RecordingIsLock also returns false on its
            // own errors, which leads here as well.
            if (!RecordingIsLock(_ID_LOCK, _destinataire, true))
            {
                return true;
            }

            retour = ClassSQL.Execute(string.Format(@"UPDATE " + SqlIdentifier(tablename) + @"
            SET Unlock = 1
            WHERE ID_LOCK = '{0}' AND Destinataire = '{1}';

            ", SqlEscape(_ID_LOCK), SqlEscape(_destinataire)));

            //on test si tous les applis ont bien delocké cet enregistrement.
            if (retour)
            {
                // The DELETE runs only when the UPDATE succeeded and no destination still has
                // Unlock = 0 for this lock ID.
                if (ClassSQL.NbEnreg(string.Format(@"SELECT COUNT(ID) FROM " + SqlIdentifier(tablename) + @"
            WHERE ID_LOCK = '{0}' AND Unlock = 0", SqlEscape(_ID_LOCK))) == 0)
                {
                    retour = ClassSQL.Execute(string.Format(@"DELETE FROM " + SqlIdentifier(tablename) + @"
                 WHERE ID_LOCK = '{0}' ", SqlEscape(_ID_LOCK)));
                }
            }

            return retour;
        }

        /// <summary>
        /// Three string arguments select this overload: it reports whether _dest still holds an
        /// active lock on the record of the file.
        /// </summary>
        public bool RecordingIsLock(string _ID_Recording, string _HF_File, string _dest)
        {
            try
            {
                bool retour = false;

                string tablename = "LOCKENREGISTREMENT";

                if (BravaTor.ClassConst.ModeWebService)
                {
                    if (_dest.Split('^').Length == 3)
                    {
                        tablename += "_" + get_Licence(_dest);
                    }
                    else if (_dest.Split('^').Length == 2)
                    {
                        tablename += "_" + _dest.Split('^')[1];
                    }

                    // In web service mode, a missing licence table means no lock and returns false
                    // before any query.
                    if (!ClassSQL.TableExist(tablename))
                    {
                        return false;
                    }
                }

                int nbEnreg = ClassSQL.NbEnreg(string.Format(@"SELECT COUNT(ID) FROM " + SqlIdentifier(tablename) + @"
             WHERE ID_Enregistrement = '{0}' AND HF_Fichier = '{1}' AND Destinataire= '{2}' AND Unlock = 0",SqlEscape(_ID_Recording),SqlEscape(_HF_File), SqlEscape(_dest)));

                Log.Ecrire("Nb Enreg pour " + _dest + " sur le fichier " + _HF_File + " et l'enregistrement " + _ID_Recording + " :" + nbEnreg, Log.NIVEAULOG.INFO);

                if (nbEnreg > 0)
                {
                    retour =true;
                }
                else
                {
                    retour = false;
                }

                return retour;
            }
            catch (Exception ex)
            {
                // Errors return false, so callers cannot tell them from not locked. The LogSAT
                // entry is written only outside web service mode.
                Log.Ecrire("Erreur lors du test si un enregistrement est lock pour l'enregistrement " + _ID_Recording + " du fichier " + _HF_File + " et en destination de " + _dest + Environment.NewLine + ex.Message + ex.StackTrace, Log.NIVEAULOG.ERR);

                if (!BravaTor.ClassConst.ModeWebService)
                {
                    LogSAT.Fatal("Erreur lors du test si un enregistrement est lock pour l'enregistrement " + _ID_Recording + " du fichier " + _HF_File + " et en destination de " + _dest, ex, typeof(SynCom));
                }

                return false;
            }
        }

        /// <summary>
        /// A call with two strings, or with two strings and a bool, selects this overload. By
        /// default it checks only active locks. With _TestOnlyID true it checks whether a row
        /// exists at all.
        /// </summary>
        public bool RecordingIsLock(string _ID_Lock, string _dest, bool _TestOnlyID=false)
        {
            try
            {
                bool retour = false;

                string tablename = "LOCKENREGISTREMENT";

                if (BravaTor.ClassConst.ModeWebService)
                {
                    if (_dest.Split('^').Length == 3)
                    {
                        tablename += "_" + get_Licence(_dest);
                    }
                    else if (_dest.Split('^').Length == 2)
                    {
                        tablename += "_" + _dest.Split('^')[1];
                    }

                    if (!ClassSQL.TableExist(tablename))
                    {
                        return false;
                    }
                }

                string sql = string.Format(@"SELECT COUNT(ID) FROM " + SqlIdentifier(tablename) + @"
             WHERE ID_LOCK = '{0}' AND Destinataire= '{1}' ",SqlEscape(_ID_Lock),  SqlEscape(_dest));

                // The format string ends with a space after the destination literal, so the
                // appended clause stays a separate token.
                if (!_TestOnlyID)
                {
                    sql += "AND Unlock = 0";
                }

                int nbEnreg = ClassSQL.NbEnreg(sql);

                Log.Ecrire("Nb Enreg pour " + _dest + " le lock " + _ID_Lock + " :" + nbEnreg, Log.NIVEAULOG.INFO);

                if (nbEnreg > 0)
                {
                    retour = true;
                }
                else
                {
                    retour = false;
                }

                return retour;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur lors du test si un enregistrement est lock pour le lock" + _ID_Lock + " et en destination de " + _dest + Environment.NewLine + ex.Message + ex.StackTrace, Log.NIVEAULOG.ERR);

                if (!BravaTor.ClassConst.ModeWebService)
                {
                    LogSAT.Fatal("Erreur lors du test si un enregistrement est lock pour le lock " + _ID_Lock + " et en destination de " + _dest, ex, typeof(SynCom));
                }

                return false;
            }
        }

        /// <summary>
        /// Deletes, rather than marks, every lock the sender created. In web service mode the table
        /// suffix always comes from get_Licence(_sender), without the '^' part count used
        /// elsewhere.
        /// </summary>
        public bool UnlockAllForSender(string _sender)
        {
            string tablename = "LOCKENREGISTREMENT";

            if (BravaTor.ClassConst.ModeWebService)
            {
                tablename += "_" + get_Licence(_sender);
            }

            //On delete tous les locks
            return ClassSQL.Execute(string.Format(@"DELETE FROM " + SqlIdentifier(tablename) + @"
            WHERE Emetteur = '{0}';",SqlEscape(_sender)));
        }

        /// <summary>
        /// Empties the whole lock table. In web service mode that is the table for the given
        /// licence; otherwise it is the base table.
        /// </summary>
        public bool DeleteAllRecordingLockForOneLicence(string _licence)
        {
            try
            {
                string tablename = "LOCKENREGISTREMENT";

                if (BravaTor.ClassConst.ModeWebService)
                {
                    tablename += "_" + _licence;
                }

                return ClassSQL.Execute("DELETE FROM " + SqlIdentifier(tablename));
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur lors de la suppresion des lock pour une licences : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERR);

                return false;
            }
        }

        /// <summary>
        /// Releases every active lock addressed to the application, one lock ID at a time, through
        /// UnlockRecordingByID. It returns false if the query gives no table or if any unlock
        /// fails; with no matching rows it returns true.
        /// </summary>
        public bool UnlockRecordingLockForOneApplication(string _Application)
        {
            try
            {
                string tablename = "LOCKENREGISTREMENT";

                string licence = get_Licence(_Application);

                bool retour = true;

                if (BravaTor.ClassConst.ModeWebService)
                {
                    tablename += "_" + licence;
                }

                DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT ID_LOCK FROM " + SqlIdentifier(tablename) + " WHERE Destinataire = '" + SqlEscape(_Application) + "' AND Unlock=0 ");

                if (ds == null || ds.Tables.Count == 0)
                {
                    return false;
                }

                foreach (DataRow line in ds.Tables[0].Rows)
                {
                    retour &= UnlockRecordingByID(line["ID_LOCK"].ToString(), _Application);
                }

                return retour;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur lors du unlock des lock pour une application " + _Application + " : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERR);

                return false;
            }
        }

        /// <summary>
        /// Deletes, for each lock ID in the licence table, all of its rows once none of them is
        /// active any more. Delete results are ignored, and the method returns true unless the
        /// query gives no table or an exception occurs.
        /// </summary>
        public bool VerifyAndCleanLockEnregistrementOnServer(string _licence)
        {
            try
            {
                string tablename = "LOCKENREGISTREMENT";

                if (BravaTor.ClassConst.ModeWebService)
                {
                    tablename += "_" + _licence;
                }

                GetApplicationsByLicence(_licence);

                DataSet ds = ClassSQL.ExecuteAvecDataSet("SELECT ID_LOCK FROM " + SqlIdentifier(tablename));

                if (ds == null || ds.Tables.Count == 0)
                {
                    return false;
                }

                foreach (DataRow line in ds.Tables[0].Rows)
                {
                    // A lock ID that appears on several rows is checked once per row. After its
                    // first DELETE, the later checks find no rows, and the DELETE then runs again
                    // but removes nothing.
                    if (ClassSQL.NbEnreg(string.Format(@"SELECT COUNT(ID) FROM " + SqlIdentifier(tablename) + @"
            WHERE ID_LOCK = '{0}' AND Unlock = 0", SqlEscape(line["ID_LOCK"].ToString()))) == 0)
                    {
                        ClassSQL.Execute(string.Format(@"DELETE FROM " + SqlIdentifier(tablename) + @"
                 WHERE ID_LOCK = '{0}' ", SqlEscape(line["ID_LOCK"].ToString())));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Ecrire("Erreur lors du nettoyage de la table de lockenregistrement " + _licence + " : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERR);

                return false;
            }
        }

        /// <summary>
        /// An empty or null application returns false without touching the database. Otherwise the
        /// DeleteLockBetweenDate stored procedure receives the application, its licence and the
        /// start and end dates.
        /// </summary>
        public bool DeleteLockBetweenDate(string application, DateTime startDate, DateTime endDate)
        {
            try
            {
                if (string.IsNullOrEmpty(application))
                {
                    return false;
                }

                List<SqlParameter> lParams = new List<SqlParameter>();

                SqlParameter param = new SqlParameter("@application", SqlDbType.NVarChar, 255);
                param.Value = application;
                lParams.Add(param);

                // The licence parameter is limited to 6 characters, the same length GetLicences
                // extracts from application names.
                param = new SqlParameter("@licence", SqlDbType.NVarChar, 6);
                param.Value = get_Licence(application); ;
                lParams.Add(param);

                param = new SqlParameter("@datestart", SqlDbType.DateTime);
                param.Value = startDate;
                lParams.Add(param);

                param = new SqlParameter("@dateend", SqlDbType.DateTime);
                param.Value = endDate;
                lParams.Add(param);

                return ClassSQL.ExecuteProcStock("DeleteLockBetweenDate", lParams);
            }
            catch (Exception ex)
            {
                Log.Ecrire(string.Format("Erreur lors de la supression de locks pour {0} : {1} {2}  {3}", application, ex.Message, Environment.NewLine, ex.StackTrace), Log.NIVEAULOG.ERR);

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Updates the application's commentary and its date when a row exists, and inserts one
        /// when the query returns an empty list. A null result returns true without writing
        /// anything.
        /// </summary>
        public bool AddOrUpdateCommentary(string _application, string _commentary)
        {
            List<Object[]> result = ClassSQL.ExecuteAvecRetour("SELECT ID FROM COMMENTARIES WHERE GUID_APPLICATION='" + SqlEscape(_application) + "'");

            if (result != null && result.Count > 0)
            {
                // The commentary goes through ClassSQL.Echappement, while the application name
                // goes through SqlEscape.
                return ClassSQL.Execute("UPDATE COMMENTARIES SET DATE=GETDATE(),COMMENTARY='" + ClassSQL.Echappement(_commentary) + "' WHERE GUID_APPLICATION='" + SqlEscape(_application) + "'");
            }
            else if (result == null)
            {
                return true;
            }
            else
            {
                return ClassSQL.Execute("INSERT INTO COMMENTARIES(DATE,GUID_APPLICATION,COMMENTARY) VALUES (GETDATE(),'" + SqlEscape(_application) + "','" + ClassSQL.Echappement(_commentary) + "')");
            }
        }

        /// <summary>
        /// Returns the first commentary found for the application, or an empty string when there is
        /// none. A DBNull value also becomes an empty string through ToString.
        /// </summary>
        public string GetCommentary(string _application)
        {
            List<Object[]> resultat = ClassSQL.ExecuteAvecRetour("SELECT COMMENTARY FROM COMMENTARIES WHERE GUID_APPLICATION='" + SqlEscape(_application) + "'");

            if (resultat != null && resultat.Count > 0)
            {
                return resultat[0][0].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// Extracts the 6 characters after the second '^' of each application name, with duplicates
        /// removed. For example, 'X^VEGA5^ABC123' has its '^' at positions 2 and 8, so SUBSTRING
        /// starts at 9 and yields ABC123. With VM3 true, only names containing MOBILE are read.
        /// </summary>
        public List<string> GetLicences(bool VM3 = false)
        {
            try
            {
                List<string> retour = new List<string>();

                DataSet ds;
                if (VM3)
                {
                    ds = ClassSQL.ExecuteAvecDataSet("SELECT DISTINCT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as LICENCE FROM APPLICATIONS WHERE APPLICATION LIKE '%MOBILE%'");
                }
                else
                {
                    ds = ClassSQL.ExecuteAvecDataSet("SELECT DISTINCT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as LICENCE FROM APPLICATIONS ");
                }

                // A null DataSet throws here, and the catch returns an empty list.
                for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                {
                    retour.Add(ds.Tables[0].Rows[i]["LICENCE"].ToString());
                }

                return retour;
            }
            catch (Exception ex)
            {
                Log.Ecrire("GetLicences " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERR);

                return new List<string>();
            }
        }

        /// <summary>
        /// Lists the message IDs, taken from the file names in the binary folder, whose file no
        /// longer matches a message. With _OnlyNotInArchive true, it returns only IDs missing from
        /// ARCHIVES. Otherwise it also returns archived IDs that appear in none of the
        /// MESSAGES_&lt;licence&gt; tables. Returns null on error.
        /// </summary>
        public List<string> SearchBinariesWithoutMessage(bool _OnlyNotInArchive)
        {
            try
            {
                List<string> retour = new List<string>();

                List<string> licences = GetLicences();

                string[] files = Directory.GetFiles(BravaTor.ClassConst.rep_binaire(ClassSQL.BaseTest));

                foreach (string file in files)
                {
                    // The file name without its extension is used as the message ID, so x.bin is
                    // checked as x.
                    string idMessage = Path.GetFileNameWithoutExtension(file);

                    if (ClassSQL.NbEnreg("SELECT COUNT(IDMESSAGE) FROM ARCHIVES WHERE IDMESSAGE ='" + SqlEscape(idMessage) + "'") > 0)
                    {
                        if (!_OnlyNotInArchive)
                        {
                            bool trouve = false;

                            // Each licence table is queried in turn until one holds the ID, so one
                            // file can cost one query per licence.
                            foreach (string licence in licences)
                            {
                                if (ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM " + SqlIdentifier("MESSAGES_" + licence) + " WHERE IDMESSAGE='" + SqlEscape(idMessage) + "'") > 0)
                                {
                                    trouve = true;
                                    break;
                                }
                            }

                            if (!trouve)
                            {
                                retour.Add(idMessage);
                            }
                        }
                    }
                    else
                    {
                        retour.Add(idMessage);
                    }
                }

                return retour;
            }
            catch (Exception ex)
            {
                Log.EcrireSynchroDistante("On a une erreur dans SearchBinariesWithoutMessage" + ex.Message + Environment.NewLine + ex.InnerException, Log.NIVEAULOG.ERR);

                return null;
            }
        }

        /// <summary>
        /// Gives a new application the treated-message history of an existing one by copying its
        /// MESSAGESTRAITES rows under the new name, then recalculates the new application's cursor.
        /// The licence of the saved application chooses the table.
        /// </summary>
        public bool TreatedMessageNewPoste(string _applicationSaved, string _newApplication)
        {
            try
            {
                Log.DebugEcrire("On va traité les messages pour un nouveau poste : " + _newApplication + " par " + _applicationSaved, true);

                string licence = get_Licence(_applicationSaved);

                string tableTraites = SqlIdentifier("MESSAGESTRAITES_" + licence);

                // on va prendre les messages traité précédemment pour crée les notre
                string sql = "";

                // In test-base mode, the copy also fills IDNUMAPPLICATION with the number
                // CacheSynchro.GetIdNum gives for the new application.
                if (ClassSQL.BaseTest)
                {
                    sql = "INSERT INTO " + tableTraites + @"
				    (IDMESSAGE,APPLICATION,IDNUMMESSAGE,IDNUMAPPLICATION)
				    (SELECT IDMESSAGE,'" + SqlEscape(_newApplication) + "',IDNUMMESSAGE," + CacheSynchro.GetIdNum(_newApplication) + @"
					    FROM  " + tableTraites + @"
					    WHERE APPLICATION='" + SqlEscape(_applicationSaved) + "')";
                }
                else
                {
                    sql = "INSERT INTO " + tableTraites + @"
				    (IDMESSAGE,APPLICATION,IDNUMMESSAGE)
				    (SELECT IDMESSAGE,'" + SqlEscape(_newApplication) + @"',IDNUMMESSAGE
					    FROM  " + tableTraites + @"
					    WHERE APPLICATION='" + SqlEscape(_applicationSaved) + "')";
                }

                bool retour = ClassSQL.Execute(sql);

                // A failed cursor recalculation is only logged as a warning. The return value
                // reflects the INSERT alone.
                if (!RecalculCursor(_newApplication, get_Licence(_newApplication)))
                {
                    Log.wsEcrire("Erreur lors du recalcul du curseur pour " + _newApplication, Log.NIVEAULOG.WARN);
                }

                return retour;
            }
            catch (Exception ex)
            {
                Log.wsEcrire("Erreur dans la méthode TreatedMessageNewPoste :" + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERR);

                return false;
            }
        }

        /// <summary>
        /// Runs two deletes, one for VEGA5 and one for MOBILE destinations. Each removes messages
        /// whose sender is no longer an application of the licence and which every application of
        /// that kind has treated. For example, with 3 VEGA5 applications, a message needs at least
        /// 3 treated rows under VEGA5^licence names.
        /// </summary>
        public bool DeleteMessagesWithoutEmetteur(string _licence)
        {
            string tableMessages = SqlIdentifier("MESSAGES_" + _licence);
            string tableTraites = SqlIdentifier("MESSAGESTRAITES_" + _licence);
            string licence = SqlEscape(_licence);

            // The non-short-circuit & makes the MOBILE delete run even when the VEGA5 one fails;
            // the result is true only if both succeed.
            return ClassSQL.Execute(@"DELETE  FROM " + tableMessages + @" 
				WHERE EMETTEUR NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION LIKE '%" + licence + @"%')
				AND IDNUMMESSAGE IN
						(SELECT IDNUMMESSAGE FROM " + tableTraites + @" as mt
						WHERE mt.APPLICATION LIKE '%VEGA5^" + licence + @"'
						GROUP BY IDNUMMESSAGE
						 HAVING COUNT(IDNUMMESSAGE) >= (SELECT COUNT(*) FROM APPLICATIONS WHERE APPLICATION LIKE '%VEGA5^" + licence + @"%')
						 )
						AND TYPEDEST LIKE '%VEGA5^" + licence + @"'; ")
                &
                ClassSQL.Execute(@"DELETE  FROM " + tableMessages + @" 
				WHERE EMETTEUR NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION LIKE '%" + licence + @"%')
				AND IDNUMMESSAGE IN
						(SELECT IDNUMMESSAGE FROM " + tableTraites + @" as mt
						WHERE mt.APPLICATION LIKE '%MOBILE^" + licence + @"'
						GROUP BY IDNUMMESSAGE
						 HAVING COUNT(IDNUMMESSAGE) >= (SELECT COUNT(*) FROM APPLICATIONS WHERE APPLICATION LIKE '%MOBILE^" + licence + @"%')
						 )
						AND TYPEDEST LIKE '%MOBILE^" + licence + @"'; ");
        }

        /// <summary>
        /// Removes treated-message rows whose application is no longer among the APPLICATIONS
        /// entries that contain the licence.
        /// </summary>
        public bool DeleteMessagesTreatedWithoutApplication(string _licence)
        {
            return ClassSQL.Execute(@"DELETE FROM " + SqlIdentifier("MESSAGESTRAITES_" + _licence) + @" WHERE APPLICATION NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION LIKE '%" + SqlEscape(_licence) + @"%')");
        }
    }
}
