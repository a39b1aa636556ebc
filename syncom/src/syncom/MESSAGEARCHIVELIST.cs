/*
 * Wraps a list of MESSAGEARCHIVEDB records so XmlSerializer writes them as repeated MessageArchive
 * elements under a MessagesArchives root.
 */
using System.Xml;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BravaTor;

namespace syncom
{
    [XmlRoot("MessagesArchives")]
    public class MESSAGEARCHIVELIST
    {
        [XmlElement("MessageArchive")]
        public List<MESSAGEARCHIVEDB> archives = new List<MESSAGEARCHIVEDB>();
    }
}
