/*
 * Records a message count for one application at a date, tagged with a TypeSynStatApplication
 * value. It is a DataContract whose private fields are the serialized members.
 */
using System;
using System.Runtime.Serialization;

namespace syncom
{
    [DataContract]
    public class SynStatApplication
    {

        [DataMember]
        private int m_nbmessage;

        public int Nbmessage
        {
            get { return m_nbmessage; }
            set { m_nbmessage = value; }
        }

        [DataMember]
        private DateTime m_date = DateTime.MinValue;
        public DateTime Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        [DataMember]
        private string m_application = "";
        public string Application
        {
            get { return m_application; }
            set { m_application = value; }
        }

        [DataMember]
        private TypeSynStatApplication m_type = TypeSynStatApplication.Receive;
        public TypeSynStatApplication Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Field defaults apply only when this constructor runs: count 0, date MinValue, empty
        /// name, Receive. DataContractSerializer skips constructors, so members missing on input
        /// stay at zero or null.
        /// </summary>
        public SynStatApplication()
        {
        }

    }
    
}
