using System;
using System.Data;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Utils;
using LordeTro.Shared.Infrastructure.Models;
using LordeTro.Shared.Utils.Extensions;
using LordeTro.Signatures.Common;
using LordeTro.Signatures.Common.Exceptions;
using LordeTro.Signatures.Common.Models;
using LordeTro.Signatures.Common.Models.Core;
using LordeTro.UnifiedSignature.Common;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Exceptions;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature.DAL;
using LordeTro.UnifiedSignature.Common.Models.Provider;
using LordeTro.UnifiedSignature.Common.Models.Provider.XMailer;
using LordeTro.UnifiedSignature.Database;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Utils;
using LordeTro.Exceptions.Licensing;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature.Unified;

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

            // Marks the start of the check in the event log, before any client is examined.
            EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, StringPool.GetString(26333).FormatInvariant(StringPool.GetString(26398)), EventSeverity.Information);

            // A client counts as dead whenever its callback channel is in any state other than
            // Opened, such as Faulted or Closed. The cast throws InvalidCastException if a
            // callback does not implement ICommunicationObject.
            foreach (var client in ClientInformations)
            {
                // Check if it is open.
                if (CommunicationState.Opened != ((ICommunicationObject)client.Callback).State)
                {
                    //Set to remove.
                    clientsToRemove.Add(client);

                    EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, StringPool.GetString(26449).FormatInvariant(StringPool.GetString(26398), client.Id, client.CallbackExceptionMessage), EventSeverity.Information);
                }

                // This entry is written for every client, whether or not it was marked for
                // removal.
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, StringPool.GetString(26568).FormatInvariant(StringPool.GetString(26398), client.Id, client.CallbackExceptionMessage), EventSeverity.Information);
            }

            // Now remove all the clients.
            foreach (var client in clientsToRemove)
            {
                // The returned flag is not used. Remove returns false if the client is no longer
                // in the list.
                var result = ClientInformations.Remove(client);

                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, StringPool.GetString(26704).FormatInvariant(StringPool.GetString(26398), client.Id, client.CallbackExceptionMessage), EventSeverity.Information);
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
                // Only a resolve result of zero counts as validated, and any other status returns
                // false. Errors are logged and rethrown with "throw;" so the original stack trace
                // is kept.
                return (((int) LicenseManager.Instance.ResolveLicense(typeof (UnifiedEMailSignatureService), moduleName) == 0));
            }
            catch (Exception ex)
            {
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, StringPool.GetString(26827));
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
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, StringPool.GetString(26864).FormatInvariant(moduleName), EventSeverity.Information);
                // The request is logged before parsing, so a failing module name still shows up in
                // the log.
                return LicenseManager.Instance.ParseLicense(moduleName);
            }
            catch (Exception ex)
            {
                // The last three arguments come from the constant table. The first two become
                // flags through the comparison with zero, and the third is passed as a number.
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, StringPool.GetString(26937), EventSeverity.Information, ConstantPool.ReadInt32(2764) != 0, ConstantPool.ReadInt32(2768) != 0, ConstantPool.ReadInt32(2772));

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
                return LicenseManager.Instance.GetAllLicenses();
            }
            catch (Exception ex)
            {
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, StringPool.GetString(26937), EventSeverity.Information, ConstantPool.ReadInt32(2780) != 0, ConstantPool.ReadInt32(2784) != 0, ConstantPool.ReadInt32(2788));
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
                // The result is whatever IsLicensed reports for the module, passed back unchanged.
                return LicenseManager.Instance.IsLicensed(moduleName);
            }
            catch (Exception ex)
            {
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, StringPool.GetString(26937), EventSeverity.Information, ConstantPool.ReadInt32(2796) != 0, ConstantPool.ReadInt32(2800) != 0, ConstantPool.ReadInt32(2804));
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
                // The license is loaded for this service type, so the result depends on the type
                // as well as on the request text.
                return LicenseManager.Instance.LoadLicense(request, typeof (UnifiedEMailSignatureService));
            }
            catch (LicenseException ex)
            {
                // This catch must come before the general Exception catch. Otherwise a
                // LicenseException would never reach it.
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, ex.Message, EventSeverity.Information, ConstantPool.ReadInt32(2812) != 0, ConstantPool.ReadInt32(2816) != 0, ConstantPool.ReadInt32(2820));

                // A license failure goes back to the client as a service fault carrying the status
                // name and message, instead of being rethrown as is.
                throw new UnifiedSignatureServiceFaultException(ex.LicenseStatus.ToString(), ex.Message);
            }
            catch (Exception ex)
            {
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, ex.Message, EventSeverity.Information, ConstantPool.ReadInt32(2828) != 0, ConstantPool.ReadInt32(2832) != 0, ConstantPool.ReadInt32(2836));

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
                // The value returned is the name of the first license.
                return LicenseManager.Instance.GetFirstLicenseName();
            }
            catch (Exception ex)
            {
                EventJournal.Log(GlobalNames.CmdLineArgEventViewerName, ex, StringPool.GetString(26937), EventSeverity.Information, ConstantPool.ReadInt32(2844) != 0, ConstantPool.ReadInt32(2848) != 0, ConstantPool.ReadInt32(2852));

                throw;
            }
        }
        #endregion
    }
}
