using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BravaTor;
using SynSecure;
using SynXML;
using System.Runtime.Serialization;

namespace SynSync.Common
{
    /// <summary>
    /// Serializable message class, can be a litteral message (for XML message) or a binary message (for binary message)
    /// Provide an unique way to send and retrieve data using sockets
    /// </summary>
    [Serializable]
    public class SyncMessage : SerializationBinder
    {
        /// <summary>
        /// Original sender associated with the SyncMessage.
        /// Must match Sender value
        /// </summary>
        public string InitialSender { get; set; }
        /// <summary>
        /// Supposed receiver for the message, should be checked
        /// </summary>
        public string Receiver { get; set; }
        /// <summary>
        /// List of missing forwarded return requested during xml_KeepSending
        /// </summary>
        public List<string> ListForwardedMontparnasse { get; set; }
        /// <summary>
        /// Original message id : should be a guid message
        /// </summary>
        public string GuidMessage { get; set; }
        /// <summary>
        /// Accessor for the message, unzip and unencrypt from the private field is this MessageType is compressed
        /// </summary>
        public string Message
        {
            // Reverses the setter. Binary bytes are decompressed and then decrypted, and Litteral
            // bytes are decoded as UTF-8 and then decrypted. MessageType must still hold the value
            // it had when Message was set.
            get
            {
                string sDecrypedMessage = string.Empty;
                if (MessageType == MessageType.Binary)
                {
                    sDecrypedMessage = Crypte.DeCrypteChaine(BravaTor.Compression.Decompress(MessageBytes, BravaTor.EnumCompressionType.GZip), Const.CONST_KEY_CRYPTE, Const.CONST_VECTOR_CRYPTE, false);

                }
                else
                {
                    // decrypt
                    sDecrypedMessage = Crypte.DeCrypteChaine(System.Text.Encoding.UTF8.GetString(MessageBytes), Const.CONST_KEY_CRYPTE, Const.CONST_VECTOR_CRYPTE, false);
                }
                return sDecrypedMessage;
            }
            // Always encrypts first. Binary then GZip-compresses the ciphertext, and Litteral
            // stores it as UTF-8 bytes.
            set
            {
                if (MessageType == MessageType.Binary)
                {
                    // crypt
                    string sCrypted = Crypte.CrypteChaine(value, Const.CONST_KEY_CRYPTE, Const.CONST_VECTOR_CRYPTE);
                    // zip
                    this.MessageBytes = BravaTor.Compression.Compress(sCrypted, BravaTor.EnumCompressionType.GZip);
                }
                else
                {
                    // crypt
                    string sCrypted = Crypte.CrypteChaine(value, Const.CONST_KEY_CRYPTE, Const.CONST_VECTOR_CRYPTE);
                    // encode
                    MessageBytes = System.Text.Encoding.UTF8.GetBytes(sCrypted);
                }
            }
        }
        /// <summary>
        /// Underlying message content, can be compressed
        /// </summary>
        public byte[] MessageBytes { get; set; }
        /// <summary>
        /// CheckSum calculated using MD5, can be used for security concerns
        /// </summary>
        public string CheckSum { get; private set; }
        /// <summary>
        /// Priority of the message [Unused]
        /// </summary>
        public bool HighPriority { get; private set; }
        /// <summary>
        /// Message send date
        /// </summary>
        public DateTime SendTime { get; set; }
        /// <summary>
        /// Is this message an acknowledgement acknowledgement?
        /// </summary>
        public bool IsDelivered { get; set; }
        /// <summary>
        /// Type of the message, this should be just a new msg.
        /// If previous msg return true, Message accessor would be performing Decompression and decrypt
        /// overwise just Decrypt
        /// </summary>
        public MessageType MessageType { get; internal set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public SyncMessage()
        {
            // A deserialized message takes the list from the stream instead, since BinaryFormatter
            // runs no constructor.
            ListForwardedMontparnasse = new List<string>();
        }

        /// <summary>
        /// Class constructor
        /// By default MessageType = Litteral
        /// </summary>
        /// <param name="sMessage"></param>
        public SyncMessage(string sMessage, bool bToZip = false, bool bIsXML = true) : this()
        {
            if (string.IsNullOrEmpty(sMessage))
            {
                throw new ArgumentNullException("SyncMessage.ctor() : Message must be filled");
            }
            // If the XML does not load, InitialSender, GuidMessage and Receiver stay null and
            // HighPriority stays false, but the text is still stored.
            if (bIsXML)
            {
                SynXML.SynXML oXML = new SynXML.SynXML();
                if (oXML.xml_LoadMessages(sMessage))
                {
                    // The first entry of the '^'-separated list is the guid used for the header
                    // lookups that follow.
                    string sGuid = oXML.xml_getMessages().Split('^')[0];
                    InitialSender = oXML.xml_getSender(sGuid);
                    GuidMessage = sGuid;
                    Receiver = oXML.xml_getReceiver(sGuid);
                    HighPriority = oXML.xml_getPrio(sGuid) == "1";
                }
            }
            // MessageType has to be set before Message, because the setter chooses the encoding
            // from it.
            if (bToZip == false)
            {
                this.MessageType = MessageType.Litteral;
            }
            else
            {
                this.MessageType = MessageType.Binary;
            }
            this.Message = sMessage;
            // The checksum is taken from the text read back through the getter, that is, after a
            // full encode and decode.
            this.CheckSum = this.Message.GetMD5();
        }
        /// <summary>
        /// Constructor with xml infos
        /// </summary>
        /// <param name="command">XML command</param>
        public SyncMessage(string command, string sender, string receiver, Dictionary<string,string> optionalParameters = null) : this()
        {
            if (string.IsNullOrEmpty(command))
            {
                throw new ArgumentNullException("SyncMessage.ctor() : command must be filled");
            }
            if(string.IsNullOrEmpty(sender))
            {
                throw new ArgumentNullException("SyncMessage.ctor() : sender must be filled");
            }
            if (string.IsNullOrEmpty(receiver))
            {
                throw new ArgumentNullException("SyncMessage.ctor() : receiver must be filled");
            }
            SynXML.SynXML oXML = new SynXML.SynXML();
            // create an Unique GUID for each message.
            string sGuid = Guid.NewGuid().ToString();
            oXML.xml_addMessage(sGuid, sender, "0.1", receiver, string.Empty, command, 1, false);
            if (optionalParameters != null && optionalParameters.Count > 0)
            {
                foreach (var oPair in optionalParameters)
                {
                    oXML.xml_addItem(sGuid, oPair.Key, oPair.Value, string.Empty);
                }
            }
            this.GuidMessage = sGuid;
            this.Receiver = receiver;
            this.InitialSender = sender;
            this.Message = oXML.xml_getXML();
            this.CheckSum = oXML.xml_getXML().GetMD5();
            this.MessageType = MessageType.Litteral;
        }

        /// <summary>
        /// Method used by BinaryFormatter during deserialize
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the simple assembly name, the part before the first comma, is compared, so
            // version, culture and key are ignored. The first loaded assembly with that name is
            // searched. Null is returned if no such assembly is loaded or it has no such type.
            Type typeToDeserialize = null;

            string sAssemblyName = assemblyName.Split(',')[0];
            // The following line of code returns the type.
            // find own loaded assembly
            foreach (System.Reflection.Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                if (sAssemblyName == a.FullName.Split(',')[0])
                {
                    typeToDeserialize = a.GetType(typeName);
                    break;
                }
            }

            return typeToDeserialize;
        }
    }
}
