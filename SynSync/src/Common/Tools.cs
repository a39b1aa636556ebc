/*
 * Provides extension helpers: an uppercase hex MD5 digest for strings and byte arrays, which
 * SyncMessage uses for its CheckSum, and BinaryFormatter serialization of a SyncMessage into a
 * byte array.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BravaTor;
using SynSecure;

namespace SynSync.Common
{
    public static class Tools
    {
        /// <summary>
        /// Get string MD5 signature
        /// </summary>
        /// <param name="sMessage">Message</param>
        public static string GetMD5(this string sMessage)
        {
            // Null or empty text yields an empty string rather than the digest of zero bytes.
            if (string.IsNullOrEmpty(sMessage))
            {
                return string.Empty;
            }
            // Text is hashed as its UTF-8 bytes, so it matches the byte overload on the same
            // encoding.
            return GetMD5(System.Text.Encoding.UTF8.GetBytes(sMessage));
        }
        /// <summary>
        /// Get byte[] MD5 signature
        /// </summary>
        public static string GetMD5(this byte[] oArray)
        {
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();
            byte[] data = md5Hasher.ComputeHash(oArray);
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "X2" writes each of the 16 digest bytes as two uppercase hex digits, e.g. 10
                // becomes "0A", giving a 32-character string.
                sBuilder.Append(data[i].ToString("X2"));
            }
            return sBuilder.ToString();
        }
        public static byte[] BinarySerialize(this SyncMessage oMessageToSerialize)
        {
            if (oMessageToSerialize == null)
            {
                // A null message throws, unlike serialization failures below, which return null.
                throw new System.ArgumentNullException("oMessageToSerialize", "SyncMessage.BinaryDeserialize() : SyncMessage class must not be null");
            }
            byte[] arrByte = null;
            try
            {
                using (System.IO.MemoryStream oMemoryStreaming = new System.IO.MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter oBF = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    oBF.Serialize(oMemoryStreaming, oMessageToSerialize);
                    // ToArray is called inside the using block, before the stream is disposed.
                    arrByte = oMemoryStreaming.ToArray();
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so arrByte stays null and callers must
                // check for it.
                BravaTor.Log.EcrireSyncServ("SyncMessage.BinarySerialize() : Error during serialization. Exception : " + ex.ToString(), BravaTor.Log.NIVEAULOG.ldtemps);
            }
            return arrByte;
        }
    }
}
