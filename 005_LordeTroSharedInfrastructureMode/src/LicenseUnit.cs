namespace LordeTro.Shared.Infrastructure.Models
{
    /// <summary>
    /// One counted quantity of a licence, such as user mailboxes or hosted sites.
    /// </summary>
    public class LicenseUnit
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public int QuantityLicensed { get; set; }

        public int QuantityCounted { get; set; }

        /// <summary>
        /// Valid while no more is counted than is licensed.
        /// </summary>
        public bool IsValid
        {
            get { return QuantityCounted <= QuantityLicensed; }
        }
    }
}
