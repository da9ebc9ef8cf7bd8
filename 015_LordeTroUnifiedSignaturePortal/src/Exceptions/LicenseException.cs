using System;

namespace LordeTro.Exceptions.Licensing
{
    /// <summary>
    /// A licence the service reports is missing or unusable (LicensingController throws it only to
    /// log it). Internal to the portal until a shared assembly holds this type.
    /// </summary>
    internal class LicenseException : Exception
    {
        public LicenseException(string message) : base(message)
        {
        }
    }
}
