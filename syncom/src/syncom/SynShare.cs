/*
 * Pairs two application names as a DataContract. The DataMember attributes sit on the private
 * fields, so the serializer reads and writes those fields, not the properties.
 */
using System.Runtime.Serialization;

namespace syncom
{
    [DataContract]
    public class SynShare
    {
        [DataMember]
        string m_application1 = "";

        [DataMember]
        string m_application2 = "";
        public string Application1
        {
            get { return m_application1; }
            set { m_application1 = value; }
        }
        public string Application2
        {
            get { return m_application2; }
            set { m_application2 = value; }
        }

        /// <summary>
        /// Leaves both names as empty strings.
        /// </summary>
        public SynShare()
        { }

        public SynShare(string _application1, string _application2)
        {
            m_application1 = _application1;
            m_application2 = _application2;
        }
    }
    
}
