using System;
using System.Collections.Generic;
using System.Linq;
using ElsaNor;
using System.Data;

namespace syncom.Maintenance
{
    /// <summary>
    /// One row of COMPATIBILITY_SYNCHROVERSION. It states that LogicielA at VersionLogicielA works
    /// with LogicielB at VersionLogicielB. Lookups treat the pair from either side.
    /// </summary>
    public class CompatibleSynchroVersion
    {
        /// <summary>
        /// The four strings GetCompatibility can return.
        /// </summary>
        public const string COMPATIBILITYERROR = "COMPATIBILITY_ERROR";
        public const string COMPATIBILITYOK = "COMPATIBILITY_OK";
        public const string COMPATIBILITYNOK = "COMPATIBILITY_NOK";
        public const string COMPATIBILITYNOEXIST = "COMPATIBILITY_NO_EXIST";
        /// <summary>
        /// Id de l'enregistrement dans CompatibilitySynchroVertion
        /// </summary>
        private long m_id;

        /// <summary>
        /// Logiciel A dans la table
        /// </summary>
        private string m_logicielA = "";

        /// <summary>
        /// Logiciel B dans la table
        /// </summary>
        private string m_logicielB = "";

        /// <summary>
        /// Version logiciel A dans la table
        /// </summary>
        private double m_versionLogicielA;

        /// <summary>
        /// Version logiciel B dans la table
        /// </summary>
        private double m_versionLogicielB;
                
        /// <summary>
        /// Instancie un nouvel objet CompatibleSynchroVersion à partir des informations passé en paramètre
        /// </summary>
        /// <param name="logicielA">Nom du logiciel A</param>
        /// <param name="versionLogicielA">Version du logiciel A</param>
        /// <param name="logicielB">Nom du logiciel B</param>
        /// <param name="versionLogicielB">Version du logiciel B</param>
        public CompatibleSynchroVersion(string logicielA,double versionLogicielA,string logicielB,double versionLogicielB)
        {
            this.m_logicielA = logicielA;
            this.m_versionLogicielA = versionLogicielA;
            this.m_logicielB = logicielB;
            this.m_versionLogicielB = versionLogicielB;
        }
		
        /// <summary>
        /// Instancie un objet vide
        /// </summary>
        public CompatibleSynchroVersion()
        {

        }
        /// <summary>
        /// Id de l'enregistrement dans CompatibilitySynchroVertion
        /// </summary>
        public long Id
        {
            get { return m_id; }
            set { m_id = value; }
        }


        /// <summary>
        /// Logiciel A dans la table
        /// </summary>
        public string LogicielA
        {
            get { return m_logicielA; }
            set { m_logicielA = value; }
        }

        /// <summary>
        /// Logiciel B dans la table
        /// </summary>
        public string LogicielB
        {
            get { return m_logicielB; }
            set { m_logicielB = value; }
        }

        /// <summary>
        /// Version logiciel A dans la table
        /// </summary>
        public double VersionLogicielA
        {
            get { return m_versionLogicielA; }
            set { m_versionLogicielA = value; }
        }

        /// <summary>
        /// Version logiciel B dans la table
        /// </summary>
        public double VersionLogicielB
        {
            get { return m_versionLogicielB; }
            set { m_versionLogicielB = value; }
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL literal; null becomes the empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Insère un enregistrement dans la table CompatibilitySynchroVersion
        /// </summary>
        /// <returns>Vrai si l'insert se passe bien</returns>
        public bool Insert()
        {
            // Commas in the versions are replaced with dots so a decimal-comma culture still
            // produces a SQL number, e.g. 2,5 becomes 2.5. Id is not written; the database assigns
            // it.
            return ClassSQL.Execute(
                    "INSERT INTO COMPATIBILITY_SYNCHROVERSION(LOGICIEL_A,LOGICIEL_B,VERSION_LOGICIEL_A,VERSION_LOGICIEL_B) \r\n" +
                    "VALUES ('" + EscapeSql(this.m_logicielA) + "','" + EscapeSql(this.m_logicielB) + "'," + this.m_versionLogicielA.ToString().Replace(",", ".") + "," + this.m_versionLogicielB.ToString().Replace(",",".") + ")");
        }

        /// <summary>
        /// Rempli un objet CompatibleSynchroVersion à partir d'un DataRow
        /// </summary>
        /// <param name="row">Datarow à utilisé</param>
        public void Fill(DataRow row)
        {
            //ID (optionel)
            if (row.Table.Columns.Contains("ID"))
            {
                // ID is read only when the result set has that column, so the same Fill serves
                // queries that omit it. A failed TryParse leaves 0.
                long.TryParse(row["ID"].ToString(), out this.m_id);
            }

            //Logiciel A
            this.m_logicielA = row["LOGICIEL_A"].ToString();

            //Logiciel b
            this.m_logicielB = row["LOGICIEL_B"].ToString();

            //Version logiciel B
            double.TryParse(row["VERSION_LOGICIEL_B"].ToString(), out this.m_versionLogicielB);

            //Version logiciel a
            double.TryParse(row["VERSION_LOGICIEL_A"].ToString(), out this.m_versionLogicielA);
        }

        /// <summary>
        /// Dertermine la compatibilité d'une application avec les autres applications
        /// </summary>
        /// <param name="application">Nom de l'application (name^product^guid)</param>
        public static string GetCompatibility(string application)
        {
            // Returned when the list is null or when anything in the try block throws. That
            // includes an application name with fewer than three '^' parts, which makes
            // Split(...)[2] throw.
            string compatible = CompatibleSynchroVersion.COMPATIBILITYERROR;

            try
            {
                //Récupère le GUID de l'application
                string guid = application.Split('^')[2];

                //Récupère toutes les dépendances de l'application
                List<CompatibleSynchroVersion> allApplicationCompatible = CompatibleSynchroVersion.GetSynchroVersionCompatibleWithThisApplication(application);

                // A null list is logged and reported as COMPATIBILITY_ERROR.
                if (allApplicationCompatible == null)
                {
                    //Log
                    BravaTor.Log.wsEcrire("La liste des versions pour l'application " + application + " est null.", BravaTor.Log.NIVEAULOG.ERROR);
                    return compatible;
                }
                else if (allApplicationCompatible.Count == 0)
                {
                    // No pair exists for this product at its current version, so the result is
                    // COMPATIBILITY_NO_EXIST and no sibling is checked.
                    return CompatibleSynchroVersion.COMPATIBILITYNOEXIST;
                }

                bool versionsOk = true;

                // Siblings are applications whose last 6 characters equal the guid part. The list
                // includes the application itself, and it passes because every returned pair
                // carries its own product and version.
                DataSet anotherApplication = ClassSQL.ExecuteAvecDataSet(
                    "SELECT APPLICATION,SYNCHROVERSION FROM APPLICATIONS \r\n" +
                    "                    WHERE RIGHT(APPLICATION,6) = '" + EscapeSql(guid) + "'");

                if (anotherApplication != null && anotherApplication.Tables != null && anotherApplication.Tables.Count > 0)
                {
                    foreach (DataRow row in anotherApplication.Tables[0].Rows)
                    {
                        // Split(...)[1] throws when the name has no '^'; the catch below turns
                        // that into COMPATIBILITY_ERROR.
                        string currentApp = row["APPLICATION"].ToString();
                        string logiciel = currentApp.Split('^')[1];
                        double version = 0;
                        // A version that cannot be parsed counts as 0. That sibling then passes
                        // only if a pair lists version 0.
                        double.TryParse(row["SYNCHROVERSION"].ToString(), out version);

                        // Each sibling's product and version must appear on either side of some
                        // pair. The first sibling that fails ends the loop with NOK.
                        versionsOk &= allApplicationCompatible.Exists(v=>((v.LogicielA == logiciel && v.VersionLogicielA == version)||(v.LogicielB== logiciel && v.VersionLogicielB==version)));

                        if (!versionsOk)
                        {
                            return CompatibleSynchroVersion.COMPATIBILITYNOK;
                        }
                    }
                }
                // With no sibling rows at all, the result is still OK.
                return CompatibleSynchroVersion.COMPATIBILITYOK;
            }
            catch (Exception ex)
            {
                BravaTor.Log.wsEcrire("erreur dans les requete de vérification de compatibilité de version : " + ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.FATAL);
            }

            return compatible;
        }

        /// <summary>
        /// Retourne une list de CompatibleSynchroVersion en fonction du logiciel sur l'application passé en paramètre
        /// </summary>
        public static List<CompatibleSynchroVersion> GetSynchroVersionCompatibleWithThisApplication(string application)
        {
            // Returns the pairs where this application's product, at its current SYNCHROVERSION,
            // sits on either side.
            List<CompatibleSynchroVersion> compatlist = new List<CompatibleSynchroVersion>();

            try
            {
                //Récupère le nom du produit actuel
                string software = application.Split('^')[1];

                // UNION takes its column names from the first SELECT, and the second SELECT lists
                // the columns swapped. As a result, Fill always puts this product in LogicielA and
                // the partner in LogicielB. Example: stored row (A=X 1.0, B=Y 2.0), queried for Y
                // at 2.0, comes back as LogicielA=Y 2.0, LogicielB=X 1.0. If the application is
                // absent from APPLICATIONS, the subquery yields NULL and no row matches.
                DataSet getAllSynchroVersionCompatible = ClassSQL.ExecuteAvecDataSet(
                    "(SELECT LOGICIEL_B,VERSION_LOGICIEL_B,LOGICIEL_A,VERSION_LOGICIEL_A  \r\n" +
                    "FROM COMPATIBILITY_SYNCHROVERSION\r\n" +
                    "WHERE LOGICIEL_A = '" + EscapeSql(software) + "' AND VERSION_LOGICIEL_A = (\r\n" +
                    "SELECT SYNCHROVERSION FROM APPLICATIONS\r\n" +
                    "WHERE APPLICATION = '" + EscapeSql(application) + "'))\r\n" +
                    "UNION\r\n" +
                    "(SELECT LOGICIEL_A, VERSION_LOGICIEL_A, LOGICIEL_B, VERSION_LOGICIEL_B\r\n" +
                    "FROM COMPATIBILITY_SYNCHROVERSION\r\n" +
                    "WHERE LOGICIEL_B = '" + EscapeSql(software) + "' AND VERSION_LOGICIEL_B = (\r\n" +
                    "SELECT SYNCHROVERSION FROM APPLICATIONS\r\n" +
                    "WHERE APPLICATION = '" + EscapeSql(application) + "'))");

                if (getAllSynchroVersionCompatible != null && getAllSynchroVersionCompatible.Tables != null && getAllSynchroVersionCompatible.Tables.Count > 0)
                {
                    foreach (DataRow row in getAllSynchroVersionCompatible.Tables[0].Rows)
                    {
                        CompatibleSynchroVersion synchroVersion = new CompatibleSynchroVersion();
                        synchroVersion.Fill(row);
                        compatlist.Add(synchroVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the result is an empty list, so GetCompatibility then reports
                // NO_EXIST rather than ERROR.
                compatlist = new List<CompatibleSynchroVersion>();
                BravaTor.Log.wsEcrire("erreur dans les requete de vérification de compatibilité de version : " + ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.FATAL);
            }

            return compatlist;
        }

        /// <summary>
        /// Retourne la liste des CompatibleSynchroVersion de la base.
        /// </summary>
        public static List<CompatibleSynchroVersion> GetAllSynchroVersionCompatible()
        {
            // SELECT * includes ID, so Fill sets Id here. On failure the result is an empty list.
            List<CompatibleSynchroVersion> compatlist = new List<CompatibleSynchroVersion>();

            try
            {
                DataSet getAllSynchroVersionCompatible = ClassSQL.ExecuteAvecDataSet("SELECT * FROM COMPATIBILITY_SYNCHROVERSION");

                if (getAllSynchroVersionCompatible != null && getAllSynchroVersionCompatible.Tables != null && getAllSynchroVersionCompatible.Tables.Count > 0)
                {
                    foreach (DataRow row in getAllSynchroVersionCompatible.Tables[0].Rows)
                    {
                        CompatibleSynchroVersion synchroVersion = new CompatibleSynchroVersion();
                        synchroVersion.Fill(row);
                        compatlist.Add(synchroVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                compatlist = new List<CompatibleSynchroVersion>();
                BravaTor.Log.wsEcrire("erreur dans les requete de vérification de compatibilité de version : " + ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.FATAL);
            }

            return compatlist;
        }

        /// <summary>
        /// Mets à jour la version pour une application
        /// </summary>
        /// <param name="application">Nom de l'application (nom^produit^guid)</param>
        /// <param name="version">Nouvelle version</param>
        /// <returns>True si mis à jour sinon faux</returns>
        public static bool ChangeSynchroVersionApplication(string application, double version)
        {
            // A comma in the version is replaced with a dot to keep it a SQL number. Returns
            // whatever ClassSQL.Execute reports.
            return ClassSQL.Execute("UPDATE APPLICATIONS SET SYNCHROVERSION=" + version.ToString().Replace(",",".") + " WHERE APPLICATION='" + EscapeSql(application) + "'");
        }
    }
}
