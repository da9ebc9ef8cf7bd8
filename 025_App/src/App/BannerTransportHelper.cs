using App;
using System;
using System.Windows.Forms;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Domain.Helpers;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    internal sealed class BannerTransportHelper
    {
        public const string EndPointAddressFormat = "{0}://{1}:{2}/BannerTransportServiceLib";
        private static string endPointAddress;

        internal static string EndPointAddress
        {
            get
            {
                return BannerTransportHelper.endPointAddress;
            }
            set
            {
                BannerTransportHelper.endPointAddress = value;
            }
        }

        internal static bool ContainsDuplicateItem(ListView listView, ListViewItem itemToCheck)
        {
            try
            {
                bool flag = false;
                // A null item to check returns false without reading the list.
                if (itemToCheck != null)
                {
                    if (listView.Items.Count > 0)
                    {
                        foreach (ListViewItem listViewItem in listView.Items)
                        {
                            // Text match ignores case, so "Item" and "item" count as the same
                            // name.
                            if (string.Compare(listViewItem.Text, itemToCheck.Text, true) == 0)
                            {
                                // Flags a duplicate only when the matching item has a different
                                // ImageIndex; an item with the same text and the same image is not
                                // reported.
                                if (listViewItem.ImageIndex != itemToCheck.ImageIndex)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                return flag;
            }
            catch (Exception ex)
            {
                Logger logger = Logger.Instance;
                string[] array = new string[6];
                array[0] = "ListHelper.";
                array[1] = ex.Message;
                array[2] = "  ";
                array[3] = ex.StackTrace;
                array[4] = "  ";
                array[5] = ex.Source;
                logger.WriteToLogFile(string.Concat(array), EventSeverity.Error);
                // Any exception during the scan is logged and reported as "no duplicate", so a
                // failed check never blocks the caller.
                return false;
            }
        }

        internal static bool Initialize()
        {
            try
            {
                // The file and registry integrity checks (CryptHelper, Registry.CheckIntegrity) only
                // logged; the connection settings are the snap-in's settings.
                Settings.Default.Reload();
                Logger.Instance.WriteToLogFile(string.Concat("About to check registry", BannerTransportHelper.EndPointAddress), EventSeverity.Information);
                // When no address is set it is made from the saved settings (the connection form,
                // out of the build, made it there); the check below runs with that address.
                if (string.IsNullOrEmpty(BannerTransportHelper.EndPointAddress))
                {
                    BannerTransportHelper.EndPointAddress = string.Format(EndPointAddressFormat, "net.tcp", Settings.Default.CpHost, Settings.Default.CpPort);
                }
                string password = string.Empty;
                // A failed password lookup is swallowed, leaving password empty rather than
                // aborting initialization.
                try
                {
                    password = CredManUtils.ReadCred(Settings.Default.CpHost);
                }
                catch
                {
                }
                // Returns true only when OpenTransportRulesService returns null; any non-null result
                // counts as failure. Without CpUseAltCred the user name and password are passed as null.
                return (Settings.Default.CpUseAltCred ? ConfigurationPointProxy.OpenTransportRulesService(BannerTransportHelper.EndPointAddress, Settings.Default.CpUser, password) : ConfigurationPointProxy.OpenTransportRulesService(BannerTransportHelper.EndPointAddress, null, null)) == null;
            }
            catch (Exception ex)
            {
                Logger logger = Logger.Instance;
                string[] array = new string[6];
                array[0] = "ApplicationException.";
                array[1] = ex.Message;
                array[2] = "  ";
                array[3] = ex.StackTrace;
                array[4] = "  ";
                array[5] = ex.Source;
                logger.WriteToLogFile(string.Concat(array), EventSeverity.Error);
                return false;
            }
        }

        internal static string ProcessRequest(string endPointAddress, string userName, string password)
        {
            try
            {
                Logger.Instance.WriteToLogFile(endPointAddress);
                return ConfigurationPointProxy.OpenTransportRulesService(endPointAddress, userName, password);
            }
            catch (Exception ex)
            {
                Logger logger = Logger.Instance;
                string[] array = new string[6];
                array[0] = "ApplicationException.";
                array[1] = ex.Message;
                array[2] = "  ";
                array[3] = ex.StackTrace;
                array[4] = "  ";
                array[5] = ex.Source;
                logger.WriteToLogFile(string.Concat(array), EventSeverity.Error);
                // On failure the stack trace is returned in place of OpenTransportRulesService's
                // error message, so callers cannot tell the two apart by type.
                return ex.StackTrace;
            }
        }
    }
}
