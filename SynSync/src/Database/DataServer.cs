using System;
using System.Collections.Generic;
using System.Linq;
using SynSync.Common;

namespace SynSync.Database
{
    /// <summary>
    /// Lectures de la base locale (ElsaNor.ClassSQL) utiles au serveur SynSync.
    /// Les requêtes ne portent aucune valeur : le filtrage se fait sur les lignes lues.
    /// </summary>
    public static class DataServer
    {
        /// <summary>
        /// Messages prioritaires enregistrés et encore remis à aucun montparnasse
        /// </summary>
        public static IEnumerable<SyncMessage> GetHighPriorityMessages()
        {
            List<SyncMessage> oMessages = new List<SyncMessage>();
            List<object[]> oRows = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT MESSAGE FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE NOT IN (SELECT IDMESSAGE FROM MESSAGESTRAITESRESEAU_PRIORITAIRES)");
            if (oRows != null)
            {
                foreach (object[] oRow in oRows.Where(m => m[0] != null && !String.IsNullOrEmpty(m[0].ToString())))
                    oMessages.Add(new SyncMessage(oRow[0].ToString(), false, true));
            }
            return oMessages;
        }

        /// <summary>
        /// Montparnasses connus : [0] = GUID, [1] = IP
        /// </summary>
        public static List<object[]> GetListOfMontparnasses()
        {
            return ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT GUID, MONTPARNASSE FROM MONTPARNASSES");
        }

        /// <summary>
        /// Applications (GUID^LOGICIEL^LICENCE) dont le logiciel appartient au groupe, sauf l'émetteur
        /// </summary>
        public static IEnumerable<object[]> GetApplicationInGroup(string sGroup, string sInitialSender)
        {
            List<object[]> oGroups = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT GROUPE, LOGICIEL FROM GROUPES");
            if (oGroups == null)
                return new List<object[]>();

            List<string> oSofts = oGroups.Where(m => m[0].ToString() == sGroup).Select(m => m[1].ToString()).ToList();

            return GetApplications(sInitialSender).Where(m => m[0].ToString().Split('^').Length > 1 && oSofts.Contains(m[0].ToString().Split('^')[1])).ToList();
        }

        /// <summary>
        /// Applications (GUID^LOGICIEL^LICENCE) de même logiciel et même licence, sauf l'émetteur
        /// </summary>
        public static IEnumerable<object[]> GetApplicationWithSameSoftAndLicence(string sSoft, string sLicence, string sInitialSender)
        {
            return GetApplications(sInitialSender).Where(m => m[0].ToString().EndsWith("^" + sSoft + "^" + sLicence)).ToList();
        }

        private static IEnumerable<object[]> GetApplications(string sInitialSender)
        {
            List<object[]> oApplications = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT APPLICATION FROM APPLICATIONS");
            if (oApplications == null)
                return new List<object[]>();

            return oApplications.Where(m => m[0] != null && m[0].ToString() != sInitialSender);
        }
    }
}
