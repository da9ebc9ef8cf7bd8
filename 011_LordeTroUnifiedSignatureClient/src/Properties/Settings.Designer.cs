namespace LordeTro.UnifiedSignature.Client.Properties {
    
    
    /// <summary>
    /// Client library settings, read from the host program's configuration file
    /// (applicationSettings/LordeTro.UnifiedSignature.Client.Properties.Settings); the defaults
    /// point at the signature service on this machine.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Address of the unified signature service.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string UnifiedSignatureServiceAddress {
            get {
                return ((string)(this["UnifiedSignatureServiceAddress"]));
            }
        }
        
        /// <summary>
        /// Port for unified signature service
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5791")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int UnifiedSignatureServicePort {
            get {
                return ((int)(this["UnifiedSignatureServicePort"]));
            }
        }
        
        /// <summary>
        /// Port for unified signature file transfer
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5792")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public int UnifiedSignatureFileTransferServicePort {
            get {
                return ((int)(this["UnifiedSignatureFileTransferServicePort"]));
            }
        }
        
        /// <summary>
        /// Serial of the HTML to RTF converter; empty unless the licensee enters one.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string HtmlToRtfSerial {
            get {
                return ((string)(this["HtmlToRtfSerial"]));
            }
        }
    }
}
