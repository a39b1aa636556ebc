/*
 * Keeps a register of applications in SQL tables: APPLICATIONS holds registered names,
 * WS_APPLICATIONS holds web-service contacts with a timestamp, and APPLICATIONNOREGISTER records
 * failed registration checks. Every query is built by concatenating values passed through Echappe
 * and is run by ClassSQL. Enregistre adds a missing name, and in web-service mode also stores its
 * parts and clears any failure entry. estEnregistre checks a name, and in web-service mode records
 * a miss through SaveNoRegister.
 */
using System;
using System.Collections.Generic;
using ElsaNor;

namespace SynRegister
{
    public class SynRegister
    {
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null stays null and concatenates as an empty string.
        /// </summary>
        private static string Echappe(string valeur)
        {
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        public bool VideAppWS() {
            // The result of Execute is ignored, so true is returned whether or not the delete ran.
            ClassSQL.Execute("DELETE FROM WS_APPLICATIONS");
            return true;
        }

        public bool EnregistreAppFromWS(string Application) {
            // No existing row is looked up, so each call adds a row for the name with the server's
            // current time.
            return (ClassSQL.Execute("INSERT INTO WS_APPLICATIONS (APPLICATION,DATEDERNIERCONTACT) VALUES('" + Echappe(Application) + "',GETDATE());"));

        }

        public bool Enregistre(string Application, bool webservice = false)
        {
            List<Object[]> liste = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION='" + Echappe(Application) + "';");
            // A null result means the lookup failed, so false is returned before any insert is
            // tried.
            if (liste == null) { return false; }
            if (liste.Count == 0)
            {
                // Both modes need exactly three caret-separated parts; for "g^s^v" the web-service
                // insert stores GUID_APPLICATION "g" and LOGICIEL "s^v".
                if (Application.Split('^').Length != 3)
                {
                    BravaTor.Log.Ecrire("on essaye d'enregistrer une application invalide : " + Application, BravaTor.Log.NIVEAULOG.info);
                    return false;
                }
                    if (webservice)
                    {
                        if (ClassSQL.Execute("INSERT INTO APPLICATIONS (APPLICATION,GUID_APPLICATION,LOGICIEL) VALUES('" + Echappe(Application) + "','" + Echappe(Application.Split('^')[0]) + "','" + Echappe(Application.Split('^')[1]+"^"+ Application.Split('^')[2]) + "');"))
                        {
                            //si l'enregistrement passe, on efface de la table des erreurs;
                            if (IsNoRegister(Application))
                            {
                                // The failure entry is removed only after a successful insert, and
                                // the result of the delete does not change the returned value.
                                DeleteNoRegister(Application);
                            }
                        }
                        else { return false; }
                    }
                    else
                    {
                        // Outside web-service mode only the name itself is stored.
                        if (!ClassSQL.Execute("INSERT INTO APPLICATIONS (APPLICATION) VALUES('" + Echappe(Application) + "');")) { return false; }
                    }
                
            }
            // True is also returned when the application already exists or when the insert
            // succeeded.
            return true;
        }

        public bool Desenregistre(string Application)
        {

            // The returned rows are ignored and true is returned whatever the delete did.
            ClassSQL.ExecuteAvecRetour("DELETE FROM APPLICATIONS WHERE APPLICATION='" + Echappe(Application) + "';");
            return true;
        }

        public bool estEnregistre(string Application,bool webservice=false)
        {
            List<Object[]> liste = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS WHERE APPLICATION='" + Echappe(Application) + "';");
            if (liste == null) { return false; }
            // Outside web-service mode a row in either APPLICATIONS or WS_APPLICATIONS counts as
            // registered; a null from either lookup gives false.
            if (webservice == false) { 
            List<Object[]> listeWS = ClassSQL.ExecuteAvecRetour("SELECT * FROM WS_APPLICATIONS WHERE APPLICATION='" + Echappe(Application) + "';");
                if (listeWS == null) { return false; }
                if (liste.Count == 0 && listeWS.Count == 0) { return false; }
        }
            else { 
                // In web-service mode only APPLICATIONS counts, and a miss is logged through
                // SaveNoRegister before false is returned.
                if (liste.Count == 0) { if (webservice) { SaveNoRegister(Application); } return false; } }
            return true;
        }

        /// <summary>
        /// Methode permettant d'ajouter une erreur d'enregistrement dans les logs système
        /// </summary>
        public bool SaveNoRegister(string Application)
        {
            // Keeps one row per application: the first failure inserts it, and later failures only
            // refresh DATELASTTRY.
            if (!IsNoRegister(Application))
            {
                return ClassSQL.Execute(@"INSERT INTO APPLICATIONNOREGISTER
                                    (APPLICATIONID
                                    ,DATELASTTRY)
                            VALUES
                                    ('"+ Echappe(Application) + @"'
                                    ,GETDATE())");
            }
            else
            {
                return ClassSQL.Execute(@"UPDATE APPLICATIONNOREGISTER
                                    SET DATELASTTRY = GETDATE()
                            WHERE APPLICATIONID = '" + Echappe(Application) + "'");
            }
        }

        /// <summary>
        /// Methode permettant de retourner si l'erreur d'enregistrement sur le serveur mot est déjà présente dans les logs systèmes
        /// </summary>
        public bool IsNoRegister(string Application)
        {
            List<Object[]> liste = ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONNOREGISTER WHERE APPLICATIONID='" + Echappe(Application) + "';");
            // A failed lookup reads as "not present", so SaveNoRegister then tries an insert
            // rather than an update.
            if (liste == null) { return false; }
            if (liste.Count == 0) { return false; }
            return true;
        }

        /// <summary>
        /// Methode permettant de supprimer les logs d'erreur d'enregistrement d'une application
        /// </summary>
        public bool DeleteNoRegister(string Application)
        {
                // Deletes every row for that application id and returns the result of Execute.
                return ClassSQL.Execute(@"DELETE FROM APPLICATIONNOREGISTER WHERE APPLICATIONID = '" + Echappe(Application) + "'");
        }
        }
    }
