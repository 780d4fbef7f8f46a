namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ErrorCodes
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorCodes()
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters.ErrorCodes", typeof(ErrorCodes).Assembly);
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

        internal static string InvalidBaudrate
        {
            get
            {
                return ResourceManager.GetString("InvalidBaudrate", resourceCulture);
            }
        }

        internal static string InvalidDriverHandle
        {
            get
            {
                return ResourceManager.GetString("InvalidDriverHandle", resourceCulture);
            }
        }

        internal static string InvalidHandle
        {
            get
            {
                return ResourceManager.GetString("InvalidHandle", resourceCulture);
            }
        }

        internal static string InvalidMessageHandle
        {
            get
            {
                return ResourceManager.GetString("InvalidMessageHandle", resourceCulture);
            }
        }

        internal static string InvalidNetId
        {
            get
            {
                return ResourceManager.GetString("InvalidNetId", resourceCulture);
            }
        }

        internal static string InvalidPriority
        {
            get
            {
                return ResourceManager.GetString("InvalidPriority", resourceCulture);
            }
        }

        internal static string InvalidVersion
        {
            get
            {
                return ResourceManager.GetString("InvalidVersion", resourceCulture);
            }
        }

        internal static string No29bit
        {
            get
            {
                return ResourceManager.GetString("No29bit", resourceCulture);
            }
        }

        internal static string NoDriver
        {
            get
            {
                return ResourceManager.GetString("NoDriver", resourceCulture);
            }
        }

        internal static string NoMemory
        {
            get
            {
                return ResourceManager.GetString("NoMemory", resourceCulture);
            }
        }

        internal static string NoSyncConsumer
        {
            get
            {
                return ResourceManager.GetString("NoSyncConsumer", resourceCulture);
            }
        }

        internal static string NoSyncEvent
        {
            get
            {
                return ResourceManager.GetString("NoSyncEvent", resourceCulture);
            }
        }

        internal static string NoSyncForewarnTime
        {
            get
            {
                return ResourceManager.GetString("NoSyncForewarnTime", resourceCulture);
            }
        }

        internal static string NoSyncProducer
        {
            get
            {
                return ResourceManager.GetString("NoSyncProducer", resourceCulture);
            }
        }

        internal static string NoSyncService
        {
            get
            {
                return ResourceManager.GetString("NoSyncService", resourceCulture);
            }
        }

        internal static string NoSyncWindow
        {
            get
            {
                return ResourceManager.GetString("NoSyncWindow", resourceCulture);
            }
        }

        internal static string SendingError
        {
            get
            {
                return ResourceManager.GetString("SendingError", resourceCulture);
            }
        }

        internal static string Timeout
        {
            get
            {
                return ResourceManager.GetString("Timeout", resourceCulture);
            }
        }

        internal static string UnknownError
        {
            get
            {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }

        internal static string WrongParameter
        {
            get
            {
                return ResourceManager.GetString("WrongParameter", resourceCulture);
            }
        }
    }
}
