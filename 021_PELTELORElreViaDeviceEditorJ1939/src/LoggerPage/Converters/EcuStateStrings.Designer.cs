namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class EcuStateStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EcuStateStrings()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters.EcuStateStrings", typeof(EcuStateStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string STATE_00
        {
            get
            {
                return ResourceManager.GetString("STATE_00", resourceCulture);
            }
        }

        internal static string STATE_01
        {
            get
            {
                return ResourceManager.GetString("STATE_01", resourceCulture);
            }
        }

        internal static string STATE_02
        {
            get
            {
                return ResourceManager.GetString("STATE_02", resourceCulture);
            }
        }

        internal static string STATE_03
        {
            get
            {
                return ResourceManager.GetString("STATE_03", resourceCulture);
            }
        }

        internal static string STATE_04
        {
            get
            {
                return ResourceManager.GetString("STATE_04", resourceCulture);
            }
        }

        internal static string STATE_05
        {
            get
            {
                return ResourceManager.GetString("STATE_05", resourceCulture);
            }
        }

        internal static string STATE_06
        {
            get
            {
                return ResourceManager.GetString("STATE_06", resourceCulture);
            }
        }

        internal static string UNKNOWN
        {
            get
            {
                return ResourceManager.GetString("UNKNOWN", resourceCulture);
            }
        }
    }
}
