/*
 * Watches a folder tree and turns file activity into SynCom messages that carry only the file
 * path: an add for created, changed or renamed-to files, and a delete for deleted or renamed-from
 * ones. The constructor sets up an application identity and starts watching at once. Each handler
 * runs under one static lock and passes the path through AcceptFile's filters. It then drops
 * folders and repeated events and calls PosteXml. PosteXml skips an add whose bytes match the last
 * file it posted, and otherwise builds and posts the message. Exceptions are logged and swallowed,
 * so a failing event does not stop the handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravaTor;
namespace syncom
{
    public class FileWatch
    {
        /// <summary>
        /// The last posted file and its content, kept per watcher.
        /// </summary>
        private string oldFichier = "";
        /// <summary>
        /// Null until a first add is posted, and reset to null by each delete. It is compared with
        /// a fresh read so that an unchanged file is not posted twice in a row.
        /// </summary>
        private byte[] oldFichierBytes = null;
        /// <summary>
        /// Serialises the handling of events of every watcher: they share the SynCom XML buffer and
        /// MessagePoste refuses a second post while one is in progress.
        /// </summary>
        private static readonly object verrou = new object();

        public FileSystemWatcher fileSystemWatcher;
        private string path;
        private string filter;
        private SynApplicationMetier application;
        private string destinataire = "";
        /// <summary>
        /// Path of an optional ignore file, reread on every AcceptFile call. When it is empty, only
        /// the built-in exclusions apply.
        /// </summary>
        private string fichierignore = "";
        /// <summary>
        /// Path and last write time of the last accepted event, kept as text; two events with the
        /// same path and time are treated as duplicates.
        /// </summary>
        private string str_lastDate = "";
        private SynCom syn;
        /// <summary>
        /// Events can arrive as soon as watch() runs, since it is the last step and switches event
        /// raising on.
        /// </summary>
        public FileWatch(SynCom syn, string NomApplication, string destinataire,string versionLogMetier, string path, string fichierignore = "", string filter = "*.*")
        {
            this.syn = syn;
            this.path = path;
            this.filter = filter;
            // The application is built with iniObj true and the shared SynCom, so it reuses this
            // connection. Its name and versionLogMetier go into every posted message.
            this.application = new SynApplicationMetier(NomApplication, true, this.syn);
            this.application.versionLogMetier = versionLogMetier;
            this.destinataire = destinataire;
            this.fichierignore = fichierignore;
            this.watch();
        }

        /// <summary>
        /// Stops event raising for half a second and then restarts it. Changes that happen while
        /// raising is off are not delivered.
        /// </summary>
        private void tempo()
        {
            this.fileSystemWatcher.EnableRaisingEvents = false;
            System.Threading.Thread.Sleep(500);
            this.fileSystemWatcher.EnableRaisingEvents = true;
        }
        private void watch()
        {
            this.fileSystemWatcher = new FileSystemWatcher();
            this.fileSystemWatcher.Path = path;
            // Only name, last-write and creation-time changes raise events, and
            // IncludeSubdirectories extends this to every folder below path.
            this.fileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
            // 64 KB is the largest buffer FileSystemWatcher accepts. A burst that still overflows
            // it is reported through the Error event, not as file events.
            this.fileSystemWatcher.InternalBufferSize = 65536;
            this.fileSystemWatcher.IncludeSubdirectories = true;
            // Created, Changed and Deleted share one handler, which tells them apart by
            // ChangeType.
            this.fileSystemWatcher.Changed += (s, e) => { lock (verrou) fsw_Changed(s, e); };
            this.fileSystemWatcher.Deleted += (s, e) => { lock (verrou) fsw_Changed(s, e); };
            this.fileSystemWatcher.Created += (s, e) => { lock (verrou) fsw_Changed(s, e); };
            this.fileSystemWatcher.Renamed += (s, e) => { lock (verrou) fsw_Renamed(s, e); };
            // Errors, overflow included, are only logged. This handler takes no lock and does not
            // restart watching.
            fileSystemWatcher.Error += FileSystemWatcherOnError;
            this.fileSystemWatcher.EnableRaisingEvents = true;
        }

        private static void FileSystemWatcherOnError(object sender, ErrorEventArgs errorEventArgs)
        {
            Log.Ecrire(errorEventArgs.GetException().Message, BravaTor.Log.NIVEAULOG.ERREUR);
        }

        /// <summary>
        /// A rename is sent as a delete of the old path and then an add of the new one, in that
        /// order, so the receiver never holds both names. Each path goes through AcceptFile.
        /// </summary>
        private void fsw_Renamed(object source, RenamedEventArgs e)
        {
            try
            {
                // The old path no longer exists, so its existence check is turned off, while the
                // new path gets the full check. Either half can be posted alone: renaming a.tmp to
                // a.doc posts only an add of a.doc, because .tmp is excluded.
                if (AcceptFile(e.OldFullPath.ToString(), false))
                    this.PosteXml("BINAIRE_Del", e.OldFullPath.ToString());
                if (AcceptFile(e.FullPath.ToString()))
                    this.PosteXml("BINAIRE_Add", e.FullPath.ToString());

            }
            catch (System.Exception Exception)
            {
                Log.Ecrire(Exception.Message, BravaTor.Log.NIVEAULOG.ERREUR);
            }
        }
        /// <summary>
        /// A Deleted path cannot be checked for existence, so AcceptFile is told to skip that test.
        /// Every other kind must point at an existing file.
        /// </summary>
        private void fsw_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                bool verifFichier = true;
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    verifFichier = false;
                }
                if (!AcceptFile(e.FullPath.ToString(), verifFichier))
                {
                    return;
                }
                // The duplicate key joins the path and the last write time. For example,
                // C:\d\a.txt raising two Changed events with the same write time gives the same
                // key twice.
                FileInfo fileinfo = new FileInfo(e.FullPath.ToString());
                String LastDate = e.FullPath + fileinfo.LastWriteTime.ToString();
                // Paths that are existing folders are dropped here.
                if (System.IO.Directory.Exists(e.FullPath))
                {
                    return;
                }
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    // A file that exists again by the time its Deleted event is handled is not
                    // reported as deleted. This happens, for example, when a program saves by
                    // deleting and recreating the file. Its Created or Changed event is then
                    // handled as usual.
                    if (fileinfo.Exists)
                    {
                        return;
                    }
                }
                else
                {
                    // Saving a file often raises several Changed events with the same path and
                    // write time; only the first one is posted.
                    if (this.str_lastDate == LastDate)
                    {
                        return;
                    }
                }
                // Deletes also record their key, so the duplicate check always compares against
                // the last accepted event of any kind.
                this.str_lastDate = LastDate;
                // Created and Changed both become BINAIRE_Add; only Deleted becomes BINAIRE_Del.
                switch (e.ChangeType)
                {
                    case WatcherChangeTypes.Deleted:
                        this.PosteXml("BINAIRE_Del", e.FullPath.ToString());
                        break;
                    default:
                        this.PosteXml("BINAIRE_Add", e.FullPath.ToString());
                        break;
                }

            }
            catch (System.Exception Exception)
            {
                Log.Ecrire(Exception.Message, BravaTor.Log.NIVEAULOG.ERREUR);
            }
        }

        private static void OnFileChanged(object source, FileSystemEventArgs e)
        {
            Console.WriteLine("File: " + e.FullPath + " " + e.ChangeType);
        }

        /// <summary>
        /// Returns true when the message is posted or deliberately skipped, and false when an
        /// exception was logged. The event handlers ignore this result.
        /// </summary>
        private bool PosteXml(string methode, string fichier)
        {
            try
            {
                if (methode == "BINAIRE_Add")
                {
                    // Waits as long as another process holds the file; there is no time limit, so
                    // a file that stays locked blocks the events of every watcher (see verrou).
                    while (Tools.IsFileinUse(fichier))
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    // Content is compared only when the same path is added twice in a row. If
                    // a.txt is saved twice with identical bytes, it posts once. If b.txt is posted
                    // in between, a.txt's bytes are no longer held and it posts again.
                    if (oldFichier == fichier)
                    {
                        byte[] nouveauxBytes = Tools.ReadAllBytes(fichier);
                        if (oldFichierBytes != null && nouveauxBytes != null && oldFichierBytes.SequenceEqual(nouveauxBytes))
                        {
                            return true;
                        }
                    }
                    // The read is kept for the next comparison. If the read gives null, there is
                    // nothing to compare, so the next add of this path is posted.
                    oldFichierBytes = Tools.ReadAllBytes(fichier);
                    oldFichier = fichier;

                }
                else
                {
                    // A delete clears the held content, so re-adding a file with the same bytes
                    // after a delete is posted.
                    oldFichierBytes = null;
                    oldFichier = "";
                }

                string XML = "";
                // The message is built in SynCom's buffer in this order: reset, one message under
                // a new GUID with BINAIRE_Add or BINAIRE_Del as method, one FICHIER item holding
                // only the path, then the XML is read and posted.
                this.syn.xml_RAZMessage();
                string uidMessage = this.syn.GetGuid();
                this.syn.xml_addMessage(uidMessage, this.application.Get_NomApplicationMetier(), this.application.versionLogMetier, destinataire, this.syn.GetSessionMetier(), methode, 1, false);
                this.syn.xml_addItem(uidMessage, "FICHIER", fichier, "1");
                XML = this.syn.xml_getXML();
                this.syn.MessagePoste(this.application.Get_NomApplicationMetier(), XML, false);
                Log.Ecrire("envoi message binaire " + fichier, Log.NIVEAULOG.INFOS);
                return true;
            }
            catch (System.Exception Exception)
            {
                Log.Ecrire(Exception.Message, BravaTor.Log.NIVEAULOG.ERREUR);
                return false;
            }
        }

        /// <summary>
        /// Rejects a path when EveCanWrite refuses it, when verifFichier is true and no file
        /// exists, or when it matches an exclusion. An exclusion can be an extension, a full path,
        /// a folder, a bare name from the ignore file, or a name fragment. Any exception also
        /// yields false, so the event is dropped.
        /// </summary>
        private bool AcceptFile(string file, bool verifFichier = true)
        {
            try
            {
                Log.Ecrire("analyse du fichier " + file, Log.NIVEAULOG.INFOS);
                // This test comes before the existence check, so a refused path is dropped for
                // deletes as well.
                if (!ElsaNor.ClassSQL.EveCanWrite(file))
                {
                    return false;
                }

                // The lists are rebuilt and the ignore file is reread on every call, so edits to
                // that file apply from the next event on.
                List<FileInfo> lstFilesIgnore = new List<FileInfo>();
                List<FileInfo> lstRepertoiresIgnore = new List<FileInfo>();
                List<string> lstExtensionsIgnore = new List<string>();
                List<string> lstNameFilesIgnore = new List<string>();
                List<string> lstCaracteresIgnore = new List<string>();
                if (verifFichier)
                {
                    if (!File.Exists(file))
                    {
                        return false;
                    }
                }
                FileInfo fileInfo = new FileInfo(file);

                //'chercher les fichiers du fichier d'exclusion
                if (fichierignore != "" && File.Exists(fichierignore))
                {
                    string l_str_lecture;
                    StreamReader lsr_reader = new StreamReader(fichierignore);
                    l_str_lecture = lsr_reader.ReadLine();
                    while (l_str_lecture != null)
                    {
                        Console.WriteLine(l_str_lecture);
                        if (l_str_lecture.Trim() != "")
                        {
                            string repertoire = ClassConst.CheminVega("c:\\vega5\\fichiers\\"); //'chemin du répertoire
                            string fich = "FICHIER:";
                            // Each non-blank line is one rule. A line containing FICHIER: ignores
                            // that bare name in any folder, once the token is removed. Any other
                            // line is a path relative to the base files folder. For example,
                            // FICHIER:notes.txt ignores every notes.txt, while sub\a.dat ignores
                            // only that one file.
                            if (l_str_lecture.IndexOf(fich) > -1)
                            {
                                string nomfichierseul = l_str_lecture.Replace(fich, "");
                                lstNameFilesIgnore.Add(nomfichierseul);
                            }
                            else
                            {
                                lstFilesIgnore.Add(new FileInfo(repertoire + l_str_lecture));
                            }
                        }
                        l_str_lecture = lsr_reader.ReadLine();
                    }

                    lsr_reader.Close();
                }
                // Built-in full-path exclusions under the base files folder. They are added
                // whether or not an ignore file exists.
                lstFilesIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\vg5.ini")));
                lstFilesIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\test.txt")));
                lstFilesIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\$danger$.$$$")));
                lstFilesIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\HistoAnomalie")));
                // A path ending in a separator has that folder as its directory part. These
                // entries therefore match files lying directly in XBILAN or Scor_SEH, not files in
                // folders below them.
                lstRepertoiresIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\XBILAN\\")));
                lstRepertoiresIgnore.Add(new FileInfo(ClassConst.CheminVega("c:\\vega5\\fichiers\\Scor_SEH\\")));

                lstExtensionsIgnore.Add(".ini");
                lstExtensionsIgnore.Add(".ssv");
                lstExtensionsIgnore.Add(".ndx");
                lstExtensionsIgnore.Add(".mmo");
                lstExtensionsIgnore.Add(".tmp");

                lstCaracteresIgnore.Add("~$");
                lstCaracteresIgnore.Add("Source de données");

                //'test envoi binaire sur les extensions à exclure
                string foundExtensionsIgnore = lstExtensionsIgnore.Find(fichierinfo => fichierinfo.ToUpper() == fileInfo.Extension.ToUpper());

                //'test envoi binaire sur les fichiers à exclure
                FileInfo foundFilesIgnore = lstFilesIgnore.Find(fichierinfo => fichierinfo.FullName.ToUpper() == fileInfo.FullName.ToUpper());

                //'test envoi binaire sur les repertoire à exclure
                FileInfo foundRepIgnore = lstRepertoiresIgnore.Find(fichierinfo => fichierinfo.DirectoryName.ToUpper() == fileInfo.DirectoryName.ToUpper());

                //'test envoi binaire sur les noms de fichiers à exclure
                string foundNameFilesIgnore = lstNameFilesIgnore.Find(nom => nom.ToUpper() == fileInfo.Name.ToUpper());

                // All four lookups compare in upper case, so case is ignored. Extensions must
                // match whole: report.TMP matches .tmp, but report.tmp1 does not.
                if (foundExtensionsIgnore != null)
                {
                    return false;
                }
                if (foundFilesIgnore != null)
                {
                    return false;
                }
                if (foundRepIgnore != null)
                {
                    return false;
                }
                if (foundNameFilesIgnore != null)
                {
                    return false;
                }

                //'test envoi si le nom du fichier contient des caracteres à exclure
                foreach (string caracteres in lstCaracteresIgnore)
                {
                    // Fragments match anywhere in the file name, ignoring case. For example,
                    // ~$report.docx is rejected because of ~$.
                    if (fileInfo.Name.ToUpper().IndexOf(caracteres.ToUpper()) > -1)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (System.Exception Exception)
            {
                Log.Ecrire(Exception.Message, BravaTor.Log.NIVEAULOG.ERREUR);
                return false;
            }
        }


    }
}
