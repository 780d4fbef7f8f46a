namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ConfigPageName {
            get {
                return ResourceManager.GetString("ConfigPageName", resourceCulture);
            }
        }
        
        internal static string GatewayPageName {
            get {
                return ResourceManager.GetString("GatewayPageName", resourceCulture);
            }
        }
        
        internal static string InputsDescription {
            get {
                return ResourceManager.GetString("InputsDescription", resourceCulture);
            }
        }
        
        internal static string OutputsDescription {
            get {
                return ResourceManager.GetString("OutputsDescription", resourceCulture);
            }
        }
    }
}
