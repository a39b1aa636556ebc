using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BravaTor.Report
{
    /// <summary>
    /// Remplit un modèle HTML : chaque $CLE$ du modèle reçoit la valeur de CLE.
    /// Le modèle Synchro_Full.html est livré dans le dossier syncom du programme ; il sert quand le
    /// chemin donné n'existe pas.
    /// </summary>
    public class HTMLReportParser
    {
        string modele;

        public HTMLReportParser(string templatePath)
        {
            modele = templatePath;
        }

        /// <summary>
        /// Écrit le rapport rempli (EligibiltyReport.html, à côté du modèle) et retourne son chemin
        /// </summary>
        public string ParseReportAndGetResults(Dictionary<string, string> valeurs)
        {
            string source = File.Exists(modele) ? modele : Path.Combine(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "syncom"), Path.GetFileName(modele));
            StringBuilder html = new StringBuilder(File.ReadAllText(source, Encoding.UTF8));
            foreach (KeyValuePair<string, string> v in valeurs)
                html.Replace("$" + v.Key + "$", v.Value);
            string resultat = Path.Combine(Path.GetDirectoryName(modele), "EligibiltyReport.html");
            File.WriteAllText(resultat, html.ToString(), Encoding.UTF8);
            return resultat;
        }
    }
}
