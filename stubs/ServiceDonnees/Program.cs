// Stand-in for the central SOAP web service ServiceDonnees.asmx (SOAP 1.1, document/literal, namespace
// http://WSEPSIDONNEES.org/), which the client proxy syncom.ServiceDonnees calls. It listens on 127.0.0.1 only.
// Start: mono ServiceDonneesStandIn.exe <port> [data folder]
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace ServiceDonneesStandIn
{
    static class Program
    {
        public const string NS = "http://WSEPSIDONNEES.org/";
        const string SOAP = "http://schemas.xmlsoap.org/soap/envelope/";

        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ServiceDonneesStandIn.exe <port> [data folder]");
                return 2;
            }
            string dossier = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "ServiceDonneesStandIn-" + port);
            Operations ops = new Operations(dossier);

            HttpListener ecoute = new HttpListener();
            ecoute.Prefixes.Add("http://127.0.0.1:" + port + "/");
            ecoute.Start();
            Console.WriteLine("ServiceDonnees stand-in listening on http://127.0.0.1:" + port + "/ServiceDonnees.asmx (data " + dossier + ")");
            while (true)
            {
                HttpListenerContext ctx = ecoute.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Traite(ctx, ops));
            }
        }

        static void Traite(HttpListenerContext ctx, Operations ops)
        {
            string reponse;
            int statut = 200;
            try
            {
                XmlDocument requete = new XmlDocument();
                requete.Load(ctx.Request.InputStream);
                XmlNamespaceManager nsm = new XmlNamespaceManager(requete.NameTable);
                nsm.AddNamespace("s", SOAP);
                XmlElement op = (XmlElement)requete.SelectSingleNode("/s:Envelope/s:Body/*", nsm);
                Resultat r = ops.Appelle(op);
                Console.WriteLine(op.LocalName);
                reponse = Enveloppe("<" + op.LocalName + "Response xmlns=\"" + NS + "\">" + r.Xml(op.LocalName + "Result") + "</" + op.LocalName + "Response>");
            }
            catch (Exception ex)
            {
                statut = 500;
                Console.WriteLine("Fault: " + ex.Message);
                reponse = Enveloppe("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + Echappe(ex.Message) + "</faultstring></soap:Fault>");
            }
            byte[] octets = Encoding.UTF8.GetBytes(reponse);
            ctx.Response.StatusCode = statut;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = octets.Length;
            ctx.Response.OutputStream.Write(octets, 0, octets.Length);
            ctx.Response.Close();
        }

        static string Enveloppe(string corps)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SOAP + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + corps + "</soap:Body></soap:Envelope>";
        }

        public static string Echappe(string s)
        {
            return System.Security.SecurityElement.Escape(s);
        }
    }

    /// <summary>
    /// Answer of one operation, written as the literal XML element the proxy's XmlSerializer reads.
    /// </summary>
    class Resultat
    {
        object valeur;
        bool vide;

        public static Resultat Void() { return new Resultat { vide = true }; }
        public static Resultat De(object v) { return new Resultat { valeur = v }; }

        public string Xml(string nom)
        {
            if (vide || valeur == null) return "";
            string texte;
            if (valeur is bool) texte = (bool)valeur ? "true" : "false";
            else if (valeur is byte[]) texte = Convert.ToBase64String((byte[])valeur);
            else if (valeur is string[])
            {
                StringBuilder sb = new StringBuilder();
                foreach (string s in (string[])valeur)
                    sb.Append(s == null ? "<string xsi:nil=\"true\" />" : "<string>" + Program.Echappe(s) + "</string>");
                return "<" + nom + ">" + sb + "</" + nom + ">";
            }
            else if (valeur is IFormattable) texte = ((IFormattable)valeur).ToString(null, CultureInfo.InvariantCulture);
            else texte = Program.Echappe(valeur.ToString());
            return "<" + nom + ">" + texte + "</" + nom + ">";
        }
    }
}
