/*
 * Holds one user's synchronization quotas (maximum and used counts for Vega, Mobile and VegaHome,
 * an options string, an up-to-date flag and an opening date) and reads and writes them in the
 * SYNCHRO_RIGHT table through ClassSQL. Add and UpdateFromDorsatix both call Exist first, which
 * looks the row up by USER_ID, to choose between inserting and updating. UpdateFromDorsatix then
 * targets the row by ID, so ID has to hold that row's value, for example as filled by
 * GetSynchroRight. GetSynchroRight turns result rows back into objects. Every query is built by
 * concatenating text, with string values passed through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using ElsaNor;
namespace syncom.Maintenance
{
    public class SynchroRight
    {
        #region Member

        /// <summary>
        /// These initial values are what Add writes for any property left unset: zero counts, empty
        /// strings, UpToDate true and DateTime.MinValue.
        /// </summary>
        [DataMember]
        private long m_en_ID = 0;
        [DataMember]
        private string m_str_User_ID = "";
        [DataMember]
        private Int16 m_en_Nb_Vega_Max = 0;
        [DataMember]
        private Int16 m_en_Nb_Vega_Used = 0;
        [DataMember]
        private Int16 m_en_Nb_Mobile_Max = 0;
        [DataMember]
        private Int16 m_en_Nb_Mobile_Used = 0;
        [DataMember]
        private string m_str_Options = "";
        [DataMember]
        private bool m_b_UpToDate = true;
        [DataMember]
        private DateTime m_DateOpenningRight = DateTime.MinValue;
        [DataMember]
        private Int16 m_en_Nb_VegaHome_Max = 0;
        [DataMember]
        private Int16 m_en_Nb_VegaHome_Used = 0;
        #endregion

        #region Propriétés

        public long ID
        {
            set { m_en_ID = value; }
            get { return m_en_ID; }
        }

        public string User_ID
        {
            set { m_str_User_ID = value; }
            get { return m_str_User_ID; }
        }

        public Int16 Nb_Vega_Max
        {
            set { m_en_Nb_Vega_Max = value; }
            get { return m_en_Nb_Vega_Max; }
        }

        public Int16 Nb_Vega_Used
        {
            set { m_en_Nb_Vega_Used = value; }
            get { return m_en_Nb_Vega_Used; }
        }

        public Int16 Nb_Mobile_Max
        {
            set { m_en_Nb_Mobile_Max = value; }
            get { return m_en_Nb_Mobile_Max; }
        }

        public Int16 Nb_Mobile_Used
        {
            set { m_en_Nb_Mobile_Used = value; }
            get { return m_en_Nb_Mobile_Used; }
        }

        public string Options
        {
            set { m_str_Options = value; }
            get { return m_str_Options; }
        }

        public bool UpToDate
        {
            set { m_b_UpToDate = value; }
            get { return m_b_UpToDate; }
        }

        public DateTime DateOpenningRight
        {
            set { m_DateOpenningRight = value; }
            get { return m_DateOpenningRight; }
        }

        public Int16 Nb_VegaHome_Max
        {
            set { m_en_Nb_VegaHome_Max = value; }
            get { return m_en_Nb_VegaHome_Max; }
        }

        public Int16 Nb_VegaHome_Used
        {
            set { m_en_Nb_VegaHome_Used = value; }
            get { return m_en_Nb_VegaHome_Used; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null becomes an empty string, so a null User_ID is stored and matched
        /// as ''.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public bool Add()
        {
            bool b_ok = false;

            // Inserts only when no row exists yet for User_ID. Otherwise it writes nothing and
            // returns true, so stored counts are kept as they are.
            if (!this.Exist())
            {
                StringBuilder query = new StringBuilder();

                query.Append("INSERT INTO SYNCHRO_RIGHT (USER_ID, NB_VEGA_MAX, NB_VEGA_USED,NB_MOBILE_MAX,NB_MOBILE_USED, NB_VEGAHOME_MAX, NB_VEGAHOME_USED,OPTIONS,UP_TO_DATE,DATE_OPENNING_RIGHT) VALUES (");
                query.Append("'" + EscapeSql(User_ID) + "',");
                query.Append(Nb_Vega_Max + ",");
                query.Append(Nb_Vega_Used + ",");
                query.Append(Nb_Mobile_Max + ",");
                query.Append(Nb_Mobile_Used + ",");
                query.Append(Nb_VegaHome_Max + ",");
                query.Append(Nb_VegaHome_Used + ",");                
                query.Append("'" + EscapeSql(Options) + "',");
                // bool.ToString gives "True" or "False", which GetSynchroRight reads back with
                // bool.Parse. The date uses the current culture's default format and is read back
                // with DateTime.Parse.
                query.Append("'" + UpToDate.ToString() + "',");
                query.Append("'" + DateOpenningRight + "');");

                b_ok = ClassSQL.Execute(query.ToString());
            }
            else
            {
                b_ok = true;
            }
            return b_ok;
        }

        public bool UpdateFromDorsatix()
        {
            bool b_ok = false;

            // For an existing user, only the three maximum counts, Options and UpToDate are
            // rewritten. The used counts and DateOpenningRight stay as stored.
            if (this.Exist())
            {
                StringBuilder query = new StringBuilder();

                query.Append("UPDATE SYNCHRO_RIGHT SET NB_VEGA_MAX=");
                query.Append(this.Nb_Vega_Max);
                query.Append(",NB_MOBILE_MAX=");
                query.Append(this.Nb_Mobile_Max);
                query.Append(",NB_VEGAHOME_MAX=");
                query.Append(this.Nb_VegaHome_Max);
                query.Append(",OPTIONS='");
                query.Append(EscapeSql(this.Options));
                query.Append("',UP_TO_DATE='");
                query.Append(this.UpToDate);
                // The row is selected by ID, not by the User_ID that Exist checked. With the
                // default ID of 0, the statement only touches a row whose ID is 0.
                query.Append("' WHERE ID=");
                query.Append(this.ID);

                b_ok = ClassSQL.Execute(query.ToString());
            }
            else
            {
                // A user with no row yet falls back to Add, which also writes the used counts and
                // DateOpenningRight from this object.
                b_ok = this.Add();
            }
            return b_ok;
        }

        public bool Exist()
        {
            bool b_ok = false;

            // Any count above zero means the user exists, so several rows for the same User_ID
            // still give true.
            if (ClassSQL.NbEnreg("SELECT COUNT(ID) FROM SYNCHRO_RIGHT WHERE USER_ID ='" + EscapeSql(User_ID) + "';") > 0)
            {
                b_ok = true;
            }

            return b_ok;
        }

        public static List<SynchroRight> GetSynchroRight(string _IdUser = "")
        {
            List<SynchroRight> l_right = new List<SynchroRight>();

            string s_query = "SELECT ID,USER_ID, NB_VEGA_MAX, NB_VEGA_USED,NB_MOBILE_MAX,NB_MOBILE_USED, NB_VEGAHOME_MAX, NB_VEGAHOME_USED,OPTIONS,UP_TO_DATE,DATE_OPENNING_RIGHT FROM SYNCHRO_RIGHT ";
            string s_condition = " WHERE USER_ID='" + EscapeSql(_IdUser) + "';";

            // A null or empty _IdUser leaves out the WHERE clause, and every row in the table is
            // returned. s_condition is built either way but is only appended when a user is given.
            if (!String.IsNullOrEmpty(_IdUser))
            {
                s_query += s_condition;
            }

            var ds_result = ClassSQL.ExecuteAvecDataSet(s_query);

            // If the first table has no rows, the empty list is returned.
            if (ds_result.Tables.Count > 0 && ds_result.Tables[0].Rows.Count > 0)
            {
                SynchroRight right = new SynchroRight();

                for (int i = 0; i < ds_result.Tables[0].Rows.Count; i++)
                {
                    right = new SynchroRight();
                    // A NULL column gives an empty string from ToString, so the Parse calls below
                    // throw on it. Nothing is caught here, so the exception reaches the caller and
                    // no partial list is returned.
                    right.ID = long.Parse(ds_result.Tables[0].Rows[i]["ID"].ToString());
                    right.User_ID = ds_result.Tables[0].Rows[i]["USER_ID"].ToString();
                    right.Nb_Vega_Max = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_VEGA_MAX"].ToString());
                    right.Nb_Vega_Used = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_VEGA_USED"].ToString());
                    right.Nb_Mobile_Max = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_MOBILE_MAX"].ToString());
                    right.Nb_Mobile_Used = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_MOBILE_USED"].ToString());
                    right.Nb_VegaHome_Max = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_VEGAHOME_MAX"].ToString());
                    right.Nb_VegaHome_Used = Int16.Parse(ds_result.Tables[0].Rows[i]["NB_VEGAHOME_USED"].ToString());    
                    right.Options = ds_result.Tables[0].Rows[i]["OPTIONS"].ToString();
                    right.UpToDate = bool.Parse(ds_result.Tables[0].Rows[i]["UP_TO_DATE"].ToString());
                    right.DateOpenningRight = DateTime.Parse(ds_result.Tables[0].Rows[i]["DATE_OPENNING_RIGHT"].ToString());
                    l_right.Add(right);
                }
            }
            return l_right;
        }
        #endregion
    }
}
