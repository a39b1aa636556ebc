namespace syncom
{
    /// <summary>
    /// Accès au service web de données (ServiceDonnees) : le proxy est créé à la construction,
    /// son adresse peut être changée ensuite (TestDorsatix, [WS] URLDONNEES du config.ini).
    /// </summary>
    public class WebServiceAccess
    {
        /// <summary>
        /// Proxy SOAP du service de données
        /// </summary>
        public ServiceDonnees WS_Donnees { get; set; }

        public WebServiceAccess()
        {
            WS_Donnees = new ServiceDonnees();
        }

        /// <summary>
        /// Change l'adresse du service de données
        /// </summary>
        public void SeturlWsDonnees(string url)
        {
            if (WS_Donnees == null)
                WS_Donnees = new ServiceDonnees();
            WS_Donnees.Url = url;
        }
    }
}
