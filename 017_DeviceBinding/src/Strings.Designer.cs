namespace DeviceBinding {
    using System;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DeviceBinding.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  (Variable Type: {0}).
        /// </summary>
        internal static string DiagnosticsVerifierAttribute_VariableType {
            get {
                return ResourceManager.GetString("DiagnosticsVerifierAttribute_VariableType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value {0} is out of range ({1} to {2})..
        /// </summary>
        internal static string DeviceDataGrid_OutOfRange {
            get {
                return ResourceManager.GetString("DeviceDataGrid_OutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overlaps the variable &quot;{0}&quot; (Full Name: &quot;{1}&quot;).
        /// </summary>
        internal static string OverlapIndexVerifier_FullMessage {
            get {
                return ResourceManager.GetString("OverlapIndexVerifier_FullMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Overlaps the variable &quot;{0}&quot;.
        /// </summary>
        internal static string OverlapIndexVerifier_ShortMessage {
            get {
                return ResourceManager.GetString("OverlapIndexVerifier_ShortMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The variable name &quot;{0}&quot; associated with &quot;{1}&quot; should be informed..
        /// </summary>
        internal static string VariableNameVerifier_VariableNameShouldBeInformed {
            get {
                return ResourceManager.GetString("VariableNameVerifier_VariableNameShouldBeInformed", resourceCulture);
            }
        }
    }
}
