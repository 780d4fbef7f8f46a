using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal class ImportNetworkCommandStrings
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImportNetworkCommandStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport.ImportNetworkCommandStrings", typeof(ImportNetworkCommandStrings).Assembly);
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

        internal static string AddingEcuFailed
        {
            get
            {
                return ResourceManager.GetString("AddingEcuFailed", resourceCulture);
            }
        }

        internal static string CommandDesc
        {
            get
            {
                return ResourceManager.GetString("CommandDesc", resourceCulture);
            }
        }

        internal static string CommandName
        {
            get
            {
                return ResourceManager.GetString("CommandName", resourceCulture);
            }
        }


        internal static string dbcFiles
        {
            get
            {
                return ResourceManager.GetString("dbcFiles", resourceCulture);
            }
        }

        internal static string DbcImport
        {
            get
            {
                return ResourceManager.GetString("DbcImport", resourceCulture);
            }
        }

        internal static string Description
        {
            get
            {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        internal static string Import
        {
            get
            {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }

        internal static string ImportStateEcuImport
        {
            get
            {
                return ResourceManager.GetString("ImportStateEcuImport", resourceCulture);
            }
        }

        internal static string ImportStateFinalizing
        {
            get
            {
                return ResourceManager.GetString("ImportStateFinalizing", resourceCulture);
            }
        }

        internal static string ImportStatePreparing
        {
            get
            {
                return ResourceManager.GetString("ImportStatePreparing", resourceCulture);
            }
        }

        internal static string InvalidDBCFile
        {
            get
            {
                return ResourceManager.GetString("InvalidDBCFile", resourceCulture);
            }
        }

        internal static string LocalEcu
        {
            get
            {
                return ResourceManager.GetString("LocalEcu", resourceCulture);
            }
        }

        internal static string Name
        {
            get
            {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NoJ1939EcuDevdesc
        {
            get
            {
                return ResourceManager.GetString("NoJ1939EcuDevdesc", resourceCulture);
            }
        }

        internal static string NoJ1939Manager
        {
            get
            {
                return ResourceManager.GetString("NoJ1939Manager", resourceCulture);
            }
        }

        internal static string SelectDbcFile
        {
            get
            {
                return ResourceManager.GetString("SelectDbcFile", resourceCulture);
            }
        }
    }
}
