/*
 * Maps a workstation record between the POSTES table, its link tables (LICENCE_POSTES, PS_POSTES,
 * APPLICATIONS_BY_POSTE) and a serializable object. The static finders run a SELECT and turn each
 * row into a Poste through GetPostes, which then runs two more queries to fill the licence and
 * application lists. The instance methods key on MontparnasseGuid. Exist looks the row up and
 * stores its ID in m_id, and Load refreshes the scalar fields from the database. InsertInBDD and
 * UpdateInBDD write the POSTES row and then its link rows keyed on m_id, and Delete removes the
 * link rows before the POSTES row. Names, prefixes, licences, PS and application values are quoted
 * after EscapeSql doubles their single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Data;
using System.Windows.Forms;

namespace syncom.Maintenance
{
    /// <summary>
    /// stocke les information d'un poste de travail
    /// </summary>
    [DataContract]
    public class Poste
    {

        /// <summary>
        /// Database ID of the POSTES row, 0 until known; Exist and InsertInBDD overwrite it, and
        /// each link-table insert in InsertInBDD and UpdateInBDD uses it as the poste key. The
        /// DataMember attributes sit on the private fields, so the data contract carries the fields
        /// themselves rather than the properties.
        /// </summary>
        [DataMember]
        private long m_id = 0;
        [DataMember]
        private long m_idSite = 0;
        /// <summary>
        /// Created up front so GetPostes can set EligibilityReport.Id directly on a new Poste
        /// without creating the report first.
        /// </summary>
        [DataMember]
        private EligibilityReport m_eligibilityReport = new EligibilityReport();
        /// <summary>
        /// Identity key for Exist, Load, UpdateInBDD, Delete and the ...IsJoin checks; while it is
        /// Guid.Empty, Load and Delete return without running any SQL.
        /// </summary>
        [DataMember]
        private Guid m_montparnasseGuid = Guid.Empty;
        [DataMember]
        private string m_montparnasseName = "";
        /// <summary>
        /// Concatenated into SQL through DateTime's default string form on insert and update, and
        /// read back with DateTime.Parse in GetPostes.
        /// </summary>
        [DataMember]
        private DateTime m_DateLastConnection = DateTime.MinValue;
        [DataMember]
        private bool m_master = false;
        /// <summary>
        /// Stored as a byte, so byte.Parse in GetPostes throws for a NBAPPLICATION value outside 0
        /// to 255.
        /// </summary>
        [DataMember]
        private byte m_nbApplication = 0;
        [DataMember]
        private string m_prefixe = "";

        [DataMember]
        private int m_nbMessageLocalSend = 0;
        [DataMember]
        private int m_nbMessageLocalReceive = 0;

        /// <summary>
        /// GetPostes fills ListLicences and ListApplications from their link tables; ListPS is only
        /// written out to PS_POSTES by InsertInBDD and UpdateInBDD and is never read back here.
        /// </summary>
        [DataMember]
        private List<string> m_ListLicences = new List<string>();
        [DataMember]
        private List<string> m_ListPS = new List<string>();
        [DataMember]
        private List<string> m_ListApplications = new List<string>();


        public long Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
        public long IdSite
        {
            get { return m_idSite; }
            set { m_idSite = value; }
        }
        public EligibilityReport EligibilityReport
        {
            get { return m_eligibilityReport; }
            set { m_eligibilityReport = value; }
        }
        public Guid MontparnasseGuid
        {
            get { return m_montparnasseGuid; }
            set { m_montparnasseGuid = value; }
        }
        public string MontparnasseName
        {
            get { return m_montparnasseName; }
            set { m_montparnasseName = value; }
        }
        public DateTime DateLastConnection
        {
            get { return m_DateLastConnection; }
            set { m_DateLastConnection = value; }
        }

        public bool Master
        {
            get { return m_master; }
            set { m_master = value; }
        }
        public byte NbApplication
        {
            get { return m_nbApplication; }
            set { m_nbApplication = value; }
        }
        public string Prefixe
        {
            get { return m_prefixe; }
            set { m_prefixe = value; }
        }
        public int NbMessageLocalSend
        {
            get { return m_nbMessageLocalSend; }
            set { m_nbMessageLocalSend = value; }
        }
        public int NbMessageLocalReceive
        {
            get { return m_nbMessageLocalReceive; }
            set { m_nbMessageLocalReceive = value; }
        }

        public List<string> ListLicences
        {
            get { return m_ListLicences; }
            set { m_ListLicences = value; }
        }
        public List<string> ListPS
        {
            get { return m_ListPS; }
            set { m_ListPS = value; }
        }

        public List<string> ListApplications
        {
            get { return m_ListApplications; }
            set { m_ListApplications = value; }
        }

        /// <summary>
        /// Retourne la liste des licence associé
        /// </summary>
        public string Licences
        {
            // The separator is added only once the builder already holds text: ["A","B"] gives
            // "A;B", an empty list gives "", and ["", "B"] gives "B" because the empty first entry
            // leaves the builder empty.
            get
            {
                StringBuilder _ret = new StringBuilder();
                foreach (string inter in m_ListLicences)
                {
                    if (_ret.Length > 0)
                    {
                        _ret.Append(";");
                    }
                    _ret.Append(inter);
                }
                return _ret.ToString();
            }
        }

        public string Applications
        {
            // Same join as Licences, over the application identifiers, e.g. ["12","15"] gives
            // "12;15".
            get
            {
                StringBuilder _ret = new StringBuilder();
                foreach (string inter in m_ListApplications)
                {
                    if (_ret.Length > 0)
                    {
                        _ret.Append(";");
                    }
                    _ret.Append(inter);
                }
                return _ret.ToString();
            }
        }

        /// <summary>
        /// constructeur
        /// </summary>
        public Poste()
        {

        }

        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="montparnasseGuid"></param>
        public Poste(string montparnasseGuid)
        {
            // The Guid constructor throws when the text is not a GUID; all other fields keep their
            // defaults until Exist or Load fills them.
            m_montparnasseGuid = new Guid(montparnasseGuid);
        }

        /// <summary>
        /// Echappe une valeur texte avant de l'inclure dans une requête
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSql(string _value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // l'an becomes l''an; null stays null, which then concatenates as empty text.
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Converti un datarow en poste, values sont "ID","IDSITE","IDELIGIBILITYREPORT","MONTPARNASSEGUID","MONTPARNASSENAME","DATELASTCONNECTION","MASTER","NBAPPLICATION","PREFIXE","NBMESSAGELOCALTOSEND","NBMESSAGELOCALTORECEIVE"
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        public static Poste GetPostes(System.Data.DataRow _row)
        {
            // Each column is read through ToString and parsed, so a DBNull or malformed numeric,
            // date, GUID or boolean value throws from its Parse call, while DBNull in
            // MONTPARNASSENAME or PREFIXE becomes "". The row must carry every column named in the
            // summary.
            Poste _post = new Poste();
            _post.Id = long.Parse(_row["ID"].ToString());
            _post.IdSite = long.Parse(_row["IDSITE"].ToString());
            // Only the report's Id is read from the row; no other member of the EligibilityReport
            // is filled here.
            _post.EligibilityReport.Id = long.Parse(_row["IDELIGIBILITYREPORT"].ToString());
            _post.MontparnasseGuid = new Guid(_row["MONTPARNASSEGUID"].ToString());
            _post.MontparnasseName = _row["MONTPARNASSENAME"].ToString();
            _post.DateLastConnection = DateTime.Parse(_row["DATELASTCONNECTION"].ToString());
            // bool.Parse accepts only true/false text (any case), so a column that yields "1" or
            // "0" as text throws here.
            _post.Master = bool.Parse(_row["MASTER"].ToString());
            _post.NbApplication = byte.Parse(_row["NBAPPLICATION"].ToString());
            _post.Prefixe = _row["PREFIXE"].ToString();
            _post.NbMessageLocalSend = int.Parse(_row["NBMESSAGELOCALTOSEND"].ToString());
            _post.NbMessageLocalReceive = int.Parse(_row["NBMESSAGELOCALTORECEIVE"].ToString());


            //licence associée à ce poste
            System.Data.DataSet _dataset = ElsaNor.ClassSQL.ExecuteAvecDataSet("SELECT LICENCE FROM LICENCE_POSTES WHERE IDPOSTE=" + _post.Id);
            // A null or table-less result leaves ListLicences empty instead of failing; the same
            // guard is repeated for the application query below.
            if (_dataset != null && _dataset.Tables != null && _dataset.Tables.Count > 0)
            {
                foreach (System.Data.DataRow _r in _dataset.Tables[0].Rows)
                {
                    _post.ListLicences.Add(_r["LICENCE"].ToString());
                }
            }

            //application associée à ce poste
            _dataset = ElsaNor.ClassSQL.ExecuteAvecDataSet("SELECT ID_APPLICATION FROM APPLICATIONS_BY_POSTE WHERE ID_POSTE=" + _post.Id);
            if (_dataset != null && _dataset.Tables != null && _dataset.Tables.Count > 0)
            {
                foreach (System.Data.DataRow _r in _dataset.Tables[0].Rows)
                {
                    _post.ListApplications.Add(_r["ID_APPLICATION"].ToString());
                }
            }


            return _post;
        }

        /// <summary>
        /// Permet de mettre à jour le nombre de messages locaux à envoyer et à recevoir d'un poste
        /// </summary>
        /// <param name="_montparnasse"></param>
        /// <param name="_messagesend"></param>
        /// <param name="_messagereceive"></param>
        /// <returns></returns>
        public static bool UpdateMessage(string _montparnasse, int _messagesend, int _messagereceive)
        {
            // Matches MONTPARNASSEGUID as quoted text, so every POSTES row with that GUID gets
            // both counters; the return value is whatever ClassSQL.Execute reports.
            string sqlCmd = "UPDATE POSTES SET NBMESSAGELOCALTOSEND=" + _messagesend + ",NBMESSAGELOCALTORECEIVE=" + _messagereceive + "\r\n                WHERE MONTPARNASSEGUID='" + EscapeSql(_montparnasse) + "'";
            return ElsaNor.ClassSQL.Execute(sqlCmd);
        }

        /// <summary>
        /// retourne la liste des poestes ayant une licence donnée 
        /// </summary>
        /// <param name="_licence"></param>
        /// <param name="withoutApplication"> Permet swi on recupère tous les poste des la licence sans savoir si il y a des application dans cette licence, ou au contraire
        /// on extrait que les poste qui on une application dans cette licence </param>
        /// <returns></returns>
        public static List<Poste> GetPosteByLicence(string _licence,bool withoutApplication = true)
        {
            List<Poste> _ret = new List<Poste>();
            // Default form: every poste listed in LICENCE_POSTES for the licence, whether or not
            // it has applications.
            string commandSql = "SELECT ID,IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE\r\n                    FROM POSTES WHERE ID IN (SELECT IDPOSTE FROM LICENCE_POSTES WHERE LICENCE='" + EscapeSql(_licence) + "')";
            // With withoutApplication false, the inner join with APPLICATIONS_BY_POSTE keeps only
            // postes that have at least one application row.
            if (!withoutApplication)
            {
                commandSql = @"SELECT POSTES.ID,IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE
FROM POSTES
INNER JOIN APPLICATIONS_BY_POSTE as AbP ON AbP.ID_POSTE = POSTES.ID
WHERE POSTES.ID IN (SELECT IDPOSTE FROM LICENCE_POSTES WHERE LICENCE='" + EscapeSql(_licence) + "') \r\nAND AbP.ID IS NOT NULL";
            }
            // Each row is converted by GetPostes, which adds the licence and application queries
            // for that poste; a query returning no rows gives an empty list.
            foreach (System.Data.DataRow _row in ElsaNor.ClassSQL.ExecuteAvecDataSet(commandSql).Tables[0].Rows)
            {
                _ret.Add(GetPostes(_row));

            }
            return _ret;
        }

        /// <summary>
        /// Retourne la liste de tous les postes enregistré dans la base
        /// </summary>
        /// <returns></returns>
        public static List<Poste> GetAllPoste()
        {
            List<Poste> _ret = new List<Poste>();
            // Same row-to-Poste path as GetPosteByLicence but unfiltered, so the number of queries
            // grows by two for each stored poste.
            foreach (System.Data.DataRow _row in ElsaNor.ClassSQL.ExecuteAvecDataSet("SELECT ID,IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE\r\n                    FROM POSTES").Tables[0].Rows)
            {
                _ret.Add(GetPostes(_row));

            }
            return _ret;
        }

        /// <summary>
        /// retourne le poste associé à une application donnée
        /// </summary>
        /// <param name="_application"></param>
        /// <returns></returns>
        public static Poste GetPosteByApplication(string _application)
        {
            
            // When several postes are linked to the application, only the first returned row is
            // turned into a Poste.
            System.Data.DataSet ds = ElsaNor.ClassSQL.ExecuteAvecDataSet("SELECT ID,IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE\r\n                    FROM POSTES WHERE ID IN (SELECT ID_POSTE FROM APPLICATIONS_BY_POSTE WHERE ID_APPLICATION='" + EscapeSql(_application) + "')");
            // Null means either no result table or no matching poste, so callers must test for it.
            if(ds.Tables.Count==0) { return null; }
            if (ds.Tables[0].Rows.Count == 0) { return null; }
            else { return GetPostes(ds.Tables[0].Rows[0]); }
        }
        

        /// <summary>
        /// Vérifie que le poste à une GUID et qu'il existe bien dans la base de donnée
        /// </summary>
        /// <returns></returns>
        public bool Exist()
        {
            bool _exist = false;

            // The GUID goes into the query in its default hyphenated form inside quotes, the same
            // form InsertInBDD writes.
            string _cmdsql = "SELECT ID FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "'";

            try
            {
                // The rows come back as object arrays, and only the first column of the first row
                // is used.
                List<object[]> _retRequest = ElsaNor.ClassSQL.ExecuteAvecRetour(_cmdsql);

                if (_retRequest != null && _retRequest.Count > 0)
                {
                    // m_id is assigned before the > 0 test, so even a non-positive ID replaces the
                    // current value; Load and UpdateInBDD then work with this value.
                    m_id = long.Parse(_retRequest[0][0].ToString());
                    if (m_id > 0)
                    {
                        _exist = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, including a non-numeric ID, is logged at error level and reported
                // as not existing.
                _exist = false;
                BravaTor.Log.wsEcrire(ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
            }

            return _exist;
        }

        /// <summary>
        /// Writes the POSTES row first and then one link row per licence, PS and application entry.
        /// IDELIGIBILITYREPORT comes from EligibilityReport.Id and MASTER is stored as the text of
        /// m_master.ToString(). Returns true only if every statement ran without an exception.
        /// </summary>
        public bool InsertInBDD()
        {
            string _sqlCmd = "";

            try
            {
                _sqlCmd = "INSERT INTO POSTES(IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE) \r\n            VALUES(" + m_idSite + " ," + this.EligibilityReport.Id + ",'" + m_montparnasseGuid + "','" + EscapeSql(m_montparnasseName) + "','" + m_DateLastConnection + "','" + m_master.ToString() + "'," + m_nbApplication + ",'" + EscapeSql(m_prefixe) + "'," + m_nbMessageLocalSend + "," + m_nbMessageLocalReceive + ");";
                // m_id takes ExecuteScalar's result for the insert, and it must be set before the
                // loops below because every link row uses it as IDPOSTE or ID_POSTE.
                m_id = ElsaNor.ClassSQL.ExecuteScalar(_sqlCmd);

                //on insert les lien avec les licence
                foreach (string _licence in m_ListLicences)
                {
                    // One LICENCE_POSTES insert per list entry with no existence check, so a value
                    // listed twice is inserted twice; UpdateInBDD checks LicenseIsJoin first.
                    _sqlCmd = "INSERT INTO LICENCE_POSTES(LICENCE,IDPOSTE) VALUES ('" + EscapeSql(_licence) + "'," + m_id + ")";
                    ElsaNor.ClassSQL.Execute(_sqlCmd);
                }

                //ensuite on insert les lien avec les PS
                foreach (string _ps in m_ListPS)
                {
                    _sqlCmd = "INSERT INTO PS_POSTES(PS,IDPOSTE) VALUES ('" + EscapeSql(_ps) + "'," + m_id + ")";
                    ElsaNor.ClassSQL.Execute(_sqlCmd);
                }

                //on insere les application
                if (m_ListApplications != null)
                {
                    foreach (string ap in m_ListApplications)
                    {
                        // ID_APPLICATION is written as quoted text, matching the string
                        // comparisons in ApplicationIsJoin and GetPosteByApplication.
                        _sqlCmd = @"INSERT INTO APPLICATIONS_BY_POSTE (ID_APPLICATION,ID_POSTE)
                            VALUES  ('" + EscapeSql(ap) + "'," + m_id + ")";
                        ElsaNor.ClassSQL.Execute(_sqlCmd);
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the remaining inserts; statements already run before
                // it are not undone by this method.
                BravaTor.Log.wsEcrire(ex.Message + Environment.NewLine+ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// met à jour les information générale du poste
        /// </summary>
        /// <returns></returns>
        public bool UpdateInBDD()
        {
            try
            {
                // IDELIGIBILITYREPORT is rewritten only when the report has a positive Id; with Id
                // 0 the fragment stays empty, the column is left out of the SET list and its
                // stored value is kept.
                string _idelibilityreport = "";
                if (this.EligibilityReport.Id > 0)
                {
                    _idelibilityreport = ",IDELIGIBILITYREPORT=" + this.EligibilityReport.Id;
                }

                // The row is found by MONTPARNASSEGUID, not m_id, and IDSITE is not part of this
                // statement, so the site of a poste never changes here.
                string _sqlCmd = "UPDATE POSTES SET MONTPARNASSENAME='" + EscapeSql(m_montparnasseName) + "'" + _idelibilityreport + ",DATELASTCONNECTION='" + m_DateLastConnection + "',\r\n                MASTER = '" + m_master.ToString() + "',NBAPPLICATION =" + m_nbApplication + ",PREFIXE ='" + EscapeSql(m_prefixe) + "',NBMESSAGELOCALTOSEND=" + m_nbMessageLocalSend + ",NBMESSAGELOCALTORECEIVE=" + m_nbMessageLocalReceive + "\r\n                WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "'";
                // The boolean from Execute is not checked; the link inserts run anyway, and the
                // method returns true unless an exception is thrown.
                ElsaNor.ClassSQL.Execute(_sqlCmd);


                //on insert les liens avec les licence
                foreach (string _licence in m_ListLicences)
                {
                    // Links are only added, never removed. LicenseIsJoin checks each entry against
                    // the GUID's row, and new rows use m_id, which must already hold that row's
                    // ID, for example after Exist or Load.
                    if (!LicenseIsJoin(_licence))
                    {
                        _sqlCmd = "INSERT INTO LICENCE_POSTES(LICENCE,IDPOSTE) VALUES ('" + EscapeSql(_licence) + "'," + m_id + ")";
                        ElsaNor.ClassSQL.Execute(_sqlCmd);
                    }
                }

                //ensuite on insert les lien avec les PS
                foreach (string _ps in m_ListPS)
                {
                    // Same add-only rule for PS links, checked through PSIsJoin.
                    if (!PSIsJoin(_ps))
                    {
                        _sqlCmd = "INSERT INTO PS_POSTES(PS,IDPOSTE) VALUES ('" + EscapeSql(_ps) + "'," + m_id + ")";
                        ElsaNor.ClassSQL.Execute(_sqlCmd);
                    }
                }

                //on insere les application
                if (m_ListApplications != null)
                {
                    foreach (string ap in m_ListApplications)
                    {
                        // Same add-only rule for application links, checked through
                        // ApplicationIsJoin.
                        if (!ApplicationIsJoin(ap))
                        {
                            _sqlCmd = @"INSERT INTO APPLICATIONS_BY_POSTE (ID_APPLICATION,ID_POSTE)
                            VALUES  ('" + EscapeSql(ap) + "'," + m_id + ")";
                            ElsaNor.ClassSQL.Execute(_sqlCmd);
                        }   
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged at error level; link rows inserted before the exception remain, and the
                // caller only sees false.
                BravaTor.Log.wsEcrire(ex.Message + Environment.NewLine+ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Permet d'obtenir les information d'un poste
        /// </summary>
        public void Load()
        {
            if (m_montparnasseGuid == Guid.Empty) { return; }    // la guid du poste est pas definit on ne peut rien faire

            //on verrifit que le poste existe
            if (!Exist()) return;

            // Exist has just refreshed m_id, so the OR clause reaches the poste's row by GUID or
            // by ID, and only the first returned row is used.
            string _getinformation = "SELECT ID,IDSITE,IDELIGIBILITYREPORT,MONTPARNASSEGUID,MONTPARNASSENAME,DATELASTCONNECTION,MASTER,NBAPPLICATION,PREFIXE,NBMESSAGELOCALTOSEND,NBMESSAGELOCALTORECEIVE\r\n                    FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "' OR ID=" + m_id;
            DataSet _tabResult = ElsaNor.ClassSQL.ExecuteAvecDataSet(_getinformation);

            // A null DataSet leaves the object as it was.
            if (_tabResult == null) { return; }
            // GetPostes also loads fresh licence and application lists, but only scalar fields are
            // copied below, so ListLicences, ListPS and ListApplications keep their current
            // contents.
            Poste _poste = GetPostes(_tabResult.Tables[0].Rows[0]);

            //on transfere les modfi
            Id = _poste.Id;
            IdSite = _poste.IdSite;
            // The whole EligibilityReport object is replaced by the one GetPostes created, which
            // carries only the stored Id.
            this.EligibilityReport = _poste.EligibilityReport;
            DateLastConnection = _poste.DateLastConnection;
            MontparnasseGuid = _poste.MontparnasseGuid;
            MontparnasseName = _poste.MontparnasseName;
            Master = _poste.Master;
            NbApplication = _poste.NbApplication;
            Prefixe = _poste.Prefixe;
            NbMessageLocalReceive = _poste.NbMessageLocalReceive;
            NbMessageLocalSend = _poste.NbMessageLocalSend;

        }

        /// <summary>
        /// Supprime le poste de la base de donnée
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            //vérification sur la guid
            if (m_montparnasseGuid == Guid.Empty
                || this.Id <= 0)
            {
                // Nothing to delete counts as success: an empty GUID or an Id of 0 or less returns
                // true without SQL, so Id must be set first, e.g. by Exist or Load.
                return true;
            }

            //suppresison des réference dans les application
            ElsaNor.ClassSQL.Execute("DELETE LICENCE_POSTES WHERE IDPOSTE=(SELECT ID FROM POSTES  WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "')");
            // Like the licence links just above, application links are removed before the POSTES
            // row, because both deletes find the poste ID through a subquery on that row, which no
            // longer matches once it is gone. PS_POSTES rows are not deleted by this method.
            ElsaNor.ClassSQL.Execute("DELETE APPLICATIONS_BY_POSTE WHERE ID_POSTE=(SELECT ID FROM POSTES  WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "')");

            // Only this last Execute result is returned; failures of the two link deletes are not
            // reported.
            return ElsaNor.ClassSQL.Execute("DELETE FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "'");


        }



        /// <summary>
        /// Vérifi si une licenses est associé à un poste
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        private bool LicenseIsJoin(string _licence)
        {
            bool _ret = false;

            // The poste ID is found by a subquery on the GUID instead of m_id, so the check works
            // before m_id is known; a null or empty result means no link.
            List<object[]> _liste = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM LICENCE_POSTES WHERE LICENCE ='" + EscapeSql(_licence) + "' AND IDPOSTE = (SELECT ID FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "')");
            if (_liste != null && _liste.Count > 0)
            {
                _ret = true;
            }

            return _ret;
        }

        /// <summary>
        /// vérifi si une applcation est associé au poste
        /// </summary>
        /// <param name="Application"></param>
        /// <returns></returns>
        private bool ApplicationIsJoin(string Application)
        {
            bool _ret = false;

            // Same check against APPLICATIONS_BY_POSTE, with ID_APPLICATION compared as text.
            List<object[]> _liste = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM APPLICATIONS_BY_POSTE WHERE ID_APPLICATION ='" + EscapeSql(Application) + "' AND ID_POSTE = (SELECT ID FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "')");
            if (_liste != null && _liste.Count > 0)
            {
                _ret = true;
            }

            return _ret;
        }


        /// <summary>
        /// Vérifi si un PS est associé au poste
        /// </summary>
        /// <param name="_ps"></param>
        /// <returns></returns>
        private bool PSIsJoin(string _ps)
        {
            bool _ret = false;

            // Same check against PS_POSTES for the given PS value.
            List<object[]> _liste = ElsaNor.ClassSQL.ExecuteAvecRetour("SELECT * FROM PS_POSTES WHERE PS ='" + EscapeSql(_ps) + "' AND IDPOSTE = (SELECT ID FROM POSTES WHERE MONTPARNASSEGUID='" + m_montparnasseGuid + "')");
            if (_liste != null && _liste.Count > 0)
            {
                _ret = true;
            }

            return _ret;
        }
    }
}
