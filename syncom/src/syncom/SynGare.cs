/*
 * Holds one peer's guid, name, IP text, server and active flags, and the time it was last
 * contacted.
 */
using System;

namespace syncom
{
    public class SynGare
    {
        public string guid;
        /// <summary>
        /// Stays at DateTime.MinValue until a caller sets DateLastContact.
        /// </summary>
        System.DateTime m_dateLastContact = DateTime.MinValue;

        string m_name = "";
        public DateTime DateLastContact
        {
            get { return m_dateLastContact; }
            set { m_dateLastContact = value; }
        }
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }



        /// <summary>
        /// AdresseIP
        /// </summary>
        public string AdresseIP
        {
            // Read-only view of the public ip field; writers assign ip directly.
            get { return ip; }

        }

        public string ip;
        public bool EstServeur;
        public bool Actif;
    }
    
}
