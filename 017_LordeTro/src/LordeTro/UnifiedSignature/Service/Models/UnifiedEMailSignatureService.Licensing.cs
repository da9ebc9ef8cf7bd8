using System;
using System.ServiceModel;
using System.Collections.Generic;
using LordeTro.Licensing;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// Unified Email Signature Service.
    /// </summary>
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region Methods - Clients

        /// <summary>
        /// Tests the callback.
        /// </summary>
        private void LogClientChanges()
        {
            // Dead clients are collected first and removed afterwards, because removing from
            // ClientInformations while enumerating it would invalidate the enumerator.
            var clientsToRemove = new List<UnifiedSignatureServiceClientInformation>();

            // A client counts as dead whenever its callback channel is in any state other than
            // Opened, such as Faulted or Closed. The cast throws InvalidCastException if a
            // callback does not implement ICommunicationObject.
            foreach (var client in ClientInformations)
            {
                // Check if it is open.
                if (CommunicationState.Opened != ((ICommunicationObject)client.UnifiedSignatureServiceClientInformationCallback).State)
                {
                    //Set to remove.
                    clientsToRemove.Add(client);
                }
            }

            // Now remove all the clients.
            foreach (var client in clientsToRemove)
            {
                // The returned flag is not used. Remove returns false if the client is no longer
                // in the list.
                var result = ClientInformations.Remove(client);

                Logger.Instance.WriteToLogFile(string.Format("LogClientChanges: client {0} ({1}) is no longer connected.", client.UnifiedSignatureServiceClientInformationId, client), EventSeverity.Information);
            }
        }

        #endregion

        #region Methods - License

        /// <summary>
        ///     Returns, if a license is validated.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns></returns>
        public bool IsLicenseValidated(string moduleName)
        {
            try
            {
                // Only a valid licence status counts as validated, and any other status returns
                // false. Errors are logged and rethrown with "throw;" so the original stack trace
                // is kept.
                return UnifiedSignatureLicenseManager.Instance.ValidateLicense(moduleName, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Empty);
                throw;
            }
        }

        /// <summary>
        ///     Returns the license info.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns></returns>
        public LicenseInfo GetLicenseInfo(string moduleName)
        {
            try
            {
                // A log line is written for the request so a failing module name still shows up
                // in the log.
                Logger.Instance.WriteToLogFile(string.Format("GetLicenseInfo: {0}", moduleName), EventSeverity.Information);
                return UnifiedSignatureLicenseManager.Instance.GetLicenseInfo(moduleName);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Empty, EventSeverity.Information);

                throw;
            }
        }

        /// <summary>
        ///     Returns all licenses infos.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, LicenseInfo> GetAllLicensesInfo()
        {
            try
            {
                return UnifiedSignatureLicenseManager.Instance.GetAllLicensesInfo();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Empty, EventSeverity.Information);
                throw;
            }
        }

        /// <summary>
        ///     Removes the license.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <returns></returns>
        public bool RemoveLicense(string moduleName)
        {
            try
            {
                // The module goes back to its trial code; no reason (null) means it was removed.
                return UnifiedSignatureLicenseManager.Instance.RemoveLicense(moduleName) == null;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Empty, EventSeverity.Information);
                throw;
            }
        }

        /// <summary>
        ///     Replaces the liense.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public LicenseInfo ReplaceLicense(string request)
        {
            try
            {
                // The licence is checked against every module of the service; a refused licence
                // comes back with its status and message.
                return UnifiedSignatureLicenseManager.Instance.ReplaceLicense(request);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, ex.Message, EventSeverity.Information);

                // Any other error is rethrown unchanged after logging.
                throw;
            }
        }

        /// <summary>
        ///     Returns the machine code.
        /// </summary>
        /// <returns></returns>
        public string GetMachineCode()
        {
            try
            {
                // The value returned is the machine code of the first license.
                return UnifiedSignatureLicenseManager.Instance.GetMachineCode();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, string.Empty, EventSeverity.Information);

                throw;
            }
        }
        #endregion
    }
}
