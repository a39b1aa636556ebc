namespace SynSync
{
    /// <summary>
    /// Constantes partagées par le serveur, le client et les messages SynSync
    /// </summary>
    public static class Const
    {
        /// <summary>
        /// Clé et vecteur du cryptage Rijndael des messages : 16 octets UTF-8 chacun
        /// </summary>
        public const string CONST_KEY_CRYPTE = "SynSyncCleMsg016";
        public const string CONST_VECTOR_CRYPTE = "SynSyncVectIV016";

        /// <summary>
        /// Début de tout test de vie (client ou montparnasse) et sa réponse
        /// </summary>
        public const string CONST_DEFAULT_ASKALIVEMESSAGE = "PING";
        public const string CONST_DEFAULT_RESPONSEALIVEMESSAGE = "PONG";
        /// <summary>
        /// Test de vie d'un client local : PING__CLIENT__|guid|port
        /// </summary>
        public const string CONST_DEFAULT_CLIENT_PING = "PING__CLIENT__";
        /// <summary>
        /// Déconnexion d'un client : OFF:guid
        /// </summary>
        public const string CONST_DECONNECT_WORD = "OFF";
        /// <summary>
        /// Fin de tout message XML SynXML
        /// </summary>
        public const string CONST_END_OF_SEND = "</" + SynXML.SynXML.CONST_XMLBALISE + ">";
        /// <summary>
        /// Statut de remise d'un message (item MessageStatus de UpdateMessageStatus)
        /// </summary>
        public const string CONST_FOUND_RECEIVER = "FOUND";
        public const string CONST_NOTFOUND_RECEIVER = "NOTFOUND";
        public const string CONST_CURRENT_VERSION = "0.1";
    }
}
