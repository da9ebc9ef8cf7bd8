namespace LordeTro.ExchangeTasks2013.AducSnapin.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Debug")]
        public global::LordeTro.Shared.Infrastructure.EventSeverity LoggingLevel {
            get {
                return ((global::LordeTro.Shared.Infrastructure.EventSeverity)(this["LoggingLevel"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::LordeTro.ExchangeTasks2013.AducSnapin.Models.ConnectionCollection ConnectionCollection {
            get {
                return ((global::LordeTro.ExchangeTasks2013.AducSnapin.Models.ConnectionCollection)(this["ConnectionCollection"]));
            }
            set {
                this["ConnectionCollection"] = value;
            }
        }
    }
}
