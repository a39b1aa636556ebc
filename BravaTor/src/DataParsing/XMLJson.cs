using System.Linq;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BravaTor.DataParsing
{
    /// <summary>
    /// Conversions XML <-> JSON (Newtonsoft). Les variantes "ForTitan" servent aux échanges avec le mobile
    /// (Titan / VM3) : JSON sans la racine SyncCom ni la signature, que JsonToXMLForTitan remet.
    /// </summary>
    public static class XMLJson
    {
        const string SynXMLRacine = "SyncCom";

        public static string XMLToJson(string xml)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            return JsonConvert.SerializeXmlNode(doc);
        }

        public static string JsonToXML(string json)
        {
            // Plusieurs messages (un tableau à la racine, comme le mobile les envoie) ne tiennent que sous la racine SyncCom
            bool plusieurs = JObject.Parse(json).Properties().Any(p => p.Value is JArray);
            return JsonConvert.DeserializeXmlNode(json, plusieurs ? SynXMLRacine : null).OuterXml;
        }

        /// <summary>
        /// Message(s) SyncCom -> JSON pour le mobile : sans déclaration XML, sans racine SyncCom, sans signature
        /// </summary>
        public static string XMLToJsonForTitan(string xml)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            foreach (XmlElement message in doc.DocumentElement.SelectNodes("message"))
                message.RemoveAttribute("signature");
            return JsonConvert.SerializeXmlNode(doc.DocumentElement, Newtonsoft.Json.Formatting.None, true);
        }

        /// <summary>
        /// JSON du mobile -> message(s) SyncCom, chaque message recevant la signature donnée
        /// </summary>
        public static string JsonToXMLForTitan(string json, string signature)
        {
            XmlDocument doc = JsonConvert.DeserializeXmlNode(json, SynXMLRacine);
            foreach (XmlElement message in doc.DocumentElement.SelectNodes("message"))
                message.SetAttribute("signature", signature);
            return doc.OuterXml;
        }

    }
}
