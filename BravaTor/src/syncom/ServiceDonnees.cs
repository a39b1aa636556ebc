namespace syncom {
    using BravaTor;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceDonneesSoap", Namespace="http://WSEPSIDONNEES.org/")]
    public class ServiceDonnees : System.Web.Services.Protocols.SoapHttpClientProtocol {

        private System.Threading.SendOrPostCallback nbEnregOperationCompleted;

        private System.Threading.SendOrPostCallback upOperationCompleted;

        private System.Threading.SendOrPostCallback GetGuidOperationCompleted;

        private System.Threading.SendOrPostCallback MessagesEnBaseOperationCompleted;

        private System.Threading.SendOrPostCallback MessageEnBaseOperationCompleted;

        private System.Threading.SendOrPostCallback MessagesPosteZipOperationCompleted;

        private System.Threading.SendOrPostCallback MessagesPosteDeprecatedOperationCompleted;

        private System.Threading.SendOrPostCallback MessagesPosteOperationCompleted;

        private System.Threading.SendOrPostCallback MessageReceptionZipOperationCompleted;

        private System.Threading.SendOrPostCallback MessageReceptionOperationCompleted;

        private System.Threading.SendOrPostCallback MessageTraiteOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationEnregistreOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationDesenregistreOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationEstEnregistreOperationCompleted;

        private System.Threading.SendOrPostCallback GetNomLogicielOperationCompleted;

        private System.Threading.SendOrPostCallback PartageAjouteOperationCompleted;

        private System.Threading.SendOrPostCallback PartageSupprimeOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationsSontCollaboratifsOperationCompleted;

        private System.Threading.SendOrPostCallback GetPartagesOperationCompleted;

        private System.Threading.SendOrPostCallback GetFichierBinOperationCompleted;

        private System.Threading.SendOrPostCallback GetFichierBinV2OperationCompleted;

        private System.Threading.SendOrPostCallback GetFichierBinAzureOperationCompleted;

        private System.Threading.SendOrPostCallback GetMd5OperationCompleted;

        private System.Threading.SendOrPostCallback GetMd5V2OperationCompleted;

        private System.Threading.SendOrPostCallback GetMd5OnAzureOperationCompleted;

        private System.Threading.SendOrPostCallback GetFichierBinSavedOperationCompleted;

        private System.Threading.SendOrPostCallback PurgeMessagesOperationCompleted;

        private System.Threading.SendOrPostCallback GetApplicationsOperationCompleted;

        private System.Threading.SendOrPostCallback SendBinaireOperationCompleted;

        private System.Threading.SendOrPostCallback SendBinaireWithMd5OperationCompleted;

        private System.Threading.SendOrPostCallback SendBinaireWithMd5V2OperationCompleted;

        private System.Threading.SendOrPostCallback EstEnModeTestOperationCompleted;

        private System.Threading.SendOrPostCallback GetMessagesToStartingOperationCompleted;

        private System.Threading.SendOrPostCallback UploadNewVegaSaveOperationCompleted;

        private System.Threading.SendOrPostCallback NoteTreatedMessageToInstallationOperationCompleted;

        private System.Threading.SendOrPostCallback GetNbMessagesOperationCompleted;

        private System.Threading.SendOrPostCallback AllApplicationToLicenceOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateApplicationNameOperationCompleted;

        private System.Threading.SendOrPostCallback VM3_UploadInitialExportOperationCompleted;

        private System.Threading.SendOrPostCallback VM3_UploadInitialExportWithIPOperationCompleted;

        private System.Threading.SendOrPostCallback VM3_UploadInitialExportBinariesOperationCompleted;

        private System.Threading.SendOrPostCallback VM3_UpdateIPPosteExportOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_AddLockRecordingOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_UnlockRecordingOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_UnlockRecordingByIDOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_RecordingIsLockOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_GetRecordingLockOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_UnlockAllForSenderOperationCompleted;

        private System.Threading.SendOrPostCallback LOCK_GetLockForOneDestOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateMessagePosteOperationCompleted;

        private System.Threading.SendOrPostCallback GetNbLocalMessageToSendOperationCompleted;

        private System.Threading.SendOrPostCallback GetRemotePostesOperationCompleted;

        private System.Threading.SendOrPostCallback ReinitCacheOperationCompleted;

        private System.Threading.SendOrPostCallback AutoExportVM3OperationCompleted;

        private System.Threading.SendOrPostCallback AutoExportVM3ToOneApplicationOperationCompleted;

        private System.Threading.SendOrPostCallback GetNbApplicationUsedOperationCompleted;

        private System.Threading.SendOrPostCallback GetNbApplicationMaxOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationDesenregistreWithSecurityOperationCompleted;

        private System.Threading.SendOrPostCallback ChangeApplicationSynchroVersionOperationCompleted;

        private System.Threading.SendOrPostCallback ApplicationIsCompatibleOperationCompleted;

        private System.Threading.SendOrPostCallback UpdateApplicationDateLastAccessOperationCompleted;

        public ServiceDonnees() {
            this.Url = "http://203.0.113.10:8080/WebServiceDonnees_deploy/ServiceDonnees.asmx";
        }
        
        public event nbEnregCompletedEventHandler nbEnregCompleted;

        public event upCompletedEventHandler upCompleted;

        public event GetGuidCompletedEventHandler GetGuidCompleted;

        public event MessagesEnBaseCompletedEventHandler MessagesEnBaseCompleted;

        public event MessageEnBaseCompletedEventHandler MessageEnBaseCompleted;

        public event MessagesPosteZipCompletedEventHandler MessagesPosteZipCompleted;

        public event MessagesPosteDeprecatedCompletedEventHandler MessagesPosteDeprecatedCompleted;

        public event MessagesPosteCompletedEventHandler MessagesPosteCompleted;

        public event MessageReceptionZipCompletedEventHandler MessageReceptionZipCompleted;

        public event MessageReceptionCompletedEventHandler MessageReceptionCompleted;

        public event MessageTraiteCompletedEventHandler MessageTraiteCompleted;

        public event ApplicationEnregistreCompletedEventHandler ApplicationEnregistreCompleted;

        public event ApplicationDesenregistreCompletedEventHandler ApplicationDesenregistreCompleted;

        public event ApplicationEstEnregistreCompletedEventHandler ApplicationEstEnregistreCompleted;

        public event GetNomLogicielCompletedEventHandler GetNomLogicielCompleted;

        public event PartageAjouteCompletedEventHandler PartageAjouteCompleted;

        public event PartageSupprimeCompletedEventHandler PartageSupprimeCompleted;

        public event ApplicationsSontCollaboratifsCompletedEventHandler ApplicationsSontCollaboratifsCompleted;

        public event GetPartagesCompletedEventHandler GetPartagesCompleted;

        public event GetFichierBinCompletedEventHandler GetFichierBinCompleted;

        public event GetFichierBinV2CompletedEventHandler GetFichierBinV2Completed;

        public event GetFichierBinAzureCompletedEventHandler GetFichierBinAzureCompleted;

        public event GetMd5CompletedEventHandler GetMd5Completed;

        public event GetMd5V2CompletedEventHandler GetMd5V2Completed;

        public event GetMd5OnAzureCompletedEventHandler GetMd5OnAzureCompleted;

        public event GetFichierBinSavedCompletedEventHandler GetFichierBinSavedCompleted;

        public event PurgeMessagesCompletedEventHandler PurgeMessagesCompleted;

        public event GetApplicationsCompletedEventHandler GetApplicationsCompleted;

        public event SendBinaireCompletedEventHandler SendBinaireCompleted;

        public event SendBinaireWithMd5CompletedEventHandler SendBinaireWithMd5Completed;

        public event SendBinaireWithMd5V2CompletedEventHandler SendBinaireWithMd5V2Completed;

        public event EstEnModeTestCompletedEventHandler EstEnModeTestCompleted;

        public event GetMessagesToStartingCompletedEventHandler GetMessagesToStartingCompleted;

        public event UploadNewVegaSaveCompletedEventHandler UploadNewVegaSaveCompleted;

        public event NoteTreatedMessageToInstallationCompletedEventHandler NoteTreatedMessageToInstallationCompleted;

        public event GetNbMessagesCompletedEventHandler GetNbMessagesCompleted;

        public event AllApplicationToLicenceCompletedEventHandler AllApplicationToLicenceCompleted;

        public event UpdateApplicationNameCompletedEventHandler UpdateApplicationNameCompleted;

        public event VM3_UploadInitialExportCompletedEventHandler VM3_UploadInitialExportCompleted;

        public event VM3_UploadInitialExportWithIPCompletedEventHandler VM3_UploadInitialExportWithIPCompleted;

        public event VM3_UploadInitialExportBinariesCompletedEventHandler VM3_UploadInitialExportBinariesCompleted;

        public event VM3_UpdateIPPosteExportCompletedEventHandler VM3_UpdateIPPosteExportCompleted;

        public event LOCK_AddLockRecordingCompletedEventHandler LOCK_AddLockRecordingCompleted;

        public event LOCK_UnlockRecordingCompletedEventHandler LOCK_UnlockRecordingCompleted;

        public event LOCK_UnlockRecordingByIDCompletedEventHandler LOCK_UnlockRecordingByIDCompleted;

        public event LOCK_RecordingIsLockCompletedEventHandler LOCK_RecordingIsLockCompleted;

        public event LOCK_GetRecordingLockCompletedEventHandler LOCK_GetRecordingLockCompleted;

        public event LOCK_UnlockAllForSenderCompletedEventHandler LOCK_UnlockAllForSenderCompleted;

        public event LOCK_GetLockForOneDestCompletedEventHandler LOCK_GetLockForOneDestCompleted;

        public event UpdateMessagePosteCompletedEventHandler UpdateMessagePosteCompleted;

        public event GetNbLocalMessageToSendCompletedEventHandler GetNbLocalMessageToSendCompleted;

        public event GetRemotePostesCompletedEventHandler GetRemotePostesCompleted;

        public event ReinitCacheCompletedEventHandler ReinitCacheCompleted;

        public event AutoExportVM3CompletedEventHandler AutoExportVM3Completed;

        public event AutoExportVM3ToOneApplicationCompletedEventHandler AutoExportVM3ToOneApplicationCompleted;

        public event GetNbApplicationUsedCompletedEventHandler GetNbApplicationUsedCompleted;

        public event GetNbApplicationMaxCompletedEventHandler GetNbApplicationMaxCompleted;

        public event ApplicationDesenregistreWithSecurityCompletedEventHandler ApplicationDesenregistreWithSecurityCompleted;

        public event ChangeApplicationSynchroVersionCompletedEventHandler ChangeApplicationSynchroVersionCompleted;

        public event ApplicationIsCompatibleCompletedEventHandler ApplicationIsCompatibleCompleted;

        public event UpdateApplicationDateLastAccessCompletedEventHandler UpdateApplicationDateLastAccessCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/nbEnreg", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int nbEnreg(string MotsdePasse) {
            object[] results = this.Invoke("nbEnreg", new object[] {
                        MotsdePasse});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginnbEnreg(string MotsdePasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("nbEnreg", new object[] {
                        MotsdePasse}, callback, asyncState);
        }

        public int EndnbEnreg(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void nbEnregAsync(string MotsdePasse) {
            this.nbEnregAsync(MotsdePasse, null);
        }

        public void nbEnregAsync(string MotsdePasse, object userState) {
            if ((this.nbEnregOperationCompleted == null)) {
                this.nbEnregOperationCompleted = new System.Threading.SendOrPostCallback(this.OnnbEnregOperationCompleted);
            }
            this.InvokeAsync("nbEnreg", new object[] {
                        MotsdePasse}, this.nbEnregOperationCompleted, userState);
        }

        private void OnnbEnregOperationCompleted(object arg) {
            if ((this.nbEnregCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.nbEnregCompleted(this, new nbEnregCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/up", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string up(string MotsdePasse) {
            object[] results = this.Invoke("up", new object[] {
                        MotsdePasse});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult Beginup(string MotsdePasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("up", new object[] {
                        MotsdePasse}, callback, asyncState);
        }

        public string Endup(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void upAsync(string MotsdePasse) {
            this.upAsync(MotsdePasse, null);
        }

        public void upAsync(string MotsdePasse, object userState) {
            if ((this.upOperationCompleted == null)) {
                this.upOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupOperationCompleted);
            }
            this.InvokeAsync("up", new object[] {
                        MotsdePasse}, this.upOperationCompleted, userState);
        }

        private void OnupOperationCompleted(object arg) {
            if ((this.upCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.upCompleted(this, new upCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetGuid", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetGuid(string MotsdePasse) {
            object[] results = this.Invoke("GetGuid", new object[] {
                        MotsdePasse});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetGuid(string MotsdePasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetGuid", new object[] {
                        MotsdePasse}, callback, asyncState);
        }

        public string EndGetGuid(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetGuidAsync(string MotsdePasse) {
            this.GetGuidAsync(MotsdePasse, null);
        }

        public void GetGuidAsync(string MotsdePasse, object userState) {
            if ((this.GetGuidOperationCompleted == null)) {
                this.GetGuidOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGuidOperationCompleted);
            }
            this.InvokeAsync("GetGuid", new object[] {
                        MotsdePasse}, this.GetGuidOperationCompleted, userState);
        }

        private void OnGetGuidOperationCompleted(object arg) {
            if ((this.GetGuidCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetGuidCompleted(this, new GetGuidCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessagesEnBase", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string MessagesEnBase(string MotsdePasse, string guids, string _application) {
            object[] results = this.Invoke("MessagesEnBase", new object[] {
                        MotsdePasse,
                        guids,
                        _application});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginMessagesEnBase(string MotsdePasse, string guids, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessagesEnBase", new object[] {
                        MotsdePasse,
                        guids,
                        _application}, callback, asyncState);
        }

        public string EndMessagesEnBase(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void MessagesEnBaseAsync(string MotsdePasse, string guids, string _application) {
            this.MessagesEnBaseAsync(MotsdePasse, guids, _application, null);
        }

        public void MessagesEnBaseAsync(string MotsdePasse, string guids, string _application, object userState) {
            if ((this.MessagesEnBaseOperationCompleted == null)) {
                this.MessagesEnBaseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessagesEnBaseOperationCompleted);
            }
            this.InvokeAsync("MessagesEnBase", new object[] {
                        MotsdePasse,
                        guids,
                        _application}, this.MessagesEnBaseOperationCompleted, userState);
        }

        private void OnMessagesEnBaseOperationCompleted(object arg) {
            if ((this.MessagesEnBaseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessagesEnBaseCompleted(this, new MessagesEnBaseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessageEnBase", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool MessageEnBase(string MotsdePasse, string id, string _application) {
            object[] results = this.Invoke("MessageEnBase", new object[] {
                        MotsdePasse,
                        id,
                        _application});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginMessageEnBase(string MotsdePasse, string id, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessageEnBase", new object[] {
                        MotsdePasse,
                        id,
                        _application}, callback, asyncState);
        }

        public bool EndMessageEnBase(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void MessageEnBaseAsync(string MotsdePasse, string id, string _application) {
            this.MessageEnBaseAsync(MotsdePasse, id, _application, null);
        }

        public void MessageEnBaseAsync(string MotsdePasse, string id, string _application, object userState) {
            if ((this.MessageEnBaseOperationCompleted == null)) {
                this.MessageEnBaseOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageEnBaseOperationCompleted);
            }
            this.InvokeAsync("MessageEnBase", new object[] {
                        MotsdePasse,
                        id,
                        _application}, this.MessageEnBaseOperationCompleted, userState);
        }

        private void OnMessageEnBaseOperationCompleted(object arg) {
            if ((this.MessageEnBaseCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageEnBaseCompleted(this, new MessageEnBaseCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessagesPosteZip", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] MessagesPosteZip(string MotsdePasse, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] Contenufichiers, EnumCompressionType type, string Application, bool _prio) {
            object[] results = this.Invoke("MessagesPosteZip", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        type,
                        Application,
                        _prio});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginMessagesPosteZip(string MotsdePasse, byte[] Contenufichiers, EnumCompressionType type, string Application, bool _prio, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessagesPosteZip", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        type,
                        Application,
                        _prio}, callback, asyncState);
        }

        public byte[] EndMessagesPosteZip(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void MessagesPosteZipAsync(string MotsdePasse, byte[] Contenufichiers, EnumCompressionType type, string Application, bool _prio) {
            this.MessagesPosteZipAsync(MotsdePasse, Contenufichiers, type, Application, _prio, null);
        }

        public void MessagesPosteZipAsync(string MotsdePasse, byte[] Contenufichiers, EnumCompressionType type, string Application, bool _prio, object userState) {
            if ((this.MessagesPosteZipOperationCompleted == null)) {
                this.MessagesPosteZipOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessagesPosteZipOperationCompleted);
            }
            this.InvokeAsync("MessagesPosteZip", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        type,
                        Application,
                        _prio}, this.MessagesPosteZipOperationCompleted, userState);
        }

        private void OnMessagesPosteZipOperationCompleted(object arg) {
            if ((this.MessagesPosteZipCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessagesPosteZipCompleted(this, new MessagesPosteZipCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessagesPosteDeprecated", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string MessagesPosteDeprecated(string MotsdePasse, string Contenufichiers) {
            object[] results = this.Invoke("MessagesPosteDeprecated", new object[] {
                        MotsdePasse,
                        Contenufichiers});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginMessagesPosteDeprecated(string MotsdePasse, string Contenufichiers, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessagesPosteDeprecated", new object[] {
                        MotsdePasse,
                        Contenufichiers}, callback, asyncState);
        }

        public string EndMessagesPosteDeprecated(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void MessagesPosteDeprecatedAsync(string MotsdePasse, string Contenufichiers) {
            this.MessagesPosteDeprecatedAsync(MotsdePasse, Contenufichiers, null);
        }

        public void MessagesPosteDeprecatedAsync(string MotsdePasse, string Contenufichiers, object userState) {
            if ((this.MessagesPosteDeprecatedOperationCompleted == null)) {
                this.MessagesPosteDeprecatedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessagesPosteDeprecatedOperationCompleted);
            }
            this.InvokeAsync("MessagesPosteDeprecated", new object[] {
                        MotsdePasse,
                        Contenufichiers}, this.MessagesPosteDeprecatedOperationCompleted, userState);
        }

        private void OnMessagesPosteDeprecatedOperationCompleted(object arg) {
            if ((this.MessagesPosteDeprecatedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessagesPosteDeprecatedCompleted(this, new MessagesPosteDeprecatedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessagesPoste", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string MessagesPoste(string MotsdePasse, string Contenufichiers, string Application, bool _prio) {
            object[] results = this.Invoke("MessagesPoste", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        Application,
                        _prio});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginMessagesPoste(string MotsdePasse, string Contenufichiers, string Application, bool _prio, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessagesPoste", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        Application,
                        _prio}, callback, asyncState);
        }

        public string EndMessagesPoste(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void MessagesPosteAsync(string MotsdePasse, string Contenufichiers, string Application, bool _prio) {
            this.MessagesPosteAsync(MotsdePasse, Contenufichiers, Application, _prio, null);
        }

        public void MessagesPosteAsync(string MotsdePasse, string Contenufichiers, string Application, bool _prio, object userState) {
            if ((this.MessagesPosteOperationCompleted == null)) {
                this.MessagesPosteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessagesPosteOperationCompleted);
            }
            this.InvokeAsync("MessagesPoste", new object[] {
                        MotsdePasse,
                        Contenufichiers,
                        Application,
                        _prio}, this.MessagesPosteOperationCompleted, userState);
        }

        private void OnMessagesPosteOperationCompleted(object arg) {
            if ((this.MessagesPosteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessagesPosteCompleted(this, new MessagesPosteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessageReceptionZip", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] MessageReceptionZip(string MotsdePasse, string Application, EnumCompressionType type, bool _prio) {
            object[] results = this.Invoke("MessageReceptionZip", new object[] {
                        MotsdePasse,
                        Application,
                        type,
                        _prio});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginMessageReceptionZip(string MotsdePasse, string Application, EnumCompressionType type, bool _prio, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessageReceptionZip", new object[] {
                        MotsdePasse,
                        Application,
                        type,
                        _prio}, callback, asyncState);
        }

        public byte[] EndMessageReceptionZip(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void MessageReceptionZipAsync(string MotsdePasse, string Application, EnumCompressionType type, bool _prio) {
            this.MessageReceptionZipAsync(MotsdePasse, Application, type, _prio, null);
        }

        public void MessageReceptionZipAsync(string MotsdePasse, string Application, EnumCompressionType type, bool _prio, object userState) {
            if ((this.MessageReceptionZipOperationCompleted == null)) {
                this.MessageReceptionZipOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageReceptionZipOperationCompleted);
            }
            this.InvokeAsync("MessageReceptionZip", new object[] {
                        MotsdePasse,
                        Application,
                        type,
                        _prio}, this.MessageReceptionZipOperationCompleted, userState);
        }

        private void OnMessageReceptionZipOperationCompleted(object arg) {
            if ((this.MessageReceptionZipCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageReceptionZipCompleted(this, new MessageReceptionZipCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessageReception", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string MessageReception(string MotsdePasse, string Application, bool _prio) {
            object[] results = this.Invoke("MessageReception", new object[] {
                        MotsdePasse,
                        Application,
                        _prio});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginMessageReception(string MotsdePasse, string Application, bool _prio, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessageReception", new object[] {
                        MotsdePasse,
                        Application,
                        _prio}, callback, asyncState);
        }

        public string EndMessageReception(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void MessageReceptionAsync(string MotsdePasse, string Application, bool _prio) {
            this.MessageReceptionAsync(MotsdePasse, Application, _prio, null);
        }

        public void MessageReceptionAsync(string MotsdePasse, string Application, bool _prio, object userState) {
            if ((this.MessageReceptionOperationCompleted == null)) {
                this.MessageReceptionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageReceptionOperationCompleted);
            }
            this.InvokeAsync("MessageReception", new object[] {
                        MotsdePasse,
                        Application,
                        _prio}, this.MessageReceptionOperationCompleted, userState);
        }

        private void OnMessageReceptionOperationCompleted(object arg) {
            if ((this.MessageReceptionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageReceptionCompleted(this, new MessageReceptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/MessageTraite", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool MessageTraite(string MotsdePasse, string Application, string idmessage, bool _prio, bool _calculcursor) {
            object[] results = this.Invoke("MessageTraite", new object[] {
                        MotsdePasse,
                        Application,
                        idmessage,
                        _prio,
                        _calculcursor});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginMessageTraite(string MotsdePasse, string Application, string idmessage, bool _prio, bool _calculcursor, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MessageTraite", new object[] {
                        MotsdePasse,
                        Application,
                        idmessage,
                        _prio,
                        _calculcursor}, callback, asyncState);
        }

        public bool EndMessageTraite(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void MessageTraiteAsync(string MotsdePasse, string Application, string idmessage, bool _prio, bool _calculcursor) {
            this.MessageTraiteAsync(MotsdePasse, Application, idmessage, _prio, _calculcursor, null);
        }

        public void MessageTraiteAsync(string MotsdePasse, string Application, string idmessage, bool _prio, bool _calculcursor, object userState) {
            if ((this.MessageTraiteOperationCompleted == null)) {
                this.MessageTraiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMessageTraiteOperationCompleted);
            }
            this.InvokeAsync("MessageTraite", new object[] {
                        MotsdePasse,
                        Application,
                        idmessage,
                        _prio,
                        _calculcursor}, this.MessageTraiteOperationCompleted, userState);
        }

        private void OnMessageTraiteOperationCompleted(object arg) {
            if ((this.MessageTraiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MessageTraiteCompleted(this, new MessageTraiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationEnregistre", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ApplicationEnregistre(string MotsdePasse, string Application, bool decrypted) {
            object[] results = this.Invoke("ApplicationEnregistre", new object[] {
                        MotsdePasse,
                        Application,
                        decrypted});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationEnregistre(string MotsdePasse, string Application, bool decrypted, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationEnregistre", new object[] {
                        MotsdePasse,
                        Application,
                        decrypted}, callback, asyncState);
        }

        public bool EndApplicationEnregistre(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void ApplicationEnregistreAsync(string MotsdePasse, string Application, bool decrypted) {
            this.ApplicationEnregistreAsync(MotsdePasse, Application, decrypted, null);
        }

        public void ApplicationEnregistreAsync(string MotsdePasse, string Application, bool decrypted, object userState) {
            if ((this.ApplicationEnregistreOperationCompleted == null)) {
                this.ApplicationEnregistreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationEnregistreOperationCompleted);
            }
            this.InvokeAsync("ApplicationEnregistre", new object[] {
                        MotsdePasse,
                        Application,
                        decrypted}, this.ApplicationEnregistreOperationCompleted, userState);
        }

        private void OnApplicationEnregistreOperationCompleted(object arg) {
            if ((this.ApplicationEnregistreCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationEnregistreCompleted(this, new ApplicationEnregistreCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationDesenregistre", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ApplicationDesenregistre(string MotsdePasse, string Application) {
            object[] results = this.Invoke("ApplicationDesenregistre", new object[] {
                        MotsdePasse,
                        Application});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationDesenregistre(string MotsdePasse, string Application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationDesenregistre", new object[] {
                        MotsdePasse,
                        Application}, callback, asyncState);
        }

        public bool EndApplicationDesenregistre(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void ApplicationDesenregistreAsync(string MotsdePasse, string Application) {
            this.ApplicationDesenregistreAsync(MotsdePasse, Application, null);
        }

        public void ApplicationDesenregistreAsync(string MotsdePasse, string Application, object userState) {
            if ((this.ApplicationDesenregistreOperationCompleted == null)) {
                this.ApplicationDesenregistreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationDesenregistreOperationCompleted);
            }
            this.InvokeAsync("ApplicationDesenregistre", new object[] {
                        MotsdePasse,
                        Application}, this.ApplicationDesenregistreOperationCompleted, userState);
        }

        private void OnApplicationDesenregistreOperationCompleted(object arg) {
            if ((this.ApplicationDesenregistreCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationDesenregistreCompleted(this, new ApplicationDesenregistreCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationEstEnregistre", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ApplicationEstEnregistre(string MotsdePasse, string Application) {
            object[] results = this.Invoke("ApplicationEstEnregistre", new object[] {
                        MotsdePasse,
                        Application});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationEstEnregistre(string MotsdePasse, string Application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationEstEnregistre", new object[] {
                        MotsdePasse,
                        Application}, callback, asyncState);
        }

        public bool EndApplicationEstEnregistre(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void ApplicationEstEnregistreAsync(string MotsdePasse, string Application) {
            this.ApplicationEstEnregistreAsync(MotsdePasse, Application, null);
        }

        public void ApplicationEstEnregistreAsync(string MotsdePasse, string Application, object userState) {
            if ((this.ApplicationEstEnregistreOperationCompleted == null)) {
                this.ApplicationEstEnregistreOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationEstEnregistreOperationCompleted);
            }
            this.InvokeAsync("ApplicationEstEnregistre", new object[] {
                        MotsdePasse,
                        Application}, this.ApplicationEstEnregistreOperationCompleted, userState);
        }

        private void OnApplicationEstEnregistreOperationCompleted(object arg) {
            if ((this.ApplicationEstEnregistreCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationEstEnregistreCompleted(this, new ApplicationEstEnregistreCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetNomLogiciel", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetNomLogiciel(string MotsdePasse, string NomLogiciel, string NumVersion, string lstPS) {
            object[] results = this.Invoke("GetNomLogiciel", new object[] {
                        MotsdePasse,
                        NomLogiciel,
                        NumVersion,
                        lstPS});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNomLogiciel(string MotsdePasse, string NomLogiciel, string NumVersion, string lstPS, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNomLogiciel", new object[] {
                        MotsdePasse,
                        NomLogiciel,
                        NumVersion,
                        lstPS}, callback, asyncState);
        }

        public string EndGetNomLogiciel(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetNomLogicielAsync(string MotsdePasse, string NomLogiciel, string NumVersion, string lstPS) {
            this.GetNomLogicielAsync(MotsdePasse, NomLogiciel, NumVersion, lstPS, null);
        }

        public void GetNomLogicielAsync(string MotsdePasse, string NomLogiciel, string NumVersion, string lstPS, object userState) {
            if ((this.GetNomLogicielOperationCompleted == null)) {
                this.GetNomLogicielOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNomLogicielOperationCompleted);
            }
            this.InvokeAsync("GetNomLogiciel", new object[] {
                        MotsdePasse,
                        NomLogiciel,
                        NumVersion,
                        lstPS}, this.GetNomLogicielOperationCompleted, userState);
        }

        private void OnGetNomLogicielOperationCompleted(object arg) {
            if ((this.GetNomLogicielCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNomLogicielCompleted(this, new GetNomLogicielCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/PartageAjoute", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool PartageAjoute(string MotsdePasse, string Application, string NomApplicationCollaboratif) {
            object[] results = this.Invoke("PartageAjoute", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginPartageAjoute(string MotsdePasse, string Application, string NomApplicationCollaboratif, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PartageAjoute", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif}, callback, asyncState);
        }

        public bool EndPartageAjoute(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void PartageAjouteAsync(string MotsdePasse, string Application, string NomApplicationCollaboratif) {
            this.PartageAjouteAsync(MotsdePasse, Application, NomApplicationCollaboratif, null);
        }

        public void PartageAjouteAsync(string MotsdePasse, string Application, string NomApplicationCollaboratif, object userState) {
            if ((this.PartageAjouteOperationCompleted == null)) {
                this.PartageAjouteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPartageAjouteOperationCompleted);
            }
            this.InvokeAsync("PartageAjoute", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif}, this.PartageAjouteOperationCompleted, userState);
        }

        private void OnPartageAjouteOperationCompleted(object arg) {
            if ((this.PartageAjouteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PartageAjouteCompleted(this, new PartageAjouteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/PartageSupprime", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool PartageSupprime(string MotsdePasse, string Application, string NomApplicationCollaboratif) {
            object[] results = this.Invoke("PartageSupprime", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginPartageSupprime(string MotsdePasse, string Application, string NomApplicationCollaboratif, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PartageSupprime", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif}, callback, asyncState);
        }

        public bool EndPartageSupprime(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void PartageSupprimeAsync(string MotsdePasse, string Application, string NomApplicationCollaboratif) {
            this.PartageSupprimeAsync(MotsdePasse, Application, NomApplicationCollaboratif, null);
        }

        public void PartageSupprimeAsync(string MotsdePasse, string Application, string NomApplicationCollaboratif, object userState) {
            if ((this.PartageSupprimeOperationCompleted == null)) {
                this.PartageSupprimeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPartageSupprimeOperationCompleted);
            }
            this.InvokeAsync("PartageSupprime", new object[] {
                        MotsdePasse,
                        Application,
                        NomApplicationCollaboratif}, this.PartageSupprimeOperationCompleted, userState);
        }

        private void OnPartageSupprimeOperationCompleted(object arg) {
            if ((this.PartageSupprimeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PartageSupprimeCompleted(this, new PartageSupprimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationsSontCollaboratifs", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ApplicationsSontCollaboratifs(string MotsdePasse, string Application1, string Application2) {
            object[] results = this.Invoke("ApplicationsSontCollaboratifs", new object[] {
                        MotsdePasse,
                        Application1,
                        Application2});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationsSontCollaboratifs(string MotsdePasse, string Application1, string Application2, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationsSontCollaboratifs", new object[] {
                        MotsdePasse,
                        Application1,
                        Application2}, callback, asyncState);
        }

        public bool EndApplicationsSontCollaboratifs(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void ApplicationsSontCollaboratifsAsync(string MotsdePasse, string Application1, string Application2) {
            this.ApplicationsSontCollaboratifsAsync(MotsdePasse, Application1, Application2, null);
        }

        public void ApplicationsSontCollaboratifsAsync(string MotsdePasse, string Application1, string Application2, object userState) {
            if ((this.ApplicationsSontCollaboratifsOperationCompleted == null)) {
                this.ApplicationsSontCollaboratifsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationsSontCollaboratifsOperationCompleted);
            }
            this.InvokeAsync("ApplicationsSontCollaboratifs", new object[] {
                        MotsdePasse,
                        Application1,
                        Application2}, this.ApplicationsSontCollaboratifsOperationCompleted, userState);
        }

        private void OnApplicationsSontCollaboratifsOperationCompleted(object arg) {
            if ((this.ApplicationsSontCollaboratifsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationsSontCollaboratifsCompleted(this, new ApplicationsSontCollaboratifsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetPartages", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetPartages(string MotsdePasse, string Application) {
            object[] results = this.Invoke("GetPartages", new object[] {
                        MotsdePasse,
                        Application});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPartages(string MotsdePasse, string Application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPartages", new object[] {
                        MotsdePasse,
                        Application}, callback, asyncState);
        }

        public string EndGetPartages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetPartagesAsync(string MotsdePasse, string Application) {
            this.GetPartagesAsync(MotsdePasse, Application, null);
        }

        public void GetPartagesAsync(string MotsdePasse, string Application, object userState) {
            if ((this.GetPartagesOperationCompleted == null)) {
                this.GetPartagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetPartagesOperationCompleted);
            }
            this.InvokeAsync("GetPartages", new object[] {
                        MotsdePasse,
                        Application}, this.GetPartagesOperationCompleted, userState);
        }

        private void OnGetPartagesOperationCompleted(object arg) {
            if ((this.GetPartagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetPartagesCompleted(this, new GetPartagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetFichierBin", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetFichierBin(string MotsdePasse, string idMessage) {
            object[] results = this.Invoke("GetFichierBin", new object[] {
                        MotsdePasse,
                        idMessage});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetFichierBin(string MotsdePasse, string idMessage, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFichierBin", new object[] {
                        MotsdePasse,
                        idMessage}, callback, asyncState);
        }

        public byte[] EndGetFichierBin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void GetFichierBinAsync(string MotsdePasse, string idMessage) {
            this.GetFichierBinAsync(MotsdePasse, idMessage, null);
        }

        public void GetFichierBinAsync(string MotsdePasse, string idMessage, object userState) {
            if ((this.GetFichierBinOperationCompleted == null)) {
                this.GetFichierBinOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFichierBinOperationCompleted);
            }
            this.InvokeAsync("GetFichierBin", new object[] {
                        MotsdePasse,
                        idMessage}, this.GetFichierBinOperationCompleted, userState);
        }

        private void OnGetFichierBinOperationCompleted(object arg) {
            if ((this.GetFichierBinCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFichierBinCompleted(this, new GetFichierBinCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetFichierBinV2", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetFichierBinV2(string MotsdePasse, string idMessage, string licence) {
            object[] results = this.Invoke("GetFichierBinV2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetFichierBinV2(string MotsdePasse, string idMessage, string licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFichierBinV2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence}, callback, asyncState);
        }

        public byte[] EndGetFichierBinV2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void GetFichierBinV2Async(string MotsdePasse, string idMessage, string licence) {
            this.GetFichierBinV2Async(MotsdePasse, idMessage, licence, null);
        }

        public void GetFichierBinV2Async(string MotsdePasse, string idMessage, string licence, object userState) {
            if ((this.GetFichierBinV2OperationCompleted == null)) {
                this.GetFichierBinV2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFichierBinV2OperationCompleted);
            }
            this.InvokeAsync("GetFichierBinV2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence}, this.GetFichierBinV2OperationCompleted, userState);
        }

        private void OnGetFichierBinV2OperationCompleted(object arg) {
            if ((this.GetFichierBinV2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFichierBinV2Completed(this, new GetFichierBinV2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetFichierBinAzure", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetFichierBinAzure(string MotsdePasse, string idMessage, string _application) {
            object[] results = this.Invoke("GetFichierBinAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetFichierBinAzure(string MotsdePasse, string idMessage, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFichierBinAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application}, callback, asyncState);
        }

        public byte[] EndGetFichierBinAzure(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void GetFichierBinAzureAsync(string MotsdePasse, string idMessage, string _application) {
            this.GetFichierBinAzureAsync(MotsdePasse, idMessage, _application, null);
        }

        public void GetFichierBinAzureAsync(string MotsdePasse, string idMessage, string _application, object userState) {
            if ((this.GetFichierBinAzureOperationCompleted == null)) {
                this.GetFichierBinAzureOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFichierBinAzureOperationCompleted);
            }
            this.InvokeAsync("GetFichierBinAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application}, this.GetFichierBinAzureOperationCompleted, userState);
        }

        private void OnGetFichierBinAzureOperationCompleted(object arg) {
            if ((this.GetFichierBinAzureCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFichierBinAzureCompleted(this, new GetFichierBinAzureCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetMd5", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMd5(string MotsdePasse, string idMessage) {
            object[] results = this.Invoke("GetMd5", new object[] {
                        MotsdePasse,
                        idMessage});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMd5(string MotsdePasse, string idMessage, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMd5", new object[] {
                        MotsdePasse,
                        idMessage}, callback, asyncState);
        }

        public string EndGetMd5(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetMd5Async(string MotsdePasse, string idMessage) {
            this.GetMd5Async(MotsdePasse, idMessage, null);
        }

        public void GetMd5Async(string MotsdePasse, string idMessage, object userState) {
            if ((this.GetMd5OperationCompleted == null)) {
                this.GetMd5OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMd5OperationCompleted);
            }
            this.InvokeAsync("GetMd5", new object[] {
                        MotsdePasse,
                        idMessage}, this.GetMd5OperationCompleted, userState);
        }

        private void OnGetMd5OperationCompleted(object arg) {
            if ((this.GetMd5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMd5Completed(this, new GetMd5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetMd5V2", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMd5V2(string MotsdePasse, string idMessage, string licence) {
            object[] results = this.Invoke("GetMd5V2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMd5V2(string MotsdePasse, string idMessage, string licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMd5V2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence}, callback, asyncState);
        }

        public string EndGetMd5V2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetMd5V2Async(string MotsdePasse, string idMessage, string licence) {
            this.GetMd5V2Async(MotsdePasse, idMessage, licence, null);
        }

        public void GetMd5V2Async(string MotsdePasse, string idMessage, string licence, object userState) {
            if ((this.GetMd5V2OperationCompleted == null)) {
                this.GetMd5V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMd5V2OperationCompleted);
            }
            this.InvokeAsync("GetMd5V2", new object[] {
                        MotsdePasse,
                        idMessage,
                        licence}, this.GetMd5V2OperationCompleted, userState);
        }

        private void OnGetMd5V2OperationCompleted(object arg) {
            if ((this.GetMd5V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMd5V2Completed(this, new GetMd5V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetMd5OnAzure", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMd5OnAzure(string MotsdePasse, string idMessage, string _application) {
            object[] results = this.Invoke("GetMd5OnAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetMd5OnAzure(string MotsdePasse, string idMessage, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMd5OnAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application}, callback, asyncState);
        }

        public string EndGetMd5OnAzure(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetMd5OnAzureAsync(string MotsdePasse, string idMessage, string _application) {
            this.GetMd5OnAzureAsync(MotsdePasse, idMessage, _application, null);
        }

        public void GetMd5OnAzureAsync(string MotsdePasse, string idMessage, string _application, object userState) {
            if ((this.GetMd5OnAzureOperationCompleted == null)) {
                this.GetMd5OnAzureOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMd5OnAzureOperationCompleted);
            }
            this.InvokeAsync("GetMd5OnAzure", new object[] {
                        MotsdePasse,
                        idMessage,
                        _application}, this.GetMd5OnAzureOperationCompleted, userState);
        }

        private void OnGetMd5OnAzureOperationCompleted(object arg) {
            if ((this.GetMd5OnAzureCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMd5OnAzureCompleted(this, new GetMd5OnAzureCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetFichierBinSaved", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetFichierBinSaved(string MotsdePasse, string idMessage) {
            object[] results = this.Invoke("GetFichierBinSaved", new object[] {
                        MotsdePasse,
                        idMessage});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetFichierBinSaved(string MotsdePasse, string idMessage, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetFichierBinSaved", new object[] {
                        MotsdePasse,
                        idMessage}, callback, asyncState);
        }

        public byte[] EndGetFichierBinSaved(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void GetFichierBinSavedAsync(string MotsdePasse, string idMessage) {
            this.GetFichierBinSavedAsync(MotsdePasse, idMessage, null);
        }

        public void GetFichierBinSavedAsync(string MotsdePasse, string idMessage, object userState) {
            if ((this.GetFichierBinSavedOperationCompleted == null)) {
                this.GetFichierBinSavedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFichierBinSavedOperationCompleted);
            }
            this.InvokeAsync("GetFichierBinSaved", new object[] {
                        MotsdePasse,
                        idMessage}, this.GetFichierBinSavedOperationCompleted, userState);
        }

        private void OnGetFichierBinSavedOperationCompleted(object arg) {
            if ((this.GetFichierBinSavedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFichierBinSavedCompleted(this, new GetFichierBinSavedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/PurgeMessages", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int PurgeMessages(string MotsdePasse) {
            object[] results = this.Invoke("PurgeMessages", new object[] {
                        MotsdePasse});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginPurgeMessages(string MotsdePasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PurgeMessages", new object[] {
                        MotsdePasse}, callback, asyncState);
        }

        public int EndPurgeMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void PurgeMessagesAsync(string MotsdePasse) {
            this.PurgeMessagesAsync(MotsdePasse, null);
        }

        public void PurgeMessagesAsync(string MotsdePasse, object userState) {
            if ((this.PurgeMessagesOperationCompleted == null)) {
                this.PurgeMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPurgeMessagesOperationCompleted);
            }
            this.InvokeAsync("PurgeMessages", new object[] {
                        MotsdePasse}, this.PurgeMessagesOperationCompleted, userState);
        }

        private void OnPurgeMessagesOperationCompleted(object arg) {
            if ((this.PurgeMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PurgeMessagesCompleted(this, new PurgeMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetApplications", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetApplications(string MotsdePasse) {
            object[] results = this.Invoke("GetApplications", new object[] {
                        MotsdePasse});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetApplications(string MotsdePasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetApplications", new object[] {
                        MotsdePasse}, callback, asyncState);
        }

        public string EndGetApplications(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetApplicationsAsync(string MotsdePasse) {
            this.GetApplicationsAsync(MotsdePasse, null);
        }

        public void GetApplicationsAsync(string MotsdePasse, object userState) {
            if ((this.GetApplicationsOperationCompleted == null)) {
                this.GetApplicationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicationsOperationCompleted);
            }
            this.InvokeAsync("GetApplications", new object[] {
                        MotsdePasse}, this.GetApplicationsOperationCompleted, userState);
        }

        private void OnGetApplicationsOperationCompleted(object arg) {
            if ((this.GetApplicationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetApplicationsCompleted(this, new GetApplicationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/SendBinaire", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendBinaire(string MotsdePasse, string fileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] buffer, string _application) {
            object[] results = this.Invoke("SendBinaire", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSendBinaire(string MotsdePasse, string fileName, byte[] buffer, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendBinaire", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application}, callback, asyncState);
        }

        public bool EndSendBinaire(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void SendBinaireAsync(string MotsdePasse, string fileName, byte[] buffer, string _application) {
            this.SendBinaireAsync(MotsdePasse, fileName, buffer, _application, null);
        }

        public void SendBinaireAsync(string MotsdePasse, string fileName, byte[] buffer, string _application, object userState) {
            if ((this.SendBinaireOperationCompleted == null)) {
                this.SendBinaireOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendBinaireOperationCompleted);
            }
            this.InvokeAsync("SendBinaire", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application}, this.SendBinaireOperationCompleted, userState);
        }

        private void OnSendBinaireOperationCompleted(object arg) {
            if ((this.SendBinaireCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendBinaireCompleted(this, new SendBinaireCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/SendBinaireWithMd5", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendBinaireWithMd5(string MotsdePasse, string fileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] buffer, string _application, string _md5) {
            object[] results = this.Invoke("SendBinaireWithMd5", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSendBinaireWithMd5(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendBinaireWithMd5", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5}, callback, asyncState);
        }

        public bool EndSendBinaireWithMd5(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void SendBinaireWithMd5Async(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5) {
            this.SendBinaireWithMd5Async(MotsdePasse, fileName, buffer, _application, _md5, null);
        }

        public void SendBinaireWithMd5Async(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5, object userState) {
            if ((this.SendBinaireWithMd5OperationCompleted == null)) {
                this.SendBinaireWithMd5OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendBinaireWithMd5OperationCompleted);
            }
            this.InvokeAsync("SendBinaireWithMd5", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5}, this.SendBinaireWithMd5OperationCompleted, userState);
        }

        private void OnSendBinaireWithMd5OperationCompleted(object arg) {
            if ((this.SendBinaireWithMd5Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendBinaireWithMd5Completed(this, new SendBinaireWithMd5CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/SendBinaireWithMd5V2", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SendBinaireWithMd5V2(string MotsdePasse, string fileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] buffer, string _application, string _md5) {
            object[] results = this.Invoke("SendBinaireWithMd5V2", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginSendBinaireWithMd5V2(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendBinaireWithMd5V2", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5}, callback, asyncState);
        }

        public bool EndSendBinaireWithMd5V2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void SendBinaireWithMd5V2Async(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5) {
            this.SendBinaireWithMd5V2Async(MotsdePasse, fileName, buffer, _application, _md5, null);
        }

        public void SendBinaireWithMd5V2Async(string MotsdePasse, string fileName, byte[] buffer, string _application, string _md5, object userState) {
            if ((this.SendBinaireWithMd5V2OperationCompleted == null)) {
                this.SendBinaireWithMd5V2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendBinaireWithMd5V2OperationCompleted);
            }
            this.InvokeAsync("SendBinaireWithMd5V2", new object[] {
                        MotsdePasse,
                        fileName,
                        buffer,
                        _application,
                        _md5}, this.SendBinaireWithMd5V2OperationCompleted, userState);
        }

        private void OnSendBinaireWithMd5V2OperationCompleted(object arg) {
            if ((this.SendBinaireWithMd5V2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendBinaireWithMd5V2Completed(this, new SendBinaireWithMd5V2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/EstEnModeTest", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string EstEnModeTest() {
            object[] results = this.Invoke("EstEnModeTest", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginEstEnModeTest(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EstEnModeTest", new object[0], callback, asyncState);
        }

        public string EndEstEnModeTest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void EstEnModeTestAsync() {
            this.EstEnModeTestAsync(null);
        }

        public void EstEnModeTestAsync(object userState) {
            if ((this.EstEnModeTestOperationCompleted == null)) {
                this.EstEnModeTestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEstEnModeTestOperationCompleted);
            }
            this.InvokeAsync("EstEnModeTest", new object[0], this.EstEnModeTestOperationCompleted, userState);
        }

        private void OnEstEnModeTestOperationCompleted(object arg) {
            if ((this.EstEnModeTestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EstEnModeTestCompleted(this, new EstEnModeTestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetMessagesToStarting", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetMessagesToStarting(string MotsdePasse, string Licence, EnumCompressionType type) {
            object[] results = this.Invoke("GetMessagesToStarting", new object[] {
                        MotsdePasse,
                        Licence,
                        type});
            return ((byte[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetMessagesToStarting(string MotsdePasse, string Licence, EnumCompressionType type, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetMessagesToStarting", new object[] {
                        MotsdePasse,
                        Licence,
                        type}, callback, asyncState);
        }

        public byte[] EndGetMessagesToStarting(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }

        public void GetMessagesToStartingAsync(string MotsdePasse, string Licence, EnumCompressionType type) {
            this.GetMessagesToStartingAsync(MotsdePasse, Licence, type, null);
        }

        public void GetMessagesToStartingAsync(string MotsdePasse, string Licence, EnumCompressionType type, object userState) {
            if ((this.GetMessagesToStartingOperationCompleted == null)) {
                this.GetMessagesToStartingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetMessagesToStartingOperationCompleted);
            }
            this.InvokeAsync("GetMessagesToStarting", new object[] {
                        MotsdePasse,
                        Licence,
                        type}, this.GetMessagesToStartingOperationCompleted, userState);
        }

        private void OnGetMessagesToStartingOperationCompleted(object arg) {
            if ((this.GetMessagesToStartingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetMessagesToStartingCompleted(this, new GetMessagesToStartingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/UploadNewVegaSave", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UploadNewVegaSave(string MotsdePasse, string Licence, System.DateTime SaveDate) {
            object[] results = this.Invoke("UploadNewVegaSave", new object[] {
                        MotsdePasse,
                        Licence,
                        SaveDate});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginUploadNewVegaSave(string MotsdePasse, string Licence, System.DateTime SaveDate, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UploadNewVegaSave", new object[] {
                        MotsdePasse,
                        Licence,
                        SaveDate}, callback, asyncState);
        }

        public bool EndUploadNewVegaSave(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void UploadNewVegaSaveAsync(string MotsdePasse, string Licence, System.DateTime SaveDate) {
            this.UploadNewVegaSaveAsync(MotsdePasse, Licence, SaveDate, null);
        }

        public void UploadNewVegaSaveAsync(string MotsdePasse, string Licence, System.DateTime SaveDate, object userState) {
            if ((this.UploadNewVegaSaveOperationCompleted == null)) {
                this.UploadNewVegaSaveOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUploadNewVegaSaveOperationCompleted);
            }
            this.InvokeAsync("UploadNewVegaSave", new object[] {
                        MotsdePasse,
                        Licence,
                        SaveDate}, this.UploadNewVegaSaveOperationCompleted, userState);
        }

        private void OnUploadNewVegaSaveOperationCompleted(object arg) {
            if ((this.UploadNewVegaSaveCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UploadNewVegaSaveCompleted(this, new UploadNewVegaSaveCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/NoteTreatedMessageToInstallation", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool NoteTreatedMessageToInstallation(string MotsdePasse, string Application, System.DateTime dateSave) {
            object[] results = this.Invoke("NoteTreatedMessageToInstallation", new object[] {
                        MotsdePasse,
                        Application,
                        dateSave});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginNoteTreatedMessageToInstallation(string MotsdePasse, string Application, System.DateTime dateSave, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("NoteTreatedMessageToInstallation", new object[] {
                        MotsdePasse,
                        Application,
                        dateSave}, callback, asyncState);
        }

        public bool EndNoteTreatedMessageToInstallation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void NoteTreatedMessageToInstallationAsync(string MotsdePasse, string Application, System.DateTime dateSave) {
            this.NoteTreatedMessageToInstallationAsync(MotsdePasse, Application, dateSave, null);
        }

        public void NoteTreatedMessageToInstallationAsync(string MotsdePasse, string Application, System.DateTime dateSave, object userState) {
            if ((this.NoteTreatedMessageToInstallationOperationCompleted == null)) {
                this.NoteTreatedMessageToInstallationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNoteTreatedMessageToInstallationOperationCompleted);
            }
            this.InvokeAsync("NoteTreatedMessageToInstallation", new object[] {
                        MotsdePasse,
                        Application,
                        dateSave}, this.NoteTreatedMessageToInstallationOperationCompleted, userState);
        }

        private void OnNoteTreatedMessageToInstallationOperationCompleted(object arg) {
            if ((this.NoteTreatedMessageToInstallationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.NoteTreatedMessageToInstallationCompleted(this, new NoteTreatedMessageToInstallationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetNbMessages", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long GetNbMessages(string MotsdePasse, string _application) {
            object[] results = this.Invoke("GetNbMessages", new object[] {
                        MotsdePasse,
                        _application});
            return ((long)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNbMessages(string MotsdePasse, string _application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNbMessages", new object[] {
                        MotsdePasse,
                        _application}, callback, asyncState);
        }

        public long EndGetNbMessages(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((long)(results[0]));
        }

        public void GetNbMessagesAsync(string MotsdePasse, string _application) {
            this.GetNbMessagesAsync(MotsdePasse, _application, null);
        }

        public void GetNbMessagesAsync(string MotsdePasse, string _application, object userState) {
            if ((this.GetNbMessagesOperationCompleted == null)) {
                this.GetNbMessagesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNbMessagesOperationCompleted);
            }
            this.InvokeAsync("GetNbMessages", new object[] {
                        MotsdePasse,
                        _application}, this.GetNbMessagesOperationCompleted, userState);
        }

        private void OnGetNbMessagesOperationCompleted(object arg) {
            if ((this.GetNbMessagesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNbMessagesCompleted(this, new GetNbMessagesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/AllApplicationToLicence", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AllApplicationToLicence(string MotsdePasse, string _licence) {
            object[] results = this.Invoke("AllApplicationToLicence", new object[] {
                        MotsdePasse,
                        _licence});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAllApplicationToLicence(string MotsdePasse, string _licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AllApplicationToLicence", new object[] {
                        MotsdePasse,
                        _licence}, callback, asyncState);
        }

        public string EndAllApplicationToLicence(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void AllApplicationToLicenceAsync(string MotsdePasse, string _licence) {
            this.AllApplicationToLicenceAsync(MotsdePasse, _licence, null);
        }

        public void AllApplicationToLicenceAsync(string MotsdePasse, string _licence, object userState) {
            if ((this.AllApplicationToLicenceOperationCompleted == null)) {
                this.AllApplicationToLicenceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAllApplicationToLicenceOperationCompleted);
            }
            this.InvokeAsync("AllApplicationToLicence", new object[] {
                        MotsdePasse,
                        _licence}, this.AllApplicationToLicenceOperationCompleted, userState);
        }

        private void OnAllApplicationToLicenceOperationCompleted(object arg) {
            if ((this.AllApplicationToLicenceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AllApplicationToLicenceCompleted(this, new AllApplicationToLicenceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/UpdateApplicationName", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateApplicationName(string _motsdePasse, string _application, string _name) {
            object[] results = this.Invoke("UpdateApplicationName", new object[] {
                        _motsdePasse,
                        _application,
                        _name});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateApplicationName(string _motsdePasse, string _application, string _name, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateApplicationName", new object[] {
                        _motsdePasse,
                        _application,
                        _name}, callback, asyncState);
        }

        public bool EndUpdateApplicationName(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void UpdateApplicationNameAsync(string _motsdePasse, string _application, string _name) {
            this.UpdateApplicationNameAsync(_motsdePasse, _application, _name, null);
        }

        public void UpdateApplicationNameAsync(string _motsdePasse, string _application, string _name, object userState) {
            if ((this.UpdateApplicationNameOperationCompleted == null)) {
                this.UpdateApplicationNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicationNameOperationCompleted);
            }
            this.InvokeAsync("UpdateApplicationName", new object[] {
                        _motsdePasse,
                        _application,
                        _name}, this.UpdateApplicationNameOperationCompleted, userState);
        }

        private void OnUpdateApplicationNameOperationCompleted(object arg) {
            if ((this.UpdateApplicationNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateApplicationNameCompleted(this, new UpdateApplicationNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/VM3_UploadInitialExport", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VM3_UploadInitialExport(string _motsdePasse, string _licence, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] _buffer) {
            object[] results = this.Invoke("VM3_UploadInitialExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginVM3_UploadInitialExport(string _motsdePasse, string _licence, byte[] _buffer, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("VM3_UploadInitialExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer}, callback, asyncState);
        }

        public bool EndVM3_UploadInitialExport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void VM3_UploadInitialExportAsync(string _motsdePasse, string _licence, byte[] _buffer) {
            this.VM3_UploadInitialExportAsync(_motsdePasse, _licence, _buffer, null);
        }

        public void VM3_UploadInitialExportAsync(string _motsdePasse, string _licence, byte[] _buffer, object userState) {
            if ((this.VM3_UploadInitialExportOperationCompleted == null)) {
                this.VM3_UploadInitialExportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVM3_UploadInitialExportOperationCompleted);
            }
            this.InvokeAsync("VM3_UploadInitialExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer}, this.VM3_UploadInitialExportOperationCompleted, userState);
        }

        private void OnVM3_UploadInitialExportOperationCompleted(object arg) {
            if ((this.VM3_UploadInitialExportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VM3_UploadInitialExportCompleted(this, new VM3_UploadInitialExportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/VM3_UploadInitialExportWithIP", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VM3_UploadInitialExportWithIP(string _motsdePasse, string _licence, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] _buffer, string _IP) {
            object[] results = this.Invoke("VM3_UploadInitialExportWithIP", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer,
                        _IP});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginVM3_UploadInitialExportWithIP(string _motsdePasse, string _licence, byte[] _buffer, string _IP, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("VM3_UploadInitialExportWithIP", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer,
                        _IP}, callback, asyncState);
        }

        public bool EndVM3_UploadInitialExportWithIP(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void VM3_UploadInitialExportWithIPAsync(string _motsdePasse, string _licence, byte[] _buffer, string _IP) {
            this.VM3_UploadInitialExportWithIPAsync(_motsdePasse, _licence, _buffer, _IP, null);
        }

        public void VM3_UploadInitialExportWithIPAsync(string _motsdePasse, string _licence, byte[] _buffer, string _IP, object userState) {
            if ((this.VM3_UploadInitialExportWithIPOperationCompleted == null)) {
                this.VM3_UploadInitialExportWithIPOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVM3_UploadInitialExportWithIPOperationCompleted);
            }
            this.InvokeAsync("VM3_UploadInitialExportWithIP", new object[] {
                        _motsdePasse,
                        _licence,
                        _buffer,
                        _IP}, this.VM3_UploadInitialExportWithIPOperationCompleted, userState);
        }

        private void OnVM3_UploadInitialExportWithIPOperationCompleted(object arg) {
            if ((this.VM3_UploadInitialExportWithIPCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VM3_UploadInitialExportWithIPCompleted(this, new VM3_UploadInitialExportWithIPCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/VM3_UploadInitialExportBinaries", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VM3_UploadInitialExportBinaries(string _motsdePasse, string _licence, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] _zip) {
            object[] results = this.Invoke("VM3_UploadInitialExportBinaries", new object[] {
                        _motsdePasse,
                        _licence,
                        _zip});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginVM3_UploadInitialExportBinaries(string _motsdePasse, string _licence, byte[] _zip, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("VM3_UploadInitialExportBinaries", new object[] {
                        _motsdePasse,
                        _licence,
                        _zip}, callback, asyncState);
        }

        public bool EndVM3_UploadInitialExportBinaries(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void VM3_UploadInitialExportBinariesAsync(string _motsdePasse, string _licence, byte[] _zip) {
            this.VM3_UploadInitialExportBinariesAsync(_motsdePasse, _licence, _zip, null);
        }

        public void VM3_UploadInitialExportBinariesAsync(string _motsdePasse, string _licence, byte[] _zip, object userState) {
            if ((this.VM3_UploadInitialExportBinariesOperationCompleted == null)) {
                this.VM3_UploadInitialExportBinariesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVM3_UploadInitialExportBinariesOperationCompleted);
            }
            this.InvokeAsync("VM3_UploadInitialExportBinaries", new object[] {
                        _motsdePasse,
                        _licence,
                        _zip}, this.VM3_UploadInitialExportBinariesOperationCompleted, userState);
        }

        private void OnVM3_UploadInitialExportBinariesOperationCompleted(object arg) {
            if ((this.VM3_UploadInitialExportBinariesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VM3_UploadInitialExportBinariesCompleted(this, new VM3_UploadInitialExportBinariesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/VM3_UpdateIPPosteExport", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool VM3_UpdateIPPosteExport(string _motsdePasse, string _licence, string _IP) {
            object[] results = this.Invoke("VM3_UpdateIPPosteExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _IP});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginVM3_UpdateIPPosteExport(string _motsdePasse, string _licence, string _IP, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("VM3_UpdateIPPosteExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _IP}, callback, asyncState);
        }

        public bool EndVM3_UpdateIPPosteExport(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void VM3_UpdateIPPosteExportAsync(string _motsdePasse, string _licence, string _IP) {
            this.VM3_UpdateIPPosteExportAsync(_motsdePasse, _licence, _IP, null);
        }

        public void VM3_UpdateIPPosteExportAsync(string _motsdePasse, string _licence, string _IP, object userState) {
            if ((this.VM3_UpdateIPPosteExportOperationCompleted == null)) {
                this.VM3_UpdateIPPosteExportOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVM3_UpdateIPPosteExportOperationCompleted);
            }
            this.InvokeAsync("VM3_UpdateIPPosteExport", new object[] {
                        _motsdePasse,
                        _licence,
                        _IP}, this.VM3_UpdateIPPosteExportOperationCompleted, userState);
        }

        private void OnVM3_UpdateIPPosteExportOperationCompleted(object arg) {
            if ((this.VM3_UpdateIPPosteExportCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VM3_UpdateIPPosteExportCompleted(this, new VM3_UpdateIPPosteExportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_AddLockRecording", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LOCK_AddLockRecording(string _motsdePasse, string _ID_LOCK, string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File, System.DateTime _date) {
            object[] results = this.Invoke("LOCK_AddLockRecording", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _sender,
                        _dest,
                        _ID_Recording,
                        _HF_File,
                        _Path_File,
                        _date});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_AddLockRecording(string _motsdePasse, string _ID_LOCK, string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File, System.DateTime _date, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_AddLockRecording", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _sender,
                        _dest,
                        _ID_Recording,
                        _HF_File,
                        _Path_File,
                        _date}, callback, asyncState);
        }

        public bool EndLOCK_AddLockRecording(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void LOCK_AddLockRecordingAsync(string _motsdePasse, string _ID_LOCK, string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File, System.DateTime _date) {
            this.LOCK_AddLockRecordingAsync(_motsdePasse, _ID_LOCK, _sender, _dest, _ID_Recording, _HF_File, _Path_File, _date, null);
        }

        public void LOCK_AddLockRecordingAsync(string _motsdePasse, string _ID_LOCK, string _sender, string _dest, string _ID_Recording, string _HF_File, string _Path_File, System.DateTime _date, object userState) {
            if ((this.LOCK_AddLockRecordingOperationCompleted == null)) {
                this.LOCK_AddLockRecordingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_AddLockRecordingOperationCompleted);
            }
            this.InvokeAsync("LOCK_AddLockRecording", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _sender,
                        _dest,
                        _ID_Recording,
                        _HF_File,
                        _Path_File,
                        _date}, this.LOCK_AddLockRecordingOperationCompleted, userState);
        }

        private void OnLOCK_AddLockRecordingOperationCompleted(object arg) {
            if ((this.LOCK_AddLockRecordingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_AddLockRecordingCompleted(this, new LOCK_AddLockRecordingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_UnlockRecording", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LOCK_UnlockRecording(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            object[] results = this.Invoke("LOCK_UnlockRecording", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_UnlockRecording(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_UnlockRecording", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, callback, asyncState);
        }

        public bool EndLOCK_UnlockRecording(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void LOCK_UnlockRecordingAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            this.LOCK_UnlockRecordingAsync(_motsdePasse, _ID_Recording, _HF_File, _dest, null);
        }

        public void LOCK_UnlockRecordingAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, object userState) {
            if ((this.LOCK_UnlockRecordingOperationCompleted == null)) {
                this.LOCK_UnlockRecordingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_UnlockRecordingOperationCompleted);
            }
            this.InvokeAsync("LOCK_UnlockRecording", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, this.LOCK_UnlockRecordingOperationCompleted, userState);
        }

        private void OnLOCK_UnlockRecordingOperationCompleted(object arg) {
            if ((this.LOCK_UnlockRecordingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_UnlockRecordingCompleted(this, new LOCK_UnlockRecordingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_UnlockRecordingByID", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LOCK_UnlockRecordingByID(string _motsdePasse, string _ID_LOCK, string _dest) {
            object[] results = this.Invoke("LOCK_UnlockRecordingByID", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _dest});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_UnlockRecordingByID(string _motsdePasse, string _ID_LOCK, string _dest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_UnlockRecordingByID", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _dest}, callback, asyncState);
        }

        public bool EndLOCK_UnlockRecordingByID(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void LOCK_UnlockRecordingByIDAsync(string _motsdePasse, string _ID_LOCK, string _dest) {
            this.LOCK_UnlockRecordingByIDAsync(_motsdePasse, _ID_LOCK, _dest, null);
        }

        public void LOCK_UnlockRecordingByIDAsync(string _motsdePasse, string _ID_LOCK, string _dest, object userState) {
            if ((this.LOCK_UnlockRecordingByIDOperationCompleted == null)) {
                this.LOCK_UnlockRecordingByIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_UnlockRecordingByIDOperationCompleted);
            }
            this.InvokeAsync("LOCK_UnlockRecordingByID", new object[] {
                        _motsdePasse,
                        _ID_LOCK,
                        _dest}, this.LOCK_UnlockRecordingByIDOperationCompleted, userState);
        }

        private void OnLOCK_UnlockRecordingByIDOperationCompleted(object arg) {
            if ((this.LOCK_UnlockRecordingByIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_UnlockRecordingByIDCompleted(this, new LOCK_UnlockRecordingByIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_RecordingIsLock", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LOCK_RecordingIsLock(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            object[] results = this.Invoke("LOCK_RecordingIsLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_RecordingIsLock(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_RecordingIsLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, callback, asyncState);
        }

        public bool EndLOCK_RecordingIsLock(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void LOCK_RecordingIsLockAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            this.LOCK_RecordingIsLockAsync(_motsdePasse, _ID_Recording, _HF_File, _dest, null);
        }

        public void LOCK_RecordingIsLockAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, object userState) {
            if ((this.LOCK_RecordingIsLockOperationCompleted == null)) {
                this.LOCK_RecordingIsLockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_RecordingIsLockOperationCompleted);
            }
            this.InvokeAsync("LOCK_RecordingIsLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, this.LOCK_RecordingIsLockOperationCompleted, userState);
        }

        private void OnLOCK_RecordingIsLockOperationCompleted(object arg) {
            if ((this.LOCK_RecordingIsLockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_RecordingIsLockCompleted(this, new LOCK_RecordingIsLockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_GetRecordingLock", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string LOCK_GetRecordingLock(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            object[] results = this.Invoke("LOCK_GetRecordingLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_GetRecordingLock(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_GetRecordingLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, callback, asyncState);
        }

        public string EndLOCK_GetRecordingLock(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void LOCK_GetRecordingLockAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest) {
            this.LOCK_GetRecordingLockAsync(_motsdePasse, _ID_Recording, _HF_File, _dest, null);
        }

        public void LOCK_GetRecordingLockAsync(string _motsdePasse, string _ID_Recording, string _HF_File, string _dest, object userState) {
            if ((this.LOCK_GetRecordingLockOperationCompleted == null)) {
                this.LOCK_GetRecordingLockOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_GetRecordingLockOperationCompleted);
            }
            this.InvokeAsync("LOCK_GetRecordingLock", new object[] {
                        _motsdePasse,
                        _ID_Recording,
                        _HF_File,
                        _dest}, this.LOCK_GetRecordingLockOperationCompleted, userState);
        }

        private void OnLOCK_GetRecordingLockOperationCompleted(object arg) {
            if ((this.LOCK_GetRecordingLockCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_GetRecordingLockCompleted(this, new LOCK_GetRecordingLockCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_UnlockAllForSender", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool LOCK_UnlockAllForSender(string _motsdePasse, string _sender) {
            object[] results = this.Invoke("LOCK_UnlockAllForSender", new object[] {
                        _motsdePasse,
                        _sender});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_UnlockAllForSender(string _motsdePasse, string _sender, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_UnlockAllForSender", new object[] {
                        _motsdePasse,
                        _sender}, callback, asyncState);
        }

        public bool EndLOCK_UnlockAllForSender(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void LOCK_UnlockAllForSenderAsync(string _motsdePasse, string _sender) {
            this.LOCK_UnlockAllForSenderAsync(_motsdePasse, _sender, null);
        }

        public void LOCK_UnlockAllForSenderAsync(string _motsdePasse, string _sender, object userState) {
            if ((this.LOCK_UnlockAllForSenderOperationCompleted == null)) {
                this.LOCK_UnlockAllForSenderOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_UnlockAllForSenderOperationCompleted);
            }
            this.InvokeAsync("LOCK_UnlockAllForSender", new object[] {
                        _motsdePasse,
                        _sender}, this.LOCK_UnlockAllForSenderOperationCompleted, userState);
        }

        private void OnLOCK_UnlockAllForSenderOperationCompleted(object arg) {
            if ((this.LOCK_UnlockAllForSenderCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_UnlockAllForSenderCompleted(this, new LOCK_UnlockAllForSenderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/LOCK_GetLockForOneDest", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] LOCK_GetLockForOneDest(string _motsdePasse, string _dest) {
            object[] results = this.Invoke("LOCK_GetLockForOneDest", new object[] {
                        _motsdePasse,
                        _dest});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BeginLOCK_GetLockForOneDest(string _motsdePasse, string _dest, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("LOCK_GetLockForOneDest", new object[] {
                        _motsdePasse,
                        _dest}, callback, asyncState);
        }

        public string[] EndLOCK_GetLockForOneDest(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }

        public void LOCK_GetLockForOneDestAsync(string _motsdePasse, string _dest) {
            this.LOCK_GetLockForOneDestAsync(_motsdePasse, _dest, null);
        }

        public void LOCK_GetLockForOneDestAsync(string _motsdePasse, string _dest, object userState) {
            if ((this.LOCK_GetLockForOneDestOperationCompleted == null)) {
                this.LOCK_GetLockForOneDestOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLOCK_GetLockForOneDestOperationCompleted);
            }
            this.InvokeAsync("LOCK_GetLockForOneDest", new object[] {
                        _motsdePasse,
                        _dest}, this.LOCK_GetLockForOneDestOperationCompleted, userState);
        }

        private void OnLOCK_GetLockForOneDestOperationCompleted(object arg) {
            if ((this.LOCK_GetLockForOneDestCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LOCK_GetLockForOneDestCompleted(this, new LOCK_GetLockForOneDestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/UpdateMessagePoste", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool UpdateMessagePoste(string _motsdePasse, string _Montparnasse, string nbMessageSend, string nbMessageReceive) {
            object[] results = this.Invoke("UpdateMessagePoste", new object[] {
                        _motsdePasse,
                        _Montparnasse,
                        nbMessageSend,
                        nbMessageReceive});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdateMessagePoste(string _motsdePasse, string _Montparnasse, string nbMessageSend, string nbMessageReceive, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateMessagePoste", new object[] {
                        _motsdePasse,
                        _Montparnasse,
                        nbMessageSend,
                        nbMessageReceive}, callback, asyncState);
        }

        public bool EndUpdateMessagePoste(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void UpdateMessagePosteAsync(string _motsdePasse, string _Montparnasse, string nbMessageSend, string nbMessageReceive) {
            this.UpdateMessagePosteAsync(_motsdePasse, _Montparnasse, nbMessageSend, nbMessageReceive, null);
        }

        public void UpdateMessagePosteAsync(string _motsdePasse, string _Montparnasse, string nbMessageSend, string nbMessageReceive, object userState) {
            if ((this.UpdateMessagePosteOperationCompleted == null)) {
                this.UpdateMessagePosteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateMessagePosteOperationCompleted);
            }
            this.InvokeAsync("UpdateMessagePoste", new object[] {
                        _motsdePasse,
                        _Montparnasse,
                        nbMessageSend,
                        nbMessageReceive}, this.UpdateMessagePosteOperationCompleted, userState);
        }

        private void OnUpdateMessagePosteOperationCompleted(object arg) {
            if ((this.UpdateMessagePosteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateMessagePosteCompleted(this, new UpdateMessagePosteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetNbLocalMessageToSend", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNbLocalMessageToSend(string _motsdePasse, string _montparnasse) {
            object[] results = this.Invoke("GetNbLocalMessageToSend", new object[] {
                        _motsdePasse,
                        _montparnasse});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNbLocalMessageToSend(string _motsdePasse, string _montparnasse, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNbLocalMessageToSend", new object[] {
                        _motsdePasse,
                        _montparnasse}, callback, asyncState);
        }

        public int EndGetNbLocalMessageToSend(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void GetNbLocalMessageToSendAsync(string _motsdePasse, string _montparnasse) {
            this.GetNbLocalMessageToSendAsync(_motsdePasse, _montparnasse, null);
        }

        public void GetNbLocalMessageToSendAsync(string _motsdePasse, string _montparnasse, object userState) {
            if ((this.GetNbLocalMessageToSendOperationCompleted == null)) {
                this.GetNbLocalMessageToSendOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNbLocalMessageToSendOperationCompleted);
            }
            this.InvokeAsync("GetNbLocalMessageToSend", new object[] {
                        _motsdePasse,
                        _montparnasse}, this.GetNbLocalMessageToSendOperationCompleted, userState);
        }

        private void OnGetNbLocalMessageToSendOperationCompleted(object arg) {
            if ((this.GetNbLocalMessageToSendCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNbLocalMessageToSendCompleted(this, new GetNbLocalMessageToSendCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetRemotePostes", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRemotePostes(string _motsdePasse, string licence) {
            object[] results = this.Invoke("GetRemotePostes", new object[] {
                        _motsdePasse,
                        licence});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetRemotePostes(string _motsdePasse, string licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetRemotePostes", new object[] {
                        _motsdePasse,
                        licence}, callback, asyncState);
        }

        public string EndGetRemotePostes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void GetRemotePostesAsync(string _motsdePasse, string licence) {
            this.GetRemotePostesAsync(_motsdePasse, licence, null);
        }

        public void GetRemotePostesAsync(string _motsdePasse, string licence, object userState) {
            if ((this.GetRemotePostesOperationCompleted == null)) {
                this.GetRemotePostesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetRemotePostesOperationCompleted);
            }
            this.InvokeAsync("GetRemotePostes", new object[] {
                        _motsdePasse,
                        licence}, this.GetRemotePostesOperationCompleted, userState);
        }

        private void OnGetRemotePostesOperationCompleted(object arg) {
            if ((this.GetRemotePostesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetRemotePostesCompleted(this, new GetRemotePostesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ReinitCache", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReinitCache() {
            this.Invoke("ReinitCache", new object[0]);
        }
        
        public System.IAsyncResult BeginReinitCache(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReinitCache", new object[0], callback, asyncState);
        }

        public void EndReinitCache(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        public void ReinitCacheAsync() {
            this.ReinitCacheAsync(null);
        }

        public void ReinitCacheAsync(object userState) {
            if ((this.ReinitCacheOperationCompleted == null)) {
                this.ReinitCacheOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReinitCacheOperationCompleted);
            }
            this.InvokeAsync("ReinitCache", new object[0], this.ReinitCacheOperationCompleted, userState);
        }

        private void OnReinitCacheOperationCompleted(object arg) {
            if ((this.ReinitCacheCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReinitCacheCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/AutoExportVM3", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AutoExportVM3(string _motsdePasse, string licence, System.DateTime dateImport) {
            object[] results = this.Invoke("AutoExportVM3", new object[] {
                        _motsdePasse,
                        licence,
                        dateImport});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginAutoExportVM3(string _motsdePasse, string licence, System.DateTime dateImport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AutoExportVM3", new object[] {
                        _motsdePasse,
                        licence,
                        dateImport}, callback, asyncState);
        }

        public bool EndAutoExportVM3(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void AutoExportVM3Async(string _motsdePasse, string licence, System.DateTime dateImport) {
            this.AutoExportVM3Async(_motsdePasse, licence, dateImport, null);
        }

        public void AutoExportVM3Async(string _motsdePasse, string licence, System.DateTime dateImport, object userState) {
            if ((this.AutoExportVM3OperationCompleted == null)) {
                this.AutoExportVM3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnAutoExportVM3OperationCompleted);
            }
            this.InvokeAsync("AutoExportVM3", new object[] {
                        _motsdePasse,
                        licence,
                        dateImport}, this.AutoExportVM3OperationCompleted, userState);
        }

        private void OnAutoExportVM3OperationCompleted(object arg) {
            if ((this.AutoExportVM3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AutoExportVM3Completed(this, new AutoExportVM3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/AutoExportVM3ToOneApplication", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool AutoExportVM3ToOneApplication(string _motsdePasse, string application, System.DateTime dateImport) {
            object[] results = this.Invoke("AutoExportVM3ToOneApplication", new object[] {
                        _motsdePasse,
                        application,
                        dateImport});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginAutoExportVM3ToOneApplication(string _motsdePasse, string application, System.DateTime dateImport, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AutoExportVM3ToOneApplication", new object[] {
                        _motsdePasse,
                        application,
                        dateImport}, callback, asyncState);
        }

        public bool EndAutoExportVM3ToOneApplication(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void AutoExportVM3ToOneApplicationAsync(string _motsdePasse, string application, System.DateTime dateImport) {
            this.AutoExportVM3ToOneApplicationAsync(_motsdePasse, application, dateImport, null);
        }

        public void AutoExportVM3ToOneApplicationAsync(string _motsdePasse, string application, System.DateTime dateImport, object userState) {
            if ((this.AutoExportVM3ToOneApplicationOperationCompleted == null)) {
                this.AutoExportVM3ToOneApplicationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAutoExportVM3ToOneApplicationOperationCompleted);
            }
            this.InvokeAsync("AutoExportVM3ToOneApplication", new object[] {
                        _motsdePasse,
                        application,
                        dateImport}, this.AutoExportVM3ToOneApplicationOperationCompleted, userState);
        }

        private void OnAutoExportVM3ToOneApplicationOperationCompleted(object arg) {
            if ((this.AutoExportVM3ToOneApplicationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AutoExportVM3ToOneApplicationCompleted(this, new AutoExportVM3ToOneApplicationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetNbApplicationUsed", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNbApplicationUsed(string _motsdePasse, string _logiciel, string _licence) {
            object[] results = this.Invoke("GetNbApplicationUsed", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNbApplicationUsed(string _motsdePasse, string _logiciel, string _licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNbApplicationUsed", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence}, callback, asyncState);
        }

        public int EndGetNbApplicationUsed(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void GetNbApplicationUsedAsync(string _motsdePasse, string _logiciel, string _licence) {
            this.GetNbApplicationUsedAsync(_motsdePasse, _logiciel, _licence, null);
        }

        public void GetNbApplicationUsedAsync(string _motsdePasse, string _logiciel, string _licence, object userState) {
            if ((this.GetNbApplicationUsedOperationCompleted == null)) {
                this.GetNbApplicationUsedOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNbApplicationUsedOperationCompleted);
            }
            this.InvokeAsync("GetNbApplicationUsed", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence}, this.GetNbApplicationUsedOperationCompleted, userState);
        }

        private void OnGetNbApplicationUsedOperationCompleted(object arg) {
            if ((this.GetNbApplicationUsedCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNbApplicationUsedCompleted(this, new GetNbApplicationUsedCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/GetNbApplicationMax", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetNbApplicationMax(string _motsdePasse, string _logiciel, string _licence) {
            object[] results = this.Invoke("GetNbApplicationMax", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetNbApplicationMax(string _motsdePasse, string _logiciel, string _licence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetNbApplicationMax", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence}, callback, asyncState);
        }

        public int EndGetNbApplicationMax(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void GetNbApplicationMaxAsync(string _motsdePasse, string _logiciel, string _licence) {
            this.GetNbApplicationMaxAsync(_motsdePasse, _logiciel, _licence, null);
        }

        public void GetNbApplicationMaxAsync(string _motsdePasse, string _logiciel, string _licence, object userState) {
            if ((this.GetNbApplicationMaxOperationCompleted == null)) {
                this.GetNbApplicationMaxOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetNbApplicationMaxOperationCompleted);
            }
            this.InvokeAsync("GetNbApplicationMax", new object[] {
                        _motsdePasse,
                        _logiciel,
                        _licence}, this.GetNbApplicationMaxOperationCompleted, userState);
        }

        private void OnGetNbApplicationMaxOperationCompleted(object arg) {
            if ((this.GetNbApplicationMaxCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetNbApplicationMaxCompleted(this, new GetNbApplicationMaxCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationDesenregistreWithSecurity", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ApplicationDesenregistreWithSecurity(string MotsdePasse, string Application, string ApplicationWhoDesenregistre, string Ip, string MachineName) {
            object[] results = this.Invoke("ApplicationDesenregistreWithSecurity", new object[] {
                        MotsdePasse,
                        Application,
                        ApplicationWhoDesenregistre,
                        Ip,
                        MachineName});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationDesenregistreWithSecurity(string MotsdePasse, string Application, string ApplicationWhoDesenregistre, string Ip, string MachineName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationDesenregistreWithSecurity", new object[] {
                        MotsdePasse,
                        Application,
                        ApplicationWhoDesenregistre,
                        Ip,
                        MachineName}, callback, asyncState);
        }

        public int EndApplicationDesenregistreWithSecurity(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        public void ApplicationDesenregistreWithSecurityAsync(string MotsdePasse, string Application, string ApplicationWhoDesenregistre, string Ip, string MachineName) {
            this.ApplicationDesenregistreWithSecurityAsync(MotsdePasse, Application, ApplicationWhoDesenregistre, Ip, MachineName, null);
        }

        public void ApplicationDesenregistreWithSecurityAsync(string MotsdePasse, string Application, string ApplicationWhoDesenregistre, string Ip, string MachineName, object userState) {
            if ((this.ApplicationDesenregistreWithSecurityOperationCompleted == null)) {
                this.ApplicationDesenregistreWithSecurityOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationDesenregistreWithSecurityOperationCompleted);
            }
            this.InvokeAsync("ApplicationDesenregistreWithSecurity", new object[] {
                        MotsdePasse,
                        Application,
                        ApplicationWhoDesenregistre,
                        Ip,
                        MachineName}, this.ApplicationDesenregistreWithSecurityOperationCompleted, userState);
        }

        private void OnApplicationDesenregistreWithSecurityOperationCompleted(object arg) {
            if ((this.ApplicationDesenregistreWithSecurityCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationDesenregistreWithSecurityCompleted(this, new ApplicationDesenregistreWithSecurityCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ChangeApplicationSynchroVersion", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ChangeApplicationSynchroVersion(string motsdePasse, string application, double version) {
            object[] results = this.Invoke("ChangeApplicationSynchroVersion", new object[] {
                        motsdePasse,
                        application,
                        version});
            return ((bool)(results[0]));
        }
        
        public System.IAsyncResult BeginChangeApplicationSynchroVersion(string motsdePasse, string application, double version, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ChangeApplicationSynchroVersion", new object[] {
                        motsdePasse,
                        application,
                        version}, callback, asyncState);
        }

        public bool EndChangeApplicationSynchroVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }

        public void ChangeApplicationSynchroVersionAsync(string motsdePasse, string application, double version) {
            this.ChangeApplicationSynchroVersionAsync(motsdePasse, application, version, null);
        }

        public void ChangeApplicationSynchroVersionAsync(string motsdePasse, string application, double version, object userState) {
            if ((this.ChangeApplicationSynchroVersionOperationCompleted == null)) {
                this.ChangeApplicationSynchroVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeApplicationSynchroVersionOperationCompleted);
            }
            this.InvokeAsync("ChangeApplicationSynchroVersion", new object[] {
                        motsdePasse,
                        application,
                        version}, this.ChangeApplicationSynchroVersionOperationCompleted, userState);
        }

        private void OnChangeApplicationSynchroVersionOperationCompleted(object arg) {
            if ((this.ChangeApplicationSynchroVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeApplicationSynchroVersionCompleted(this, new ChangeApplicationSynchroVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/ApplicationIsCompatible", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ApplicationIsCompatible(string motsdePasse, string application) {
            object[] results = this.Invoke("ApplicationIsCompatible", new object[] {
                        motsdePasse,
                        application});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginApplicationIsCompatible(string motsdePasse, string application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ApplicationIsCompatible", new object[] {
                        motsdePasse,
                        application}, callback, asyncState);
        }

        public string EndApplicationIsCompatible(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        public void ApplicationIsCompatibleAsync(string motsdePasse, string application) {
            this.ApplicationIsCompatibleAsync(motsdePasse, application, null);
        }

        public void ApplicationIsCompatibleAsync(string motsdePasse, string application, object userState) {
            if ((this.ApplicationIsCompatibleOperationCompleted == null)) {
                this.ApplicationIsCompatibleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnApplicationIsCompatibleOperationCompleted);
            }
            this.InvokeAsync("ApplicationIsCompatible", new object[] {
                        motsdePasse,
                        application}, this.ApplicationIsCompatibleOperationCompleted, userState);
        }

        private void OnApplicationIsCompatibleOperationCompleted(object arg) {
            if ((this.ApplicationIsCompatibleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ApplicationIsCompatibleCompleted(this, new ApplicationIsCompatibleCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://WSEPSIDONNEES.org/UpdateApplicationDateLastAccess", RequestNamespace="http://WSEPSIDONNEES.org/", ResponseNamespace="http://WSEPSIDONNEES.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateApplicationDateLastAccess(string motsdePasse, string application) {
            this.Invoke("UpdateApplicationDateLastAccess", new object[] {
                        motsdePasse,
                        application});
        }
        
        public System.IAsyncResult BeginUpdateApplicationDateLastAccess(string motsdePasse, string application, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UpdateApplicationDateLastAccess", new object[] {
                        motsdePasse,
                        application}, callback, asyncState);
        }

        public void EndUpdateApplicationDateLastAccess(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        public void UpdateApplicationDateLastAccessAsync(string motsdePasse, string application) {
            this.UpdateApplicationDateLastAccessAsync(motsdePasse, application, null);
        }

        public void UpdateApplicationDateLastAccessAsync(string motsdePasse, string application, object userState) {
            if ((this.UpdateApplicationDateLastAccessOperationCompleted == null)) {
                this.UpdateApplicationDateLastAccessOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateApplicationDateLastAccessOperationCompleted);
            }
            this.InvokeAsync("UpdateApplicationDateLastAccess", new object[] {
                        motsdePasse,
                        application}, this.UpdateApplicationDateLastAccessOperationCompleted, userState);
        }

        private void OnUpdateApplicationDateLastAccessOperationCompleted(object arg) {
            if ((this.UpdateApplicationDateLastAccessCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateApplicationDateLastAccessCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
