/*
 * Runs the purge jobs of SynCom: message rows in the shared and per-licence or per-montparnasse
 * tables, the binary files tied to those messages, log files and old XML working files. purgeBDDWS
 * walks every application, skips those whose VM3 export is manual, and hands each one to
 * _purgeBDDWS. _purgeBDDWS fetches batches of up to 200 rows from GetMessagesToPurge, keeps the
 * rows read by every destination application, deletes their binaries and then the rows, and calls
 * itself again for the next batch. purgePosteMaster archives and marks messages before deleting
 * them, and purgeBinaire removes binaries only once no message table refers to them. The flags
 * ms_bo_purgestart, ms_bo_purgeMPstart and m_bo_PurgebinaireActive are shared state: a method sets
 * its flag on entry and returns 0 or nothing while it is already set. Every value that goes into
 * SQL text is spliced in as a literal, after EchapperSql doubles its apostrophes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ionic.Zip;
using SynSecure;
using SynXML;
using SynFTP;
using ElsaNor;
using RensaVan;
using System.Runtime.InteropServices;
using BravaTor;
using SynRegister;

namespace syncom
{
    public partial class SynCom:Isyncom
    {
        /// <summary>
        /// Purge les messages traités par les montparnasses pour les autres montparnasses
        /// </summary>
        public int purgeMessagePrioritaire(bool _deleteTreatedMessage = false)
        {
            int nbMessageDelete = 0;
            string select = "";
            // These two strings grow by one fragment for each montparnasse after the first. They
            // then replace the $LEFTJOIN$ and $WHEREJOIN$ placeholders in the multi-montparnasse
            // query.
            string leftjoin = "";
            string wherejoin = "";
            
            try
            {
                // With no messages there is nothing to compare across montparnasses, so the method
                // leaves without touching the flag.
                if (getNbMessages() == 0)
                {
                    return 0;
                }

                // Only the exact value "1" under [PURGE] DESACTIVE turns the purge off; any other
                // value lets it run.
                if(ms_myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
                {
                    return 0;
                }

                // While ms_bo_purgeMPstart is set, the call returns 0 and builds no query.
                if(ms_bo_purgeMPstart)
                {
                    return 0;
                }

                ms_bo_purgeMPstart = true;
                Log.Ecrire("Debut purge message traités",Log.NIVEAULOG.DEBUG);
                
                List<SynGare> listmp = new List<SynGare>();
                // Column 1 of each MONTPARNASSES row is used as the name that is matched against
                // MESSAGESTRAITESRESEAU.MONTPARNASSE.
                List<object[]> tabmp = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM MONTPARNASSES ;");
                // A missing or empty montparnasse list returns 0 before any query is built.
                if (tabmp == null || tabmp.Count == 0)
                {
                    ms_bo_purgeMPstart = false;
                    return 0;
                }

                // With several montparnasses, MESSAGESTRAITESRESEAU is self-joined once per
                // montparnasse, so an IDMESSAGE comes out only if every montparnasse has a row for
                // it. With 3 rows, mtr1 is filtered on the name in tabmp[0][1], and mtr2 and mtr3
                // are inner-joined on tabmp[1][1] and tabmp[2][1] with IDMESSAGE = mtr1.IDMESSAGE.
                if (tabmp.Count > 1)
                {
                    // The first alias looks only at the first ms_str_NbMessagesMaxEnvoi messages
                    // in ascending IDNUMMESSAGE order. That setting is inserted as text, so it
                    // must hold a number.
                    select = "SELECT DISTINCT IDMESSAGE\r\n                    FROM            MESSAGESTRAITESRESEAU as mtr1\r\n                    $LEFTJOIN$\r\n                     WHERE        (mtr1.IDMESSAGE IN\r\n                              (SELECT TOP (" + ms_str_NbMessagesMaxEnvoi + ") IDMESSAGE\r\n                                FROM MESSAGES\r\n                                ORDER BY IDNUMMESSAGE)) \r\n                    AND mtr1.MONTPARNASSE = '" + EchapperSql(Convert.ToString(tabmp[0][1])) + "'\r\n                    $WHEREJOIN$\r\n                    ";
                    for (int i = 1; i < tabmp.Count; i++)
                    {
                        // Each joined alias is limited to a fixed TOP (50) of the oldest messages
                        // by IDNUMMESSAGE, whatever ms_str_NbMessagesMaxEnvoi is set to.
                        leftjoin += "INNER JOIN MESSAGESTRAITESRESEAU as mtr" + i + " \r\n                        ON mtr" + i + ".MONTPARNASSE = '" + EchapperSql(Convert.ToString(tabmp[i][1])) + "'\r\n                        AND mtr" + i + ".IDMESSAGE IN\r\n                                                (SELECT  TOP (50) IDMESSAGE\r\n                                                  FROM  MESSAGES\r\n                                                 ORDER BY IDNUMMESSAGE) \r\n                        AND mtr" + i + ".IDMESSAGE = mtr1.IDMESSAGE";
                        wherejoin += "AND mtr" + i + ".IDMESSAGE IS NOT  NULL";
                    }

                    select = select.Replace("$LEFTJOIN$", leftjoin);
                    select = select.Replace("$WHEREJOIN$", wherejoin);
                }
                else
                {
                     // With a single montparnasse, the query returns the messages among the first
                     // ms_str_NbMessagesMaxEnvoi that this montparnasse has treated.
                     select = "(SELECT DISTINCT IDMESSAGE\r\n                    FROM            MESSAGESTRAITESRESEAU\r\n                     WHERE        (MESSAGESTRAITESRESEAU.IDMESSAGE IN\r\n                              (SELECT TOP (" + ms_str_NbMessagesMaxEnvoi + ") IDMESSAGE\r\n                                FROM MESSAGES\r\n                                ORDER BY IDNUMMESSAGE)) AND MONTPARNASSE = '" + EchapperSql(Convert.ToString(tabmp[0][1])) + "')";
                }


                List<object[]> retour = ElsaNor.ClassSQL.ExecuteAvecRetour(select);
                // A null result means the query failed and is reported as -1, the same value an
                // exception gives. An empty list falls through to the normal return.
                if (retour == null)
                {
                    return -1;
                }

            }
            catch (Exception e)
            {
                // Stack trace, message and source are written on one ERROR entry, and callers get
                // -1.
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return -1;
            }
            finally
            {
                // The flag is cleared on every way out of the try block, including the early
                // returns, the -1 results and exceptions.
                ms_bo_purgeMPstart = false;
            }
            return nbMessageDelete;
        }

        /// <summary>
        /// La purge ne peut pas se faire entre le jour et le soir.
        /// </summary>
        public static bool NoPurgePeriod()
        {
            // Purging is blocked from 09:00 to 17:59 on every day except Sunday, because Hour must
            // be above 8 and below 18. At 08:59 the hour is 8, so the method returns false and a
            // purge may run; at 18:00 it also returns false. On Sunday it returns false at any
            // hour.
            if (DateTime.Now.Hour > 8 && DateTime.Now.Hour < 18 && DateTime.Now.DayOfWeek != DayOfWeek.Sunday)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Supprimer les messages de la bdd
        /// </summary>
        public int purgeBDDWS(bool supprimer = false)
        {
            
            try
            {
                // The disable switch is read before anything else, so a disabled purge also skips
                // purgeLogs.
                if (ms_myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
                {
                    return 0;
                }

                Log.Ecrire("Debut purge WS", Log.NIVEAULOG.DEBUG);
                // The time window is checked before the flag is taken, so a refused call leaves
                // the flag as it was.
                if (NoPurgePeriod())
                {
                    Log.Ecrire("On ne fait pas la purge WS, hors horaire", Log.NIVEAULOG.DEBUG);
                    return 0;
                }

                // A purge that is already running makes this call return 0 without purging
                // anything.
                if (ms_bo_purgestart)
                {
                    return 0;
                }
                int retour = 0;
                ms_bo_purgestart = true;
                try
                {
                    // Column 0 of each row is the application name that get_Licence and
                    // _purgeBDDWS receive.
                    List<object[]> applis = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT APPLICATION FROM APPLICATIONS ;");//On recupere toutes les communauté.

                    string licence = "";
                    string Application = "";
                    if (applis != null&&applis.Count>0)
                    {
                        for (int i = 0; i < applis.Count; i++)
                        {
                            Application = applis[i][0].ToString();
                            licence = get_Licence(Application);

                            bool purgeableapplication = true;
                            // A file named after the licence plus EXTENSIONBINARYFILEVM3 in the WS
                            // VM3 export directory marks the application as tied to a VM3 export.
                            // Such an application is purged only when GetAutoExportVM3 reports an
                            // automatic export.
                            if (File.Exists(Path.Combine(ClassConst.rep_WsExportVM3(ClassSQL.BaseTest), licence + ClassConst.EXTENSIONBINARYFILEVM3)))//Si on a une application dépendant d'un export VM3.
                            {
                                if (GetAutoExportVM3(Application))//Si l'export est automatique on peut purger
                                {
                                    purgeableapplication = true;
                                }
                                else
                                {
                                    purgeableapplication = false;//On ne purge pas pour cette application.
                                    Log.Ecrire("On ne purge pas pour " + Application + " car un export VM3 manuel existe.", Log.NIVEAULOG.FATALERROR);
                                    Log.DebugEcrire("On ne purge pas pour " + Application + " car un export VM3 manuel existe.",ClassSQL.BaseTest);
                                }
                            }
                            else//Si pas d'export VM3 on pourge.
                            {
                                purgeableapplication = true;
                            }
                            if (purgeableapplication)
                            {
                                Log.DebugEcrire("On purge pour " + Application,ClassSQL.BaseTest);
                                Log.Ecrire("On purge pour " + Application, Log.NIVEAULOG.DEBUG);
                                // Each purgeable application is purged twice, once for VM3 and
                                // once for VEGA5 destinations, and both counts are added to
                                // retour.
                                retour += _purgeBDDWS(Application, supprimer, TypePurgeTypeDest.VM3);
                                retour += _purgeBDDWS(Application, supprimer, TypePurgeTypeDest.VEGA5);
                            }
                            // The time window is checked again after each application. If it has
                            // opened since the start, the method returns 0 and drops the count so
                            // far. The finally block still releases the flag, but purgeLogs is not
                            // reached.
                            if (NoPurgePeriod())
                            {
                                Log.Ecrire("On est en train de purger mais on ne fait pas la purge WS, hors horaire", Log.NIVEAULOG.FATALERROR);
                                return 0;
                            }
                        }
                        Log.DebugEcrire("On a purger : " + retour,true);
                    }
                }
                catch (Exception e)
                {
                    // An error inside the loop is logged, and the messages already counted in
                    // retour are still returned after purgeLogs runs.
                    Log.Ecrire("Erreur durant la purge : " + e.Message, Log.NIVEAULOG.ERROR);
                }
                finally
                {
                    ms_bo_purgestart = false;
                    Log.DebugEcrire("On termine la purge BDD WS.",true);
                }
                // purgeLogs runs after the flag is released. If it throws, the outer catch returns
                // 0 instead of the purge count.
                purgeLogs();//Purge Logs
                return retour;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return 0;
            }
        }

        /// <summary>
        /// Purge la BDD WS pour une applications.
        /// </summary>
        /// <param name="licence">contient la licence d'une application</param>
        public bool PurgeBDDWSOneLicence(string licence)
        {
            try
            {
                int ret = -1;
                // LIKE '%…%' matches every application whose name contains the given text, so one
                // call can purge several applications.
                List<object[]> applis = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT APPLICATION FROM APPLICATIONS  WHERE APPLICATION LIKE '%"+EchapperSql(licence)+"%'");//On recupere toutes les communauté.

                string Application = "";
                if(applis != null && applis.Count > 0)
                {
                    for(int i = 0; i < applis.Count; i++)
                    {
                        Application = applis[i][0].ToString();
                        Log.DebugEcrire("On va purger pour " + Application,true);
                        int nbPassage = 0;
                        ret = -1;
                        // The loop repeats full-type purges until _purgeBDDWS returns 0. A -1
                        // result, meaning no dataset, does not end it, so the 1000-pass cap is the
                        // only other way out.
                        while (ret != 0)
                        {
                            ret = _purgeBDDWS(Application, true, TypePurgeTypeDest.ALL);
                            nbPassage++;
                            if (nbPassage > 1000)
                            {
                                Log.Ecrire("Erreur quand on purge on est pas arrivé à sortir.", Log.NIVEAULOG.WARNING);
                                break;
                            }
                            Log.DebugEcrire("On a purgé :" + ret,true);
                        }
                    }
                }
                // The method returns true whether or not any application matched or the cap was
                // hit. It returns false only when an exception is thrown.
                return true;

            }
            catch (Exception e)
            {
                Log.Ecrire("Exception durant la purge : " + e.Message, Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        public void purgeLogs()
        {
            // Only files directly in the log directory are examined; subdirectories are not.
            string[] fichiers = Directory.GetFiles(ClassConst.rep_log);

            for(int i = 0; i < fichiers.Length; i++)
            {
                // GetExtension keeps the dot and the comparison is case-sensitive, so only names
                // ending exactly in ".txt" take the age test.
                string extension = Path.GetExtension(fichiers[i]);//On test si le fichier a la bonne extensinon
                if(extension == ".txt")
                {
                    bool supprimer = false;
                    try
                    {
                        string fichier = Path.GetFileName(fichiers[i]);//on test si le nom est bien une date.
                        string date = "";

                        // Names containing "logSat" carry their date before the first '_'; all
                        // others carry it before the first '-'. The date is expected as yyyyMMdd.
                        if (fichier.Contains("logSat"))
                        {
                            date = fichier.Split('_')[0];
                        }
                        else
                        {
                            date = fichier.Split('-')[0];
                        }
                        
                        string dateissupp;
                        int datefichier;
                        int datelimite;
                        // Dates are compared as yyyyMMdd integers, which keeps calendar order
                        // because each field has a fixed width, most significant first. With
                        // KeepingLogSynchroVega at 30, a file whose prefix is below today-minus-30
                        // is deleted, and one equal to it is kept.
                        dateissupp = DateTime.Now.AddDays(-Config.KeepingLogSynchroVega).ToString("yyyyMMdd");//on test à la configuration
                        datefichier = int.Parse(date);//la date dans le nom du fichier
                        datelimite = int.Parse(dateissupp);//date limite
                        if(datefichier < datelimite)
                        {
                            supprimer = true;
                        }
                        
                    }
                    catch { }
                    
                    if (supprimer)
                    {
                        File.Delete(fichiers[i]);//deleteit
                    }
                }
                // Outside web-service mode, .log files are deleted whatever their age, except
                // LogConnexionServeurDistant.log. A File.Delete failure here is not caught inside
                // the loop and ends purgeLogs.
                if (!ClassConst.ModeWebService)
                {
                    if (extension == ".log")// on est en mode synchoVega. donc on purge les logs de synchro
                    {
                        if (Path.GetFileName(fichiers[i]) != "LogConnexionServeurDistant.log")
                        {
                            // When ms_EstChezGardario is set, .log files are always kept.
                            if (!ms_EstChezGardario)
                            {
                                File.Delete(fichiers[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <param name="Application">l'application pur la purge</param>
        /// <param name="supprimer">Supprimer les messages des reseaux</param>
        /// <param name="typepurge">Type de purge </param>
        public int _purgeBDDWS(string Application, bool supprimer = false,TypePurgeTypeDest typepurge = TypePurgeTypeDest.ALL,int nbpassage = 0)
        {
            try
            {
                // This is the batch size given to the stored procedure as an NVarChar text value.
                // It is also the most rows any one pass can delete.
                int nbMessageToGet = 200;
                int nbMessageToDelete = 0;
                // This method only sets the shared flag. In purgeBDDWS it is cleared by that
                // method's finally block.
                ms_bo_purgestart = true;
                Log.Ecrire("Debut purge !!!!!", Log.NIVEAULOG.DEBUG);
                string id = "";
                long idNumMsg = 0;

                string dest = "";

                string emet = "";
                SynMessage CurrMessag = null;
                List<SynApplicationMetier> apps = null;
                bool efface = false;
                string table = "MESSAGES";

                bool boRecursif = false;
                string licence = get_Licence(Application);
                try
                {

                    Log.DebugEcrire("On va purger pour " + Application + ".", ClassSQL.BaseTest);

                    // In separate-table mode the rows live in MESSAGES_<licence> rather than the
                    // shared MESSAGES table, and the DELETE below targets that table.
                    if (ms_config.WSSeperateTable)
                    {
                        table += "_" + licence;
                    }
                    List<SqlParameter> blockparams = new List<SqlParameter>();

                    SqlParameter blockparam = new SqlParameter("@Licence", SqlDbType.NVarChar);
                    blockparam.Value = get_Licence(Application);
                    blockparams.Add(blockparam);

                    blockparam = new SqlParameter("@nbmessagelot", SqlDbType.NVarChar);
                    blockparam.Value = nbMessageToGet.ToString();
                    blockparams.Add(blockparam);

                    // The purge type is passed as the numeric value of TypePurgeTypeDest, so the
                    // procedure relies on the enum's integer values.
                    blockparam = new SqlParameter("@typePurge",SqlDbType.Int );
                    blockparam.Value = (int)typepurge;
                    blockparams.Add(blockparam);


                    // The first result table is read by position: column 0 IDMESSAGE, 1
                    // destination, 2 sender, 3 IDNUMMESSAGE.
                    DataSet ds = ClassSQL.ExecuteProcStockAvecRetour("GetMessagesToPurge", blockparams);

                    // A null dataset returns -1, which is kept apart from 0 ("nothing to purge").
                    // The loop in PurgeBDDWSOneLicence ends only on 0.
                    if (ds == null)
                    {
                        Log.Ecrire("On a pas de RECORDS dans la purge.", Log.NIVEAULOG.DEBUG); 
                        return -1;
                    }
                    if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    {
                        Log.DebugEcrire("Rien a purger pour " + Application + " et la type de purge " + typepurge.ToString() + ".", ClassSQL.BaseTest); 
                        Log.Ecrire("Rien a purger pour " + Application + ".", Log.NIVEAULOG.DEBUG);
                        return 0;
                    }

                    Log.Ecrire("Record pour " + Application + " et la type de purge "+typepurge.ToString()+" : " + ds.Tables[0].Rows.Count, Log.NIVEAULOG.DEBUG);
                    Log.DebugEcrire("Record pour " + Application + " : " + ds.Tables[0].Rows.Count, ClassSQL.BaseTest);

                    StringBuilder query = new StringBuilder();
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        idNumMsg = 0;
                        id = ds.Tables[0].Rows[i][0].ToString();
                        dest = ds.Tables[0].Rows[i][1].ToString();
                        emet = ds.Tables[0].Rows[i][2].ToString();
                        // An IDNUMMESSAGE that does not parse leaves idNumMsg at 0, and that 0 is
                        // what goes into the IN list.
                        long.TryParse(ds.Tables[0].Rows[i][3].ToString(), out idNumMsg);

                        CurrMessag = new SynMessage();
                        CurrMessag.IdMessage = id;
                        CurrMessag.Emetteur = emet;
                        CurrMessag.Destinataire = dest;

                        
                        // When GetDestinatairesWS returns null, the message is skipped with no
                        // deletion and no "impossible" log entry.
                        apps = CurrMessag.GetDestinatairesWS();

                        efface = false;
                        
                        // A message can be deleted only if every destination application other
                        // than its sender has read it. A non-null but empty list leaves efface
                        // true, so such a message is deleted.
                        if (apps != null)
                        {
                            efface = true;
                            foreach (SynApplicationMetier app in apps)
                            {
                                if (emet != app.Get_NomApplicationMetier())
                                {
                                    if (!CurrMessag.EstLu(app))
                                    {
                                        Log.Ecrire(app.Get_NomApplicationMetier() + "n'a pas lu le message :" + id, Log.NIVEAULOG.DEBUG);
                                        efface = false;
                                    }
                                    else
                                    {
                                        Log.Ecrire(app.Get_NomApplicationMetier() + " a lu le message :" + id, Log.NIVEAULOG.DEBUG);
                                    }
                                }
                            }
                            if (efface)
                            {
                                nbMessageToDelete++;
                                // On Azure no binary files are removed, but the database row is
                                // still added to the DELETE.
                                if (!BravaTor.Tools.IsOnAzure())
                                {
                                    string binairefile = Path.Combine(ClassConst.rep_binaire(ElsaNor.ClassSQL.BaseTest),id);
                                    string spbinairefile = Path.Combine(Path.Combine(Path.Combine(ClassConst.rep_binaire(ElsaNor.ClassSQL.BaseTest),ClassConst.rep_SeperateBinaries),licence),id);
                                    // The licence-specific path under rep_SeperateBinaries is
                                    // checked first. The flat file is removed only when that path
                                    // is absent, so at most one of the two is deleted.
                                    if (File.Exists(spbinairefile))
                                    {
                                        File.Delete(spbinairefile);
                                    }
                                    else if( File.Exists(binairefile))
                                    {
                                        File.Delete(binairefile);
                                    }

                                    // The "MOBILE" match is case-sensitive. For mobile
                                    // destinations, the .vegam3 file is removed from C_<licence>
                                    // or the flat folder, and any file named after the id under
                                    // the <licence> subfolder is removed too.
                                    if (CurrMessag.Destinataire.Contains("MOBILE"))
                                    {
                                        binairefile = Path.Combine(ClassConst.rep_WsBinaryMobile(ElsaNor.ClassSQL.BaseTest), id + ".vegam3");
                                        spbinairefile = Path.Combine(Path.Combine(ClassConst.rep_WsBinaryMobile(ElsaNor.ClassSQL.BaseTest),"C_"+licence),id + ".vegam3");
                                        if (File.Exists(spbinairefile))
                                        {
                                            File.Delete(spbinairefile);
                                        }
                                        else if (File.Exists(binairefile))
                                        {
                                            File.Delete(binairefile);
                                        }

                                        binairefile = Path.Combine(Path.Combine(ClassConst.rep_WsBinaryMobile(ElsaNor.ClassSQL.BaseTest), get_Licence(Application)), id);
                                        if (File.Exists(binairefile))
                                        {
                                            File.Delete(binairefile);
                                        }
                                    }
                                }
                                Log.Ecrire("suppression possible du message :" + id, Log.NIVEAULOG.DEBUG);

                                // IDs are collected into one statement. Three deletable rows
                                // numbered 5, 7 and 9 give "DELETE FROM MESSAGES WHERE
                                // IDNUMMESSAGE IN ('5','7','9')" once the closing parenthesis is
                                // added below.
                                if (query.Length == 0)
                                {
                                    query.Append("DELETE FROM " + table + " WHERE IDNUMMESSAGE IN ('" + idNumMsg + "'");
                                }
                                else
                                {
                                    query.Append(",'" + idNumMsg + "'");
                                }
                            }
                            else
                            {
                                Log.DebugEcrire("suppression impossible du message :" + id + " pour " + Application, ClassSQL.BaseTest); 
                                Log.Ecrire("suppression impossible du message :" + id, Log.NIVEAULOG.WARNING);
                            }

                        }
                    }
                    if (query.Length != 0)
                    {
                        query.Append(")");
                        // Another pass is scheduled only after a successful DELETE, while
                        // nbpassage is at most 20. Starting from 0, that allows up to 22 calls, so
                        // at most 4400 rows per top-level call. A batch in which nothing is
                        // deletable ends the chain.
                        if (ClassSQL.Execute(query.ToString()))
                        {
                            Log.DebugEcrire("Requete de suppression faite pour " + Application, ClassSQL.BaseTest); 

                            if (nbpassage <= 20)
                            {
                                boRecursif = true;
                            }

                        }
                        else
                        {
                            Log.DebugEcrire("Erreur durant l'execution de la requete de suppression pour :" + Application, ClassSQL.BaseTest); 
                            Log.Ecrire("Erreur durant l'execution de la requete de suppression pour :" + Application, Log.NIVEAULOG.WARNING);
                            Log.Ecrire(query.ToString(), Log.NIVEAULOG.WARNING);
                            // A failed DELETE returns 0 right away. boRecursif is still false, so
                            // the finally block starts no further pass.
                            return 0;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception is logged here. The finally block still recurses if the DELETE
                    // had already succeeded, and the count so far is returned.
                    Log.Ecrire("Erreur durant la purge WS: " + e.Message, Log.NIVEAULOG.ERROR);
                }
                finally
                {
                    if (boRecursif)
                    {
                        nbpassage++;
                        // The recursive pass counts its own deletions, and the result is added to
                        // this pass's count.
                        nbMessageToDelete += _purgeBDDWS(Application, supprimer, typepurge, nbpassage);
                    }
                }
                Log.DebugEcrire("Nb Messages supprimés " + nbMessageToDelete, ClassSQL.BaseTest);
                return nbMessageToDelete;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return 0;
            }

        }


        public void purgeMessageApplicationDeleted()
        {

            // For each licence, rows in MESSAGES_<licence> whose sender is no longer an
            // application whose name contains that licence are deleted. The result of Execute is
            // not checked.
            List<string> licences = GetLicences(false);

            foreach (string licence in licences)
            {
                ClassSQL.Execute("DELETE FROM MESSAGES_"+licence+" WHERE EMETTEUR NOT IN (SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION LIKE '%"+EchapperSql(licence)+"%');");    
            }
        }

        /// <summary>
        /// Supprime les messages traités par les Applications.
        /// </summary>
        public int purgeMessageTraitesWS(int _nbMessageToTest)
        {
            
            try
            {
                int nbMessageDelete = 0;
                MESSAGETRAITELIST retour = new MESSAGETRAITELIST();
                Log.Ecrire("Début de purgeMessageTraitesWS",Log.NIVEAULOG.DEBUG);
              
                string licence = "";

                try
                {
                    // The licence of each application is taken as the last six characters of its
                    // name. It is then handed to the DELETEMessageTraites procedure along with the
                    // number of messages to test.
                    List<object[]> applicationlicences = ClassSQL.ExecuteAvecRetour("SELECT RIGHT(APPLICATION,6) FROM APPLICATIONS;");
                    if (applicationlicences != null && applicationlicences.Count > 0)
                    {
                        for (int i = 0; i < applicationlicences.Count; i++)
                        {
                            licence = applicationlicences[i][0].ToString();
                            List<SqlParameter> blockparams = new List<SqlParameter>();
                            SqlParameter blockparam = new SqlParameter("@NbTestMessage", SqlDbType.NVarChar);
                            blockparam.Value = _nbMessageToTest.ToString();
                            blockparams.Add(blockparam);


                            blockparam = new SqlParameter("@Licence", SqlDbType.NVarChar);
                            blockparam.Value = licence;
                            blockparams.Add(blockparam);

                            // The procedure runs once per application row, so two applications
                            // sharing a licence run it twice.
                            ClassSQL.ExecuteProcStock("DELETEMessageTraites",blockparams);
                        }
                    }

                }
                catch (Exception e)
                {
                    Log.Ecrire("Erreur durant la MessageTraitesWS WS: " + e.Message, Log.NIVEAULOG.ERROR);
                }

                Log.Ecrire("Fin de purgeMessageTraitesWS", Log.NIVEAULOG.DEBUG);
                return nbMessageDelete;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return 0;
            }
        }


        public void purgeBDDALL()
        {
            try
            {
                // The tables are emptied one by one with separate statements. An exception on any
                // step skips the rest and is only logged.
                ClassSQL.Execute("DELETE FROM MESSAGESTRAITES");
                ClassSQL.Execute("DELETE FROM MESSAGESTRAITESRESEAU");
                ClassSQL.Execute("DELETE FROM MESSAGES");
                ClassSQL.Execute("DELETE FROM WS_MESSAGES");
                // On the local master, the per-montparnasse copies are emptied as well. Their
                // names include the guid and are written as quoted identifiers.
                if (Config.LocalMaster)
                {
                    List<SynGare> garelist = GetMontparnasses();
                    foreach (SynGare gare in garelist)
                    {
                        ClassSQL.Execute("DELETE FROM \"MESSAGES_" + gare.guid + "\"");
                        ClassSQL.Execute("DELETE FROM \"MESSAGESTRAITESRESEAU_" + gare.guid + "\"");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Purge sur le postemaster. les messages des leurres.
        /// </summary>
        public int purgePosteMaster()
        {
            // The disable switch and the busy flag are checked before the try block, so these
            // early returns leave the flag unchanged.
            if (ms_myIni.IniReadValue("PURGE", "DESACTIVE") == "1")
            {
                return 0;
            }

            if (ms_bo_purgestart)
            {
                return 0;
            }
            ms_bo_purgestart = true;
            try
            {
                int retour = 0;
                String query = "";
                Log.Ecrire("Debut purge",Log.NIVEAULOG.DEBUG);

                List<SynGare> gareList = GetMontparnasses();
                foreach (SynGare gare in gareList)
                {
                    // Montparnasse messages already listed in its treated table are deleted first.
                    // The second statement then removes the treated rows whose message is gone,
                    // including the ones just purged, so both tables are cleaned in one run.
                    if(ElsaNor.ClassSQL.TableExist("MESSAGES_"+gare.guid) && getNbMessagesMontparnasse(gare.guid)>0)
                    {
                        Log.Ecrire("suppression des messages dans MESSAGES_" + gare.guid, Log.NIVEAULOG.DEBUG);
                        query = "DELETE FROM \"MESSAGES_" + gare.guid + "\" \r\n                            WHERE IDNUMMESSAGE IN (SELECT IDNUMMESSAGE FROM \"MESSAGESTRAITESRESEAU_" + gare.guid + "\")                        \r\n                        ";
                        ElsaNor.ClassSQL.Execute(query);
                        query = "DELETE FROM \"MESSAGESTRAITESRESEAU_" + gare.guid + "\" WHERE IDNUMMESSAGE NOT IN (SELECT IDNUMMESSAGE FROM \"MESSAGES_" + gare.guid + "\")";
                        ElsaNor.ClassSQL.Execute(query);
                    }
                }

                string lstapp = "";
                List<string> appliNoNumVersion = new List<string>();

                //On recupere les messages traités pour les applications.
               
                string table = "";
                // Archiving, marking and deleting shared messages happen only when getNbMessages
                // reports messages.
                if (getNbMessages() > 0)
                {
                    List<SynApplicationMetier> applications = GetAllApplications();

                    for (int i = 0; i < applications.Count;i++)
                    {
                        SynApplicationMetier app = applications[i];
                        Log.Ecrire("suppression des messages pour " + app.Identifiant, Log.NIVEAULOG.DEBUG);

                        // lstapp collects each application's quoted identifier and its quoted
                        // name^licence pair for the final TYPEDEST NOT IN list.
                        if (!string.IsNullOrEmpty(lstapp))
                        {
                            lstapp += ",";
                        }
                        lstapp += "'" + EchapperSql(app.GetApplication()) + "'";

                        if (!lstapp.Contains(","+app.NomApplication+"^"+app.NumLicence))
                        {
                            lstapp += ",'" + EchapperSql(app.NomApplication + "^"+app.NumLicence)+"'";
                        }

                        // Each distinct name^licence pair is kept once and later produces one
                        // PARTAGES exclusion.
                        if (!appliNoNumVersion.Contains(app.NomApplication + "^" + app.NumLicence))//On ajoute la presence de l'application avec la licence comme identifiant.
                        {
                            appliNoNumVersion.Add(app.NomApplication + "^" + app.NumLicence);
                        }
                        //On ajoute les messages dans les archives
                        query = "INSERT INTO ARCHIVES(IDMESSAGE,DATEMESSAGE) SELECT m.IDMESSAGE,'" + ElsaNor.ClassSQL.Aujourdhui() + "' \r\n                            FROM MESSAGES as m\r\n                             LEFT OUTER JOIN ARCHIVES as a ON m.IDMESSAGE = a.IDMESSAGE\r\n                            WHERE a.IDMESSAGE IS NULL;";
                        // The LEFT JOIN on ARCHIVES inserts only messages not yet archived.
                        // Repeating the statement on each iteration therefore adds nothing after
                        // the first.
                        ElsaNor.ClassSQL.Execute(query);

                        if (!string.IsNullOrEmpty(table))
                        {
                            table += " INTERSECTION ";
                        }

                        table = "(SELECT IDMESSAGE FROM MESSAGESTRAITES WHERE APPLICATION = '" + EchapperSql(app.GetApplication()) + "')";

                        //On ajoute ici les messages traités pour les applications.
                        query = "INSERT INTO  MESSAGESTRAITES(IDMESSAGE,Application) (SELECT MESSAGES.IDMESSAGE,'" + EchapperSql(app.GetApplication()) + "' FROM MESSAGES \r\n                        LEFT OUTER JOIN MESSAGESTRAITES  as mt ON MESSAGES.IDMESSAGE = mt.IDMESSAGE AND mt.APPLICATION = '" + EchapperSql(app.GetApplication()) + "' \r\n                        WHERE EMETTEUR = '" + EchapperSql(app.GetApplication()) + "' AND mt.IDMESSAGE IS NULL)";
                        // Every message an application sent is recorded as treated by that same
                        // application, unless a row already exists, so its own messages count as
                        // treated for it.
                        ElsaNor.ClassSQL.Execute(query);
                    }


                    /*              
                     * On supprime les messages traités en périmant les messages si l'Applications est désinstallé. 
                     * car si on supprime les messkages traités on peut pas dire si l'ApplicationS à lu le message.
                     * 
                     * On supprime tous les messages qui ont message traité pour un applicationS INSTALLE
                     * 
                     * On supprime aussi les messages adressé aux applicationS non installé.
                     * 
                     * On supprime pas les messages qui sont partgé avec des applicationS installé hors on garde les messages qui sont adressé a un applicationS non installé mais partagé avec un applicationS installé.
                     */

                    query = "DELETE FROM MESSAGES\r\n                        WHERE (IDMESSAGE IN (" + table + ") OR (TYPEDEST NOT IN (" + lstapp + ") $PARTAGE$) )";
                    string partage = "";
                    foreach (string apptopurge in appliNoNumVersion)
                    {
                        partage += " \r\n            AND \r\n\t \t\tTYPEDEST NOT IN (SELECT APPLICATION1 FROM PARTAGES WHERE APPLICATION2='" + EchapperSql(apptopurge) + "') \r\n\t \t    AND \r\n\t \t\tTYPEDEST NOT IN (SELECT APPLICATION2 FROM PARTAGES WHERE APPLICATION1='" + EchapperSql(apptopurge) + "') ";
                    }
                    // Each distinct pair adds two conditions, one for each direction of PARTAGES.
                    // With pairs P1 and P2, a TYPEDEST shared with either is kept, even when it is
                    // not in lstapp.
                    query = query.Replace("$PARTAGE$", partage);

                    if (!string.IsNullOrEmpty(ms_config.GetMessageExport()))
                    {
                        // The export message is excluded after the parenthesized WHERE, so neither
                        // delete branch can remove it.
                        query = query + " AND IDMESSAGE <> '" + EchapperSql(ms_config.GetMessageExport()) + "'";
                    }

                    ElsaNor.ClassSQL.Execute(query);
                }

                purgeLogs();
                return retour;
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
                return 0;
            }
            finally
            {
                // The flag is released on every path once the try block has started, including
                // exceptions.
                ms_bo_purgestart = false;
            }
        }

        /// <summary>
        /// Purge les fichiers binaires dans la GEC.
        /// </summary>
        public void purgeBinaire()
        {
            // Binary purging runs only on the local master.
            if (!ms_config.LocalMaster)
            {
                return;
            }

            // A purge already in progress makes the call return before the try block, so the
            // finally block does not clear the other call's flag.
            if (m_bo_PurgebinaireActive)
            {
                return;
            }
            //Purge du GEC
            try
            {
                m_bo_PurgebinaireActive = true;
                Log.Ecrire("On debute la purge des binaire pour le poste master",Log.NIVEAULOG.DEBUG);

                string filename  = "";

                bool boCanDelete = false;
                // Only files directly in the non-test binary directory are scanned.
                string[] files = Directory.GetFiles(ClassConst.rep_binaire(false));
                for (Int32 i = 0; i < files.Length; i++)
                {
                    boCanDelete = true;

                    /*on s'assure ici que l'extension du fichier à une extension, sinoon c'est pas un fichier binaire...
                        * C'est onf bien que les fichier binaire  n'ont pas d'extension
                        */

                    if (Path.GetExtension(files[i]) != "") // si y'a un extension, on supprime pas le fichier
                    {
                        boCanDelete = false;
                    }


                    if (boCanDelete)
                    {
                        Log.Ecrire("le fichier binaire passe le test 1: " + files[i] ?? "", Log.NIVEAULOG.DEBUG);

                        filename = Path.GetFileName(files[i]);
                        // Files listed in ListBinaireEncours are skipped.
                        if(ListBinaireEncours.Contains(filename))
                        {
                            Log.Ecrire("On ne doit pas supprimer le fichier : " + files[i] ?? "", Log.NIVEAULOG.DEBUG);
                            boCanDelete = false;
                        }
                    }

                    if (boCanDelete)
                    {
                        Log.Ecrire("le fichier binaire passe le test 2: " + files[i] ?? "", Log.NIVEAULOG.DEBUG);
                        // A file can go only once its message is in ARCHIVES. A failed query or a
                        // missing row keeps the file.
                        List<object[]> table = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE FROM ARCHIVES WHERE IDMESSAGE ='" + EchapperSql(filename) + "'");
                        if (table == null)
                        {
                            boCanDelete = false;
                        }
                        else if (table.Count == 0)
                        {
                            boCanDelete = false;
                        }
                    }
                    if (boCanDelete)
                    {
                        Log.Ecrire("le fichier binaire passe le test 3: " + files[i] ?? "", Log.NIVEAULOG.DEBUG);
                        // The message must also be gone from MESSAGES. A failed query keeps the
                        // file as well.
                        List<object[]> table = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE FROM MESSAGES WHERE IDMESSAGE ='" + EchapperSql(filename) + "'");
                        if (table == null)
                        {
                            boCanDelete = false;
                        }
                        else if (table.Count > 0)
                        {
                            boCanDelete = false;
                        }
                    }
                    if (boCanDelete)
                    {
                        // Every montparnasse table must be free of the message. A missing
                        // MESSAGES_<guid> table also keeps the file, and the error is logged once
                        // for each file tested.
                        List<SynGare> garelist = GetMontparnasses();
                        for (int ig = 0; ig < garelist.Count; ig++)
                        {
                            SynGare gare = garelist[ig];
                            if (ElsaNor.ClassSQL.TableExist("MESSAGES_" + gare.guid))
                            {
                                List<object[]> table = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDNUMMESSAGE FROM \"MESSAGES_"+gare.guid+"\" WHERE IDMESSAGE ='" + EchapperSql(filename) + "'");
                                if (table == null)
                                {
                                    boCanDelete = false;
                                    break;
                                }
                                else if (table.Count > 0)
                                {
                                    boCanDelete = false;
                                    break;
                                }
                            }
                            else
                            {
                                Log.Ecrire("La table MESSAGES_"+gare.guid+" n'existe pas", Log.NIVEAULOG.ERROR);
                                boCanDelete = false;
                            }

                        }
                    }

                    if (boCanDelete)
                    {
                        Log.Ecrire("le fichier binaire passe le test 4: " + files[i] ?? "", Log.NIVEAULOG.DEBUG);
                        Log.Ecrire("On supprime le fichier : " + files[i] ?? "", Log.NIVEAULOG.DEBUG);
                        // Deletion happens only when all four checks pass: no extension, not in
                        // progress, archived, and absent from every message table.
                        File.Delete(files[i]);
                    }
                }
                return;
            }
            catch(Exception e)
            {
                Log.Ecrire(e.StackTrace+"\n"+e.Message+"\n"+e.Source,Log.NIVEAULOG.ERROR);
                return;
            }
            finally
            {
                Log.Ecrire("On fini la purge des binaire pour le poste master",Log.NIVEAULOG.DEBUG);
                m_bo_PurgebinaireActive = false;
            }
            
        }

        /// <summary>
        /// Purge individualisé déclenché quand l'apppli à lu un message.
        /// </summary>
        /// <param name="idMessage"></param>
        /// <param name="Application"></param>
        public void purgeMessageQuandToutLu(string idMessage, string Application)
        {
            try
            {
                String query;

                //supprime les messages anciens (plus de 15 jours) 
               
                DateTime d = DateTime.Today;
                // The cutoff is fifteen days before today, counted from midnight.
                d = d.AddDays(-15);
                string date = d.ToShortDateString();
                // The SQL literal takes the engine's date form, as ClassSQL.Aujourdhui gives it.
                date = date.Replace('/', '.');
                // When both settings are true, the web-service yyyyMMdd format wins because it is
                // assigned last.
                if (ElsaNor.ClassSQL.UseSqlCe()) date = d.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                if (ClassConst.ModeWebService) date = d.ToString("yyyyMMdd");

                List<object[]> TABmessageARSUPP = new List<object[]>();//contient les messages à supprimer

                // Rows dated on or before the cutoff are deleted one message at a time from
                // MESSAGES and MESSAGESTRAITES. A null result makes Count throw, which is logged
                // and skips the XML move below.
                TABmessageARSUPP = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT IDMESSAGE FROM MESSAGES WHERE DATEMESSAGE<='" + date + "';");
                for (int ic = 0; ic < TABmessageARSUPP.Count; ic++)
                {
                    string msg = TABmessageARSUPP[ic][0].ToString();
                    ElsaNor.ClassSQL.Execute("DELETE FROM MESSAGES WHERE IDMESSAGE='" + EchapperSql(msg) + "'");
                    ElsaNor.ClassSQL.Execute("DELETE FROM MESSAGESTRAITES WHERE IDMESSAGE='" + EchapperSql(msg) + "'");
                }

                //on deplace les fichiers dans le dossier histo
                date = d.ToString("yyyyMMdd");

                string[] fichiers = Directory.GetFiles(ClassConst.rep_travail, "*.xml");
                for (Int32 i = 0; i <= fichiers.GetUpperBound(0); i++)
                {
                    // The path is rebuilt by plain concatenation, so rep_travail must end with a
                    // directory separator.
                    string fichier = ClassConst.rep_travail + Path.GetFileName(fichiers[i]);
                    moveToHisto(date, fichier);
                }
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
            }
        }

        private void moveToHisto(string datebutoir, string fichier)
        {
            try
            {
                // The part of the file name before the first '-' must be a yyyyMMdd integer. Only
                // files strictly older than the cutoff move to rep_histo()+<prefix>, and that
                // concatenation also needs a trailing separator on rep_histo(). A parse or move
                // failure, such as a file already at the destination, is logged and the file stays
                // where it is.
                int datefichier = int.Parse(Path.GetFileName(fichier).Split('-')[0]);
                int datelimite = int.Parse(datebutoir);

                if (datefichier < datelimite)
                {
                    if (!Directory.Exists(ClassConst.rep_histo()))
                    {
                        Directory.CreateDirectory(ClassConst.rep_histo());
                    }
                    if (!Directory.Exists(ClassConst.rep_histo() + datefichier))
                    {
                        Directory.CreateDirectory(ClassConst.rep_histo() + datefichier);
                    }
                    File.Move(fichier, Path.Combine(ClassConst.rep_histo() + datefichier, Path.GetFileName(fichier)));
                }
            }
            catch (Exception e)
            {
                Log.Ecrire(e.StackTrace + "\n" + e.Message + "\n" + e.Source, Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Double les apostrophes d'une valeur insérée dans une requête SQL.
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            // Each apostrophe is doubled so the value stays inside a single-quoted SQL literal:
            // "l'appli" becomes "l''appli". A null value comes back as null.
            return valeur == null ? null : valeur.Replace("'", "''");
        }
    }
}
