/*
 * Routes every database operation of the program through one static gateway. The target can be a
 * local SQL Server Compact file, an embedded Firebird file, a support analysis file, or SQL Server
 * / Azure servers. Each public call first runs GetBDD, which can override the chosen backend in
 * web-service mode and rebuilds the shared static connection string. It then opens a fresh
 * connection, runs the statement and closes it, and most errors are logged and returned as false,
 * null, -1 or -3 rather than thrown. Schema creation replays fixed DDL sequences, and local-file
 * maintenance (verify, repair, compact, size watch) coordinates with other processes through flags
 * in config.ini.
 */
using System;
using BravaTor;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Xml;
using SynXML;
using FirebirdSql.Data.FirebirdClient;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Timers;
using System.Threading;

namespace ElsaNor
{
    /// <summary>
    /// Every member is static, so the backend choice, connection string, file path and counters are
    /// shared by the whole process. The exceptions are the [ThreadStatic] fields, of which each
    /// thread holds its own copy. Because GetBDD rewrites conString and str_Database on almost
    /// every call, a method must call GetBDD before it reads them.
    /// </summary>
    public static class ClassSQL
    {
        ///<summary>Choix du backend de base de données.</summary>
        /// COMPACTSQLCE: Base de donnée locale.
        /// SQLSERVER: Base de donnée OVH sql server
        /// FIREBIRD: Base de donnée Firebird, utilisé pour la partie client.
        /// OUTILANALYSE: Base de donnée de l'outil d'analyse pour le support.
        /// SQLSERVERTEST: Base de donnée OVH sql server test
        /// <remarks>
        ///  InstanceSQLSERVER
        ///  [ASYNC]\\[INSTANCE]
        /// </remarks>
        public enum ChoixBDD
        {
            /// <summary>
            /// SQLEEM, BDDSQLSERVER, SQLTEST, ACCESS and Firebird reuse the numeric values of
            /// earlier members. So a test such as choix == ChoixBDD.SQLSERVER is also true for
            /// SQLEEM, a switch cannot list an alias and its target as separate cases, and ToString
            /// on such a value may print either name.
            /// </summary>
            COMPACTSQLCE, SQLSERVER, FIREBIRD, OUTILANALYSE , SQLSERVERTEST, AZURE,
            // autres noms des moteurs ci-dessus
            SQLEEM = SQLSERVER, BDDSQLSERVER = SQLSERVER, SQLTEST = SQLSERVERTEST, ACCESS = COMPACTSQLCE, Firebird = FIREBIRD
        }
        //choix de la BDd actuelle
        static ChoixBDD ChoixBaseEnCours = ChoixBDD.COMPACTSQLCE;

        /// <summary>
        /// Per-thread flag read only by GetBDD in web-service mode, where true selects
        /// SQLSERVERTEST instead of SQLSERVER (Azure hosting still wins). CreateProcedureStock sets
        /// it to true, then false, around each pair of statements so one thread can reach both
        /// databases in turn.
        /// </summary>
        [ThreadStatic]
        public static bool BaseTest = false;

        /// <summary>
        /// Shared INI handle on config.ini, used by createSQLDATABASE and by the EVE file-marker
        /// methods. The small flag getters further down build their own IniFile on the same path at
        /// each call instead of using this one.
        /// </summary>
        private static IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");

        /// <summary>
        /// Path of the local database file. GetBDD reassigns it for COMPACTSQLCE, FIREBIRD and
        /// OUTILANALYSE and leaves it unchanged for the server backends. In those server cases the
        /// createBDD existence check in GetBDD still reads whatever path was last stored here.
        /// </summary>
        public static string str_Database = ClassConst.rep_travail + "DB.sdf";

        /// <summary>
        /// Per-thread server instance name used to build the SQLSERVER and SQLSERVERTEST connection
        /// strings. For AZURE the InstanceSQLSERVER property carries a complete connection string
        /// instead, and GetBDD copies it into conString unchanged.
        /// </summary>
        [ThreadStatic]
        private static string str_InstanceSQLSERVER = "sqlserver.example\\SQLEXPRESS";

        [ThreadStatic]
        private static string str_InstanceFailoverSQLSERVER = "sqlbackup.example\\SYNCSQL";

        /// <summary>
        /// Startup value only. Static initializers run in textual order, so str_Database is already
        /// set when this concatenation runs. The first GetBDD call replaces this string; for SQL CE
        /// the replacement adds a lock timeout and a larger Max Database Size.
        /// </summary>
        private static string conString = "Data Source=" + str_Database + ";File Mode=Read Write;Persist Security Info=False;Max Database Size=2047";

        /// <summary>
        /// Number of SQL CE lock-timeout errors seen by ManageLockError in this process. It is only
        /// ever incremented there, and once it passes five the process kills itself unless
        /// AUTOKILLBD is 2.
        /// </summary>
        public static int m_en_nbErreurVerrou = 0;
        /// <summary>
        /// Consecutive failed Verify results counted by the one-minute timer handler. It is reset
        /// to 0 when monitoring is armed and again whenever a Verify succeeds.
        /// </summary>
        private static int m_en_NbVerifyBdFalse = 0;
        /// <summary>
        /// Threshold copied from the argument of VerifyAndRepairDataBase. The timer handler
        /// launches a repair as soon as the consecutive failure count reaches it.
        /// </summary>
        private static int m_en_NbVerifyBdFalseMax = 5;
        /// <summary>
        /// Created only when an initial Verify fails. Its Elapsed handler runs on a thread-pool
        /// thread rather than the caller's, because no synchronizing object is set.
        /// </summary>
        private static System.Timers.Timer m_timerVerifyBd = null;
        /// <summary>
        /// Serializes LauncheRepairDataBase within this process. Exclusion across processes relies
        /// instead on the LAUNCHREPARATIONBD and REPARATIONBD flags in config.ini.
        /// </summary>
        private static object m_objlockRepair = new object();

        /// <summary>
        /// Allows to set up an alternative connexion string to the Azure SQL database (in parameter "value"). 
        /// </summary>
        public static string InstanceSQLSERVER
        {
            get { return str_InstanceSQLSERVER; }
            // No validation is done. For AZURE the value must be a full SqlClient connection
            // string; for the other server backends only the Data Source part. It takes effect at
            // the next GetBDD call made on the same thread.
            set { str_InstanceSQLSERVER = value; }
        }

        /// <summary>
        /// Retourne le chemin du fichier de la base de données.
        /// </summary>
        /// <returns></returns>
        public static string GetBddFile()
        {
            // Returns the path as last stored by GetBDD without calling GetBDD itself. After a
            // backend change it reflects the new backend only once some other method has run
            // GetBDD.
            return str_Database;
        }

        /// <summary>Selection du backend de la base de données</summary>
        /// <param name="choix">
        /// COMPACTSQLCE,
        /// SQLSERVER,
        /// FIREBIRD pour la base de Synclient,
        /// OUTILANALYSE
        /// </param>
        public static void SetChoixBdd(ChoixBDD choix)
        {
            // Stores the choice, then GetBDD(false) rebuilds conString and str_Database for it
            // without creating any file. In web-service mode GetBDD immediately overrides the
            // stored value, so the argument has no lasting effect there.
            ChoixBaseEnCours = choix;
            GetBDD(false);
        }
 


        /// <summary>
        /// Vérifie si le service a le droit de lire la base.
        /// </summary>
        /// <returns>True si accessible, False s'il n'est pas accesible.</returns>
        public static bool TestSqlAccess()
        {
            // Only the SQL CE file is actually opened. Every other backend reports true without
            // connecting.
            ChoixBDD choixbase = GetBDD(false);
            if (choixbase == ChoixBDD.COMPACTSQLCE)
            {
                using (SqlCeConnection con = new SqlCeConnection(conString))
                {
                    try
                    {
                        con.Open();
                        return true;
                    }
                    catch (SqlCeException e)
                    {

                        // Only SqlCeException is caught. Any other exception from Open propagates
                        // to the caller after the finally has closed the connection.
                        Log.EcrireSQL("Erreur TestSqlAccess :" + e.StackTrace + "\n" + e.Message + ":" + str_Database, Log.NIVEAULOG.ERROR);
                        return false;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                return true;
            }
        }
        
        //On initialise la connection a la base de donnée
        public static ChoixBDD GetBDD(bool createBDD)
        {
            // Web-service mode ignores the stored choice. When Tools.IsOnAzure reports true the
            // backend is AZURE; otherwise the per-thread BaseTest flag picks the test or the main
            // server database.
            if (ClassConst.ModeWebService)
            {
                if (Tools.IsOnAzure())
                {
                    ChoixBaseEnCours = ChoixBDD.AZURE;
                }
                else
                {
                    if (BaseTest == true)
                    {
                        ChoixBaseEnCours = ChoixBDD.SQLSERVERTEST;
                    }
                    else
                    {
                        ChoixBaseEnCours = ChoixBDD.SQLSERVER;
                    }                    
                }
                // Server databases are never created from here, so the file-existence check at the
                // end of this method is skipped in web-service mode.
                createBDD = false;
            }

          
            // Every enum value has its own case, so after this switch conString always matches
            // ChoixBaseEnCours. The file-based cases also move str_Database to their own file.
            switch (ChoixBaseEnCours)
            {
                case ClassSQL.ChoixBDD.COMPACTSQLCE:
                    str_Database = ClassConst.rep_travail + "DB.sdf";
                    // Rebuilt at every call with a default lock timeout of 50000 and Max Database
                    // Size 4091, replacing the startup string that had 2047 and no lock timeout.
                    conString = "Data Source=" + str_Database + ";File Mode=Read Write;Persist Security Info=False;default lock timeout=50000;Max Database Size=4091";
                    break;
                case ClassSQL.ChoixBDD.SQLSERVER:
                    // Initial Catalog and database are synonyms in SqlClient, and the later
                    // keyword wins, so the connection opens on SYNBASE rather than master. The
                    // pool keeps at least 20 physical connections per distinct connection string.
                    conString = "Data Source=" + str_InstanceSQLSERVER + ";Failover Partner=203.0.113.10\\SYNCSQL;Initial Catalog=master;Integrated Security=False;database=SYNBASE;user id=<USER>;password=<PASSWORD>;Connection Timeout=150;max pool size=500;Min Pool Size=20;";                    
                    break;
                case ClassSQL.ChoixBDD.SQLSERVERTEST:
                    conString = "Data Source=" + str_InstanceSQLSERVER + ";Failover Partner=203.0.113.10\\SYNCSQL;Initial Catalog=master;Integrated Security=False;database=SYNBASE_TEST;user id=<USER>;password=<PASSWORD>;Connection Timeout=150;max pool size=250;Min Pool Size=20;";
                    // Le Pool à 250 semble bon pour un serveur 8Go. Il faut augmenter si on augmente la ram.
                    break;
                case ClassSQL.ChoixBDD.AZURE:
                   // The whole connection string comes from InstanceSQLSERVER. Since that field is
                   // per-thread, it has to be set on the calling thread before any AZURE call.
                   conString = str_InstanceSQLSERVER; //To set from config.ini
                    break;
                case ClassSQL.ChoixBDD.FIREBIRD:
                    str_Database = ClassConst.rep_travail + "database.fdb";
                    // Pooling is off, so each open creates a new embedded attachment. ServerType=1
                    // selects the embedded engine, whose library path is appended on the next
                    // line.
                    conString = "User=SYSDBA;Password=masterkey;Database=" + str_Database + ";Dialect=3;Charset=UTF8;Role=;Connection lifetime=15;Pooling=false;ServerType=1;";
                    conString += "client library=" + ClassConst.rep_program() + "\\fbembed.dll";
                    break;
                case ClassSQL.ChoixBDD.OUTILANALYSE:
                    // Fixed path on a drive letter. Unlike the main SQL CE file, no lock timeout
                    // or size limit is set for it.
                    str_Database = @"W:\SynchroAnalyse\mail.sdf";
                    conString = "Data Source=" + str_Database + ";File Mode=Read Write;Persist Security Info=False;";
                    break;
            }


            // Only meaningful for the file-based backends. CreateBDDENGINE calls GetBDD(false), so
            // this call cannot recurse.
            if (createBDD && !File.Exists(str_Database))
            {
                CreateBDDENGINE();
            }

            // Returns the effective backend, which in web-service mode can differ from the one
            // passed to SetChoixBdd.
            return ChoixBaseEnCours;
        }
        /// <summary>
        /// Cette fonction est utilisée pour créer la base de données. Elle est appelée dans la fonction create_database.
        /// </summary>
        /// <returns>Boolean représentant l'état de réussite de la création, false si les tentatives ont échouées.</returns>
        public static bool CreateBDDENGINE()
        {
            // Reads the current backend without the create flag, so this method cannot re-enter
            // itself through GetBDD.
            ChoixBDD choixbase = GetBDD(false);
            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST)
            {
                // Server path runs three steps in order: the database and common tables, then the
                // web-service tables, then the stored procedures. Their return values are ignored,
                // so this branch always reports true.
                createSQLDATABASE();
                createSQLTableSpecifiqueWS();
                CreateProcedureStock();

            }
            else
            {
                try
                {
                    // SqlCeEngine.CreateDatabase throws when the file already exists. That lands
                    // in the catch and returns false without running createSQLDATABASE.
                    SqlCeEngine engine = new SqlCeEngine(conString);
                    engine.CreateDatabase();
                    // Tables are created only after the empty file exists, because every Execute
                    // opens the file through conString.
                    createSQLDATABASE();
                }
                catch (Exception e)
                {
                    Log.EcrireSQL(e.StackTrace + "\nCréation de la base : " + e.Message + "\n" + e.StackTrace, Log.NIVEAULOG.ERROR);
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Functione qui permet d'optimiser la base de donnée.
        /// Elle est appelée au Démarrage du sevice (SynCOMService.cs).
        /// </summary>
        /// <returns>Booleen qui nous indique la reussite ou non de l'optimisation. True si réussite, False en cas d'erreur.</returns>
        public static bool OptimiseDatabase()
        {
            try
            {
                // GetBDD(true) may first create a missing file, so optimising a fresh install also
                // builds its schema before compacting.
                ChoixBDD choixbase = GetBDD(true);
                if (choixbase == ChoixBDD.COMPACTSQLCE)
                {
                    LogSAT.Info("Optimisation de la base de données SQL CE", typeof(ClassSQL));

                    //IL FAUT ARRETER TOUTES LES CONNEXIONS OUVERTES
                    Tools.killServices();

                    //Il faut bien réinitialiser les parametres de la connexion
                    SqlCeEngine engine = new SqlCeEngine(conString);
                    // Compact receives the same connection string the engine was built with, so
                    // source and destination are the same file.
                    engine.Compact(conString);
                    //Utilisation de la methode SHRINK pour libérer les espaces inutilisés (généré entre autre par l'utilisation de DROP et DELETE).
                    engine.Shrink();

                    return true;
                }
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Optimisation de la base de données SQL CE", e, typeof(ClassSQL));
            }
            // Reached for every non-CE backend and after any exception. Exceptions are logged as
            // fatal rather than rethrown.
            return false;
        }

        /// <summary>
        /// Cette Fonction est utilisé pour réparer la base de donnée.
        /// Elle est appelée par le service (SynCOMService.cs) au démarrage et par ExecuteMessage en cas d'erreur à l'insertion dans la base.
        /// </summary>
        /// <returns>Booleen qui nous indique la reussite ou non de l'optimisation. 
        /// False se produit lorsque la copie de la base de données en fichier Sav échoue pour une raison non déterminée, sinon on a toujours True.
        /// </returns>
        public static bool RepairDatabase()
        {                  
            // GetBDD(true) can create the file first. Only COMPACTSQLCE reaches the backup, and
            // for it str_Database is the same DB.sdf path the copy reads.
            ChoixBDD choixbase = GetBDD(true);
            if (choixbase == ChoixBDD.COMPACTSQLCE)
            {
                //Sauvegarde de la base avant tout traitement du à la librairie SQLCE. Utilisation de la copie de fichier trés peu performante en c#.               
                //Cependant le fichier est petit, c'est pour cela que nous n'utilisons pas de librairie supplémentaire pour faire un copie plus performante.     
                string str_DatabaseSave = ClassConst.rep_travail + "DB_backup.sdf";
                LogSAT.Info("Backup de la base de données SQL CE", typeof(ClassSQL));
                // File.Copy overwrites any earlier backup. An exception from the copy is not
                // caught in this method.
                File.Copy(ClassConst.rep_travail + "DB.sdf", str_DatabaseSave, true);

                // The existence check is the only test of the backup before Repair runs.
                if (File.Exists(str_DatabaseSave))
                {
                    LogSAT.Info("Réparation de la base de données SQL CE", typeof(ClassSQL));

                    // The engine uses the conString that GetBDD just set for this file.
                    // RecoverCorruptedRows keeps whatever rows can still be read from damaged
                    // pages.
                    SqlCeEngine engine = new SqlCeEngine(conString);
                    //Réparation en récupérant les lignes corrompues.
                    engine.Repair(conString, RepairOption.RecoverCorruptedRows);
                    return true;
                }
                else
                {

                    LogSAT.Error("Erreur lors de la copie préalable de la base de donnée SQL CE", typeof(ClassSQL));
                    Log.Ecrire("Erreur lors de la copie préalable de la base de donnée.", Log.NIVEAULOG.WARNING);
                    return false;
                }
            }
            // Every non-CE backend returns false without touching any file.
            return false;
        }

        /// <summary>
        /// vérifie si la base est compromise, lance la réparation si elle l'est. 
        /// Pour les SQLSERVER ne fait rien
        /// Lance un thread qui vérifie toutes les minutes avant de lancer la réparation
        /// </summary>
        /// <param name="nbMaxVerify">Nombre de vérification avant de tenter une réparation</param>
        public static bool VerifyAndRepairDataBase(int nbMaxVerify = 5)
        {
            try
            {
                // Returns true whenever no exception occurs, whether or not corruption was found.
                // It never repairs directly; it only arms monitoring.
                ChoixBDD choixbase = GetBDD(true);
                if (choixbase == ChoixBDD.COMPACTSQLCE)
                {
                    // Stored before Verify runs, so the timer handler later reads the caller's
                    // threshold.
                    m_en_NbVerifyBdFalseMax = nbMaxVerify;
                    using (SqlCeEngine engine = new SqlCeEngine(conString))
                    {
                        // A single failed Verify is not acted on: it arms a timer that re-checks
                        // every 60000 ms, one minute. With the default of 5, failing ticks push
                        // the count from 1 to 5, and the fifth tick launches the repair about five
                        // minutes after detection.
                        if (!engine.Verify())
                        {
                            m_en_NbVerifyBdFalse = 0;
                            m_timerVerifyBd = new System.Timers.Timer(60000);
                            m_timerVerifyBd.Elapsed -= new ElapsedEventHandler(ThreadVerifyAndRepairDataBase);
                            m_timerVerifyBd.Elapsed += new ElapsedEventHandler(ThreadVerifyAndRepairDataBase);
                            // AutoReset defaults to true, so ticks repeat until the handler
                            // disables the timer itself.
                            m_timerVerifyBd.Enabled = true;
                            LogSAT.Error("Détection de base de données compromise, lancement de la vérification pour savoir si la réparation est nécessaire.", typeof(ClassSQL));
                            Log.EcrireSQL("Base de données compromise, on lance le thread de surveillance pour vérifier si elle est vraiment compromise.", Log.NIVEAULOG.WARNING);                            
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Erreur lors de la vérification de la base de données.", e, typeof(ClassSQL));
                Log.EcrireSQL("Erreur VerifyAndRepairDataBase : " + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                return false;
            }
        }

        /// <summary>
        /// Thread qui vérifie la compromission de la base de données.
        /// Si la compromission est vrai, provoque le lancement de la réparation. 
        /// Ne fais rien pour les SQLServer
        /// </summary>
        private static void ThreadVerifyAndRepairDataBase(object sender, ElapsedEventArgs e)
        {
            try
            {                
                using (SqlCeEngine engine = new SqlCeEngine(conString))
                {
                    // A passing Verify ends monitoring: the counter goes back to 0 and the timer
                    // stops. A later corruption needs another VerifyAndRepairDataBase call to arm
                    // a new timer.
                    if (!engine.Verify())
                    {
                        m_en_NbVerifyBdFalse++;                        
                    }
                    else
                    {
                        LogSAT.Info("Base de données pas compromise.", typeof(ClassSQL));
                        m_en_NbVerifyBdFalse = 0;
                        m_timerVerifyBd.Enabled = false;
                        return;
                    }
                }

                // Checked after the increment. With threshold 5 the fifth consecutive failing tick
                // launches the repair, and a threshold of 0 or less launches it on the first
                // failing tick.
                if (m_en_NbVerifyBdFalse >= m_en_NbVerifyBdFalseMax)
                {
                    LauncheRepairDataBase();
                }

            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la surveillance de la compromission de la base de données.", ex, typeof(ClassSQL));
                Log.EcrireSQL("Erreur VerifyAndRepairDataBase : " + ex.StackTrace + "\n" + ex.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
            }
        }

        /// <summary>
        /// Lancement de la réparation de la base de données pour le SQLCE.
        /// Permettra de lancer la réparation de la base par un processus externe ce qui facilitera la réparation.
        /// </summary>
        private static void LauncheRepairDataBase()
        {
            try                
            {
                // The lock serializes launches inside this process. The INI flags checked next
                // guard against launches from other processes.
                lock (m_objlockRepair)
                {
                    // Names are upper-cased before comparison, so any casing of these two process
                    // names returns without launching anything.
                    if (System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper() == "SYNCOM" || System.Diagnostics.Process.GetCurrentProcess().ProcessName.ToUpper() == "SYNCOMSERVICE")
                    {
                        //Il n'est pas utile que syncom lance le processus de réparation, il en laisse le soin a syncomservice
                        return;
                    }
                    // LAUNCHREPARATIONBD is 1 from the moment some caller sets it before starting
                    // the external repair until it is written back to 0.
                    if (GetLaunchReparationBD())
                    {
                        //Deja en reparation
                        return;
                    }
                    // REPARATIONBD is only read in this class, never written. A value of 1 stops a
                    // new launch.
                    if (GetReparationBD())
                    {
                        // Ici on ne passera pas dans le cas d'une eventuelle panne de courant dès le début de la réparation, car ce flag est réinitialisé au redemarrage suivant.
                        return;
                    }

                    SetLaunchReparationBD(true); //sert a eviter que deux réparations se lance en même temps.
                    LogSAT.Error("Confirmation de la compromission de la base de données, lancement de la réparation automatique.", typeof(ClassSQL));
                    Log.EcrireSQL("Base de données vraiment compromise, on lance la réparation.", Log.NIVEAULOG.WARNING);
                    // Starts the external repair executable with the argument REPAIR. The runas
                    // verb asks the shell for elevated rights.
                    System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(ClassConst.Path_Doc_Synchro + "\\exetermine.exe") { Arguments = "REPAIR", Verb = "runas" };
                    System.Diagnostics.Process p = System.Diagnostics.Process.Start(info);
                    // A null process or one that has already exited is logged as a failed launch.
                    // Execution still continues to the flag reset and the kill.
                    if (p == null || p.HasExited)
                    {
                        //Probleme lors de lancement de la réparation
                        SetLaunchReparationBD(false);
                        LogSAT.Error("Probléme lors du lancement de la réparation automatique de la base de données.", typeof(ClassSQL));
                        Log.Ecrire("Probléme lors du lancement de la réparation automatique de la base de données.", Log.NIVEAULOG.WARNING);
                    }

                    // The flag is cleared before Kill because Kill ends the process at once, and
                    // the finally block would then never run.
                    SetLaunchReparationBD(false);
                    // The current process ends here on every path that reached the launch, whether
                    // the start succeeded or not.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception e)
            {
                LogSAT.Fatal("Probléme lors du lancement de la réparation automatique de la base de données.", e, typeof(ClassSQL));
                Log.EcrireSQL("Erreur ProcessStartInfo : " + e.Message + Environment.NewLine + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                SetLaunchReparationBD(false);
            }
            finally
            {
                  // Also runs after the early returns, so each of them writes 0 to
                  // LAUNCHREPARATIONBD as well.
                  SetLaunchReparationBD(false);

            }
        }


        /// <summary>
        /// Remplit un DataTable avec le résultat de la requête passée en paramètre.
        /// </summary>
        /// <param name="CodeSQL">La Requete a executé.</param>
        /// <returns>Le dataTable avec le résultat du CodeSQL passé en param.</returns>
        public static DataTable RempliDataGrid(string CodeSQL)
        {
            // Never returns null. Any failure is logged and leaves the table empty or partly
            // filled, so callers cannot tell an error from an empty result.
            DataTable dataTable = new DataTable();            
            ChoixBDD choixbase = GetBDD(true);

            // Server cases share this switch. Every value not listed, including OUTILANALYSE, goes
            // through the SQL CE default.
            switch (choixbase)
            {
                case ClassSQL.ChoixBDD.FIREBIRD:
                    using (FbConnection con = new FbConnection(conString))
                    {
                        try
                        {
                            //Connexion au fichier database.fdb présent dans le repertoir vega.

                            con.Open();

                            //On Crée notre commande a executer                            
                            FbCommand command = new FbCommand(CodeSQL, con);
                            //On vérifie que la commande a pu être créée.
                            if (command != null)
                            {
                                FbDataAdapter dataAdapter = new FbDataAdapter(command);
                                //Execution de la Commande SQL.
                                dataAdapter.Fill(dataTable);
                                command.Dispose();
                                dataAdapter.Dispose();
                            }
                        }
                        catch (Exception e)
                        {
                            Log.EcrireSQL("Erreur FIREBIRD RempliDataGrid : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                        finally
                        {
                            con.Close();
                        }
                    }
                    break;
                case ChoixBDD.SQLSERVER:
                case ClassSQL.ChoixBDD.SQLSERVERTEST:
                case ChoixBDD.AZURE:
                    using (SqlConnection con = new SqlConnection(conString))
                    {
                        try
                        {
                            con.Open();

                            using (SqlCommand command = new SqlCommand(CodeSQL, con))
                            {
                                if (command != null)
                                {
                                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                                    dataAdapter.Fill(dataTable);
                                    command.Dispose();
                                    dataAdapter.Dispose();
                                }
                            }
                        }
                        catch (SqlException sqlex)
                        {
                            // SqlException goes to ManageSQLServerException, which may clear every
                            // connection pool; other exceptions are only logged.
                            ManageSQLServerException(CodeSQL, sqlex);
                        }
                        catch (Exception e)
                        {
                            Log.EcrireSQL("Erreur SQLSERVER RempliDataGrid : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                        finally
                        {
                            con.Close();
                        }
                    }
                    break;
                // The default also serves OUTILANALYSE, whose connection string points at a
                // different .sdf file.
                default:
                    //exemple utilisé sur la doc msdn pour utiliser la librairie 
                    using (SqlCeConnection con = new SqlCeConnection(conString))
                    {
                        try
                        {
                            //Connexion au fichier database.sdf présent dans le repertoire vega.
                            con.Open();
                            SqlCeCommand command = new SqlCeCommand(CodeSQL, con);
                            if (command != null)
                            {
                                SqlCeDataAdapter dataAdapter = new SqlCeDataAdapter(command);
                                dataAdapter.Fill(dataTable);
                                command.Dispose();
                                dataAdapter.Dispose();
                            }
                        }                                                
                        catch (Exception e)
                        {
                            Log.EcrireSQL("Erreur SQLCE RempliDataGrid : " + e.StackTrace + "\n" + e.ToString() + ":" + conString + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                        finally
                        {
                            if (con != null)
                                con.Close();
                        }
                    }
                    break;
            }
            
            return dataTable;
        }

        /// <summary>
        /// Permet d'inserer les identifiants des messages dans les tables 
        /// </summary>
        /// <param name="guidschaine">Identifiants des messages.</param>
        /// <param name="Application">Application au quel on marque les messages.</param>
        /// <returns>Booleen confirmant la réussite du marquage des messages. Try si réussi, False si échoué. </returns>
        public static bool ExecuteInsertGuids(string guidschaine, string Application, bool _prio = false, bool useIdNumMessage = false)
        {
            // The whole caret-separated list is logged at DEBUG before any work.
            Log.Ecrire("marquage de : " + guidschaine + " pour " + Application, Log.NIVEAULOG.DEBUG);

            // On découpe la chaine.
            string[] guids = guidschaine.Split('^');

            // Example: guidschaine "a^b^" splits into "a", "b" and an empty entry. Every branch
            // skips empty entries, so a trailing caret does no harm.
            string CodeSQL = "";

            // The priority flag switches the processed-table name here. In the id-number path it
            // also switches the source message table to its _PRIORITAIRES variant.
            string table_messagetraite = "MESSAGESTRAITES";
            if (_prio == true) { table_messagetraite += "_PRIORITAIRES"; }


            ChoixBDD choixbase = GetBDD(true);

            // Firebird rows are sent as one INSERT ... SELECT. Each row is a SELECT from
            // RDB$DATABASE, the single-row system table, and the rows are joined with UNION ALL.
            if (choixbase == ClassSQL.ChoixBDD.FIREBIRD)
            {
                using (FbConnection con = new FbConnection(conString))
                {
                    // On crée la requete complete pour l'insertion nécessaire pour les bases firebird. 
                    try
                    {
                        int CompteurRequete = 0;
                        // The double space after INTO is part of the header text compared after
                        // the loop, so every copy of this header must stay identical.
                        CodeSQL = "INSERT INTO  " + table_messagetraite+" (IDMESSAGE,APPLICATION) ";
                        string baseSQL = "";
                        string finSQL = "";
                        foreach (string guid in guids)
                        {
                            if (guid != "")
                            {
                               // baseSQL keeps a trailing UNION ALL. finSQL is the same row
                               // without it and replaces the last appended row before execution,
                               // so the statement does not end on UNION ALL.
                               baseSQL = "SELECT '" + Echappement(guid) + "', '" + Echappement(Application) + "' FROM RDB$DATABASE UNION ALL ";
                               finSQL = "SELECT '" + Echappement(guid) + "', '" + Echappement(Application) + "' FROM RDB$DATABASE ";
                                CodeSQL += baseSQL;
                                
                                // The counter starts at 0 and is tested before its increment, so
                                // the first flush carries 26 rows (counter 0 to 25). After a flush
                                // it is reset to 0 and then incremented to 1, so later batches
                                // flush at their 25th row.
                                if (CompteurRequete >= 25)
                                {
                                    CodeSQL = CodeSQL.Replace(baseSQL, finSQL);
                                    FbCommand fbCommand = new FbCommand(CodeSQL, con);
                                    if (fbCommand == null)
                                        return false;

                                    fbCommand.ExecuteNonQuery();
                                    // The header is restored after each flush. The comparison
                                    // after the loop uses the same text to detect rows still
                                    // waiting.
                                    CodeSQL = "INSERT INTO  " + table_messagetraite + " (IDMESSAGE,APPLICATION) ";
                                    CompteurRequete = 0;
                                }
                                CompteurRequete++;
                                


                            }
                        }
                        //execution de la commande.
                        if (CodeSQL != "INSERT INTO  " + table_messagetraite + " (IDMESSAGE,APPLICATION) ")
                        {
                            // Flushes the last partial batch. At this point baseSQL and finSQL
                            // still hold the fragments of the last non-empty guid.
                            CodeSQL = CodeSQL.Replace(baseSQL, finSQL);
                            FbCommand fbCommand = new FbCommand(CodeSQL, con);
                            if (fbCommand == null)
                                return false;

                            fbCommand.ExecuteNonQuery();
                            CodeSQL = "";
                        }
                    }
                    catch (Exception e)
                    {
                        // For Firebird an exception is only logged, and control still reaches the
                        // final return true.
                        Log.EcrireSQL("Erreur FIREBIRD ExecuteInsertGuids : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                //Pour la base sur sqlce et sqlserver on passe par des requetes d'insertion.
                //Si le flag est a true on passera les marquages par l'insert a travers les idnummessage
                //Methode un peu plus rapide pour le marquage.
                try
                {

                    // Fast path: one INSERT ... SELECT copies IDMESSAGE and IDNUMMESSAGE from the
                    // message table for every id in an IN list. Ids absent from that table insert
                    // nothing, and the call still succeeds as long as Execute does.
                    if (useIdNumMessage)
                    {
                        string table_message = "MESSAGES";
                        if (_prio == true) { table_message += "_PRIORITAIRES"; }

                        string sql = "INSERT INTO " + table_messagetraite + "\r\n" +
                                @"                                (IDMESSAGE, APPLICATION, IDNUMMESSAGE)
                                SELECT mp.IDMESSAGE, '" + Echappement(Application) + @"', mp.IDNUMMESSAGE
                                FROM " + table_message + @" as mp
                                WHERE mp.IDMESSAGE IN ";
                        // Example: ids "a", "" and "b" build ('a','b'). Each non-empty id appends
                        // 'x' followed by a comma, and the trailing comma is removed before the
                        // closing parenthesis.
                        StringBuilder listeId = new StringBuilder("(");
                        foreach (string guid in guids)
                        {
                            if (guid != "")
                            {                                
                                listeId.Append("'" + Echappement(guid) + "',");
                            }
                        }
                        // When every entry is empty the list stays "(", nothing is executed, and
                        // the method falls through to return true.
                        if (listeId.ToString() != "(")
                        {
                            listeId.Remove(listeId.Length - 1, 1);
                            listeId.Append(")");

                            sql += listeId.ToString();
                            return Execute(sql);
                        }

                    }
                    else
                    {
                        // Slow path: one INSERT per id followed by a COUNT check. The first
                        // failure returns false and leaves the earlier ids already marked.
                        foreach (string guid in guids)
                        {
                            if (guid != "")
                            {
                                string table_message = "MESSAGES";
                                if (_prio == true) { table_message += "_PRIORITAIRES"; }

                                // The check against the message table runs only with verbose
                                // logging and only warns. The insert happens either way.
                                if (BravaTor.Log.LogVerbeux)
                                {
                                    if (NbEnreg("SELECT COUNT(*) FROM " + table_message + " WHERE IDMESSAGE ='" + Echappement(guid) + "'") <= 0)
                                    {
                                        Log.Ecrire("L'application " + Application + " essaye de traiter un message avec pour identifiant " + guid + " qui n'est pas dans la table MESSAGE.", Log.NIVEAULOG.WARNING);
                                        LogSAT.Error("L'application " + Application + " essaye de traiter un message avec pour identifiant " + guid + " qui n'est pas dans la table MESSAGE.", typeof(ClassSQL));
                                    }
                                }
                                Log.Ecrire("marque : " + guid + " pour " + Application, Log.NIVEAULOG.DEBUG);

                                //On insere les messages
                                CodeSQL = "INSERT INTO  " + table_messagetraite + " (IDMESSAGE,APPLICATION) ";
                                CodeSQL += "VALUES ('" + Echappement(guid) + "','" + Echappement(Application) + "');";
                                
                                if (Execute(CodeSQL))
                                {
                                    // Confirms the (id, application) pair after a successful
                                    // Execute. Fewer than 1 row, including -3 from an NbEnreg
                                    // error, returns false.
                                    if (NbEnreg("SELECT COUNT(IDMESSAGE) FROM " + table_messagetraite + " WHERE  IDMESSAGE = '" + Echappement(guid) + "' AND APPLICATION = '" + Echappement(Application) + "';") < 1)
                                    {
                                        return false;
                                    }
                                }
                                else
                                    return false;
                            }                           
                        }
                    }
                }
                catch (Exception e)
                {
                    LogSAT.Fatal("Erreur lors de l'insertion des guids pour l'application " + Application, e, typeof(ClassSQL));
                    Log.EcrireSQL("Erreur SQLCE ExecuteInsertGuids : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Ecrit dans le log le détail des erreurs SQLCE.
        /// </summary>
        /// <param name="e"></param>
        public static void ShowErrors(SqlCeException e)
        {
            // Builds one log entry: the inner exception first, then for each SqlCeError its
            // HResult in hex, its message, native error and source, followed by its parameters.
            SqlCeErrorCollection errorCollection = e.Errors;
            Exception errorInner = e.InnerException;
            StringBuilder bld = new StringBuilder();

            // Enumerate the errors to the log.
            if (errorInner != null)
            {
                bld.AppendLine("Inner Exception: " + errorInner.ToString());
            }
            foreach (SqlCeError err in errorCollection)
            {
                bld.AppendLine("\n Error Code: " + err.HResult.ToString("X"));
                bld.AppendLine("\n Message   : " + err.Message);
                bld.AppendLine("\n Minor Err.: " + err.NativeError);
                bld.AppendLine("\n Source    : " + err.Source);

                // Notify the Query Analyzer error parameters and SQL error 
                // code, if they exist.
                foreach (int numPar in err.NumericErrorParameters)
                {
                    // Zero numeric parameters and empty string parameters are left out of the
                    // entry.
                    if (0 != numPar)
                    {
                        bld.AppendLine("Num. Par. : " + numPar);
                    }
                }
                foreach (string errPar in err.ErrorParameters)
                {
                    if (String.Empty != errPar)
                    {
                        bld.AppendLine("\n Err. Par. : " + errPar);
                    }
                }              
            }

            Log.EcrireSQL(bld.ToString(), Log.NIVEAULOG.ERROR);
        }  

        /// <summary>
        /// permet d'executer une requete et de récupérer la valeur de retour.
        /// </summary>
        /// <param name="CodeSQL">Requete que l'on veut executer.</param>
        /// <returns>Renvoi une liste d'object[listObjet[n]] avec listObjet[n] qui correspond à une ligne de la réponse.</returns>
        public static List<object[]> ExecuteAvecRetour(string CodeSQL)
        {
            // Returns one object[] per row, in reader order, with DBNull for null columns. An
            // empty list means no rows, and null means a server or SQL CE error.
            List<object[]> listObjet = new List<object[]>();

            ChoixBDD choixbase = GetBDD(true);



            // Server backends are handled before the switch, so AZURE and both server databases
            // share one code path.
            if (choixbase == ClassSQL.ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();
                        using (SqlCommand command = new SqlCommand(CodeSQL, con))
                        {
                            //permet de lancer les commandes d'optimisation ou autre traitement plus long que la minute
                            command.CommandTimeout = 0;

                            if (command == null)
                                return null;
                            // GetValues copies each row into a fresh array, so later Read calls do
                            // not overwrite rows already stored. The reader is closed before the
                            // connection.
                            SqlDataReader reader = command.ExecuteReader();
                            if (reader == null)
                                return null;

                            while (reader.Read())
                            {
                                object[] objet = new object[reader.FieldCount];
                                reader.GetValues(objet);
                                listObjet.Add(objet);
                            }
                            reader.Close();
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        // Returns null after logging. ManageSQLServerException may also clear the
                        // connection pools.
                        ManageSQLServerException(CodeSQL, sqlex);
                        return null;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Stack trace appelante :" + Environment.StackTrace.ToString(), Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("Erreur SQLSERVER ExecuteAvecRetour : " + e.StackTrace + "\n" + e.ToString(), Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("Stack trace appelante :" + Environment.StackTrace.ToString(), Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                        return null;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                switch (choixbase)
                {
                    case ClassSQL.ChoixBDD.FIREBIRD:
                        // Firebird errors are only logged, so this branch returns the rows read
                        // before the failure rather than null.
                        using (FbConnection con = new FbConnection(conString))
                        {
                            try
                            {
                                //Connexion au fichier database.fdb présent dans le repertoir vega.

                                con.Open();

                                //On Crée notre commande a executer                            
                                if (new FbCommand(CodeSQL, con) != null)
                                {
                                    //On Crée notre commande a executer                            
                                    FbCommand command = new FbCommand(CodeSQL, con);
                                    //On vérifie la validité de l'object command.
                                    if (command == null)
                                        return null;
                                    //Execution de la Commande SQL.
                                    FbDataReader reader = command.ExecuteReader();
                                    if (reader == null)
                                        return null;
                                    //On Enumère le résultat de notre commande sql dans un tableau.
                                    while (reader.Read())
                                    {
                                        //Le FieldCount contient le nombre de champs de la ligne retournée.
                                        object[] retour = new object[reader.FieldCount];
                                        //On recupère les objets et de leur valeurs de type string.
                                        reader.GetValues(retour);
                                        //On le met dans un tableau list Objet pour ne pas l'écraser pendant le traitement de plusieurs retour de message.                                
                                        listObjet.Add(retour);
                                    }
                                    //On fait de la place en mémoire en détruisant notre objet reader.
                                    reader.Close();
                                }
                            }
                            catch (Exception e)
                            {
                                Log.EcrireSQL("Erreur FIREBIRD ExecuteAvecRetour : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                            }
                            finally
                            {
                                con.Close();
                            }
                        }
                        break;                       
                    default:
                        // The default covers COMPACTSQLCE and OUTILANALYSE, both SQL CE files.
                        using (SqlCeConnection con = new SqlCeConnection(conString))
                        {
                            try
                            {
                                //Connexion au fichier database.sdf présent dans le repertoir vega.

                                con.Open();

                                //On Crée notre commande a executer                            

                                SqlCeCommand command = new SqlCeCommand(CodeSQL, con);
                                //On vérifie la validité de notre commande.
                                if (command == null)
                                    return null;
                                //Execution de la Commande SQL.
                                SqlCeDataReader reader = command.ExecuteReader();
                                if (reader == null)
                                    return null;
                                //On Enumère le résultat de notre commande sql dans un tableau.
                                while (reader.Read())
                                {
                                    //Le FieldCount contient le nombre de champs de la ligne retournée.
                                    object[] retour = new object[reader.FieldCount];
                                    //On recupère les objets et leur valeurs de type string.
                                    reader.GetValues(retour);
                                    //On le met dans un tableau list Objet pour ne pas l'écraser pendant le traitement de plusieurs retour de message.
                                    listObjet.Add(retour);
                                }
                                //ON Clean les objets crées.
                                reader.Close();
                                command.Dispose();
                                reader.Dispose();                             
                            }
                            catch (SqlCeException ex)
                            {
                                // SqlCeException also goes to ManageErrorSQLCE, which can count
                                // lock errors, kill the process or launch a repair. Other
                                // exceptions are only logged.
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, ex, typeof(ClassSQL));
                                ManageErrorSQLCE(ex);
                                return null;
                            }
                            catch (Exception e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur SQLCE ExecuteAvecRetour : " + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                                Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                                return null;
                            }
                            finally
                            {
                                if (con != null)
                                    con.Close();
                            }
                        }
                        break;
                }
            }
              
            return listObjet;
        }

        /// <summary>
        /// Permet d'executer une requete sql et de récupérer la valeur de retour des sql soit un Dataset.
        /// </summary>
        /// <param name="CodeSQL">Requete que l'on veut executer.</param>
        /// <returns>Renvoi le Dataset contenant le resultat de la requete SQL.</returns>
        public static System.Data.DataSet ExecuteAvecDataSet(string CodeSQL)
        {
            // Returns a DataSet with one table per result set. Null signals an error, and is also
            // returned for Firebird, which this method does not handle.
            System.Data.DataSet source_file = new System.Data.DataSet();
            ChoixBDD choixbase = GetBDD(true);


            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();
                        using (SqlCommand command = new SqlCommand(CodeSQL, con))
                        {
                            //permet de lancer les commandes d'optimisation ou autre traitement plus long que la minute
                            command.CommandTimeout = 0;

                            if (command == null)
                                return null;
                            SqlDataAdapter da = new SqlDataAdapter(command);
                            if (da == null)
                                return null;
                            // The connection is already open, so Fill leaves it open and the
                            // finally closes it.
                            da.Fill(source_file);
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException(CodeSQL, sqlex);
                        return null;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Erreur SQLSERVER ExecuteAvecDataSet : " + e.StackTrace + "\n" + e.ToString(), Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                        return null;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                switch (choixbase)
                {
                    case ChoixBDD.FIREBIRD:
                        // Firebird returns null immediately, without logging.
                        return null;
                  
                    default:
                        using (SqlCeConnection con = new SqlCeConnection(conString))
                        {
                            try
                            {
                                //Connexion au fichier database.sdf présent dans le repertoire vega.
                                con.Open();
                                //On Crée notre commande a executer                            

                                SqlCeCommand command = new SqlCeCommand(CodeSQL, con);
                                if (command == null)
                                    return null;
                                SqlCeDataAdapter da = new SqlCeDataAdapter(command);
                                if (da == null)
                                    return null;
                                da.Fill(source_file);
                                command.Dispose();
                                da.Dispose();
                            }
                            catch (SqlCeException e)
                            {                                
                                //Nouvelle tentative sur l'erreur -2147467259
                                if (e.HResult.ToString() == "-2147467259")
                                    return ExecuteAvecDataSet(CodeSQL);

                                // Reached only when the HResult differs from the one retried just
                                // before. That retry calls this method again with no attempt
                                // counter, so it repeats as long as the same HResult recurs, each
                                // time with a new connection.
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL(e.StackTrace + "\n ERREUR SQLCE : " + e.HResult.ToString() + "\n" + e.Message + ":" + conString, Log.NIVEAULOG.ERROR);
                                Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                                ManageErrorSQLCE(e);
                                return null;
                            }
                            catch (Exception e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur SQLCE ExecuteAvecDataSet : " + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                                Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                                return null;
                            }
                            finally
                            {
                                if (con != null)
                                    con.Close();
                            }
                        }
                        break;
                }
            }
            return source_file; 
        }

        /// <summary>
        /// Use for all request except that return value.
        /// </summary>
        /// <param name="CodeSQL">Requête à exécuter.</param>
        /// <returns></returns>
        public static bool Execute(string CodeSQL)
        {
            // True means the statement ran without an exception, whatever the number of affected
            // rows. False means a server or SQL CE error.
            ChoixBDD choixbase = GetBDD(true);

            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();

                        //On Crée notre commande
                        using (SqlCommand commande = con.CreateCommand())
                        {
                            commande.CommandText = CodeSQL;
                            commande.ExecuteNonQuery();
                            commande.Dispose();
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException(CodeSQL, sqlex);
                        return false;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Erreur SQLSERVER Execute : " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                        return false;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                switch (choixbase)
                {
                    case ChoixBDD.FIREBIRD:
                        // Failures in this branch are only logged, so it reaches return true even
                        // after an exception.
                        using (FbConnection con = new FbConnection(conString))
                        {
                            try
                            {
                                //On Crée notre commande a executer                            
                                FbCommand command = new FbCommand(CodeSQL, con);
                                //On vérifie la validité de notre commande.
                                if (command == null)
                                    return false;
                                //Execution de la commande sql.
                                command.ExecuteNonQuery();
                            }
                            catch (Exception e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur FIREBIRD Execute : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                            }
                            finally
                            {
                                con.Close();
                            }
                        }
                        break;
                    default:
                        using (SqlCeConnection con = new SqlCeConnection(conString))
                        {
                            try
                            {
                                //Connexion au fichier database.sdf présent dans le repertoir vega.

                                con.Open();
                                //On Crée notre commande a executer                            
                                SqlCeCommand commande = con.CreateCommand();
                                commande.CommandText = CodeSQL;
                                //Execution de la commande.
                                commande.ExecuteNonQuery();
                                //Destruction de notre objet commande pour libérer de la mémoire.
                                commande.Dispose();
                            }                                                      
                            catch (SqlCeException e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL(e.StackTrace + "\n ERREUR SQLCE : " + e.HResult.ToString() + "\n" + e.Message + ":" + conString, Log.NIVEAULOG.ERROR);
                                Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                                // ManageErrorSQLCE runs after the query is logged, so a lock error
                                // can end the process only once the query text is in the log.
                                ManageErrorSQLCE(e);
                                return false;
                            }
                            catch (Exception e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur SQLCE Execute : " + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                                Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                                return false;
                            }
                            finally
                            {
                                if (con != null)
                                    con.Close();
                            }
                        }
                        break;
                }                
            }
            return true;
        }

        /// <summary>
        /// Logs the error code, number, message, calling stack and query. It then clears every
        /// SqlClient pool when the message contains one of two French texts; a server sending
        /// messages in another language never triggers the clear.
        /// </summary>
        private static void ManageSQLServerException(string CodeSQL, SqlException sqlex)
        {
            Log.EcrireSQL("Erreur Code SQL : " + sqlex.ErrorCode, Log.NIVEAULOG.ERROR);
            Log.EcrireSQL("Number sql exception : " + sqlex.Number, Log.NIVEAULOG.ERROR);
            Log.EcrireSQL("Message : " + sqlex.Message, Log.NIVEAULOG.ERROR);
            Log.EcrireSQL("Stack trace appelante :" + Environment.StackTrace.ToString(), Log.NIVEAULOG.ERROR);         
            Log.EcrireSQL("Erreur SQLSERVER ExecuteAvecRetour : " + sqlex.StackTrace + "\n" + sqlex.ToString(), Log.NIVEAULOG.ERROR);
            Log.EcrireSQL("Stack trace appelante :" + Environment.StackTrace.ToString(), Log.NIVEAULOG.ERROR);
            Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
            //Clear de tous les pools quand la base n'est plus disponible ou que le max pool sql est atteint au niveau applicatif.
            //Ce message arrive quand le serveur sql (non pas la base) n'est plus disponible
            //Le message d'erreur rajouté dans le contains est celui envoyé quand le max pool size est atteint.
            if (sqlex.Message.Contains("error: 26 - Erreur lors de la localisation du serveur/de l'instance spécifiés") ||
                sqlex.Message.Contains("que la taille maximale du pool a été atteinte"))
            {
                // ClearAllPools affects the pools of every connection string in the process, not
                // only the failing one, so later opens build new physical connections.
                SqlConnection.ClearAllPools();
                Log.DebugEcrire("On clear les pools des connections SQLServer", true);
            }
        }

        


        /// <summary>
        /// Provide the autocompact status from config file.
        /// </summary>
        private static bool GetAutoCompactBD()
        {
            // Reads config.ini at each call. Only the exact value 1 in [BDD] AUTOCOMPACTBD enables
            // compaction; a missing key gives false.
            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
            if (myIni.IniReadValue("BDD", "AUTOCOMPACTBD") == "1")
                return true;
            return false;
        }

        
        /// <summary>
        /// Fonction qui permet de savoir si le processus courant doit étre supprimé ou non lorsque les erreurs de types 'conflits d'accés' de la base sont en cours.
        /// </summary>
        /// <returns></returns>
        private static bool GetAutoKillBD()
        {
            // Opt-out flag: any value other than 2, including a missing key, lets ManageLockError
            // kill the process.
            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
            //Tant que le flag n'est pas a 2 le processus sera toujours supprimé lors de l'erreur d'accès à la base.
            if (myIni.IniReadValue("SERVICE", "AUTOKILLBD") == "2")
                return false;
            return true;
        }

        /// <summary>
        /// Fonction qui permet de savoir si il faut faire la réparation en cas de probléme.
        /// </summary>
        /// <returns></returns>
        private static bool GetAutoRepareBD()
        {
            // Opt-out flag: only 0 disables the repair launches triggered from ManageErrorSQLCE.
            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");

            //Tant que le flag n'est pas a zero, la reparation se fera en cas de problème.
            if (myIni.IniReadValue("SERVICE", "AUTOREPAREBD") == "0")
                return false;
            return true;
        }


        /// <summary>
        /// Detection si le lancement de la reparation de base de donnée est en cours.(Process extérieur réparation)
        /// </summary>
        /// <returns></returns>
        private static bool GetLaunchReparationBD()
        {
            // Only the value 1 counts as a launch in progress. SetLaunchReparationBD writes 1 or 0
            // to this key.
            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");

            //Si le flag a 1 alors la réparation de la bd est en cours.
            if (myIni.IniReadValue("BDD", "LAUNCHREPARATIONBD") == "1")
                return true;
            return false;
        }

        /// <summary>
        /// Detection si la reparation de base de donnée est en cours.(Process extérieur réparation)
        /// </summary>
        /// <returns></returns>
        private static bool GetReparationBD()
        {
            // Only read in this class; nothing here writes REPARATIONBD.
            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");

            //Si le flag a 1 alors la réparation de la bd est en cours.
            if (myIni.IniReadValue("BDD", "REPARATIONBD") == "1")
                return true;
            return false;
        }


        /// <summary>
        /// Fonction qui nous permet de monter le flag de lancement de la réparation de la base de donnée.
        /// </summary>
        /// <param name="value">Boolean qui représente le flag de réparation de la base de données.</param>
        private static void SetLaunchReparationBD(bool value)
        {
            // The flag is written straight to config.ini, so any process calling
            // GetLaunchReparationBD afterwards reads the new value.
            LogSAT.Debug("On fixe la réparation de la base de donnée à : " + value.ToString(), typeof(ClassSQL));

            IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
            if(value)
                myIni.IniWriteValue("BDD", "LAUNCHREPARATIONBD", "1");
            else
                myIni.IniWriteValue("BDD", "LAUNCHREPARATIONBD", "0");
        }

        /// <summary>
        /// Execute une commande permettant de récupérer un champ sans effectuer de sélection dans la base.
        /// </summary>
        /// <param name="CodeSQL">Requete que l'on veut executer.</param>
        /// <returns>Renvoi un long se trouvant dans la case [0,0] de la table 'object[x,x]'</returns>
        public static long ExecuteScalar(string CodeSQL)
        {
            // -1 marks failure. On success the value comes from the first column of the first row.
            long idinsert = -1; 
            ChoixBDD choixbase = GetBDD(true);
            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();

                        using (SqlCommand commande = con.CreateCommand())
                        {
                            // For servers the caller's statement gets SELECT SCOPE_IDENTITY()
                            // appended, returning the identity made by the caller's INSERT in the
                            // same batch. If no identity was generated the scalar is DBNull.
                            // ToString then gives an empty string, TryParse fails and sets
                            // idinsert to 0, so the method returns 0, not -1.
                            commande.CommandText = CodeSQL + "SELECT SCOPE_IDENTITY();";
                            long.TryParse(commande.ExecuteScalar().ToString(), out idinsert);
                            commande.Dispose();
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException(CodeSQL, sqlex);
                        return -1;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Erreur SQLSERVER ExecuteScalar :" + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);
                        return -1;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                using (SqlCeConnection con = new SqlCeConnection(conString))
                {
                    try
                    {
                        //Connexion au fichier database.sdf présent dans le repertorie vega.

                        con.Open();
                        //On Crée notre commande a executer                            

                        SqlCeCommand commande = con.CreateCommand();
                        commande.CommandText = CodeSQL;
                        // SQL CE gets no SCOPE_IDENTITY suffix, so the caller's query must return
                        // the value itself. The unboxing cast accepts only a boxed long: an Int32
                        // or DBNull result throws and the method returns -1.
                        idinsert = (long)commande.ExecuteScalar();
                        commande.Dispose();
                    }                    
                    catch (SqlCeException e)
                    {
                        LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                        Log.EcrireSQL(e.StackTrace + "\n ERREUR SQLCE : " + e.HResult.ToString() + "\n" + e.Message + ":" + conString, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR); 
                        return -1;
                    }
                    catch (Exception e)
                    {
                        LogSAT.Fatal("Erreur lors de l'execution d'une requete : " + CodeSQL, e, typeof(ClassSQL));
                        Log.EcrireSQL("Erreur SQLCE ExecuteScalar :" + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(CodeSQL, Log.NIVEAULOG.ERROR);  
                        return -1;
                    }
                    finally
                    {
                        if (con != null)
                            con.Close();
                    }
                }
            }
            return idinsert;
        }

        /// <summary>
        /// Suppression des messages et des archives dans le cas d'un rollback lors de l'insertion des messages reçus.
        /// </summary>
        /// <param name="newRows">Liste de messages inserer qui doivent faire l'objet du rollback.</param>
        private static void rollbackInsertMessages(List<MESSAGEDB> newRows)
        {
            // Deletes each message by IDMESSAGESANSDATE, the value InsertMessages writes to column
            // 0, from MESSAGES and from ARCHIVES. The return value of each Execute is not checked.
            foreach (MESSAGEDB message in newRows)
            {
                //Suppression des messages.
                Execute("DELETE FROM MESSAGES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
                //Suppression des archives.
                Execute("DELETE FROM ARCHIVES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
            }
        }

        /// <summary>
        /// Suppression des messages des webservices dans le cas d'un rollback lors de l'insertion des messages reçus.
        /// </summary>
        /// <param name="newRows">Liste de messages inserer qui doivent faire l'objet du rollback.</param>
        private static void rollbackInserWStMessages(List<MESSAGEDB> newRows)
        {
            // Deletes only from WS_MESSAGES. The web-service insert path writes no ARCHIVES rows,
            // so none are removed.
            foreach (MESSAGEDB message in newRows)
            {
                //Suppression des messages.
                Execute("DELETE FROM WS_MESSAGES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
            }
        }

        private static void rollbackInsertMessagesPrio(List<MESSAGEDB> newRows)
        {
            // Same as rollbackInsertMessages, but for the priority message table; ARCHIVES rows
            // are removed too.
            foreach (MESSAGEDB message in newRows)
            {
                //Suppression des messages.
                Execute("DELETE FROM MESSAGES_PRIORITAIRES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
                //Suppression des archives.
                Execute("DELETE FROM ARCHIVES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
            }
        }
        private static void rollbackInsertMessagesMontparnasse(List<MESSAGEDB> newRows, string _montparnasse)
        {
            // The table name is wrapped in double quotes, as in ExecuteMessage and
            // CreateTableMessageMontparnasse, so it is used exactly as built from the argument.
            foreach (MESSAGEDB message in newRows)
            {
                //Suppression des messages.
                Execute("DELETE FROM \"MESSAGES_" + _montparnasse + "\" WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
                //Suppression des archives.
                Execute("DELETE FROM ARCHIVES WHERE  IDMESSAGE = '" + Echappement(message.IDMESSAGESANSDATE) + "';");
            }
        }

        /// <summary>
        /// Insertion des messages traités dans la base globale dans le cas du traitement par un logiciel.
        /// </summary>
        /// <param name="newRows">Liste des messages a inserer.</param>
        /// <param name="application">Noms de l'application ayant traité ces messages.</param>
        /// <returns>Booleen confirmant le succès de l'insertion.</returns>

        public static bool InsertMessagesTraites(List<MESSAGEDB> newRows, string application)
        {
            //permet d'eviter l'erreur si on utilise les sdf sql server
            if (GetBDD(true) != ChoixBDD.COMPACTSQLCE)
                return false;



            // A failed row sets this to false but the loop goes on. Later rows are still inserted
            // and nothing is undone.
            bool success = true;
            using (SqlCeConnection con = new SqlCeConnection(conString))
            {

                SqlCeCommand command = con.CreateCommand();
                try
                {

                    con.Open();

                    // TableDirect opens the table without a query. The ordinals used below follow
                    // the MESSAGESTRAITES column order, IDMESSAGE then APPLICATION.
                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "MESSAGESTRAITES";
                    
                    SqlCeResultSet messagesResultSet = command.ExecuteResultSet(ResultSetOptions.Updatable);

                    // Ajoute les nouveaux enregistrements un par un.
                    SqlCeUpdatableRecord messageTraiteRecord = messagesResultSet.CreateRecord();
                    // One record object is reused: each iteration overwrites its two fields and
                    // then inserts them as a new row.
                    foreach (MESSAGEDB message in newRows)
                    {
                        try
                        {
                            messageTraiteRecord.SetString(0, message.IDMESSAGESANSDATE);
                            messageTraiteRecord.SetString(1, application);
                           
                            messagesResultSet.Insert(messageTraiteRecord);
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            LogSAT.Fatal("Erreur lors de l'insertion du message traité pour " + application + " : " + message.IDMESSAGESANSDATE, ex, typeof(ClassSQL));
                            //Attention ici spam de trace
                            Log.EcrireSQL("Erreur boucle InsertMessagesTraites : " + ex.ToString() + "" + Environment.NewLine + "" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                    }
                    messagesResultSet.Close();
                    messagesResultSet.Dispose();
                }
                catch (Exception e)
                {
                    Log.EcrireSQL("Erreur InsertMessagesTraites : " + e.StackTrace + "\n" + e.ToString() + ":" + conString + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);
                    LogSAT.Fatal("Erreur lors de l'insertion des messages traités pour " + application, e, typeof(ClassSQL));
                    success = false;
                }
                finally
                {
                    // The command is disposed and the connection closed even when Open or
                    // ExecuteResultSet throws; that exception was already caught and logged.
                    command.Dispose();
                    con.Close();
                    con.Dispose();
                }

            }
            return success;
        }

        /// <summary>
        /// Insertion des messages reçus (brutes de lien réseaux) dans la base globale.
        /// </summary>
        /// <param name="newRows">Liste des messages reçus venant d'on ne soit quel applications.</param>
        /// <param name="montparnasse">Montparnasse de celui qui reçoit. Ce montparnasse sera inserer dans la base à chaque fois qu'un message de type 00000000 lui est envoyé.
        /// Ce cas de messages est un message envoyé à tous les magasins. (GAPP , ...)</param>
        /// <returns>Booléen permettant de signifier que l'insertion c'est déroulée avec succés.</returns>
        public static bool InsertMessagesTraitesReseau(List<MESSAGEDB> newRows, string montparnasse)
        {
            //permet d'eviter l'erreur si on utilise les sdf sql server
            if (GetBDD(true) != ChoixBDD.COMPACTSQLCE)
                return false;



            // Same pattern as InsertMessagesTraites, writing into MESSAGESTRAITESRESEAU. The
            // second column gets the same montparnasse value for every row.
            bool success = true;
            using (SqlCeConnection con = new SqlCeConnection(conString))
            {

                SqlCeCommand command = con.CreateCommand();
                try
                {

                    con.Open();

                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "MESSAGESTRAITESRESEAU";

                    SqlCeResultSet messagesResultSet = command.ExecuteResultSet(ResultSetOptions.Updatable);

                    // Ajoute les nouveaux enregistrements un par un.
                    SqlCeUpdatableRecord messageTraiteRecord = messagesResultSet.CreateRecord();
                    foreach (MESSAGEDB message in newRows)
                    {
                        try
                        {
                            messageTraiteRecord.SetString(0, message.IDMESSAGESANSDATE);
                            messageTraiteRecord.SetString(1, montparnasse);

                            
                            messagesResultSet.Insert(messageTraiteRecord);
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            LogSAT.Fatal("Erreur lors de l'insertion du message traité réseau pour " + montparnasse + " : " + message.IDMESSAGESANSDATE, ex, typeof(ClassSQL));
                            //Attention ici spam de trace
                            Log.EcrireSQL("Erreur boucle InsertMessagesTraitesReseau :" + ex.ToString() + "" + Environment.NewLine + "" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                    }
                    messagesResultSet.Close();
                    messagesResultSet.Dispose();
                }
                catch (Exception e)
                {
                    Log.EcrireSQL("Erreur InsertMessagesTraitesReseau :" + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                    LogSAT.Fatal("Erreur lors de l'insertion des messages traités réseau pour " + montparnasse, e, typeof(ClassSQL));
                    success = false;
                }
                finally
                {
                    command.Dispose();
                    con.Close();
                    con.Dispose();
                }

            }
            return success;
        }

        /// <summary>
        /// Writes into MESSAGESTRAITESRESEAU_&lt;montparnasse&gt;, whose columns are IDMESSAGE then
        /// IDNUMMESSAGE. It therefore stores the full IDMESSAGE and the numeric id rather than
        /// IDMESSAGESANSDATE.
        /// </summary>
        public static bool InsertMessagesTraitesReseauMaster(List<MESSAGEDB> newRows, string montparnasse)
        {
            //permet d'eviter l'erreur si on utilise les sdf sql server
            if (GetBDD(true) != ChoixBDD.COMPACTSQLCE)
                return false;



            bool success = true;
            using (SqlCeConnection con = new SqlCeConnection(conString))
            {

                SqlCeCommand command = con.CreateCommand();
                try
                {

                    con.Open();

                    command.CommandType = CommandType.TableDirect;
                    // The table must already exist, as CreateTableMessageMontparnasse creates it.
                    // Otherwise opening the result set throws and the outer catch returns false.
                    command.CommandText = "MESSAGESTRAITESRESEAU_" + montparnasse;

                    SqlCeResultSet messagesResultSet = command.ExecuteResultSet(ResultSetOptions.Updatable);

                    // Ajoute les nouveaux enregistrements un par un.
                    SqlCeUpdatableRecord messageTraiteRecord = messagesResultSet.CreateRecord();
                    foreach (MESSAGEDB message in newRows)
                    {
                        try
                        {
                            messageTraiteRecord.SetString(0, message.IDMESSAGE);
                            messageTraiteRecord.SetInt64(1, message.IDNUMMESSAGE);
                            messagesResultSet.Insert(messageTraiteRecord);
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            LogSAT.Fatal("Erreur lors de l'insertion du message traité réseau pour " + montparnasse +  " : " + message.IDMESSAGESANSDATE, ex, typeof(ClassSQL));
                            //Attention ici spam de trace
                            Log.EcrireSQL("Erreur boucle InsertMessagesTraitesReseau :" + ex.ToString() + "" + Environment.NewLine + "" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                    }
                    messagesResultSet.Close();
                    messagesResultSet.Dispose();
                }
                catch (Exception e)
                {
                    Log.EcrireSQL("Erreur InsertMessagesTraitesReseau :" + e.StackTrace + "\n" + e.ToString() + ":" + conString, Log.NIVEAULOG.ERROR);
                    LogSAT.Fatal("Erreur lors de l'insertion des messages traités réseau pour " + montparnasse, e, typeof(ClassSQL));
                    success = false;
                }
                finally
                {
                    command.Dispose();
                    con.Close();
                    con.Dispose();
                }

            }
            return success;
        }


        /// <summary>
        /// Insertion des messages reçus dans la base globale.
        /// </summary>
        /// <param name="newRows">Liste contenant tout les messages à inserer.</param>
        /// <param name="ws">Si True on utilise les tables des webServices.</param>
        /// <param name="_bo_prio">Flag pour indiquer au système de bdd si il doit utiliser les tables prio ou normal.</param>
        /// <returns>Booleen permettant de signifier le réussite ou non de l'insertion.</returns>
        public static bool InsertMessages(List<MESSAGEDB> newRows, bool ws = false, bool _bo_prio = false, string _montparnasse = "")
        {
            // Every non-CE backend returns false before any work.
            if (GetBDD(true) != ChoixBDD.COMPACTSQLCE)
                return false;

            // The outer try blocks have no catch. A failure to open, to create the montparnasse
            // tables or to open a result set propagates to the caller after the finally runs.
            bool success = true;
            using (SqlCeConnection con = new SqlCeConnection(conString))
            {

                SqlCeCommand command = con.CreateCommand();
                try
                {
                    con.Open();

                    command.CommandType = CommandType.TableDirect;
                    command.CommandText = "MESSAGES";
                    // With no montparnasse: ws and prio together give WS_MESSAGES_PRIORITAIRES, ws
                    // alone WS_MESSAGES, prio alone MESSAGES_PRIORITAIRES, neither gives MESSAGES.
                    // A non-empty montparnasse overrides both flags with MESSAGES_<montparnasse>.
                    if (string.IsNullOrEmpty(_montparnasse))
                    {                        
                        // Activation des tables redirection propre aux webservices                    
                        if (ws & _bo_prio)
                        {
                            command.CommandText = "WS_MESSAGES_PRIORITAIRES";
                        }
                        else
                        {
                            if (ws)
                            {
                                command.CommandText = "WS_MESSAGES";
                            }

                            if (_bo_prio)
                            {
                                command.CommandText = "MESSAGES_PRIORITAIRES";
                            }
                        }
                    }
                    else
                    {
                        command.CommandText = "MESSAGES_" + _montparnasse;
                        // On first use this creates the montparnasse tables and copies existing
                        // messages into them. If that fails the method returns false, and the
                        // finally still closes the connection.
                        if (!CreateTableMessageMontparnasse(_montparnasse))
                            return false;
                    }
                    SqlCeResultSet messagesResultSet = command.ExecuteResultSet(ResultSetOptions.Updatable);

                    // Ajoute les nouveaux enregistrements un par un.
                    SqlCeUpdatableRecord messageRecord = messagesResultSet.CreateRecord();
                    foreach (MESSAGEDB message in newRows)
                    {
                        try
                        {
                            // Ordinals 0 to 4 follow IDMESSAGE, TYPEDEST, EMETTEUR, DATEMESSAGE,
                            // MESSAGE; IDNUMMESSAGE is an identity column filled by the engine.
                            // DATEMESSAGE is the local time of insertion, not a value taken from
                            // the message.
                            messageRecord.SetString(0, message.IDMESSAGESANSDATE);
                            messageRecord.SetString(1, message.TYPEDEST);
                            messageRecord.SetString(2, message.EMETTEUR);
                            messageRecord.SetDateTime(3, DateTime.Now);
                            messageRecord.SetString(4, message.MESSAGE);
                                                        
                            messagesResultSet.Insert(messageRecord);
                        }
                        catch (Exception ex)
                        {
                            success = false;
                            LogSAT.Fatal("Erreur lors de l'insertion du message : " + message.IDMESSAGESANSDATE, ex, typeof(ClassSQL));
                            //Attention ici spam de trace
                            Log.EcrireSQL("Erreur boucle InsertMessages : " + ex.ToString() + "" + Environment.NewLine + "" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        }
                    }
                    messagesResultSet.Close();
                    messagesResultSet.Dispose();
                }                

                finally
                {
                    command.Dispose();
                    con.Close();
                    con.Dispose();
                }

            }


            //Ici nous insérons les message dans la table archive. La base d'archive.
            if (success && !ws)
            {
                // Archive rows are written only when every message row succeeded, and never for
                // the web-service tables. Each archive row gets the local time at which it is
                // inserted.
                using (SqlCeConnection con = new SqlCeConnection(conString))
                {

                    SqlCeCommand command = con.CreateCommand();
                    try
                    {
                        con.Open();

                        command.CommandType = CommandType.TableDirect;
                        command.CommandText = "ARCHIVES";
                        SqlCeResultSet messagesResultSet = command.ExecuteResultSet(ResultSetOptions.Updatable);

                        // Add the new rows one at a time.
                        SqlCeUpdatableRecord messageRecord = messagesResultSet.CreateRecord();
                        foreach (MESSAGEDB message in newRows)
                        {
                            try
                            {
                                messageRecord.SetString(0, message.IDMESSAGESANSDATE);
                                messageRecord.SetDateTime(1, DateTime.Now);

                                messagesResultSet.Insert(messageRecord);
                            }
                            catch (Exception ex)
                            {
                                LogSAT.Fatal("Erreur lors de l'insertion du message dans la table archive: " + message.IDMESSAGESANSDATE, ex, typeof(ClassSQL));
                                //Attention ici spam de trace
                                Log.EcrireSQL("Erreur boucle InsertMessages : " + ex.ToString() + "" + Environment.NewLine + "" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                                success = false;
                            }
                        }
                        messagesResultSet.Close();
                        messagesResultSet.Dispose();
                    }
                    finally
                    {
                        command.Dispose();
                        con.Close();
                        con.Dispose();
                    }

                }
            }

            // Rollback deletes by id for every message in newRows, not only for those whose insert
            // succeeded.
            if (!success)
            {
                // The rollback helper is chosen by ws first, then prio, then montparnasse.
                if (ws)
                {
                    rollbackInserWStMessages(newRows);
                }
                else
                {
                    if (_bo_prio)
                    {
                        rollbackInsertMessagesPrio(newRows);
                    }
                    else
                    {

                        if (!string.IsNullOrEmpty(_montparnasse))
                        {
                            rollbackInsertMessagesMontparnasse(newRows, _montparnasse);
                        }
                        else
                        {
                            rollbackInsertMessages(newRows);
                        }
                    }
                }
            }
            
            return success;
        }

        /// <summary>
        /// Insère un message dans la table des messages (prioritaires, par montparnasse ou normale).
        /// </summary>
        /// <returns>True si l'insertion a réussi.</returns>
        public static bool ExecuteMessage(string IDMESSAGE, string TYPEDEST, string EMETTEUR, string DATEMESSAGE, string MESSAGE, bool _messageprio = false , string _montparnasse = "")
        {
            // Returns false on any server or SQL CE error; for SQL CE, also when the insert
            // affected no row.
            string CodeSQL = "";
            bool success = true;
            ChoixBDD choixbase = GetBDD(true);

            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {

                        // Priority wins over montparnasse. Identifiers and text fields are inlined
                        // after quote doubling, while the message body goes through the @MESSAGE
                        // parameter.
                        if (_messageprio)
                        {
                            CodeSQL = "INSERT INTO MESSAGES_PRIORITAIRES (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(_montparnasse))
                            {
                                CodeSQL = "INSERT INTO \"MESSAGES_" + _montparnasse + "\" (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                            }
                            else
                            {
                                CodeSQL = "INSERT INTO MESSAGES (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                            }
                        }

                        // DATEMESSAGE is sent as text inside the literal, so the server converts
                        // it using its own date format settings.
                        CodeSQL += "VALUES ('" + Echappement(IDMESSAGE) + "', '" + Echappement(TYPEDEST) + "', '" + Echappement(EMETTEUR) + "', '" + Echappement(DATEMESSAGE) + "', @MESSAGE);";

                        con.Open();
                        using (SqlCommand commande = new SqlCommand(CodeSQL, con))
                        {
                            // Set with quotes.
                            commande.Parameters.AddWithValue("@MESSAGE", MESSAGE);
                            commande.ExecuteNonQuery();                            
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException(CodeSQL, sqlex);
                        success = false;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Erreur SQLSERVER ExecuteMessage : " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                        success = false;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                switch (choixbase)
                {
                    case ChoixBDD.FIREBIRD:
                        using (FbConnection con = new FbConnection(conString))
                        {
                            try
                            {
                                FbCommand commande = new FbCommand(CodeSQL, con);
                                commande.Parameters.Add("@MESSAGE", MESSAGE);
                                commande.ExecuteNonQuery();
                            }
                            catch (Exception e)
                            {

                                Log.EcrireSQL("Erreur FIREBIRD ExecuteMessage : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);

                            }
                            finally
                            {
                                con.Close();
                            }
                        }
                        break;
                    default:
                        using (SqlCeConnection con = new SqlCeConnection(conString))
                        {
                            try
                            {

                                //Connexion au fichier database.sdf présent dans le repertorie vega.

                                if (_messageprio)
                                {
                                    CodeSQL = "INSERT INTO MESSAGES_PRIORITAIRES (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(_montparnasse))
                                    {
                                        CodeSQL = "INSERT INTO \"MESSAGES_" + _montparnasse + "\" (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                                    }
                                    else
                                    {
                                        CodeSQL = "INSERT INTO MESSAGES (IDMESSAGE , TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE)";
                                    }
                                }

                                CodeSQL += "VALUES ('" + Echappement(IDMESSAGE) + "', '" + Echappement(TYPEDEST) + "', '" + Echappement(EMETTEUR) + "', '" + Echappement(DATEMESSAGE) + "', @MESSAGE);";
                                con.Open();

                                //On crée notre commande d'insertion.

                                SqlCeCommand commande = new SqlCeCommand(CodeSQL, con);
                                // Set with quotes.
                                commande.Parameters.AddWithValue("@MESSAGE", MESSAGE);

                                int ret = commande.ExecuteNonQuery();
                                commande.Dispose();
                                // ExecuteNonQuery returns the affected row count; 0 means nothing
                                // was inserted and is reported as failure.
                                success = ret > 0;
                            }                            
                            catch (SqlCeException e)
                            {
                                // ManageErrorSQLCE runs before the fatal log line, so a lock error
                                // can end the process before that line is written.
                                ManageErrorSQLCE(e);
                                LogSAT.Fatal("Erreur lors de l'insertion de message.", e, typeof(ClassSQL));
                                success = false;
                            }
                            catch (Exception e)
                            {
                                Log.EcrireSQL("Erreur SQLCE ExecuteMessage : " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                                LogSAT.Fatal("Erreur lors de l'insertion de message.", e, typeof(ClassSQL));
                                success = false;
                            }
                            finally
                            {
                                if (con != null)
                                    con.Close();
                            }
                        }
                        break;
                }
            }
            
            return success;
        }

        /// <summary>
        /// Permet de remarquer si il y a un probléme de verrou sur la base de donnée et d'arrêter le processus courant si besoin.
        /// </summary>
        private static void ManageLockError()
        {
            // With AUTOKILLBD not set to 2, errors 1 to 5 are only logged and the sixth (count 6 >
            // 5) kills the process. The counter is never reset in this class, so the six errors
            // need not be consecutive.
            m_en_nbErreurVerrou += 1;
            Log.EcrireSQL("On a une erreur de verrou sql. NB error :" + m_en_nbErreurVerrou, Log.NIVEAULOG.DEBUG);
            LogSAT.Error("On a une erreur de verrou sql. Nombre error :" + m_en_nbErreurVerrou, typeof(ClassSQL));
            if (GetAutoKillBD())
            {
                if (m_en_nbErreurVerrou > 5)
                {
                    Log.EcrireSQL("Plus de cinq erreurs, on tente d'arrêter le processus", Log.NIVEAULOG.WARNING);
                    LogSAT.Error("On a eut plus de cinq erreurs de verrou SQL, on tente d'arrêter le processus courant.", typeof(ClassSQL));
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            GetAutoCompactBD();
        }

        /// <summary>
        /// Fonction permettant de retourner le nombre d'enregistrement dans une table de la base de donnée.
        /// </summary>
        /// <param name="CodeSQL"></param>
        /// <returns>Renvoi le nombre d'enregistrements dans une table de la base de donnée. Returne -1 si l'iniallisation de la commande s'est mauvaisement déroulée. Retourne -3 en cas d'erreur.</returns>
        public static int NbEnreg(string CodeSQL)
        {
            // 0 is returned both for a real count of zero and when the Firebird branch fails,
            // since that branch only logs. -3 marks server and SQL CE errors, and -1 is returned
            // only if a command object is null.
            int returnNbrows = 0;
            ChoixBDD choixbase = GetBDD(true);

            if (choixbase == ChoixBDD.SQLSERVER || choixbase == ChoixBDD.SQLSERVERTEST || choixbase == ChoixBDD.AZURE)
            {
                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();

                        //On Crée notre commande a executer                            
                        using (SqlCommand command = new SqlCommand(CodeSQL, con))
                        {
                            if (command == null)
                                return -1;
                            // Convert.ToInt32 turns a null scalar, from a query that returns no
                            // row, into 0. A DBNull scalar throws InvalidCastException and ends in
                            // -3.
                            returnNbrows = Convert.ToInt32(command.ExecuteScalar());
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException(CodeSQL, sqlex);
                        return -3;
                    }
                    catch (Exception e)
                    {
                        Log.EcrireSQL("Erreur SQLSERVER NbEnreg : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace + Environment.NewLine + CodeSQL, Log.NIVEAULOG.ERROR);

                        return -3;
                    }
                    finally
                    {
                        con.Close();
                    }
                }
            }
            else {

                switch (choixbase)
                {
                    case ChoixBDD.FIREBIRD:
                        using (FbConnection con = new FbConnection(conString))
                        {
                            try
                            {
                                //On Crée notre commande a executer                            
                                FbCommand command = new FbCommand(CodeSQL, con);
                                if (command == null)
                                    return -1;
                                returnNbrows = Convert.ToInt32(command.ExecuteScalar());
                            }
                            catch (Exception e)
                            {

                                Log.EcrireSQL("Erreur FIREBIRD NbEnreg : " + e.ToString() + "" + Environment.NewLine + "" + e.StackTrace, Log.NIVEAULOG.ERROR);

                            }
                            finally
                            {
                                con.Close();
                            }
                        }
                        break;
                  
                    default:
                        using (SqlCeConnection con = new SqlCeConnection(conString))
                        {
                            try
                            {
                                //Connexion au fichier database.sdf présent dans le repertoir vega.

                                con.Open();
                                //On Crée notre commande a executer                            
                                SqlCeCommand command = new SqlCeCommand(CodeSQL, con);
                                if (command == null)
                                    return -1;
                                returnNbrows = Convert.ToInt32(command.ExecuteScalar());
                                command.Dispose();
                            }
                            catch (SqlCeException e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution de le requete SQL : " + CodeSQL + ".", e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur SQLCE NbEnreg : " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                                ManageErrorSQLCE(e);
                                return -3;
                            }
                            catch (Exception e)
                            {
                                LogSAT.Fatal("Erreur lors de l'execution de le requete SQL : " + CodeSQL + ".", e, typeof(ClassSQL));
                                Log.EcrireSQL("Erreur SQLCE NbEnreg : " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                                return -3;
                            }
                            finally
                            {
                                // Close has its own try so that an exception while closing cannot
                                // replace the value already chosen for return.
                                try
                                {
                                    if (con != null)
                                        con.Close();
                                }
                                catch
                                {
                                }
                            }
                        }
                        break;
                }
            }
            return returnNbrows;
        }

        /// <summary>
        /// Permet de gérer certaines exceptions de la base.
        /// </summary>
        private static void ManageErrorSQLCE(SqlCeException ex)
        {
            // Order: full error dump first, then lock handling (which may kill the process), then
            // per-error repair or missing-table flag, and finally the size check, which can itself
            // launch a repair.
            ShowErrors(ex);

            //On gére les problèmes d'accés à la bdd.
            if (ex.Message.Contains("Le délai d'attente pour l'obtention d'un verrou dans SQL Server Compact a été dépassé."))
            {
                ManageLockError();                
            }

            //On gère les erreurs natives de la base.
            foreach (SqlCeError sqlerror in ex.Errors)
            {
                // Native codes 25017 and 28574 lead to the same action, a repair launch gated by
                // AUTOREPAREBD. Several errors in one exception can each call
                // LauncheRepairDataBase, which its lock and INI flags serialize.
                if (sqlerror.NativeError == 25017)
                {
                    //Base de donnée corrompue.
                    if (GetAutoRepareBD())
                    {
                        LauncheRepairDataBase();
                    }
                }
                else if (sqlerror.NativeError == 28574) //plus d'espace disque.
                {
                    if (GetAutoRepareBD())
                    {
                        LauncheRepairDataBase();
                    }
                }
                else if (sqlerror.HResult.ToString("X") == "80040E37")
                {
                    // Both the hex HResult and a French message fragment must match, so a server
                    // reporting in another language never sets the flag.
                    if (sqlerror.Message.Contains("La table spécifiée n'existe pas"))
                    {
                        LogSAT.Fatal("Table manquante dans la base locale.", ex, typeof(ClassSQL));
                        // Writes TABLEMANQUANTE=1 under [SYNCHRO] in vg5.ini in rep_VegaFiles.
                        // Nothing in this class reads that value back.
                        IniFile ini = new IniFile(ClassConst.rep_VegaFiles + "vg5.ini");
                        ini.IniWriteValue("SYNCHRO", "TABLEMANQUANTE", "1");
                    }
                }
            }

            // Runs for every SQL CE exception handled here, so an oversized file is noticed even
            // when the error has nothing to do with size.
            WatchDBLocalSize();
        }

        /// <summary>
        /// Cette fonction appelle la création de la base de donnée.
        /// </summary>
        /// <param name="force">Booléen permettant de demander la création de la base de donnée de force.</param>
        public static void create_database(bool force)
        {
            CreateBDDENGINE();
        }

        /// <summary>
        /// Cette fonction est l'équivalente de "create_database"(cf ProcédurePascal) sur les bases SQL.
        /// </summary>
        /// <returns>Booleen permettant de signifier la réussite de création des structures SQL.</returns>
        public static bool createSQLDATABASE()
        {
            // The analysis backend gets only the MAILS table and its index, and skips the INI
            // guard that follows.
            if (ChoixBaseEnCours == ChoixBDD.OUTILANALYSE)
            {
                Execute("CREATE TABLE MAILS (SUJET NVARCHAR(255) NOT NULL, MESSAGE NTEXT NOT NULL, DORSATIX INT,IDMESSAGE NVARCHAR(255) NOT NULL);");
                Execute("CREATE INDEX index_MAILS_IDMESSAGE on MAILS(IDMESSAGE);");
 
                return true;
            }

            //Flag pour éviter que deux processus executent cette fonction en même temps et se retrouvent avec des exceptions du style
            //Création de la table ou object déjà existant
            if (myIni.IniReadValue("BDD", "CREATION") == "ENCOURS")
             return false;            

            // Set before any DDL. The finally clears it whether the block completes or throws.
            myIni.IniWriteValue("BDD", "CREATION", "ENCOURS");

            // Each statement goes through Execute, which logs and returns false instead of
            // throwing. A failing step, such as a table that already exists, therefore does not
            // stop the later ones, and this catch only sees exceptions escaping Execute itself.
            try
            {
                // GetBDD(false) avoids re-entering CreateBDDENGINE through the create flag.
                if (GetBDD(false) == ChoixBDD.SQLSERVER)
                {
                    Execute("CREATE DATABASE SYNBASE");
                }
                if (GetBDD(false) == ChoixBDD.SQLSERVERTEST)
                {
                    Execute("CREATE DATABASE SYNBASE_TEST");
                }
                
                //Origine de la date dans l'identifiant du message.                   
                //DATEMESSAGE utilisé lors de la réception des messages pour la date de création du message.
                Execute("CREATE TABLE MESSAGES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL);");
                //Pas de données particulière, utilisées pour les requetes.
                Execute("CREATE INDEX index_MESSAGES_IDMESSAGE on MESSAGES(IDMESSAGE);");
                Execute("CREATE INDEX index_MESSAGES_TYPEDEST on MESSAGES(TYPEDEST);");
                Execute("CREATE INDEX index_MESSAGES_EMETTEUR on MESSAGES(EMETTEUR);");
                Execute("CREATE INDEX index_MESSAGES_DATEMESSAGE on MESSAGES(DATEMESSAGE);");
                //Informations disponibles dans les entetes de messages concernant le service.
                //Normalement un service par application cependant cette table permet en première approche un traitement unique des entetes.
                Execute("CREATE TABLE APPLICATIONS (APPLICATION NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_APPLICATIONS_APPLICATION on APPLICATIONS(APPLICATION);");
                //Informations lors du traitement des messages pour savoir quel logiciel que l'on attend effectue le traitement de ces messages.
                Execute("CREATE TABLE MESSAGESTRAITES (IDMESSAGE NVARCHAR(255) NOT NULL,APPLICATION NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_MESSAGESTRAITES_APP on MESSAGESTRAITES(APPLICATION);");
                Execute("CREATE INDEX index_MESSAGESTRAITES_IDMESSAGE on MESSAGESTRAITES(IDMESSAGE);");
                //Informations sur les messages reçus par lien réseaux mais pas forcement vrai. dans le cas de message de mise à jours qui ne concernent que des applications en acces local
                Execute("CREATE TABLE MESSAGESTRAITESRESEAU (IDMESSAGE NVARCHAR(255) NOT NULL,MONTPARNASSE NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_MSGRESEAU_IDMESSAGE on MESSAGESTRAITESRESEAU(IDMESSAGE);");
                Execute("CREATE INDEX index_MSGRESEAU_MONTPARNASSE on MESSAGESTRAITESRESEAU(MONTPARNASSE);");
                Execute("CREATE TABLE GROUPES (GROUPE NVARCHAR(255) NOT NULL,LOGICIEL NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_GROUPES_IDMESSAGE on GROUPES(GROUPE);");
                Execute("CREATE INDEX index_GROUPES_MONTPARNASSE on GROUPES(LOGICIEL);");
                // Seeds one default GROUPES row.
                Execute("INSERT INTO  GROUPES VALUES('VEGA','VEGA5');");
                Execute("CREATE TABLE PARTAGES (APPLICATION1 NVARCHAR(255) NOT NULL,APPLICATION2 NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_PARTAGES_APPLICATION1 on PARTAGES(APPLICATION1);");
                Execute("CREATE INDEX index_PARTAGES_APPLICATION2 on PARTAGES(APPLICATION2);");
                //montparnasse de tous les services qui interragissent avec les messages.
                Execute("CREATE TABLE MONTPARNASSES (MONTPARNASSE NVARCHAR(255) NOT NULL, GUID NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_MONTPARNASSES_MPT on MONTPARNASSES(MONTPARNASSE);");
                Execute("CREATE INDEX index_MONTPARNASSES_GUID on MONTPARNASSES(GUID);");
                Execute("CREATE TABLE WS_APPLICATIONS (APPLICATION NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_WS_APPS_APPLICATION on WS_APPLICATIONS(APPLICATION);");
                //Webservice
                Execute("CREATE TABLE WS_MESSAGES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL);");
                Execute("CREATE INDEX index_WS_MESS_IDMESSAGE on WS_MESSAGES(IDMESSAGE);");
                Execute("CREATE INDEX index_WS_MESS_TYPEDEST on WS_MESSAGES(TYPEDEST);");
                Execute("CREATE INDEX index_WS_MESS_EMETTEUR on WS_MESSAGES(EMETTEUR);");
                Execute("CREATE INDEX index_WS_DATEMESSAGE on WS_MESSAGES(DATEMESSAGE);");
                Execute("CREATE TABLE WS_PARTAGES (APPLICATION1 NVARCHAR(255) NOT NULL,APPLICATION2 NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_WS_APPLICATION1 on WS_PARTAGES(APPLICATION1);");
                Execute("CREATE INDEX index_WS_APPLICATION2 on WS_PARTAGES(APPLICATION2);");
                Execute("CREATE TABLE CLE (NOMCLE NVARCHAR(255) NOT NULL,VALEUR NVARCHAR(255) NOT NULL );");
                Execute("CREATE INDEX index_NOMCLE on CLE(NOMCLE);");
                Execute("CREATE INDEX index_VALEUR on CLE(VALEUR);");
                //Table archive pour connaitre l'original message de message. 
                //De plus cela permet de supprimé les messages sans perdre le temps dans la base.
                //Utilisé par SAT et un outil externe a Syncom.
                Execute("CREATE TABLE ARCHIVES (IDMESSAGE NVARCHAR(255) NOT NULL, DATEMESSAGE DATETIME );");
                Execute("CREATE INDEX index_ARCHIVES_IDMESSAGE on ARCHIVES(IDMESSAGE);");
                //ALTER POUR avoir un champ auto incrementé primary key qui servira de curseur.
                Execute("ALTER TABLE MESSAGES ADD IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY");
                //Creation de la colonne curseur dans applications pour eviter les select sur les tables message lors de la synchro.
                Execute(" ALTER TABLE APPLICATIONS ADD CURSEUR INT DEFAULT 0 NOT NULL;");
                //On met les applications déjà inscrites a un curseur a 0 pour lancer le traitement.
                Execute("UPDATE APPLICATIONS SET CURSEUR = 0   ;");
                //Ajout de la Version dans la base de donnée afin de pouvoir réaliser des changements de structure pour la synchro grace
                //a l'object version.               
                //IDVERSION septembre 2013 "1.0" IDVERSION aout 2012 " < 1"
                Execute(@"CREATE TABLE VERSION (
                    IDVERSION NVARCHAR(255) NOT NULL,
                    DATEINSTALLATION DATETIME,
                    COMMENTAIRE NVARCHAR(1024));");
                // Each VERSION row follows the statements of the step it labels. The inserts are
                // unconditional, so they run on every pass of this script.
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1,0', '2013-09-01', 'Phase A');");
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.1', '2013-10-25', 'Version + Curseur');");

                //ALTER POUR avoir un champ auto incrementé primary key qui servira de curseur.
                Execute("ALTER TABLE WS_MESSAGES ADD IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY");
                
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.2', '2014-02-05', 'Ajout ID_NUMMESSAGE dans WS_MEssage');");
                
                //Changement de l'origine de la date dans l'identifiant du message.                   
                //DATEMESSAGE utilisé lors de la réception des messages pour la date de création du message.

                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.3', '2014-03-17', 'Suppression date dans IDMESSAGE de MESSAGE');");

                //SYNC MULTI ETAPES avec la table destinataire pour le receptionné
                Execute("ALTER TABLE WS_APPLICATIONS ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");
                // DEFAULT together with NOT NULL lets these columns be added to tables that
                // already hold rows; those rows receive the default value.
                Execute("ALTER TABLE MONTPARNASSES ADD NOM nvarchar(255) DEFAULT '' NOT NULL");
                Execute("ALTER TABLE MONTPARNASSES ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");
                Execute("ALTER TABLE APPLICATIONS ADD DATEDERNIERCONTACT datetime DEFAULT GETDATE() NOT NULL");

                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.4', '2014-04-10', 'Ajout de DATEDERNIERCONTACT dans APPLICATIONS et NOM et DATEDERNIERCONTACT dans la table MONTPARNASSES');");

                Execute("DELETE FROM GROUPES WHERE GROUPE ='AGENDA'");
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.5', '2014-09-17', 'Suppression du groupe AGENDA');");

                //CREATION DE SYNCOM 2. 
                //Ajout des tables appliquant les messages prioritaires, betement doublé les tables existantes pour créer une liste distincte.
                //Malheureusement pas de possibilité ( trop dangereux ) de faire des insert in select into avec les deux tables.

                Execute(@"CREATE TABLE MESSAGES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY);");
                // The priority tables declare IDNUMMESSAGE as an identity primary key in CREATE
                // TABLE itself, whereas MESSAGES and WS_MESSAGES receive it later through ALTER
                // TABLE.
                Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_IDMESSAGE on MESSAGES_PRIORITAIRES(IDMESSAGE);");
                Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_TYPEDEST on MESSAGES_PRIORITAIRES(TYPEDEST);");
                Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_EMETTEUR on MESSAGES_PRIORITAIRES(EMETTEUR);");
                Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_DATEMESSAGE on MESSAGES_PRIORITAIRES(DATEMESSAGE);");
                Execute("CREATE INDEX index_MESSAGES_PRIORITAIRES_IDNUMMESSAGE on MESSAGES_PRIORITAIRES(IDNUMMESSAGE);");


                // The processed tables store IDNUMMESSAGE as a plain bigint copied from the
                // message tables, not as an identity.
                Execute("CREATE TABLE MESSAGESTRAITES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL,APPLICATION NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL);");
                Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_APP on MESSAGESTRAITES_PRIORITAIRES(APPLICATION);");
                Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_IDMESSAGE on MESSAGESTRAITES_PRIORITAIRES(IDMESSAGE);");
                Execute("CREATE INDEX index_MESSAGESTRAITES_PRIORITAIRES_IDNUMMESSAGE on MESSAGESTRAITES_PRIORITAIRES(IDNUMMESSAGE);");


                Execute("CREATE TABLE MESSAGESTRAITESRESEAU_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL,MONTPARNASSE NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL);");
                Execute("CREATE INDEX index_MSGRESEAU_PRIORITAIRES_IDMESSAGE on MESSAGESTRAITESRESEAU_PRIORITAIRES(IDMESSAGE);");
                Execute("CREATE INDEX index_MSGRESEAU_PRIORITAIRES_MONTPARNASSE on MESSAGESTRAITESRESEAU_PRIORITAIRES(MONTPARNASSE);");
                Execute("CREATE INDEX index_MSGRESEAU_PRIORITAIRES_IDNUMMESSAGE on MESSAGESTRAITESRESEAU_PRIORITAIRES(IDNUMMESSAGE);");

                Execute(@"CREATE TABLE WS_MESSAGES_PRIORITAIRES (IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY);");
                Execute("CREATE INDEX index_WS_MESS_IDMESSAGE_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(IDMESSAGE);");
                Execute("CREATE INDEX index_WS_MESS_TYPEDEST_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(TYPEDEST);");
                Execute("CREATE INDEX index_WS_MESS_EMETTEUR_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(EMETTEUR);");
                Execute("CREATE INDEX index_WS_DATEMESSAGE_PRIORITAIRES on WS_MESSAGES_PRIORITAIRES(DATEMESSAGE);");
                Execute("CREATE INDEX index_WS_MESSAGES_PRIORITAIRES_IDNUMMESSAGE on WS_MESSAGES_PRIORITAIRES(IDNUMMESSAGE);");

                //Syncom 2 ajout du temps en vacance ou en gare.
                Execute("ALTER TABLE APPLICATIONS ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                Execute("ALTER TABLE WS_APPLICATIONS ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                Execute("ALTER TABLE MONTPARNASSES ADD ENVACANCE tinyint DEFAULT 0 NOT NULL");
                Execute("ALTER TABLE APPLICATIONS ADD NAME NVARCHAR(255)  DEFAULT '' NOT NULL");

                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.6', '2014-10-16', 'Creation table MESSAGES_PRIORITAIRES et MESSAGES_TRAITES_PRIORITAIRES + ajout colonne en vacance Applications et gare + ajjout colonne nom pour applications');");
                //SYNCHRO Lock enregistrement
                Execute(@"CREATE TABLE LOCKENREGISTREMENT(
                    [ID] [bigint] IDENTITY(1,1) NOT NULL,
                    [ID_LOCK] [uniqueidentifier] NOT NULL,
                    [Emetteur] [nvarchar](50) NOT NULL,
                    [Destinataire] [nvarchar](50) NOT NULL,
                    [ID_Enregistrement] [nvarchar](255) NOT NULL,
                    [HF_Fichier] [nvarchar](255) NOT NULL,
                    [Chemin_Fichier] [nvarchar](255) NULL,
                    [Date] [datetime] NOT NULL,
                    [Unlock] [bit] NOT NULL
                    )");
                Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID on LOCKENREGISTREMENT(ID);");
                Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement on LOCKENREGISTREMENT(ID_Enregistrement);");
                Execute("CREATE INDEX index_LOCKENREGISTREMENT_ID_Enregistrement_HF_Fichier on LOCKENREGISTREMENT(ID_Enregistrement,HF_Fichier);");

                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.7', '2015-10-12', 'Creation table LOCKENREGISTREMENT');");

                Execute("ALTER TABLE LOCKENREGISTREMENT ALTER  COLUMN ID_Enregistrement nvarchar(255) NOT NULL");
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.8', '2016-06-22', 'Mise à jour de la table LOCKENREGISTREMENT colonne ID_Enregistrement');");
                
                // These ALTERs run after the CREATE, so a fresh database also ends with
                // nvarchar(255) for Emetteur and Destinataire instead of the nvarchar(50) in the
                // CREATE.
                Execute("ALTER TABLE LOCKENREGISTREMENT ALTER  COLUMN Emetteur nvarchar(255) NOT NULL");
                Execute("ALTER TABLE LOCKENREGISTREMENT   ALTER  COLUMN Destinataire nvarchar(255) NOT NULL");
                Execute("INSERT INTO VERSION (IDVERSION, DATEINSTALLATION, COMMENTAIRE) VALUES ('1.9', '2017-01-26', 'Mise à jour de la table LOCKENREGISTREMENT colonne Emetteur et Destinataire');");

                //Colonnes et tables lues ou écrites par les applications (SynRegister, SynMessage, CacheSynchro, SynCom) :
                //identifiant numérique, version de synchro, guid et logiciel de l'application, numéros des messages traités, applications non enregistrées, chemins des binaires.
                Execute("ALTER TABLE APPLICATIONS ADD IDNUM int IDENTITY(1,1) NOT NULL");
                // Added as NULL-able, so existing rows keep NULL. IDNUM, added just before, is
                // numbered by the engine.
                Execute("ALTER TABLE APPLICATIONS ADD SYNCHROVERSION float NULL");
                Execute("ALTER TABLE APPLICATIONS ADD GUID_APPLICATION NVARCHAR(255) NULL");
                Execute("ALTER TABLE APPLICATIONS ADD LOGICIEL NVARCHAR(255) NULL");
                Execute("CREATE INDEX index_APPLICATIONS_LOGICIEL on APPLICATIONS(LOGICIEL);");
                Execute("ALTER TABLE MESSAGESTRAITES ADD IDNUMMESSAGE bigint NULL");
                Execute("ALTER TABLE MESSAGESTRAITES ADD IDNUMAPPLICATION int NULL");
                Execute("CREATE INDEX index_MESSAGESTRAITES_IDNUMMESSAGE on MESSAGESTRAITES(IDNUMMESSAGE);");
                Execute("CREATE TABLE APPLICATIONNOREGISTER (APPLICATIONID NVARCHAR(255) NOT NULL, DATELASTTRY datetime);");
                Execute("CREATE INDEX index_APPLICATIONNOREGISTER_APPLICATIONID on APPLICATIONNOREGISTER(APPLICATIONID);");
                Execute("CREATE TABLE BIN (IDMESSAGE NVARCHAR(255) NOT NULL, CHEMIN NVARCHAR(1024) NOT NULL);");
                Execute("CREATE INDEX index_BIN_IDMESSAGE on BIN(IDMESSAGE);");
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur createSQLDATABASE : " + e.ToString() + e.StackTrace, Log.NIVEAULOG.ERROR);
                return false;
            }
            finally
            {
                // Always clears CREATION, so a later call can run the whole script again.
                myIni.IniWriteValue("BDD", "CREATION", "");
            }

            // Change file permissions as needed
            try
            {
                // Tried only for an administrator. Any failure is ignored and does not change the
                // return value.
                if (Tools.IsUserAdministrator())
                {
                    Tools.SetAllPermission();
                }
            }
            catch { }
            
            return true;
        }

        /// <summary>
        /// Cette fonction est l'équivalente de "createSQLDATABASE" mais pour les structures SQL specifique au WS.
        /// </summary>
        /// <returns>Booleen permettant de signifier la réussite de création des structures SQL.</returns>
        public static bool createSQLTableSpecifiqueWS()
        {
            // Server-only DDL (ON [PRIMARY], nvarchar(max), dbo schema); CreateBDDENGINE calls
            // this only for SQLSERVER and SQLSERVERTEST. Each failing Execute is logged and the
            // sequence continues, so the method returns true unless an exception escapes Execute.
            try
            {
                Execute(@"CREATE TABLE STATS_MESSAGE(
	                ID bigint IDENTITY(1,1) NOT NULL,
	                Date datetime NOT NULL,
	                Type_Message varchar(255) NOT NULL,
	                Taille_Message int NOT NULL,
                 CONSTRAINT PK_Stat_Message PRIMARY KEY CLUSTERED 
                (
	                ID ASC
                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                ) ON [PRIMARY]");

                Execute(@"CREATE TABLE ELIGIBILITYREPORT(
	Identifiant bigint IDENTITY(1,1) NOT NULL,
	Licence nvarchar(255) NOT NULL,
	ComputerName nvarchar(255) NOT NULL,
	LocalIp nvarchar(255) NOT NULL,
	PublicIp nvarchar(255) NOT NULL,
	OS nvarchar(2048) NOT NULL,
	Processor nvarchar(2048) NOT NULL,
	RAM nvarchar(2048) NOT NULL,
	HardDisk nvarchar(2048) NOT NULL,
	Framework nvarchar(1024) NOT NULL,
	FTPDownloadDebit nvarchar(1024) NOT NULL,
	FTPUploadDebit nvarchar(1024) NOT NULL,
	HTTPDownloadDebit nvarchar(1024) NOT NULL,
	SizeVegaDirectoryDetails nvarchar(2048) NOT NULL,
	Summary nvarchar(max) NOT NULL
) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]");
            Execute(@" 
CREATE TABLE [dbo].[SAUVEGARDE_ACTIVE](
	[LICENCE] [int] NOT NULL,
	[SAUVEGARDEACTIVE] [bit] NOT NULL,
	[DATEINSTALLATION] [datetime] NOT NULL
) ON [PRIMARY]");
            Execute("ALTER TABLE [dbo].[SAUVEGARDE_ACTIVE] ADD  CONSTRAINT [DF_SAUVEGARDE_ACTIVE_SauvegardeActive]  DEFAULT ((0)) FOR [SauvegardeActive]");

            //Colonnes du rapport d'éligibilité écrites par InsertEligibilityReport.
            Execute("ALTER TABLE ELIGIBILITYREPORT ADD RapportType tinyint NULL, Antivirus nvarchar(1024) NULL, Firewall nvarchar(1024) NULL, DateLastUpgrade datetime NULL, GUID uniqueidentifier NULL");
            //Tables de la maintenance du serveur (postes, sites, réservations, droits, journaux, compatibilité, commentaires, statistiques, VM3).
            Execute("CREATE TABLE SITES (ID int IDENTITY(1,1) PRIMARY KEY, GUID nvarchar(255) NOT NULL, NAME nvarchar(255) NULL, TYPE tinyint NULL)");
            Execute("CREATE TABLE POSTES (ID int IDENTITY(1,1) PRIMARY KEY, IDSITE int NULL, IDELIGIBILITYREPORT bigint NULL, MONTPARNASSEGUID nvarchar(255) NOT NULL, MONTPARNASSENAME nvarchar(255) NULL, DATELASTCONNECTION datetime NULL, MASTER bit NULL, NBAPPLICATION int NULL, PREFIXE nvarchar(255) NULL, NBMESSAGELOCALTOSEND bigint NULL, NBMESSAGELOCALTORECEIVE bigint NULL)");
            Execute("CREATE TABLE LICENCE_POSTES (LICENCE nvarchar(255) NOT NULL, IDPOSTE int NOT NULL)");
            Execute("CREATE TABLE APPLICATIONS_BY_POSTE (ID_APPLICATION nvarchar(255) NOT NULL, ID_POSTE int NOT NULL)");
            Execute("CREATE TABLE PS_POSTES (PS nvarchar(255) NOT NULL, IDPOSTE int NOT NULL)");
            Execute("CREATE TABLE RESERVATION_GUID (ID int IDENTITY(1,1) PRIMARY KEY, LICENCE nvarchar(255) NOT NULL, GUID nvarchar(255) NOT NULL, PREFIXE nvarchar(255) NULL, USED bit NOT NULL DEFAULT 0)");
            Execute("CREATE TABLE SYNCHRO_RIGHT (ID int IDENTITY(1,1) PRIMARY KEY, USER_ID nvarchar(255) NOT NULL, NB_VEGA_MAX int NULL, NB_VEGA_USED int NULL, NB_MOBILE_MAX int NULL, NB_MOBILE_USED int NULL, NB_VEGAHOME_MAX int NULL, NB_VEGAHOME_USED int NULL, OPTIONS nvarchar(1024) NULL, UP_TO_DATE bit NULL, DATE_OPENNING_RIGHT datetime NULL)");
            // USER is a reserved word in T-SQL, so that column name is bracketed.
            Execute("CREATE TABLE LOGSERVEUR (ID bigint IDENTITY(1,1) PRIMARY KEY, DATE datetime NOT NULL, LEVEL int NOT NULL, [USER] nvarchar(255) NULL, SERVER nvarchar(255) NULL, SITE nvarchar(255) NULL, MESSAGE nvarchar(max) NULL, EXCEPTION nvarchar(max) NULL)");
            Execute("CREATE TABLE LOG_DESACTIVATELICENCE (ID int IDENTITY(1,1) PRIMARY KEY, LICENCE nvarchar(255) NOT NULL, WHO nvarchar(255) NULL, DATE datetime NULL)");
            Execute("CREATE TABLE LOG_UNREGISTERAPPLICATION (ID int IDENTITY(1,1) PRIMARY KEY, APPLICATION_UNREGISTER nvarchar(255) NULL, APPLICATION_ASKUNREGISTER nvarchar(255) NULL, DATE datetime NULL, IPLOCAL nvarchar(255) NULL, MACHINENAME nvarchar(255) NULL, LICENCE nvarchar(255) NULL)");
            Execute("CREATE TABLE COMPATIBILITY_SYNCHROVERSION (LOGICIEL_A nvarchar(255) NOT NULL, LOGICIEL_B nvarchar(255) NOT NULL, VERSION_LOGICIEL_A float NOT NULL, VERSION_LOGICIEL_B float NOT NULL)");
            Execute("CREATE TABLE COMMENTARIES (ID int IDENTITY(1,1) PRIMARY KEY, DATE datetime NULL, GUID_APPLICATION nvarchar(255) NOT NULL, COMMENTARY nvarchar(max) NULL)");
            Execute("CREATE TABLE STAT_APPLICATION (Application nvarchar(255) NOT NULL, NbMessage int NOT NULL, Type int NOT NULL, Date datetime NOT NULL)");
            Execute("CREATE TABLE VM3_CORRESPONDENCE (DORSATIX_APPLICATION_ID nvarchar(255) NOT NULL, AUTO_EXPORT_ACTIF bit NOT NULL DEFAULT 0)");
            Execute("CREATE TABLE VM3_USINGCONSTRAINT (LICENCE nvarchar(255) NOT NULL, APPLICATION nvarchar(255) NOT NULL)");
            //Table de trace des procédures stockées (MessageSauvegardeXMLInsert, CalculCursor).
            Execute("CREATE TABLE TEST (Variable1 nvarchar(max) NULL, Variable2 nvarchar(max) NULL, Compteur int NULL)");
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur createSQLDATABASETableSpecifiqueWS : " + e.ToString() + e.StackTrace, Log.NIVEAULOG.ERROR);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls GetBDD(false). In web-service mode that also re-applies the forced backend and
        /// rebuilds conString as a side effect.
        /// </summary>
        public static bool UseSqlCe()
        {
            return GetBDD(false) == ChoixBDD.COMPACTSQLCE;
        }
        
        /// <summary>
        /// Convertit une liste de tableaux de chaines en datatable.
        /// </summary>
        /// <param name="list">Liste à convertir.</param>
        /// <returns>Return la datatable représentant la liste passée en paramètre.</returns>
        public static DataTable ConvertListToDataTable(List<string[]> list)
        {
            // New table.
            DataTable table = new DataTable();

            // Get max columns.
            int columns = 0;
            // The column count is the length of the longest array. Arrays of lengths 2 and 3 give
            // three columns named Column1 to Column3, and the shorter row leaves its third cell
            // DBNull. An empty list gives a table with no columns and no rows.
            foreach (var array in list)
            {
                if (array.Length > columns)
                    columns = array.Length;
            }

            // Add columns.
            for (int i = 0; i < columns; i++)
            {
                table.Columns.Add();
            }

            // Add rows.
            foreach (var array in list)
            {
                // A string[] passes directly as the params object[] through array covariance, so
                // each string fills one column in order.
                table.Rows.Add(array);
            }

            return table;
        }

        /// <summary>
        /// Vérification que le fichier n'est pas en cours d'écriture lors de l'appel de cette fonction.
        /// </summary>
        /// <param name="fichier">Fichier à vérifier.</param>
        /// <returns>Un booleen représentant si le fichier peut être écrit ou non.
        /// True si il peut être écrit.
        /// False si il ne peut pas être écrit.
        /// </returns>
        public static bool EveCanWrite(string fichier)
        {
            // Exact, case-sensitive string comparison with the path stored under [FILES] EVE by
            // delBin and writeBin while they work on a file.
            if (myIni.IniReadValue("FILES", "EVE") == fichier)
                return false;
            return true;
        }

        /// <summary>
        /// Permet de supprimer des fichiers binaire provenant du WMEM.
        /// </summary>
        /// <param name="file">Chemin du fichier a supprimer.</param>
        public static void delBin(string file)
        {
            //Supprime le fichier file de rep_wmem.
            if (System.IO.File.Exists(file))
            {
                try
                {
                    // The marker is written before the delete and cleared in the finally, so it is
                    // set only while this call works on the file.
                    myIni.IniWriteValue("FILES", "EVE", file);
                    System.IO.File.Delete(file);
                }
                catch (Exception ex)
                {
                    LogSAT.Fatal("Impossible de supprimer le fichier " + file + ".", ex, typeof(ClassSQL));
                    Log.Ecrire("Suppression impossible de " + file + "\n" + ex.Message, Log.NIVEAULOG.ERROR);
                }
                finally
                {
                    myIni.IniWriteValue("FILES", "EVE", "");
                }
            }
        }

        /// <summary>
        /// Ecrit un fichier bin
        /// </summary>
        /// <param name="idmessage"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool writeBin(string idmessage, string path)
        {
            try
            {
                myIni.IniWriteValue("FILES", "EVE", path);
                // An existing target is deleted first because File.Copy without the overwrite flag
                // throws when the destination exists.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                // The parent directory is created when missing so the copy has somewhere to land.
                DirectoryInfo test = System.IO.Directory.GetParent(path);
                if (!test.Exists)
                {
                    test.Create();
                }

                // The source is the binary stored in rep_binaire() under the message id as file
                // name.
                System.IO.File.Copy(ClassConst.rep_binaire() + idmessage, path);
                if (!System.IO.File.Exists(path))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Impossible de créer le fichier " + path + " à partir de " + ClassConst.rep_binaire() + idmessage + ".", ex, typeof(ClassSQL));
                Log.Ecrire("Copie de " + ClassConst.rep_binaire() + idmessage + " vers " + path, Log.NIVEAULOG.ERROR);
                Log.Ecrire(ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                return false;
            }
            finally
            {
                myIni.IniWriteValue("FILES", "EVE", "");
            }
        }

               
        /// <summary>
        /// Ecrit un fichier bin vers le chemin indiqué dans le message
        /// </summary>
        /// <param name="idmessage"></param>
        /// <returns></returns>
        public static bool writeBin(string idmessage)
        {
            // Looks up the message row to find the destination path, then copies the stored binary
            // there. The EVE marker is handled the same way as in the two-argument overload.
            List<object[]> liste = ClassSQL.ExecuteAvecRetour("SELECT * FROM MESSAGES WHERE  IDMESSAGE = '" + Echappement(idmessage) + "';");
            if (liste != null)
            {
                if (liste.Count > 0)
                {
                    SynXML.SynXML test = new SynXML.SynXML();

                    test.xml_RAZMessage();
                    // Index 4 is the MESSAGE column in the MESSAGES column order (IDMESSAGE,
                    // TYPEDEST, EMETTEUR, DATEMESSAGE, MESSAGE). The XML it holds is loaded, and
                    // its FICHIER value for this id gives the path.
                    string enr = liste[0][4].ToString();
                    test.xml_LoadMessages(enr);
                    string path = test.xml_getValue(idmessage, "FICHIER");
                    
                    // Tools.HTMLdecode is applied three times in a row to the extracted path
                    // before it is used.
                    path = Tools.HTMLdecode(path);
                    path = Tools.HTMLdecode(path);
                    path = Tools.HTMLdecode(path);
                    try
                    {
                        myIni.IniWriteValue("FILES", "EVE", path);
                        if (System.IO.File.Exists(path))
                        {
                            System.IO.File.Delete(path);
                        }
                        DirectoryInfo test1 = System.IO.Directory.GetParent(path);
                        if (!test1.Exists)
                        {
                            test1.Create();
                        }

                        System.IO.File.Copy(ClassConst.rep_binaire() + idmessage, path);
                        if (!System.IO.File.Exists(path))
                        {
                            return false;
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        LogSAT.Fatal("Impossible de créer le fichier " + path + " à partir de " + ClassConst.rep_binaire() + idmessage + ".", ex, typeof(ClassSQL));
                        Log.Ecrire("Copie de " + ClassConst.rep_binaire() + idmessage + " vers " + path, Log.NIVEAULOG.ERROR);
                        Log.Ecrire(ex.Message + "\n" + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        return false;
                    }
                    finally
                    {
                        myIni.IniWriteValue("FILES", "EVE", "");
                    }
                }
            }
            // False both when the query fails (null list) and when no row has this id.
            return false;
        }

        /// <summary>
        /// Retourne la date d'aujourd'hui au format qui sera utilisé par les requetes sql du reste de l'application.
        /// </summary>
        /// <returns>string correspondant à la date d'aujourd'hui selon le format compatible a la base de données(sql server ou firebird).</returns>
        public static string Aujourdhui()
        {

            // Precedence: the culture's short date with '/' replaced by '.'; then MM/dd/yyyy for
            // SQL CE; then yyyyMMdd in web-service mode, checked last so it wins. Day 7 of month 3
            // gives 03/07/yyyy for SQL CE and yyyy0307 in web-service mode.
            string aujourdui = DateTime.Today.ToShortDateString().ToString();
            aujourdui = aujourdui.Replace('/', '.');
            // UseSqlCe calls GetBDD, which in web-service mode forces a server backend. The two
            // checks therefore never both apply.
            if (UseSqlCe())
                aujourdui = DateTime.Today.ToString("MM/dd/yyyy");
            if (ClassConst.ModeWebService)
                aujourdui = DateTime.Today.ToString("yyyyMMdd");

            return aujourdui;
        }

        public static string Maintenant()
        {

            // Same precedence as Aujourdhui. The default keeps only the date, while the SQL CE and
            // web-service formats add HH:mm:ss in 24-hour time.
            string maintenant = DateTime.Now.ToShortDateString().ToString();
            maintenant = maintenant.Replace('/', '.');
            if (UseSqlCe())
                maintenant = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");
            if (ClassConst.ModeWebService)
                maintenant = DateTime.Now.ToString("yyyyMMdd HH:mm:ss");

            return maintenant;
        }

      
        /// <summary>Récupère le contenu du fichier binaire associé au message</summary>
        /// <param name="idmessage"></param>
        /// <returns></returns>

        public static byte[] GetBin(string idmessage)
        {
            // Returns null when no binary file exists for the id; otherwise the whole file
            // content.
            string file = ClassConst.rep_binaire() + idmessage;
            if (System.IO.File.Exists(file))
            {                
                return Tools.ReadAllBytes(file);
            }
            return null;
        }

        /// <summary>Génère la procédure stockée pour des messages en SLQSERVER</summary>
        public static void CreateProcedureStock()
        {
            //Messages Traités 
            string zq = @"""";
            //DROP SI Existe
            string sql = @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageTraitesXMLInsert')
							DROP PROCEDURE MessageTraitesXMLInsert;  ";
            //Procedure stocké création
            string sql1 = @"
                        CREATE PROC MessageTraitesXMLInsert(@ValidXMLInput XML)
                        AS BEGIN
							DECLARE @idmessage nvarchar(255)
							DECLARE @application nvarchar(255)
							DECLARE @nbNode int
							DECLARE @cmpt int
							DECLARE @idnummessage int

							

							SET @cmpt = 1
							SELECT @nbNode =  @ValidXMLInput.value('count(//MessagesTraites/MessageTraite)','int')

							 WHILE @nbNode >= @cmpt
							 BEGIN
								SELECT @idmessage =  Col.value('@IDMESSAGE','nvarchar(255)') FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite[position()=sql:variable(" + zq + "@cmpt" + zq + @")]') Tab(Col)
								SELECT @application =  Col.value('@APPLICATION','nvarchar(255)') FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite[position()=sql:variable(" + zq + "@cmpt" + zq + @")]') Tab(Col)
								
                                SET @idnummessage = (SELECT top(1)  IDNUMMESSAGE FROM MESSAGES WHERE IDMESSAGE = @idmessage)

								IF (@idnummessage) IS NULL 
									SET @idnummessage = 0					
								
								IF (SELECT COUNT(*) FROM MESSAGESTRAITES WHERE IDMESSAGE = @idmessage AND APPLICATION=@application ) = 0
								   INSERT INTO MESSAGESTRAITES (IDMESSAGE,APPLICATION,IDNUMMESSAGE)	VALUES(@idmessage,@application,@idnummessage) 
	
								SET @cmpt = @cmpt +1
							END	
						END
                        ";
            // MessageTraitesXMLInsert walks MessageTraite nodes by position from 1 to their count;
            // zq puts the double quotes around @cmpt inside sql:variable. It resolves each
            // message's IDNUMMESSAGE, or 0 when absent, and inserts the (id, application) pair
            // only if not already present.
            BaseTest = true;
            // Each procedure is deployed twice. With BaseTest true, GetBDD in web-service mode
            // targets the test database, then with false the main one; outside that mode, or on
            // Azure, both passes reach the same database.
            Execute(sql);
            // DROP and CREATE go through separate Execute calls because CREATE PROCEDURE must be
            // the first statement of its batch.
            Execute(sql1);
            // Every pair ends with BaseTest false, so this thread's later calls use the main
            // database again.
            BaseTest = false;
            Execute(sql);
            Execute(sql1);

            //Messages 
            string sql5 = @" IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageTraitesXMLDELETE')
							DROP PROCEDURE MessageTraitesXMLDELETE; " + "\r\n";
            string sql6 = @"
                       
                        CREATE PROC MessageTraitesXMLDELETE(@ValidXMLInput XML)
                        AS BEGIN
 
                               DELETE FROM MESSAGESTRAITES 	    
                                WHERE  IDMESSAGE IN  (SELECT Col.value('@IDMESSAGE','nvarchar(255)')  FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite') Tab(Col))
		                       
                        END
                       ";
            // MessageTraitesXMLDELETE removes every processed row whose IDMESSAGE appears in the
            // XML, for all applications at once.
            BaseTest = true;
            Execute(sql5);
            Execute(sql6);
            BaseTest = false;
            Execute(sql5);
            Execute(sql6);

            //Messages 
            string sql2 = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageXMLInsert')
							DROP PROCEDURE MessageXMLInsert; " + "\r\n";
            string sql3 = @"
                        CREATE PROC MessageXMLInsert(@ValidXMLInput XML)
                                    AS BEGIN
 
                                            INSERT INTO MESSAGES (IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE)	    
                                            SELECT 
		                                    Col.value('@IDMESSAGE','nvarchar(255)') ,
		                                    Col.value('@TYPEDEST','nvarchar(255)'),
		                                    Col.value('@EMETTEUR','nvarchar(255)') ,
		                                    Col.value('@DATEMESSAGE','datetime'),
		                                    Col.value('@MESSAGE','nvarchar(max)')
		                                    FROM @ValidXMLInput.nodes('//Messages/Message') Tab(Col)
                                    END
                                    ";
            // MessageXMLInsert inserts all Message nodes in one set-based statement; IDNUMMESSAGE
            // is left to the identity column.
            BaseTest = true;
            Execute(sql2);
            Execute(sql3);
            BaseTest = false;
            Execute(sql2);
            Execute(sql3);
            //Messages 
            string sql5bis = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'StatMessageXMLInsert')
							DROP PROCEDURE StatMessageXMLInsert; " + "\r\n";
            string sql6bis = @"
                       CREATE PROC StatMessageXMLInsert(@ValidXMLInput XML)
                                    AS BEGIN
 
                                            INSERT INTO STATS_MESSAGE (Date,Type_Message,Taille_Message)	    
                                            SELECT 
											GETDATE(),
		                                    Col.value('@TYPEMESSAGE','nvarchar(255)') ,
		                                    Col.value('@TAILLEMESSAGE','int')
		                                    FROM @ValidXMLInput.nodes('//StatsMessages/StatMessage') Tab(Col)
                                    END
                                    ";
            // StatMessageXMLInsert stamps each statistics row with the server's GETDATE() rather
            // than a time sent by the client.
            BaseTest = true;
            Execute(sql5bis);
            Execute(sql6bis);
            BaseTest = false;
            Execute(sql5bis);
            Execute(sql6bis);

            //Messages en mode sauvegarde dans une autre base.
            //Ici on doit créer la table en fonction de la licence d'ou le pu charger de la sauvegarde.
            //Seul le InsertMessage prend en compte la sauvegarde. 
            //cette création se fait a l'appel du test. car lors de la reconnexion il peut y avoir un changement de licence.
            string sql1bis = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageSauvegardeXMLInsert')
							DROP PROCEDURE MessageSauvegardeXMLInsert; ";
            string sql3bis = @" 
 CREATE PROC MessageSauvegardeXMLInsert(@ValidXMLInput XML,@licence nvarchar(255))
    AS BEGIN
	DECLARE @NameTable as nvarchar (255) 
	DECLARE @sql as nvarchar (1024) 

	SET @NameTable = 'SYNBASE_SAUVEGARDE.dbo.MESSAGES_'+@licence
	SET @sql = 'CREATE TABLE '+@NameTable+'(
					[IDMESSAGE] [nvarchar](255) NOT NULL,
					[TYPEDEST] [nvarchar](255) NOT NULL,
					[EMETTEUR] [nvarchar](255) NOT NULL,
					[DATEMESSAGE] [datetime] NULL,
					[MESSAGE] [ntext] NOT NULL,
					[IDNUMMESSAGE] [int] IDENTITY(1,1) NOT NULL,
				PRIMARY KEY CLUSTERED 
				(
					[IDNUMMESSAGE] ASC
				)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
				) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY];'

	IF OBJECT_ID(@NameTable) IS NULL
			BEGIN		
				EXECUTE (@sql) ;
			END
 
    SET @sql= 'INSERT INTO '+@NameTable+'(IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE)	    
            SELECT 
		    Col.value(''@IDMESSAGE'',''nvarchar(255)'') ,
		    Col.value(''@TYPEDEST'',''nvarchar(255)''),
		    Col.value(''@EMETTEUR'',''nvarchar(255)'') ,
		    Col.value(''@DATEMESSAGE'',''datetime''),
		    Col.value(''@MESSAGE'',''nvarchar(max)'')
		    FROM @ValidXMLInput_.nodes(''//Messages/Message'') Tab(Col)'
INSERT INTO TEST VALUES (@sql,@NameTable,0);
	EXECUTE sp_executesql  @sql,N'@ValidXMLInput_ XML',@ValidXMLInput_=@ValidXMLInput;
    END";
            // MessageSauvegardeXMLInsert targets MESSAGES_<licence> in the SYNBASE_SAUVEGARDE
            // database and creates it when OBJECT_ID finds nothing. It records the generated SQL
            // in the TEST table, then runs the insert through sp_executesql with the XML bound to
            // @ValidXMLInput_.
            BaseTest = true;
            Execute(sql1bis);
            Execute(sql3bis);
            BaseTest = false;
            Execute(sql1bis);
            Execute(sql3bis);


            string sqlELigibilityTest = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'InsertEligibilityReport')
							DROP PROCEDURE InsertEligibilityReport; ";
            string insertEligibility = @" CREATE PROC [dbo].[InsertEligibilityReport](@Licence nvarchar(255),@ComputerName nvarchar(255),@RapportType tinyint,@LocalIp nvarchar(255),@PublicIp nvarchar(255),
											@OS nvarchar(2048),@Processor nvarchar(2048),@RAM nvarchar(2048),@HardDisk nvarchar(2048),@Framework nvarchar(1024),@FTPDownloadDebit nvarchar(1024), 
											@FTPUploadDebit nvarchar(1024),@HTTPDownloadDebit nvarchar(1024),@SizeVegaDirectoryDetails nvarchar(2048),@Antivirus nvarchar(1024),@Firewall nvarchar(1024),@Summary nvarchar(max) )
                                    AS BEGIN
 
                                            IF (SELECT COUNT(Identifiant) FROM ELIGIBILITYREPORT WHERE Licence = @Licence AND ComputerName = @ComputerName AND PublicIp = @PublicIp) > 0
												UPDATE ELIGIBILITYREPORT
												SET 
													RapportType = @RapportType,
													LocalIp = @LocalIp,
													OS = @OS,
													Processor = @Processor,
													RAM = @RAM,
													HardDisk = @HardDisk,
													Framework = @Framework,
													FTPDownloadDebit = @FTPDownloadDebit,
													FTPUploadDebit = @FTPUploadDebit,
													HTTPDownloadDebit = @HTTPDownloadDebit,
													SizeVegaDirectoryDetails = @SizeVegaDirectoryDetails,
												    Summary = @Summary,
													Antivirus = @Antivirus,
													FIrewall= @Firewall,
													DateLastUpgrade = GETDATE()
												WHERE 
												Licence = @Licence AND ComputerName = @ComputerName AND PublicIp = @PublicIp;
											ELSE
												INSERT INTO ELIGIBILITYREPORT(Licence,ComputerName,RapportType,LocalIp,PublicIp,OS,Processor,RAM,HardDisk,Framework,FTPDownloadDebit,FTPUploadDebit,HTTPDownloadDebit,SizeVegaDirectoryDetails,Antivirus,Firewall,DateLastUpgrade,Summary,GUID)
												VALUES
												(
													@Licence,
													@ComputerName,
													@RapportType,
													@LocalIp,
													@PublicIp,
													@OS,
													@Processor,
													@RAM,
													@HardDisk,
													@Framework,
													@FTPDownloadDebit,
													@FTPUploadDebit,
													@HTTPDownloadDebit,
													@SizeVegaDirectoryDetails,
													@Antivirus,
													@Firewall,
													GETDATE(),
												    @Summary,
NEWID()

												);
											
                                    END";
            // InsertEligibilityReport is an upsert keyed on Licence, ComputerName and PublicIp. A
            // match updates the row and stamps DateLastUpgrade; otherwise the new row gets
            // GETDATE() and a NEWID() GUID.
            BaseTest = true;
            Execute(sqlELigibilityTest);
            Execute(insertEligibility);
            BaseTest = false;
            Execute(sqlELigibilityTest);
            Execute(insertEligibility);

            //Messages par licence.
            //La table est créée en fonction de la licence si elle n'existe pas encore.

            string sqlMessByLicence = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageXMLInsertByLicence')
							DROP PROCEDURE MessageXMLInsertByLicence; ";

            string glicencesql = @"CREATE PROC [dbo].[MessageXMLInsertByLicence](@ValidXMLInput XML,@licence nvarchar(255))
AS BEGIN

DECLARE @NameTable as nvarchar (255) 
DECLARE @sql as nvarchar (2048) 
DECLARE @sqlindex1 as nvarchar (2048)
DECLARE @sqlindex2 as nvarchar (1024)
DECLARE @sqlindex3 as nvarchar (1024)
DECLARE @sqlindex4 as nvarchar (1024)
DECLARE @sqlindex5 as nvarchar (1024)

SET @NameTable = 'MESSAGES_'+@licence

IF OBJECT_ID(@NameTable) IS NULL
	BEGIN	
     SET @sql = 'CREATE TABLE '+@NameTable+'(
     					[IDMESSAGE] [uniqueidentifier] NOT NULL,
     					[TYPEDEST] [varchar](255) NOT NULL,
     					[EMETTEUR] [varchar](255) NOT NULL,
     					[DATEMESSAGE] [datetime] NULL,
     					[MESSAGE] [ntext] NOT NULL,
     					[IDNUMMESSAGE] [int] IDENTITY(1,1) NOT NULL,
      					CONSTRAINT [CK_MESSAGE_'+@licence+'] UNIQUE NONCLUSTERED 
	     				(
	     					[IDMESSAGE] ASC
	     				)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY],
	     				 CONSTRAINT [index_MESSAGES'+@licence+'_IDNUMMESSAGE] UNIQUE NONCLUSTERED 
	     				(
	     					[IDNUMMESSAGE] ASC
		     			)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
			     		) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]';

     SET @sqlindex1 ='CREATE NONCLUSTERED INDEX [index_MESSAGES_'+@licence+'_TYPEDEST] ON [dbo].['+@NameTable+']
     (
	     [TYPEDEST] ASC
     )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)'

	 SET @sqlindex2 ='CREATE NONCLUSTERED INDEX [index_MESSAGES_'+@licence+'_DATEMESSAGE] ON [dbo].['+@NameTable+']
     (
     	[DATEMESSAGE] ASC
     )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)'

	  SET @sqlindex3 ='CREATE NONCLUSTERED INDEX [index_MESSAGES_'+@licence+'_EMETTEUR] ON [dbo].['+@NameTable+']
     (
     	[EMETTEUR] ASC
     )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)'

	  SET @sqlindex4 ='CREATE NONCLUSTERED INDEX [index_MESSAGES_'+@licence+'_EMETTEUR_BY_TYPEDEST_IDNUMMESSAGE] ON [dbo].['+@NameTable+']
	  (
	  	[EMETTEUR] ASC
	  )
	  INCLUDE ( 	[TYPEDEST],
		  [IDNUMMESSAGE]) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)'

	SET @sqlindex5 ='CREATE NONCLUSTERED INDEX [index_MESSAGES_'+@licence+'_IDMESSAGE] ON [dbo].['+@NameTable+']
	(
		[IDMESSAGE] ASC
	)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)'

	
	
	EXECUTE (@sql) ;
	EXECUTE (@sqlindex1) ;
	EXECUTE (@sqlindex2) ;
	EXECUTE (@sqlindex3) ;
	EXECUTE (@sqlindex4) ;
	EXECUTE (@sqlindex5) ;
	END
 
   SET @sql=' INSERT INTO '+@NameTable+' (IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE)	    
   SELECT 
		Col.value(''@IDMESSAGE'',''nvarchar(255)'') ,
		Col.value(''@TYPEDEST'',''nvarchar(255)''),
		Col.value(''@EMETTEUR'',''nvarchar(255)'') ,
		Col.value(''@DATEMESSAGE'',''datetime''),
		Col.value(''@MESSAGE'',''nvarchar(max)'')
		FROM @ValidXMLInput.nodes(''//Messages/Message'') Tab(Col)'

	EXECUTE sp_executesql  @sql,N'@ValidXMLInput_ XML',@ValidXMLInput_=@ValidXMLInput;
END";

            // MessageXMLInsertByLicence creates MESSAGES_<licence> the first time a licence is
            // seen. The table gets unique constraints on IDMESSAGE and IDNUMMESSAGE plus five
            // nonclustered indexes, and the XML messages are then inserted into it.
            BaseTest = true;
            Execute(sqlMessByLicence);
            Execute(glicencesql);
            BaseTest = false;
            Execute(sqlMessByLicence);
            Execute(glicencesql);



            string sqlDeleteMessageTraiteByLicence = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'DELETEMessageTraites')
							DROP PROCEDURE DELETEMessageTraites; ";

            string deleteMessageTraiteLicence = @"CREATE PROC [dbo].[DELETEMessageTraites](@NbTestMessage nvarchar(50),@Licence nvarchar(50))
AS BEGIN

	DECLARE @sql as nvarchar (2048) 
 
	IF OBJECT_ID('MESSAGESTRAITES_'+@Licence) IS NOT NULL
	BEGIN
		SET @sql = ' DELETE FROM MESSAGESTRAITES_'+@Licence+' WHERE MESSAGESTRAITES_'+@Licence+'.IDMESSAGE IN (
				SELECT a.IDMESSAGE FROM
				(SELECT TOP('+@NbTestMessage+') IDMESSAGE,
					ROW_NUMBER() OVER (PARTITION BY IDMESSAGE ORDER BY IDMESSAGE) AS RowNumber
					FROM MESSAGESTRAITES_'+@Licence+'  ORDER BY IDNUMMESSAGE) AS a
					LEFT OUTER JOIN MESSAGES_'+@Licence+' as m ON a.IDMESSAGE = m.IDMESSAGE
					WHERE   a.RowNumber = 1 AND m.IDMESSAGE IS NULL
				);'
		                       

		EXECUTE (@sql) ;
	END
END";
            // DELETEMessageTraites takes the first @NbTestMessage processed rows by IDNUMMESSAGE,
            // keeps one per IDMESSAGE through ROW_NUMBER, and deletes those whose message is gone
            // from MESSAGES_<licence>. @NbTestMessage is text spliced into TOP(...), and nothing
            // happens when the licence table is missing.
            BaseTest = true;
            Execute(sqlDeleteMessageTraiteByLicence);
            Execute(deleteMessageTraiteLicence);
            BaseTest = false;
            Execute(sqlDeleteMessageTraiteByLicence);
            Execute(deleteMessageTraiteLicence);





            string sqlMessTraiteByLicence = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageTraitesXMLDELETEByLicence')
							DROP PROCEDURE MessageTraitesXMLDELETEByLicence; ";

            string MessTraiteByLicencesql = @"CREATE PROC [dbo].[MessageTraitesXMLDELETEByLicence](@ValidXMLInput XML,@licence nvarchar(255))
AS BEGIN

	DECLARE @NameTable as nvarchar (255) 
	DECLARE @sql as nvarchar (2048) 

	SET @NameTable = 'MESSAGESTRAITES_'+@licence
 
    SET @sql = 'DELETE FROM '+@NameTable+' WHERE  IDMESSAGE IN  (SELECT Col.value(''@IDMESSAGE'',''nvarchar(255)'')  FROM @ValidXMLInput.nodes(''//MessagesTraites/MessageTraite'') Tab(Col))'
		
	Execute(@sql)                    
END";

            // MessageTraitesXMLDELETEByLicence is the per-licence form of MessageTraitesXMLDELETE,
            // deleting from MESSAGESTRAITES_<licence>.
            BaseTest = true;
            Execute(sqlMessTraiteByLicence);
            Execute(MessTraiteByLicencesql);
            BaseTest = false;
            Execute(sqlMessTraiteByLicence);
            Execute(MessTraiteByLicencesql);

            string sqlMessTraitListeByLicence = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'MessageTraitesXMLInsertByLicence')
							DROP PROCEDURE MessageTraitesXMLInsertByLicence; ";

            string MessTraiteListeByLicencesql = @"CREATE PROC [dbo].[MessageTraitesXMLInsertByLicence](@ValidXMLInput XML,@licence nvarchar(255))
AS BEGIN
	DECLARE @idmessage nvarchar(255)
	DECLARE @application nvarchar(255)
	DECLARE @nbNode int
	DECLARE @cmpt int
	DECLARE @idnummessage int
	DECLARE @NameTable as nvarchar (255) 
	DECLARE @sql as nvarchar (2048) 
	DECLARE @nbMt int	
DECLARE @sqlindex1 as nvarchar (2048)
DECLARE @sqlindex2 as nvarchar (1024)
DECLARE @sqlindex3 as nvarchar (1024)

							

	SET @cmpt = 1
	SELECT @nbNode =  @ValidXMLInput.value('count(//MessagesTraites/MessageTraite)','int')

	SET @NameTable = 'MESSAGESTRAITES_'+@licence	
		IF OBJECT_ID(@NameTable) IS NULL
		BEGIN	
			 SET @sql = 'CREATE TABLE '+@NameTable+'(
				[IDMESSAGE] [uniqueidentifier] NOT NULL,
				[APPLICATION] [varchar](255) NOT NULL,
				[IDNUMMESSAGE] [int] NULL
				) ON [PRIMARY]'

				SET @sqlindex1='CREATE CLUSTERED INDEX [index_cluser_MessagesTraites_'+@licence+'_IDNUMMESSAGE] ON [dbo].[MESSAGESTRAITES_'+@licence+']
				(
					[IDNUMMESSAGE] ASC
				)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]'

				SET @sqlindex2='CREATE NONCLUSTERED INDEX [index_MESSAGESTRAITES_'+@licence+'_APP] ON [dbo].[MESSAGESTRAITES_'+@licence+']
				(
					[APPLICATION] ASC
				)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]'

				SET @sqlindex3='CREATE NONCLUSTERED INDEX [index_MESSAGESTRAITES_'+@licence+'_IDMESSAGE] ON [dbo].[MESSAGESTRAITES_'+@licence+']
					(
						[IDMESSAGE] ASC
					)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]'

			EXECUTE(@sql)
			EXECUTE(@sqlindex1)
			EXECUTE(@sqlindex2)
			EXECUTE(@sqlindex3)
		END
	
	WHILE @nbNode >= @cmpt
	BEGIN
		SELECT @idmessage =  Col.value('@IDMESSAGE','nvarchar(255)') FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite[position()=sql:variable(""@cmpt"")]') Tab(Col)
		SELECT @application =  Col.value('@APPLICATION','nvarchar(255)') FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite[position()=sql:variable(""@cmpt"")]') Tab(Col)
		
		SET @NameTable = 'MESSAGES_'+@licence
		SET @sql = '(SELECT TOP(1) @idnummessageOut  =   IDNUMMESSAGE FROM '+@NameTable+' WHERE IDMESSAGE = @idmessage1_)'
		
		exec sp_executesql @sql, N'@idmessage1_ nvarchar(255), @idnummessageOut int OUTPUT',@idmessage1_= @idmessage,@idnummessageOut = @idnummessage OUTPUT

		IF (@idnummessage) IS NULL 
		BEGIN
			SET @idnummessage = 0	
		END	
					
		SET @NameTable = 'MESSAGESTRAITES_'+@licence

		SET @sql = 'SELECT @nbMtOut = COUNT(*) FROM '+@NameTable+' WHERE IDNUMMESSAGE = @idnummessage_ AND APPLICATION=@application_ '	
		exec sp_executesql @sql,N'@idnummessage_ int,@application_ nvarchar(255),@nbMtOut int OUTPUT' ,@idnummessage_= @idnummessage,@application_=@application,@nbMtOut= @nbMt OUTPUT			
		IF ( @nbMt = 0)	
		BEGIN		
			
			SET @sql = 'INSERT INTO '+@NameTable+' (IDMESSAGE,APPLICATION,IDNUMMESSAGE)	VALUES(@idmessage_,@application_,@idnummessage_)' 
			exec sp_executesql @sql,N'@idmessage_ nvarchar(255),@application_ nvarchar(255),@idnummessage_ int',@idmessage_=@idmessage,@application_=@application,@idnummessage_ = @idnummessage
			
		END	
		SET @cmpt = @cmpt +1
	END
END";
            // MessageTraitesXMLInsertByLicence creates MESSAGESTRAITES_<licence> with a clustered
            // index on IDNUMMESSAGE when missing. For each node it resolves the IDNUMMESSAGE in
            // MESSAGES_<licence> and inserts only when no row has that number and application;
            // duplicates are detected by number, not by IDMESSAGE.
            BaseTest = true;
            Execute(sqlMessTraitListeByLicence);
            Execute(MessTraiteListeByLicencesql);
            BaseTest = false;
            Execute(sqlMessTraitListeByLicence);
            Execute(MessTraiteListeByLicencesql);



            string sqlCalCurs = @" " + "\r\n" +
                        @"IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = 'CalculCursor')
							DROP PROCEDURE CalculCursor; ";

            string CalCursSql = @"CREATE PROC [dbo].[CalculCursor](@Application nvarchar(50),@Idmessages varchar(max),@licence nvarchar(50))
AS BEGIN

	DECLARE @sql as nvarchar (max) 
	DECLARE @idnummessagemax bigint

	SET @sql ='SELECT  @idnummessagemaxOut  = MAX(IDNUMMESSAGE) FROM MESSAGES_'+@licence+' WHERE IDMESSAGE IN ('+@Idmessages+')';

	exec sp_executesql @sql, N'@idnummessagemaxOut bigint OUTPUT',@idnummessagemaxOut=@idnummessagemax OUTPUT
  -- INSERT INTO TEST(Variable1,Variable2,Compteur) VALUES (@sql,GetDate(),0);
	IF(@idnummessagemax IS NOT NULL)
	BEGIN
		SET @sql ='UPDATE APPLICATIONS SET CURSEUR=(SELECT MAX(IDNUMMESSAGE) FROM MESSAGES_'+@licence+' WHERE IDMESSAGE IN ('+@Idmessages+'))+1 WHERE APPLICATION='''+@Application+''''
		-- INSERT INTO TEST(Variable1,Variable2,Compteur) VALUES (GetDate(),@sql,1);
		Execute(@sql)
	END
END";

            // CalculCursor sets APPLICATIONS.CURSEUR to one past the highest IDNUMMESSAGE among
            // @Idmessages, which is pasted into IN (...) and so must arrive quoted and
            // comma-separated. Ids numbered 7 and 12 give CURSEUR 13; if none of the ids is found,
            // CURSEUR is left unchanged.
            BaseTest = true;
            Execute(sqlCalCurs);
            Execute(CalCursSql);
            BaseTest = false;
            Execute(sqlCalCurs);
            Execute(CalCursSql);

            //Procédures appelées par le serveur (SynCom mode webservice, SynWsFunctions, verrous).
            //Les tables par licence (MESSAGES_<licence>, MESSAGESTRAITES_<licence>) sont prises quand elles existent, sinon les tables communes.
            string tablesLicence = @"
	DECLARE @m nvarchar(255) = 'MESSAGES_'+@licence
	DECLARE @mt nvarchar(255) = 'MESSAGESTRAITES_'+@licence
	IF OBJECT_ID(@m) IS NULL SET @m = 'MESSAGES'
	IF OBJECT_ID(@mt) IS NULL SET @mt = 'MESSAGESTRAITES'
";
            // Each row holds a procedure name and its CREATE text, and the loop builds the
            // matching DROP from the name, so the two must agree. Bodies that splice tablesLicence
            // first choose MESSAGES_<licence> and MESSAGESTRAITES_<licence> when they exist, and
            // fall back to the shared tables otherwise.
            string[,] procedures = {
                { "MessagePrioXMLInsert", @"CREATE PROC [dbo].[MessagePrioXMLInsert](@ValidXMLInput XML)
AS BEGIN
	INSERT INTO MESSAGES_PRIORITAIRES (IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE)
	SELECT Col.value('@IDMESSAGE','nvarchar(255)'), Col.value('@TYPEDEST','nvarchar(255)'), Col.value('@EMETTEUR','nvarchar(255)'),
		CONVERT(datetime, Col.value('@DATEMESSAGE','nvarchar(50)'), 103), Col.value('@MESSAGE','nvarchar(max)')
	FROM @ValidXMLInput.nodes('//Messages/Message') Tab(Col)
END" },
                { "MessagePrioTraitesXMLInsert", @"CREATE PROC [dbo].[MessagePrioTraitesXMLInsert](@ValidXMLInput XML)
AS BEGIN
	INSERT INTO MESSAGESTRAITES_PRIORITAIRES (IDMESSAGE,APPLICATION,IDNUMMESSAGE)
	SELECT t.IDMESSAGE, t.APPLICATION, ISNULL((SELECT TOP(1) IDNUMMESSAGE FROM MESSAGES_PRIORITAIRES WHERE IDMESSAGE = t.IDMESSAGE), 0)
	FROM (SELECT Col.value('@IDMESSAGE','nvarchar(255)') AS IDMESSAGE, Col.value('@APPLICATION','nvarchar(255)') AS APPLICATION
		FROM @ValidXMLInput.nodes('//MessagesTraites/MessageTraite') Tab(Col)) AS t
	WHERE NOT EXISTS (SELECT * FROM MESSAGESTRAITES_PRIORITAIRES WHERE IDMESSAGE = t.IDMESSAGE AND APPLICATION = t.APPLICATION)
END" },
                { "GetMessagesToPurge", @"CREATE PROC [dbo].[GetMessagesToPurge](@Licence nvarchar(50),@nbmessagelot nvarchar(50),@typePurge int)
AS BEGIN
	DECLARE @m nvarchar(255) = 'MESSAGES_'+@Licence
	IF OBJECT_ID(@m) IS NULL SET @m = 'MESSAGES'
	DECLARE @filtre nvarchar(255) = CASE @typePurge WHEN 1 THEN ' WHERE TYPEDEST LIKE ''%VEGA5%''' WHEN 2 THEN ' WHERE TYPEDEST NOT LIKE ''%VEGA5%''' ELSE '' END
	DECLARE @sql nvarchar(max) = 'SELECT TOP(' + CAST(CAST(@nbmessagelot AS int) AS nvarchar(20)) + ') IDMESSAGE,TYPEDEST,EMETTEUR,IDNUMMESSAGE FROM ' + QUOTENAME(@m) + @filtre + ' ORDER BY IDNUMMESSAGE'
	EXECUTE(@sql)
END" },
                { "UpdateApplicationDateLastAccess", @"CREATE PROC [dbo].[UpdateApplicationDateLastAccess](@Application nvarchar(255))
AS BEGIN
	UPDATE APPLICATIONS SET DATEDERNIERCONTACT = GETDATE() WHERE APPLICATION = @Application
END" },
                { "GetDynamicCursor", @"CREATE PROC [dbo].[GetDynamicCursor](@application nvarchar(255),@licence nvarchar(50),@logiciel nvarchar(255))
AS BEGIN" + tablesLicence + @"
	DECLARE @sql nvarchar(max) = 'SELECT TOP(1) m.IDNUMMESSAGE FROM ' + QUOTENAME(@m) + ' AS m LEFT OUTER JOIN ' + QUOTENAME(@mt) + ' AS mt ON mt.IDMESSAGE = m.IDMESSAGE AND mt.APPLICATION = @app
		WHERE m.EMETTEUR <> @app AND (m.TYPEDEST = @app OR m.TYPEDEST = @log) AND mt.IDMESSAGE IS NULL ORDER BY m.IDNUMMESSAGE'
	EXEC sp_executesql @sql, N'@app nvarchar(255), @log nvarchar(255)', @app = @application, @log = @logiciel
END" },
                { "GetNbMessageToApplicationWithIDNum", @"CREATE PROC [dbo].[GetNbMessageToApplicationWithIDNum](@application nvarchar(255),@licence nvarchar(50),@logiciel nvarchar(255),@idnumapplication int)
AS BEGIN" + tablesLicence + @"
	IF COL_LENGTH(@mt, 'IDNUMAPPLICATION') IS NULL EXECUTE('ALTER TABLE ' + @mt + ' ADD IDNUMAPPLICATION int NULL')
	DECLARE @sql nvarchar(max) = 'SELECT COUNT(m.IDNUMMESSAGE) FROM ' + QUOTENAME(@m) + ' AS m LEFT OUTER JOIN ' + QUOTENAME(@mt) + ' AS mt ON mt.IDNUMMESSAGE = m.IDNUMMESSAGE AND mt.IDNUMAPPLICATION = @idnum
		WHERE m.EMETTEUR <> @app AND (m.TYPEDEST = @app OR m.TYPEDEST = @log) AND mt.IDNUMMESSAGE IS NULL'
	EXEC sp_executesql @sql, N'@app nvarchar(255), @log nvarchar(255), @idnum int', @app = @application, @log = @logiciel, @idnum = @idnumapplication
END" },
                { "LoadMessageToApplication", @"CREATE PROC [dbo].[LoadMessageToApplication](@nbmessages int,@licence nvarchar(6),@application nvarchar(255),@logiciel nvarchar(255),@startpoint bigint)
AS BEGIN" + tablesLicence + @"
	DECLARE @sql nvarchar(max) = 'SELECT TOP(@nb) IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE,IDNUMMESSAGE FROM ' + QUOTENAME(@m) + '
		WHERE IDNUMMESSAGE >= @start AND EMETTEUR <> @app AND (TYPEDEST = @log OR TYPEDEST = @app) ORDER BY IDNUMMESSAGE'
	EXEC sp_executesql @sql, N'@nb int, @start bigint, @app nvarchar(255), @log nvarchar(255)', @nb = @nbmessages, @start = @startpoint, @app = @application, @log = @logiciel
END" },
                { "InitialCursor", @"CREATE PROC [dbo].[InitialCursor](@Application nvarchar(255),@licence nvarchar(50),@logiciel varchar(max))
AS BEGIN" + tablesLicence + @"
	DECLARE @curseur bigint
	DECLARE @sql nvarchar(max) = 'SELECT @cur = ISNULL((SELECT MIN(m.IDNUMMESSAGE) FROM ' + QUOTENAME(@m) + ' AS m LEFT OUTER JOIN ' + QUOTENAME(@mt) + ' AS mt ON mt.IDMESSAGE = m.IDMESSAGE AND mt.APPLICATION = @app
		WHERE m.EMETTEUR <> @app AND (m.TYPEDEST = @app OR m.TYPEDEST = @log OR m.TYPEDEST = @log + ''^'' + @lic) AND mt.IDMESSAGE IS NULL),
		(SELECT ISNULL(MAX(IDNUMMESSAGE), 0) + 1 FROM ' + QUOTENAME(@m) + '))'
	EXEC sp_executesql @sql, N'@app nvarchar(255), @log nvarchar(max), @lic nvarchar(50), @cur bigint OUTPUT', @app = @Application, @log = @logiciel, @lic = @licence, @cur = @curseur OUTPUT
	UPDATE APPLICATIONS SET CURSEUR = @curseur WHERE APPLICATION = @Application
END" },
                { "ApplicationIsRecord", @"CREATE PROC [dbo].[ApplicationIsRecord](@Application nvarchar(255))
AS BEGIN
	SELECT APPLICATION FROM APPLICATIONS WHERE APPLICATION = @Application
END" },
                { "MessageEnBase", @"CREATE PROC [dbo].[MessageEnBase](@idmessage nvarchar(255),@table nvarchar(255))
AS BEGIN
	IF OBJECT_ID(@table) IS NOT NULL
	BEGIN
		DECLARE @sql nvarchar(max) = 'SELECT IDMESSAGE FROM ' + QUOTENAME(@table) + ' WHERE IDMESSAGE = @id'
		EXEC sp_executesql @sql, N'@id nvarchar(255)', @id = @idmessage
	END
END" },
                { "LockRecordingInsert", @"CREATE PROC [dbo].[LockRecordingInsert](@ID_Lock nvarchar(50),@sender nvarchar(255),@receiver nvarchar(255),@Id_Recording nvarchar(255),@HF_File nvarchar(255),@Path_File nvarchar(255),@Date nvarchar(50),@Unlock bit,@licence nvarchar(255))
AS BEGIN
	DECLARE @NameTable nvarchar(255) = 'LOCKENREGISTREMENT_'+@licence
	IF OBJECT_ID(@NameTable) IS NULL
		EXECUTE('CREATE TABLE ' + @NameTable + '(ID bigint IDENTITY(1,1) NOT NULL, ID_LOCK uniqueidentifier NOT NULL, Emetteur nvarchar(255) NOT NULL, Destinataire nvarchar(255) NOT NULL,
			ID_Enregistrement nvarchar(255) NOT NULL, HF_Fichier nvarchar(255) NOT NULL, Chemin_Fichier nvarchar(255) NULL, Date datetime NOT NULL, Unlock bit NOT NULL)')
	SET DATEFORMAT ydm
	DECLARE @sql nvarchar(max) = 'INSERT INTO ' + QUOTENAME(@NameTable) + ' (ID_LOCK,Emetteur,Destinataire,ID_Enregistrement,HF_Fichier,Chemin_Fichier,Date,Unlock)
		VALUES (@lock, @from, @to, @rec, @file, @path, CAST(@when AS datetime), @unl)'
	EXEC sp_executesql @sql, N'@lock nvarchar(50), @from nvarchar(255), @to nvarchar(255), @rec nvarchar(255), @file nvarchar(255), @path nvarchar(255), @when nvarchar(50), @unl bit',
		@lock = @ID_Lock, @from = @sender, @to = @receiver, @rec = @Id_Recording, @file = @HF_File, @path = @Path_File, @when = @Date, @unl = @Unlock
END" },
                { "DeleteLockBetweenDate", @"CREATE PROC [dbo].[DeleteLockBetweenDate](@application nvarchar(255),@licence nvarchar(6),@datestart datetime,@dateend datetime)
AS BEGIN
	DECLARE @NameTable nvarchar(255) = 'LOCKENREGISTREMENT_'+@licence
	IF OBJECT_ID(@NameTable) IS NULL SET @NameTable = 'LOCKENREGISTREMENT'
	DECLARE @sql nvarchar(max) = 'DELETE FROM ' + QUOTENAME(@NameTable) + ' WHERE (Emetteur = @app OR Destinataire = @app) AND Date BETWEEN @debut AND @fin'
	EXEC sp_executesql @sql, N'@app nvarchar(255), @debut datetime, @fin datetime', @app = @application, @debut = @datestart, @fin = @dateend
END" } };
            // GetLength(0) gives the number of rows. Each procedure is dropped and recreated on
            // the test database first, then on the main one.
            for (int i = 0; i < procedures.GetLength(0); i++)
            {
                string drop = "IF EXISTS (SELECT * FROM sys.objects WHERE type = 'P' AND name = '" + procedures[i, 0] + "') DROP PROCEDURE " + procedures[i, 0] + ";";
                BaseTest = true;
                Execute(drop);
                // Some bodies to note. MessagePrioXMLInsert parses DATEMESSAGE with style 103
                // (dd/mm/yyyy). GetMessagesToPurge turns @typePurge 1 and 2 into opposite TYPEDEST
                // filters and any other value into none. InitialCursor stores the smallest
                // unprocessed IDNUMMESSAGE, or MAX+1 (1 on an empty table). LockRecordingInsert
                // sets DATEFORMAT ydm before casting @Date.
                Execute(procedures[i, 1]);
                BaseTest = false;
                Execute(drop);
                // GetNbMessageToApplicationWithIDNum adds IDNUMAPPLICATION to the chosen processed
                // table when missing, then counts messages without a processed row for that
                // application number. QUOTENAME brackets the table names spliced into the dynamic
                // SQL of these procedures.
                Execute(procedures[i, 1]);
            }
        }
      
        /// <summary>
        /// Exécute une procédure stockée sur une connexion en mode Xml
        /// </summary>
        /// <param name="ProcStockName">Nom de la procédure stockée</param>
        /// <param name="xml">Valeur du message</param>
        /// <returns>Vrai si ok</returns>
        public static bool ExecuteXml(string ProcStockName, string xml, Dictionary<string, string> OtherParams = null)
        {
            // Runs one stored procedure inside a transaction, with the XML as @ValidXMLInput and
            // each OtherParams entry as an NVarChar parameter. It commits on success, and on
            // failure rolls back and logs the XML and the parameters.
            bool success = true;
            try
            {
                // Non-server backends return false without connecting. GetBDD can run up to three
                // times in this condition, rebuilding conString each time.
                if (GetBDD(true) != ChoixBDD.SQLSERVER && GetBDD(true) != ClassSQL.ChoixBDD.SQLSERVERTEST && GetBDD(true) != ChoixBDD.AZURE)
                    return false;

                using (SqlConnection con = new SqlConnection(conString))
                {
                    SqlTransaction trans = null;
                    try
                    {
                        con.Open();

                        trans = con.BeginTransaction();
                        // The brackets send the name as a single identifier.
                        using (SqlCommand commande = new SqlCommand("[" + ProcStockName + "]", con, trans))
                        {
                            commande.CommandType = CommandType.StoredProcedure;
                            SqlParameter param = new SqlParameter("@ValidXMLInput", SqlDbType.Xml);
                            param.Value = xml;
                            commande.Parameters.Add(param);
                            if (OtherParams != null)
                            {
                                foreach (string key in OtherParams.Keys)
                                {
                                    SqlParameter param1 = new SqlParameter(key, SqlDbType.NVarChar);
                                    param1.Value = OtherParams[key];
                                    commande.Parameters.Add(param1);
                                }
                            }
                            commande.ExecuteNonQuery();
                        }

                        // The commit happens only after ExecuteNonQuery returns, so the
                        // procedure's writes are either all kept or all rolled back.
                        trans.Commit();
                    }
                    catch (SqlException sqlex)
                    {
                        if (trans != null)
                            trans.Rollback();

                        ManageSQLServerException("Procédure stockée : " + ProcStockName, sqlex);
                        if (OtherParams != null)
                        {
                            foreach (string key in OtherParams.Keys)
                            {
                                Log.EcrireSQL("Paramétre:" + key + " valeur :" + OtherParams[key], Log.NIVEAULOG.ERROR);
                            }
                        }
                        Log.EcrireSQL("----------------------------------------------------------", Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("", Log.NIVEAULOG.ERROR);                        
                        Log.EcrireSQL("XML:" + xml, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("----------------------------------------------------------", Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("", Log.NIVEAULOG.ERROR);
                        success = false;
                    }
                    catch (Exception ex)
                    {
                        if (trans != null)
                            trans.Rollback();

                        success = false;
                        Log.EcrireSQL("Erreur ExecuteXml :" + ProcStockName, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(ex.ToString() + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERROR);
                        if (OtherParams != null)
                        {
                            foreach (string key in OtherParams.Keys)
                            {
                                Log.EcrireSQL("Paramétre:" + key + " valeur :" + OtherParams[key], Log.NIVEAULOG.ERROR);
                            }
                        }
                        Log.EcrireSQL("----------------------------------------------------------", Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("", Log.NIVEAULOG.ERROR);                        
                        Log.EcrireSQL("XML:" + xml, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("----------------------------------------------------------", Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL("", Log.NIVEAULOG.ERROR);
                    }
                    finally
                    {
                        // The transaction is disposed before the connection is closed.
                        if (trans != null && trans != null)
                            trans.Dispose();
                        con.Close();
                        con.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur ExecuteXml :" + ProcStockName, Log.NIVEAULOG.ERROR);
                if (OtherParams != null)
                {
                    foreach (string key in OtherParams.Keys)
                    {
                        Log.EcrireSQL("Paramétre:" + key + " valeur :" + OtherParams[key], Log.NIVEAULOG.ERROR);
                    }
                }
                Log.EcrireSQL(e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                success = false;
            }
            return success;
            }

        /// <summary>
        /// Executer une procédure stockée
        /// </summary>
        /// <param name="ProcStockName">Nom de la procédure stockée</param>
        /// <param name="Params">Paramètres de la procédure</param>
        /// <returns>Vrai si ok</returns>
        public static bool ExecuteProcStock(string ProcStockName, List<SqlParameter> Params)
        {
            // Runs with no transaction and no timeout (CommandTimeout 0). Returns false on
            // non-server backends or on any error.
            bool success = true;
            try
            {
                if (GetBDD(true) != ChoixBDD.SQLSERVER && GetBDD(true) != ClassSQL.ChoixBDD.SQLSERVERTEST && GetBDD(true) != ChoixBDD.AZURE)
                    return false;

                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();
                        using (SqlCommand commande = new SqlCommand("[" + ProcStockName + "]", con))
                        {
                            commande.CommandType = CommandType.StoredProcedure;
                            commande.CommandTimeout = 0;
                            if (Params != null)
                            {
                                foreach (SqlParameter p in Params)
                                {
                                    // The caller's SqlParameter objects join this command's
                                    // collection. ADO.NET refuses a parameter already held by
                                    // another collection, so each call needs freshly built
                                    // parameters.
                                    commande.Parameters.Add(p);
                                }
                            }
                            commande.ExecuteNonQuery();
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException("Procédure stockée : " + ProcStockName, sqlex);
                        success = false;
                    }
                    catch (Exception e)
                    {
                        success = false;
                        Log.EcrireSQL("Erreur ExecuteProcStock :" + ProcStockName, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                    }
                    // Close and Dispose sit after the catches rather than in a finally; the using
                    // block also disposes the connection.
                    con.Close();
                    con.Dispose();
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur ExecuteProcStock :" + ProcStockName + ". " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Executer une procédure stockée avec retour de valeur
        /// </summary>
        /// <param name="ProcStockName">Nom de la procédure stockée</param>
        /// <param name="Params">Paramètres de la procédure</param>
        /// <returns>Un DataSet avec le résultat</returns>
        public static DataSet ExecuteProcStockAvecRetour(string ProcStockName, List<SqlParameter> Params)
        {
            // Returns the filled DataSet, one table per result set, or null for non-server
            // backends and on any error.
            DataSet dataSet = new DataSet();
            try
            {

                if (GetBDD(true) != ChoixBDD.SQLSERVER && GetBDD(true) != ClassSQL.ChoixBDD.SQLSERVERTEST && GetBDD(true) != ChoixBDD.AZURE)
                    return null;

                using (SqlConnection con = new SqlConnection(conString))
                {
                    try
                    {
                        con.Open();
                        using (SqlCommand command = new SqlCommand("[" + ProcStockName + "]", con))
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.CommandTimeout = 0;
                            if (Params != null)
                            {
                                foreach (SqlParameter p in Params)
                                {
                                    command.Parameters.Add(p);
                                }
                            }
                            SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                            if (dataAdapter == null)
                                return null;
                            dataAdapter.Fill(dataSet);
                        }
                    }
                    catch (SqlException sqlex)
                    {
                        ManageSQLServerException("Procédure stockée : " + ProcStockName, sqlex);
                        dataSet = null;
                    }
                    catch (Exception e)
                    {
                        dataSet = null;
                        Log.EcrireSQL("Erreur ExecuteProcStockAvecRetour :" + ProcStockName, Log.NIVEAULOG.ERROR);
                        Log.EcrireSQL(e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                    }
                    con.Close();
                    con.Dispose();
                }
            }
            catch (Exception e)
            {
                Log.EcrireSQL("Erreur ExecuteProcStockAvecRetour :" + ProcStockName + ". " + e.ToString() + Environment.NewLine + e.StackTrace, Log.NIVEAULOG.ERROR);
                dataSet = null;
            }
            return dataSet;
        }

        /// <summary>Vérifie l'existence d'une table dans la base.</summary>
        /// <param name="_nomTable"></param>
        /// <returns></returns>
        public static bool TableExist(string _nomTable)
        {
            try
            {
                // The quote-doubled name is compared against INFORMATION_SCHEMA.TABLES. A query
                // error (null list) and an empty result both give false, so a failed query reads
                // as a missing table.
                List<object[]> reponse = ExecuteAvecRetour("SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE (TABLE_NAME = '" + Echappement(_nomTable) + "')");
                if (reponse == null)
                    return false;
                if (reponse != null)
                {
                    if (reponse.Count == 0)
                        return false;
                }
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors du test de l'existence de la table " + _nomTable + ".", ex, typeof(ClassSQL));
                Log.EcrireSQL("Erreur TableExist :" + _nomTable + ". " + ex.ToString() + Environment.NewLine + ex.StackTrace, Log.NIVEAULOG.ERROR);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Crée la table des messages a traiter par montparnasse si besoin
        /// </summary>
        /// <param name="_montparnasse"></param>
        public static bool CreateTableMessageMontparnasse(string _montparnasse)
        {
            // reussite is combined with &, so each statement still runs after an earlier failure
            // while the result turns false. Only the CREATE and INDEX steps count; the copy steps
            // do not affect it.
            bool reussite = true;
            bool bo_msg = false;
            bool bo_traiteReseau = false;
            string msgnom = "";

            try
            {
                // The two tables are checked and created separately, so a missing
                // MESSAGESTRAITESRESEAU_<x> is created even when MESSAGES_<x> already exists.
                if (!TableExist("MESSAGES_" + _montparnasse))
                {
                    Log.EcrireSQL(" la table MESSAGES_" + _montparnasse + " existe.", Log.NIVEAULOG.DEBUG);
                    LogSAT.Info("Création de la table MESSAGES_" + _montparnasse, typeof(ClassSQL));                    
                    Log.EcrireSQL("On crée la table MESSAGES_" + _montparnasse + ".", Log.NIVEAULOG.TEST);
                    msgnom = "CREATE TABLE \"MESSAGES_" + _montparnasse + "\" ( IDMESSAGE NVARCHAR(255) NOT NULL, TYPEDEST NVARCHAR(255) NOT NULL ,EMETTEUR NVARCHAR(255) NOT NULL , DATEMESSAGE datetime ,MESSAGE  NTEXT NOT NULL,IDNUMMESSAGE bigint IDENTITY(1,1) PRIMARY KEY);";
                    reussite &= Execute(msgnom);
                    reussite &= Execute("CREATE INDEX \"index_MESSAGES_" + _montparnasse + "_IDMESSAGE\" on \"MESSAGES_" + _montparnasse + "\"(IDMESSAGE);");
                    reussite &= Execute("CREATE INDEX \"index_MESSAGES_" + _montparnasse + "_TYPEDEST\" on \"MESSAGES_" + _montparnasse + "\"(TYPEDEST);");
                    reussite &= Execute("CREATE INDEX \"index_MESSAGES_" + _montparnasse + "_EMETTEUR\" on \"MESSAGES_" + _montparnasse + "\"(EMETTEUR);");
                    reussite &= Execute("CREATE INDEX \"index_MESSAGES_" + _montparnasse + "_DATEMESSAGE\" on \"MESSAGES_" + _montparnasse + "\"(DATEMESSAGE);");
                    reussite &= Execute("CREATE INDEX \"index_MESSAGES_" + _montparnasse + "_IDNUMMESSAGE\" on \"MESSAGES_" + _montparnasse + "\"(IDNUMMESSAGE);");                    
                    bo_msg = true;
                }

                if (!TableExist("MESSAGESTRAITESRESEAU_" + _montparnasse))
                {
                    LogSAT.Info("Création de la table MESSAGESTRAITESRESEAU_" + _montparnasse, typeof(ClassSQL));
                    reussite &= Execute("CREATE TABLE \"MESSAGESTRAITESRESEAU_" + _montparnasse + "\" (IDMESSAGE NVARCHAR(255) NOT NULL,IDNUMMESSAGE bigint  NOT NULL);");
                    reussite &= Execute("CREATE INDEX \"index_MSGRESEAU_" + _montparnasse + "_IDMESSAGE\" on \"MESSAGESTRAITESRESEAU_" + _montparnasse + "\"(IDMESSAGE);");
                    reussite &= Execute("CREATE INDEX \"index_MSGRESEAU_" + _montparnasse + "_IDNUMMESSAGE\" on \"MESSAGESTRAITESRESEAU_" + _montparnasse + "\"(IDNUMMESSAGE);");
                    bo_traiteReseau = true;
                }

                if (bo_msg)
                {
                    //si c'est la table MESSAGES on met à jour le curseur dans le fichier configuration
                    IniFile myIni = new IniFile(ClassConst.rep_travail + "config.ini");
                    // A newly created message table numbers its rows from 1, so the stored cursor
                    // for this montparnasse is reset to 0.
                    myIni.IniWriteValue("CURSEUR", _montparnasse, "0");


                    // All rows of MESSAGES are copied. IDNUMMESSAGE is not in the column list, so
                    // the new table renumbers them through its identity column.
                    LogSAT.Info("On copie les messages de MESSAGES vers MESSAGES_" + _montparnasse, typeof(ClassSQL));
                    Log.EcrireSQL("On copie les messages de MESSAGES vers MESSAGES_" + _montparnasse + ".", Log.NIVEAULOG.TEST);
                    //Message de MESSAGES VERS MESSAGES_MONTPARNASSE        
                    Execute("INSERT INTO \"MESSAGES_" + _montparnasse + "\" (IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE) SELECT IDMESSAGE,TYPEDEST,EMETTEUR,DATEMESSAGE,MESSAGE FROM  MESSAGES");
                }

                // Runs after the message copy so the join can find the new IDNUMMESSAGE. Rows
                // whose message is not in MESSAGES_<x> are dropped by the IS NOT NULL filter.
                if (bo_traiteReseau)
                {
                    LogSAT.Info("On copie les messages de MESSAGESTRAITESRESEAU vers MESSAGESTRAITESRESEAU_" + _montparnasse, typeof(ClassSQL));
                    Execute("INSERT INTO \"MESSAGESTRAITESRESEAU_" + _montparnasse + "\" (IDMESSAGE,IDNUMMESSAGE) SELECT MESSAGESTRAITESRESEAU.IDMESSAGE,m.IDNUMMESSAGE FROM MESSAGESTRAITESRESEAU LEFT OUTER JOIN \"MESSAGES_" + _montparnasse + "\" as m ON m.IDMESSAGE = MESSAGESTRAITESRESEAU.IDMESSAGE WHERE m.IDNUMMESSAGE IS NOT NULL");
                }

            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la création des tables pour " + _montparnasse + ".", ex, typeof(ClassSQL));
                Log.EcrireSQL("Erreur CreateTableMessageMontparnasse :" + _montparnasse + ". " + ex.ToString(), Log.NIVEAULOG.ERROR);
                reussite = false;
            }
            return reussite;

        }


        public static bool connexion()
        {
            return true;
        }

        public static bool deconnexion()
        {
            return true;
        }

        public static void TestStructureVersion()
        {
        }

        /// <summary>
        /// On vire tous les messages considérés comme traités dont les messages d'origines ont étés supprimés
        /// </summary>
        public static void PurgeMessageTreated()
        {
            // Both deletes use MESSAGES as the reference: any processed row whose IDMESSAGE has no
            // match there is removed.
            LogSAT.Debug("Purge des tables MESSAGESTRAITES et MESSAGESTRAITESRESEAU", typeof(ClassSQL));
            Execute(@"DELETE FROM MESSAGESTRAITES WHERE IDMESSAGE IN(
                SELECT  mt.IDMESSAGE FROM MESSAGESTRAITES as mt
                LEFT OUTER JOIN MESSAGES as m ON m.IDMESSAGE = mt.IDMESSAGE
                WHERE m.IDMESSAGE IS NULL)");
            Execute(@"DELETE FROM MESSAGESTRAITESRESEAU WHERE IDMESSAGE IN(
                SELECT  mt.IDMESSAGE FROM MESSAGESTRAITESRESEAU as mt
                LEFT OUTER JOIN MESSAGES as m ON m.IDMESSAGE = mt.IDMESSAGE
                WHERE m.IDMESSAGE IS NULL)");
        }

        /// <summary>
        /// Encode les caractères à risque dans le DB
        /// </summary>
        /// <param name="chaine"></param>
        /// <returns></returns>
        public static string Echappement(string chaine)
        {
            // Null passes through unchanged. Otherwise each single quote is doubled so the value
            // can sit inside a SQL string literal, for example l'heure becomes l''heure.
            if (chaine == null)
                return chaine;
            //Simple quote la chaine
            string test1 = chaine.Replace("'", "''");
            return test1;
        }       

        #region Fonctions de vérification et réparation de la base en cas de problèmes.

        //Contrôle si le seuil de taille de la base de donnée locale n'a pas été dépassé.
        //En cas de dépassement la base de donnée va s'autoréparer. Le seuil est définit à 3GO
        //SQL CE a des limites :
        //Taille limite de la base de données: 4 Go.
        /// <summary>Contrôle de la taille de la base de donnée locale</summary>
        /// <remarks>Taille maximal de la base de donnée : 4Go </remarks>
        /// <remarks>Passe par : <see cref="ClassSQL.ChoixBDD"/> </remarks>
        /// <remarks>Vérifie que le mode autocompactBD est actif par: <see cref="ClassSQL.GetAutoCompactBD()"/> </remarks>
        /// <remarks>Lance la réparation, et par conséquent la compaction par: <see cref="ClassSQL.LauncheRepairDataBase()"/> </remarks>
        public static void WatchDBLocalSize()
        {
            try
            {
                // Does nothing unless AUTOCOMPACTBD is exactly 1.
                if (!GetAutoCompactBD())
                {
                    LogSAT.Debug("Le Flag AUTOCOMPACTBD n'est pas actif.", typeof(ClassSQL));
                    return;
                }

                ChoixBDD choixBase = GetBDD(true);
                if (choixBase == ChoixBDD.COMPACTSQLCE)
                {
                    // str_Database has just been set by GetBDD(true), which may also have created
                    // the file.
                    var info = new FileInfo(str_Database);
                    LogSAT.Debug(string.Format("La taille de la bd est {0} octet.", info.Length), typeof(ClassSQL));
                    
                    //Test base pour le SQLCE
                    if (info.Length > 3221225472)
                    {
                        // The threshold is 3221225472 bytes, 3 × 1024³. A 3.5 GiB file of
                        // 3758096384 bytes exceeds it and launches the external repair, which can
                        // end this process.
                        LogSAT.Info("On va Compacter la base car la taille de la base de données fait plus de 3GO.", typeof(ClassSQL));
                        LauncheRepairDataBase();
                    }
                }
            }
            catch (Exception ex)
            {
                LogSAT.Fatal("Erreur lors de la surveillance de la base de données", ex, typeof(ClassSQL));
            }
        }

        #endregion

    }
}
