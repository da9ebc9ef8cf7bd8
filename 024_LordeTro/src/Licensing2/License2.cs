namespace Licensing2
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Numerics;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Text;
    using LordeTro.Shared.Infrastructure.Models;
    using LicenseState = LordeTro.Shared.Infrastructure.Models.LicenseInfo.Status;

    /// <summary>
    /// How far a new licence goes on its own: Paused loads the code stored for its validation key
    /// and contacts no licence service.
    /// </summary>
    internal enum ProcessingStage
    {
        Paused
    }

    /// <summary>
    /// Features a licence code can switch on: mailbox and site tiers.
    /// </summary>
    internal enum LicenseFeature
    {
        AllMailboxUnlimited,
        BusinessMailboxUnlimited,
        BusinessMailbox75,
        BusinessMailbox100,
        BusinessMailbox200,
        BusinessMailbox400,
        BusinessMailbox600,
        BusinessMailbox1000,
        BusinessMailbox2000,
        EnterpriseSitesUnlimited,
        EnterpriseSites1,
        EnterpriseSites2,
        EnterpriseSites5,
        EnterpriseSites10,
        EnterpriseSites20,
        EnterpriseSites40,
        EnterpriseSites80
    }

    /// <summary>
    /// The licence of one module, checked against the module's validation key.
    /// The validation key is an RSA public key: after three header bytes, a little-endian 16-bit
    /// length and the modulus (big-endian), then a 16-bit length and the public exponent. A licence
    /// code is Base64 of its data followed by a signature as long as the modulus. The code is valid
    /// when the signature, raised to the exponent modulo the modulus, gives the MD5 digest of the
    /// data (with leading zero bytes of the digest replaced by their position plus one), as
    /// LicenseCodec.VerifyLicense describes.
    /// The layout of the data itself (features, expiry, trial days, company...) is described
    /// nowhere in the project, so none of it is read: no feature is on, and the fields taken
    /// from it keep their defaults. The licence service (activation, revocation, time server) is
    /// not contacted.
    /// The current code is kept in a file per validation key under App_Data of the application.
    /// </summary>
    internal sealed class License2 : IDisposable
    {
        private readonly BigInteger _modulus;
        private readonly BigInteger _exponent;
        private readonly int _signatureLength;
        private readonly string _storeFilePath;
        private string _currentLicenseStr;

        public License2(ProcessingStage stage, string validationKey)
        {
            var key = Convert.FromBase64String(validationKey);
            var modulusLength = BitConverter.ToInt16(key, 3);
            var exponentLength = BitConverter.ToInt16(key, 5 + modulusLength);
            _signatureLength = modulusLength;
            _modulus = ToUnsigned(key, 5, modulusLength);
            _exponent = ToUnsigned(key, 7 + modulusLength, exponentLength);

            string keyId;
            using (var sha1 = SHA1.Create())
                keyId = BitConverter.ToString(sha1.ComputeHash(key), 0, 8).Replace("-", "");
            _storeFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "License2_" + keyId + ".lic");

            Status = LicenseState.NotValidated;
            if (File.Exists(_storeFilePath))
                CurrentLicenseStr = File.ReadAllText(_storeFilePath).Trim();
        }

        public LicenseState Status { get; private set; }

        /// <summary>
        /// Settings file of the licence service for this module.
        /// </summary>
        public string ServiceSettingsFilePath { get; set; }

        public string TimeServerUrl { get; set; }

        public Assembly QueryAssembly { get; set; }

        public bool IsLicenseRevoked { get; private set; }

        public LicenseInfo.Features FeaturesMap { get; private set; }

        /// <summary>
        /// The licence code; setting it checks the code against the validation key.
        /// </summary>
        public string CurrentLicenseStr
        {
            get { return _currentLicenseStr; }
            set
            {
                _currentLicenseStr = value;
                Status = Verify(value);
            }
        }

        public string LicenseKey
        {
            get { return _currentLicenseStr; }
        }

        public string BaseInfo { get; private set; }
        public string BannerAreas { get; private set; }
        public bool IsTrialVersion { get; private set; }
        public string MacAddress { get; private set; }
        public int MonitorCount { get; private set; }
        public bool NotExternalDisplayFlag { get; private set; }
        public string CompanyName { get; private set; }
        public string CpSerialNo { get; private set; }
        public bool HasLicenseServerLicense { get; private set; }
        public string RouterIpAddress { get; private set; }
        public string ClientProductId { get; private set; }
        public string ProductVersion { get; private set; }
        public DateTime ExpireTime { get; private set; }
        public short TrialDays { get; private set; }

        /// <summary>
        /// Whether a code that passed the check is loaded.
        /// </summary>
        public bool IsActivated()
        {
            return Status == LicenseState.Valid;
        }

        public bool IsRevoked()
        {
            return IsLicenseRevoked;
        }

        public bool IsFeatureOn(LicenseFeature feature)
        {
            // the features are in the code's data, whose layout is not known here
            return false;
        }

        /// <summary>
        /// Identifies this computer: a hash of its name and network hardware addresses.
        /// </summary>
        public string GetMachineCode2()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => !string.IsNullOrEmpty(a) && a.Trim('0') != "")
                .OrderBy(a => a);
            using (var sha1 = SHA1.Create())
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + string.Join("|", addresses))));
        }

        public void SaveCurrentLicenseToFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_storeFilePath));
            File.WriteAllText(_storeFilePath, _currentLicenseStr ?? string.Empty);
        }

        /// <summary>
        /// Drops the current code, here and in the store; returns whether a valid one was loaded.
        /// </summary>
        public bool Deactivate()
        {
            var wasActivated = IsActivated();
            _currentLicenseStr = null;
            Status = LicenseState.Deactivated;
            if (File.Exists(_storeFilePath))
                File.Delete(_storeFilePath);
            return wasActivated;
        }

        public void Dispose()
        {
        }

        private LicenseState Verify(string licenseCode)
        {
            if (string.IsNullOrEmpty(licenseCode))
                return LicenseState.NotValidated;

            byte[] code;
            try
            {
                code = Convert.FromBase64String(licenseCode);
            }
            catch (FormatException)
            {
                return LicenseState.SerialCodeInvalid;
            }
            if (code.Length <= _signatureLength)
                return LicenseState.SerialCodeInvalid;

            var dataLength = code.Length - _signatureLength;
            byte[] digest;
            using (var md5 = MD5.Create())
                digest = md5.ComputeHash(code, 0, dataLength);
            for (var i = 0; i < digest.Length && digest[i] == 0; i++)
                digest[i] = (byte)(i + 1);

            var signature = ToUnsigned(code, dataLength, _signatureLength);
            return BigInteger.ModPow(signature, _exponent, _modulus) == ToUnsigned(digest, 0, digest.Length)
                ? LicenseState.Valid
                : LicenseState.SignatureInvalid;
        }

        // big-endian unsigned number from part of a byte array
        private static BigInteger ToUnsigned(byte[] bytes, int offset, int count)
        {
            var littleEndian = new byte[count + 1];
            for (var i = 0; i < count; i++)
                littleEndian[i] = bytes[offset + count - 1 - i];
            return new BigInteger(littleEndian);
        }
    }
}
