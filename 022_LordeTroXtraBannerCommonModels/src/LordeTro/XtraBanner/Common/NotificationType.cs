namespace LordeTro.XtraBanner.Common
{
    public enum NotificationType
    {
        /// <summary>
        /// What changed on the service; sent to subscribers through ITransportRulesCallback.NotifyUpdate.
        /// </summary>
        RuleChange = 0,
        ConfigurationChange,
        GlobalConfigurationChange,
        SecurityChange,
        DirectoryChange,
        DataSourceUpdate,
        EmailSignatureUpdate,
        PatternRulesUpdate,
        StatisticsUpdate,
        ApplicationLicenseChange
    }
}
