/*
 * Reads and writes pairings between two application names in the PARTAGES table, or in WS_PARTAGES
 * when the WS flag is set. Each row holds two names, and a pairing counts in either order, so
 * lookups and deletes check both columns. Each query is built as text, with every name first
 * passed through EchappeSql. GetPartages and SontCollaboratifs catch exceptions, log them at FATAL
 * level and return null or false. The other public methods let exceptions from ClassSQL reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using BravaTor;
using System.Data.Common;
using ElsaNor;

namespace RensaVan
{
    public  static class Partage
    {
        /// <summary>
        /// Returns the other names paired with NomLogiciel, without repeats and in the order first
        /// met. Null means the query returned null or threw; an empty list means no pairing.
        /// Example: for A, rows (A,B), (C,A) and (B,A) give [B, C].
        /// </summary>
        public static IList<string> GetPartages(string NomLogiciel, bool WS = false)
        {
            try
            {
                string TABLENAME = "PARTAGES";
                if (WS) TABLENAME = "WS_" + TABLENAME;

                List<string> listeResult = new List<string>();
                List<object[]> result = ClassSQL.ExecuteAvecRetour("SELECT * FROM " + TABLENAME + " WHERE APPLICATION1='" + EchappeSql(NomLogiciel) + "' OR APPLICATION2='" + EchappeSql(NomLogiciel) + "';");
                if (result == null) return null;

                if (result.Count > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        // The two names are read by position, so these lines depend on the two
                        // name columns coming first in SELECT *.
                        string application1 = result[i][0].ToString();
                        string application2 = result[i][1].ToString();


                        // The queried name is skipped on each side, so a row pairing NomLogiciel
                        // with itself adds nothing.
                        if (NomLogiciel != application1)
                        {
                            bool find = findLogiciel(application1, listeResult);
                            if (find == false) listeResult.Add(application1);
                        }
                        if (NomLogiciel != application2)
                        {
                            bool find = findLogiciel(application2, listeResult);

                            if (find == false) listeResult.Add(application2);
                        }
                    }
                }
                return listeResult;
            }
            catch (Exception ex)
            {
                Log.Ecrire("GetPartages:" + ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.FATAL);
                return null;
            }
        }

        /// <summary>
        /// Two separate deletes cover both columns. If the first one throws, the second does not
        /// run.
        /// </summary>
        public static void VidePartages(string Application, bool WS = false)
        {
            string TABLENAME = "PARTAGES";
            if (WS) TABLENAME = "WS_" + TABLENAME;
            ClassSQL.Execute("DELETE FROM " + TABLENAME + " where APPLICATION1='" + EchappeSql(Application) + "'");
            ClassSQL.Execute("DELETE FROM " + TABLENAME + " where APPLICATION2='" + EchappeSql(Application) + "'");
        }


        /// <summary>
        /// A linear scan using ordinal string equality. GetPartages calls it once per candidate
        /// name to keep its result free of repeats.
        /// </summary>
        private static bool findLogiciel(string NomLogiciel, IList<string> rows)
        {
            try
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    if (NomLogiciel == rows[i]) return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Ecrire("findLogiciel:" + ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.FATAL);
                return false;
            }
        }

        /// <summary>
        /// Deletes the pairing in both orders, because AjoutePartage stores only the order it was
        /// given. It returns true whether or not any row was removed.
        /// </summary>
        public static bool SupprimePartage(string NomLogiciel, string NomLogicielAvecQui, bool WS = false)
        {
            string TABLENAME = "PARTAGES";
            if (WS) TABLENAME = "WS_" + TABLENAME;
            ClassSQL.Execute("DELETE FROM " + TABLENAME + " where APPLICATION1='" + EchappeSql(NomLogicielAvecQui) + "' AND APPLICATION2='" + EchappeSql(NomLogiciel) + "'");
            ClassSQL.Execute("DELETE FROM " + TABLENAME + " where APPLICATION1='" + EchappeSql(NomLogiciel) + "' AND APPLICATION2='" + EchappeSql(NomLogicielAvecQui) + "'");
            return true;

        }

        public static bool AjoutePartage(string NomLogiciel, string NomLogicielAvecQui, bool WS = false)
        {
            string TABLENAME = "PARTAGES";
            if (WS) TABLENAME = "WS_" + TABLENAME;

            // With no column list, the two values fill the table's first two columns in order.
            ClassSQL.Execute("INSERT INTO  " + TABLENAME + " VALUES('" + EchappeSql(NomLogiciel) + "','" + EchappeSql(NomLogicielAvecQui) + "');");
            return true;

        }

        /// <summary>
        /// The name "WS" and identical names count as paired without any query. Otherwise it looks
        /// for a row with logiciel1 in either column and logiciel2 in either column. For example,
        /// row (B,A) makes (A,B) return true.
        /// </summary>
        public static bool SontCollaboratifs(string logiciel1, string logiciel2,bool WS=false)
        {
            try
            {
                string TABLENAME = "PARTAGES";
                if (WS) TABLENAME = "WS_" + TABLENAME;

                if (logiciel1 == "WS") return true;
                if (logiciel2 == "WS") return true;

                if (logiciel1 == logiciel2) return true;

                List<object[]> result = ClassSQL.ExecuteAvecRetour("SELECT * FROM " + TABLENAME + " WHERE APPLICATION1='" + EchappeSql(logiciel1) + "' OR APPLICATION2='" + EchappeSql(logiciel1) + "';");
                if (result == null) return false;

                for(int i = 0; i < result.Count; i++)
                {
                    if (result[i][0].ToString() == logiciel2) return true;
                    if (result[i][1].ToString() == logiciel2) return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.Ecrire("SontCollaboratifs:" + ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.FATAL);
                return false;
            } 
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in the SQL text, for
        /// example O'Neil becomes O''Neil. A null value is returned unchanged.
        /// </summary>
        private static string EchappeSql(string valeur)
        {
            if (valeur == null) return null;
            return valeur.Replace("'", "''");
        }
    }
}
