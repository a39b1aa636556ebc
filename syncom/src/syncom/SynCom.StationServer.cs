using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using BravaTor;

namespace syncom
{
    /// <summary>
    /// Serveur HTTP de la gare : il répond sur SERVICE/ADRESSE et SERVICE/PORTGARE aux demandes que
    /// les autres gares du réseau local font avec httprequete et DownloadFile.
    /// </summary>
    public partial class SynCom : Isyncom
    {
        private static readonly object ms_lockServeurGare = new object();
        private static readonly object ms_lockExportGare = new object();
        private static HttpListener ms_serveurGare = null;

        /// <summary>
        /// Démarre le serveur http de la gare s'il n'est pas déjà démarré. Il appartient à syncomexe :
        /// les autres processus lancent syncomexe (startSyncomexe) et n'écoutent pas eux-mêmes.
        /// </summary>
        private void DemarreServeurGare()
        {
            lock (ms_lockServeurGare)
            {
                if (ms_nomApp.ToUpper() != "SYNCOMEXE" || ms_serveurGare != null || string.IsNullOrEmpty(ms_config.IpServeur))
                    return;

                HttpListener serveur = new HttpListener();
                serveur.Prefixes.Add("http://" + ms_config.IpServeur + ":" + ClassConst.PortWebServerGare + "/");
                try
                {
                    serveur.Start();
                }
                catch (Exception ex)
                {
                    Log.HttpEcrire("Serveur http de la gare non démarré sur " + ms_config.IpServeur + ":" + ClassConst.PortWebServerGare + " : " + ex.Message, Log.NIVEAULOG.ERREUR);
                    return;
                }

                ms_serveurGare = serveur;
                Thread boucle = new Thread(BoucleServeurGare);
                boucle.IsBackground = true;
                boucle.Start();
            }
        }

        private static void BoucleServeurGare()
        {
            while (true)
            {
                HttpListenerContext contexte;
                try
                {
                    contexte = ms_serveurGare.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                // Chaque demande a son fil et sa SynCom : une demande qui rappelle la gare qui la fait n'attend pas la précédente.
                Thread reponse = new Thread(() =>
                {
                    try
                    {
                        new SynCom(false).RepondGare(contexte);
                    }
                    catch (Exception ex)
                    {
                        Log.HttpEcrire(ex.StackTrace + "\n" + ex.Message + "\n" + ex.Source, Log.NIVEAULOG.ERREUR);
                    }
                    finally
                    {
                        try
                        {
                            contexte.Response.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
                reponse.IsBackground = true;
                reponse.Start();
            }
        }

        /// <summary>
        /// Répond à une demande d'une gare : /TEST, /ESTMASTER, /GETNOM:, /GETAPPS:, /MACHINENAME,
        /// /RECEPTIONMESSAGEGARE:gare, /MESSAGEBIENRECU:id:gare, /MESSAGESBIENRECU:fichier, /MD5:id,
        /// /BASE:id, /BASEPRIO:id, /NBMESSAGESMONTPARNASSES?gare, /EXPORTMESSAGES?gare,
        /// /EXPORTFILEREADY?fichier, /GETEXPORTFILE?id, /RECEPTIONMESSAGEPRIORITAIREGARE:gare,
        /// /MESSAGEPRIORITAIREBIENRECU:id:gare, /SETNOMAPPLICATION:application:nom, et /id (le binaire).
        /// </summary>
        private void RepondGare(HttpListenerContext contexte)
        {
            string demande = HttpUtility.UrlDecode(contexte.Request.RawUrl).TrimStart('/');
            string reponse = null;
            string binaire = null;

            if (demande == "TEST")
                reponse = "OK";
            else if (demande.StartsWith("ESTMASTER"))
                reponse = IsLocalMaster() ? "OUI" : "NON";
            else if (demande.StartsWith("GETNOM:"))
                reponse = SynConfig.GetNomService();
            else if (demande.StartsWith("GETAPPS:"))
                reponse = GetApplications(false);
            else if (demande == "MACHINENAME")
                reponse = Environment.MachineName;
            else if (demande.StartsWith("RECEPTIONMESSAGEGARE:"))
            {
                string gare = Parametre(demande, ':');
                reponse = ms_config.LocalMaster ? MessageReceptionGareAtMaster(gare) : MessageReceptionGare(gare);
            }
            else if (demande.StartsWith("RECEPTIONMESSAGEPRIORITAIREGARE:"))
                reponse = MessagePrioritaireReceptionGare(Parametre(demande, ':'));
            else if (demande.StartsWith("MESSAGEBIENRECU:"))
            {
                string[] idGare = Parametre(demande, ':').Split(new char[] { ':' }, 2);
                reponse = idGare.Length == 2 && MessageBienRecuParGare(idGare[0], idGare[1]) ? "OK" : "NON";
            }
            else if (demande.StartsWith("MESSAGEPRIORITAIREBIENRECU:"))
            {
                string[] idGare = Parametre(demande, ':').Split(new char[] { ':' }, 2);
                reponse = idGare.Length == 2 && MessagePrioritaireBienRecuParGare(idGare[0], idGare[1]) ? "OK" : "NON";
            }
            else if (demande.StartsWith("MESSAGESBIENRECU:"))
                reponse = MessagesBienRecusParGare(Parametre(demande, ':'), contexte.Request.RemoteEndPoint.Address.ToString()) ? "OK" : "NON";
            else if (demande.StartsWith("MD5:"))
            {
                string id = Parametre(demande, ':');
                reponse = FichierDansRepertoire(ClassConst.rep_binaire(false), id) && File.Exists(ClassConst.rep_binaire(false) + id) ? Tools.MD5(ClassConst.rep_binaire(false) + id) : "";
            }
            else if (demande.StartsWith("BASE:") || demande.StartsWith("BASEPRIO:"))
            {
                SynMessage _m = new SynMessage();
                _m.IdMessage = Parametre(demande, ':');
                _m.prioritaire = demande.StartsWith("BASEPRIO:");
                reponse = _m.EstEnBase() ? "OUI" : "NON";
            }
            else if (demande.StartsWith("NBMESSAGESMONTPARNASSES?"))
            {
                // Les messages que la gare n'a pas encore reçus : après ses accusés, elle ne redemande pas d'export.
                string gare = EchapperIdentifiantSql(Parametre(demande, '?'));
                reponse = ElsaNor.ClassSQL.NbEnreg("SELECT COUNT(*) FROM \"MESSAGES_" + gare + "\" AS m LEFT OUTER JOIN \"MESSAGESTRAITESRESEAU_" + gare + "\" AS mtr ON m.IDNUMMESSAGE = mtr.IDNUMMESSAGE WHERE mtr.IDNUMMESSAGE IS NULL").ToString();
            }
            else if (demande.StartsWith("EXPORTMESSAGES?"))
                reponse = ExportMessagesPourGare(Parametre(demande, '?')) ? "OK" : "NON";
            else if (demande.StartsWith("EXPORTFILEREADY?"))
                reponse = ImportExportDeGare(Parametre(demande, '?'), contexte.Request.RemoteEndPoint.Address.ToString()) ? "OK" : "NON";
            else if (demande.StartsWith("GETEXPORTFILE?"))
                binaire = Parametre(demande, '?');
            else if (demande.StartsWith("SETNOMAPPLICATION:"))
            {
                string[] appNom = Parametre(demande, ':').Split(new char[] { ':' }, 2);
                reponse = appNom.Length == 2 && UpdateApplicationName(appNom[0], appNom[1]) ? "OK" : "NON";
            }
            else
                binaire = demande;

            if (reponse != null)
            {
                byte[] contenu = Encoding.UTF8.GetBytes(reponse);
                contexte.Response.ContentType = "text/plain; charset=utf-8";
                contexte.Response.ContentLength64 = contenu.Length;
                contexte.Response.OutputStream.Write(contenu, 0, contenu.Length);
            }
            else if (FichierDansRepertoire(ClassConst.rep_binaire(false), binaire) && File.Exists(ClassConst.rep_binaire(false) + binaire))
            {
                byte[] contenu = File.ReadAllBytes(ClassConst.rep_binaire(false) + binaire);
                contexte.Response.ContentType = "application/octet-stream";
                contexte.Response.ContentLength64 = contenu.Length;
                contexte.Response.OutputStream.Write(contenu, 0, contenu.Length);
            }
            else
            {
                contexte.Response.StatusCode = 404;
            }
        }

        /// <summary>
        /// Ce qui suit le premier séparateur de la demande
        /// </summary>
        private static string Parametre(string demande, char separateur)
        {
            return demande.Substring(demande.IndexOf(separateur) + 1);
        }

        /// <summary>
        /// La gare qui demande a écrit dans son dossier binaires\Ack\ le fichier d'accusés (id1$id2$...) :
        /// on le lit chez elle et on marque chaque message comme reçu par elle.
        /// </summary>
        private bool MessagesBienRecusParGare(string fichierAck, string ipGare)
        {
            SynGare gare = GetMontparnassesByIP(ipGare);
            if (gare == null)
                return false;

            string ids = httprequete("http://" + gare.ip + ":" + ClassConst.PortWebServerGare + "/" + ClassConst.rep_Ack.Replace('\\', '/') + HttpUtility.UrlEncode(fichierAck));
            bool ok = true;
            foreach (string id in ids.Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ok &= MessageBienRecuParGare(id, gare.guid);
            }
            return ok;
        }

        /// <summary>
        /// Le master écrit les messages en attente pour la gare dans un fichier d'export et prévient la gare
        /// (EXPORTFILEREADY) qu'elle peut le prendre.
        /// </summary>
        private bool ExportMessagesPourGare(string guidGare)
        {
            SynGare gare = GetMontparnassesByGUID(guidGare);
            if (gare == null)
                return false;

            string messages = MessageReceptionGareAtMaster(guidGare);
            if (messages == "")
                return true;

            string nomFichier = "export_" + guidGare;
            string dossier = Path.Combine(ClassConst.rep_binaire(false), ClassConst.rep_ExportDirectory);
            if (!Directory.Exists(dossier))
                Directory.CreateDirectory(dossier);
            File.WriteAllText(Path.Combine(dossier, nomFichier), messages);

            // Les demandes ont chacune leur fil : la cible et le fichier d'export, communs, servent à une seule à la fois.
            lock (ms_lockExportGare)
            {
                ms_str_MontparnasseCible = guidGare;
                ms_str_FileExportName = ClassConst.rep_ExportDirectory.Replace('\\', '/') + nomFichier;
                EndExportTranfertLocalInSingleFile();
            }
            return true;
        }

        /// <summary>
        /// Le master a préparé un fichier d'export pour nous : on le télécharge chez lui et on en lit les messages.
        /// </summary>
        private bool ImportExportDeGare(string fichierExport, string ipGare)
        {
            SynGare gare = GetMontparnassesByIP(ipGare);
            if (gare == null)
                return false;

            string messages = httprequete("http://" + gare.ip + ":" + ClassConst.PortWebServerGare + "/GETEXPORTFILE?" + HttpUtility.UrlEncode(fichierExport));
            if (messages == "")
                return false;

            ReadXmlMessages(messages, gare, this, ms_myIni.IniReadValue("SERVICE", "GUID"), 0, true);
            ms_config.SetExportMessageAsking(false);
            return true;
        }
    }
}
