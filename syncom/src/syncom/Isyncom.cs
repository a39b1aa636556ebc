using System;

namespace syncom
{
    /// <summary>
    /// Callback signature taking one text message; any method passed to it must take exactly one
    /// string and return nothing.
    /// </summary>
    public delegate void InfoHttpHandler(string message); 

	/// <summary>
	/// Local messaging contract; the xml_ members act on a message XML object kept by the
	/// implementation, so xml_RAZMessage, then xml_addMessage and xml_addItem, are meant to be
	/// called in order on the same instance.
	/// </summary>
	public interface Isyncom
	{
		/// <summary>
		/// Retourne l'identifiant unique du sous-système (ici le répertoire des synchros, ex: c:\synchro)
		/// </summary>
		/// <returns>Identifiant du sous-système</returns>
		string GetGuid();
        /// <summary>
        /// Switches the looping mode of the implementation; this contract puts no limit on when it
        /// may be called.
        /// </summary>
        void SetEnboucle(bool enboucle);
		/// <summary>
		/// Poste un messages
		/// </summary>
		/// <param name="Emetteur">Identifiant de l'application d'envoi. Format = GUID</param>
		/// <param name="Destinataires">Liste des GUIDs destinataires séparées par un point-virgule ';'. Si vide, alors c'est un appel à traiter les messages</param>
		/// <param name="messageXML">Contenu du message au format XML</param>
		/// <returns>Identifiant GUID du message posté</returns>
		string MessagePoste(string Application, string messageXML, bool _bo_messageprio = false);
		/// <summary>
		/// Retourne la liste des messages étant destinés à l'Application
		/// </summary>
		/// <param name="Application">Identifiant de l'application qui effectue la demande. Format = GUID</param>
		/// <returns>Liste des informations des messages. 1 message=1 ligne et ';' champs séparateur de ligne: identifiant, guid, bytes, ext</returns>
		string MessageReception(string Application);
		/// <summary>
		/// Marquer le message comme non-lu pour l'application
		/// </summary>
		/// <param name="Destinataire">Identifiant de l'application. Format = GUID</param>
		/// <param name="idMessage">Identifiant du message. Format = GUID</param>
		void MessageMarquerNonLu(string Application, string idMessage);
		/// <summary>
		/// Supprime le message pour l'application
		/// </summary>
		/// <param name="Application">Identifiant de l'application. Format = GUID</param>
		/// <param name="GUIDMessage">Identifiant du message. Format = GUID</param>
		/// <returns>Renvoi vrai si le traitement c'est technique passé ou non</returns>
		bool MessageTraite(string Application, string GUIDMessage);
		/// <summary>
		/// Permet de savoir si on lit ses propres messages
		/// </summary>
		void SetLireMesMessages(bool lire);
		/// <summary>
		/// Permet de savoir si on lit ses propres messages
		/// </summary>
		bool GetLireMesMessages();
		/// <summary>
		/// Enregistrement du couple (nom logiciel, n° version)
		/// </summary>
		/// <param name="Application">Guid de l'application</param>
		/// <returns>Vrai si tout c'est bien passé sinon False</returns>
		bool ApplicationEnregistre(string Application);
		/// <summary>
		/// Déenregistrement du couple (nom logiciel, n° version)
		/// </summary>
		/// <param name="Application">Guid de l'application</param>
		/// <returns>Vrai si tout c'est bien passé sinon False</returns>
		bool ApplicationDesenregistre(string Application);
		/// <summary>
		/// Teste si le couple (nom logiciel, version) est référencée
		/// </summary>
		/// <param name="Application">Guid de l'application</param>
		/// <returns>Vrai si tout c'est bien passé sinon False</returns>
		bool ApplicationEstEnregistre(string Application);

		/// <summary>
		/// Recherche le nom du logiciel associé à l'Application
		/// </summary>
		/// <param name="Application">Guid de l'application</param>
		/// <returns>Nom du logiciel</returns>
		string GetNomLogiciel(string NomLogiciel, string NumVersion, string lstPS);

		/// <summary>
		/// Ajouter un partage d'information envers une application donnée
		/// </summary>
		/// <param name="Application">Application défini le site de synchro émetteur de message</param>
		/// <param name="NomApplicationCollaboratif">NomApplication défini le site de synchro récepteur de message</param>
		/// <returns></returns>
		bool PartageAjoute(string Application, string NomApplicationCollaboratif);

		/// <summary>
		/// Supprime le partage d'information envers une application donnée
		/// </summary>
		/// <param name="Application">Application défini le site de synchro émetteur de message</param>
		/// <param name="NomApplicationCollaboratif">NomApplication défini le site de synchro récepteur de message</param>
		/// <returns></returns>
		bool PartageSupprime(string Application, string NomApplicationCollaboratif);
		/// <summary>
		/// Renvoi true si l'applicationdemandeur peut recevoir des messages envoyé par la source
		/// </summary>
		/// <param name="Application1"></param>
		/// <param name="Application2"></param>
		/// <returns></returns>
		bool ApplicationsSontCollaboratifs(string Application1, string Application2);

		/// <summary>
		/// Calcul le nom du fichier XML du messages
		/// </summary>
		/// <param name="guidMessage"></param>
		/// <returns></returns>
		string GetNomFichierXML(string guidMessage);
		/// <summary>
		/// Supprimer les messages plus vieux que la date paramétrée
		/// </summary>
		/// <param name="supprimer">Si true supprimer les messages sinon on fait juste le déplacement en base des messages obsélètes</param>
		/// <param name="_prio">prioritaire ou pas</param>
		/// <returns>
		/// 0 :Impossible de purger
		/// -1 : "supprimer" est à false et la base de donnée est déjà utilisé (normal mais à spécifier)
		/// 1 : Purge efectué correctement
		/// </returns>
		int purgeBDD(bool supprimer = false, bool _prio = false);
		/// <summary>
		/// Renvoi tous les applications connu du sous-système
		/// </summary>
		/// <returns></returns>
		string GetApplications(bool inclureAppWS = false);
		/// <summary>
		/// Enlève d'éventuels noeuds de message de l'objet
		/// </summary>
		/// <returns></returns>
		bool xml_RAZMessage();
		/// <summary>
		/// Ajoute un message dans l'objet XML
		/// </summary>
		/// <param name="guid_message"></param>
		/// <param name="guid_sender"></param>
		/// <param name="version_sender"></param>
		/// <param name="guid_receiver"></param>
		/// <param name="guid_session"></param>
		/// <param name="information_name"></param>
		/// <param name="message_type"></param>
		/// <returns></returns>
        string xml_addMessage(string guid_message, string guid_sender, string version_sender, string guid_receiver, string guid_session, string information_name, int message_type, bool _bo_prio = false);
		/// <summary>
		/// Ajoute un information (un champ) dans le message envoyé, ce champ contient un différentiel de stucture de donnée
		/// </summary>
		/// <param name="guid_message"></param>
		/// <param name="nom_rubrique"></param>
		/// <param name="valeur_rubrique"></param>
		/// <param name="type_rubrique"></param>
		/// <returns></returns>
		string xml_addItem(string guid_message, string nom_rubrique, string valeur_rubrique, string type_rubrique);
		/// <summary>
		/// Ajoute un message dans la classe avec les informations du flux XML passé en paramètre
		/// </summary>
		/// <param name="xml_flux"></param>
		/// <returns></returns>
		bool xml_LoadMessage(string xml_flux);
		/// <summary>
		/// Renvoi le nombre de messages contenu dans l'objet XML
		/// </summary>
		/// <returns></returns>
		string xml_getMessages();
		/// <summary>
		/// Renvoi l'application émetteur du guid du message
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getSender(string guid_message);
        /// <summary>
        /// Renvoi l'application récepteur du guid du message
        /// </summary>
        /// <param name="guid_message"></param>
        /// <returns></returns>
        string xml_getReceiver(string guid_message);
		/// <summary>
		/// Renvoi le guid de session du message
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getSession(string guid_message);
		/// <summary>
		/// Renvoi le guid de commande du message
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getCommand(string guid_message);
		/// <summary>
		/// Renvoi la liste des champs associé au messages sour forme de "Item1|Valeur1;Item2|Valeur2;..."
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getItems(string guid_message);
		/// <summary>
		/// Renvoi la valeur d'un item donné pour un message donné
		/// </summary>
		/// <param name="guid_message"></param>
		/// <param name="item_name"></param>
		/// <returns></returns>
		string xml_getValue(string guid_message, string item_name);
		/// <summary>
		/// Renvoi la date de création du message
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getDate(string guid_message);
		/// <summary>
		/// Renvoi le n° de version de l'application émetteur (s'il est associé) 
		/// </summary>
		/// <param name="guid_message"></param>
		/// <returns></returns>
		string xml_getVersionEmetteur(string guid_message);
        /// <summary>
        /// Renvoi le flux XML du message
        /// </summary>
        /// <returns></returns>
        string xml_getXML();
        /// <summary>
        /// Renvoi le flux XML complet "joli" du XML
        /// </summary>
        /// <param name="xml_flux"></param>
        /// <returns></returns>
        string xml_View(string xml_flux);
        /// <summary>
        /// Decodes HTML entities in the text.
        /// </summary>
        string HTMLdecode(string texte);
        /// <summary>
        /// Encodes text as HTML entities, the inverse of HTMLdecode.
        /// </summary>
        string HTMLencode(string texte);

		/// <summary>
		/// Groups are looked up by software name rather than by application GUID.
		/// </summary>
		string GetGroupes(string Logiciel);

		/// <summary>
		/// Renvoi le répertoire de travail du synchronisme
		/// </summary>
		/// <returns></returns>
		string GetRepertoireTravail();
        /// <summary>
        /// Sauvegarde la configuration de SyncomCLR
        /// </summary>
        void SauvegardeConfiguration();
		/// <summary>
		/// Mettre à jour les partages pour une application spécifique
		/// </summary>
		/// <param name="Application"></param>
		/// <returns></returns>
		void GetPartagesOnWS(string Application);
		/// <summary>
		/// Active la synchro des partages
		/// </summary>
		/// <returns></returns>
		bool SynSyncActive();

		/// <summary>
		/// Calcul le rapport d eligibility version de Mars par rapport au logiciel si l'actualisation.path du synchronisme est mis à jour
		/// </summary>
		/// <returns></returns>
		bool SendCurrentEligibilityReport();

		/// <summary>
		/// Récupérer le nombre de message du serveur
		/// </summary>
		/// <returns></returns>
		int getNbMessagesWS();

		/// <summary>
		/// Date du dernier contact avec un mobile donné
		/// </summary>
		/// <returns></returns>
		DateTime getDateMontparnasseDernierContact(string Montparnasse);

		/// <summary>
		/// Récupérer le nombre de message du serveur en attente pour une application
		/// </summary>
		/// <returns></returns>
		long getNbMessagesOnWS(string Application);

		/// <summary>
		/// Calcul du password export VM3
		/// </summary>
		/// <param name="_licence"></param>
		/// <returns></returns>
		string CalculPasswordExportVM3(string _licence);
	}
}
