using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using SynSecure;
using BravaTor;
namespace SynXML
{
    /// <summary>
    /// Classe de construction / lecture du message échangé entre les clients
    /// </summary>
    public class SynXML
    {
        #region "Constantes"
        public const string CONST_XMLBALISE = "SyncCom";

        #endregion

        #region "Variables"
        int nb_messages;
        /// <summary>
        /// The resolver is null so loaded text cannot pull in external entities or DTDs.
        /// </summary>
        XmlDocument XmlDoc = new XmlDocument { XmlResolver = null };

        string xmlInitial = @"<?xml version='1.0' encoding='utf-8' ?>
                            <SyncCom></SyncCom >";

        #endregion 

        #region "Constructeur"
        public SynXML()
        {
            XmlDoc.LoadXml(xmlInitial);
        }

        #endregion

        #region "AddMessages"
        /// <summary>
        /// Retourne le nombre d'éléments gérés
        /// </summary>
        /// <returns></returns>
        public int xml_countMessages()
        {
            return nb_messages;
        }

        /// <summary>
        /// Efface tous les éléments chargés en mémoire
        /// </summary>
        /// <returns></returns>
        public bool xml_RAZMessage()
        {
            XmlDoc.LoadXml(xmlInitial);
            return true;
        }

        /// <summary>
        /// Charge l'objet XML avec le flux envoyé en paramètre
        /// </summary>
        /// <param name="xml_flux"></param>
        /// <returns></returns>
        public bool xml_LoadMessages(string xml_flux)
        {
            try
            {
                // On failure the previous document is lost only if LoadXml had started replacing
                // it; callers should treat false as an undefined state and call xml_RAZMessage.
                XmlDoc.LoadXml(xml_flux.Trim());
            }
            catch (Exception ex)
            {
                BravaTor.Log.Ecrire("xml_LoadMessages : " + ex.Message + "\r\n" + ex.StackTrace + "\r\n" + xml_flux, BravaTor.Log.NIVEAULOG.ERROR);
                BravaTor.Log.DebugEcrire("XML mauvais : " + xml_flux, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// retourne le XML des messages chargés
        /// </summary>
        /// <returns></returns>
        public string xml_getXML()
        {
            return XmlDoc.InnerXml;

        }

        /// <summary>
        /// Ajoute un message à la liste
        /// </summary>
        /// <param name="guid_message">GUID identifiant obligatoire du message</param>
        /// <param name="guid_sender">Guid identifiant l'émetteur obligatoire</param>
        /// <param name="guid_receiver">Guid identifiant le récepteur obligatoire</param>
        /// <param name="guid_session">Guid de session obligatoire</param>
        /// <param name="information_name">nom de l'information principale</param>
        /// <returns></returns>
        public string xml_addMessage(string guid_message, string guid_sender, string version_sender, string guid_receiver, string guid_session, string information_name, int message_type, Boolean _prio = false)
        {
            try
            {
                guid_message = guid_message.Trim();
                guid_sender = guid_sender.Trim();
                version_sender = version_sender.Trim();
                guid_receiver = guid_receiver.Trim();
                guid_session = guid_session.Trim();
                information_name = information_name.Trim();

                // The counter only grows here; it is not reset by xml_RAZMessage or
                // xml_LoadMessages, so after a reload it no longer matches the number of message
                // nodes in the document.
                if (nb_messages == 0)
                {
                    XmlNode rootXml = XmlDoc.SelectSingleNode(CONST_XMLBALISE);
                }
                nb_messages++;

                //Création du message
                XmlNode node_message = XmlDoc.CreateNode(XmlNodeType.Element, "message", "");

                //guid_message
                XmlAttribute attrib_guid_message = XmlDoc.CreateAttribute("guid_message");
                attrib_guid_message.Value = guid_message;
                node_message.Attributes.Append(attrib_guid_message);

                //guid_sender
                XmlAttribute attrib_guid_sender = XmlDoc.CreateAttribute("guid_sender");
                attrib_guid_sender.Value = guid_sender;
                node_message.Attributes.Append(attrib_guid_sender);

                //guid_receiver
                XmlAttribute attrib_guid_receiver = XmlDoc.CreateAttribute("guid_receiver");
                attrib_guid_receiver.Value = guid_receiver;
                node_message.Attributes.Append(attrib_guid_receiver);

                //guid_session
                XmlAttribute attrib_guid_session = XmlDoc.CreateAttribute("guid_session");
                attrib_guid_session.Value = guid_session;
                node_message.Attributes.Append(attrib_guid_session);

                //Date Envoi
                XmlAttribute attrib_date = XmlDoc.CreateAttribute("date");
                // Two-digit fraction gives hundredths of a second, e.g. 20240131-1405072 followed
                // by 3 yields "20240131-14050723"; the value uses local time with no zone.
                string str_date = DateTime.Now.ToString("yyyyMMdd-HHmmssff");
                attrib_date.Value = str_date;
                node_message.Attributes.Append(attrib_date);

                //flux signature
                XmlAttribute attrib_flux_signature = XmlDoc.CreateAttribute("signature");
                string str_flux_signature = Crypte.GetFluxSignature();
                attrib_flux_signature.Value = str_flux_signature;
                node_message.Attributes.Append(attrib_flux_signature);

                //Version émetteur du message
                XmlAttribute attrib_version = XmlDoc.CreateAttribute("version_sender");
                attrib_version.Value = version_sender;
                node_message.Attributes.Append(attrib_version);

                //Version Syncom du message
                XmlAttribute attrib_version_syncom = XmlDoc.CreateAttribute("version_syncom");
                // Fixed envelope version written on every message, independent of version_sender.
                attrib_version_syncom.Value = "1.0";
                node_message.Attributes.Append(attrib_version_syncom);

                //Type du message
                XmlAttribute attrib_type_message = XmlDoc.CreateAttribute("type");
                // Stored as the decimal text of the int, so a reader must parse it back; negative
                // types come out with a leading minus sign.
                attrib_type_message.Value = message_type.ToString();
                node_message.Attributes.Append(attrib_type_message);

                if (_prio)
                {
                    //Priorité du message
                    XmlAttribute attrib_prio = XmlDoc.CreateAttribute("prio");
                    attrib_prio.Value = "1";
                    node_message.Attributes.Append(attrib_prio);
                }


                //Ajout
                XmlDoc.DocumentElement.AppendChild(node_message);

                // The lookup interpolates guid_message straight into the XPath predicate, so a
                // value containing a single quote makes the expression invalid; the exception
                // lands in the catch below and the message is left in the document without its
                // name child.
                XmlNode node_message_courant = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");

                //Nom de l'info
                XmlNode XmlNode_name = XmlDoc.CreateNode(XmlNodeType.Element, "name", "");
                XmlNode_name.InnerText = information_name;
                node_message_courant.AppendChild(XmlNode_name);
            }
            catch (Exception ex)
            {
                Log.Ecrire("xml_addMessage : " + ex.Message + "\r\n" + ex.StackTrace, Log.NIVEAULOG.ERROR);
            }
            return xml_getXML();
        }

        /// <summary>
        /// Ajoute une rubrique au message indiqué
        /// </summary>
        /// <param name="guid_message">GUID du message à compléter</param>
        /// <param name="nom_rubrique">Nom de la rubrique à ajouter</param>
        /// <param name="valeur_rubrique">Valeur de la rubrique à ajouter</param>
        /// <returns></returns>
        public string xml_addItem(string guid_message, string nom_rubrique, string valeur_rubrique, string type_rubrique)
        {
            nom_rubrique = nom_rubrique.Trim();
            if (nom_rubrique == "") return xml_getXML();

            // An unknown guid_message leaves the document unchanged; the caller still gets the
            // full XML back and cannot tell the item was not added.
            XmlNode curMessage = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (curMessage != null)
            {
                // CreateElement throws XmlException when nom_rubrique is not a valid XML name (for
                // example "2x" or "a b"); only the empty name is filtered out above.
                XmlElement newItemElem = XmlDoc.CreateElement(nom_rubrique);
                newItemElem.SetAttribute("type", type_rubrique);
                newItemElem.InnerText = valeur_rubrique;
                curMessage.AppendChild(newItemElem);
            }
            return xml_getXML();
        }
        #endregion




        #region "GetMessages"
        /// <summary>
        /// Liste les GUID des messages chargés en mémoire
        /// </summary>
        /// <returns></returns>
        public string xml_getMessages()
        {

            XmlNode docElem = XmlDoc.DocumentElement;
            if (docElem == null)
            {
                return "";
            }
            else  //Liste des messages chargés
            {
                XmlNodeList nodeListMessages = docElem.SelectNodes("/SyncCom/message");
                SynList listMessageArray = new SynList();


                foreach (XmlNode node in nodeListMessages)
                {
                    listMessageArray.Add(node.Attributes["guid_message"].Value);
                }
                return listMessageArray.ToString();

            }

        }

        /// <summary>
        /// Retourne le GUID de l'expéditeur du message
        /// </summary>
        /// <returns></returns>
        public string xml_getSender(string guid_message)
        {
            XmlNode nodeSender = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSender == null)
            {
                return "";
            }
            else
            {
                // Assumes the attribute exists on every message built by xml_addMessage; a loaded
                // document lacking it throws NullReferenceException here, whereas xml_getSignature
                // and xml_getPrio swallow that case.
                return nodeSender.Attributes["guid_sender"].InnerText.Trim();
            }
        }

        /// <summary>
        /// Retourne le GUID du destinataire du message
        /// </summary>
        /// <returns></returns>
        public string xml_getReceiver(string guid_message)
        {
            XmlNode nodeSender = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSender == null)
            {
                return "";
            }
            else
            {
                return nodeSender.Attributes["guid_receiver"].InnerText.Trim();
            }
        }

        /// <summary>
        /// Retourne la date à laquelle a été envoyé le message
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public string xml_getDate(string guid_message)
        {
            XmlNode nodeSender = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSender == null)
            {
                return "";
            }
            else
            {
                return nodeSender.Attributes["date"].InnerText.Trim();
            }
        }




        /// <summary>
        /// Retourne la signature du flux envoyé depuis l'émetteur
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public string xml_getSignature(string guid_message)
        {
            XmlNode nodeSender = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSender == null)
            {
                return "";
            }
            else
            {
                try
                {
                    return nodeSender.Attributes["signature"].InnerText.Trim();
                }
                catch { }
                return "";

            }
        }


        /// <summary>
        /// Retourne le flag de priorité d'envoi du message
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public string xml_getPrio(string guid_message)
        {
            XmlNode nodeSender = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSender == null)
            {
                return "";
            }
            else
            {
                try
                {
                    // prio is only written when the message was added with _prio true, so a
                    // missing attribute is expected and maps to "" through the catch.
                    return nodeSender.Attributes["prio"].InnerText.Trim();
                }
                catch { }
                return "";

            }
        }

        /// <summary>
        /// Retourne le numéro de version de l'application émettrice du message
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        public string xml_getVersionEmetteur(string guid_message)
        {
            XmlNode nodeVersionEmetteur = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeVersionEmetteur == null)
            {
                return "";
            }
            else
            {
                return nodeVersionEmetteur.Attributes["version_sender"].InnerText.Trim();
            }
        }


        /// <summary>
        /// Retourne le GUID de session du message
        /// </summary>
        /// <returns></returns>
        public string xml_getSession(string guid_message)
        {
            XmlNode nodeSession = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            if (nodeSession == null)
            {
                return "";
            }
            else
            {
                return nodeSession.Attributes["guid_session"].InnerText.Trim();
            }
        }


        /// <summary>
        /// Retourne le nom de l'item principal du message
        /// </summary>
        /// <returns></returns>
        public string xml_getCommand(string guid_message)
        {
            XmlNode nodeCommand = XmlDoc.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']/name");
            if (nodeCommand == null)
            {
                return "";
            }
            else
            {
                return nodeCommand.InnerText.Trim();

            }
        }

        /// <summary>
        /// Liste les rubriques du message indiqué
        /// </summary>
        /// <returns></returns>
        public string xml_getItems(string guid_message)
        {
            string retour = "";
            XmlNode nodeMessage;

            //Liste des Items du message désigné
            XmlNode docElem = XmlDoc.DocumentElement;
            if (docElem == null)
            {
                return "";
            }
            else  
            {

                nodeMessage = docElem.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");

                //Si le message est trouvé

                if (nodeMessage != null && nodeMessage.HasChildNodes)
                {
                    SynList listeItems = new SynList();
                    // Only element children are listed; text, comments and whitespace nodes are
                    // skipped.
                    foreach (XmlNode node in nodeMessage.ChildNodes)
                    {
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            // The name child holds the command, read by xml_getCommand, so it is
                            // kept out of the item list; an item named "name" would be hidden the
                            // same way.
                            if (node.Name != "name")
                            {
                                listeItems.Add(node.Name);
                            }
                        }
                    }
                    retour = listeItems.ToString();
                }
                return retour;
            }
        }


        /// <summary>
        /// Fonction qui retourne la valeur d'un nœud
        /// </summary>
        /// <returns></returns>
        public string xml_getValue(string guid_message, string item_name)
        {
            // Both arguments are compared with "" only; null is not caught here and flows into the
            // string concatenation below.
            if ((item_name == "") || (guid_message == ""))
                return "";
            string value = "";
            // item_name is appended as an XPath step, so it can be a path such as "a/b" or an
            // expression; a syntax error there throws rather than returning an empty string, and a
            // null guid_message passes the empty check above.
            XmlNode itemNode = XmlDoc.DocumentElement.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']/" + item_name);

            if (itemNode != null)
            {
                value = itemNode.InnerText;
            }
            return value;
        }

        /// <summary>
        /// Fonction qui reformatte le xml passé en param
        /// </summary>
        /// <returns></returns>
        public string xml_View(string code_XML)
        {
            if (code_XML == "")
                return "";
            StringBuilder sb = new StringBuilder();

            try
            {
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(code_XML)))
                {
                    XmlWriterSettings xws = new XmlWriterSettings();
                    xws.Indent = true;
                    using (XmlWriter writer = XmlWriter.Create(sb, xws))
                    {

                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                // Empty elements such as <a/> produce no EndElement from the
                                // reader, so they are closed here.
                                case XmlNodeType.Element:
                                    writer.WriteStartElement(reader.Name);

                                    // WriteAttributes with the reader on an attribute copies that
                                    // single attribute, so looping over MoveToNextAttribute copies
                                    // them one by one; MoveToElement afterwards puts the reader
                                    // back on the element before the next Read.
                                    while (reader.MoveToNextAttribute())
                                        writer.WriteAttributes(reader, true);
                                    reader.MoveToElement();
                                    if (reader.IsEmptyElement)
                                        writer.WriteEndElement();
                                    break;
                                case XmlNodeType.Text:
                                    writer.WriteString(reader.Value);
                                    break;
                                // The declaration is re-emitted as a processing instruction named
                                // xml; anything the writer rejects ends in the catch and an empty
                                // result.
                                case XmlNodeType.XmlDeclaration:
                                case XmlNodeType.ProcessingInstruction:
                                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                                    break;
                                case XmlNodeType.Comment:
                                    writer.WriteComment(reader.Value);
                                    break;
                                case XmlNodeType.EndElement:
                                    writer.WriteFullEndElement();
                                    break;
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any parse or write error yields "" instead of partial output.
                return "";
            }


            return sb.ToString();
        }


        /// <summary>
        /// Retourne le XML des messages chargés
        /// </summary>
        /// <returns></returns>
        public string xml_getSyncomNode()
        {
            XmlNode docElem = XmlDoc.DocumentElement;
            if (docElem == null)
            {
                return "";
            }
            else
            {
                return docElem.InnerXml;
            }
        }


        #endregion



        static object m_LockConvertObject = new object();

        /// <summary>
        /// Retourne le XML d'un objet passé en paramètre
        /// </summary>
        /// <param name="ObjectToSerialize">Objet à convertir en XML</param>
        /// <returns>string</returns>
        public static string xml_ConvertObject(object ObjectToSerialize)
        {
            // The lock serialises all conversions across instances; XmlSerializer instances are
            // still created on every call.
            lock (m_LockConvertObject)
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The empty prefix and namespace pair suppresses the default xsi and xsd
                // declarations on the root element.
                ns.Add("", "");

                XmlSerializer xmlSerializer = new XmlSerializer(ObjectToSerialize.GetType());
                using (MemoryStream memoryStream = new MemoryStream())
                using (StreamWriter writer = new StreamWriter(memoryStream, new UTF8Encoding(false)))
                {
                    xmlSerializer.Serialize(writer, ObjectToSerialize, ns);
                    writer.Flush();
                    return Encoding.UTF8.GetString(memoryStream.ToArray());
                }
            }

        }

        /// <summary>
        /// Encapsule un noeud dans un autre nommé selon le paramètre
        /// </summary>
        /// <param name="_str_node"></param>
        /// <returns></returns>
        public static string EncapsulateNode(string _str_node, string _str_EncapsulateNodeName)
        {
            XmlDocument xdoc1 = new XmlDocument { XmlResolver = null };
            XmlDocument xdoc2 = new XmlDocument { XmlResolver = null };
            xdoc1.LoadXml(_str_node);
            // The wrapper name is concatenated into markup, so it must be a valid XML name or
            // LoadXml throws; exceptions are not caught here.
            xdoc2.LoadXml(@"<" + _str_EncapsulateNodeName + "></" + _str_EncapsulateNodeName + ">");
            // ImportNode with deep true copies the whole subtree into xdoc2, which is required
            // before a node from another document can be appended.
            XmlNode node1 = xdoc2.ImportNode(xdoc1.DocumentElement, true);
            xdoc2.DocumentElement.AppendChild(node1);
            return xdoc2.InnerXml;
        }


        /// <summary>
        /// Modifie la valeur d'un Item
        /// </summary>
        /// <param name="guid_message"></param>
        /// <param name="item_name"></param>
        /// <param name="newvalue"></param>
        public void ModifyNode(string guid_message, string item_name, string newvalue)
        {
            if ((item_name == "") || (guid_message == ""))
                return; ;

            // Only the first matching node is updated when several items share the name.
            XmlNode itemNode = XmlDoc.DocumentElement.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']/" + item_name);

            if (itemNode != null)
            {
                itemNode.InnerText = newvalue;
            }
        }


        /// <summary>
        /// Modifie la valeur d'un attribut
        /// </summary>
        /// <param name="guid_message"></param>
        /// <param name="item_name"></param>
        /// <param name="newvalue"></param>
        public void ModifyAttribute(string guid_message, string item_name, string Attribute_name, string newvalue)
        {
            // Unlike ModifyNode, an empty item_name is allowed and targets the message element
            // itself.
            if (guid_message == "" || Attribute_name == "")
                return;

            XmlNode itemNode;

            if (string.IsNullOrEmpty(item_name))
            {
                itemNode = XmlDoc.DocumentElement.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']");
            }
            else
            {
                itemNode = XmlDoc.DocumentElement.SelectSingleNode("/SyncCom/message[@guid_message='" + guid_message + "']/" + item_name);
            }


            // Only an existing attribute is changed; a missing one is not created.
            if (itemNode != null && itemNode.Attributes[Attribute_name] != null)
            {
                itemNode.Attributes[Attribute_name].Value = newvalue;
            }
        }
    }
}
