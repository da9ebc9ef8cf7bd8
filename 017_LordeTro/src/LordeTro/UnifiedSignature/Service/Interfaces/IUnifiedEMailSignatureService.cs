using System;
using System.Collections.Generic;
using System.ServiceModel;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.Configuration;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;

using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;

using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Exceptions;

namespace LordeTro.UnifiedSignature.Service.Interfaces
{
    /// <summary>
    /// The contract declares a callback contract, so every endpoint exposing it needs a binding
    /// that supports duplex messaging. WCF rejects a one-way-only binding such as BasicHttpBinding
    /// for this contract when the host opens the endpoint.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed, CallbackContract = typeof(IUnifiedSignatureServiceCallback))]
    public interface IUnifiedEMailSignatureService
    {

        #region Client Methods

        /// <summary>
        /// Requests a subscription to the service (Connects a client to the service)
        /// </summary>
        /// <param name="unifiedSignatureServiceClientInformation">Client Information of the client connecting to the service</param>
        /// <returns>Server information of the service</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        UnifiedSignatureServiceClientInformation Subscribe(UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation);

        /// <summary>
        /// Requests an unsubscription to the service (Unconnects a client from the service)
        /// </summary>
        /// <returns>True if the unsubscribing operation succeeded, False otherwise</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        bool Unsubscribe();

        #endregion

        #region Settings Related Methods

        /// <summary>
        /// Gets the service configuration
        /// </summary>
        /// <returns>The service configuration</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid);

        /// <summary>
        /// Sets the service configuration
        /// </summary>
        /// <param name="unifiedSignatureServiceConfiguration">A modified unified signature service configuration object</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(Guid connectingClientGuid, UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration);

        /// <summary>
        /// Sets the unified signature service client status to be approved
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client that will be set as approved</param>
        /// <returns>Contains a boolean parameter, which indicates if the operation executed successfully, and optional fields (Error Message)</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Sets the unified signature service client status to be blocked
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client that will be set as blocked</param>
        /// <returns>Contains a boolean parameter, which indicates if the operation executed successfully, and optional fields (Error Message)</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Sets the state of a unified signature service client to be removed
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client that will be removed</param>
        /// <returns>Contains a boolean parameter, which indicates if the operation executed successfully, and optional fields (Error Message)</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Restarts the unified signature service
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="clientGuidForRestart">The client guid of the client that sent the web method, to later (in case the connectingClientGuid was removed e.g) return him the operation status</param>
        /// <returns>The service operation response and an additional message, if necassary</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationStatus RestartService(Guid connectingClientGuid, Guid clientGuidForRestart);

        /// <summary>
        /// Gets the status of a client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client on which the status is required</param>
        /// <returns>The unified signature status of the client</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Gets the state of a client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client on which the state is required</param>
        /// <returns>The unified signature state of the client</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid);

        /// <summary>
        /// Gets a list of all the clients on the unified service client list
        /// </summary>
        /// <param name="connectingClientGuid">The client guid that is calling this web method</param>
        /// <returns>A list of all the clients</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients(Guid connectingClientGuid);

        #endregion

        #region UI Notification Methods

        /// <summary>
        /// Sends the service client status updated notification to the service client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method (The service will identity by client Guid or CallbackChannel, then it will send the UI notification using the current Callback Channel)</param>
        /// <param name="unifiedSignatureServiceClientStatus">The status of the client that will be sent together with the notification</param>
        /// <returns>Does not return anything</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus);

        /// <summary>
        /// Sends the service client state updated notification to the service client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method (The service will identity by client Guid or CallbackChannel, then it will send the UI notification using the current Callback Channel)</param>
        /// <param name="unifiedSignatureServiceClientState">The state of the client that will be sent together with the notification</param>
        /// <param name="unifiedSignatureServiceClientEMailSignatures">All e-mail signatures that must be configured on this client</param>
        /// <returns>Does not return anything</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures);

        #endregion

        #region Email Signature Related Methods

        /// <summary>
        /// Gets a list of all the e-mail signatures
        /// </summary>
        /// <param name="connectingClientGuid">The client guid that is calling this web method</param>
        /// <returns>A list of all the e-mail signatures that contains all signatures' information, including their languages' information</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        List<EMailSignature> GetEMailSignatures(Guid connectingClientGuid);

        /// <summary>
        /// Gets a e-mail signature
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureGuid">The e-mail signature guid that is required</param>
        /// <returns>The e-mail signature that is required</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        EMailSignature GetEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Gets a list of all the e-mail signature languages
        /// </summary>
        /// <param name="connectingClientGuid">The client guid that is calling this web method</param>
        /// <returns>A list of all the e-mail signature languages</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        List<EMailSignatureLanguage> GetEmailSignatureLanguages(Guid connectingClientGuid);

        /// <summary>
        /// Gets an e-mail signature language
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="emailSignatueLanguageCode">The e-mail signature language code that is required</param>
        /// <returns>The e-mail signature language that is required</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        EMailSignatureLanguage GetEmailSignatureLanguage(Guid connectingClientGuid, string emailSignatueLanguageCode);

        /// <summary>
        /// Adds a new e-mail signature to the unified signature service
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignature">The new e-mail signature object</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse AddNewEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Updates an existing e-mail signature
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignature">The e-mail signature object to update</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse UpdateEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Removes an existing e-mail signature
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureGuid">The e-mail signature's guid that is required to be removed</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Publishes an existing e-mail signature (Making this e-mail signature available to all clients)
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureGuid">The e-mail signature's guid that is required to be published</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Unpublishes an existing e-mail signature (Making this e-mail signature unavailable to all clients)
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureGuid">The e-mail signature's guid that is required to be unpublished</param>
        /// <returns>A unified signature service operation response. True if the operation executed successfully, False otherwise. Additionally return the exception message, if such exists, and all validation errors if such exists.</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid);

        /// <summary>
        /// Sends the server's file hash as string
        /// </summary>
        /// <param name="eMailSignatureFile">the e-mail signature file object</param>
        /// <returns>A all server side messages, including errors and server's file hash</returns>
        [OperationContract(IsOneWay = false)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        string GetServerFileHash(EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Checks if a file exists on the server
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureFile">The e-mail signature file that should be located (checked for existance) on the server side</param>
        /// <returns>True of the requested file exists on the server, False otherwise (In cases of failure)</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        bool EmailSignatureFileExists(Guid connectingClientGuid, EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Retreives the preloaded values of a user (Used for administrator purposes)
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureUsername">The email signature username that the preloaded values will be retreived for</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The data source type provider</param>
        /// <returns>A dictionary of PlaceHolderTag and the actual PlaceHolderPreloadedValue object</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        Dictionary<string, PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(Guid connectingClientGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType);

        /// <summary>
        /// Retreives the e-mail signatures of a user (Used for administrator purposes)
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="eMailSignatureGuid">The email signature guid</param>
        /// <param name="eMailSignatureUsername">The email signature username that the preloaded values will be retreived for</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The data source type provider</param>
        /// <param name="customDictionary">The custom dictionary to replace the custom place holders with</param>
        /// <returns>The e-mail signature object with the values it contains</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        EMailSignature GetEmailSignatureForUser(Guid connectingClientGuid, Guid eMailSignatureGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary);

        /// <summary>
        /// Simulates the a command of configuring an e-mail signature on a local client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client on which the simulation will take place</param>
        /// <param name="eMailSignature">The e-mail signature that will simulate a "configure" operation on the client</param>
        /// <returns>Whether this operation failed, and additional messages if such exists</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse ConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Simulates the a command of unconfiguring an e-mail signature on a local client
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client on which the simulation will take place</param>
        /// <param name="eMailSignature">The e-mail signature that will simulate a "unconfigure" operation on the client</param>
        /// <returns>Whether this operation failed, and additional messages if such exists</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse UnConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);

        /// <summary>
        /// Tests whether an e-mail signature should be reconfigured for a user
        /// </summary>
        /// <param name="connectingClientGuid">The client that is requesting this operation</param>
        /// <param name="eMailSignature">The e-mail signature to test for</param>
        /// <param name="eMailSignatureUsername">The username of the user that should be configured</param>
        /// <param name="unifiedSignatureServiceDataSourceProviderType">The data source type provider</param>
        /// <returns>Yes if should re-configure, No otherwise</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        bool ShouldConfigureEmailSignatureForUser(Guid connectingClientGuid, EMailSignature eMailSignature, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType);

        /// <summary>
        /// Re-Downloads an e-mail signature on the user's local computer
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="unifiedSignatureServiceClientGuid">The client that the e-mail signature will be redownload to</param>
        /// <param name="eMailSignature">The e-mail signature that will be redownloaded</param>
        /// <returns>The service operation response and an additional message, if necassary</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        UnifiedSignatureServiceOperationResponse RedownloadEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature);
        #endregion

        #region Data Source Related Methods

        /// <summary>
        /// Gets the configured data source provider type
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <returns>A data source provider type object</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        DataSourceProviderType GetConfiguredDataSourceProviderType(Guid connectingClientGuid);

        /// <summary>
        /// Gets the configured data source user attributes
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <returns>A data source user attributes object</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        DataSourceUserAttributes GetConfiguredDataSourceUserAttributes(Guid connectingClientGuid);

        /// <summary>
        /// Gets all the users from the data source with their attributes
        /// </summary>
        /// <param name="connectingClientGuid">The client that is calling this web method</param>
        /// <param name="siteId">Optional parameter, used to retrieve site-related users</param>
        /// <returns>A dictionary that contains the user email addresses as key and a list of their matching attributes</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        Dictionary<string, DataSourceUserAttributes> GetAllUsers(Guid connectingClientGuid, Guid siteId);

        #endregion

        #region Miscellaneous Methods

        /// <summary>
        /// Tests the state of the service
        /// </summary>
        /// <returns>The state of the service</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        bool TestState();

        /// <summary>
        /// Warms up the service
        /// </summary>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        void WarmUp();

        #endregion

        #region Licence-related Methods

        /// <summary>
        /// Checks if the current licence exists
        /// </summary>
        /// <returns>Whether this operation failed, and additional messages if such exists</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        bool IsLicenseValidated(string moduleName);

        /// <summary>
        /// Gets the current licence info
        /// </summary>
        /// <returns>Key license info object</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        LicenseInfo GetLicenseInfo(string moduleName);

        /// <summary>
        /// Gets all the licences info
        /// </summary>
        /// <returns>All the licences info</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        IDictionary<string, LicenseInfo> GetAllLicensesInfo();


        /// <summary>
        /// Removes an existing license
        /// </summary>
        /// <returns>Key license info object</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        bool RemoveLicense(string moduleName);

        /// <summary>
        /// Replaces the current license
        /// </summary>
        /// <returns>Key license info object</returns>
        [OperationContract]
        [FaultContract(typeof(LordeTroFaultException))]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        LicenseInfo ReplaceLicense(string request);

        #endregion

        #region Additional Methods

        /// <summary>
        /// Gets the Mahcine Code.
        /// </summary>
        /// <returns>Machine code</returns>
        [OperationContract]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        string GetMachineCode();

        #endregion
    }
}
