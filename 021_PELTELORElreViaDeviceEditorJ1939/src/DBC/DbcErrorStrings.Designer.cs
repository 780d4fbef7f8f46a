using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class DbcErrorStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal DbcErrorStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.DBC.DbcErrorStrings", typeof(DbcErrorStrings).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static string DmMessageSkipped
        {
            get
            {
                return ResourceManager.GetString("DmMessageSkipped", resourceCulture);
            }
        }

        internal static string ErrorWithLine
        {
            get
            {
                return ResourceManager.GetString("ErrorWithLine", resourceCulture);
            }
        }

        internal static string InvalidElement
        {
            get
            {
                return ResourceManager.GetString("InvalidElement", resourceCulture);
            }
        }

        internal static string MultiplexorSignalSkipped
        {
            get
            {
                return ResourceManager.GetString("MultiplexorSignalSkipped", resourceCulture);
            }
        }

        internal static string StackSpecificPgSkipped
        {
            get
            {
                return ResourceManager.GetString("StackSpecificPgSkipped", resourceCulture);
            }
        }
    }
}
