using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ServiceModel;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;

namespace LordeTro.UnifiedSignature.Client.UnifiedSignaturesServiceReference
{
    [ServiceContract(ConfigurationName = "UnifiedSignaturesServiceReference.IUnifiedEMailSignatureService", CallbackContract = typeof(IUnifiedEMailSignatureServiceCallback))]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    interface IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Subscribe client to the service
        /// </summary>
        [OperationContract]
        UnifiedSignatureServiceClientInformation Subscribe(UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation);

        /// <summary>
        /// Unsubscribe a given client from the service
        /// </summary>
        [OperationContract]
        bool Unsubscribe();

        #region Configuration
        /// <summary>
        /// Gets the current configuration
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        [OperationContract]
        UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid);

        /// <summary>
        /// Sets a new configuration
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceConfiguration">New configuration</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid, UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration);

        #region Client management
        /// <summary>
        /// Approves a given client a connection to the server
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceClientGuid">Client to be approved</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Blocks a given client from connecting to the server
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceClientGuid">Client to be blocked</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Removes a client from the list of clients
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceClientGuid">Client to be removed</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);
        #endregion

        #region Client status and state
        /// <summary>
        /// Requests the server to restart its service
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="clientGuidForRestart">Client to be restarted (Server Guid)</param>
        [OperationContract]
        UnifiedSignatureServiceOperationStatus RestartService(Guid connectingClientGuid, Guid clientGuidForRestart);

        /// <summary>
        /// Gets the status of a given client
        /// </summary>
        /// <param name="connectingClientGuid">Requesting client's Guid</param>
        /// <param name="unifiedSignatureServiceClientGuid">Client's Guid from which status is required</param>
        [OperationContract]
        UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Gets the state of a given client
        /// </summary>
        /// <param name="connectingClientGuid">Requesting client's Guid</param>
        /// <param name="unifiedSignatureServiceClientGuid">Client's Guid from which state is required</param>
        [OperationContract]
        UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Gets all clients
        /// </summary>
        /// <param name="connectingClientGuid">Requesting client's Guid</param>
        [OperationContract]
        List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients(Guid connectingClientGuid);

        /// <summary>
        /// Sends a status of a client to the server, its unified signature client EMail signature statuses
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceClientStatus">Client's status</param>
        [OperationContract]
        void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus);

        /// <summary>
        /// Sends a state of a client to the server
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's Guid</param>
        /// <param name="unifiedSignatureServiceClientState">Client's state</param>
        [OperationContract]
        void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures);
        #endregion

        #endregion

        #region EMail signature management
        /// <summary>
        /// Gets all EMail signatures
        /// </summary>
        /// <param name="connectingClientGuid">Calling Client's guid</param>
        [OperationContract]
        List<EMailSignature> GetEMailSignatures(Guid connectingClientGuid);

        /// <summary>
        /// Gets a given EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling Client's guid</param>
        /// <param name="eMailSignatureGuid">EMailSignature Guid</param>
        [OperationContract]
        EMailSignature GetEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Gets all EMail signature languages
        /// </summary>
        /// <param name="connectingClientGuid">Calling Client's guid</param>
        [OperationContract]
        List<EMailSignatureLanguage> GetEmailSignatureLanguages(Guid connectingClientGuid);

        /// <summary>
        /// Gets a given EMail signature language
        /// </summary>
        /// <param name="connectingClientGuid">Calling Client's guid</param>
        /// <param name="emailSignatueLanguageCode">Email signature Language code</param>
        [OperationContract]
        EMailSignatureLanguage GetEmailSignatureLanguage(Guid connectingClientGuid, string emailSignatueLanguageCode);

        /// <summary>
        /// Adds a new EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignature">EMail signature to add</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse AddNewEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Updates an existing EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignature">EMail signature to add</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse UpdateEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Removes a given EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignatureGuid">EMail signature guid to remove</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Puslishes an existing EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignatureGuid">Email signature to publish</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// UnPuslishes an existing EMail signature
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignatureGuid">Email signature to un-publish</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Gets the file hash of a given email signature file
        /// </summary>
        /// <param name="eMailSignatureFile">EMail signature file whose hash is required</param>
        [OperationContract]
        string GetServerFileHash(EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Checks if a given EMail signature file exists with same content
        /// </summary>
        /// <param name="connectingClientGuid">Client's Guid</param>
        /// <param name="eMailSignatureFile">Email signature file whose hash is required</param>
        [OperationContract]
        bool EmailSignatureFileExists(Guid connectingClientGuid, EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Gets all placeholders for a given user
        /// </summary>
        [OperationContract]
        Dictionary<string, PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(Guid connectingClientGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType);

        /// <summary>
        /// Gets a given EMail signature for a given user
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignatureGuid">EMail signature guid</param>
        /// <param name="eMailSignatureUsername">EMail signature user name</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">Data source provider type for which values are to be extracted</param>
        /// <param name="customDictionary">Any custom dictionary to overwrite preceding values</param>
        [OperationContract]
        EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary);

        /// <summary>
        /// Informs the server that a given EMail signature has been configured through Outlook Plugin
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignature">EMail signature that was configured</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse ConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Informs the server that a given EMail signature has been configured through Outlook Plugin
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignature">EMail signature that was to be unconfigured</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse UnConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Gets whether the email signature should be configured for a given user
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        /// <param name="eMailSignatureUsername">EMail signature user name</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">Data source provider type for which values are to be extracted</param>
        [OperationContract]
        bool ShouldConfigureEmailSignatureForUser(Guid connectingClientGuid, EMailSignature eMailSignature, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType);

        /// <summary>
        /// Re-download an email signature on a given client
        /// </summary>
        /// <param name="connectingClientGuid">Calling client's guid</param>
        [OperationContract]
        UnifiedSignatureServiceOperationResponse RedownloadEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);
        #endregion

        #region DataSource Related
        [OperationContract]
        DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid);

        [OperationContract]
        DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid);

        [OperationContract]
        Dictionary<string, DataSourceUserAttributes> GetAllUsers(Guid connectingClientGuid, Guid siteId);
        #endregion

        #region Shared methods

        #region Service related methods
        /// <summary>
        /// Test's the connections
        /// </summary>
        [OperationContract]
        bool TestState();

        /// <summary>
        /// Warms up the server state
        /// </summary>
        [OperationContract]
        void WarmUp();
        #endregion

        #region Licensing related methods
        /// <summary>
        /// Checks is license has been validated
        /// </summary>
        [OperationContract]
        bool IsLicenseValidated(string moduleName);

        /// <summary>
        /// Gets license information given a module name
        /// </summary>
        [OperationContract]
        LicenseInfo GetLicenseInfo(string moduleName);

        /// <summary>
        /// Gets all licenses information
        /// </summary>
        [OperationContract]
        Dictionary<string, LicenseInfo> GetAllLicensesInfo();

        /// <summary>
        /// Removes a given license
        /// </summary>
        [OperationContract]
        bool RemoveLicense(string moduleName);

        /// <summary>
        /// Replaces a given license
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Exceptions.LordeTroFaultException))]
        LicenseInfo ReplaceLicense(string request);

        /// <summary>
        /// Gets the machine code of the current machine
        /// </summary>
        [OperationContract]
        string GetMachineCode();
        #endregion

        #endregion
    }
}
