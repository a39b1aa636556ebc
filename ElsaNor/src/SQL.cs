using BravaTor;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using FirebirdSql.Data.FirebirdClient;
using System.Xml.Serialization;

namespace ElsaNor
{
    /// <summary>
    /// This holds the settings shared by every connection: the database path inside
    /// ClassConst.rep_travail and a retry limit. Connecting, disconnecting and creating the
    /// database are left to subclasses.
    /// </summary>
    public abstract class SQL
    {
        /// <summary>
        /// Base de donnee
        /// </summary>
        public string database = ClassConst.rep_travail + "database.fdb";

        /// <summary>
        /// Nombre d'essai de connexion à la base de donnée. Maximum
        /// </summary>
        public int nbMaxEssai = 10;

        /// <summary>
        /// Connexion à la base de donne
        /// </summary>
        /// <param name="essai">nombre d'essai encore à faire</param>
        /// <returns>true si pas d'erreur</returns>
        public abstract bool connexion(int essai = 0);

        /// <summary>
        /// Déconnexion de la base de donnée
        /// </summary>
        /// <returns></returns>
        public abstract bool deconnexion();

        /// <summary>
        /// Création de la base de donnée si elle n'existe pas
        /// SupprimerDBExistant=true alors la base donne est supprimée avant création si besoin
        /// </summary>
        /// <returns></returns>
        public abstract bool create_database(bool SupprimerDBExistant);
    }

    /// <summary>
    /// This is a message row as an XML record. IDMESSAGESANSDATE and IDNUMMESSAGE are ignored by
    /// XmlSerializer, so they are lost on a round trip.
    /// </summary>
    public struct MESSAGEDB
    {
        [XmlAttribute("IDMESSAGE")]
        public string IDMESSAGE;
        [XmlIgnore]
        public string IDMESSAGESANSDATE;
        [XmlAttribute("TYPEDEST")]
        public string TYPEDEST;
        [XmlAttribute("EMETTEUR")]
        public string EMETTEUR;
        /// <summary>
        /// DATEMESSAGE is kept as a string, so its format is up to whoever fills it, not the
        /// datetime column.
        /// </summary>
        [XmlAttribute("DATEMESSAGE")]
        public string DATEMESSAGE;
        [XmlAttribute("MESSAGE")]
        public string MESSAGE;
        [XmlIgnore]
        public long IDNUMMESSAGE;
    }
}
