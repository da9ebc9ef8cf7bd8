// The other resource classes the snap-in's files name (MMCResource, Messages, Resources, StringResources, Strings). Their resx files are not in the
// project, so each reads the snap-in's one resx (Properties/Resources.resx).

namespace App
{
    internal static class Messages
    {
        internal static string SearchError { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Messages_SearchError"); } }
    }

    internal static class StringResources
    {
        internal static string Common_Cancel { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Common_Cancel"); } }
        internal static string Common_Ok { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Common_Ok"); } }
        internal static string Help_HelpFile { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Help_HelpFile"); } }
        internal static string Help_HelpTopic_Security_Permissions { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Help_HelpTopic_Security_Permissions"); } }
        internal static string Help_TopicFile { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Help_TopicFile"); } }
        internal static string Sites_SitePermissions_CommittingWPacks { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Sites_SitePermissions_CommittingWPacks"); } }
        internal static string Sites_SitePermissions_NewGroup { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Sites_SitePermissions_NewGroup"); } }
        internal static string Sites_SitePermissions_ResetDefaults { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Sites_SitePermissions_ResetDefaults"); } }
        internal static string Sites_SitePermissions_Title { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("StringResources_Sites_SitePermissions_Title"); } }
    }

    internal static class Strings
    {
        internal static string BottomLine { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_BottomLine"); } }
        internal static string EditBalloon { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_EditBalloon"); } }
        internal static string Error { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_Error"); } }
        internal static string Expanded { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_Expanded"); } }
        internal static string ExpandedImage { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_ExpandedImage"); } }
        internal static string Image { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_Image"); } }
        internal static string ImageRequired { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_ImageRequired"); } }
        internal static string ImageURL { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_ImageURL"); } }
        internal static string InvalidUrl { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_InvalidUrl"); } }
        internal static string Text { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_Text"); } }
        internal static string TopLine { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_TopLine"); } }
        internal static string TopLineRequired { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_TopLineRequired"); } }
        internal static string ValidationFailed { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("Strings_ValidationFailed"); } }
    }
}

namespace LordeTro.XtraBanner.MMC.MMC
{
    internal static class MMCResource
    {
        internal static string msgDialogLoadFailedFromService { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("MMCResource_msgDialogLoadFailedFromService"); } }
        internal static string msgDialogLoadFailedFromServiceCenter { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("MMCResource_msgDialogLoadFailedFromServiceCenter"); } }
        internal static string msgDialogMessageCaption { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("MMCResource_msgDialogMessageCaption"); } }
        internal static string msgManagementCenterSiteNotAccessible { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("MMCResource_msgManagementCenterSiteNotAccessible"); } }
        internal static string strCountPattern { get { return LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetString("MMCResource_strCountPattern"); } }
    }
}

namespace LordeTro.XtraBanner.MMC.Resources
{
    internal static class Resources
    {
        internal static System.Drawing.Bitmap StatusAllowed { get { return (System.Drawing.Bitmap)LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetObject("StatusAllowed"); } }
        internal static System.Drawing.Bitmap StatusCaution { get { return (System.Drawing.Bitmap)LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetObject("StatusCaution"); } }
        internal static System.Drawing.Bitmap StatusNegative { get { return (System.Drawing.Bitmap)LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetObject("StatusNegative"); } }
        internal static System.Drawing.Bitmap StatusUnknown { get { return (System.Drawing.Bitmap)LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetObject("StatusUnknown"); } }
        internal static System.Drawing.Bitmap Unloaded { get { return (System.Drawing.Bitmap)LordeTro.XtraBanner.MMC.Properties.Resources.ResourceManager.GetObject("Unloaded"); } }
    }
}
