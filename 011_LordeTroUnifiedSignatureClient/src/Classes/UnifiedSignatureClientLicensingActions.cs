namespace LordeTro.UnifiedSignature.Client.Classes
{
    /// <summary>
    /// Licensing Actions
    /// </summary>
    public class UnifiedSignatureClientLicensingActions
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UnifiedSignatureClientLicensingActions()
        {
        }
    }
}
