namespace LordeTro.Shared.Domain.Properties {
    /// <summary>
    ///   Класс ресурса со строгим типом для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LordeTro.Shared.Domain.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CONNECTION_AUTO {
            get {
                return ResourceManager.GetString("CONNECTION_AUTO", resourceCulture);
            }
        }
        
        internal static string CONNECTION_ONLINE {
            get {
                return ResourceManager.GetString("CONNECTION_ONLINE", resourceCulture);
            }
        }
        
        internal static string CONNECTION_OPTION {
            get {
                return ResourceManager.GetString("CONNECTION_OPTION", resourceCulture);
            }
        }
        
        internal static string CONNECTION_STATIC {
            get {
                return ResourceManager.GetString("CONNECTION_STATIC", resourceCulture);
            }
        }
        
        internal static string ENTIRE_DIRECTORY {
            get {
                return ResourceManager.GetString("ENTIRE_DIRECTORY", resourceCulture);
            }
        }
        
        internal static string MESSAGE_COMMAND_NOT_FOUND {
            get {
                return ResourceManager.GetString("MESSAGE_COMMAND_NOT_FOUND", resourceCulture);
            }
        }
        
        internal static string MESSAGE_CONNECTING_MSONLINE {
            get {
                return ResourceManager.GetString("MESSAGE_CONNECTING_MSONLINE", resourceCulture);
            }
        }
        
        internal static string MESSAGE_CONNECTION_FAILED {
            get {
                return ResourceManager.GetString("MESSAGE_CONNECTION_FAILED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_INCOMPATIBLE_VERSION {
            get {
                return ResourceManager.GetString("MESSAGE_INCOMPATIBLE_VERSION", resourceCulture);
            }
        }
        
        internal static string MESSAGE_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("MESSAGE_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string MESSAGE_ONLINE_CONNECTION_FAILED {
            get {
                return ResourceManager.GetString("MESSAGE_ONLINE_CONNECTION_FAILED", resourceCulture);
            }
        }
        
        internal static string SetMsolUserLicense {
            get {
                return ResourceManager.GetString("SetMsolUserLicense", resourceCulture);
            }
        }
        
        internal static string U_BTech_ConnectFunctions {
            get {
                return ResourceManager.GetString("U_BTech_ConnectFunctions", resourceCulture);
            }
        }
        
        internal static string U_BTech_ConnectMsolService {
            get {
                return ResourceManager.GetString("U_BTech_ConnectMsolService", resourceCulture);
            }
        }
        
        internal static string U_BTech_ConnectOnline {
            get {
                return ResourceManager.GetString("U_BTech_ConnectOnline", resourceCulture);
            }
        }
        
        internal static string U_BTech_GetSetThumbnails {
            get {
                return ResourceManager.GetString("U_BTech_GetSetThumbnails", resourceCulture);
            }
        }
        
        internal static string U_BTech_ResetPassword {
            get {
                return ResourceManager.GetString("U_BTech_ResetPassword", resourceCulture);
            }
        }
        
        internal static string U_BTech_ResetPasswordOnline {
            get {
                return ResourceManager.GetString("U_BTech_ResetPasswordOnline", resourceCulture);
            }
        }
        
        internal static string U_BTech_Statistics_CSV {
            get {
                return ResourceManager.GetString("U_BTech_Statistics_CSV", resourceCulture);
            }
        }
        
        internal static string U_BTech_Statistics_HTML {
            get {
                return ResourceManager.GetString("U_BTech_Statistics_HTML", resourceCulture);
            }
        }
    }
}
