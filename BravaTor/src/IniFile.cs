/*
 * Wraps the Windows private-profile API so that one INI file, fixed at construction, can be read
 * and written by section and key. Each reader fetches the raw text with GetPrivateProfileString
 * into a 355-character buffer and writes bench log lines before and after the call. It then
 * returns that text as a string, as an int with a fallback, or as a bool. ReadSection returns each
 * key=value entry of a section as a separate string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
namespace BravaTor
{
    public class IniFile
    {
        public string path;
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileSection(string section, IntPtr lpReturnedString, int nSize, string lpFileName);

        public IniFile(string INIPath)
        {
            if (String.IsNullOrEmpty(INIPath)) { throw new ArgumentNullException("IniFile.ctor : Path to file must be filled", "INIPath"); }
            // The FileInfo is built only so the framework checks the path syntax; the file itself
            // need not exist.
            try { FileInfo fi = new FileInfo(INIPath); }
            catch { throw new ArgumentException(String.Format("IniFile.Ctor : Provided path is not correct (actual : {0})", INIPath)); }
            path = INIPath;
            // Clears read-only and other attributes so later writes can succeed; a failure, such
            // as a file that does not exist yet, is ignored.
            try { File.SetAttributes(path, FileAttributes.Normal); }
            catch { }

        }
        public void IniWriteValue(string sSection, string sKey, string sValue)
        {
            if (String.IsNullOrEmpty(sKey)) { throw new ArgumentNullException("sKey", "IniFile.IniWriteValue : Key must be filled"); }
            WritePrivateProfileString(sSection, sKey, sValue, path);
        }
        public string IniReadValue(string sSection, string sKey)
        {

            if (String.IsNullOrEmpty(sKey)) { throw new ArgumentNullException("sKey", "IniFile.IniReadValue : Key must be filled"); }
            Log.bench(String.Format("Debut IniReadValue\n {0} : {1} {2}", sSection, sKey, Tools.pile()));
            StringBuilder temp = new StringBuilder(355);
            // A missing key yields the empty default, so callers get "" rather than null; values
            // longer than the buffer come back cut short.
            GetPrivateProfileString(sSection, sKey, "", temp, 355, path);
            Log.bench("Fin IniReadValue");
            return temp.ToString();

        }

        public int IniReadInt(string sSection, string sKey, int iDefaultValue = -1)
        {
            if (String.IsNullOrEmpty(sKey)) { throw new ArgumentNullException("sKey", "IniFile.IniReadInt : Key must be filled"); }
            Log.bench(String.Format("Debut IniReadValue\n {0} : {1} {2}", sSection, sKey, Tools.pile()));
            StringBuilder temp = new StringBuilder(355);
            GetPrivateProfileString(sSection, sKey, "", temp, 355, path);
            Log.bench("Fin IniReadValue");
            int result;

            // Empty or non-numeric text, such as a missing key or "abc", returns iDefaultValue,
            // which is -1 unless a caller passes another value.
            if (int.TryParse(temp.ToString(), out result))
            {
                return result;
            }
            else
                return iDefaultValue;
        }

        public bool IniReadBool(string sSection, string sKey)
        {

            if (String.IsNullOrEmpty(sKey)) { throw new ArgumentNullException("sKey", "IniFile.IniReadBool : Key must be filled"); }
            Log.bench(String.Format("Debut IniReadValue\n {0} : {1} {2}", sSection, sKey, Tools.pile()));
            StringBuilder temp = new StringBuilder(355);
            GetPrivateProfileString(sSection, sKey, "", temp, 355, path);
            Log.bench("Fin IniReadValue");
            // Only "1" is true; a missing key, an empty value or "0" all give false.
            bool result = temp.ToString() == "1";

            return result;
        }

        public string[] ReadSection(string sSection)
        {
            StringBuilder sBuilder = new StringBuilder();
            // The API fills the buffer with NUL-separated key=value strings ended by a double NUL,
            // and 2048 bytes bounds the whole section.
            IntPtr ptr = Marshal.AllocCoTaskMem(2048);
            try
            {
                int bytesRead = GetPrivateProfileSection(sSection, ptr, 2048, path);

                // Stopping at bytesRead - 1 drops the trailing separator, and each ANSI byte is
                // widened to a char, so "a=1\0b=2\0" splits into "a=1" and "b=2".
                for (int i = 0; i < (bytesRead - 1); i++)
                    sBuilder.Append((char)Marshal.ReadByte(ptr, i));
            }
            finally
            {
                Marshal.FreeCoTaskMem(ptr);
            }

            var sVal = sBuilder.ToString();
            return sVal.Split('\0');
        }
    }

}
