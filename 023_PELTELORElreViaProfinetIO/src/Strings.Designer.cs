namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// The strongly typed access to the Strings resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DiagChannelNr
        {
            get { return ResourceManager.GetString("DiagChannelNr", resourceCulture); }
        }

        internal static string ErrorEthernetAdpaterChangeIP
        {
            get { return ResourceManager.GetString("ErrorEthernetAdpaterChangeIP", resourceCulture); }
        }

        internal static string ErrorNoEthernetInterface
        {
            get { return ResourceManager.GetString("ErrorNoEthernetInterface", resourceCulture); }
        }

        internal static string ErrorStationName
        {
            get { return ResourceManager.GetString("ErrorStationName", resourceCulture); }
        }

        internal static string TCI
        {
            get { return ResourceManager.GetString("TCI", resourceCulture); }
        }

        internal static string TCI_NotRegistered
        {
            get { return ResourceManager.GetString("TCI_NotRegistered", resourceCulture); }
        }

        internal static string TCI_RegisterNowPrompt
        {
            get { return ResourceManager.GetString("TCI_RegisterNowPrompt", resourceCulture); }
        }

        internal static string TCI_RegisteringFailed
        {
            get { return ResourceManager.GetString("TCI_RegisteringFailed", resourceCulture); }
        }

        internal static string TCI_RegisteringFailed_DllNotFound
        {
            get { return ResourceManager.GetString("TCI_RegisteringFailed_DllNotFound", resourceCulture); }
        }

        internal static string TCI_RegisteringFailed_RegasmNotFound
        {
            get { return ResourceManager.GetString("TCI_RegisteringFailed_RegasmNotFound", resourceCulture); }
        }

        internal static global::System.Drawing.Icon SubmoduleIcon
        {
            get { return ((global::System.Drawing.Icon)(ResourceManager.GetObject("SubmoduleIcon", resourceCulture))); }
        }
    }
}
