using System.Runtime.InteropServices;

namespace LordeTro.UnifiedSignature.InternetExplorerActiveX.Interfaces
{
    /// <summary>
    ///     Defines IActiveXClientInterface methods and properties.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("D4C85E6B-E54F-4CDC-8A9D-FEF8A417330E")]
    public interface IActiveXClientInterface
    {
        /// <summary>
        ///     Initializes the Unified Signature Service Internet Explorer ActiveX client.
        /// </summary>
        /// <param name="loggerSeverity">Level of filter for logging events.</param>        
        /// <param name="unifiedSignatureServiceAddress">The unified signature service address.</param>
        /// <param name="unifiedSignatureServicePort">The unified signature service port.</param>
        /// <param name="unifiedSignatureFileTransferServicePort">The unified signature file transfer service port.</param>
        /// <param name="unifiedSignatureServiceDeleteExistingSignatures">if set to <c>true</c> [unified signature service delete existing signatures].</param>
        [DispId(1)]
        [ComVisible(true)]
        void Initialize(int loggerSeverity = 0, string unifiedSignatureServiceAddress = "localhost",
            int unifiedSignatureServicePort = 5791, int unifiedSignatureFileTransferServicePort = 5792,
            bool unifiedSignatureServiceDeleteExistingSignatures = false);

        /// <summary>
        /// Configures the signature for the given user
        /// </summary>
        /// <param name="eMailSignatureGuid">The email signature unique identifier.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="customDictionary">The custom signature dictionary.</param>
        [DispId(2)]
        [ComVisible(true)]
        void ConfigureSignature(string userName, string eMailSignatureGuid,string customDictionary = null);

    }
}
