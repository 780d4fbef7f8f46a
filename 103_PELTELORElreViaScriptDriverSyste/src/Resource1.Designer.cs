namespace PELTELOR.ElreVia.ScriptDriverSystem {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource1() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ScriptDriverSystem.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        /// <summary>
        ///   Looks up a localized string similar to Choosing from a list of options needs a message service that supports multiple choice prompts..
        /// </summary>
        internal static string ChooseNeedsIMessageService4 {
            get {
                return ResourceManager.GetString("ChooseNeedsIMessageService4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The function &#x27;{0}&#x27; is not supported when no user interface is present..
        /// </summary>
        internal static string Error_NoLongerSupportedInNoUiMode {
            get {
                return ResourceManager.GetString("Error_NoLongerSupportedInNoUiMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The function &#x27;{0}&#x27; is no longer supported..
        /// </summary>
        internal static string Error_NoLongerSupportedInUiMode {
            get {
                return ResourceManager.GetString("Error_NoLongerSupportedInUiMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No answer is given for the multiple selection prompt with the key &quot;{0}&quot;, and unknown prompts are not forwarded..
        /// </summary>
        internal static string Exception_MissingPromptHandlingForMultiSelect {
            get {
                return ResourceManager.GetString("Exception_MissingPromptHandlingForMultiSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open file.
        /// </summary>
        internal static string OpenFileTitle {
            get {
                return ResourceManager.GetString("OpenFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save file.
        /// </summary>
        internal static string SaveFileTitle {
            get {
                return ResourceManager.GetString("SaveFileTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text files (*.txt)|*.txt|All files (*.*)|*.*.
        /// </summary>
        internal static string TextFileFilter {
            get {
                return ResourceManager.GetString("TextFileFilter", resourceCulture);
            }
        }
    }
}
