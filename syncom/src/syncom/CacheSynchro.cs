using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using ElsaNor;
using BravaTor;

namespace syncom
{
    /// <summary>
    /// Class of cache for synchronisation
    /// </summary>
    public static class CacheSynchro
    {
        /// <summary>
        /// Allow or not using stat for all synchronisations
        /// </summary>
        private static bool _m_UseStat = false;

        static public bool UseStat { get { return _m_UseStat; } }

        // static constructor. called only ONSE !!! It will reserve the needed ressources
        static CacheSynchro()
        {
            // KnowApplications is created here and is never filled by this class.
            KnowApplications = new List<string>();

            if (ConfigurationManager.AppSettings["UseStat"] != null || ConfigurationManager.AppSettings["UseStat"] != "")
            {
                // TryParse sets the flag to false when the value is not "true" or "false", so
                // statistics stay off by default.
                Boolean.TryParse(ConfigurationManager.AppSettings["UseStat"],out _m_UseStat);
            }


            Log.DebugEcrire("On construit le cache synchro.", true);

            // The cache is filled once when the class is first used. A failure there is only
            // logged, leaving the dictionary empty or partly filled.
            BuildCache();
        }

        private static readonly object _s_objAdd = new object();

        /// <summary>
        /// Liste des applications connues
        /// </summary>
        public static List<string> KnowApplications { get; set; }

        /// <summary>
        /// Liste des applications avec leur identifiant
        /// </summary>
        public static Dictionary<string, string> CacheApplications { get; set;}
        

        /// <summary>
        /// Initialiser le cache
        /// </summary>
        public static void BuildCache()
        {
            try
            {
                Log.wsEcrire("On va construire le cache pour les applications.", Log.NIVEAULOG.ERROR);
                Log.DebugEcrire("On va construire le cache pour les applications.", true);

                
                // A new dictionary replaces the previous one, so calling BuildCache again drops
                // every entry added on demand.
                CacheApplications = new Dictionary<string, string>();

                // On se met en mode test si on appelle en debug
                SynWsFunctions.EnModeTest();

                // Récupératioin du IDNUM des applications
                var ds = ClassSQL.ExecuteAvecDataSet("SELECT APPLICATION,IDNUM FROM APPLICATIONS");

                if (ds != null && ds.Tables.Count>0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // Add throws on a duplicate APPLICATION value. The catch below logs it and
                        // leaves the cache holding only the rows read before the duplicate.
                        CacheApplications.Add(row["APPLICATION"].ToString(), row["IDNUM"].ToString());
                    }
                }
                
            }
            catch (Exception ex)
            {
                Log.wsEcrire(String.Format("Exception dans la construction le cache pour les applications : {0}", ex.Message+System.Environment.NewLine+ex.StackTrace), Log.NIVEAULOG.ERROR);
            }
        }


        /// <summary>
        /// Renoivent l'id de l'application
        /// </summary>
        /// <param name="application">Nom de l'application</param>
        /// <returns></returns>
        public static int GetIdNum(string application)
        {
            try
            {
                // Null or empty names return -1 without touching the cache or the database.
                if (string.IsNullOrEmpty(application)) return -1;

                lock (_s_objAdd)
                {
                    if (CacheApplications.ContainsKey(application))
                    {
                        Log.DebugEcrire(String.Format("On  connait  {0}, on le renvoit du dictionnaire.", application), true);
                        // on connait, on le renvoit du dictionnaire
                        return Int32.Parse(CacheApplications[application]);
                    }
                }

                // The key is checked again inside the lock because another thread may have added
                // it between the first check and taking the lock. Without this, Add would throw on
                // a duplicate key.
                lock (_s_objAdd)
                {

                    // on actualise le cache
                    if (!CacheApplications.ContainsKey(application))
                    {
                        Log.DebugEcrire(String.Format("On ne connait pas {0}, on va le charger en base", application), true);
                        // Single quotes are doubled so a name containing an apostrophe still
                        // matches. If several rows come back, only the first one is used.
                        var ds = ClassSQL.ExecuteAvecDataSet("SELECT APPLICATION,IDNUM FROM APPLICATIONS WHERE APPLICATION='"+application.Replace("'", "''")+"'");

                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count>0)
                        {
                            var id = ds.Tables[0].Rows[0]["IDNUM"].ToString();

                            // on l'ajoute 
                            Log.DebugEcrire(String.Format("On ajoute {0},{1} au cache", application, id), true);
                            CacheApplications.Add(application, id);
                            // Puis on le renvoit
                            return Int32.Parse(id);
                        }

                        // An application missing from the database is cached with "-1". Later
                        // calls then return -1 from the dictionary without querying the database
                        // again.
                        Log.DebugEcrire(String.Format("L'{0} n'est pas connu en BDD, on ajoute -1 comme IDNUM", application), true);
                        // on l'ajoute 
                        CacheApplications.Add(application, "-1");
                    }
                    else
                    {
                        // on l'avait ajouter entre temps, on le renvoit
                        return Int32.Parse(CacheApplications[application]);
                    }
                }

                // On met -1 dans tous les cas
                return -1;
            }
            catch (Exception ex)
            {
                Log.wsEcrire(String.Format("Exception dans GetIdNum pour les applications : {0}", ex.Message + System.Environment.NewLine + ex.StackTrace), Log.NIVEAULOG.ERROR);
                // Any failure, including an IDNUM that is not an integer, is logged and reported
                // as -1, like an unknown application.
                return -1;
            }
        }
        

    }
}
