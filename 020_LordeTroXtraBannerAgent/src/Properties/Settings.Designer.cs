namespace LordeTro.XtraBanner.Agent.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "" +
        "14.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Information")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public global::LordeTro.Shared.Infrastructure.EventSeverity LoggingLevel {
            get {
                return ((global::LordeTro.Shared.Infrastructure.EventSeverity)(this["LoggingLevel"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UserName {
            get {
                return ((string)(this["UserName"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UserPassword {
            get {
                return ((string)(this["UserPassword"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int StatsUpdateInterval {
            get {
                return ((int)(this["StatsUpdateInterval"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int StatsUpdateCount {
            get {
                return ((int)(this["StatsUpdateCount"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ROUTEBYSENDER")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string StatisticsAddressSpace {
            get {
                return ((string)(this["StatisticsAddressSpace"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("vendor.example;partner.example;")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string AllowedStatisticsDomains {
            get {
                return ((string)(this["AllowedStatisticsDomains"]));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_SAUTIN_SERIAL")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string SautinSerial {
            get {
                return ((string)(this["SautinSerial"]));
            }
        }
    }
}
