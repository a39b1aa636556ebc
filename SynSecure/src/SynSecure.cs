/*
 * Provides Rijndael (CBC) encryption of strings and files, a signature built on that encryption,
 * and password helpers for service exchanges. GetFluxSignature and VerifieFluxSignature both read
 * the SERVICE/GUID entry of config.ini in the working directory, writing a new GUID if the entry
 * is empty, so a signature verifies only against the GUID stored where it is checked. CrypteChaine
 * and DeCrypteChaine convert UTF-8 text to Base64 cipher text and back, taking key and IV as
 * strings turned into UTF-8 bytes. EncryptFile and DecryptFile push a file byte by byte through
 * the same cipher. Secure keeps a fixed web service password and derives six-digit export
 * passwords from a licence number.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BravaTor;
using SynConst;

namespace SynSecure
{
	/**
	 * Classe de cryptage pour les tokens de services
	 */
	public static class Crypte
	{
        //================================================================
        public static string GetFluxSignature()
        {
            try
            {
                IniFile objIniFile = new IniFile(ClassConst.rep_travail + "config.ini");
                string strGUID = objIniFile.IniReadValue("SERVICE", "GUID");
                // An empty value means no GUID is stored yet; writing the new one makes later
                // calls reuse it.
                if (strGUID == "")
                {
                    //pas de GUID, on en génère un
                    strGUID = Guid.NewGuid().ToString();
                    objIniFile.IniWriteValue("SERVICE", "GUID", strGUID);
                }
                // The extra random GUID makes every signature different, while the "SYNCOM" plus
                // stored GUID prefix stays the part verification checks; any failure yields an
                // empty string.
                return CrypteChaine("SYNCOM" + strGUID + Guid.NewGuid().ToString(), Const.GetKey("abcdefg12345hi67"), Const.GetVector("abcdefg12345hi67"));
            }
            catch
            {
                return "";
            }
        }
        public static bool VerifieFluxSignature(string signature)
        {
            try
            {
                // DeCrypteChaine hands back its input unchanged when decryption fails, so a string
                // that is not cipher text simply fails the prefix test below.
                string strClair = DeCrypteChaine(signature, Const.GetKey("abcdefg12345hi67"), Const.GetVector("abcdefg12345hi67"));

                IniFile objIniFile = new IniFile(ClassConst.rep_travail + "config.ini");
                string strGUID = objIniFile.IniReadValue("SERVICE", "GUID");
                if (strGUID == "")
                {
                    //pas de GUID, on en génère un
                    strGUID = Guid.NewGuid().ToString();
                    objIniFile.IniWriteValue("SERVICE", "GUID", strGUID);
                }
                strGUID = "SYNCOM" + strGUID;
                // Only the prefix is compared; the random suffix added at signing is ignored.
                if (strClair.StartsWith(strGUID))
                    return true;
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        //================================================================
        public static string CrypteChaine(string clearText,string strKey,string strIv)
        {
            try
            {
                byte[] clearTextBytes = Encoding.UTF8.GetBytes(clearText);
                // Key bytes must be 16, 24 or 32 long and IV bytes 16 (the default 128-bit block),
                // otherwise CreateEncryptor throws and the catch below runs.
                byte[] key = Encoding.UTF8.GetBytes(strKey);
                byte[] iv = Encoding.UTF8.GetBytes(strIv);

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;

                // Create an encryptor and a encryptStream from the encapsulated key and IV.
                ICryptoTransform transform = rijndael.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream encryptStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);

                encryptStream.Write(clearTextBytes, 0, clearTextBytes.Length);
                // FlushFinalBlock writes the padded last block before ToArray; e.g. 20 plaintext
                // bytes become 32 cipher bytes, 44 Base64 characters.
                encryptStream.FlushFinalBlock();

                byte[] cipherTextBytes = memoryStream.ToArray();
                memoryStream.Close();
                encryptStream.Close();

                return Convert.ToBase64String(cipherTextBytes);
            }
            catch (Exception ex)
            {
                Log.Ecrire(ex.Message, Log.NIVEAULOG.CESURE);
                // On any failure the caller receives the plain text unchanged, with only a log
                // line to tell it apart.
                return (clearText);
            }

        }
		
        //================================================================
        public static string DeCrypteChaine(string cipherText, string strKey, string strIv, bool bThrowException = false )
        {
            try
            {
                byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
                byte[] key = Encoding.UTF8.GetBytes(strKey);
                byte[] iv = Encoding.UTF8.GetBytes(strIv);

                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;

                ICryptoTransform transform = rijndael.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
                CryptoStream decryptStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Read);

                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                // i is the number of bytes this Read returned, and only that many are decoded;
                // padding is stripped by the decryptor.
                int i = decryptStream.Read(plainTextBytes, 0, plainTextBytes.Length);

                memoryStream.Close();
                decryptStream.Close();

                return Encoding.UTF8.GetString(plainTextBytes, 0, i);
			}
			catch( IndexOutOfRangeException )
			{
                // With bThrowException false, every failure returns the input string unchanged;
                // with true, the original exception is rethrown.
                if (bThrowException) 
                    throw;
                return( cipherText );
			}
			catch( FormatException )
			{
                if (bThrowException) 
                    throw;
                return (cipherText);
            }
			catch
			{
                if( bThrowException ) 
                    throw;
				return( cipherText );
			}
		}

		//================================================================
		public static void EncryptFile( string strKey, string strIv, string pathPlainTextFile, string pathCypheredTextFile )
		{
			byte[] key = Encoding.UTF8.GetBytes( strKey );
			byte[] iv = Encoding.UTF8.GetBytes( strIv );

			FileStream encryptFile = new FileStream( pathCypheredTextFile, FileMode.Create );

			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = key;
			rijndael.IV = iv;

			// Create an encryptor and a encryptStream from the encapsulated key and IV.
			ICryptoTransform transform = rijndael.CreateEncryptor();
			CryptoStream encryptStream = new CryptoStream( encryptFile, transform, CryptoStreamMode.Write );

			// OpenOrCreate means a missing input file is created empty, and the output then holds
			// a single 16-byte padding block.
			FileStream sFile = new FileStream( pathPlainTextFile, FileMode.OpenOrCreate );
			int b;
			while( ( b = sFile.ReadByte() ) != -1 )
				encryptStream.WriteByte( ( byte )b );

			sFile.Close();
			// Closing the crypto stream emits the final padded block, so it must come before the
			// output file is closed.
			encryptStream.Close();
			encryptFile.Close();
		}

		//================================================================
		public static void DecryptFile( string strKey, string strIv, string pathCypheredTextFile, string pathPlainTextFile )
		{
			byte[] key = Encoding.UTF8.GetBytes( strKey );
			byte[] iv = Encoding.UTF8.GetBytes( strIv );

			FileStream decryptFile = new FileStream( pathPlainTextFile, FileMode.Create );

			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.Mode = CipherMode.CBC;
			rijndael.Key = key;
			rijndael.IV = iv;

			ICryptoTransform transform = rijndael.CreateDecryptor();
			// Decryption runs in write mode: cipher bytes are pushed in and plain bytes land in
			// the output file, with padding removed when the stream closes at the end.
			CryptoStream decryptStream = new CryptoStream( decryptFile, transform, CryptoStreamMode.Write );

			FileStream sFile = new FileStream( pathCypheredTextFile, FileMode.OpenOrCreate );
			int b;
			while( ( b = sFile.ReadByte() ) != -1 )
				decryptStream.WriteByte( ( byte )b );

			decryptStream.Close();
			sFile.Close();
			decryptFile.Close();
		}
	}

	/**
	 * Classe de gestion des mot de passe servant à protéger les échanges avec les services
	 */
	public static class Secure
	{
		private static byte[] ms_MtpWs = Encoding.ASCII.GetBytes( "WS_PASSWORD_PLACEHOLDER" );
		/// <summary>
		/// The bytes are pure ASCII, so this UTF-8 decoding gives the same string GetMotDePasseWS
		/// returns, and VerifyMtpWS compares against that value.
		/// </summary>
		private static string ms_MtpWSdecrpyted = Encoding.UTF8.GetString( ms_MtpWs );
		public static string GetMotDePasseWS()
		{
			return Encoding.ASCII.GetString( ms_MtpWs );
		}

		public static bool VerifyMtpWS( string Mtp )
		{
			return ms_MtpWSdecrpyted == Mtp;
		}
		public static string CalculPasswordExportVM3(string licence)
		{
			string strMotDePasse = "";

			// Pads the number to six digits, e.g. "42" becomes "000042"; non-numeric input throws
			// FormatException.
			licence = Int32.Parse(licence).ToString("000000");
			for (int i = 0; i < 6; i++)
			{
				// Each output digit is the sum of a digit and its right neighbour mod 10, the last
				// wrapping to the first; "000042" gives 0,0,0,4,6,2, i.e. "000462".
				strMotDePasse += ((Byte.Parse(licence.Substring(i,1)) + Byte.Parse(licence.Substring((i+1)%6,1)))%10).ToString();
			}

			return strMotDePasse;
		}
	}
	/**
	 * Classe de gestion des droits
	 */
	public static class SynDroits
	{
		// cette fonction retourne vrai ou faux si le poste est un serveur
		// ou non
		public static bool DroitPosteServeur()
		{
			return true;
		}

    
    }
}
