/*
 * Represents a reserved GUID row in the RESERVATION_GUID table, keyed by the pair of licence and
 * GUID. Insert writes the row only when Exist finds no row with that pair, and Delete removes rows
 * by the same pair. The static readers build instances from the ID, LICENCE, GUID, PREFIXE and
 * USED columns and set Software to a fixed label. GetFirstReservationApplication picks the first
 * unused row for a licence, and DoUse then marks that GUID as used. Application joins GUID,
 * software and licence into one caret-separated key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace syncom.Maintenance
{
    public class Reservation_RemoteApplication
    {
        #region "declaration de variable"

        /// <summary>
        /// Stays -1 until a reader fills it, and Insert does not set it, so -1 after
        /// GetFirstReservationApplication means no unused row was found.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private long m_ID = -1;
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string m_Licence = "";
        [System.Runtime.Serialization.DataMemberAttribute()]
        private Guid m_guid = Guid.Empty;
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string m_Prefixe = "";
        /// <summary>
        /// Written as the text of Used.ToString() on insert and read back with bool.Parse.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool m_Used = false;
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string m_Software = "";

        #endregion

        #region Properties

        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public string Licence
        {
            get { return m_Licence; }
            set { m_Licence = value; }
        }
        public Guid Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }
        public string Prefixe
        {
            get { return m_Prefixe; }
            set { m_Prefixe = value; }
        }
        public bool Used
        {
            get { return m_Used; }
            set { m_Used = value; }
        }
        public string Software
        {
            get { return m_Software; }
            set { m_Software = value; }
        }

        public string Application
        {
            get
            {
                // Joins the default hyphenated GUID text, Software and Licence with '^', e.g. GUID
                // G, Software S and Licence L give "G^S^L".
                return Guid.ToString() + "^" + Software + "^" + Licence;
            }
        }


        #endregion

        /// <summary>
        /// Constructeur
        /// </summary>
        public Reservation_RemoteApplication()
        {

        }

        /// <summary>
        /// Echappe une valeur texte avant de l'inclure dans une requête
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSql(string _value)
        {
            // Doubles single quotes, e.g. l'an becomes l''an; null stays null and concatenates as
            // empty text.
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Insert la reservation dans la base
        /// </summary>
        /// <returns></returns>
        public bool Insert()
        {
            // A row with the same licence and GUID counts as present, and Insert then returns true
            // without writing, so the Prefixe and Used of an existing row are not updated; ID is
            // not filled in after an insert.
            if (!Exist())
            {
                StringBuilder _line = new StringBuilder();

                _line.Append("INSERT INTO RESERVATION_GUID (LICENCE, GUID, PREFIXE,USED) VALUES (");
                _line.Append("'" + EscapeSql(Licence) + "',");
                _line.Append("'" + Guid + "',");
                _line.Append("'" + EscapeSql(Prefixe) + "',");
                _line.Append("'" + Used.ToString() + "');");

                return ElsaNor.ClassSQL.Execute(_line.ToString());
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Si l'enregistreemnt existe deja
        /// </summary>
        /// <returns></returns>
        public bool Exist()
        {
            // NbEnreg returns the count of rows with this licence and GUID, and any count above
            // zero means the reservation exists.
            string _cmdSql = "SELECT COUNT(ID) FROM RESERVATION_GUID WHERE LICENCE ='" + EscapeSql(Licence) + "' AND GUID='" + Guid + "';";
            long _nbEnreg = ElsaNor.ClassSQL.NbEnreg(_cmdSql);
            if (_nbEnreg > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool Delete()
        {
            // Removes every row matching the licence and GUID pair, the same key that Exist and
            // Insert use.
            string _cmdSql = "DELETE FROM RESERVATION_GUID WHERE LICENCE ='" + EscapeSql(Licence) + "' AND GUID='" + Guid + "';";
            return ElsaNor.ClassSQL.Execute(_cmdSql);
        }

        /// <summary>
        /// Obtient le premier enregistrement liogiciel bureau a affilier
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        public static Reservation_RemoteApplication GetFirstReservationApplication(string _licence)
        {
            try
            {
                Reservation_RemoteApplication _remoteApp = new Reservation_RemoteApplication();

                // Takes one unused row (USED=0) for the licence, choosing the smallest PREFIXE in
                // the column's sort order.
                string _cmdSql = "SELECT TOP(1) ID,LICENCE,GUID,PREFIXE,USED FROM RESERVATION_GUID WHERE LICENCE ='" + EscapeSql(_licence) + "' AND USED=0 ORDER BY PREFIXE ASC";

                System.Data.DataSet _retours = ElsaNor.ClassSQL.ExecuteAvecDataSet(_cmdSql);
                // With no table or no row the fresh instance is still returned, with ID -1 and
                // Guid.Empty, so callers can tell "nothing reserved" apart from a real row; null
                // is returned only after a logged exception.
                if (_retours.Tables.Count > 0)
                {
                    if (_retours.Tables[0].Rows.Count > 0)
                    {
                        _remoteApp.ID = long.Parse(_retours.Tables[0].Rows[0]["ID"].ToString());
                        _remoteApp.Licence = _retours.Tables[0].Rows[0]["LICENCE"].ToString();
                        // Software is not read from the table; every reservation read here gets
                        // the same fixed label.
                        _remoteApp.Software = "VEGA5";
                        _remoteApp.Guid = new Guid(_retours.Tables[0].Rows[0]["GUID"].ToString());
                        _remoteApp.Prefixe = _retours.Tables[0].Rows[0]["PREFIXE"].ToString();
                        _remoteApp.Used = bool.Parse(_retours.Tables[0].Rows[0]["USED"].ToString());

                        return _remoteApp;
                    }
                }

                return _remoteApp;
            }
            catch (Exception ex)
            {
                BravaTor.Log.wsEcrire("GetFirstReservationApplication : " + ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
                return null;
            }
        }

        /// <summary>
        /// Obtient le reservation pour une license donnée
        /// </summary>
        /// <param name="_licence"></param>
        /// <returns></returns>
        public static List<Reservation_RemoteApplication> GetAllReservationApplication(string _licence)
        {
            List<Reservation_RemoteApplication> _ret = new List<Reservation_RemoteApplication>();

            string _cmdSql = "SELECT ID,LICENCE,GUID,PREFIXE,USED FROM RESERVATION_GUID";
            string _personnal = " WHERE LICENCE ='" + EscapeSql(_licence) + "'";

            // The WHERE clause is added only for a non-empty licence, so null or "" returns every
            // reservation.
            if (!string.IsNullOrEmpty(_licence))
            { _cmdSql += _personnal; }

            System.Data.DataSet _retours = ElsaNor.ClassSQL.ExecuteAvecDataSet(_cmdSql);

            // An empty result gives an empty list; this method has no catch, so exceptions from
            // the query or the parsing reach the caller.
            if (_retours.Tables.Count > 0 && _retours.Tables[0].Rows.Count > 0)
            {
                for (int idReserv = 0; idReserv < _retours.Tables[0].Rows.Count; idReserv++)
                {
                    Reservation_RemoteApplication _remoteApp = new Reservation_RemoteApplication();
                    _remoteApp.ID = long.Parse(_retours.Tables[0].Rows[idReserv]["ID"].ToString());
                    _remoteApp.Licence = _retours.Tables[0].Rows[idReserv]["LICENCE"].ToString();
                    _remoteApp.Software = "VEGA5";
                    _remoteApp.Guid = new Guid(_retours.Tables[0].Rows[idReserv]["GUID"].ToString());
                    _remoteApp.Prefixe = _retours.Tables[0].Rows[idReserv]["PREFIXE"].ToString();
                    _remoteApp.Used = bool.Parse(_retours.Tables[0].Rows[idReserv]["USED"].ToString());

                    _ret.Add(_remoteApp);
                }
            }

            return _ret;

        }

        /// <summary>
        /// Permet d'indiquer que l'on à utilisé cette reservation de GUID
        /// </summary>
        /// <returns></returns>
        public bool DoUse()
        {
            // For an empty GUID nothing is updated and true is returned, so calling DoUse on the
            // empty result of GetFirstReservationApplication does nothing.
            if (m_guid != Guid.Empty)
            {
                // Matches on GUID alone, so every row with that GUID is marked used whatever its
                // licence; the in-memory Used flag is not changed.
                return ElsaNor.ClassSQL.Execute("UPDATE RESERVATION_GUID SET USED = 1 WHERE GUID ='" + m_guid + "'");
            }
            else
            {
                return true;
            }
        }
    }
}
