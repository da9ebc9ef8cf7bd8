namespace LordeTro.UnifiedSignature.OutlookAddIn.Properties {
    
    
    /// <summary>
    /// The add-in's settings: the signature service on this machine, logging, and (per user, saved by
    /// the user details dialog) the user's own placeholder values.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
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
        
        /// <summary>
        /// Directory where log files will be generated; empty keeps the logger's own folder.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LoggingDirectory {
            get {
                return ((string)(this["LoggingDirectory"]));
            }
        }
        
        /// <summary>
        /// Address of the unified signature service.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string UnifiedSignatureServiceAddress {
            get {
                return ((string)(this["UnifiedSignatureServiceAddress"]));
            }
        }
        
        /// <summary>
        /// Port for unified signature service
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5791")]
        public int UnifiedSignatureServicePort {
            get {
                return ((int)(this["UnifiedSignatureServicePort"]));
            }
        }
        
        /// <summary>
        /// Port for unified signature file transfer
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5792")]
        public int UnifiedSignatureFileTransferServicePort {
            get {
                return ((int)(this["UnifiedSignatureFileTransferServicePort"]));
            }
        }
        
        /// <summary>
        /// Indicates whether to delete any existing signatures.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UnifiedSignatureServiceDeleteExistingSignatures {
            get {
                return ((bool)(this["UnifiedSignatureServiceDeleteExistingSignatures"]));
            }
        }
        
        /// <summary>
        /// The user's placeholder values, as last saved from the user details dialog.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAsAttribute(global::System.Configuration.SettingsSerializeAs.Xml)]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<DataSourceUserAttributes />")]
        public global::LordeTro.Signatures.Common.Classes.DataSourceUserAttributes CustomDictionaryClientSettings {
            get {
                return ((global::LordeTro.Signatures.Common.Classes.DataSourceUserAttributes)(this["CustomDictionaryClientSettings"]));
            }
            set {
                this["CustomDictionaryClientSettings"] = value;
            }
        }
    }
}
