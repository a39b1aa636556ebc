using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace syncom
{
	/// <summary>
	/// Interface Serveur
	/// </summary>
	[ServiceContract]
	[ComVisible(false)]
	public interface ISynchroRest
	{
		/// <summary>
		/// Parameter is bound from the Name query key of the template; renaming the key in the
		/// UriTemplate without renaming the parameter breaks binding at service start. Returns the
		/// JSON-encoded string as the bare body.
		/// </summary>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "Test?Name={name}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		string Test(string name);

		/// <summary>
		/// Réception de messages suivant emeteur
		/// </summary>
		/// <param name="Application">Guid application</param>
		/// <returns>Liste de (Guid, nom fichier) </returns>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "MessageReception?MotsdePasse={MotsdePasse}&Application={Application}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		System.ServiceModel.Channels.Message MessageReception(string MotsdePasse, string Application);
		/// <summary>
		/// Dépose un message
		/// </summary>
		/// <param name="Application">Emetteur</param>
		/// <param name="Contenufichiers">Contenu dans fichiers </param>
		/// <param name="_prio">Si true alors le message est prioritaire sinon il est après les messages prioritaires</param>
		/// <returns>Guid du message</returns>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "MessagesPoste?MotsdePasse={MotsdePasse}&Contenufichiers={Contenufichiers}&Application={Application}&_prio={_prio}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		string MessagesPoste(string MotsdePasse, string Contenufichiers, string Application = "", bool _prio = false);

		
		/// <summary>
		/// Same query parameters as MessagesPoste but invoked by POST, so clients that cannot send
		/// long content in a GET can still post. Contenufichiers is still read from the query
		/// string, not from the body. Optional defaults apply only to in-process callers; over HTTP
		/// an absent query value binds to null for the string and false for the bool.
		/// </summary>
		[OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method = "POST", UriTemplate = "MessagesPostePOST?MotsdePasse={MotsdePasse}&Contenufichiers={Contenufichiers}&Application={Application}&_prio={_prio}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		string MessagesPostePOST(string MotsdePasse, string Contenufichiers, string Application = "", bool _prio = false);

		/// <summary>
		/// mettre a jour le flag de message vu par l'application 
		/// </summary>
		/// <param name="Application"></param>
		/// <param name="idmessage"></param>
		/// <param name="_prio"></param>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "MessageTraite?MotsdePasse={MotsdePasse}&Application={Application}&idmessage={idmessage}&_prio={_prio}&_calculcursor={_calculcursor}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		bool MessageTraite(string MotsdePasse, string Application, string idmessage, bool _prio = false, bool _calculcursor = true);
		
		/// <summary>
		/// avoir le contenu d'un fichier 
		/// </summary>
		/// <param name="idmessage"></param>
		/// <param name="licence"></param>
		/// <returns></returns>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetFichierBin?MotsdePasse={MotsdePasse}&idmessage={idmessage}&licence={licence}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		string GetFichierBin(string MotsdePasse, string idMessage, string licence = "");
		
		/// <summary>
		/// Upload un fichier sur le serveur
		/// </summary>
		/// <param name="MotsdePasse"></param>
		/// <param name="fileName"></param>
		/// <param name="stream"></param>
		/// <returns></returns>
		[OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method = "POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, UriTemplate = "UploadFile?MotsdePasse={MotsdePasse}&fileName={fileName}")]
        bool UploadFile(string MotsdePasse, string fileName, System.IO.Stream stream);

		/// <summary>
		/// Upload un fichier sur le serveur
		/// </summary>
		/// <param name="MotsdePasse"></param>
		/// <param name="fileName"></param>
		/// <param name="stream"></param>
		/// <returns></returns>
		[OperationContract]
		[System.ServiceModel.Web.WebInvoke(Method = "POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, UriTemplate = "UploadFileV2?MotsdePasse={MotsdePasse}&fileName={fileName}&licence={licence}")]
		bool UploadFileV2(string MotsdePasse, string fileName, string licence, System.IO.Stream stream);

		// Renvoi le mot de passe calculé
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetPassword?MotsdePasse={MotsdePasse}&licence={licence}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		string GetPassword(string MotsdePasse, string licence);

		// Vous permet de savoir si la synchro distance est active, et si la limite de messages n'est pas dépassée.
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "CanUseRemoteSynchro?MotsdePasse={MotsdePasse}&licence={licence}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        bool CanUseRemoteSynchro(string MotsdePasse, string licence);
		
		/// <summary>
		/// The template key is Application while the parameter is application; WCF matches query
		/// variables to parameter names without regard to case, so both must stay equal apart from
		/// case.
		/// </summary>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "EndImportVM3?MotsdePasse={MotsdePasse}&Application={Application}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        bool EndImportVM3(string MotsdePasse, string application);

		// Permet la récupération de l'IP d'un mobile
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetIpMachineExport?MotsdePasse={MotsdePasse}&Licence={Licence}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        string GetIpMachineExport(string MotsdePasse, string licence);

		/// <summary>
		/// Nombre de message non lu par l'application 
		/// </summary>
		/// <returns></returns>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetNbMessages?MotsdePasse={MotsdePasse}&Application={Application}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        long GetNbMessages(string MotsdePasse, string application);

		/// <summary>
		/// Pour renommer un mobile
		/// </summary>
		/// <param name="MotsdePasse"></param>
		/// <param name="application"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "RenameApplication?MotsdePasse={MotsdePasse}&Application={Application}&name={name}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		bool RenameApplication(string MotsdePasse, string application, string name);

		/// <summary>
		/// The guid query key maps directly to the guid parameter; returns the stored name as a
		/// bare JSON string.
		/// </summary>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetNameApplication?MotsdePasse={MotsdePasse}&guid={guid}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        string GetNameApplication(string MotsdePasse, string guid);

		/// <summary>
		/// Every template variable must match a parameter name apart from case, including Version,
		/// which is parsed from the query as a double. A value that cannot be parsed as a double
		/// makes the request fail before the method runs.
		/// </summary>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "GetApplicationID?MotsdePasse={MotsdePasse}&licence={licence}&MobileID={MobileID}&PasswordVega={PasswordVega}&MobileName={MobileName}&Version={Version}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
		string GetApplicationID(string MotsdePasse, string licence, string MobileID, string PasswordVega, string MobileName = "", double Version = 0);


		/// <summary>
		/// Si le serveur est en mode test ou pas
		/// </summary>
		/// <param name="MotsdePasse"></param>
		/// <returns></returns>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "IsTest?MotsdePasse={MotsdePasse}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        bool IsTest(string MotsdePasse);

		/// <summary>
		/// récupérer IP première synchro
		/// </summary>
		/// <param name="MotsdePasse"></param>
		/// <param name="Licence"></param>
		/// <returns></returns>
		[OperationContract]
        [System.ServiceModel.Web.WebGet(UriTemplate = "GetExportInitialFile?MotsdePasse={MotsdePasse}&Licence={Licence}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        string GetExportInitialFile(string MotsdePasse, string licence);

        /// <summary>
        /// The stream parameter must stay last and is the raw request body; a Stream body cannot be
        /// wrapped, so no body style other than the default bare is allowed here.
        /// </summary>
        [OperationContract]
        [System.ServiceModel.Web.WebInvoke(Method = "POST", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, UriTemplate = "UploadLog?MotsdePasse={MotsdePasse}&Application={Application}&Licence={Licence}")]
        bool UploadLog(string MotsdePasse, string Application, string Licence, System.IO.Stream stream);

		/// <summary>
		/// Version is bound from the query string as a double, so the client must send it in a form
		/// that parses as a double.
		/// </summary>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "ChangeApplicationSynchroVersion?MotsdePasse={MotsdePasse}&Application={Application}&Version={Version}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        bool ChangeApplicationSynchroVersion(string MotsdePasse, string Application, double Version);

		/// <summary>
		/// Returns a string rather than a bool, so callers must read the returned text rather than
		/// test for true or false.
		/// </summary>
		[OperationContract]
		[System.ServiceModel.Web.WebGet(UriTemplate = "ApplicationIsCompatible?MotsdePasse={MotsdePasse}&Application={Application}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json, BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Bare)]
        string ApplicationIsCompatible(string MotsdePasse, string Application);
	}
}
