using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using Xunit;

public class CANopenTests
{
    private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

    private static string Device(int type, string id, string connectors) =>
        "<DeviceDescription><Types namespace='localTypes'/><Device><DeviceIdentification><Type>" + type + "</Type><Id>" + id + "</Id><Version>1.0</Version></DeviceIdentification>" +
        "<DeviceInfo><Name>" + id + "</Name><Vendor>Maker</Vendor></DeviceInfo>" + connectors + "</Device></DeviceDescription>";

    private static string Connector(int moduleType, string role, string parameters = "", int id = 1) =>
        "<Connector moduleType='" + moduleType + "' interface='Common.CANopen' role='" + role + "' connectorId='" + id + "' hostpath='-1'><HostParameterSet>" + parameters + "</HostParameterSet></Connector>";

    // Installs the descriptions, adds the devices one under the other (through the host's add-device command) and hands the project
    // handle and the devices' guids to the test; removes it all afterwards.
    private static void WithDevices(string[] descriptions, Action<int, Guid[]> test)
    {
        var repository = Get<IDeviceRepository5>();
        var files = descriptions.Select(text => { var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".devdesc.xml"); File.WriteAllText(path, text); return path; }).ToArray();
        var ids = files.Select(file => repository.ImportDevice(file, repository.Sources[0], false)).ToArray();
        var projects = (HostProjects)Get<IEngine>().Projects;
        IProject primary = projects.PrimaryProject;
        IProject project = projects.CreateProject(Path.GetTempPath(), Path.GetRandomFileName());
        projects.PrimaryProject = project;
        try
        {
            var add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
            Guid parent = Guid.Empty;
            var guids = ids.Select((id, i) =>
            {
                add.ExecuteBatch(project.Handle.ToString(), parent.ToString(), "-1", id.Type.ToString(), id.Id, id.Version, "Device" + i);
                return parent = Get<IObjectManager>().GetAllObjects(project.Handle, "Device" + i).Single();
            }).ToArray();
            test(project.Handle, guids);
        }
        finally
        {
            projects.PrimaryProject = primary;
            project.Close();
            foreach (var id in ids)
                repository.RemoveDevice(id, repository.Sources[0], false);
        }
    }

    private static HostDeviceEditorFrame Open(int handle, Guid device) =>
        (HostDeviceEditorFrame)new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, device), Guid.Empty, null);

    private static string[] PageNames(HostDeviceEditorFrame frame)
    {
        using (var form = new Form())
        {
            form.Controls.Add(frame.Control);
            form.CreateControl();
            frame.Reload();
            return frame.Pages.Select(page => page.PageName).ToArray();
        }
    }

    private const string ConfigVersion353 = "<Parameter ParameterId='1879052288' type='std:UDINT'><Attributes channel='none'/><Default>16#03050400</Default><Name>ConfigVersion</Name></Parameter>";

    [Fact]
    public void EditorFactories_OpenTheBusManagerRemoteAndLocalDeviceEditors()
    {
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child")),
            Device(18, "CANopen Device", Connector(18, "child")) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "Bus editor page name" }, PageNames(Open(handle, devices[0])));
            Assert.Equal(new[] { "Canmanager editor page name" }, PageNames(Open(handle, devices[1])));
            Assert.Equal(new[] { "Remote device editor page name", "Remote device pdopage name", "Remote device sdopage name" }, PageNames(Open(handle, devices[2])));
        });
        // A local device of a configuration version below 3.5.4.0 gets the old general page; the safety slave adds its SRDO page.
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child")), Device(26, "Safety Device", Connector(17, "child") + Connector(26, "child", "", 2)) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "General config page" }, PageNames(Open(handle, devices[0])));
            Assert.Equal(new[] { "General config page", "SRDO page name" }, PageNames(Open(handle, devices[1])));
        });
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "General config page", "Object dictionary page", "PDO page name" }, PageNames(Open(handle, devices[0])));
        });
    }

    [Fact]
    public void LoggerTextFormat_DecodesAbortCodesNmtCommandsAndNumbers()
    {
        var provider = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Logging.ILoggerTextFormatProvider>(new Guid("{B7AC03D2-6580-48C9-AA51-3403142ED58F}"));
        Assert.True(provider.GetMatch("CANbus"));
        Assert.False(provider.GetMatch("J1939"));
        // The decimal abort code is looked up under its eight hex digits.
        Assert.Equal("Abort 05030000", provider.Format("AbortCode", (0x05030000).ToString()));
        Assert.Equal("Unknown abort code", provider.Format("abortcode", "12"));
        Assert.Equal("Nmt start", provider.Format("nmt", "1"));
        // Any other format is a number format; text that is no number stays as it is.
        Assert.Equal("FF", provider.Format("X", "255"));
        Assert.Equal("n/a", provider.Format("X", "n/a"));
    }

    private const string IoRangeType = "<Types namespace='localTypes'><StructType name='Struct_IoRange'><Component identifier='RangeName' type='std:STRING'/>" +
        "<Component identifier='DataType' type='std:STRING'/><Component identifier='Count' type='std:INT'/><Component identifier='ForceNewPDO' type='std:BOOL'/>" +
        "<Component identifier='ODIndex' type='std:UDINT'/></StructType></Types>";

    [Fact]
    public void GeneralConfiguration_SavesTheIoRangesIntoTheConnectorAndReadsThemBack()
    {
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)).Replace("<Types namespace='localTypes'/>", IoRangeType) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var editor = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single();
            editor.SlaveParameter.IoRangeMgr.IoRanges.Add(new PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange("Inputs", "BYTE")
                { nCount = 3, IOType = PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Input });
            editor.SlaveParameter.bChanged = true;
            frame.Save(true);

            var reopened = Open(handle, devices[0]);
            PageNames(reopened);
            var range = reopened.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.IoRangeMgr.IoRanges.Single();
            Assert.Equal(new object[] { "Inputs", "BYTE", 3, PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Input }, new object[] { range.stRangeName, range.stDatatype, range.nCount, range.IOType });
        });
    }

    [Fact]
    public void ObjectDictionary_IsExportedAsEdsFileWithItsObjects()
    {
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
            od.AddSimpleObject("Device Type", 0x1000, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x191";
            od.AddSimpleObject("Error Register", 0x1001, ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x0";
            od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW, ObjectOwner.User).DefaultValue = "0x10";
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".eds");
            Assert.True(od.Export(path, "Maker", "Local Device", false));
            // Mandatory and manufacturer objects are listed in their sections, and each object gets its own section.
            var lines = File.ReadAllLines(path);
            Func<string, int, string[]> section = (name, count) => lines.SkipWhile(line => line != name).Skip(1).Take(count).ToArray();
            Assert.Equal(new[] { "SupportedObjects=2", "1=0x1000", "2=0x1001" }, section("[MandatoryObjects]", 3));
            Assert.Equal(new[] { "SupportedObjects=1", "1=0x2000" }, section("[ManufacturerObjects]", 2));
            Assert.Equal(new[] { "ParameterName=Speed", "ObjectType=0x07", "DataType=0x0006", "AccessType=rw", "DefaultValue=0x10", "PDOMapping=0" }, section("[2000]", 6));
        });
    }

    [Fact]
    public void OldGeneralConfiguration_SavesNodeIdAndIoRangesIntoTheConnectorAndReadsThemBack()
    {
        string types = IoRangeType.Replace("<Component identifier='ODIndex' type='std:UDINT'/>", "<Component identifier='IoType' type='std:INT'/>");
        string parameters = "<Parameter ParameterId='1' type='std:USINT'><Attributes channel='none'/><Default>1</Default><Name>NodeId</Name></Parameter>" +
            "<Parameter ParameterId='22' type='std:UINT'><Attributes channel='none'/><Default>0</Default><Name>IoRanges</Name></Parameter>" +
            "<Parameter ParameterId='805306368' type='localTypes:Struct_IoRange'><Attributes channel='none'/><Name>IoRange0</Name></Parameter>";
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", parameters)).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var slave = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
            slave.uiNodeID = 5;
            slave.IoRangeMgr.IoRanges.Add(new PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange("Outputs", "WORD")
                { nCount = 2, IOType = PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Output });
            slave.bChanged = true;
            frame.Save(true);

            var reopened = Open(handle, devices[0]);
            Assert.Equal(new[] { "General config page" }, PageNames(reopened));
            slave = reopened.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
            var range = slave.IoRangeMgr.IoRanges.Single();
            Assert.Equal(new object[] { 5u, "Outputs", "WORD", 2, PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Output },
                new object[] { slave.uiNodeID, range.stRangeName, range.stDatatype, range.nCount, range.IOType });
        });
    }

    [Fact]
    public void ConfigurationManager_SetsTheNodeIdOfAManagerInItsRange()
    {
        string nodeId = "<Parameter ParameterId='288' type='std:USINT'><Attributes channel='none'/><Default>1</Default><Name>NodeId</Name></Parameter>";
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", nodeId)) }, (handle, devices) =>
        {
            // The configuration manager follows the notifications' events; the host creates that system instance at start.
            Get<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            Func<uint> read = () => config.ReadNodeID((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[1]).Object);
            Assert.True(config.SetNodeID(devices[1], 5));
            Assert.Equal(5u, read());
            // Node ids run from 1 to 127.
            Assert.False(config.SetNodeID(devices[1], 128));
            Assert.Equal(5u, read());
        });
    }
}
