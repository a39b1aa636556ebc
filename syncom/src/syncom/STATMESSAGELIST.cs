/*
 * Collects STATMESSAGEDB records for XmlSerializer as repeated StatMessage elements under a
 * StatsMessages root, with the list preset to empty.
 */
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BravaTor;

namespace syncom
{
    [XmlRoot("StatsMessages")]
    public class STATMESSAGELIST
    {
        [XmlElement("StatMessage")]
        public List<STATMESSAGEDB> StatsMessages = new List<STATMESSAGEDB>();
    }
}
