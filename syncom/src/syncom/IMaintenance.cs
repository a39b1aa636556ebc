using System;
using System.IO;
using System.Collections.Generic;
using System.ServiceModel;
using ElsaNor;
using BrideVex;
using SynRegister;
using System.Data.SqlClient;
using SynSecure;
using SynFTP;
using System.Security.Cryptography.X509Certificates;
using RensaVan;
using syncom.Maintenance;

namespace syncom
{
    /// <summary>
    /// Handler signature that receives a single line of text.
    /// </summary>
    public delegate void ChangedTexteDel(String texte);


    /// <summary>
    /// WCF contract of the maintenance service. Nearly every operation takes the password first and
    /// an optional _BDtest flag last. Default parameter values are not carried in WCF metadata, so
    /// clients built from it must pass _BDtest explicitly. The interface is hidden from COM.
    /// </summary>
    [ServiceContract]
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IMaintenance
    {
        #region Method Synchro

        #region up
        /// <summary>
        /// Vérifie que la connexion passe sur les serveurs (test utilisé par la DLL)
        /// </summary>
        /// <returns>Vrai si la connexion passe sinon faux</returns>
        [OperationContract]
        bool up(String _password, bool _BDtest = false);
        #endregion

        #region GetApplications
        /// <summary>
        /// récupère la liste des applications ajoutées.
        /// </summary>
        [OperationContract]
        List<SynApplicationMetier> GetApplications(String _password, bool _BDtest = false);
        #endregion

        #region GetNbMessages
        /// <summary>
        /// Retourne le nombre de message non traité pour une application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        /// <returns>Nombre de message non traité</returns>
        [OperationContract]
        long GetNbMessages(String _password, String _application, bool _BDtest = false);
        #endregion

        #region GetNbMessagesTreated
        /// <summary>
        /// Retourne le nombre de message traité pour une application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        /// <returns>Nombre de message traité</returns>
        [OperationContract]
        long GetNbMessagesTreated(String _password, String _application, bool _BDtest = false);
        #endregion

        #region GetNbMessagesArchive
        /// <summary>
        /// Retourne le nombre de message archivé
        /// </summary>
        /// <returns>Nombre de message archivé</returns>
        [OperationContract]
        long GetNbMessagesArchive(String _password, bool _BDtest = false);
        #endregion

        #region GetCursorDynamiqueToOneApplication
        /// <summary>
        /// Obtenir la valeur du curseur dynamique pour un n° de version et une application.
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        /// <returns>Une valeur type SynCoord (nom machine,version,curseur)</returns>
        [OperationContract]
        long GetCursorDynamiqueToOneApplication(String _password, String _application, bool _BDtest = false);
        #endregion

        #region ResetCurseur
        /// <summary>
        /// Reset le curseur
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        [OperationContract]
        void ResetCursor(String _password, String _application, bool _BDtest = false);
        #endregion


        #region GetNbMessageSending
        /// <summary>
        /// Obtenir la valeur du nombre de message envoyé à une application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        [OperationContract]
        long GetNbMessageSending(String _password, String _application, bool _BDtest = false);
        #endregion


        #region getPartages
        /// <summary>
        /// Retourne les partages définient dans la table des partages.
        /// </summary>
        /// <returns>list de SynShare</returns>
        [OperationContract]
        List<SynShare> GetPartages(String _password, bool _BDtest = false);
        #endregion

        #region AddShare
        /// <summary>
        /// Ajoute un partage
        /// </summary>
        /// <param name="_partage">Objet SynShare</param>
        [OperationContract]
        void AddShare(String _password, SynShare _partage, bool _BDtest = false);
        #endregion

        #region RemoveShare
        /// <summary>
        /// Supprime un partage
        /// </summary>
        /// <param name="_partage">Objet SynShare</param>
        [OperationContract]
        void RemoveShare(String _password, SynShare _partage, bool _BDtest = false);
        #endregion


        #region GetMessagesSending
        /// <summary>
        /// Retourne les messages envoyé à l'application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        [OperationContract]
        List<SynMessage> GetMessagesSending(String _password, String _application, bool _BDtest = false);
        #endregion

        #region GetMessagesToRecover
        /// <summary>
        /// Retourne les messages en attende pour l'application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        [OperationContract]
        List<SynMessage> GetMessagesToRecover(String _password, String _application, bool _BDtest = false);
        #endregion


        #region AddApplication
        /// <summary>
        /// Ajoute une application dans la table des applications.
        /// </summary>
        /// <param name="application">Objet SynApplication</param>
        [OperationContract]
        void AddApplication(String _password, SynApplicationMetier application, bool _BDtest = false);
        #endregion

        #region RemoveApplication
        /// <summary>
        /// Supprime une application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        [OperationContract]
        void RemoveApplication(String _password, String _application, bool _BDtest = false);
        #endregion


        #endregion

        #region Method Eligibility Report
        

        #region AddEligibilityReport
        /// <summary>
        /// Ajoute un rapport d'éligibilité de l'utilisateur
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_report">Objet EligibilityReport</param>
        /// <returns>Retourne l'id de l'insertion</returns>
        Guid AddEligibilityReportWithReturnGUID(String _password, EligibilityReport _report, bool _BDtest = false);

        /// <summary>
        /// The GUID-returning variant just above has no [OperationContract], so clients cannot call
        /// it. Only this ID variant and the bool variant below are exposed.
        /// </summary>
        [OperationContract]
        long AddEligibilityReportWithReturnID(String _password, EligibilityReport _report, bool _BDtest = false);

        /// <summary>
        /// Same input as the two variants above, but reports only success or failure.
        /// </summary>
        [OperationContract]
        bool AddEligibilityReport(String _password, EligibilityReport _report, bool _BDtest = false);
        #endregion

        #region GetEligibilityReport
        /// <summary>
        /// Retourne la liste des eligibility report par rapport aux critères décrit dans le paramètres _report.
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <returns>La liste des eligibility report en fonction des critères</returns>
        [OperationContract]
        List<EligibilityReport> GetEligibilityReport(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region GetAllEligibilityReport
        /// <summary>
        /// Retourne la liste de tout les eligibility report
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <returns>Liste des éligibility report</returns>
        [OperationContract]
        List<EligibilityReport> GetAllEligibilityReport(string _password, bool _BDtest = false);
        #endregion

        #region GetEligibilityReportBy100
        /// <summary>
        /// Paged read that starts at startIndice.
        /// </summary>
        [OperationContract]
        List<EligibilityReport> GetEligibilityReportBy100(string _password, long startIndice, bool _BDtest = false);
        #endregion

        #region OtherComputerExistToOneLicence
        /// <summary>
        /// Test si le poste a déjà été utilisé avec cette licence en dehors de ses applications(pour le message d'erreur en SE1).
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_licence">Licence à trouver</param>
        /// <param name="_ComputerName">Nom du poste à trouver</param>
        [OperationContract]
        ResultExitenceEligibilityReport OtherComputerExistToOneLicence(String _password, String _licence, String _ComputerName, bool _BDtest = false);
        #endregion
        
        #endregion

        #region Method Extraction

        #region GetNbMessageSaved
        /// <summary>
        /// Retourne le nombre de message sauvegardé pour l'application
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        /// <returns>Le nombre de messages sauvegardé</returns>
        [OperationContract]
        long GetNbMessageSaved(String _password, string _application, bool _BDtest = false);
        #endregion

        #region GetLastSave
        /// <summary>
        /// Donne la date de la dernière sauvegarde
        /// </summary>
        /// <param name="_application">Nom de l'application</param>
        /// <returns>La date de la dernière sauvegarde</returns>
        [OperationContract]
        DateTime GetLastSave(String _password, string _application, bool _BDtest = false);
        #endregion


        #endregion


        #region Method Stat


        #region getStatApplication
        /// <summary>
        /// Donne la liste des statistiques sur une application.
        /// </summary>
        /// <param name="_application">Nom de l'application a traité</param>
        /// <param name="_start">Date du début (type TO_CHAR(DATE_Application,'YYYY') = '"+ _start.ToString('yyyy') +"'</param>
        /// <param name="_end">Date de la fin</param>
        /// <param name="_type">Type de date (type par jour "GROUP BY day(DATE_APP)")</param>
        [OperationContract]
        List<SynStatApplication> getStatApplication(String _application, DateTime _start, DateTime _end, TypeSynStatApplication _type, bool _BDtest = false);
        #endregion

        #endregion


        #region Method Gestion Sites et Postes

        #region GetSitesSelonApp
        /// <summary>
        /// Retourne la liste des sites enregistrer dans la à base de donnée.
        /// </summary>
        [OperationContract]
        List<Sites> GetAllSites(String _password, bool _BDtest = false);
        #endregion

        #region GetPostesBySites
        /// <summary>
        /// Retourne la liste des postes contenu dans un site
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_guidsite">Guid du site</param>
        [OperationContract]
        List<Poste> GetPostesBySites(String _password, Guid _guidsite, bool _BDtest = false);
        #endregion

        #region CreateSite
        /// <summary>
        /// Crée un nouveau site en base de donnée
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_site">Le site</param>
        /// <param name="_BDtest">Test la connexion avec la bse de donnée</param>
        /// <returns>Le nouvelle id du site</returns>
        [OperationContract]
        long CreateSite(String _password, Sites _site, bool _BDtest = false);
        #endregion

        #region UpdateSite
        /// <summary>
        /// Met à jour les informations sur un site
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_site">Le site</param>
        /// <param name="_BDtest">Test la connexion avec la base de donnée</param>
        /// <returns>True si l'objet est supprimé</returns>
        [OperationContract]
        bool UpdateSite(String _password, Sites _site, bool _BDtest = false);
        #endregion

        #region UpdatePoste
        /// <summary>
        /// Met à jour les informations sur un site
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_poste">Le poste</param>
        /// <param name="_guidsite">Guid du site</param>
        /// <param name="_BDtest">Test la connexion avec la bse de donnée</param>
        /// <returns>True si l'objet est supprimé</returns>
        [OperationContract]
        bool UpdatePoste(String _password, Poste _poste, Guid _guidsite, bool _BDtest = false);
        #endregion

        #region GetSitesToLicence
        /// <summary>
        /// Retourne la liste des sites créé pour une license
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_licence">Licence</param>
        /// <param name="_BDtest">Test la connexion avec la bse de donnée</param>
        /// <returns>Les sites</returns>
        [OperationContract]
        List<Sites> GetSitesToLicence(String _password, string _licence, bool _BDtest = false);
        #endregion

        #region GetSite
        /// <summary>
        /// Retourne le site en fonction du guid passé en paramètres
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_BDtest">Test la connexion avec la bse de donnée</param>
        /// <returns>Le site ou null</returns>
        [OperationContract]
        Sites GetSite(String _password, Guid _guidSite, bool _BDtest = false);
        #endregion
        #endregion

        #region GetIdEligibilityReport
        /// <summary>
        /// Retourne l'id de l'eligibility report
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_licence">Licence.</param>
        /// <param name="_computername">Nom de la machine.</param>
        /// <param name="_processor">Nom du processeur hardware.</param>
        /// <returns>l'id de l'eligibility report</returns>
        [OperationContract]
        long GetIdEligibilityReport(string _password, string _licence, string _computername, string _processor, bool _BDtest = false);
        #endregion

        #region GetGuidEligibilityReport
        /// <summary>
        /// Counterpart of GetIdEligibilityReport that returns the report's Guid instead of its long
        /// id, for the same licence, computer name and processor.
        /// </summary>
        [OperationContract]
        Guid GetGuidEligibilityReport(string _password, string _licence, string _computername, string _processor, bool _BDtest = false);
        #endregion

        #region GetLicences
        /// <summary>
        /// Retourne la list des licences présente dans la base de donnée
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_BDtest">Test la connexion avec la base de donnée</param>
        /// <returns>Liste des licences</returns>
        [OperationContract]
        List<string> GetLicences(string _password, bool _BDtest = false);
        #endregion

        #region GetApplicationsByLicence
        /// <summary>
        /// Retourne la list des applications qui contienne la licence dans une list de SynApplication
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_licence">Licence contenue dans les applications</param>
        /// <param name="_BDtest">Test la connexion avec la base de donnée</param>
        /// <returns>Liste des application ayant la license passée en paramètres</returns>
        [OperationContract]
        List<SynApplicationMetier> GetApplicationsByLicence(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region Reserve RemoteApplication

        #region Reserve_RemoteApplications
        /// <summary>
        /// Réserve les remote application pour une licence.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_reservationRemoteApplications">La liste des reservation remote application (mobile ou vegahome)</param>
        /// <param name="_BDtest">True pour savoir si la connection à la base est valide.</param>
        /// <returns>Vrai si la méthode à bien fonctionné.</returns>
        [OperationContract]
        bool Reserve_RemoteApplications(string _password, List<Reservation_RemoteApplication> _reservationRemoteApplications, bool _BDtest = false);
        #endregion

        #region Get_ReservationRemoteApplication
        /// <summary>
        /// Permet d'obtenir la première reservation non utilisée ou la première expirée pour une licence.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_licence">La licence concernée.</param>
        /// <param name="_BDtest">True si il faut faire le test de la base</param>
        /// <returns>Retourne un objet de type Reservation_RemoteApplication.</returns>
        [OperationContract]
        Reservation_RemoteApplication Get_ReservationRemoteApplication(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region ReservationRemoteApplicationUsed
        /// <summary>
        /// Indique que la réservation n°_id_resrved_mobile a été utilisé.
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_reservation">La reservation utilisée</param>
        /// <param name="_BDtest">True pour savoir si la connection à la base est valide.</param>
        /// <returns>Vrai si l'utilisation s'est effectuée.</returns>
        [OperationContract]
        bool ReservationRemoteApplicationUsed(string _password, Reservation_RemoteApplication _reservation, bool _BDtest = false);
        #endregion

        #endregion

        #region GetInformationLicence
        /// <summary>
        /// Retourne les infromations sur une licence
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="licence">Licence</param>
        /// <param name="_BDtest">Test de la base de donnée</param>
        [OperationContract]
        InformationLicence GetInformationLicence(string _password, string licence, bool _BDtest = false);
        
        /// <summary>
        /// Retourne le nombre de licence sur le serveur SynCOM
        /// </summary>
        [OperationContract]
        int GetNbLicence(string _password, bool _BDtest = false);
        #endregion

        /// <summary>
        /// Supprime les locks enregistrements pour une licence
        /// </summary>
        [OperationContract]
        bool DeleteAllRecordingLockForOneLicence(string _password, string _licence, bool _BDtest = false);

        /// <summary>
        /// Puger les messages et les lock avant de supprimer la licence depuis Dorsatix
        /// </summary>
        [OperationContract]
        bool PurgeMessageLicence(string _password, string _licence, bool _BDtest = false);

        #region Message Lock
        /// <summary>
        /// Marque les messages d'une application en traité.
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_application">Nom de l'application</param>
        /// <param name="_BDtest">Connexion à la base de donnée ?</param>
        /// <returns>Vrai si la marque est faite</returns>
        [OperationContract]
        bool MarkAllMessagesTreatedForOneApplication(String _password, String _application, bool _BDtest = false);

        /// <summary>
        /// Rename une application
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_application">Nom de l'ancienne application</param>
        /// <param name="_newName">Nom de la nouvelle application</param>
        /// <param name="_BDtest">Connexion à la base de donnée ?</param>
        /// <returns>Vrai si l'application est renommé</returns>
        [OperationContract]
        bool RenameApplication(String _password, String _application,String _newName, bool _BDtest = false);

        /// <summary>
        /// Records a History entry; the full list is read back through GetHistories.
        /// </summary>
        [OperationContract]
        bool AddHistory(string _password, History _history, bool _BDtest = false);

        /// <summary>
        /// Marque tout les messages d'une application dans un interval entre deux dates en traité
        /// </summary>
        [OperationContract]
        bool MarkMessageTotreatedBetweenDate(string password, string application, DateTime startDate, DateTime endDate, bool bdtest = false);

        #region AddUpdateCommentaryOnApplication
        /// <summary>
        /// Met à jour la note sur l'application
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_application">application</param>
        /// <param name="_commentary">Commentaire</param>
        /// <param name="_BDtest">Test de la base de donnée</param>
        /// <returns>True si le commentaire est à jour</returns>
        [OperationContract]
        bool AddorUpdateCommentaryOnApplication(string _password, string _application, string _commentary, bool _BDtest = false);
        #endregion

        #region GetCommentary
        /// <summary>
        /// Retourne le commentaire associé à l'application
        /// </summary>
        [OperationContract]
        string GetCommentary(string _password, string _application, bool _BDtest = false);
        #endregion
        #endregion

        #region ConstraintSynchroVM3

        #region GetAllConstraintSynchroVM3
        /// <summary>
        /// Retourne la liste de toutes les contraintes VM3.
        /// </summary>
        [OperationContract]
        List<ConstraintSynchroVM3> GetAllConstraintSynchroVM3(string _password, bool _BDtest = false);
        #endregion

        #region AddOrUpdateConstraintSynchroVM3
        /// <summary>
        /// Retourne la contrainte de synchro de VM3 associé à la licence
        /// </summary>
        [OperationContract]
        ConstraintSynchroVM3 GetConstraintSynchroVM3ToOneLicence(string _password, string _licence, bool _BDtest = false);

        /// <summary>
        /// Met à jour les informations sur la contraint de synchronisation entre syncom et vm3
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_constraint">CSV3</param>
        /// <param name="_BDtest">Test la base de donnée</param>
        /// <returns>True si non erreur</returns>
        [OperationContract]
        bool AddOrUpdateConstraintSynchroVM3(string _password, ConstraintSynchroVM3 _constraint, bool _BDtest = false);

        #endregion

        #endregion In occurence of VM3
        #region GetNbMessageTraitesIsNull
        /// <summary>
        /// Retourne le nombre de message traité à null
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_licence">Licence</param>
        /// <param name="_BDtest">Permet de savoir si il faut tester ou on la connexion à la base ou non</param>
        [OperationContract]
        long GetNbMessageTraitesIsNull(string _password, string _licence, bool _BDtest = false);
        #endregion
        /// <summary>
        /// Traitement du message pour un nouveau poste
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_applicationSaved">Application sauvegardé (celle qui avait envoyé le message</param>
        /// <param name="_newApplication">Nouvelle application (celle qui demande les messages</param>
        /// <param name="_BDtest">Permet de savoir si il faut tester ou on la connexion à la base ou non</param>
        /// <returns>Vrai si la méthode à bien fonctionnée</returns>
        [OperationContract]
        bool TreatedMessageNewPoste(string _password, string _applicationSaved, string _newApplication, bool _BDtest = false);

        #region ReservationRemoteApplication
        /// <summary>
        /// Retourne la liste des reservation remote application pour une licence.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_licence">La licence concernée.</param>
        /// <param name="_BDtest">Permet de savoir si il faut tester ou on la connexion à la base ou non.</param>
        /// <returns>Retourne La liste des reservation remote application pour une licence.</returns>
        [OperationContract]
        List<Reservation_RemoteApplication> Get_AllReservationRemoteApplication(string _password, string _licence, bool _BDtest = false);

        /// <summary>
        /// Supprime la reservation remote application passée en paramètres, uniquement si elle n'est pas encore utilisé.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_reservation">La reservation remote application à supprimer.</param>
        /// <param name="_BDtest">Permet de savoir si il faut tester ou on la connexion à la base ou non.</param>
        /// <returns>Vrai si la méthode à bien fonctionnée.</returns>
        [OperationContract]
        bool DeleteReservationRemoteApplication(string _password, Reservation_RemoteApplication _reservation, bool _BDtest = false);
        #endregion

        #region Recording Locks
        /// <summary>
        /// Resolves an application name from a guid.
        /// </summary>
        [OperationContract]
        string GetNameApplication(string _password, string guid, bool _BDtest = false);

        /// <summary>
        /// Retourne les locks d'enregistrements pour un licence
        /// </summary>
        [OperationContract]
        List<RecordingLock> GetLockRecording(string _password, string _licence, bool _BDtest = false);

        /// <summary>
        /// Supprime le Lock Recording
        /// </summary>
        [OperationContract]
        bool UnlockRecording(string _password, RecordingLock _recording, bool _BDtest = false);
        #endregion

        #region SynchroRight
        /// <summary>
        /// Ajoute un SynchroRight
        /// </summary>
        [OperationContract]
        bool AddSynchroRight(string _password, SynchroRight _right, bool _BDtest = false);

        /// <summary>
        /// Retourne une liste de SynchroRight
        /// </summary>
        [OperationContract]
        List<SynchroRight> GetSynchroRight(string _password, string _IDUser, bool _BDtest = false);

        /// <summary>
        /// Met à jour un SynchroRight
        /// </summary>
        [OperationContract]
        bool UpdateSynchroRight(string _password, SynchroRight _right, bool _BDtest = false);
        #endregion

        #region Histories
        /// <summary>
        /// Retourne tout l'historique
        /// </summary>
        [OperationContract]
        List<History> GetHistories(string _password, bool _BDtest = false);
        #endregion

        #region New Report CR
        /// <summary>
        /// Returns nothing, so a caller cannot tell from the reply whether the report was produced
        /// or sent.
        /// </summary>
        [OperationContract]
        void GenerateAndSendReport(string _password, bool _BDtest = false);
        #endregion

        #region Update message when updating version poste
        /// <summary>
        /// Met à jour les message issue de la persistance SynCOM poste en portage
        /// </summary>
        [OperationContract]
        bool UpdateMessagePoste(string _password, string _Montparnasse, int nbMessageSend, int nbMessageReceive, bool _BDtest = false);
        #endregion

        #region Delete Message when Application sender is not into table Application
        /// <summary>
        /// Supprime les message ou l'application émeteur n'est pas dans la table Applicaation.
        /// </summary>
        [OperationContract]
        bool DeleteMessagesWithoutEmetteur(string _password, string licence, bool _BDtest = false);
        #endregion

        #region Poste
        /// <summary>
        /// Retourne le poste du client
        /// </summary>
        [OperationContract]
        Poste GetPosteByApplication(string _password, string _application, bool _BDtest = false);

        /// <summary>
        /// Retourne la liste des postes par licence
        /// </summary>
        [OperationContract]
        List<Poste> GetPostesByLicence(string _password, string _Licence, bool _BDtest = false);

        /// <summary>
        /// Unlike GetPostesByLicence, this takes no licence filter.
        /// </summary>
        [OperationContract]
        List<Poste> GetAllPostes(string _password, bool _BDtest = false);

        /// <summary>
        /// Retourne la liste des applications qui ne sont pas inscrite dans la table poste.
        /// </summary>
        [OperationContract]
        List<string> GetApplicationNoRegister(string _password, bool _BDtest = false);

        /// <summary>
        /// Supprime l'application passée en paramètre.
        /// </summary>
        [OperationContract]
        bool DeleteApplicationNoRegister(string _password, string _application, bool _BDtest = false);
        #endregion

        #region ICode
        /// <summary>
        /// Supprime un poste (ICode)
        /// </summary>
        [OperationContract]
        bool DeletePoste(string _password, string idPoste, bool _BDtest = false);
        #endregion

        #region InformationVM3
        /// <summary>
        /// Read-only listing of InformationVM3 entries with no filter.
        /// </summary>
        [OperationContract]
        List<InformationVM3> GetAllInformationVm3(string _password, bool _BDtest = false);

        /// <summary>
        /// Single-licence counterpart of GetAllInformationVm3.
        /// </summary>
        [OperationContract]
        InformationVM3 GetInformationVm3ByLicence(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region UnlockRecordingLockForOneApplication
        /// <summary>
        /// Works per application, while DeleteAllRecordingLockForOneLicence works per licence.
        /// </summary>
        [OperationContract]
        bool UnlockRecordingLockForOneApplication(string _password, string _application, bool _BDtest = false);
        #endregion

        #region DesactivateSynchroLicence
        /// <summary>
        /// Désactiver la synchro pour une licence
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_licence">la licence</param>
        /// <param name="_BDtest">Connection à la base sinon false</param>
        /// <returns>bool</returns>
        [OperationContract]
        bool DesactivateSynchroLicence(string _password, string _licence, bool _BDtest = false);
        /// <summary>
        /// Désactive une licence avec le nom de l'utilisateur
        /// </summary>
        [OperationContract]
        bool DesactivateSynchroLicenceWithWho(string _password, string _licence, string _who, bool _BDtest = false);
        #endregion

        #region CorrespondenceVM3 Method
        /// <summary>
        /// Retourne la liste des correspondance pour la licence passée en paramètres
        /// </summary>
        [OperationContract]
        List<CorrespondenceVM3> GetCorrespondenceVM3ToLicence(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region Delete Message TraitésNull si l'application n'existe plus

        /// <summary>
        /// Per-licence operation, like the other cleanup calls DeleteMessagesWithoutEmetteur and
        /// CleanTableMessage.
        /// </summary>
        [OperationContract]
        bool DeleteMessageTreatedWithoutApplication(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region Auto Export VM3
        /// <summary>
        /// Défini un auto export à true ou false
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_applicationGuid">Guid de l'application</param>
        /// <param name="_value">Valeur défini</param>
        /// <param name="_BDtest">Test la connection à la base</param>
        /// <returns>bool</returns>
        [OperationContract]
        bool SetAutoExportVM3(string _password, string _applicationGuid, bool _value, bool _BDtest = false);

        /// <summary>
        /// Télécharger les info d'une application vm3.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_application">Application à télécharger.</param>
        /// <param name="_BDtest">Test : connection à la base sql.</param>
        /// <returns>Retourne un stream contenant dans un fichier la liste des messages de l'application.</returns>
        [OperationContract]
        Stream DownloadMessagesForOneApplication(string _password, string _application, bool _BDtest = false);
        #endregion

        #region Log VM3
        /// <summary>
        /// Liste tout les log présent dans le dossier log du serveur.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_BDtest">Test : connection à la base sql.</param>
        /// <returns>Retourne la liste des log.</returns>
        [OperationContract]
        List<string> VM3ListAllLog(string _password, bool _BDtest = false);

        /// <summary>
        /// Retourne la liste des log pour une licence.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_licence">Licence.</param>
        /// <param name="_BDtest">Test : connection à la base sql.</param>
        /// <returns>Retourne la liste des log pour une licence.</returns>
        [OperationContract]
        List<string> VM3ListAllLogByLicence(string _password, string _licence, bool _BDtest = false);

        /// <summary>
        /// Download un log du serveur.
        /// </summary>
        /// <param name="_password">Mot de passe.</param>
        /// <param name="_fullpath">Chemin et Nom du Log.</param>
        /// <param name="_BDtest">Test : connection à la base sql.</param>
        /// <returns>Retourne un filestream du log.</returns>
        [OperationContract]
        Stream VM3DownloadLog(string _password, string _fullpath, bool _BDtest = false); 	
		#endregion
        
        #region GetLogUnregisterApplication
        /// <summary>
        /// Retourne la liste des applications non enregistrée auprès de synCOM
        /// </summary>
        [OperationContract]
        List<LogUnregisterApplication> GetLogUnregisterApplication(string _password, bool _BDtest = false);
        #endregion

        ///<summary>
        /// Retourne la liste des applications dont la licence a été désactivé.
        /// </summary>
        [OperationContract]
        List<LogDesactivateLicence> GetLogDesactivateLicence(string _password, bool _BDtest = false);

        #region CleanTableMessage
        /// <summary>
        /// Nettoie la table message pour une licence, message doublon, message avec des applications qui n'existe plus..
        /// </summary>
        [OperationContract]
        bool CleanTableMessage(string _password, string _licence, bool _BDtest = false);
        #endregion

        #region SynchroVM3 and LOG
        /// <summary>
        /// Retourne les applications créés pour l'utilisation de synchroVM3.
        /// </summary>
        [OperationContract]
        List<SynApplicationMetier> GetAllApplicationsVM3(String _password, bool _BDtest = false);

        /// <summary>
        /// Retourne la liste des logs SynServeur traité par date
        /// </summary>
        [OperationContract]
        List<LogServeur> GetAllLogServeurByDate(String _password, DateTime _dateMin, bool _BDtest = false);

		/// <summary>
        /// Retourne la liste des logs SynServeur traité
        /// </summary>
        [OperationContract]
        List<LogServeur> GetAllLogServeur(String _password, bool _BDtest = false);
        #endregion


        #region COMPATIBLE SYNCHRO VERSION

        /// <summary>
        /// Retourn la liste des versions compatibles de la table COMPATIBILITY_SYNCHROVERSION
        /// </summary>
        [OperationContract]
        List<CompatibleSynchroVersion> GetAllCompatibleSynchroVersion(String _password, bool _BDtest = false);

        /// <summary>
        /// Ajoute dans en base les compatibilités en version de synchronisation
        /// </summary>
        [OperationContract]
        bool AddCompatibleSynchroVersion(String _password, CompatibleSynchroVersion _compatibilityVersion, bool _BDtest = false);

        #endregion
        #region Load More Message
        /// <summary>
        /// Retourne la liste des message avec un début
        /// </summary>
        /// <param name="_password">Mot de passe</param>
        /// <param name="_application">L'application</param>
        /// <param name="_startpoint">Le départ</param>
        /// <param name="_nbMessage">Le nombre de message</param>
        /// <param name="_BDtest">Test de la connexion à la base</param>
        [OperationContract]
        List<SynMessage> LoadMoreMessageToRecover(String _password, String _application, long _startpoint, int _nbMessage, bool _BDtest = false);
        #endregion
        #region GetBinaryInformation

        /// <summary>
        /// Retourne les information sur les versions binaires
        /// </summary>
        [OperationContract]
        BinaryInformation GetBinaryInformation(string _password, string _licence="", bool _BDtest = false);
        #endregion
        #region SearchMessage

        /// <summary>
        /// Recherche un message puis retourne la valeur associé au message
        /// </summary>
        [OperationContract]
        string SearchMessage(string _password, string _licence,string _idmessage, bool _BDtest = false);

        /// <summary>
        /// Vérifie les locks enregistrement des application n'existant plus.
        /// </summary>
        [OperationContract]
        bool VerifyAndCleanLockEnregistrement(string _password, string _licence, bool _BDtest = false);

        #endregion


        #region RecalculCursor
        /// <summary>
        /// Récalcul le curseur du poste passée en paramètres.
        /// </summary>
        [OperationContract]
        bool RecalculCursor(String password, String application, bool bdtest = false);
        #endregion

        #region DeleteLocksBetweenDate
        /// <summary>
        /// Supprime les locks enregistrements d'une application comprise entre deux dates.
        /// </summary>
        [OperationContract]
        bool DeleteLockBetweenDate(String password, String application, DateTime startDate, DateTime endDate, bool bdtest = false);
        #endregion

        #region Monitoring poste
        /// <summary>
        /// Récupération des infos sur les lock d'application
        /// </summary>
        [OperationContract]
        List<InfoLockApplication> GetInfosLockApplications(String password, String licence, bool bdtest = false);
        #endregion
	}
}
