/*
 * Declares the shared enumerations for the signature service: user roles, client kinds, a coarse
 * client state and a finer client status, results of service operations, notification kinds and
 * signature file kinds. Every member except those of the notification enum carries a
 * System.ComponentModel Description attribute whose text can be read through reflection in place
 * of the member name. No member sets an explicit number, so values count up from zero in
 * declaration order, and inserting or reordering members changes the number behind any existing
 * name.
 */
namespace LordeTro.UnifiedSignature.Common.Classes
{
    #region Base Enums

    using System.ComponentModel;

    /// <summary>
    /// Anonymous comes first, so it is 0 and is what default(UnifiedSignatureServiceUserRoles) or
    /// an unassigned field of this type reads as.
    /// </summary>
    public enum UnifiedSignatureServiceUserRoles
    {
        [Description("Unified Signature Service Anonymous")]
        Anonymous,

        [Description("Unified Signature Service User")]
        User,

        [Description("Unified Signature Service Editor")]
        Editor,

        [Description("Unified Signature Service Administrator")]
        Administrator,
    }

    /// <summary>
    /// An unassigned value of this type reads as UnifiedSignatureOther, which is 0.
    /// </summary>
    public enum UnifiedSignatureServiceClientType
    {
        [Description("Unified Signature Service Other Client")]
        UnifiedSignatureOther,

        [Description("Unified Signature Service Windows Login Client")]
        UnifiedSignatureWindowsLoginClient,

        [Description("Unified Signature Service Microsoft Outlook Add-In")]
        UnifiedSignatureMicrosoftOutlookAddIn,

        [Description("Unified Signature Service Management Portal")]
        UnifiedSignatureManagementPortal,

        [Description("Unified Signature Service Preview and Configuration Portal")]
        UnifiedSignaturePreviewConfigurationPortal,

        [Description("Unified Signature Service Internet Explorer ActiveX")]
        UnifiedSignatureInternetExplorerActiveX,

        [Description("Unified Signature Service Windows Service Host")]
        UnifiedSignatureServiceHost,

        [Description("Unified Signature Service Tester")]
        UnifiedSignatureServiceTester,

        [Description("Unified Signature Service XtraBanner Client")]
        UnifiedSignatureXBannerClient,
    }

    /// <summary>
    /// The first three names here match the first three of UnifiedSignatureServiceClientStatus at
    /// the same numbers (0 to 2), so a numeric cast maps only those. Error is 3 here, and casting
    /// it gives the status Updating, not the status Error.
    /// </summary>
    public enum UnifiedSignatureServiceClientState
    {
        [Description("Unknown")]
        Unknown,

        [Description("Blocked")]
        Blocked,

        [Description("Active")]
        Active,

        [Description("Error")]
        Error,
    }

    public enum UnifiedSignatureServiceClientStatus
    {
        [Description("Unknown")]
        Unknown,

        [Description("Blocked")]
        Blocked,

        [Description("Active")]
        Active,

        /// <summary>
        /// Updating is 3, the first value with no counterpart in
        /// UnifiedSignatureServiceClientState.
        /// </summary>
        [Description("Updating Email Signature")]
        Updating,

        [Description("Update Failed")]
        Failed,

        [Description("No Email Signatures Found")]
        NoEmailSignatures,

        [Description("Polled All Email Signatures")]
        PolledAllEmailSignatures,

        [Description("Polled One Email Signature")]
        PolledOneEmailSignature,

        [Description("Email Signature Not Found")]
        EmailSignatureNotFound,

        [Description("File Download Started")]
        FileDownloadStarted,

        [Description("File Download Resumed")]
        FileDownloadResumed,

        [Description("File Download Completed")]
        FileDownloadCompleted,

        [Description("File Download Failed")]
        FileDownloadFailed,

        [Description("Email Signature Download Started")]
        EmailSignatureDownloadStarted,

        [Description("Email Signature Download Completed")]
        EmailSignatureDownloadCompleted,

        [Description("Email Signature Download Failed")]
        EmailSignatureDownloadFailed,

        [Description("Email Signature Polling Failed")]
        EmailSignaturesPollingFailed,

        [Description("Email Signature Configuration Succeeded")]
        EmailSignatureConfigurationSucceeded,

        [Description("Email Signature Configuration Failed")]
        EmailSignatureConfigurationFailed,

        [Description("Email Signature Removal Succeeded")]
        EmailSignatureRemovalSucceeded,

        [Description("Email Signature Removal Failed")]
        EmailSignatureRemovalFailed,

        [Description("Email Signature Purge Succeeded")]
        EmailSignaturePurgeSucceeded,

        [Description("Email Signature Purge Failed")]
        EmailSignaturePurgeFailed,

        [Description("Email Signature Rename Succeeded")]
        EmailSignatureRenameSucceeded,

        [Description("Email Signature Rename Failed")]
        EmailSignatureRenameFailed,

        [Description("Service Restart Completed")]
        ServiceRestartCompleted,

        /// <summary>
        /// NotApplicable is 26 and Error is 27, the last value of this enum.
        /// </summary>
        [Description("Not Applicable")]
        NotApplicable,

        [Description("Error")]
        Error,
    }

    /// <summary>
    /// Success is 0, so a status field that is never assigned reads as Success rather than Unknown,
    /// which is 3.
    /// </summary>
    public enum UnifiedSignatureServiceOperationStatus
    {
        [Description("Operation Succeeded")]
        Success,

        [Description("Operation Failed")]
        Failure,

        [Description("Operation Acknowledged")]
        Acknowledged,

        [Description("Operation Status Unknown")]
        Unknown,

        [Description("File Already Exists")]
        FileExists,

        /// <summary>
        /// ServiceOverloaded is 5, the highest value of this enum.
        /// </summary>
        [Description("Service Overloaded, Please Wait")]
        ServiceOverloaded
    }

    /// <summary>
    /// These members carry no Description attributes, so a description lookup finds none here.
    /// UnifiedSignatureManagementPortalNotification is 0, and LicenseChanged is 17.
    /// </summary>
    public enum UnifiedSignatureServiceNotificationType
    {
        UnifiedSignatureManagementPortalNotification,

        UnifiedSignaturePreviewConfigurationPortalNotification,

        GeneralUnifiedSignatureClientStatus,

        UnifiedSignatureClientApproved,

        UnifiedSignatureClientBlocked,

        EmailSignatureAdded,

        EmailSignatureRemoved,

        EmailSignatureConfigurationRequested,

        EmailSignatureRemovalRequested,

        EmailSignatureRedownloadRequested,

        EmailSignatureRenamed,

        EmailSignaturePublished,

        EmailSignatureUnpublished,

        EmailSignatureFileAdded,

        EmailSignatureFileRemoved,

        EmailSignatureConfigurationChanged,

        ServiceRestartRequested,

        LicenseChanged
    }

    /// <summary>
    /// ImageFile is 0, so an unassigned file type reads as ImageFile, not Undefined, which is 3.
    /// </summary>
    public enum UnifiedSignatureServiceEmailSignatureFileType
    {
        [Description("Email Signature Image File")]
        ImageFile,

        [Description("Email Signature FileList File")]
        FileListFile,

        [Description("Email Signature Html File")]
        HtmlFile,

        /// <summary>
        /// Added at the end, so the values above keep their numbers: a file whose type was not
        /// set to one of the kinds above, which EMailSignatureFile.IsValid rejects.
        /// </summary>
        [Description("Undefined")]
        Undefined,
    }

    #endregion Base Enums
}
