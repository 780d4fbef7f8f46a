namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Res {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Res() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util.Res", typeof(Res).Assembly);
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
        
        internal static string DPSlaveConfigPageName {
            get {
                return ResourceManager.GetString("DPSlaveConfigPageName", resourceCulture);
            }
        }
        
        internal static string ErrorMaxInputs {
            get {
                return ResourceManager.GetString("ErrorMaxInputs", resourceCulture);
            }
        }
        
        internal static string ErrorMaxOutputs {
            get {
                return ResourceManager.GetString("ErrorMaxOutputs", resourceCulture);
            }
        }
        
        internal static string ErrorValueNotInRange {
            get {
                return ResourceManager.GetString("ErrorValueNotInRange", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap profibusLogo {
            get {
                object obj = ResourceManager.GetObject("profibusLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
