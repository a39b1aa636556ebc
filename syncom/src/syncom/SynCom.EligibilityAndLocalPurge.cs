/*
 * Eligibility-report helpers and local database maintenance for the SynCom service. Most
 * eligibility getters run a remote test on demand when currentReport is null, then read its
 * fields, render it to HTML or mail it. RecoverEligibilityReportID asks the maintenance web
 * service for an existing report id for each licence, and otherwise loads and sends the current
 * report; either way it stores the id in ms_config. The remaining members read and write
 * configuration flags, count pending messages against the MONTPARNASSES peers, and purge stale
 * applications, peers, processed-message tracking rows and messages. Each purge method is guarded
 * by a shared boolean flag that its finally block clears, and _purgeBDD archives a message before
 * it deletes the row and its binary file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Data.SqlTypes;
using System.Management;
using System.Diagnostics;
using Ionic.Zip;
using System.Windows.Forms;

namespace syncom
{
    public partial class SynCom : Isyncom
    {
        #region SendEligibilityResults

        /// <summary>
        /// Renders the current report to disk first, so ReportFilePath names a freshly written HTML
        /// file, then mails that file's text. The subject ends with "distante" for Remote and
        /// "locale" for any other type.
        /// </summary>
        private void ParseResultAndSendByMail(String dest, TypeEligibilityReport type)
        {
            // SaveCurrentReportOnDisk runs a remote test when no report is held, so currentReport
            // is set before ReportFilePath is read below.
            SaveCurrentReportOnDisk();
            BravaTor.Tools.SendMail(dest, "synchro@sender.example", "Test d'éligibilité " + (type == TypeEligibilityReport.Remote ? "distante" : "locale"), "Envoyé par syncom", "EligibiltyReport.html", System.IO.File.ReadAllText(currentReport.ReportFilePath));
        }

        #endregion

        /// <summary>
        /// Unlike the other getters, this one does not start a test. It returns an empty string
        /// until a report exists.
        /// </summary>
        public string GetEstimateTime()
        {
            if (currentReport != null)
            {
                return currentReport.TimeDetails;
            }
            return String.Empty;
        }

        public string GetEligibilitySummary()
        {
            string res = String.Empty;
            // Runs a remote test on demand. The code below dereferences currentReport with no null
            // check, so it relies on DoEligibilityTest having assigned it.
            if (currentReport == null)
            {
                DoEligibilityTest(TypeEligibilityReport.Remote);
            }

            // Maps Good, Bad and Passable to French sentences that end with the mode word.
            // NoDefine, or any other value, leaves the result as an empty string.
            if (currentReport.Passed == ResultEligibilityTest.Good)
            {
                res = "Ce poste est éligible pour la synchronisation " + (currentReport.Type == TypeEligibilityReport.Local ? "locale" : "distante");
            }
            else if (currentReport.Passed == ResultEligibilityTest.Bad)
            {
                res = "Ce poste n'est pas éligible pour la synchronisation " + (currentReport.Type == TypeEligibilityReport.Local ? "locale" : "distante");
            }
            else if (currentReport.Passed == ResultEligibilityTest.Passable)
            {
                res = "Ce poste est éligible pour la synchronisation mais avec des réserves " + (currentReport.Type == TypeEligibilityReport.Local ? "locale" : "distante");
            }
            return res;
        }

        /// <summary>
        /// Same on-demand test as above, then returns the report's Summary text as it stands.
        /// </summary>
        public string GetReportErrorSummary()
        {
            if (currentReport == null)
            {
                DoEligibilityTest(TypeEligibilityReport.Remote);
            }
            return currentReport.Summary;
        }

        /// <summary>
        /// Looks for reports stored for this computer name under any other licence. No row gives
        /// No. Any row gives Yes_NoEligible, which becomes Yes_Eligible only when the first row's
        /// summary equals the no-problem text exactly. Example: first row "Aucun problème trouvé"
        /// and second row anything else gives Yes_Eligible, because only row 0 is read.
        /// </summary>
        public ResultExitenceEligibilityReport TestOtherComputerExistToOneLicence(String _licence, String _ComputerName)
        {
            ResultExitenceEligibilityReport ret = ResultExitenceEligibilityReport.No;

            try
            {
                // Null arguments become empty strings, and single quotes are doubled before being
                // placed in the literal.
                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour(
                    "SELECT summary FROM ELIGIBILITYREPORT\r\n"+
                    "                            WHERE Licence <>'" + (_licence ?? "").Replace("'", "''") + "' AND ComputerName ='" + (_ComputerName ?? "").Replace("'", "''") + "';");

                if (r != null && r.Count != 0)
                {
                    ret = ResultExitenceEligibilityReport.Yes_NoEligible;

                    if (r[0][0].ToString() == "Aucun problème trouvé")
                    {
                        ret = ResultExitenceEligibilityReport.Yes_Eligible;
                    }

                }
            }
            catch (Exception e2)
            {
                BravaTor.Log.Ecrire("Erreur lors de l'insertion du test de présence d'un rapport d'élégibilité pour une autre machine \n" +
                                    e2.StackTrace + "\n" + e2.Message + "\n" + e2.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
            return ret;
        }

        /// <summary>
        /// Fills the Synchro_Full.html template from the work directory with the report's values
        /// plus MODE, RESULTAT, RESULTAT_COLOR and COMPTE_RENDU, then keeps the path the parser
        /// returns.
        /// </summary>
        public void SaveCurrentReportOnDisk()
        {
            if (currentReport == null)
            {
                DoEligibilityTest(TypeEligibilityReport.Remote);
            }
            BravaTor.Report.HTMLReportParser hrp = new BravaTor.Report.HTMLReportParser(System.IO.Path.Combine(BravaTor.ClassConst.rep_travail, "Synchro_Full.html"));
            // Dictionary.Add throws ArgumentException if the report's own value set already holds
            // one of the keys added below.
            Dictionary<String, String> dico = currentReport.CreateHTMLReportValuesFromInformations();
            dico.Add("MODE", currentReport.Type == TypeEligibilityReport.Remote ? "distante" : "locale");
            switch (currentReport.Passed)
            {
                case ResultEligibilityTest.Good:
                    dico.Add("RESULTAT", "OK");
                    dico.Add("RESULTAT_COLOR", "green");
                    break;
                case ResultEligibilityTest.Bad:
                    dico.Add("RESULTAT", "Incompatible");
                    dico.Add("RESULTAT_COLOR", "red");
                    break;
                case ResultEligibilityTest.Passable:
                    dico.Add("RESULTAT", "OK mais avec réserve");
                    dico.Add("RESULTAT_COLOR", "orange");
                    break;
                // NoDefine adds neither RESULTAT nor RESULTAT_COLOR. Only MODE and COMPTE_RENDU
                // are added for it.
                case ResultEligibilityTest.NoDefine:
                    break;
            }
            dico.Add("COMPTE_RENDU", currentReport.Summary);
            // The returned path is stored on the report. ParseResultAndSendByMail reads it right
            // after this call.
            currentReport.ReportFilePath = hrp.ParseReportAndGetResults(dico);
        }

        /// <summary>
        /// Runs a remote test on demand, then forwards to the overload that takes a report.
        /// </summary>
        public bool SendEligibilityReport()
        {
            if (currentReport == null)
            {
                DoEligibilityTest(TypeEligibilityReport.Remote);
            }
            return SendEligibilityReport(currentReport);
        }

        public string GetNetworkDetails()
        {
            String res = String.Empty;
            if (currentReport == null)
            {
                DoEligibilityTest(TypeEligibilityReport.Remote);
            }
            // A Bad verdict yields an empty string. Good, Passable and NoDefine all return
            // SizeDetails.
            if (currentReport.Passed != ResultEligibilityTest.Bad)
            {
                res = currentReport.SizeDetails;
            }
            return res;
        }

        /// <summary>
        /// For each licence it asks the maintenance service for a stored report id, and the first
        /// positive id wins. If none is found, it loads the current report, sends it over WCF and
        /// keeps the id that results. Any exception, including from creating the client, is logged
        /// and swallowed, so config may be left partly updated.
        /// </summary>
        public void RecoverEligibilityReportID(syncom.Maintenance.Poste _poste)
        {
            try
            {
                IMaintenance webMaintenance = CreateWcfMaintenanceClient();
                _poste.EligibilityReport.ComputerName = System.Environment.MachineName;
                // Computer name and processor are set once, before the loop. They are the
                // identifying values sent with every licence query.
                _poste.EligibilityReport.TestProcessor();
                foreach (string licence in _poste.ListLicences)
                {
                    // Licence is overwritten on each pass. After the loop it holds the matching
                    // licence, or the last one tried.
                    _poste.EligibilityReport.Licence = licence;

                    long l = webMaintenance.GetIdEligibilityReport(SynSecure.Crypte.CrypteChaine(SynSecure.Secure.GetMotDePasseWS(), "KEY_PLACEHOLDER!", "KEY_PLACEHOLDER!"),
                                                        "ZALVAREN_" + licence, _poste.EligibilityReport.ComputerName, _poste.EligibilityReport.Processor, GetChezDorsatix());
                    // A positive id is persisted to config and copied to the report, and the loop
                    // stops at this first match.
                    if (l > 0)
                    {
                        BravaTor.Log.EcrireSynchroDistante("On a trouvé un id Report Eligibilité", BravaTor.Log.NIVEAULOG.DEBUG);

                        ms_config.idEligibilityReport = l;
                        ms_config.Save();
                        _poste.EligibilityReport.Id = l;
                        break;
                    }
                }
                // The check reads the report's Id, not whether this loop found one. A report that
                // already carried a positive Id skips the send even when no licence matched.
                if (_poste.EligibilityReport.Id <= 0)
                {
                    TypeEligibilityReport typeer;

                    // A web service master sends a Remote report. Any other station sends a Local
                    // one.
                    if (ms_config.WsMaster)
                    {
                        typeer = TypeEligibilityReport.Remote;
                    }
                    else
                    {
                        typeer = TypeEligibilityReport.Local;
                    }
                    // A report that already exists is reused as it is, whatever its type. Only a
                    // missing report is initialised with the chosen type.
                    if (currentReport == null)
                    {
                        BravaTor.Log.EcrireSynchroDistante("Initialisation du test d'élégibilité", BravaTor.Log.NIVEAULOG.DEBUG);
                        InitEligibilityTest((int)typeer);
                    }
                    currentReport.Load();
                    // The outcome of the send is only logged. The code below runs either way and
                    // saves whatever Id the report then holds.
                    if (currentReport.SendOnWCF(false))
                    {
                        BravaTor.Log.EcrireSynchroDistante("le test à bien été inséré ", BravaTor.Log.NIVEAULOG.DEBUG);
                    }
                    else
                    {
                        BravaTor.Log.EcrireSynchroDistante("Le test n'a pas bien été inséré. ", BravaTor.Log.NIVEAULOG.DEBUG);
                    }

                    // The station now shares currentReport itself, so later changes to either are
                    // seen through both.
                    _poste.EligibilityReport = currentReport;
                    ms_config.idEligibilityReport = _poste.EligibilityReport.Id;
                    ms_config.Save();
                }
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }

        #region Evemenent fonction EvenementGetMessage

        /// <summary>
        /// Always returns an empty string.
        /// </summary>
        public string EvenementGetMessage()
        {
            return "";
        }

        #endregion

        #region Evemenent fonction EnvoyerEvenementWindows

        /// <summary>
        /// Has no body, so calls such as the one in _purgeBDD produce no event.
        /// </summary>
        public void EnvoyerEvenementWindows(string texte)
        {
        }

        #endregion

         

        public void NewMessagesForApplications()
        {
        }

        /// <summary>
        /// Returns CHEMIN from the first BIN row for the message id. No row, a null result or an
        /// exception all give an empty string.
        /// </summary>
        public string Bin_GetChemin(string idmessage)
        {
            try
            {

                string ret = "";
                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT CHEMIN FROM BIN WHERE IDMESSAGE='" + (idmessage ?? "").Replace("'", "''") + "'");
                if (r == null)
                {
                    return "";
                }

                if (r.Count > 0)
                {
                    ret = r[0][0].ToString();
                }

                return ret;
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                return "";
            }
        }

        /// <summary>
        /// Any exception from the administrator check is logged and reported as false.
        /// </summary>
        public bool IsUserAdministrator()
        {
            try
            {
                return BravaTor.Tools.IsUserAdministrator();
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                return false;
            }
        }
        #region Fonction static public TestAccesBase()
        /// <summary>
        /// Static check of database access. On failure it shows a blocking message box naming the
        /// current Windows user, then starts ms_exetermine with the PERMISSION argument. A failure
        /// to launch is silently ignored.
        /// </summary>
        public static void TestAccesBase()
        {
            //premier test de la base.
            try
            {
                if (ElsaNor.ClassSQL.TestSqlAccess() == false)
                {
                    //lancement du test
                    System.Windows.Forms.MessageBox.Show("Un problème de droit a été detecté sur la base de données de synchronisation pour " + System.Environment.UserName);
                    try
                    {
                        System.Diagnostics.Process.Start(ms_exetermine, "PERMISSION");
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }

        #endregion

        /// <summary>
        /// Returns false at the first failed check and writes the reason to
        /// RAPPORT/MESSAGETESTSERVICE. On full success it clears that entry. An exception returns
        /// false without writing a reason.
        /// </summary>
        public bool TestService()
        {


            try
            {
                int nbmessage = 0;

                try
                {
                    // A missing or non-numeric VEGA5/MESSAGES value leaves the extra count at 0.
                    nbmessage = int.Parse(ms_myIni.IniReadValue("VEGA5", "MESSAGES"));
                }
                catch { }

                int nbmessages = getNbMessages();

                nbmessages += nbmessage;

                // The limit is strict. Example: 120 from the INI plus 900 in the database gives
                // 1020, which fails against a limit of 1000, while a total of exactly 1000 passes.
                if (nbmessages > BravaTor.ClassConst.nbMessagesMaxPourBase)
                {
                    ms_myIni.IniWriteValue("RAPPORT", "MESSAGETESTSERVICE", "Il y a " + nbmessages.ToString() + " messages.");
                    return false;
                }

                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");

                if (r != null)
                {
                    for (int i = 0; i < r.Count; i++)
                    {
                        SynGare g = new SynGare();
                        g.ip = r[i][0].ToString();
                        g.guid = r[i][1].ToString();

                        // Every peer must answer exactly "OK" on /TEST. The first peer that does
                        // not ends the test, and later peers are not probed.
                        if (httprequete("http://" + g.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/TEST") != "OK")
                        {
                            ms_myIni.IniWriteValue("RAPPORT", "MESSAGETESTSERVICE", "Le service " + g.ip + " ne répond pas");
                            return false;
                        }
                    }
                }

                // The local server at ms_config.IpServeur is probed last, on the same port.
                if (httprequete("http://" + ms_config.IpServeur + ":" + BravaTor.ClassConst.PortWebServerGare + "/TEST") != "OK")
                {
                    ms_myIni.IniWriteValue("RAPPORT", "MESSAGETESTSERVICE", "Le service local ne répond pas");
                    return false;
                }

                ms_myIni.IniWriteValue("RAPPORT", "MESSAGETESTSERVICE", "");
                return true;

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        #region OptimiseDatabase

        public void OptimiseDatabase()
        {
            try
            {
                // Repair runs before optimisation. An exception from the repair skips the
                // optimisation and is only logged.
                ElsaNor.ClassSQL.RepairDatabase();
                ElsaNor.ClassSQL.OptimiseDatabase();
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }

        #endregion

        public void FileWatch(string NomApplication, string destinataire, string versionLogMetier, string path, string fichierignore = "", string filter = "*.*")
        {

            try
            {
                // Clears FILES/EVE before the watcher is built, so the entry starts empty for this
                // watcher.
                ms_myIni.IniWriteValue("FILES", "EVE", "");

                FileWatch fw = new FileWatch(this, NomApplication, destinataire, versionLogMetier, path, fichierignore, filter);
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }



        #region Fonction GetVersion()

        public void GetVersion()
        {
            try
            {
                // Launches the version-test executable with no arguments. Nothing is read back
                // from it here.
                BravaTor.Tools.LanceExe(ms_exetestVersion, "");
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }

        #endregion
        /// <summary>
        /// Counts (peer, message) pairs that have no row yet in MESSAGESTRAITESRESEAU. It returns
        /// -1 when the APPLICATIONS, MESSAGES or any per-pair query yields null, and on any
        /// exception.
        /// </summary>
        public int NbMessagesEnAttente()
        {
            try
            {
                // With locmaster true, every peer passes the doit test and no message is filtered
                // by its emitter.
                bool locmaster = true;
                int nbmessages = 0;

                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS ;");

                if (r == null)
                {
                    return -1;
                }

                List<SynApplicationMetier> applis = new List<SynApplicationMetier>();
                for (int i = 0; i < r.Count; i++)
                {
                    SynApplicationMetier leApp = new SynApplicationMetier(r[i][0].ToString(), true, this);
                    applis.Add(leApp);
                }

                List<Object[]> res = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE,EMETTEUR FROM MESSAGES ;");

                if (res == null)
                {
                    return -1;
                }

                List<SynGare> montparnasses = new List<SynGare>();


                List<Object[]> result = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");
                // A null MONTPARNASSES result leaves the peer list empty, so the method returns 0,
                // not -1.
                if (result != null)
                {
                    montparnasses.Clear();
                    for (int i = 0; i < result.Count; i++)
                    {
                        SynGare g = new SynGare();
                        g.ip = result[i][0].ToString();
                        g.guid = result[i][1].ToString();
                        montparnasses.Add(g);
                    }
                }

                foreach (SynGare g in montparnasses)
                {
                    bool doit = false;
                    if (locmaster)
                    {
                        doit = true;
                    }
                    else if (g.EstServeur == true)
                    {
                        doit = true;
                    }

                    if (doit)
                    {
                        for (int i = 0; i < res.Count; i++)
                        {
                            string idmessage = res[i][0].ToString();
                            bool send = true;
                            if (!locmaster)
                            {
                                string emetteur = res[i][1].ToString();

                                object appli = applis.Find(app => app.Get_NomApplicationMetier() == emetteur);
                                if (appli == null)
                                {
                                    send = false;
                                }
                            }

                            string message = idmessage;

                            // One query is issued per pair. Example: 2 peers and 3 messages with
                            // one recorded pair runs 6 queries and returns 5.
                            List<Object[]> r2 = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGESTRAITESRESEAU WHERE MONTPARNASSE='" + (g.guid ?? "").Replace("'", "''") + "' and IDMESSAGE='" + (message ?? "").Replace("'", "''") + "';");

                            if (r2 == null)
                            {
                                return -1;
                            }

                            if (r2.Count > 0)
                            {
                                send = false;
                            }

                            if (send)
                            {
                                nbmessages++;
                            }
                        }
                    }
                }

                return nbmessages;

            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the same host flag that RecoverEligibilityReportID sends to the maintenance
        /// service.
        /// </summary>
        public bool ModePermissif()
        {
            if (GetChezDorsatix())
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        public bool IsWSMaster()
        {
            return ms_config.WsMaster;
        }

        /// <summary>
        /// Setting WsMaster to true also forces LocalMaster to true. Setting it to false leaves
        /// LocalMaster as it was. Both values are saved together.
        /// </summary>
        public void SetWsMaster(bool _master)
        {
            ms_config.WsMaster = _master;
            if (ms_config.WsMaster)
            {
                ms_config.LocalMaster = true;
            }
            ms_config.Save();
        }

        public bool IsLocalMaster()
        {
            return ms_config.LocalMaster;
        }

        public void SetLocalMaster(bool _master)
        {
            if (_master)
            {
                BravaTor.Log.Ecrire("On fixe les master Local à vrai", BravaTor.Log.NIVEAULOG.DEBUG);
            }

            // Only the change from false to true creates the per-peer message tables. Setting true
            // when already true creates nothing.
            if (ms_config.LocalMaster == false && _master == true)
            {
                foreach (SynGare g in GetMontparnasses())
                {
                    ElsaNor.ClassSQL.CreateTableMessageMontparnasse(g.guid);
                }
            }
            ms_config.LocalMaster = _master;
            ms_config.Save();
        }

        public bool IsSlowMachine()
        {
            return ms_config.SlowMachine;
        }

        /// <summary>
        /// Updates the in-memory config and writes 1 or 0 to SERVICE/SLOWMACHINE in the INI file.
        /// </summary>
        public void SetSlowMachine(bool _slow)
        {
            ms_config.SlowMachine = _slow;
            if (_slow)
                ms_myIni.IniWriteValue("SERVICE", "SLOWMACHINE", "1");
            else
                ms_myIni.IniWriteValue("SERVICE", "SLOWMACHINE", "0");

        }


        /// <summary>
        /// Builds a list of records joined by '$', with fields joined by '£'. In the default mode
        /// it emits application, last access, messages on server, OK/KO and name, only for apps
        /// absent from the network list. With _withoutLocalApp it emits application, last access,
        /// name and version for every app. Example with two apps in that mode:
        /// "A£d1£nA£v1$B£d2£nB£v2".
        /// </summary>
        public string RemoteApplication(bool _withoutLocalApp)
        {
            StringBuilder lstApps = new StringBuilder();

            String lstReseau = GetApplications(ms_config.WsMaster);


            foreach (SynApplicationDistanteMetier app in m_LstRemoteApplication)
            {
                if (!_withoutLocalApp)
                {
                    // Contains is a substring test, so an app is also skipped when its identifier
                    // appears inside another entry of the network list text.
                    if (!lstReseau.Contains(app.GetApplication()))
                    {
                        // The separator depends on get_Guid returning non-empty text for the
                        // string built so far, not on the string being non-empty.
                        if (!String.IsNullOrEmpty(get_Guid(lstApps.ToString())))
                            lstApps.Append('$');
                        lstApps.Append(app.GetApplication());
                        lstApps.Append('£');
                        lstApps.Append(app.DateLastAccess);
                        lstApps.Append('£');
                        lstApps.Append(app.NbMessagesOnServer);
                        lstApps.Append('£');
                        if (app.IsConnected())
                        {
                            lstApps.Append("OK");
                        }
                        else
                        {
                            lstApps.Append("KO");
                        }
                        lstApps.Append('£');
                        lstApps.Append(app.Name);

                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(lstApps.ToString()))
                    {
                        lstApps.Append('$');
                    }

                    lstApps.Append(app.GetApplication());
                    lstApps.Append('£');
                    lstApps.Append(app.DateLastAccess);
                    lstApps.Append('£');
                    lstApps.Append(app.Name);
                    lstApps.Append('£');
                    lstApps.Append(app.SynchroVersion);
                }
            }



            return lstApps.ToString();


        }




        /// <summary>
        /// Deletes applications whose last contact, compared as text, is earlier than now minus the
        /// period formatted as yyyyMMdd HH:mm. The period is a byte, so 0 to 255 days. With bo_V_WS
        /// the WS_APPLICATIONS table is targeted instead. Errors are logged only.
        /// </summary>
        public void PurgeDeadApplications(byte en_v_period = 15, bool bo_V_WS = false)
        {
            String stQuery = "";
            try
            {


                stQuery = "DELETE FROM APPLICATIONS WHERE DATEDERNIERCONTACT < '" + (DateTime.Now.AddDays(-en_v_period).ToString("yyyyMMdd HH:mm")) + "' ;";
                if (bo_V_WS)
                    stQuery = stQuery.Replace("APPLICATIONS", "WS_APPLICATIONS");
                ElsaNor.ClassSQL.Execute(stQuery);

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }


        /// <summary>
        /// Same age rule as PurgeDeadApplications, applied to the MONTPARNASSES peer table.
        /// </summary>
        public void PurgeDeadMontparnasses(byte en_v_period = 15)
        {
            try
            {

                ElsaNor.ClassSQL.Execute("DELETE FROM MONTPARNASSES WHERE DATEDERNIERCONTACT < '" + (DateTime.Now.AddDays(-en_v_period).ToString("yyyyMMdd HH:mm")) + "' ;");

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
            }
        }

        #region purgeMessageTraitesReseau

        /// <summary>
        /// Removes network tracking rows whose message no longer exists in the message table. A
        /// call made while the flag is set returns 0 at once, and the finally block clears the flag
        /// on every later exit, including the -1 return.
        /// </summary>
        public int purgeMessageTraitesReseau(int _nbMessageToTest, bool _prio = false)
        {
            int nb = 0;
            string tablemessage;
            string s = "";

            if (ms_bo_purgemessagetraitesreseaustart)
            {
                return 0;
            }

            try
            {
                ms_bo_purgemessagetraitesreseaustart = true;


                tablemessage = "MESSAGESTRAITESRESEAU";
                if (_prio)
                {
                    tablemessage += "_PRIORITAIRES";
                }

                // DISTINCT applies to the (message, peer) pair, so one message id can come back
                // once per peer within the TOP window.
                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT DISTINCT TOP(" + _nbMessageToTest + ") IDMESSAGE,MONTPARNASSE FROM " + tablemessage + ";");


                if (r == null)
                {
                    return -1;
                }

                for (int i = 0; i < r.Count; i++)
                {
                    tablemessage = "MESSAGES";
                    if (_prio)
                    {
                        tablemessage += "_PRIORITAIRES";
                    }

                    List<Object[]> r2 = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDNUMMESSAGE FROM " + tablemessage + " WHERE IDMESSAGE = '" + r[i][0].ToString().Replace("'", "''") + "' ;");


                    if (r2 == null)
                    {
                        BravaTor.Log.Ecrire("RECORDMESSAGE null", BravaTor.Log.NIVEAULOG.DEBUG);
                    }

                    // Only an empty result marks the message as gone. A null result is logged and
                    // the pair is kept.
                    if (r2 != null && r2.Count == 0)
                    {
                        //si le message à été archivé il a été lu
                        //et il est traité par toutes les applications présentes sur le réseau
                        s = s + "'" + r[i][0].ToString().Replace("'", "''") + "',";
                        BravaTor.Log.Ecrire("suppression possible du message traités :" + r[i][0].ToString() + " pour application " + r[i][1].ToString() + " car RECORDMESSAGE.Count = " + r2.Count, BravaTor.Log.NIVEAULOG.DEBUG);

                        // nb counts pairs, not ids. Example: (m1,g1), (m1,g2) and (m2,g1), with
                        // only m1 missing from MESSAGES, gives the list "'m1','m1'" and nb 2.
                        nb++;

                    }

                }

                s = s.TrimEnd(',');

                if (s != "")
                {
                    tablemessage = "MESSAGESTRAITESRESEAU";
                    if (_prio)
                    {
                        tablemessage += "_PRIORITAIRES";
                    }
                    // A single DELETE by id removes every tracking row of the listed messages,
                    // including rows for peers outside the TOP window.
                    ElsaNor.ClassSQL.Execute("DELETE FROM " + tablemessage + "  WHERE IDMESSAGE IN(" + s + ");");
                }

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                nb = 0;
            }
            finally
            {
                ms_bo_purgemessagetraitesreseaustart = false;
            }

            return nb;
        }

        #endregion

        #region purgeMessageTraites

        /// <summary>
        /// Same scheme as purgeMessageTraitesReseau, applied to the per-application MESSAGESTRAITES
        /// rows and guarded by its own flag. The end-of-purge log line is written from finally, so
        /// it also follows the -1 return.
        /// </summary>
        public int purgeMessageTraites(int _nbMessageToTest, bool _prio = false)
        {
            int nb = 0;
            string lstmessages = "";
            string tablemessage;
            string s = "";

            if (ms_bo_purgemessagetraitesstart)
            {
                return 0;
            }

            try
            {
                BravaTor.Log.Ecrire("Debut purge message traités", BravaTor.Log.NIVEAULOG.DEBUG);
                ms_bo_purgemessagetraitesstart = true;


                tablemessage = "MESSAGESTRAITES";
                if (_prio)
                {
                    tablemessage += "_PRIORITAIRES";
                }
                List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT DISTINCT TOP(" + _nbMessageToTest + ") IDMESSAGE,APPLICATION FROM " + tablemessage + ";");

                if (r == null)
                {
                    return -1;
                }

                for (int i = 0; i < r.Count; i++)
                {
                    tablemessage = "MESSAGES";
                    if (_prio)
                    {
                        tablemessage += "_PRIORITAIRES";
                    }
                    List<Object[]> r2 = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDNUMMESSAGE FROM " + tablemessage + " WHERE IDMESSAGE = '" + r[i][0].ToString().Replace("'", "''") + "' ;");


                    if (r2 == null)
                    {
                        BravaTor.Log.Ecrire("RECORDMESSAGE null", BravaTor.Log.NIVEAULOG.DEBUG);
                    }

                    // A message absent from the message table marks its tracking rows as
                    // removable. The count is per (message, application) pair.
                    if (r2 != null && r2.Count == 0)
                    {
                        //si le message à été archivé il a été lu
                        //et il est traité par toutes les applications présentes sur le réseau
                        lstmessages = lstmessages + "'" + r[i][0].ToString().Replace("'", "''") + "',";
                        BravaTor.Log.Ecrire("suppression possible du message traités :" + r[i][0].ToString() + " pour application " + r[i][1].ToString() + " car RECORDMESSAGE.Count = " + r2.Count, BravaTor.Log.NIVEAULOG.DEBUG);

                        nb++;

                    }
                }

                lstmessages = lstmessages.TrimEnd(',');

                if (lstmessages != "")
                {
                    tablemessage = "MESSAGESTRAITES";
                    if (_prio)
                    {
                        tablemessage += "_PRIORITAIRES";
                    }
                    // One DELETE by id clears all application rows of each listed message.
                    ElsaNor.ClassSQL.Execute("DELETE FROM " + tablemessage + "  WHERE IDMESSAGE IN(" + lstmessages + ");");
                }

            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                nb = 0;
            }
            finally
            {
                BravaTor.Log.Ecrire("Fin purge message traités", BravaTor.Log.NIVEAULOG.DEBUG);
                ms_bo_purgemessagetraitesstart = false;
            }

            return nb;
        }

        #endregion

        #region _purgeBDD

        /// <summary>
        /// Walks the message table page by page, deleting each message that every recipient has
        /// read and that the master peer holds. Without supprimer it only counts them. It returns
        /// the count, -1 on a null query, an unmatched master or null recipients, and 0 when
        /// disabled, already running or on an outer exception.
        /// </summary>
        private int _purgeBDD(bool supprimer = false, bool _prio = false)
        {
            try
            {
                // An empty message table, normal or priority according to _prio, ends the purge
                // before any configuration is read.
                if (!_prio)
                {
                    if (getNbMessages() == 0)
                    {
                        return 0;
                    }
                }
                else
                {
                    if (getNbMessagesPrioritaires() == 0)
                    {
                        return 0;
                    }
                }

                // The batch size is read once from PURGE/NBMAX and defaults to 25 when missing or
                // unparsable. A stored value of 0 leaves the field at 0, so it is read again on
                // every call.
                if (m_nbMessagesPurge == 0)
                {
                    string nb = ms_myIni.IniReadValue("PURGE", "NBMAX");
                    if (nb != "")
                    {
                        try
                        {
                            m_nbMessagesPurge = int.Parse(nb);
                        }
                        catch
                        {
                            m_nbMessagesPurge = 25;
                        }
                    }
                    else
                    {
                        m_nbMessagesPurge = 25;
                    }
                }

                int nbMessagesTest = m_nbMessagesPurge;
                int nbMessagesEstArchive = nbMessagesTest;

                // PURGE/DESACTIVE set to "1" disables the purge. This check comes after the batch
                // size has been loaded.
                if (ms_myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
                {
                    return 0;
                }

                if (ms_bo_purgestart)
                {
                    return 0;
                }

                int nbmessages = 0;
                // From here on, the inner finally clears the flag. Returns inside that try skip
                // purgeLogs.
                ms_bo_purgestart = true;

                BravaTor.Log.Ecrire("Debut purge", BravaTor.Log.NIVEAULOG.DEBUG);
                try
                {


                    List<SynGare> montparnasses = new List<SynGare>();

                    List<Object[]> r = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");
                    if (r == null)
                    {
                        ms_bo_purgestart = false;
                        return 0;
                    }


                    for (int i = 0; i < r.Count; i++)
                    {
                        SynGare g = new SynGare();
                        g.ip = r[i][0].ToString();
                        g.guid = r[i][1].ToString();

                        // A non-master station probes the peers in order and keeps only the first
                        // one that answers "OUI" to ESTMASTER. A local master keeps the list
                        // empty, so the network check below is skipped.
                        if (ms_config.LocalMaster == false)
                        {//pas la peine de joindre le serveur si on est serveur
                            //La purge ne doit pas dépendre du serveur

                            string ht = "http://" + g.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/ESTMASTER:";
                            if (httprequete(ht) == "OUI")
                            {
                                montparnasses.Add(g);
                                break;
                            }
                        }
                    }
                    // A non-master station that finds no master peer returns -1 and purges
                    // nothing.
                    if (ms_config.LocalMaster == false && montparnasses.Count < 1)
                    {
                        return -1;
                    }


                    string tableMessage = "MESSAGES";
                    if (_prio)
                    {
                        tableMessage += "_PRIORITAIRES";
                    }
                    // The first page is ordered by IDNUMMESSAGE, while the later pages below are
                    // ordered by IDMESSAGE.
                    List<Object[]> res = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT TOP (" + nbMessagesTest + ") IDMESSAGE,TYPEDEST,EMETTEUR FROM " + tableMessage + " ORDER BY IDNUMMESSAGE;");

                    if (res == null)
                    {
                        return -1;
                    }

                    bool doit = true;
                    bool lepremier = false;
                    bool estarchive = false;

                    while (doit)
                    {

                        estarchive = false;

                        for (int i = 0; i < res.Count; i++)
                        {

                            string idmessage = res[i][0].ToString();
                            string destinataire = res[i][1].ToString().Trim();
                            string emetteur = res[i][2].ToString().Trim();

                            SynMessage _m = new SynMessage();

                            _m.IdMessage = idmessage;
                            _m.Emetteur = emetteur;
                            _m.Destinataire = destinataire;
                            _m.prioritaire = _prio;

                            // The message held for the export is always skipped and left in place.
                            if (idmessage == ms_config.GetMessageExport())
                            {
                                //si on doit envoyer le message maintenance
                                //on ne va pas le lire de suite.
                                continue;
                            }




                            // ok stays true only when every recipient other than the emitter has
                            // read the message. An empty recipient list leaves ok true.
                            List<SynApplicationMetier> lstapp = _m.GetDestinataires();
                            bool ok = false;
                            if (lstapp != null)
                            {
                                ok = true;
                                foreach (SynApplicationMetier lapp in lstapp)
                                {
                                    if (emetteur != lapp.Get_NomApplicationMetier() && (!_m.EstLu(lapp)))
                                    {
                                        ok = false;
                                    }
                                }


                                // In web service mode, a fully read message is deleted at once,
                                // with no archive row, no binary file removal, no count and no
                                // peer check.
                                if (BravaTor.ClassConst.ModeWebService && ok)
                                {
                                    ElsaNor.ClassSQL.Execute("DELETE FROM " + tableMessage + " WHERE  IDMESSAGE = '" + idmessage.Replace("'", "''") + "';");
                                    continue; //si le message a un problème et est en webserveur : on n'envoie pas sur la distante
                                }
                            }
                            else
                            {
                                // Null recipients abort the whole purge. Rows already deleted in
                                // earlier iterations stay deleted.
                                return -1;
                            }

                            if (ok)
                            {
                                // tableMessage is reused for several tables, so each use sets it
                                // again before building its query.
                                foreach (SynGare g in montparnasses)
                                {
                                    tableMessage = "MESSAGESTRAITESRESEAU";
                                    if (_prio)
                                    {
                                        tableMessage += "_PRIORITAIRES";
                                    }
                                    List<Object[]> r2 = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM " + tableMessage + " WHERE MONTPARNASSE='" + g.guid.ToString().Replace("'", "''") + "' and IDMESSAGE='" + idmessage.Replace("'", "''") + "';");

                                    // A null tracking result returns 0, so a database problem is
                                    // not reported as a count.
                                    if (r2 == null)
                                    {
                                        return 0;  //si probleme de base de donnée : on fait rien
                                    }

                                    // With no tracking row, the peer is asked directly about the
                                    // message through BASE:, or BASEPRIO: for priority messages.
                                    // The answer "OUI" restores ok.
                                    if (r2.Count == 0)
                                    {
                                        ok = false;

                                        BravaTor.Log.Ecrire("Le message " + idmessage + " ne peut etre supprimé (réseau)", BravaTor.Log.NIVEAULOG.DEBUG);
                                        string ht = "http://" + g.ip + ":" + BravaTor.ClassConst.PortWebServerGare + "/BASE:" + idmessage + "";

                                        if (_prio)
                                        {
                                            ht = ht.Replace("BASE:", "BASEPRIO:");
                                        }

                                        if (httprequete(ht) == "OUI")
                                        {
                                            ok = true;
                                        }
                                    }
                                }
                            }

                            if (ok)
                            {
                                // The count includes messages that would be deleted even when
                                // supprimer is false, so a dry run reports how many qualify.
                                nbmessages++;

                                if (supprimer)
                                {

                                    // A message is archived before deletion. The second
                                    // EstEnArchive check stops the delete when the archive insert
                                    // did not take effect.
                                    if (!_m.EstEnArchive())
                                    {
                                        string d = ElsaNor.ClassSQL.Aujourdhui();
                                        string lesql = "INSERT INTO ARCHIVES (IDMESSAGE , DATEMESSAGE)";
                                        lesql += "VALUES ('" + (_m.IdMessage ?? "").Replace("'", "''") + "', '" + d + "');";
                                        ElsaNor.ClassSQL.Execute(lesql);

                                    }


                                    if (!_m.EstEnArchive())
                                    {
                                        ok = false;
                                    }

                                    if (ok)
                                    {
                                        EnvoyerEvenementWindows("suppression possible du message :" + idmessage);
                                        BravaTor.Log.Ecrire("suppression possible du message :" + idmessage, BravaTor.Log.NIVEAULOG.DEBUG);
                                        tableMessage = "MESSAGES";
                                        if (_prio)
                                        {
                                            tableMessage += "_PRIORITAIRES";
                                        }
                                        ElsaNor.ClassSQL.Execute("DELETE FROM  " + tableMessage + " WHERE  IDMESSAGE = '" + idmessage.Replace("'", "''") + "';");
                                        // The binary path is the directory from rep_binaire(false)
                                        // joined to the id by plain string concatenation, with no
                                        // separator added.
                                        if (System.IO.File.Exists(BravaTor.ClassConst.rep_binaire(false) + _m.IdMessage))
                                        {
                                            System.IO.File.Delete(BravaTor.ClassConst.rep_binaire(false) + _m.IdMessage);

                                        }

                                        estarchive = true;

                                    }
                                }

                            }
                        }

                        // The next page skips ids already walked. Rows deleted in this pass
                        // also shift the window, so the skipped count can run past ids that
                        // were never tested. In web service mode, and while syncomexe stops, the
                        // loop goes on while pages come back; after an archived message outside
                        // web service mode it goes on in any case. An exception or a null result
                        // ends the method.
                        if (BravaTor.ClassConst.ModeWebService || estarchive == true || SyncomexeMustStop())
                        {//Ceci sert à accélerer la purge lors du fermetûre de l'application.
                            tableMessage = "MESSAGES";
                            if (_prio)
                            {
                                tableMessage += "_PRIORITAIRES";
                            }

                            res = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT TOP (" + nbMessagesTest + ") IDMESSAGE,TYPEDEST,EMETTEUR" +
                                                                    " FROM " + tableMessage + " WHERE IDMESSAGE NOT IN (SELECT TOP (" + nbMessagesEstArchive + ")  IDMESSAGE " +
                                                                                                  " FROM " + tableMessage + " ORDER  BY IDMESSAGE ASC)" +
                                                                                 " ORDER  BY IDMESSAGE ASC");
                            if (res == null)
                            {
                                return -1;
                            }
                            // Outside web service mode, an archived message keeps the loop running
                            // even on an empty page. Otherwise only a non-empty page does.
                            doit = (estarchive == true && !BravaTor.ClassConst.ModeWebService) || res.Count > 0;

                        }
                        else
                        {
                            doit = false;
                        }

                        // The skip window grows by one batch per pass. With a batch of 25, the
                        // next pages skip 50, then 75, and so on.
                        nbMessagesEstArchive += nbMessagesTest;
                        // A one-millisecond sleep lets other threads run between passes.
                        System.Threading.Thread.Sleep(1);
                    }
                }
                catch (Exception e)
                {
                    BravaTor.Log.Ecrire("Erreur durant la purge : " + e.Message + ":" + e.StackTrace, BravaTor.Log.NIVEAULOG.ERROR);
                }
                finally
                {
                    ms_bo_purgestart = false;
                }
                // Reached after the loop ends or after an exception caught inside it. The early
                // returns above skip this log purge.
                purgeLogs();
                return nbmessages;
            }
            catch (Exception e)
            {
                BravaTor.Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, BravaTor.Log.NIVEAULOG.ERROR);
                return 0;
            }
        }
        #endregion
    }
}
