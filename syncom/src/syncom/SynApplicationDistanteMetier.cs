/*
 * Extends the application record with a count of messages held on the server and a test of recent
 * activity based on the last access time. The count is serialised along with the inherited data
 * members.
 */
using System;
using System.Runtime.Serialization;
using BrideVex;
using SynRegister;
namespace syncom
{
    [DataContract]
    public class SynApplicationDistanteMetier : SynApplicationMetier
    {
        [DataMember]
        private long m_NbMessagesOnServer = 0;
        
        public long NbMessagesOnServer{
            set
            {
                this.m_NbMessagesOnServer = value;
            }
            get
            {
                return this.m_NbMessagesOnServer;
            }
        }

        public SynApplicationDistanteMetier()
        {

        }
        public SynApplicationDistanteMetier(string NomApplication, bool iniObj =true, SynCom syncom=null)
            : base(NomApplication, iniObj,syncom)
        {

        }
        public SynApplicationDistanteMetier(string _nomApplication, long _cursor, DateTime _dateLastAccess)
            : base(_nomApplication, _cursor, _dateLastAccess)
        {

        }
        public bool IsConnected()
        {
            // Connected means accessed less than five minutes ago. At 10:00, a last access at
            // 09:56 gives true, while 09:55 exactly or the default MinValue gives false.
            if (DateLastAccess > DateTime.Now.AddMinutes(-5))
            {
                return true;
            }
            return false;
        }
    }
}
