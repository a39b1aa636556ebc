/*
 * Holds MESSAGETRAITEDB records that XmlSerializer writes as flat MessageTraite elements inside a
 * MessagesTraites root.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BravaTor;

namespace syncom
{
    [XmlRoot("MessagesTraites")]
    public class MESSAGETRAITELIST
    {
        [XmlElement("MessageTraite")]
        public List<MESSAGETRAITEDB> messagesTraites = new List<MESSAGETRAITEDB>();
    }
}
