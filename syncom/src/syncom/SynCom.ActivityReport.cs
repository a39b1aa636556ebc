/*
 * Builds a daily HTML activity report for the sync server and can mail it. The report is filled
 * with counts taken from SQL queries, data folders and database file sizes. CreateActivityReport
 * loads an HTML template from the BravaTor assembly resources. It computes global and per-licence
 * statistics, then replaces each $NAME$ placeholder in the template with a number or an HTML
 * fragment. GetApplicationNoRegister supplies "id$date" strings that the report splits back apart,
 * and DeleteApplicationNoRegister removes such entries; ClassSQL.BaseTest is read throughout to
 * choose between test and production folders and labels, while CreateFileArchitectureFile stands
 * apart and writes a directory listing file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using BravaTor;
using SynXML;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ServiceModel.Web;
using System.ServiceModel;
using SynFTP;
using System.Security.Cryptography;
using System.Data;
using System.Diagnostics;
using ElsaNor;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;

namespace syncom
{
    public partial class SynCom : Isyncom
    {

        /// <summary>
        /// Methode pour créer le rapport d'activité de chaque jour.
        /// </summary>
        /// <param name="adresses">Mail de destination. Il faut séparer les destinations par des ';'. Exemple : "adresse1@mail.fr;adresse2@mail.fr"</param>
        public void CreateActivityReport(bool sendMail = true, string adresses = "report1@support-team.example;report2@support-team.example;report3@support-team.example;report4@support-team.example;report5@support-team.example;report6@support-team.example;report7@support-team.example")
        {
            // Everything below runs inside one try block. Any exception that escapes the inner
            // database-size section is logged at ERROR level, and the report is then neither
            // completed nor mailed. The method is void, so the caller receives no sign of the
            // failure.
            try
            {
                // The template is an embedded resource of the assembly that holds Tools. It is
                // read whole into a byte array and decoded as UTF-8, so its placeholders can be
                // replaced in place inside a StringBuilder.
                Stream ressourceStreamHtmlReport = Assembly.GetAssembly(typeof(Tools)).GetManifestResourceStream("BravaTor.Resources.ServerActivityReport.html");
                byte[] byteArrayHtmlReport = new byte[ressourceStreamHtmlReport.Length];
                ressourceStreamHtmlReport.Read(byteArrayHtmlReport, 0, (int)ressourceStreamHtmlReport.Length);
                StringBuilder htmlRapport = new StringBuilder();
                htmlRapport.Append(Convert.ToString(System.Text.Encoding.UTF8.GetString(byteArrayHtmlReport)));
                // The same template serves both environments; only the $TYPESERVEUR$ label changes
                // with ClassSQL.BaseTest.
                if (ClassSQL.BaseTest)
                {
                    htmlRapport.Replace("$TYPESERVEUR$", "test");
                }
                else
                {
                    htmlRapport.Replace("$TYPESERVEUR$", "production");
                }

                // The SUBSTRING expression takes the six characters that follow the second '^' of
                // APPLICATION. For a value shaped "AA^BB^123456^CC", the first '^' is at position
                // 3, so the next search starts at 4 and finds the '^' at 6. SUBSTRING then starts
                // at 7 and returns "123456". The number of distinct values of that key fills
                // $NBLICENCE$.
                int nbLicences = ClassSQL.NbEnreg("SELECT COUNT(DISTINCT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6))) FROM APPLICATIONS ");

                // The same application list feeds $NBAPPLICATIONS$, the single-application licence
                // count and the main per-licence loop.
                List<SynApplicationMetier> lApplications = this.GetAllApplications();
                int nbApplications = lApplications.Count;

                List<string> lLicenceNotDoublon = new List<string>();
                // An application is kept only when GetApplicationsByLicence returns exactly one
                // application for its licence. The list size is therefore the number of licences
                // used by a single application, and applications that share a licence are all left
                // out. Its Count fills $NBLICENCE1APPLICATIONS$.
                foreach (SynApplicationMetier App in lApplications)
                {
                    if (GetApplicationsByLicence(App.GetNumLicence()).Count == 1)
                    {
                        lLicenceNotDoublon.Add(App.GetApplication());
                    }
                }

                // The five queries below group APPLICATIONS by the same six-character key as the
                // licence count. They count how many groups have exactly 2, 3, 4 or 5 rows, or
                // more than 5. For example, keys that appear 2, 2 and 7 times give nbLicences2App
                // = 2 and nbLicencesMore5App = 1.
                int nbLicences2App = ClassSQL.NbEnreg(
                    "SELECT COUNT(*) FROM(\r\nSELECT COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as x " +
                    "\r\nFROM APPLICATIONS GROUP BY SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) " +
                    "\r\nHaving COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) = 2) as t"
                    );
                int nbLicences3App = ClassSQL.NbEnreg(
                    "SELECT COUNT(*) FROM(\r\nSELECT COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as x " +
                    "\r\nFROM APPLICATIONS GROUP BY SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) " +
                    "\r\nHaving COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) = 3) as t"
                    );
                int nbLicences4App = ClassSQL.NbEnreg(
                    "SELECT COUNT(*) FROM(\r\nSELECT COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as x " +
                    "\r\nFROM APPLICATIONS GROUP BY SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) " +
                    "\r\nHaving COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) = 4) as t"
                    );
                int nbLicences5App = ClassSQL.NbEnreg(
                    "SELECT COUNT(*) FROM(\r\nSELECT COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as x " +
                    "\r\nFROM APPLICATIONS GROUP BY SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) " +
                    "\r\nHaving COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) = 5) as t"
                    );
                int nbLicencesMore5App = ClassSQL.NbEnreg(
                    "SELECT COUNT(*) FROM(\r\nSELECT COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) as x " +
                    "\r\nFROM APPLICATIONS GROUP BY SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6) " +
                    "\r\nHaving COUNT(SUBSTRING(APPLICATION,(CHARINDEX('^',APPLICATION,CHARINDEX('^',APPLICATION)+1)+1),6)) > 5) as t"
                    );

                // These three counts match the text anywhere in APPLICATION with LIKE '%...%', so
                // they count application rows, not distinct licences.
                int nbLicenceVega5 = ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS  WHERE APPLICATION LIKE '%VEGA5%'");
                int nbLicenceVegaLocal = ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS  WHERE APPLICATION LIKE '%" + ClassConst.GROUPELOGICIELVEGALOCAL + "%'");
                int nbLicencesMobile = ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS WHERE APPLICATION LIKE '%MOBILE%'");
                long nbMessagesGlobal = GetNbMessageArchive();
                int nbMessagesRapportEligibilite = ClassSQL.NbEnreg("SELECT COUNT(*) FROM ELIGIBILITYREPORT  ");

                // The counters and name lists below are filled per application in the main loop
                // and later turned into placeholders. The lists hold application names so they can
                // be printed as HTML bullet lists.
                int nbApplications2000Messages = 0;
                int nbApplications10000Messages = 0;
                int nbApplicationConnexion15Jours = 0;
                int nbApplicationConnexion1Mois = 0;
                int nbApplicationsMessagesSansEmetteur = 0;
                int nbApplicationsBadCursor = 0;

                List<string> lApplications10000 = new List<string>();
                List<string> lApplications1Mois = new List<string>();
                List<string> lApplicationsMessagesSansEmetteur = new List<string>();
                List<string> lApplicationsMessagesTraitesSansEmetteur = new List<string>();
                List<string> lApplicationsBadCursor = new List<string>();
                List<string> lApplicationsInDoublon = new List<string>();
                List<string> lApplicationsNoRegister = new List<string>();
                List<string> lLicenceDistantLocal = new List<string>();
                int nbBinary = 0;
                // The binary folder that is counted depends on the environment. Directory.GetFiles
                // throws if a folder is missing, which ends the whole report through the outer
                // catch.
                if (!ClassSQL.BaseTest)
                    nbBinary = Directory.GetFiles(SynCom.Config.WSDirectoryBinary).Length;
                else
                    nbBinary = Directory.GetFiles(SynCom.Config.WSDirectoryBinaryTest).Length;
                int nbBinaryMobile = Directory.GetFiles(ClassConst.rep_WsBinaryMobile(ClassSQL.BaseTest)).Length;

                //Mise à jour des informations des licences (nbMessages)
                StringBuilder sTotalInfoLicences = new StringBuilder();
                // This HTML table collects one row per licence plus a final TOTAL row, and
                // replaces $INFOSLICENCE$ as a whole. Its header declares fifteen columns, in the
                // order in which the rows append their values.
                sTotalInfoLicences.AppendLine("<br /><br />");
                sTotalInfoLicences.AppendLine("        <h2>Informations licences : </h2>");
                sTotalInfoLicences.AppendLine("<br />Nombre de message dans les tables message et message traités");
                sTotalInfoLicences.AppendLine("<Table  border=\"1\" style=\"width: 100 % \">");
                sTotalInfoLicences.AppendLine("<tr><td><b>Licence</b></td><td><b>Nb Vega distant</b></td><td><b>Nb Vega local</b></td><td><b>Nb Mobile</b></td><td><b>Nb Total Application</b></td><td><b>Messages</b></td><td><b>Messages Vega5</b></td><td><b>Messages VM3</b></td><td><b>Messages Traités</b></td><td><b>Messages à purger VEGA</b></td><td><b>Messages à purger MOBILE</b></td><td><b>Messages traités à purger</b></td><td><b>Lock d'enregistrement</b></td><td><b>Vieux Lock d'enregistrement (> 3mois)</b></td><td><b>Vieux messages (> 3mois)</b></td></tr>");
                // Each of these fourteen accumulators sums, across licence rows, the value written
                // in the same column position of those rows. The TOTAL row therefore lines up
                // position by position with the fourteen value columns after the licence cell.
                long nbAppsDistantLocalMobileTotal = 0;
                long nbMessagesVega5 = 0;
                long nbMessagesVegaLocal = 0;
                long nbMessagesMobile = 0;
                long nbMessagesPourEnvoi = 0;
                long nbMessagesVega5Enreg = 0;
                long nbMessagesMobileEnreg = 0;
                long nbMessagesTraitesVega = 0;
                long nbMessagesTraitesMobile = 0;
                long nbMessagesTraites = 0;
                long nbMessagesTraitesAPurger = 0;
                long nbMessagesTraitesAIgnorer = 0;
                long nbLockEnregistrement = 0;
                long nbVieillesLockEnregistrement = 0;

                // An application whose licence has no MESSAGES_<licence> table is skipped
                // entirely. It adds nothing to the counters, the lists or the licence table.
                foreach (SynApplicationMetier App in lApplications)
                {

                    if (ClassSQL.TableExist("MESSAGES_" + App.GetNumLicence()))
                    {
                        // Applications of the licence are counted by exact LOGICIEL values:
                        // "VEGA5^<licence>", "<local group>^<licence>" and "MOBILE^<licence>". The
                        // three counts are stored as bytes and summed into a long for the total
                        // column.
                        byte nbAppsDistant = (byte)ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS WHERE LOGICIEL='VEGA5^" + App.GetNumLicence() + "'");
                        byte nbAppsLocal = (byte)ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS WHERE LOGICIEL='" + ClassConst.GROUPELOGICIELVEGALOCAL + "^" + App.GetNumLicence() + "'");
                        byte nbAppsMobile = (byte)ClassSQL.NbEnreg("SELECT COUNT(*) FROM APPLICATIONS WHERE LOGICIEL='MOBILE^" + App.GetNumLicence() + "'");
                        long nbAppsTotal = nbAppsDistant + nbAppsLocal + nbAppsMobile;
                        // This per-application count drives the 2000 and 10000 thresholds further
                        // down. The queries after it cover the whole licence tables, so they run
                        // again for every application that shares the licence.
                        long nbMessageForApplication = this.GetNbMessagesToGetToApplication(App.GetApplication());
                        long nbMessages = ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGES_" + App.GetNumLicence() + ";");
                        long nbMessagesTraitesGlobal = ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGESTRAITES_" + App.GetNumLicence() + ";");
                        // The mobile and distant splits match TYPEDEST by substring. A row is
                        // counted in each split whose text appears in it.
                        long nbMessagesMobileTemp = ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGES_" + App.GetNumLicence() + " WHERE TYPEDEST LIKE '%MOBILE%';");
                        long nbMessagesDistantTemp = ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGES_" + App.GetNumLicence() + " WHERE TYPEDEST LIKE '%VEGA%';");
                        long nbLockTemp = 0;
                        long nbVieillesLockEnregistrementTemp = 0;
                        // The lock table is optional; without it, both lock counts stay 0 for this
                        // licence.
                        if (ClassSQL.TableExist("LOCKENREGISTREMENT_" + App.GetNumLicence()))
                        {
                            nbLockTemp = ClassSQL.NbEnreg("SELECT COUNT(*) FROM LOCKENREGISTREMENT_" + App.GetNumLicence() + ";");
                            // DATEADD(month,-3,current_timestamp) sets the "older than three
                            // months" cut-off at query time. The same cut-off is used for old
                            // locks and for old messages.
                            nbVieillesLockEnregistrementTemp = ClassSQL.NbEnreg("SELECT COUNT(*) FROM LOCKENREGISTREMENT_" + App.GetNumLicence() + " WHERE Date < DATEADD(month,-3,current_timestamp);");
                        }
                        long nbVieillesMessagesTemp = ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGES_" + App.GetNumLicence() + " WHERE DATEMESSAGE < DATEADD(month,-3,current_timestamp);");
                        // Counts messages whose TYPEDEST ends in "VEGA5^<licence>" and whose
                        // IDNUMMESSAGE appears in the processed table at least as many times as
                        // the licence has VEGA5 applications. With 3 VEGA5 applications, a message
                        // with 3 processed rows is counted and one with 2 is not. With 0 such
                        // applications, every id present in the processed table meets the HAVING
                        // clause.
                        long nbMessagesTraitesAPurgerVega = ClassSQL.NbEnreg(@";WITH messageToPurge AS(
				        SELECT IDNUMMESSAGE FROM MESSAGESTRAITES_" + App.GetNumLicence() + @" as mt
			        GROUP BY IDNUMMESSAGE
				        HAVING COUNT(IDNUMMESSAGE) >= (SELECT COUNT(*) FROM APPLICATIONS WHERE
				        LOGICIEL = 'VEGA5^" + App.GetNumLicence() + @"')
				        )
			        SELECT COUNT(*)
				        FROM MESSAGES_" + App.GetNumLicence() + @"
				        as m
			        INNER JOIN messageToPurge as mp ON m.IDNUMMESSAGE = mp.IDNUMMESSAGE
			        WHERE TYPEDEST LIKE '%VEGA5^" + App.GetNumLicence() + @"' ");

                        // Applies the same rule as the VEGA5 count to TYPEDEST values ending in
                        // "MOBILE^<licence>", compared with the number of MOBILE applications of
                        // the licence.
                        long nbMessagesTraitesAPurgerMobile = ClassSQL.NbEnreg(@";WITH messageToPurge AS(
				        SELECT IDNUMMESSAGE FROM MESSAGESTRAITES_" + App.GetNumLicence() + @" as mt
				   GROUP BY IDNUMMESSAGE
				        HAVING COUNT(IDNUMMESSAGE) >= (SELECT COUNT(*) FROM APPLICATIONS WHERE
				        LOGICIEL = 'MOBILE^" + App.GetNumLicence() + @"')
				        )
			        SELECT COUNT(*)
				        FROM MESSAGES_" + App.GetNumLicence() + @"
				        as m
			        INNER JOIN messageToPurge as mp ON m.IDNUMMESSAGE = mp.IDNUMMESSAGE
			        WHERE TYPEDEST LIKE '%MOBILE^" + App.GetNumLicence() + "'");
                        // Numbers the processed rows within each IDMESSAGE and keeps the first row
                        // of each group whose IDNUMMESSAGE no longer exists in the messages table.
                        // It then counts every processed row that carries one of those
                        // IDNUMMESSAGE values. The result fills the processed-messages-to-purge
                        // column.
                        long nbMessagesTraitesAIgnorerTemp = ClassSQL.NbEnreg(@"SELECT COUNT(*) 
					FROM MESSAGESTRAITES_" + App.GetNumLicence() + @" 
					WHERE MESSAGESTRAITES_" + App.GetNumLicence() + @".IDNUMMESSAGE IN(
						SELECT a.IDNUMMESSAGE FROM
							(SELECT IDNUMMESSAGE,
								ROW_NUMBER() OVER(PARTITION BY IDMESSAGE ORDER BY IDMESSAGE) AS RowNumber
								FROM MESSAGESTRAITES_" + App.GetNumLicence() + @" WITH(NOLOCK)) AS a
						LEFT OUTER JOIN MESSAGES_" + App.GetNumLicence() + @" as m ON a.IDNUMMESSAGE = m.IDNUMMESSAGE
						WHERE   a.RowNumber = 1 AND m.IDNUMMESSAGE IS NULL)");
                        // The thresholds are strict and cumulative. An application with 12000
                        // messages counts in both the over-2000 and the over-10000 figures, while
                        // exactly 2000 counts in neither. Only the over-10000 case records the
                        // application name.
                        if (nbMessageForApplication > 2000)
                            nbApplications2000Messages++;
                        if (nbMessageForApplication > 10000)
                        {
                            nbApplications10000Messages++;
                            lApplications10000.Add(App.GetApplication());
                        }
                        // DateLastAccess is compared with the current local time. An application
                        // idle for 40 days counts in both the 15-day and the one-month figures,
                        // while one idle for 20 days counts only in the first.
                        if (App.DateLastAccess < DateTime.Now.AddDays(-15))
                            nbApplicationConnexion15Jours++;
                        if (App.DateLastAccess < DateTime.Now.AddMonths(-1))
                        {
                            nbApplicationConnexion1Mois++;
                            lApplications1Mois.Add(App.GetApplication());
                        }
                        // A licence's messages are flagged when any EMETTEUR is missing from the
                        // APPLICATION values that contain the licence text. The check runs per
                        // application, so every application of a flagged licence adds its own
                        // count and list entry.
                        if (ClassSQL.NbEnreg("SELECT COUNT(IDNUMMESSAGE) FROM MESSAGES_" + App.GetNumLicence() + " WHERE EMETTEUR NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION LIKE '%" + App.GetNumLicence() + "%');") > 0)
                        {
                            nbApplicationsMessagesSansEmetteur++;
                            lApplicationsMessagesSansEmetteur.Add(App.GetApplication());
                        }
                        // This check compares APPLICATION in the processed table with applications
                        // whose LOGICIEL ends in the licence. The Contains test keeps each name
                        // once, and the list's Count fills
                        // $NBAPPLICATIONSMESSAGESTRAITESSANSEMETTEUR$.
                        if (ClassSQL.NbEnreg(@"SELECT COUNT(IDNUMMESSAGE) 
					FROM MESSAGESTRAITES_" + App.GetNumLicence() + @" WHERE APPLICATION NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE LOGICIEL LIKE '%" + App.GetNumLicence() + "');") > 0)
                        {
                            if (!lApplicationsMessagesTraitesSansEmetteur.Contains(App.GetApplication()))
                                lApplicationsMessagesTraitesSansEmetteur.Add(App.GetApplication());
                        }
                        // The licence table must hold one row per licence even though several
                        // applications share it. When the builder already contains a cell with
                        // this licence, both the row and its additions to the totals are skipped.
                        // The first application seen for a licence therefore decides its row.
                        if (!sTotalInfoLicences.ToString().Contains("<td>" + App.GetNumLicence() + "</td>"))
                        {
                            sTotalInfoLicences.AppendLine(" <tr><td>" +
                                App.GetNumLicence() + "</td><td>" +
                                nbAppsDistant + "</td><td>" +
                                nbAppsLocal + "</td><td>" +
                                nbAppsMobile + "</td><td>" +
                                nbAppsTotal + "</td><td>" +
                                nbMessages + "</td><td>" +
                                nbMessagesDistantTemp + "</td><td>" +
                                nbMessagesMobileTemp + "</td><td>" +
                                nbMessagesTraitesGlobal + "</td><td>" +
                                nbMessagesTraitesAPurgerVega + "</td><td>" +
                                nbMessagesTraitesAPurgerMobile + "</td><td>" +
                                nbMessagesTraitesAIgnorerTemp + "</td><td>" +
                                nbLockTemp + "</td><td>" +
                                nbVieillesLockEnregistrementTemp + "</td><td>" +
                                nbVieillesMessagesTemp + "</td></tr>");
                            nbAppsDistantLocalMobileTotal = nbAppsDistantLocalMobileTotal + nbAppsDistant;
                            nbMessagesVega5 = nbMessagesVega5 + nbAppsLocal;
                            nbMessagesVegaLocal = nbMessagesVegaLocal + nbAppsMobile;
                            nbMessagesMobile = nbMessagesMobile + nbAppsTotal;
                            nbMessagesPourEnvoi = nbMessagesPourEnvoi + nbMessages;
                            nbMessagesVega5Enreg = nbMessagesVega5Enreg + nbMessagesDistantTemp;
                            nbMessagesMobileEnreg = nbMessagesMobileEnreg + nbMessagesMobileTemp;
                            nbMessagesTraitesVega = nbMessagesTraitesVega + nbMessagesTraitesGlobal;
                            nbMessagesTraitesMobile = nbMessagesTraitesMobile + nbMessagesTraitesAPurgerVega;
                            nbMessagesTraites = nbMessagesTraites + nbMessagesTraitesAPurgerMobile;
                            nbMessagesTraitesAPurger = nbMessagesTraitesAPurger + nbMessagesTraitesAIgnorerTemp;
                            nbMessagesTraitesAIgnorer = nbMessagesTraitesAIgnorer + nbLockTemp;
                            nbLockEnregistrement = nbLockEnregistrement + nbVieillesLockEnregistrementTemp;
                            nbVieillesLockEnregistrement = nbVieillesLockEnregistrement + nbVieillesMessagesTemp;
                        }
                        // A licence is listed when it has local applications alongside distant or
                        // mobile ones. The Contains check keeps it to one entry when several of
                        // its applications are visited.
                        if (nbAppsDistant > 0 || nbAppsMobile > 0)
                        {
                            if (nbAppsLocal > 0 && !lLicenceDistantLocal.Contains(App.GetNumLicence()))
                                lLicenceDistantLocal.Add(App.GetNumLicence());
                        }
                        // Applications whose software name contains the local group are not
                        // cursor-checked. For the others, a returned cursor of 0 means there is
                        // nothing to compare. An application is flagged when its stored Cursor is
                        // greater than the returned value and it is not reported offline; for
                        // example, a stored 120 against a returned 100 is flagged.
                        if (!App.GetNomLogiciel().Contains(ClassConst.GROUPELOGICIELVEGALOCAL))
                        {
                            bool _applicationOffline = false;
                            long ret = GetCurseurDynamiqueWS(App.GetApplication(), out _applicationOffline);
                            if (ret != 0)
                            {
                                if (App.Cursor > ret && !_applicationOffline)
                                {
                                    nbApplicationsBadCursor++;
                                    lApplicationsBadCursor.Add(App.GetApplication());
                                }
                            }
                        }
                    }
                }
                // Appended after the loop so that it is the last data row; each cell holds the
                // matching accumulator.
                sTotalInfoLicences.AppendLine(" <tr><td><b>TOTAL</b> </td><td>" +
                                nbAppsDistantLocalMobileTotal + "</td><td>" +
                                nbMessagesVega5 + "</td><td>" +
                                nbMessagesVegaLocal + "</td><td>" +
                                nbMessagesMobile + "</td><td>" +
                                nbMessagesPourEnvoi + "</td><td>" +
                                nbMessagesVega5Enreg + "</td><td>" +
                                nbMessagesMobileEnreg + "</td><td>" +
                                nbMessagesTraitesVega + "</td><td>" +
                                nbMessagesTraitesMobile + "</td><td>" +
                                nbMessagesTraites + "</td><td>" +
                                nbMessagesTraitesAPurger + "</td><td>" +
                                nbMessagesTraitesAIgnorer + "</td><td>" +
                                nbLockEnregistrement + "</td><td>" +
                                nbVieillesLockEnregistrement + "</td></tr>");
                sTotalInfoLicences.AppendLine(" </Table>");
                //Recherche des applications présentes à la fois dans la base de production et dans la base de test
                DataSet ds = ClassSQL.ExecuteAvecDataSet(@"SELECT APPLICATION FROM [SYNBASE].[dbo].APPLICATIONS
INTERSECT
SELECT APPLICATION as LICENCE FROM [SYNBASE_TEST].[dbo].APPLICATIONS");
                if (ds != null)
                    if (ds.Tables.Count > 0)
                        foreach (DataRow row in ds.Tables[0].Rows)
                            lApplicationsInDoublon.Add(row[0].ToString());

                // Entries come back as "id$date" and are split on '$' when they are listed below.
                lApplicationsNoRegister = GetApplicationNoRegister();
                // StringBuilder.Replace replaces every occurrence, so a placeholder repeated in
                // the template gets the same value each time. A placeholder absent from the
                // template is simply ignored.
                htmlRapport.Replace("$NBLICENCE$", nbLicences.ToString());
                htmlRapport.Replace("$NBAPPLICATIONS$", nbApplications.ToString());
                htmlRapport.Replace("$NBLICENCE1APPLICATIONS$", lLicenceNotDoublon.Count.ToString());
                htmlRapport.Replace("$NBLICENCE2APPLICATIONS$", nbLicences2App.ToString());
                htmlRapport.Replace("$NBLICENCE3APPLICATIONS$", nbLicences3App.ToString());
                htmlRapport.Replace("$NBLICENCE4APPLICATIONS$", nbLicences4App.ToString());
                htmlRapport.Replace("$NBLICENCE5APPLICATIONS$", nbLicences5App.ToString());
                htmlRapport.Replace("$NBLICENCEMORE5APPLICATIONS$", nbLicencesMore5App.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSVEGA5$", nbLicenceVega5.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSVEGALOCAL$", nbLicenceVegaLocal.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSMOBILE$", nbLicencesMobile.ToString());
                // The Greek culture formats the archive count with '.' as group separator, so
                // 1234567 becomes "1.234.567".
                CultureInfo cultureGR = CultureInfo.CreateSpecificCulture("el-GR");
                htmlRapport.Replace("$NBMESSAGESARCHIVES$", nbMessagesGlobal.ToString("0,0", cultureGR));
                htmlRapport.Replace("$NBMRAPPORTELIBILITY$", nbMessagesRapportEligibilite.ToString());
                htmlRapport.Replace("$NBAPPLICATIONS2000MESSAGES$", nbApplications2000Messages.ToString());
                htmlRapport.Replace("$NBAPPLICATIONS10000MESSAGES$", nbApplications10000Messages.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSCONNEXION15JOURS$", nbApplicationConnexion15Jours.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSCONNEXION1MOIS$", nbApplicationConnexion1Mois.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSMESSAGESSANSEMETTEUR$", nbApplicationsMessagesSansEmetteur.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSMESSAGESTRAITESSANSEMETTEUR$", lApplicationsMessagesTraitesSansEmetteur.Count.ToString());
                // Each list below is wrapped in a disc-style ul and substituted for its
                // placeholder. A fresh StringBuilder is created for each list, so fragments never
                // carry over into the next placeholder.
                StringBuilder strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\"> ");
                lApplications10000.Sort();
                foreach (string s in lApplications10000)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONS10000$", strAppTab.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplications1Mois.Sort();
                foreach (string s in lApplications1Mois)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONS1MOIS$", strAppTab.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsMessagesSansEmetteur.Sort();
                foreach (string s in lApplicationsMessagesSansEmetteur)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONSITHMESSAGEWITHOUTSENDER$", strAppTab.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsMessagesTraitesSansEmetteur.Sort();
                foreach (string s in lApplicationsMessagesTraitesSansEmetteur)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONSITHMESSAGETRAITEWITHOUTAPPLICATION$", strAppTab.ToString());
                htmlRapport.Replace("$NBBINARY$", nbBinary.ToString());
                htmlRapport.Replace("$NBBINARYVM3$", nbBinaryMobile.ToString());
                htmlRapport.Replace("$INFOSLICENCE$", sTotalInfoLicences.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSBADCURSOR$", nbApplicationsBadCursor.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsBadCursor.Sort();
                foreach (string s in lApplicationsBadCursor)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONSBADCURSOR$", strAppTab.ToString());
                htmlRapport.Replace("$NBAPPLICATIONSDOUBLON$", lApplicationsInDoublon.Count.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsBadCursor.Sort();
                foreach (string s in lApplicationsInDoublon)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONSDOUBLON$", strAppTab.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsBadCursor.Sort();
                foreach (string s in lApplicationsNoRegister)
                {
                    // Part 0 of the split is the application id and part 1 is the last-try date,
                    // in the form produced by GetApplicationNoRegister.
                    strAppTab.AppendLine("<li>" + s.Split('$')[0] + " connecté la derniére fois le :" + s.Split('$')[1] + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTEAPPLICATIONSNOREGISTER$", strAppTab.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");
                lApplicationsBadCursor.Sort();
                foreach (string s in lLicenceDistantLocal)
                {
                    strAppTab.AppendLine("<li>" + s + "</li>");
                }
                strAppTab.AppendLine("</ul>");
                htmlRapport.Replace("$LISTELICENCEDISTANTLOCAL$", strAppTab.ToString());

                // Lecture du répertoire d'export des VM3 
                StringBuilder strExportVM3 = new StringBuilder();
                // Builds one row per .vegam3 file in the environment's export folder. Each row
                // shows the file name without extension and its local last write time. It shows
                // "Oui" if a file with the same name and the ClassConst.EXTENSIONZIP extension is
                // in the same folder, otherwise "Non".
                strExportVM3.AppendLine("<Table  border=\"1\" style=\"width: 100 % \">");
                strExportVM3.AppendLine("<tr><td><b>Licence</b></td><td><b>Date dernier mise à jour</b></td><td><b>Binaire associé</b></td></tr>");
                foreach (string file in Directory.GetFiles(ClassConst.rep_WsExportVM3(ClassSQL.BaseTest), "*.vegam3"))
                {
                    DateTime datefile = File.GetLastWriteTime(file);
                    string binary = "";
                    if (File.Exists(Path.Combine(ClassConst.rep_WsExportVM3(ClassSQL.BaseTest), Path.GetFileNameWithoutExtension(file) + ClassConst.EXTENSIONZIP)))
                    {
                        binary = "Oui";
                    }
                    else
                    {
                        binary = "Non";
                    }
                    strExportVM3.AppendLine("<tr><td>" + Path.GetFileNameWithoutExtension(file) + "</td><td>" + datefile + "</td><td>" + binary + "</td></tr>");

                }
                strExportVM3.AppendLine("</Table>");

                htmlRapport.Replace("$LISTEEXPORTVM3$", strExportVM3.ToString());
                strAppTab = new StringBuilder();
                strAppTab.AppendLine("<ul type=\"disc\">");

                // Takes base tables whose name part before the first '_' is exactly MESSAGES, and
                // extracts the six characters after that '_'. It then removes any value found as
                // the six characters after the first '^' of LOGICIEL. MESSAGESTRAITES_ tables are
                // not matched, because their prefix differs. Example: a table MESSAGES_123456 with
                // no LOGICIEL of the form "...^123456" yields "123456".
                DataSet tableWithoutLicence = ClassSQL.ExecuteAvecDataSet(@"(SELECT SUBSTRING(TABLE_NAME, CHARINDEX('_', TABLE_NAME, 0) + 1, 6)
FROM   INFORMATION_SCHEMA.TABLES
WHERE Table_Type = 'BASE TABLE' AND
SUBSTRING(TABLE_NAME, 0, CHARINDEX('_', TABLE_NAME, 0)) = 'MESSAGES')
EXCEPT
(
SELECT SUBSTRING(LOGICIEL, CHARINDEX('^', LOGICIEL, 0) + 1, 6)
FROM APPLICATIONS)");
                StringBuilder tableWithoutLicenceHTML = new StringBuilder();
                tableWithoutLicenceHTML.AppendLine("<ul type=\"disc\">");
                if (tableWithoutLicence != null)
                    if (tableWithoutLicence.Tables.Count > 0)
                    {
                        // The value PRIORI is left out of the list.
                        foreach (DataRow row in tableWithoutLicence.Tables[0].Rows)
                            if (row[0].ToString() != "PRIORI")
                                tableWithoutLicenceHTML.AppendLine("<li>" + row[0] + "</li>");
                        tableWithoutLicenceHTML.AppendLine("</ul>");
                    }
                htmlRapport.Replace("$LISTETABLEWITHOUTLICENCE$", tableWithoutLicenceHTML.ToString());

                // RECUPERATION DES INFOS DE LA BASE DE DONNEE

                string infoBDD = "";
                // The database size figures have their own try block. A failure here is logged and
                // leaves $INFOBDD$ empty, and the rest of the report is still built and sent.
                try
                {
                    // sys.database_files reports size in 8 KB pages, so multiplying by 8 and
                    // dividing by 1024 gives megabytes; a size of 12800 pages gives 100.00 MB.
                    // Fixed growth is converted the same way, and percentage growth is shown as a
                    // percent. FILEPROPERTY SpaceUsed is converted to megabytes too, and free
                    // space and both percentages are derived from the size and used space.
                    DataSet ds2 = ClassSQL.ExecuteAvecDataSet(@";WITH   
  CTE AS
  (
    SELECT name AS nomLogique,
      physical_name AS nomPhysique,
      CASE is_percent_growth
  WHEN 0 THEN CAST(growth * 8 / 1024 AS VARCHAR(8)) + ' MB'
  ELSE CAST(growth AS VARCHAR(3)) + ' %'
      END AS accroissement,
      CAST((size * 8) / CAST(1024 AS NUMERIC(14, 2)) AS NUMERIC(14, 2)) AS tailleFichier_MB,
      CAST((FILEPROPERTY(name, 'SpaceUsed') * 8) / CAST(1024 AS NUMERIC(14, 2)) AS NUMERIC(14, 2)) AS espaceOccupe
    FROM sys.database_files
  )
SELECT nomLogique,
  nomPhysique,
  tailleFichier_MB,
  accroissement,
  espaceOccupe AS espaceOccupe_MB,
  tailleFichier_MB - espaceOccupe AS espaceLibre_MB,
  CAST((CAST(espaceOccupe AS NUMERIC(14, 2)) / tailleFichier_MB) * 100 AS NUMERIC(14, 2)) AS[% occupe],
  CAST((CAST(tailleFichier_MB - espaceOccupe AS NUMERIC(14, 2)) / tailleFichier_MB) * 100 AS NUMERIC(14, 2)) AS[% libre]
FROM CTE");

                    if (ds2.Tables != null && ds2.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds2.Tables[0].Rows)
                        {
                            // Columns 0, 1, 2, 5 and 7 are the logical name, physical path, file
                            // size, free space and free percentage. One sentence per database file
                            // is appended to infoBDD.
                            infoBDD += string.Format("Fichier {0} se trouvant {1} à une taille de {2} MB avec un espace libre de {3} MB ({4}%)", row[0], row[1], row[2], row[5], row[7]);
                        }
                    }
                }
                catch (Exception ex1)
                {
                    Log.wsEcrire("Erreur lors de la création du rapport d'activité de la synchro, partie infoBDD : " + ex1.Message + Environment.NewLine + ex1.StackTrace, Log.NIVEAULOG.ERREUR);
                }
                htmlRapport.Replace("$INFOBDD$", infoBDD);
                Log.DebugEcrire("On a fini de compléter le rapport.", true);
                // The finished HTML is used both as the mail body and as the rapport.html
                // attachment. A false result from SendMailframework is logged as FATAL. With
                // sendMail false, the report is built and then dropped.
                if (sendMail && !Tools.SendMailframework(adresses, "report-sender@sync-server.example", "Rapport d'activité serveur synchro.", htmlRapport.ToString(), "rapport.html", htmlRapport.ToString()))
                    Log.Ecrire("Erreur lors de l'envoi du rapport.", Log.NIVEAULOG.FATAL);

            }
            catch (Exception ex)
            {
                Log.wsEcrire("Erreur lors de la création du rapport d'activité de la synchro : " + ex.Message + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERREUR);
            }
        }

        /// <summary>
        /// Reads every row of APPLICATIONNOREGISTER and returns each one as APPLICATIONID and
        /// DATELASTTRY joined by '$'. A null DataSet, or one with no tables, gives an empty list,
        /// never null.
        /// </summary>
        public List<String> GetApplicationNoRegister()
        {
            List<String> lApplications = new List<string>();
            DataSet dsApp = ClassSQL.ExecuteAvecDataSet("SELECT APPLICATIONID,DATELASTTRY FROM APPLICATIONNOREGISTER");
            if (dsApp != null)
                if (dsApp.Tables != null)
                    if (dsApp.Tables.Count > 0)
                        foreach (DataRow row in dsApp.Tables[0].Rows)
                            lApplications.Add(row["APPLICATIONID"].ToString() + "$" + row["DATELASTTRY"].ToString());
            return lApplications;
        }

        /// <summary>
        /// Deletes the APPLICATIONNOREGISTER rows for one application id and returns the
        /// ClassSQL.Execute result. A null id becomes an empty string, and single quotes are
        /// doubled so the value stays within the SQL string literal.
        /// </summary>
        public bool DeleteApplicationNoRegister(string _application)
        {
            return ClassSQL.Execute("DELETE FROM APPLICATIONNOREGISTER WHERE APPLICATIONID='" + (_application ?? string.Empty).Replace("'", "''") + "'");
        }

        /// <summary>
        /// Methode du web service qui permet de créer un fichier texte avec des informations sur l'architecture du dossier Vega5
        /// </summary>
        public bool CreateFileArchitectureFile()
        {
            try
            {
                // The file is created or overwritten (append is false) in the working folder. Its
                // first line marks the Vega root with "d-", and AddDirectoryInfo continues from
                // that root at level 1.
                StreamWriter sr = new StreamWriter(Path.Combine(ClassConst.rep_travail, ClassConst.NAMEFILEARCHIFILE), false);
                sr.WriteLine("d-" + ClassConst.rep_Vega);
                this.AddDirectoryInfo(sr, ClassConst.rep_Vega, 1);
                sr.Flush();
                sr.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged as fatal and reported to the caller as false. True means
                // the writer was flushed and closed.
                LogSAT.Fatal("Erreur lorsque l'on essaye de créer un fichier de l'architecture fichier de Vega5.", ex, typeof(SynCom));
                return false;
            }
        }
    }
}
