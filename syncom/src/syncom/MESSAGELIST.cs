/*
 * Wraps ElsaNor.MESSAGEDB records so XmlSerializer maps them to repeated Message elements under
 * one Messages root, starting from an empty list.
 */
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BravaTor;

namespace syncom
{
    [XmlRoot("Messages")]
    public class MESSAGELIST
    {
        [XmlElement("Message")]
        public List<ElsaNor.MESSAGEDB> messages = new List<ElsaNor.MESSAGEDB>();
    }
}
