// The root node's action texts and tags (ActionTags), its log texts (ActionText) and the order of the
// snap-in's small images (Images), which LicenseScopeNode and RuleScopeNode name.
namespace App
{
    internal static class ActionTags
    {
        internal const string Connect = "Connect to Configuration Point";
        internal const string GeneralSettings = "General Settings";
        internal const string SecuritySettings = "Security Settings";
        internal const string ClientInformation = "Client Information";
        internal const string License = "License";
    }

    internal static class ActionText
    {
        internal const string WebServicesSeemsToBeDown = "The configuration point service seems to be down: ";
        internal const string WebServicesConnectionProblem = "Problem connecting to the configuration point service";
    }

    /// <summary>
    /// Indexes into the snap-in's SmallImages: first the root node's actions (LicenseScopeNode
    /// passes 0 to 4), then the rule nodes' site status images.
    /// </summary>
    internal enum Images
    {
        Connect = 0,
        ClientInformation,
        SecuritySettings,
        GeneralSettings,
        License,
        Status,
        Status_Archived,
        Status_Deleted
    }
}
