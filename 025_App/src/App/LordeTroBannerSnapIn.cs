// The MMC snap-in of the XtraBanner admin console: MMC creates it, it shows LicenseScopeNode (the
// configuration point with its sites) as its root node, and BannerEditorForm uploads banner images
// through it.
using System;
using Microsoft.ManagementConsole;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.XtraBanner.MMC.Properties;

namespace App
{
    [SnapInSettings("{6C3A4E7B-2F0D-4B8C-9C5E-1A7D3B9F2E41}", DisplayName = "XtraBanner", Description = "Manages the XtraBanner configuration point: sites, banner and signature rules, security and licensing.")]
    public class LordeTroBannerSnapIn : SnapIn
    {
        public LordeTroBannerSnapIn()
        {
            Instance = this;

            Logger.Instance.ProductName = LocalizedResources.PRODUCT_NAME;
            Logger.Instance.LogFile = LocalizedResources.LOG_FILE_NAME;
            Logger.Instance.EventLogName = LocalizedResources.EVENTLOG_NAME;

            // One image per App.Images value, in that order: the nodes and actions name them by index.
            foreach (Images image in Enum.GetValues(typeof(Images)))
            {
                SmallImages.Add(Resources.ProductIcon);
            }

            RootNode = new LicenseScopeNode();
        }

        /// <summary>The snap-in MMC created last (there is one per console).</summary>
        internal static LordeTroBannerSnapIn Instance { get; private set; }

        /// <summary>
        /// Uploads a banner image to the configuration point under the given name. Returns null or
        /// an empty string on success (a failed call is logged by the proxy), otherwise the text
        /// of the error.
        /// </summary>
        internal string UploadImage(string path, string name, AbsolutePosition position, string siteId)
        {
            var proxy = ConfigurationPointProxy.ClientProxy;
            if (proxy == null)
            {
                return LocalizedResources.ERROR_OPEN_CONFIG_FILE;
            }

            return proxy.UploadFile(path, name, position, siteId);
        }
    }
}
