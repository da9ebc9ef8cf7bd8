/*
 * Describes one licensed module through plain string settings: its names, a service settings file,
 * a validation key and a trial code, all null until set.
 */
namespace LordeTro.Shared.Infrastructure.Models
{
    public class LicenseModule
    {
        public LicenseModule()
        {
        }

        public string Name { get; set; }

        public string ServiceSettingsFile { get; set; }

        public string ValidationKey { get; set; }

        public string TrialCode { get; set; }

        public string DisplayName { get; set; }
    }
}
