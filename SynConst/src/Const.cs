/*
 * Holds fixed values shared across the program: an access string that gates two encryption
 * strings, plus numeric and text message codes.
 */
namespace SynConst
{
    public static class Const
    {
        /// <summary>
        /// Paramètres de cryptage
        /// </summary>
        private static readonly string CONST_PASSWORD_TO_ACCESS = "PASSWORD_TO_SET_";
        private static readonly string CONST_ENCRYPT_KEY = "ENCRYPT_KEY_HERE";
        private static readonly string CONST_ENCRYPT_VECTOR = "ENCRYPT_IV_HERE_";

        /// <summary>
        /// Returns the key only when password equals the access string exactly (ordinal,
        /// case-sensitive); any other input, null included, yields an empty string.
        /// </summary>
        public static string GetKey(string password)
        {
            if (password != Const.CONST_PASSWORD_TO_ACCESS)
                return string.Empty;
            return Const.CONST_ENCRYPT_KEY;
        }
        /// <summary>
        /// Applies the same check as GetKey, so one password unlocks both values.
        /// </summary>
        public static string GetVector(string password)
        {
            if (password != Const.CONST_PASSWORD_TO_ACCESS)
                return string.Empty;
            return Const.CONST_ENCRYPT_VECTOR;
        }

        /// <summary>
        /// Codes 997 to 999 tell message kinds apart; the two strings below pair with 999 and 997.
        /// </summary>
        public const int CONST_SYNCOM_MESSAGE_FOR_APPLICATION = 998;
        public const int CONST_SYNCOM_NEW_MESSAGE = 999;
        public const int CONST_SYNCOM_NEW_MESSAGE_PRIO = 997;
        public const string CONST_MSG_SYNCOM_NEW_MESSAGE = "NEW_MESSAGE_SYNC";
        public const string CONST_MSG_SYNCOM_NEW_MESSAGE_PRIO = "NEW_MESSAGE_SYNC_PRIO";
        public const string CONST_MAIL_ADDRESS_CLIENTELE = "TODEFINE";

    }
}
