/*
 * Turns text into compressed bytes and back, and zips a whole folder tree into one file, all with
 * DotNetZip. Compress encodes the text as UTF-8, then applies the format chosen by
 * EnumCompressionType. Decompress must be given the same type; it undoes that format and decodes
 * UTF-8 again. SevenZip_CompressDirectory copies each SevenZipParameter setting onto a ZipFile,
 * then adds every file not excluded by extension under its path relative to the folder, and saves.
 */
using System;
using System.IO;
using System.Text;
using Ionic.BZip2;
using Ionic.Zip;
using Ionic.Zlib;

namespace BravaTor
{
    /// <summary>
    /// Formats de compression. Les noms ZIP_DELAUT, TARBZIP2 et Compress sont ceux du service web
    /// (paramètres de ServiceDonnees) ; ZIP_DELAUT vaut ZIP et TARBZIP2 vaut TAR_BZIP2 pour Compression.
    /// </summary>
    public enum EnumCompressionType
    {
        DontCompress,
        /// <summary>
        /// Compress has no case of its own in Compress or Decompress, so it lands in the default
        /// branch and is handled as GZip, like GZip itself.
        /// </summary>
        Compress,
        ZIP,
        ZIP_DELAUT,
        BINAIRE,
        GZip,
        TAR_BZIP2,
        TARBZIP2
    }

    /// <summary>
    /// Compression des flux texte échangés (UTF-8) et des dossiers, sur DotNetZip
    /// </summary>
    public static class Compression
    {
        /// <summary>
        /// Nom de l'unique entrée d'une archive ZIP de texte
        /// </summary>
        const string ENTREEZIP = "message";

        public static byte[] Compress(string texte, EnumCompressionType type)
        {
            // The UTF-8 bytes are computed even for DontCompress, which returns them as they are
            // without writing to ms.
            byte[] donnees = Encoding.UTF8.GetBytes(texte);
            using (MemoryStream ms = new MemoryStream())
            {
                switch (type)
                {
                    case EnumCompressionType.DontCompress:
                        return donnees;
                    case EnumCompressionType.ZIP:
                    case EnumCompressionType.ZIP_DELAUT:
                        using (ZipFile zip = new ZipFile())
                        {
                            // The whole text becomes one entry named ENTREEZIP; Decompress reads
                            // entry 0, so it relies on this single-entry layout.
                            zip.AddEntry(ENTREEZIP, donnees);
                            zip.Save(ms);
                        }
                        break;
                    case EnumCompressionType.BINAIRE:
                        // The true argument keeps ms open when the compressor is disposed.
                        // Disposing it at the end of the using writes the last compressed block,
                        // so ms.ToArray below sees complete data. The BZip2 and GZip branches
                        // follow the same pattern.
                        using (DeflateStream z = new DeflateStream(ms, CompressionMode.Compress, true))
                            z.Write(donnees, 0, donnees.Length);
                        break;
                    case EnumCompressionType.TAR_BZIP2:
                    case EnumCompressionType.TARBZIP2:
                        using (BZip2OutputStream z = new BZip2OutputStream(ms, true))
                            z.Write(donnees, 0, donnees.Length);
                        break;
                    default:
                        using (GZipStream z = new GZipStream(ms, CompressionMode.Compress, true))
                            z.Write(donnees, 0, donnees.Length);
                        break;
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// The format is not detected from the bytes: type must be the one given to Compress for
        /// the same data.
        /// </summary>
        public static string Decompress(byte[] donnees, EnumCompressionType type)
        {
            using (MemoryStream entree = new MemoryStream(donnees))
            using (MemoryStream sortie = new MemoryStream())
            {
                switch (type)
                {
                    case EnumCompressionType.DontCompress:
                        return Encoding.UTF8.GetString(donnees);
                    case EnumCompressionType.ZIP:
                    case EnumCompressionType.ZIP_DELAUT:
                        // Only the first entry is extracted; any further entries in the archive
                        // are ignored.
                        using (ZipFile zip = ZipFile.Read(entree))
                            zip[0].Extract(sortie);
                        break;
                    case EnumCompressionType.BINAIRE:
                        using (DeflateStream z = new DeflateStream(entree, CompressionMode.Decompress))
                            z.CopyTo(sortie);
                        break;
                    case EnumCompressionType.TAR_BZIP2:
                    case EnumCompressionType.TARBZIP2:
                        using (BZip2InputStream z = new BZip2InputStream(entree))
                            z.CopyTo(sortie);
                        break;
                    default:
                        using (GZipStream z = new GZipStream(entree, CompressionMode.Decompress))
                            z.CopyTo(sortie);
                        break;
                }
                return Encoding.UTF8.GetString(sortie.ToArray());
            }
        }

        /// <summary>
        /// Zippe tout un dossier (sous-dossiers compris) dans zipOut avec les réglages donnés ;
        /// les fichiers dont l'extension est dans ExtensionFileIgnored (séparées par des ';') sont laissés de côté.
        /// </summary>
        public static void SevenZip_CompressDirectory(string dossier, string zipOut, SevenZipParameter parametres)
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.AlternateEncoding = parametres.AlternateEncoding;
                zip.AlternateEncodingUsage = parametres.AlternateEncodingUsage;
                zip.CompressionLevel = parametres.CompressionLevel;
                zip.CompressionMethod = parametres.CompressionMethod;
                zip.Encryption = parametres.Encryption;
                zip.ParallelDeflateMaxBufferPairs = parametres.ParallelDeflateMaxBufferPairs;
                zip.ParallelDeflateThreshold = parametres.ParallelDeflateThreshold;
                zip.Strategy = parametres.Strategy;
                zip.UseZip64WhenSaving = parametres.UseZip64WhenSaving;
                if (parametres.SaveProgress != null) zip.SaveProgress += parametres.SaveProgress;
                if (parametres.ZipError != null) zip.ZipError += parametres.ZipError;
                // A null list counts as empty. With ".log; tmp" the split gives ".log" and " tmp",
                // which the check below trims to "log" and "tmp". Because the comparison ignores
                // case, a.LOG and b.tmp are both skipped.
                string[] ignorees = (parametres.ExtensionFileIgnored ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string fichier in Directory.GetFiles(dossier, "*", SearchOption.AllDirectories))
                {
                    // An entry made only of spaces or dots trims to empty, and then it matches
                    // files with no extension, whose Path.GetExtension is empty.
                    if (Array.Exists(ignorees, e => string.Equals(Path.GetExtension(fichier).TrimStart('.'), e.Trim().TrimStart('.'), StringComparison.OrdinalIgnoreCase)))
                        continue;
                    // The path inside the archive is the file's folder relative to dossier. With
                    // dossier C:\d\ and file C:\d\sub\x.txt, C:\d\sub minus the 4 characters of
                    // C:\d gives \sub, then sub. A file directly in dossier gets an empty path.
                    string rep = Path.GetDirectoryName(fichier).Substring(dossier.TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar);
                    zip.AddFile(fichier, rep);
                }
                zip.Save(zipOut);
            }
        }
    }

    /// <summary>
    /// Réglages de SevenZip_CompressDirectory (ceux de DotNetZip ZipFile)
    /// </summary>
    public class SevenZipParameter
    {
        public Encoding AlternateEncoding = Encoding.UTF8;
        public ZipOption AlternateEncodingUsage = ZipOption.AsNecessary;
        public CompressionLevel CompressionLevel = CompressionLevel.Default;
        public CompressionMethod CompressionMethod = CompressionMethod.Deflate;
        public EncryptionAlgorithm Encryption = EncryptionAlgorithm.None;
        public string ExtensionFileIgnored = "";
        public int ParallelDeflateMaxBufferPairs = 16;
        /// <summary>
        /// 512 * 1024 = 524288 bytes, passed as is to ZipFile.ParallelDeflateThreshold.
        /// </summary>
        public long ParallelDeflateThreshold = 512 * 1024;
        public CompressionStrategy Strategy = CompressionStrategy.Default;
        public Zip64Option UseZip64WhenSaving = Zip64Option.AsNecessary;
        public EventHandler<SaveProgressEventArgs> SaveProgress;
        public EventHandler<ZipErrorEventArgs> ZipError;
    }
}
