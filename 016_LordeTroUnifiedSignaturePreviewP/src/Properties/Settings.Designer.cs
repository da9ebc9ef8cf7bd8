namespace LordeTro.UnifiedSignature.PreviewPortal.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        public Settings() { }

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Debug")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public global::LordeTro.Shared.Infrastructure.EventSeverity LoggingLevel {
            get {
                return ((global::LordeTro.Shared.Infrastructure.EventSeverity)(this["LoggingLevel"]));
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
        /// Indicates whether to delete any existing signatures.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public bool UnifiedSignatureServiceDeleteExistingSignatures {
            get {
                return ((bool)(this["UnifiedSignatureServiceDeleteExistingSignatures"]));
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
        /// Directory where log files will be generated
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\ProgramData\\Contoso Works Inc\\Log")]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        public string LoggingDirectory {
            get {
                return ((string)(this["LoggingDirectory"]));
            }
        }
    }
}
