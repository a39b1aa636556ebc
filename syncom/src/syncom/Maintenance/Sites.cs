using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Data;

namespace syncom.Maintenance
{
    /// <summary>
    /// Regroupe tous les postes d'un site en commun
    /// </summary>
    [DataContract]
    public class Sites
    {

        [DataMember]
        private long m_id = 0;
        [DataMember]
        private Guid m_guidsite = Guid.Empty;
        [DataMember]
        private string m_name = "";
        [DataMember]
        private TypeSiteSynchro m_type = TypeSiteSynchro.SITE_LOCAL;

        public long Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        public Guid GuidSite
        {
            get { return m_guidsite; }
            set { m_guidsite = value; }
        }
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        public TypeSiteSynchro Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Sites()
        {

        }

        /// <summary>
        /// Echappe une valeur texte avant de l'inclure dans une requête
        /// </summary>
        /// <param name="_value"></param>
        /// <returns></returns>
        private static string EscapeSql(string _value)
        {
            return _value == null ? null : _value.Replace("'", "''");
        }

        /// <summary>
        /// Converti un data row en site
        /// </summary>
        /// <param name="_row"></param>
        /// <returns></returns>
        public static Sites GetSite(DataRow _row)
        {
            Sites _site = new Sites();
            _site.Id = long.Parse(_row["ID"].ToString());
            _site.GuidSite = new Guid(_row["GUID"].ToString());
            _site.Name = _row["NAME"].ToString();
            // The stored TYPE is read as a byte and cast without checking. An unknown value gives
            // an enum value that has no name.
            _site.Type = (TypeSiteSynchro)byte.Parse(_row["TYPE"].ToString());

            return _site;
        }

        /// <summary>
        /// Permet d'inserer le site dans la base de donnée
        /// </summary>
        /// <returns></returns>
        public long InsertInBDD()
        {
            string _sqlCmd = "";

            try
            {
                // The new Id comes from ExecuteScalar. On an exception, -1 is returned and m_id
                // keeps its previous value.
                _sqlCmd = "INSERT INTO SITES(GUID,NAME,TYPE) VALUES('" + m_guidsite + "','" + EscapeSql(m_name) + "'," + (byte)m_type + ");";
                m_id = ElsaNor.ClassSQL.ExecuteScalar(_sqlCmd);
            }
            catch (Exception ex)
            {
                BravaTor.Log.wsEcrire(ex.Message + Environment.NewLine+ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
                return -1;
            }

            return m_id;
        }

        /// <summary>
        /// Met à jour les information relative au site
        /// </summary>
        public bool UpdateBDD()
        {
            // The site is identified by its GUID, and the Id is not used.
            return ElsaNor.ClassSQL.Execute("UPDATE SITES SET NAME='" + EscapeSql(m_name) + "',TYPE=" + (byte)m_type + " WHERE GUID='" + m_guidsite + "'");
        }

        /// <summary>
        /// Permet de vérifier si le site existe ou non
        /// </summary>
        /// <returns></returns>
        public bool Exist()
        {
            bool _exist = false;

            string _cmdsql = "SELECT ID FROM SITES WHERE GUID='" + m_guidsite + "'";

            try
            {
                List<object[]> _retRequest = ElsaNor.ClassSQL.ExecuteAvecRetour(_cmdsql);

                if (_retRequest != null && _retRequest.Count > 0)
                {
                    _exist = true;
                    // Like Poste.Exist, a successful check overwrites m_id with the stored Id.
                    m_id = long.Parse(_retRequest[0][0].ToString());
                }
            }
            catch (Exception ex)
            {
                _exist = false;
                BravaTor.Log.wsEcrire(ex.Message + Environment.NewLine + ex.StackTrace, BravaTor.Log.NIVEAULOG.NIVEAU_ERR);
            }

            return _exist;
        }
    }
}
