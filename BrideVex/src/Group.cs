/*
 * Reports whether GROUPES holds a row pairing the given group and software, building the query
 * with single quotes doubled in both values.
 */
using System.Collections.Generic;
using ElsaNor;

namespace BrideVex
{
    public static class Group
    {
        public static bool EstDansGroupe(string NomGroupe, string NomLogiciel)
        {
            List<object[]> pRequete = ClassSQL.ExecuteAvecRetour("SELECT * FROM GROUPES WHERE GROUPE='" + EchapperTexte(NomGroupe) + @"' and LOGICIEL='" + EchapperTexte(NomLogiciel) + @"';");
            // A null result counts as no match, the same as an empty one.
            if (pRequete == null)
                return false;
            if (pRequete.Count == 0)
                return false;

            return true;
        }

        private static string EchapperTexte(string Valeur)
        {
            // A null value is passed through, and the string concatenation above then inserts an
            // empty string.
            if (Valeur == null)
                return Valeur;
            return Valeur.Replace("'", "''");
        }
    }
}
