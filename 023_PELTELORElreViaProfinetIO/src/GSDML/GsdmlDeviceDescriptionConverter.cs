using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <summary>
    /// Creates the converter the device repository hands GSDML files to.
    /// </summary>
    [TypeGuid("{6066aef4-f19a-41ac-a249-721bdae32d40}")]
    public class GsdmlDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        public string Name
        {
            get { return "GSDML files"; }
        }

        public string FileFilter
        {
            get { return "GSDML files (GSDML-*.xml)|GSDML-*.xml"; }
        }

        public IDeviceDescriptionConverter Create()
        {
            return new GsdmlDeviceDescriptionConverter();
        }
    }

    /// <summary>
    /// Converts GSDML files (PROFINET device descriptions) into device descriptions of the
    /// device repository: one description for each device access point, holding the modules and
    /// submodules it takes, and one for each logical device made for a submodule.
    /// </summary>
    internal class GsdmlDeviceDescriptionConverter : IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// The key under which a converted description keeps its GSDML file.
        /// </summary>
        internal const string NATIVE_DESCRIPTION = "NativeDeviceDescription";

        /// <summary>
        /// The newest GSDML schema version whose items the import takes.
        /// </summary>
        private const ushort SUPPORTED_SCHEMA_MAJOR = 2;
        private const ushort SUPPORTED_SCHEMA_MINOR = 45;

        /// <summary>
        /// Descriptions are created for the PNIO2 configuration, which the config controller keeps
        /// up to date on device updates.
        /// </summary>
        internal static bool createPNIO2 = true;

        private readonly List<ISubmoduleConverter> submoduleConverters = new List<ISubmoduleConverter>();
        private readonly List<IBuilder4> logicalDevices = new List<IBuilder4>();
        private readonly List<IBuilder> descriptions = new List<IBuilder>();
        private readonly List<ConverterMessage> messages = new List<ConverterMessage>();

        /// <summary>
        /// The GSDML file being converted.
        /// </summary>
        internal ISO15745Profile GSD { get; set; }

        /// <summary>
        /// The name of the GSDML file being converted.
        /// </summary>
        internal string FileName { get; set; }

        /// <summary>
        /// The external converters that made logical devices for the file's submodules.
        /// </summary>
        internal List<ISubmoduleConverter> SubmoduleConverters
        {
            get { return submoduleConverters; }
        }

        /// <summary>
        /// The descriptions of the logical devices made for the file's submodules.
        /// </summary>
        internal List<IBuilder4> LogicalDevices
        {
            get { return logicalDevices; }
        }

        /// <summary>
        /// False for a submodule that needs a newer GSDML schema than the import knows.
        /// </summary>
        internal bool CheckSchemaVersion(SubmoduleItemT submodule)
        {
            ushort major;
            ushort minor;
            if (!FormatUtil.TryParseVersion(submodule.RequiredSchemaVersion, out major, out minor))
            {
                return true;
            }
            return major < SUPPORTED_SCHEMA_MAJOR || (major == SUPPORTED_SCHEMA_MAJOR && minor <= SUPPORTED_SCHEMA_MINOR);
        }

        /// <summary>
        /// Makes the logical device of a submodule and keeps its description; gives its
        /// identification, or null where no external converter takes the submodule.
        /// </summary>
        internal DeviceBuilder.DeviceID AddLogicalDevice(int moduleConnectorID, DeviceAccessPointItemT dapItem, ModuleItemT moduleItem,
            int submoduleNr, GsdSubmodule submodule)
        {
            DeviceBuilder.DeviceID id;
            DeviceBuilder builder = new DeviceBuilder(this);
            builder.FileName = FileName;
            IBuilder4 description = builder.CreateLogicalDevice(GSD, dapItem, moduleItem, submodule, moduleConnectorID, submoduleNr, out id);
            if (description != null)
            {
                logicalDevices.Add(description);
            }
            return id;
        }

        public List<ConverterMessage> Messages
        {
            get { return messages; }
        }

        public int DeviceDescriptionCount
        {
            get { return descriptions.Count; }
        }

        /// <summary>
        /// Reads the GSDML file and builds the descriptions of its device access points; false,
        /// with a message, where the file is no GSDML file or one of its items can't be built.
        /// </summary>
        public bool Import(Stream stream, string stStreamName)
        {
            FileName = Path.GetFileName(stStreamName);
            try
            {
                GSD = ISO15745Profile.Load(stream);
                if (GSD.ProfileBody == null || GSD.ProfileBody.ApplicationProcess == null || GSD.ProfileBody.ApplicationProcess.DeviceAccessPointList == null)
                {
                    throw new InvalidDataException("The file holds no device access point.");
                }
                foreach (DeviceAccessPointItemT dapItem in GSD.ProfileBody.ApplicationProcess.DeviceAccessPointList)
                {
                    descriptions.Add(CreateDevice(dapItem, Path.GetDirectoryName(stStreamName)));
                }
                descriptions.AddRange(logicalDevices);
                return true;
            }
            catch (Exception ex)
            {
                Exception inner = ex.InnerException ?? ex;
                messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.FATALERROR, ex.Message + (inner != ex ? " " + inner.Message : string.Empty), stStreamName));
                descriptions.Clear();
                return false;
            }
        }

        /// <summary>
        /// The description of one device access point: the device with its child connector, the
        /// connectors its modules and submodules plug into, and the modules and submodules as
        /// module devices.
        /// </summary>
        private IBuilder CreateDevice(DeviceAccessPointItemT dapItem, string filePath)
        {
            IBuilder4 builder = APEnvironment.CreateDeviceDescriptionBuilder();
            builder.SetStringsNamespace(DeviceBuilder.PREFIX_LOCAL);
            builder.SetTypesNamespace(DeviceBuilder.PREFIX_LOCAL);
            builder.SetFilesNamespace(DeviceBuilder.PREFIX_LOCAL);
            StringRefFactory textFactory = new StringRefFactory(builder, GSD);
            GraphicItemFactory graphicsFactory = new GraphicItemFactory(builder, GSD);

            ushort vendorID = Primitives.ReadUInt16Hex(GSD.ProfileBody.DeviceIdentity.VendorID);
            ushort deviceID = Primitives.ReadUInt16Hex(GSD.ProfileBody.DeviceIdentity.DeviceID);
            IBuilderDeviceIdentification identification = builder.CreateDeviceIdentification((int)ConnectorClass.PROFINET,
                string.Format("{0:X4} {1:X4} {2}", vendorID, deviceID, dapItem.ID), "1.0");
            IBuilderDeviceInfo info = CreateInfo(builder, textFactory, graphicsFactory, dapItem.ModuleInfo, dapItem.Graphics);
            IBuilderDevice2 device = builder.CreateDevice2(false, identification, info);
            info.AddFileRef(NATIVE_DESCRIPTION, builder.AddFileRef(string.Empty, DeviceBuilder.PREFIX_LOCAL, NATIVE_DESCRIPTION, FileName));

            DeviceBuilder deviceBuilder = new DeviceBuilder(builder, device, textFactory, graphicsFactory, this);
            deviceBuilder.FileName = FileName;
            deviceBuilder.FilePath = filePath;
            deviceBuilder.AddDAPCategory(builder, info as IBuilderDeviceInfo3, GSD, dapItem);

            IBuilderConnector connector = deviceBuilder.CreateDeviceChildConnector(DeviceBuilder.ParentConnectorID, "Common.PNIO");
            deviceBuilder.CreateDAPData(connector, dapItem, GSD);
            deviceBuilder.CreateDAPModuleConnectors(device, builder, dapItem, GSD);
            if (dapItem.UseableSubmodules != null)
            {
                deviceBuilder.CreateDAPSubmoduleConnector(device, builder, dapItem, GSD);
            }

            if (dapItem.UseableModules != null)
            {
                foreach (ModuleItemRefT moduleRef in dapItem.UseableModules)
                {
                    ModuleItemT moduleItem = GSD.GetModuleItem(moduleRef.ModuleItemTarget);
                    if (moduleItem == null)
                    {
                        throw new InvalidDataException("The module " + moduleRef.ModuleItemTarget + " is not in the module list.");
                    }
                    IBuilderDeviceInfo moduleInfo = CreateInfo(builder, textFactory, graphicsFactory, moduleItem.ModuleInfo, moduleItem.Graphics);
                    deviceBuilder.AddSubCategory(builder, moduleInfo, GSD, moduleItem.ModuleInfo);
                    IBuilderModuleDevice2 moduleDevice = builder.AddModuleDevice2(moduleItem.ID, moduleInfo);
                    IBuilderConnector moduleConnector = deviceBuilder.CreateModuleChildConnector(moduleDevice, DeviceBuilder.LegacyParentConnectorID,
                        ModuleConnectorManager.CreateInterfaceName(GSD, dapItem, moduleItem.ID));
                    deviceBuilder.CreateModuleData(moduleConnector, moduleItem, GSD);
                    deviceBuilder.CreateModuleSubmoduleConnectors(DeviceBuilder.LegacyParentConnectorID, moduleDevice, moduleItem, GSD);
                }
            }
            deviceBuilder.CreateGlobalSubmodules(dapItem, GSD);
            return builder;
        }

        private static IBuilderDeviceInfo CreateInfo(IBuilder3 builder, StringRefFactory textFactory, GraphicItemFactory graphicsFactory, ModuleInfoT moduleInfo,
            GraphicItemRefT[] graphics)
        {
            string orderNumber = moduleInfo.OrderNumber != null ? moduleInfo.OrderNumber.Value : string.Empty;
            return builder.CreateDeviceInfo(textFactory.CreateStringRef(moduleInfo.Name), textFactory.CreateStringRef(moduleInfo.InfoText),
                textFactory.GetVendorName(moduleInfo), orderNumber, graphicsFactory.GetImage(graphics), null);
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            descriptions[nIndex].BuildDeviceDescription(stream);
            return FileName;
        }

        public void CleanUp()
        {
            descriptions.Clear();
            logicalDevices.Clear();
            submoduleConverters.Clear();
        }
    }
}
