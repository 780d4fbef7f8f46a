/*
 * Drives the CANopen device editors, configuration manager, build checks, online services and FDT
 * communication of the host in process through xUnit facts. Each fact writes device descriptions
 * as XML strings (Device, Connector, NodeId, Param, Struct and the type snippets) or EDS text
 * (Eds, EdsObject, SafetyEds), and WithDevices imports them, makes a fresh primary project with
 * one device per description and removes it all afterwards. Editors are opened by Open and hosted
 * in throwaway forms by Shown or PageNames, while Answer fills in the modal dialogs the code under
 * test shows; its timer must exist before the click that shows the dialog. StartNotifications
 * creates the CAN notification instances once per process, and facts that rely on their reactions
 * call it before adding devices. Two facts instead run the whole program on a script through
 * RunFromStart and read back the lines it writes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using Xunit;

/// <summary>
/// The facts share the host's static component manager and its singletons; shared state that a fact
/// changes, such as the primary project, the engine frame or an event subscription, is put back in
/// a finally block.
/// </summary>
public class CANopenTests
{
    /// <summary>
    /// Asks the component manager for the system instance it keeps for T; StartNotifications relies
    /// on such a request creating the notification instances.
    /// </summary>
    private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

    /// <summary>
    /// A minimal description: an empty localTypes element (which WithEds and several facts replace
    /// to add types), identification of the given type and id at version 1.0, the id reused as the
    /// device name, and the connectors text appended unchanged. For example Device(18, "Remote", c)
    /// gives type 18 with id and name Remote.
    /// </summary>
    private static string Device(int type, string id, string connectors) =>
        "<DeviceDescription><Types namespace='localTypes'/><Device><DeviceIdentification><Type>" + type + "</Type><Id>" + id + "</Id><Version>1.0</Version></DeviceIdentification>" +
        "<DeviceInfo><Name>" + id + "</Name><Vendor>Maker</Vendor></DeviceInfo>" + connectors + "</Device></DeviceDescription>";

    /// <summary>
    /// One CANopen connector with the given module type and role; parameters is raw Parameter XML
    /// placed in its host parameter set. The id defaults to 1, so a second connector on the same
    /// device passes its own, as the safety devices do with 2.
    /// </summary>
    private static string Connector(int moduleType, string role, string parameters = "", int id = 1) =>
        "<Connector moduleType='" + moduleType + "' interface='Common.CANopen' role='" + role + "' connectorId='" + id + "' hostpath='-1'><HostParameterSet>" + parameters + "</HostParameterSet></Connector>";

    // The host's CANopen EDS converter.
    private static readonly Guid EdsConverter = new Guid("{a6ba7280-45fe-4d58-abdc-692146d606d8}");

    // Installs the descriptions (an EDS file, named by its path, through the host's CANopen EDS converter), adds the devices one under the
    // other or under the ones the parents name (through the host's add-device command) and hands the project handle and the devices' guids
    // to the test; removes it all afterwards.
    private static void WithDevices(string[] descriptions, Action<int, Guid[]> test, int[] parents = null)
    {
        // Descriptions are imported before any device is added, so every identification exists
        // when the add command names it.
        var repository = Get<IDeviceRepository5>();
        var ids = descriptions.Select(text =>
        {
            // Only the suffix decides: Eds and EdsFile return paths ending in .eds, which go
            // through the EDS converter, while description XML never ends that way and is written
            // to a temporary .devdesc.xml file first.
            if (text.EndsWith(".eds"))
                return repository.ImportDevice(text, repository.Sources[0], EdsConverter, false);
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".devdesc.xml");
            File.WriteAllText(path, text);
            // ImportDevice hands back the identification that the add command below needs: type,
            // id, version and, for a module, its module id.
            return repository.ImportDevice(path, repository.Sources[0], false);
        }).ToArray();
        var projects = (HostProjects)Get<IEngine>().Projects;
        // The previous primary project is kept so the finally block can restore it; the new one is
        // made primary because the build and login steps of the facts look it up through
        // Projects.PrimaryProject.
        IProject primary = projects.PrimaryProject;
        IProject project = projects.CreateProject(Path.GetTempPath(), Path.GetRandomFileName());
        projects.PrimaryProject = project;
        try
        {
            // The command is created once and run in batch mode per device with the project
            // handle, the parent guid, a fixed -1, the device's type, id and version, an optional
            // module id and the new object's name.
            var add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
            var guids = new Guid[ids.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                // With no parents array each device goes below the one before, making a chain;
                // otherwise parents[i] is the index of an earlier device and a negative entry puts
                // the device at the root. For example {-1, 0, 1, 2, 2} puts a controller at the
                // root, the bus below it, the manager below the bus and two remote devices below
                // the manager.
                int parent = parents == null ? i - 1 : parents[i];
                // Only a module identification carries a module id; for any other device module
                // stays null and the Where below drops that argument, so the command gets seven
                // arguments instead of eight.
                var module = ids[i] as PELTELOR.ElreVia.Core.Device.IModuleIdentification;
                add.ExecuteBatch(new[] { project.Handle.ToString(), (parent < 0 ? Guid.Empty : guids[parent]).ToString(), "-1", ids[i].Type.ToString(), ids[i].Id, ids[i].Version,
                    module?.ModuleId, "Device" + i }.Where(argument => argument != null).ToArray());
                // Devices are named Device0, Device1 and so on by position, which is why build
                // messages asserted later name Device3 and Device4; Single throws unless exactly
                // one object in the project has that name.
                guids[i] = Get<IObjectManager>().GetAllObjects(project.Handle, "Device" + i).Single();
            }
            // The guids array is in the same order as the descriptions, and the fact runs while
            // the project is open and primary.
            test(project.Handle, guids);
        }
        finally
        {
            // Runs even when the fact throws: the old primary project comes back before the
            // temporary one is closed, then each imported description is removed from the first
            // repository source.
            projects.PrimaryProject = primary;
            project.Close();
            foreach (var id in ids)
                repository.RemoveDevice(id, repository.Sources[0], false);
        }
    }

    // Shows the frame's pages in a window and reloads them, as the host shows an opened editor.
    private static void Shown(HostDeviceEditorFrame frame, Action test)
    {
        // Showing the form creates and displays the frame's control, so page controls have handles
        // and layout before Reload fills them; the form, and with it the frame's control, is
        // disposed when the action returns.
        using (var form = new Form())
        {
            form.Controls.Add(frame.Control);
            form.Show();
            frame.Reload();
            test();
        }
    }

    /// <summary>
    /// Opens the device's editor in a new host frame object rather than the engine's frame; the
    /// cast throws if the view is not a device editor frame.
    /// </summary>
    private static HostDeviceEditorFrame Open(int handle, Guid device) =>
        (HostDeviceEditorFrame)new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, device), Guid.Empty, null);

    private static string[] PageNames(HostDeviceEditorFrame frame)
    {
        // Unlike Shown the form is never displayed: CreateControl makes the handles, which is
        // enough for Reload to build the pages whose names are read. Several facts call it only
        // for that, then use the frame's editors after the form is gone.
        using (var form = new Form())
        {
            form.Controls.Add(frame.Control);
            form.CreateControl();
            frame.Reload();
            return frame.Pages.Select(page => page.PageName).ToArray();
        }
    }

    /// <summary>
    /// A configuration version parameter; a local device carrying it opens with the object
    /// dictionary and PDO pages besides the general one, as the first fact shows, so later facts
    /// use it to reach those pages.
    /// </summary>
    private const string ConfigVersion353 = "<Parameter ParameterId='1879052288' type='std:UDINT'><Attributes channel='none'/><Default>16#03050400</Default><Name>ConfigVersion</Name></Parameter>";

    [Fact]
    public void EditorFactories_OpenTheBusManagerRemoteAndLocalDeviceEditors()
    {
        // Bus, manager and remote device form a chain; each factory gives its pages distinct
        // names, by which the opened page sets are told apart.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child")),
            Device(18, "CANopen Device", Connector(18, "child")) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "Bus editor page name" }, PageNames(Open(handle, devices[0])));
            Assert.Equal(new[] { "Canmanager editor page name" }, PageNames(Open(handle, devices[1])));
            Assert.Equal(new[] { "Remote device editor page name", "Remote device pdopage name", "Remote device sdopage name" }, PageNames(Open(handle, devices[2])));
        });
        // A manager whose own connector is of the manager's module type gets the same page.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child")) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "Canmanager editor page name" }, PageNames(Open(handle, devices[1])));
        });
        // A local device of a configuration version below 3.5.4.0 gets the old general page; the safety slave adds its SRDO page.
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child")), Device(26, "Safety Device", Connector(17, "child") + Connector(26, "child", "", 2)) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "General config page" }, PageNames(Open(handle, devices[0])));
            Assert.Equal(new[] { "General config page", "SRDO page name" }, PageNames(Open(handle, devices[1])));
        });
        // The same local device type, now with ConfigVersion353 in its connector: that parameter
        // alone switches it to three pages.
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)) }, (handle, devices) =>
        {
            Assert.Equal(new[] { "General config page", "Object dictionary page", "PDO page name" }, PageNames(Open(handle, devices[0])));
        });
    }

    [Fact]
    public void LoggerTextFormat_DecodesAbortCodesNmtCommandsAndNumbers()
    {
        // Created through the component manager by its GUID; GetMatch accepts the CANbus logger
        // component and refuses another bus's.
        var provider = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Logging.ILoggerTextFormatProvider>(new Guid("{B7AC03D2-6580-48C9-AA51-3403142ED58F}"));
        Assert.True(provider.GetMatch("CANbus"));
        Assert.False(provider.GetMatch("J1939"));
        // The decimal abort code is looked up under its eight hex digits.
        Assert.Equal("Abort 05030000", provider.Format("AbortCode", (0x05030000).ToString()));
        // Format names match without regard to case (AbortCode and abortcode both work), and a
        // code that has no entry gives the generic text.
        Assert.Equal("Unknown abort code", provider.Format("abortcode", "12"));
        Assert.Equal("Nmt start", provider.Format("nmt", "1"));
        // An emergency message (error code, error register, five manufacturer bytes, in hex) is named by its code, else by its class.
        Assert.Equal("16#8110 (Error 8110)", provider.Format("EmcyErrorCode", "1081110102030405"));
        Assert.Equal("16#8113 (Class 81xx)", provider.Format("emcyerrorcode", "1381110102030405"));
        Assert.Equal("16#11 (Bit 0, Bit 4)", provider.Format("emcyerrorregister", "1081110102030405"));
        // Text shorter than the emergency layout gives an empty result.
        Assert.Equal("", provider.Format("emcyerrorcode", "108111"));
        // Any other format is a number format; text that is no number stays as it is.
        Assert.Equal("FF", provider.Format("X", "255"));
        Assert.Equal("n/a", provider.Format("X", "n/a"));
    }

    /// <summary>
    /// Keeps its own Types wrapper so a fact can splice it into another type list by dropping the
    /// closing tag, as the next fact does.
    /// </summary>
    private const string IoRangeType = "<Types namespace='localTypes'><StructType name='Struct_IoRange'><Component identifier='RangeName' type='std:STRING'/>" +
        "<Component identifier='DataType' type='std:STRING'/><Component identifier='Count' type='std:INT'/><Component identifier='ForceNewPDO' type='std:BOOL'/>" +
        "<Component identifier='ODIndex' type='std:UDINT'/></StructType></Types>";

    /// <summary>
    /// Searches the dialog's whole control tree by name and demands exactly one match, so a renamed
    /// or duplicated control fails the fact at once.
    /// </summary>
    private static T Find<T>(Control dialog, string name) where T : Control => (T)dialog.Controls.Find(name, true).Single();

    [Fact]
    public void GeneralConfiguration_SavesTheIoRangeAddedThroughItsDialogsIntoTheConnectorAndReadsItBack_RefusingATakenNameOrIndex()
    {
        // The empty Types element is replaced by OfflineInfoTypes whose opening tag was itself
        // replaced by IoRangeType without its closing tag, giving one localTypes list with
        // Struct_IoRange first, then the two offline-info structures.
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)).Replace("<Types namespace='localTypes'/>",
            OfflineInfoTypes.Replace("<Types namespace='localTypes'>", IoRangeType.Replace("</Types>", ""))) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            // The OK states are gathered inside the dialog callbacks and asserted once all dialogs
            // have closed.
            var okEnabled = new System.Collections.Generic.List<bool>();
            Shown(frame, () =>
            {
                // The page's button opens the range list, whose add button opens the add dialog; it proposes the first free input index from 16#3800 on.
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormEditIORange>(list =>
                {
                    // This timer is created inside the list dialog's callback, so it starts only
                    // once the list is open; Press then shows the add dialog modally from within
                    // that callback, and the add dialog's own message loop drives this inner
                    // timer.
                    using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormAddIORange>(dialog =>
                    {
                        Find<TextBox>(dialog, "_tbRangeName").Text = "Inputs";
                        Find<ComboBox>(dialog, "_cbDatatype").Text = "UINT";
                        Find<NumericUpDown>(dialog, "_numCount").Value = 3;
                    }))
                        Press(list, "_btAddArea");
                    // A second range may take neither the name (in any case) nor the index of the first; a free index is taken.
                    using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormAddIORange>(dialog =>
                    {
                        var ok = Find<Button>(dialog, "_btOK");
                        // Three OK states are recorded in order: after the name that differs only
                        // by case, after a new name with the taken 16#3800, and after the free
                        // 16#3801; hence false, false, true.
                        Find<TextBox>(dialog, "_tbRangeName").Text = "INPUTS";
                        okEnabled.Add(ok.Enabled);
                        Find<TextBox>(dialog, "_tbRangeName").Text = "Others";
                        Find<PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl>(dialog, "_numObjectIndex").Value = 0x3800;
                        okEnabled.Add(ok.Enabled);
                        Find<PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl>(dialog, "_numObjectIndex").Value = 0x3801;
                        okEnabled.Add(ok.Enabled);
                    }, DialogResult.Cancel))
                        Press(list, "_btAddArea");
                }))
                    Press(frame.Pages[0].Control, "_btEditIO");
            });
            Assert.Equal(new[] { false, false, true }, okEnabled);

            // A new frame reads the device back; the second add dialog was cancelled, so only the
            // first range exists and Single checks that.
            var reopened = Open(handle, devices[0]);
            PageNames(reopened);
            var range = reopened.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.IoRangeMgr.IoRanges.Single();
            // 16#3800 is the index the add dialog proposed, since no input range held it before.
            Assert.Equal(new object[] { "Inputs", "UINT", 3, PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Input, 0x3800u },
                new object[] { range.stRangeName, range.stDatatype, range.nCount, range.IOType, range.uiIndex });
            // The dictionary the device keeps holds the transmit PDO its three UINTs were mapped into; the range finds it again.
            Assert.Equal(new[] { 0x1800u }, range.PDOs.Select(pdo => pdo.uiIndex).ToArray());
        });
    }

    [Fact]
    public void GeneralConfiguration_AddsAReadableSdoRangeAtTheFirstFreeIndexThroughItsDialogs()
    {
        // Only Struct_ParameterRange is declared, so the empty Types element becomes a list with
        // that one structure.
        string types = "<Types namespace='localTypes'>" + Struct("Struct_ParameterRange", "RangeName:STRING DataType:STRING Count:INT ODIndex:UDINT") + "</Types>";
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            Shown(frame, () =>
            {
                // Both answering timers start before the button press and each polls for its own
                // form type only: the edit dialog is answered first, its add-area click opens the
                // add dialog, and the other timer confirms that one.
                var slave = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
                // The object is put into the dictionary directly before any dialog opens, so the
                // proposal has to skip 16#5800; the range is expected at 16#5801.
                slave.OD.AddSimpleObject("Taken", 0x5800, ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO, ObjectOwner.User);
                // The add dialog proposes the first readable index the dictionary leaves free (from 16#5800 on); both dialogs are confirmed.
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormAddSDORange>(dialog => { }))
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormEditSDORange>(dialog => ((Button)dialog.Controls.Find("_btAddArea", true).Single()).PerformClick()))
                    Press(frame.Pages[0].Control, "_btEditSDOParam");
            });
            var reopened = Open(handle, devices[0]);
            PageNames(reopened);
            var range = reopened.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.SdoRangeMgr.SDORanges.Single();
            // USINT and a count of 1 are the add dialog's own proposals, since its callback
            // changes nothing.
            Assert.Equal(new object[] { 0x5801u, "USINT", 1, PELTELOR.ElreVia.DeviceEditorCANbusDevice.SdoAccessType.Readable }, new object[] { range.uiIndex, range.stDatatype, range.nCount, range.AccessType });
        });
    }

    [Fact]
    public void SlaveEdsFileBuilder_WritesTheSavedObjectDictionaryOfALocalDeviceAsEds_ADeviceOfAnotherKindGetsFalse()
    {
        // VendorName and ProductName carry quoted STRING defaults; the EDS written later holds the
        // vendor without the quotes, as VendorName=Maker shows.
        string names = "<Parameter ParameterId='20' type='std:STRING'><Attributes channel='none'/><Default>'Maker'</Default><Name>VendorName</Name></Parameter>" +
            "<Parameter ParameterId='21' type='std:STRING'><Attributes channel='none'/><Default>'Local Device'</Default><Name>ProductName</Name></Parameter>";
        // parents {-1, -1} puts both devices at the root, so the bus serves only as a device of
        // another kind for the last check.
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353 + names)).Replace("<Types namespace='localTypes'/>", OfflineInfoTypes),
            Device(15, "CANbus", Connector(15, "parent")) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
            // The EDS-owned objects 16#1000 and 16#1001 are expected in the mandatory section and
            // the user object 16#2000 in the manufacturer section.
            od.AddSimpleObject("Device Type", 0x1000, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x191";
            od.AddSimpleObject("Error Register", 0x1001, ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x0";
            od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW, ObjectOwner.User).DefaultValue = "0x10";
            // Save writes the dictionary into the device; the builder then works from that saved
            // configuration, not from the open editor.
            frame.Save(true);
            // Another plug-in finds the builder by its interface; it reads the device's saved configuration.
            var builder = (PELTELOR.ElreVia.DeviceEditorCANbusDevice.IDeviceEditorCANBusDevice.ISlaveEDSFileBuilder)ComponentManager.Singleton.Instantiate(
                ComponentManager.Singleton.FindImplementations(typeof(PELTELOR.ElreVia.DeviceEditorCANbusDevice.IDeviceEditorCANBusDevice.ISlaveEDSFileBuilder)).Single());
            var stream = new MemoryStream();
            Assert.True(builder.GetEDSFileStream(handle, devices[0], stream, "Local.eds"));
            // Mandatory and manufacturer objects are listed in their sections, and each object gets its own section.
            var lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            // section returns the count lines that follow the first line equal to the header; a
            // missing header gives fewer lines and fails the comparison.
            Func<string, int, string[]> section = (name, count) => lines.SkipWhile(line => line != name).Skip(1).Take(count).ToArray();
            Assert.Equal(new[] { "FileName=Local.eds" }, section("[FileInfo]", 1));
            Assert.Equal(new[] { "VendorName=Maker" }, section("[DeviceInfo]", 1));
            Assert.Equal(new[] { "SupportedObjects=2", "1=0x1000", "2=0x1001" }, section("[MandatoryObjects]", 3));
            Assert.Equal(new[] { "SupportedObjects=1", "1=0x2000" }, section("[ManufacturerObjects]", 2));
            // ObjectType 0x07 and DataType 0x0006 are the EDS codes for a variable and UNSIGNED16,
            // matching how Speed was added.
            Assert.Equal(new[] { "ParameterName=Speed", "ObjectType=0x07", "DataType=0x0006", "AccessType=rw", "DefaultValue=0x10", "PDOMapping=0" }, section("[2000]", 6));
            Assert.False(builder.GetEDSFileStream(handle, devices[1], new MemoryStream(), "Bus.eds"));
        }, new[] { -1, -1 });
    }

    [Fact]
    public void OldGeneralConfiguration_SavesNodeIdAndIoRangesIntoTheConnectorAndReadsThemBack()
    {
        // The old layout has an IoType component where the newer one has ODIndex, so the same
        // structure is reused with that component swapped.
        string types = IoRangeType.Replace("<Component identifier='ODIndex' type='std:UDINT'/>", "<Component identifier='IoType' type='std:INT'/>");
        // NodeId, an IoRanges count at 0 and one IoRange0 slot of that structure, with no
        // configuration version parameter, so the old general page opens, as the reopened frame
        // confirms.
        string parameters = "<Parameter ParameterId='1' type='std:USINT'><Attributes channel='none'/><Default>1</Default><Name>NodeId</Name></Parameter>" +
            "<Parameter ParameterId='22' type='std:UINT'><Attributes channel='none'/><Default>0</Default><Name>IoRanges</Name></Parameter>" +
            "<Parameter ParameterId='805306368' type='localTypes:Struct_IoRange'><Attributes channel='none'/><Name>IoRange0</Name></Parameter>";
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", parameters)).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var slave = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
            // Node id and range are set straight on the slave parameters, and bChanged is raised
            // before Save, instead of going through the page's dialogs.
            slave.uiNodeID = 5;
            slave.IoRangeMgr.IoRanges.Add(new PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange("Outputs", "WORD")
                { nCount = 2, IOType = PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Output });
            slave.bChanged = true;
            frame.Save(true);

            // The reopened frame reads back from the saved connector.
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
        // The manager keeps its node id in parameter 288, the id that NodeId(1).Replace gives in
        // later facts.
        string nodeId = "<Parameter ParameterId='288' type='std:USINT'><Attributes channel='none'/><Default>1</Default><Name>NodeId</Name></Parameter>";
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", nodeId)) }, (handle, devices) =>
        {
            // The configuration manager follows the notifications' events; the host creates that system instance at start.
            Get<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            // read fetches the stored device from the object manager on each call, so it shows
            // what SetNodeID wrote, not an editor's copy.
            Func<uint> read = () => config.ReadNodeID((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[1]).Object);
            Assert.True(config.SetNodeID(devices[1], 5));
            Assert.Equal(5u, read());
            // Node ids run from 1 to 127.
            Assert.False(config.SetNodeID(devices[1], 128));
            // The refused 128 leaves the stored 5 in place.
            Assert.Equal(5u, read());
        });
    }

    /// <summary>
    /// Components come as space-separated Name:TYPE pairs and each type gets the std: prefix, so
    /// only standard types can be written this way and names must hold no space or colon. For
    /// example "Index:UDINT SubIndex:BYTE" gives two Component elements typed std:UDINT and
    /// std:BYTE.
    /// </summary>
    private static string Struct(string name, string components) => "<StructType name='" + name + "'>" +
        string.Concat(components.Split(' ').Select(c => "<Component identifier='" + c.Split(':')[0] + "' type='std:" + c.Split(':')[1] + "'/>")) + "</StructType>";

    // The local types that keep the names, owners and values of the dictionary's objects in the connector.
    private static readonly string OfflineInfoTypes = "<Types namespace='localTypes'>" + Struct("Struct_ODObjectInfo", "Index:UDINT ObjectType:UDINT ObjectOwner:USINT") +
        Struct("Struct_ODSubObjectInfo", "Index:UDINT SubIndex:BYTE PDOMapping:BOOL ObjectType:UDINT DefaultValue:STRING AccessType:STRING ObjectOwner:USINT") + "</Types>";

    /// <summary>
    /// Fills the empty type list with OfflineInfoTypes and, after the vendor, names an EDS native
    /// description file whose File element holds the given text, which the facts pass as an EDS
    /// file path; only text from Device, with its empty Types element and the
    /// &lt;/Vendor&gt;&lt;/DeviceInfo&gt; sequence, is changed.
    /// </summary>
    private static string WithEds(string description, string eds) => description.Replace("<Types namespace='localTypes'/>", OfflineInfoTypes).Replace("</Vendor></DeviceInfo>",
        "</Vendor><AdditionalFile key='Common.File.EDS.NativeDescription'>local:eds</AdditionalFile></DeviceInfo><Files><File identifier='eds'>" + eds + "</File></Files>");

    /// <summary>
    /// A controller of type 4096 with one parent connector on another interface; as the first
    /// device it becomes Device0, whose application the login command names as Device0.Application.
    /// </summary>
    private const string Plc = "<DeviceDescription><Types/><Device><DeviceIdentification><Type>4096</Type><Id>CAN PLC</Id><Version>1.0</Version></DeviceIdentification>" +
        "<DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo><Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0' hostpath='-1'></Connector></Device></DeviceDescription>";

    /// <summary>
    /// Parameter 1 of type USINT with the node id as default. Managers use NodeId(1).Replace("'1'",
    /// "'288'"): only the quoted ParameterId matches, since the default 1 sits between &gt; and
    /// &lt; rather than quotes, so the id turns to 288 and the value stays 1.
    /// </summary>
    private static string NodeId(int id) => "<Parameter ParameterId='1' type='std:USINT'><Attributes channel='none'/><Default>" + id + "</Default><Name>NodeId</Name></Parameter>";

    [Fact]
    public void BuildCheck_ReportsTwoRemoteDevicesOfAManagerWithTheSameNodeId()
    {
        // The notifications have to exist before WithDevices adds devices, since they react to
        // what the host does to them; StartNotifications creates them at most once per process.
        StartNotifications();
        // The CAN notification checks the managers of the built application before the compile; distinct node ids give no message.
        // An added device gets a free node id; the clash comes from setting it afterwards.
        foreach (var nodeIds in new[] { new[] { 2, 3 }, new[] { 2, 2 } })
            WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
                Device(18, "Remote A", Connector(18, "child", NodeId(2))), Device(18, "Remote B", Connector(18, "child", NodeId(3))) }, (handle, devices) =>
            {
                // Devices 3 and 4 start at node ids 2 and 3; setting device 4 to nodeIds[1] keeps
                // them distinct in the first round (3) and makes them equal in the second (2).
                Assert.True(PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance.SetNodeID(devices[4], (uint)nodeIds[1]));
                ((HostLanguageModelManager)Get<ILanguageModelManager>()).Build(handle, Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
                var messages = Get<PELTELOR.ElreVia.Core.Messages.IMessageStorage>().GetMessages(PELTELOR.ElreVia.DeviceEditorCANbus.CANbusMessageCategory.Instance);
                // Each message becomes severity and text in one string; the names are WithDevices'
                // positional Device3 and Device4.
                Assert.Equal(nodeIds[1] == 3 ? new string[0] : new[] { "Error Error node id double: Device3, Device4" }, messages.Select(m => m.Severity + " " + m.Text).ToArray());
            }, new[] { -1, 0, 1, 2, 2 });
    }

    [Fact]
    public void BuildCheck_ADeactivatedTimeObjectKeepsNoIdentifier_AnotherDeviceProducesTimeOnItWithoutError()
    {
        StartNotifications();
        // Struct_Time holds the producer and consumer flags and the producer COB-ID; both remote
        // devices get the COB-ID 16#100 and differ only in whether they produce.
        string types = "<Types namespace='localTypes'>" + Struct("Struct_Time", "TimeProducingEnable:BOOL TimeConsumingEnable:BOOL TimeProducingCOBID:UDINT") + "</Types>";
        Func<string, string> remote = producing => Device(18, "Remote " + producing, Connector(18, "child", NodeId(2) +
            "<Parameter ParameterId='16850944' type='localTypes:Struct_Time'><Attributes channel='none'/><Default><Element name='TimeProducingEnable'>" + producing +
            "</Element><Element name='TimeConsumingEnable'>FALSE</Element><Element name='TimeProducingCOBID'>16#100</Element></Default><Name>Time</Name></Parameter>"))
            .Replace("<Types namespace='localTypes'/>", types);
        // The first remote device has time producing off and the second on, both below the
        // manager; an empty message list shows that the deactivated object's COB-ID counts for
        // nothing.
        WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            remote("FALSE"), remote("TRUE") }, (handle, devices) =>
        {
            ((HostLanguageModelManager)Get<ILanguageModelManager>()).Build(handle, Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
            Assert.Empty(Get<PELTELOR.ElreVia.Core.Messages.IMessageStorage>().GetMessages(PELTELOR.ElreVia.DeviceEditorCANbus.CANbusMessageCategory.Instance));
        }, new[] { -1, 0, 1, 2, 2 });
    }

    // From the program's start: MT9000 runs a script (in the folder t018-<name>) that begins with the lines given, imports the descriptions of
    // a controller, its bus and a manager and those given, creates a project holding the three ('Plc', 'Bus', 'Manager'), goes on with the
    // steps given and writes the lines that the expression given lists; the run ends well, and the lines written are handed back.
    private static string[] RunFromStart(string name, string[] descriptions, string first, string steps, string lines)
    {
        // Everything the run reads and writes lives in one folder named after the fact under the
        // temp directory, removed once the result has been read.
        string folder = Path.Combine(Path.GetTempPath(), "t018-" + name);
        Directory.CreateDirectory(folder);
        string result = Path.Combine(folder, "result.txt"), script = Path.Combine(folder, name + ".py");
        // The three fixed descriptions come first and the given ones after, each written as
        // <index>.devdesc.xml and turned into a raw string literal r'...', so the first given
        // description is file 3.
        var paths = new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))) }.Concat(descriptions)
            .Select((text, i) => { string path = Path.Combine(folder, i + ".devdesc.xml"); File.WriteAllText(path, text); return "r'" + path + "'"; });
        // The script is the given first lines, the import loop, project creation, the three
        // devices added by name with None where a module id would go, the given steps, and at the
        // end the lines expression joined by newlines and written to result.txt.
        File.WriteAllText(script, first +
            "for f in (" + string.Join(", ", paths) + "): device_repository.import_device(f, device_repository.sources[0])\n" +
            "p = projects.create(r'" + Path.Combine(folder, name + ".project") + "', True)\n" +
            "p.add('Plc', DeviceID(4096, 'CAN PLC', '1.0'))\n" +
            "p.find('Plc')[0].add('Bus', DeviceID(15, 'CANbus', '1.0'), None)\n" +
            "p.find('Bus', True)[0].add('Manager', DeviceID(16, 'CANopen Manager', '1.0'), None)\n" + steps +
            "out = open(r'" + result + "', 'w')\n" +
            "out.write('\\n'.join(" + lines + "))\n" +
            "out.close()\n");
        // The program runs without UI on the script through the process helper; run carries its
        // exit code and error output.
        var run = Product.Tests.MT9000Process.Run("--noui --runscript \"" + script + "\"");
        // A run that stops before writing gives no lines instead of an exception, and the folder
        // is deleted before the exit code is asserted, so a failed run still leaves nothing
        // behind; the error output becomes the assertion message.
        string[] written = File.Exists(result) ? File.ReadAllLines(result) : new string[0];
        Directory.Delete(folder, true);

        Assert.True(run.exitCode == 0, run.error);
        return written;
    }

    // From the program's start: MT9000 runs a script that adds a manager with two remote devices, gives the second the first's node id and
    // builds; the CAN notification that the start made reports the clash.
    [Fact]
    public void BuildCheck_FromTheProgramsStart_ReportsTwoRemoteDevicesWithTheSameNodeId()
    {
        // The one remote description becomes file 3; A and B are both added from it, B takes A's
        // parameter 1 value, and the build runs through the command table. Messages are read by
        // their category GUID.
        string[] messages = RunFromStart("build", new[] { Device(18, "Remote", Connector(18, "child", NodeId(2))) }, "",
            "for name in ('A', 'B'): p.find('Manager', True)[0].add(name, DeviceID(18, 'Remote', '1.0'), None)\n" +
            "p.find('B', True)[0].connectors[0].host_parameters.by_id(1).value = p.find('A', True)[0].connectors[0].host_parameters.by_id(1).value\n" +
            "system.commands['build'].execute()\n",
            "system.get_messages('{20FBC011-8041-406f-BC58-EDBFA04369AA}')");
        Assert.Equal(new[] { "Error node id double: A, B" }, messages);
    }

    [Fact]
    public void CheckAndFix_ShowsTheDoubleNodeIdInTheConflictDialog_WhoseEditOfTheNodeIdFixesIt()
    {
        StartNotifications();
        // The configuration manager is a static instance, so SetNodeID here writes into the
        // project WithDevices holds.
        var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
        // The manager's connector is of module type 15 here; devices 3 and 4 start at nodes 2 and
        // 3 and device 4 is then set to 2.
        WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", NodeId(1).Replace("'1'", "'288'"))),
            Device(18, "Remote A", Connector(18, "child", NodeId(2))), Device(18, "Remote B", Connector(18, "child", NodeId(3))) }, (handle, devices) =>
        {
            Assert.True(config.SetNodeID(devices[4], 2));
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                var states = new System.Collections.Generic.List<string>();
                string[] conflicts = null, after = null;
                // The outer timer answers the check dialog; inside its callback a second timer
                // waits for the conflicts form that _btFixCOBIDs opens, and the label is read
                // before and after that form closes, giving Errors and then No error.
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.Controls.CheckAndFix>(check =>
                {
                    states.Add(check.Controls.Find("_lblCOBIDConflict", true).Single().Text);
                    using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.COBIDConflictsForm>(dialog =>
                    {
                        var view = dialog.Controls.Find("_parametersTreeDoubleNodeId", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                        // rows reads each tree row as its first two model columns, device name and
                        // node id, for example Device3 2.
                        Func<string[]> rows = () => view.Nodes.Select(node => node.ModelNode.GetValue(0) + " " + node.ModelNode.GetValue(1)).ToArray();
                        conflicts = rows();
                        // The node id typed into the second device's cell is saved into the device; the check then finds no clash.
                        view.Nodes[1].BeginEdit(1);
                        // BeginEdit on column 1 opened an in-place editor that is the view's only
                        // NumericUpDown child; EndEdit(1, false) then ends the edit so that 4 is
                        // taken, as the final node id read shows.
                        view.Controls.OfType<NumericUpDown>().Single().Value = 4;
                        view.Nodes[1].EndEdit(1, false);
                        after = rows();
                    }, DialogResult.Cancel))
                        Press(check, "_btFixCOBIDs");
                    states.Add(check.Controls.Find("_lblCOBIDConflict", true).Single().Text);
                }, DialogResult.Cancel))
                    Press(frame.Pages[0].Control, "_btCheckAndFix");
                Assert.Equal(new[] { "Device3 2", "Device4 2" }, conflicts);
                Assert.Empty(after);
                Assert.Equal(new[] { "Errors", "No error" }, states);
                // The value 4 is checked in the stored device, not only in the dialog.
                Assert.Equal(4u, config.ReadNodeID((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[4]).Object));
            });
        }, new[] { -1, 0, 1, 2, 2 });
    }

    [Fact]
    public void BuildCheck_ReportsAnObjectOfALocalDeviceMappedToAVariableTheApplicationLacks()
    {
        StartNotifications();
        // The device's configurator options allow objects mapped to variables.
        string types = OfflineInfoTypes.Replace("ObjectOwner' type='std:USINT'/></StructType></Types>", "ObjectOwner' type='std:USINT'/><Component identifier='IECVariable' type='std:STRING'/></StructType>" +
            Struct("Struct_Options", "SupportVariableMapping:BOOL") + "</Types>");
        // Parameter 2 holds the options structure with SupportVariableMapping TRUE.
        string options = "<Parameter ParameterId='2' type='localTypes:Struct_Options'><Attributes channel='none'/><Default><Element name='SupportVariableMapping'>TRUE</Element></Default><Name>Options</Name></Parameter>";
        // parents {-1, 0} places the local device below the controller, so the controller's
        // application is the one built.
        WithDevices(new[] { Plc, Device(17, "Local Device", Connector(17, "child", ConfigVersion353 + options)).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[1]);
            PageNames(frame);
            var slave = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
            // A record at 16#2100 whose sub 0 counts the entries and whose sub 1 is mapped to the
            // variable name Missing, which the built application does not declare.
            var record = slave.OD.AddStructuredObject("Limits", 0x2100, ObjectTypes.RECORD, ObjectOwner.User);
            record.SubObjectList.AddSubObject(0, "Count", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO).DefaultValue = "0x1";
            record.SubObjectList.AddSubObject(1, "Max", ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW).IECVariable = "Missing";
            slave.bChanged = true;
            frame.Save(true);
            // Before the compile the device notification checks the objects of the local devices of the built application.
            ((HostLanguageModelManager)Get<ILanguageModelManager>()).Build(handle, Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
            // The error is sought among the compile messages, not in the CANbus category;
            // Assert.Single with a predicate demands exactly one matching error.
            var messages = Get<PELTELOR.ElreVia.Core.Messages.IMessageStorage>().GetMessages(new PELTELOR.ElreVia.Core.Messages.HostCompileMessageCategory());
            Assert.Single(messages, m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error && m.Text.EndsWith("Compile invalid mapping"));
        }, new[] { -1, 0 });
    }

    [Fact]
    public void RemoteDevicePage_LocksTheNodeIdWhileThePlcIsLoggedIn()
    {
        // The remote device is Device3 below the manager, with parents {-1, 0, 1, 2}.
        WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            Device(18, "Remote", Connector(18, "child", NodeId(2))) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[3]);
            using (var form = new Form())
            {
                form.Controls.Add(frame.Control);
                // Handles are created without showing the form, which is enough for the page's
                // enabled state to follow the login.
                form.CreateControl();
                frame.Reload();
                var nodeId = frame.Pages[0].Control.Controls.Find("_numNodeId", true).Single();
                // The online application is fetched before the login so that Logout can be called
                // on it in the finally block.
                var app = (PELTELOR.ElreVia.Core.Online.HostOnlineApplication)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetApplication(Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
                Assert.True(nodeId.Enabled);
                // The frame tells its pages of the login (the host's login command) and the logout.
                ((ICommandManager2)Get<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "Device0.Application");
                // The login command is given the application path Device0.Application, Device0
                // being the controller WithDevices named; while logged in the node id field must
                // be disabled.
                try
                {
                    Assert.False(nodeId.Enabled);
                }
                finally
                {
                    // Logout runs even when the assertion fails, so the next fact does not start
                    // logged in; afterwards the field is enabled again.
                    app.Logout();
                }
                Assert.True(nodeId.Enabled);
            }
        }, new[] { -1, 0, 1, 2 });
    }

    [Fact]
    public void SdoManager_SavesTheSdosOfARemoteDeviceAndLoadsThemBack()
    {
        StartNotifications();
        // The third description is a path returned by Eds, so it is imported through the EDS
        // converter.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            Eds(0x2B, "ProductName=Remote\n") }, (handle, devices) =>
        {
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            // GetObjectToModify gives a writable copy; SaveSDOs writes into it and SetObject
            // stores it, after which a new read copy is loaded to check the round trip.
            var meta = Get<IObjectManager>().GetObjectToModify(handle, devices[2]);
            var sdos = config.CreateSDOManager(meta);
            sdos.SaveSDOs(new[] { sdos.CreateSDO(0x2000, 1, "Speed", TypeClass.UInt, "16#10") });
            Get<IObjectManager>().SetObject(meta, true);
            var read = config.CreateSDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2])).LoadSDOs().Single();
            // 16#10 comes back as the text given.
            Assert.Equal(new object[] { 0x2000u, (ushort)1, "Speed", TypeClass.UInt, "16#10" }, new object[] { read.Index, read.SubIndex, read.Name, read.DataType, read.Value });
        }, new[] { -1, 0, 1 });
    }

    // Writes the EDS given into a file of its own and hands back its path.
    private static string EdsFile(string text)
    {
        // A random name with the .eds suffix, which WithDevices takes as a path to send through
        // the EDS converter.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".eds");
        File.WriteAllText(path, text);
        return path;
    }

    // Writes the EDS of a remote device of vendor 16#1A and the product given, with the [DeviceInfo] entries and objects that follow.
    private static string Eds(int product, string rest) => EdsFile("[DeviceInfo]\nVendorName=Maker\nVendorNumber=0x1A\nProductNumber=0x" + product.ToString("X") + "\n" + rest);

    /// <summary>
    /// One EDS section for a variable (ObjectType 0x7): header [index], name, data type code,
    /// access, default value and any extra lines in more, such as PDOMapping=1. The index text also
    /// serves for sub-objects: "1800sub1" gives the section [1800sub1].
    /// </summary>
    private static string EdsObject(string index, string name, string type, string access, string value, string more = "") =>
        "[" + index + "]\nParameterName=" + name + "\nObjectType=0x7\nDataType=" + type + "\nAccessType=" + access + "\nDefaultValue=" + value + "\n" + more;

    [Fact]
    public void PdoManager_CreatesThePdosAndMappingsThatTheDevicesEdsOffers()
    {
        StartNotifications();
        // The EDS lists a transmit PDO 16#1800 with COB-ID formula $NODEID+0x180 and a mappable
        // UNSIGNED16 object Speed at 16#2000.
        string eds = Eds(0x2B, "ProductName=Remote\nNrOfTXPDO=1\n[OptionalObjects]\nSupportedObjects=1\n1=0x1800\n" +
            "[ManufacturerObjects]\nSupportedObjects=1\n1=0x2000\n[1800]\nParameterName=TPDO1\nObjectType=0x9\nSubNumber=3\n" +
            EdsObject("1800sub0", "Count", "0x0005", "ro", "2") + EdsObject("1800sub1", "COB-ID", "0x0007", "rw", "$NODEID+0x180") +
            EdsObject("1800sub2", "Transmission type", "0x0005", "rw", "255") + EdsObject("2000", "Speed", "0x0006", "ro", "0", "PDOMapping=1\n"));
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            eds }, (handle, devices) =>
        {
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            // The PDO manager is made from a read copy, since this fact only creates PDOs and
            // mappings and saves nothing.
            var pdos = config.CreatePDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2]));
            // The manager receives what the device transmits (its TPDO1, 16#1800).
            var pdo = pdos.CreatePDO(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO, 0);
            Assert.Equal(new object[] { 0x1800u, "TPDO1", (ushort)255 }, new object[] { pdo.CommunicationIndex, pdo.Name, pdo.TransmissionType });
            // A mapping takes its name from the object in the EDS; an object the EDS lacks can't be mapped, nor a PDO it lacks be made.
            Assert.Equal("Speed", pdos.CreateMapping(0x2000, 0, 16).Name);
            Assert.Null(pdos.CreateMapping(0x2001, 0, 16));
            // The EDS declares NrOfTXPDO=1, so there is no second transmit PDO to make at index 1.
            Assert.Null(pdos.CreatePDO(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO, 1));
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void AddedModule_GetsTheDefaultPdoMappingOfItsRemoteDeviceThatTheMappingEventTells()
    {
        StartNotifications();
        // The device's TPDO1 maps 16#6000 sub 1, an input that only its module (M1) brings.
        string eds = EdsFile("[DeviceInfo]\nVendorName=Maker\nProductName=Modular\nNrOfTXPDO=1\n[OptionalObjects]\nSupportedObjects=2\n1=0x1800\n2=0x1A00\n[1800]\nParameterName=TPDO1\n" +
            "ObjectType=0x9\nSubNumber=3\n" + EdsObject("1800sub0", "Count", "0x0005", "ro", "2") + EdsObject("1800sub1", "COB-ID", "0x0007", "rw", "$NODEID+0x180") +
            EdsObject("1800sub2", "Transmission type", "0x0005", "rw", "255") + "[1A00]\nParameterName=TPDO1 mapping\nObjectType=0x9\nSubNumber=2\n" +
            EdsObject("1A00sub0", "Count", "0x0005", "rw", "1") + EdsObject("1A00sub1", "Entry 1", "0x0007", "rw", "0x60000108") +
            "[SupportedModules]\nNrOfEntries=1\n[M1ModuleInfo]\nProductName=DI8\n[M1FixedObjects]\nNrOfEntries=1\n1=0x6000\n[M1FixedObj6000]\nParameterName=Inputs\nObjectType=0x8\nSubNumber=2\n" +
            EdsObject("M1FixedObj6000sub0", "Count", "0x0005", "ro", "1") + EdsObject("M1FixedObj6000sub1", "Input", "0x0005", "ro", "0", "PDOMapping=1\n"));
        // The module's identification gets module id 0 after its version, and its child connector
        // of type 257 fits the remote device's second connector (257, parent, id 2).
        string module = Device(18, "DI8", Connector(257, "child")).Replace("</Version>", "</Version><ModuleId>0</ModuleId>");
        var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
        var generated = new System.Collections.Generic.List<string>();
        // Each event becomes a PDO type followed by communication index = mapping entries, e.g.
        // TPDO:1800=6000.1/8 for 16#6000 sub 1 with 8 bits; an event with no PDOs gives RPDO: or
        // TPDO: alone.
        EventHandler<PELTELOR.ElreVia.DeviceEditorCANbus.AutoPDOMappingGenerationEventArgs> handler = (sender, e) => generated.Add((e.Type == PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.Transmit ? "TPDO" : "RPDO") + ":" +
            string.Join(",", e.PDOs.Select(pdo => pdo.CommunicationIndex.ToString("X") + "=" + string.Join(" ", pdo.Mapping.Select(m => m.Index.ToString("X") + "." + m.SubIndex + "/" + m.BitLength)))));
        // The configuration manager is a static instance, so the handler is removed in finally;
        // otherwise later facts would keep adding to this list.
        config.AutoPDOMappingGeneration += handler;
        try
        {
            // WithEds brings the offline types and the EDS path, giving WithPdoTypes a </Types> to
            // add its structures to, and Struct_PDOMappingEntry is appended last; the order
            // matters because Device's empty Types element has no closing tag to replace.
            WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
                WithPdoTypes(WithEds(Device(18, "Modular", Connector(18, "child", NodeId(2)) + Connector(257, "parent", "", 2)), eds))
                .Replace("</Types>", Struct("Struct_PDOMappingEntry", "Index:UINT SubIndex:USINT ObjectLength:USINT") + "</Types>"), module }, (handle, devices) =>
            {
                // The device added alone maps nothing; its module, once added (and plugged), gets its input into the device's TPDO1 (16#1800), which is saved.
                Assert.Equal(new[] { "RPDO:", "TPDO:", "TPDO:1800=6000.1/8" }, generated.Distinct().ToArray());
                // Distinct above drops repeated event strings; here the PDO saved into the remote
                // device is loaded as RxPDO, the manager's side of the device's transmit PDO.
                var pdo = config.CreatePDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2])).LoadPDOs(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO).Single();
                // The mapping's name joins the object's name with the module's positional name
                // Device3 (bus, manager, remote device, module).
                Assert.Equal(new object[] { 0x1800u, "Input : Device3", 8u }, new object[] { pdo.CommunicationIndex, pdo.Mapping.Single().Name, pdo.Mapping.Single().BitLength });
            }, new[] { -1, 0, 1, 2 });
        }
        finally
        {
            config.AutoPDOMappingGeneration -= handler;
        }
    }

    [Fact]
    public void AddedRemoteDevice_GetsTheResetSubindexTwoWhereItsEdsHasObject1011Sub2()
    {
        StartNotifications();
        // The defaults of an added remote device are set from its EDS, read through the EDS helper.
        Func<bool, string> eds = withSub2 => EdsFile("[DeviceInfo]\nVendorName=Maker\nProductName=Remote\n[OptionalObjects]\nSupportedObjects=1\n1=0x1011\n[1011]\nParameterName=Restore\n" +
            "ObjectType=0x8\nSubNumber=" + (withSub2 ? "3\n" : "2\n") + EdsObject("1011sub0", "Count", "0x0005", "ro", withSub2 ? "2" : "1") + EdsObject("1011sub1", "All", "0x0007", "rw", "1") +
            (withSub2 ? EdsObject("1011sub2", "Communication", "0x0007", "rw", "1") : ""));
        // Both remote devices get this parameter with default 1; only the one whose EDS has
        // 16#1011 sub 2 is expected to end at 2.
        string reset = "<Parameter ParameterId='16846848' type='std:USINT'><Attributes channel='none'/><Default>1</Default><Name>ResetSubindex</Name></Parameter>";
        // parents {-1, 0, 1, 1} puts both remote devices below the manager; A's EDS has sub 2 and
        // B's has not.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            WithEds(Device(18, "Remote A", Connector(18, "child", NodeId(2) + reset)), eds(true)), WithEds(Device(18, "Remote B", Connector(18, "child", NodeId(3) + reset)), eds(false)) }, (handle, devices) =>
        {
            // Reads a parameter value as text from the connector of module type 18 of the stored
            // device.
            Func<int, string> value = i => ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[i]).Object).Connectors.Cast<IConnector>()
                .Single(c => c.ModuleType == 18).HostParameterSet.GetParameter(0x01011000).Value;
            Assert.Equal(new[] { "2", "1" }, new[] { value(2), value(3) });
        }, new[] { -1, 0, 1, 1 });
    }

    // Has the PDO manager make the device's first PDO from its EDS and save it into the device.
    private static void SaveFirstPdo(int handle, Guid device)
    {
        // CreatePDO(RxPDO, 0) gives the device's first transmit PDO from its EDS, seen from the
        // manager; it is saved into a writable copy that SetObject then stores.
        var meta = Get<IObjectManager>().GetObjectToModify(handle, device);
        var pdos = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance.CreatePDOManager(meta);
        pdos.SavePDOs(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO, new[] { pdos.CreatePDO(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO, 0) });
        Get<IObjectManager>().SetObject(meta, true);
    }

    [Fact]
    public void BuildCheck_ReportsPdosOfTwoRemoteDevicesWithTheSameCobId_AnAddedDeviceGetsAFreeOne()
    {
        StartNotifications();
        // Each device transmits its TPDO1 (16#1800); with node ids 2 and 3 both formulas give 16#182.
        Func<string, string> eds = cobId => EdsFile("[DeviceInfo]\nVendorName=Maker\nProductName=Remote\nNrOfTXPDO=1\n[OptionalObjects]\nSupportedObjects=1\n1=0x1800\n[1800]\nParameterName=TPDO1\n" +
            "ObjectType=0x9\nSubNumber=3\n" + EdsObject("1800sub0", "Count", "0x0005", "ro", "2") + EdsObject("1800sub1", "COB-ID", "0x0007", "rw", cobId) +
            EdsObject("1800sub2", "Transmission type", "0x0005", "rw", "255"));
        // The description may carry the PDO already (its COB-ID formula and communication parameter).
        Func<int, string, bool, string> remote = (nodeId, cobId, withPdo) => WithPdoTypes(WithEds(Device(18, "Remote " + nodeId, Connector(18, "child", NodeId(nodeId) + (withPdo ?
            "<Parameter ParameterId='25165825' type='std:STRING'><Attributes channel='none'/><Default>'" + cobId.Replace("0x", "16#") + "'</Default><Name>Formula</Name></Parameter>" +
            "<Parameter ParameterId='25165824' type='localTypes:Struct_PDOCommunicationParameter'><Attributes channel='none'/><Default><Element name='COBID'>16#182</Element>" +
            "<Element name='TransmissionType'>255</Element></Default><Name>TPDO1</Name></Parameter>" : ""))), eds(cobId)));
        var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
        // Round one makes the PDOs after adding, through SaveFirstPdo; round two carries them in
        // the descriptions as a COB-ID formula parameter and a communication parameter, so they
        // exist when each device is added.
        foreach (bool withPdo in new[] { false, true })
            WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
                remote(2, "$NODEID+0x180", withPdo), remote(3, "$NODEID+0x17F", withPdo) }, (handle, devices) =>
            {
                // Where the description holds no PDO, the PDO manager makes it from the EDS and saves it into the device.
                foreach (var device in withPdo ? new Guid[0] : devices.Skip(3))
                    SaveFirstPdo(handle, device);
                // Once added, the second device's clashing COB-ID is replaced by a free one.
                var cobIds = devices.Skip(3).Select(device => config.CreatePDOManager(Get<IObjectManager>().GetObjectToRead(handle, device))
                    .LoadPDOs(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO).Single().COBID).Select(cobId => cobId.CANID + " " + cobId.COBIDFormula).ToArray();
                // 386 is 16#182: node 2 plus 16#180 and node 3 plus 16#17F give the same id. Made
                // after adding, both keep it; carried in the description, the second device's PDO
                // is moved when it is added to 16#183, which is 387, with a plain formula.
                Assert.Equal(new[] { "386 $NODEID+16#180", withPdo ? "387 16#183" : "386 $NODEID+16#17F" }, cobIds);
                ((HostLanguageModelManager)Get<ILanguageModelManager>()).Build(handle, Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
                var messages = Get<PELTELOR.ElreVia.Core.Messages.IMessageStorage>().GetMessages(PELTELOR.ElreVia.DeviceEditorCANbus.CANbusMessageCategory.Instance);
                // The clash is reported only in round one and names both remote devices by
                // position with PDO 16#1800.
                Assert.Equal(withPdo ? new string[0] : new[] { "Error Error double cob id: Device3 PDO 16#1800, Device4 PDO 16#1800" }, messages.Select(m => m.Severity + " " + m.Text).ToArray());
            }, new[] { -1, 0, 1, 2, 2 });
    }

    [Fact]
    public void RemoteDevicePdoPage_FillsItsListsFromTheDeviceOnceItsTabIsSelected()
    {
        StartNotifications();
        string eds = Eds(0x2B, "ProductName=Remote\nNrOfTXPDO=1\n[OptionalObjects]\nSupportedObjects=1\n1=0x1800\n[1800]\nParameterName=TPDO1\n" +
            "ObjectType=0x9\nSubNumber=3\n" + EdsObject("1800sub0", "Count", "0x0005", "ro", "2") + EdsObject("1800sub1", "COB-ID", "0x0007", "rw", "$NODEID+0x180") +
            EdsObject("1800sub2", "Transmission type", "0x0005", "rw", "255"));
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            eds }, (handle, devices) =>
        {
            // The PDO is saved into the device before the frame opens, since the page loads the
            // device's PDOs.
            SaveFirstPdo(handle, devices[2]);
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                // rows collects the item texts of every ListView named _PDOView on the second
                // page.
                Func<string[]> rows = () => frame.Pages[1].Control.Controls.Find("_PDOView", true).OfType<ListView>().SelectMany(view => view.Items.Cast<ListViewItem>())
                    .Select(row => row.Text).ToArray();
                // The page loads the device's PDOs only when the frame shows its tab.
                Assert.Empty(rows());
                ((TabControl)frame.Control).SelectedIndex = 1;
                Assert.Equal(new[] { "16#1800: TPDO1" }, rows());
            });
        }, new[] { -1, 0, 1 });
    }

    // Picks the entry of the dialog's transmission type list that ends as given.
    private static void PickTransmissionType(Form dialog, string entry)
    {
        // Selects by suffix so the fact need not know an entry's full text; Single throws unless
        // exactly one entry ends with the given text, e.g. 254.
        var types = (ComboBox)dialog.Controls.Find("_cbbTransmissionType", true).Single();
        types.SelectedItem = types.Items.Cast<string>().Single(item => item.EndsWith(entry));
    }

    [Fact]
    public void RemoteDevicePdoPage_PropertiesDialogSavesTheTransmissionTypeTimesAndCobId_RefusingACobIdOutsideThePdoRange()
    {
        StartNotifications();
        // This EDS also has the inhibit time (sub 3) and the event timer (sub 5); sub 4 is absent.
        string eds = Eds(0x2B, "ProductName=Remote\nNrOfTXPDO=1\n[OptionalObjects]\nSupportedObjects=1\n1=0x1800\n[1800]\nParameterName=TPDO1\n" +
            "ObjectType=0x9\nSubNumber=5\n" + EdsObject("1800sub0", "Count", "0x0005", "ro", "5") + EdsObject("1800sub1", "COB-ID", "0x0007", "rw", "$NODEID+0x180") +
            EdsObject("1800sub2", "Transmission type", "0x0005", "rw", "255") + EdsObject("1800sub3", "Inhibit time", "0x0006", "rw", "0") +
            EdsObject("1800sub5", "Event timer", "0x0006", "rw", "0"));
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            eds }, (handle, devices) =>
        {
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            SaveFirstPdo(handle, devices[2]);
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                ((TabControl)frame.Control).SelectedIndex = 1;
                // The page may hold more than one _PDOView; the one that already has a row lists
                // the saved PDO.
                var rows = frame.Pages[1].Control.Controls.Find("_PDOView", true).OfType<ListView>().Single(view => view.Items.Count > 0);
                rows.Items[0].Selected = true;
                var offered = new System.Collections.Generic.List<bool>();
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.PDOPropertiesForm>(dialog =>
                {
                    Func<string, Control> find = name => dialog.Controls.Find(name, true).Single();
                    // A COB-ID outside the PDO range leaves no OK to press; a formula in range does.
                    find("_tbCOBID").Text = "16#701";
                    offered.Add(find("_btOK").Enabled);
                    find("_tbCOBID").Text = "$NODEID+16#280";
                    offered.Add(find("_btOK").Enabled);
                    // Transmission type 254 and the times 20 and 100 are expected back after
                    // saving as TransmissionType, InhibitTime and EventTime.
                    PickTransmissionType(dialog, "254");
                    ((NumericUpDown)find("_numInhibitTime")).Value = 20;
                    ((NumericUpDown)find("_numEventTime")).Value = 100;
                }))
                    Click(rows.Parent, "_toolStrip", "_btEdit");
                Assert.Equal(new[] { false, true }, offered);
                frame.Save(true);
            });
            var pdo = config.CreatePDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2])).LoadPDOs(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RxPDO).Single();
            // The formula is kept as typed, and CANID 16#281 is its value for this device.
            Assert.Equal(new object[] { (ushort)254, 20u, 100u, 0x281u, "$NODEID+16#280" },
                new object[] { pdo.TransmissionType, pdo.InhibitTime, pdo.EventTime, pdo.COBID.CANID, pdo.COBID.COBIDFormula });
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void RemoteDevicePdoPage_AddsAPdoOfTheEdsThroughTheAddDialogIntoTheDevice_RefusingMorePdosThanTheDeviceSupports()
    {
        StartNotifications();
        // The device offers two receive PDOs in its EDS but supports one (NrOfRXPDO, parameter 4).
        Func<int, string> rpdo = n => "[140" + n + "]\nParameterName=RPDO" + (n + 1) + "\nObjectType=0x9\nSubNumber=3\n" + EdsObject("140" + n + "sub0", "Count", "0x0005", "ro", "2") +
            EdsObject("140" + n + "sub1", "COB-ID", "0x0007", "rw", "$NODEID+0x" + (n + 2) + "00") + EdsObject("140" + n + "sub2", "Transmission type", "0x0005", "rw", "255");
        // rpdo(n) writes section 140n, named RPDO(n+1), with COB-ID $NODEID+0x(n+2)00, so 16#1400
        // gets $NODEID+0x200 and 16#1401 gets $NODEID+0x300; the manager's connector here is of
        // module type 15.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", NodeId(1).Replace("'1'", "'288'"))),
            Eds(0x2B, "ProductName=Remote\nNrOfRXPDO=1\n[OptionalObjects]\nSupportedObjects=2\n1=0x1400\n2=0x1401\n" + rpdo(0) + rpdo(1)) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                ((TabControl)frame.Control).SelectedIndex = 1;
                // The page has one PDO editor per direction; the one whose PDOType is RPDO holds
                // the add button used here.
                var rpdos = frame.Pages[1].Control.Controls.Find("PDOEditorControl", true).OfType<PELTELOR.ElreVia.DeviceEditorCANbus.Controls.PDOEditorControl>()
                    .Single(editor => editor.PDOType == PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.RPDO);
                var offered = new System.Collections.Generic.List<bool>();
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.Controls.AddPDOForm>(dialog =>
                {
                    var view = dialog.Controls.Find("_PDOView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    var ok = dialog.Controls.Find("_btOK", true).Single();
                    // Both offered PDOs are more than the one free slot; the second alone fits.
                    foreach (int row in new[] { 1, 0 })
                    {
                        // Row 1 alone enables OK; adding row 0 makes two, more than NrOfRXPDO=1
                        // allows; deselecting row 0 leaves row 1, 16#1401, to be added.
                        view.Nodes[row].Selected = true;
                        offered.Add(ok.Enabled);
                    }
                    view.Nodes[0].Selected = false;
                    offered.Add(ok.Enabled);
                }))
                    Click(rpdos, "_toolStrip", "_btAddPDO");
                Assert.Equal(new[] { true, false, true }, offered);
                frame.Save(true);
            });
            // The added PDO takes its COB-ID from the EDS formula with the device's node.
            var pdo = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance.CreatePDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2]))
                .LoadPDOs(PELTELOR.ElreVia.DeviceEditorCANbus.PDOType.TxPDO).Single();
            // Loaded as TxPDO, the manager's side of the device's receive PDO; 16#302 is the value
            // of $NODEID+0x300 for this device.
            Assert.Equal(new object[] { 0x1401u, "RPDO2", 0x302u }, new object[] { pdo.CommunicationIndex, pdo.Name, pdo.COBID.CANID });
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void RemoteDeviceSdoPage_AddsAnSdoForAnObjectOfTheEdsThroughItsDialogAndSavesItsEditedValue_RefusingAValueOutsideTheObjectsType()
    {
        StartNotifications();
        // One writable object Mode at 16#2000 of EDS data type 0x0005, an unsigned 8-bit value, so
        // 300 lies beyond 255 while 16#2A, which is 42, fits.
        string eds = Eds(0x2B, "ProductName=Remote\n[ManufacturerObjects]\nSupportedObjects=1\n1=0x2000\n" + EdsObject("2000", "Mode", "0x0005", "rw", "0"));
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", NodeId(1).Replace("'1'", "'288'"))),
            eds }, (handle, devices) =>
        {
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                ((TabControl)frame.Control).SelectedIndex = 2;
                // The SDO page is the third page; its tab is selected before the page is used.
                var page = frame.Pages[2].Control;
                var seen = new System.Collections.Generic.List<string>();
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.RemoteDeviceSDOSelect>(dialog =>
                {
                    // Picking the EDS's writable object takes its index and name; a value beyond its 8 bits is refused.
                    dialog.Controls.Find("_parametersTree", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Nodes.Single().Selected = true;
                    var value = dialog.Controls.Find("_tbValue", true).Single();
                    var ok = dialog.Controls.Find("_btOK", true).Single();
                    foreach (string text in new[] { "300", "16#2A" })
                    {
                        value.Text = text;
                        // Each entry records the name field filled in from the picked object and
                        // whether OK is enabled for the value just typed.
                        seen.Add(dialog.Controls.Find("_tbName", true).Single().Text + " " + ok.Enabled);
                    }
                }))
                    Click(page, "_toolStrip", "_btNew");
                // The added SDO is selected; its edit dialog shows its value, which is changed.
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.RemoteDeviceSDOSelect>(dialog =>
                {
                    var value = dialog.Controls.Find("_tbValue", true).Single();
                    // The edit dialog shows the stored 16#2A; 7 replaces it and is expected back
                    // after Save.
                    seen.Add(value.Text);
                    value.Text = "7";
                }))
                    Click(page, "_toolStrip", "_btEdit");
                Assert.Equal(new[] { "Mode False", "Mode True", "16#2A" }, seen);
                frame.Save(true);
            });
            var sdo = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance.CreateSDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2]))
                .LoadSDOs().Single(read => read.Index == 0x2000);
            // Sub-index 0 because the picked object is a plain variable.
            Assert.Equal(new object[] { (ushort)0, "Mode", "7" }, new object[] { sdo.SubIndex, sdo.Name, sdo.Value });
        }, new[] { -1, 0, 1 });
    }

    // The local types of a remote device's PDO communication parameter.
    private static string WithPdoTypes(string description) => description.Replace("</Types>", Struct("Struct_PDOParameterAvailable", "PDOInhibitTimeAvailable:BOOL PDOEventTimerAvailable:BOOL") +
        Struct("Struct_PDOCommunicationParameter", "COBID:UDINT TransmissionType:USINT EventTimer:UINT InhibitTime:UINT").Replace("</StructType>",
        "<Component identifier='PDOParameterAvailable' type='localTypes:Struct_PDOParameterAvailable'/></StructType>") + "</Types>");

    /// <summary>
    /// Process-wide: once the notification instances have been requested it stays true, so later
    /// calls skip the lookups.
    /// </summary>
    private static bool s_bStarted;

    // The device notifications are system instances that the program creates and starts once.
    private static void StartNotifications()
    {
        if (!s_bStarted)
        {
            // Requesting the system instances is what creates them; the returned objects are not
            // needed.
            Get<PELTELOR.ElreVia.DeviceEditorCANbusDevice.ICANDeviceNotification>();
            Get<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
            s_bStarted = true;
        }
    }

    // Answers the first dialog of the kind given that the code shows (modally) and closes it with the result given.
    private static System.Windows.Forms.Timer Answer<TForm>(Action<TForm> answer, DialogResult result = DialogResult.OK) where TForm : Form
    {
        // A Windows Forms timer ticks on the UI thread only while a message loop runs, which here
        // is the modal loop of the dialog that the caller's click shows; it polls every 50 ms.
        var timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            // Open forms are searched by type, so the first open form of TForm is answered,
            // including one that was already open before the click.
            var dialog = Application.OpenForms.OfType<TForm>().FirstOrDefault();
            if (dialog != null)
            {
                // Stopped before the callback runs, because a callback that opens another modal
                // dialog runs a nested message loop in which this timer would otherwise tick again
                // and answer the same form twice.
                timer.Stop();
                answer(dialog);
                // Setting DialogResult on a modally shown form closes it and makes ShowDialog
                // return that result, OK unless the caller passes another.
                dialog.DialogResult = result;
            }
        };
        timer.Start();
        // The caller disposes the timer through using once its click returns, so a dialog that
        // never appears leaves no timer ticking into the next fact.
        return timer;
    }

    /// <summary>
    /// Finds the single ToolStrip of that name below the control and clicks its item by name;
    /// Items[name] gives null for an unknown item, which makes the call throw.
    /// </summary>
    private static void Click(Control control, string toolStrip, string button) =>
        control.Controls.Find(toolStrip, true).OfType<ToolStrip>().Single().Items[button].PerformClick();

    // Shows the editor of a local device of configuration version 3.5.4.0 and hands its frame and object dictionary to the test.
    private static void ShownLocalDevice(Action<HostDeviceEditorFrame, CANObjectDictionary> test) =>
        ShownDevice(Device(17, "Local Device", Connector(17, "child", ConfigVersion353)), test);

    // Shows the editor of a device of the description given and hands its frame and object dictionary to the test.
    private static void ShownDevice(string description, Action<HostDeviceEditorFrame, CANObjectDictionary> test)
    {
        // The single device sits at the root; the dictionary handed on is that of the frame's one
        // local-device editor, live while the form is shown.
        WithDevices(new[] { description }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            Shown(frame, () => test(frame, frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD));
        });
    }

    // Adds the transmit PDO 16#1801 through the add dialog of the PDO page, which the frame then shows, and hands back the page's transmit PDO editor.
    private static Control AddTransmitPdo(HostDeviceEditorFrame frame)
    {
        ((TabControl)frame.Control).SelectedIndex = 2;
        // The third tab holds the PDO page; selecting it first makes the page fill its lists
        // before the add button is clicked.
        var tpdos = frame.Pages[2].Control.Controls.Find("_TPDOEditor", true).Single();
        // The add dialog's single ListView tags each item with a PDOObject; First throws unless
        // the dialog offers 16#1801, whose item is ticked.
        using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.AddPDOForm>(dialog => dialog.Controls.OfType<ListView>().Single().Items
            .Cast<ListViewItem>().First(item => ((PDOObject)item.Tag).uiIndex == 0x1801).Checked = true))
            Click(tpdos, "_toolStrip", "_btAddPDO");
        return tpdos;
    }

    // Adds the first SRDO that the add dialog of the SRDO page offers as a receive SRDO and hands back the page's receive SRDO editor.
    private static Control AddReceiveSrdo(HostDeviceEditorFrame frame)
    {
        ((TabControl)frame.Control).SelectedIndex = 1;
        // The second tab is the SRDO page; Nodes[0] is the first SRDO the add dialog offers.
        var editor = frame.Pages[1].Control.Controls.Find("_RSRDOEditor", true).Single();
        using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms.AddSRDOForm>(dialog =>
            dialog.Controls.Find("_SRDOView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Nodes[0].Selected = true))
            Click(editor, "_toolStrip", "_btAddSRDO");
        return editor;
    }

    // Adds the object Speed (16#2000) to the dictionary and maps it into the transmit PDO 16#1801 added through the PDO page; hands back the
    // page's transmit PDO editor and its rows.
    private static ListView MapSpeedIntoATransmitPdo(HostDeviceEditorFrame frame, CANObjectDictionary od, out Control tpdos)
    {
        // Speed is UNSIGNED16, 16 bits, which the next fact sees as the mapping entry 0x20000010:
        // index 16#2000, sub 0, length 16#10.
        var speed = od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW, ObjectOwner.User);
        // The page fills its lists when the frame shows its tab.
        tpdos = AddTransmitPdo(frame);
        // The added PDO is selected; the mapping dialog lists the dictionary's mappable objects.
        using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.AddPDOMappingForm>(dialog => dialog.SelectObjects(new System.Collections.Generic.List<IODObject> { speed })))
            Click(tpdos, "_toolStrip", "_btAddMapping");
        // The transmit editor's PDO list, holding the PDO row and one row per mapping.
        return (ListView)tpdos.Controls.Find("_PDOView", true).Single();
    }

    [Fact]
    public void PdoPage_AddsATransmitPdoAndMapsAnObjectOfTheDictionaryIntoIt()
    {
        ShownLocalDevice((frame, od) =>
        {
            var rows = MapSpeedIntoATransmitPdo(frame, od, out _);
            // The PDO row comes first, followed by its mapping row Speed.
            Assert.Equal(new[] { "16#1801: Transmit PDO Communication Parameter", "Speed" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text).ToArray());
            // 16#1A01 is the mapping object of 16#1801: sub 0 counts one entry and sub 1 holds
            // 0x20000010.
            Assert.Equal(new[] { "0x01", "0x20000010" }, new[] { od.GetObject(0x1A01, 0), od.GetObject(0x1A01, 1) }.Select(obj => ((ISimpleObject)obj).DefaultValue).ToArray());
        });
    }

    [Fact]
    public void PdoPage_DeletesAPdoSelectedTogetherWithItsMapping()
    {
        ShownLocalDevice((frame, od) =>
        {
            var rows = MapSpeedIntoATransmitPdo(frame, od, out Control tpdos);
            // The PDO row and its mapping row, both selected, are deleted together; the PDO's objects leave the dictionary.
            foreach (ListViewItem row in rows.Items)
                row.Selected = true;
            Click(tpdos, "_toolStrip", "_btDelete");
            Assert.Empty(rows.Items);
            // GetObject gives null for an index no longer in the dictionary; both the
            // communication object 16#1801 and its mapping 16#1A01 are gone.
            Assert.Equal(new IODObject[] { null, null }, new[] { od.GetObject(0x1801), od.GetObject(0x1A01) });
        });
    }

    [Fact]
    public void PdoPage_PropertiesDialogWritesTheTransmissionTypeEventTimeAndCobIdFormulaIntoTheDictionary_RefusingAFormulaThatDoesNotParse()
    {
        ShownLocalDevice((frame, od) =>
        {
            var tpdos = AddTransmitPdo(frame);
            var rows = (ListView)tpdos.Controls.Find("_PDOView", true).Single();
            // The PDO row is the first item; selecting it gives _btEdit its target.
            rows.Items[0].Selected = true;
            var offered = new System.Collections.Generic.List<bool>();
            using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.PDO.PDOPropertiesForm>(dialog =>
            {
                Func<string, Control> find = name => dialog.Controls.Find(name, true).Single();
                // A formula that doesn't parse leaves no OK to press; a COB-ID outside the PDO range is only warned of.
                find("_tbCOBID").Text = "$NODEID+";
                offered.Add(find("_btOK").Enabled);
                find("_tbCOBID").Text = "16#701";
                offered.Add(find("_btOK").Enabled);
                // This formula parses and is in range; it is stored in the dictionary's notation,
                // $NODEID+0x300.
                find("_tbCOBID").Text = "$NODEID+16#300";
                PickTransmissionType(dialog, "254");
                ((NumericUpDown)find("_numEventTime")).Value = 100;
            }))
                Click(tpdos, "_toolStrip", "_btEdit");
            Assert.Equal(new[] { false, true }, offered);
            // Subs 1, 2 and 5 of 16#1801 hold COB-ID, transmission type and event timer: 254 is
            // 0xFE and 100 is 0x64.
            Assert.Equal(new[] { "$NODEID+0x300", "0xFE", "0x64" }, new byte[] { 1, 2, 5 }.Select(sub => ((ISimpleObject)od.GetObject(0x1801, sub)).DefaultValue).ToArray());
        });
    }

    [Fact]
    public void ExtendedErrorProvider_AnErrorClearedWithAnEmptyTextLeavesNoErrorBesideTheWarningStoredUnderIt()
    {
        using (var box = new TextBox())
        using (var provider = new PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedErrorProvider())
        {
            // A warning and an error are set on the same control; clearing the error must leave
            // GetError empty while the warning stays set.
            provider.SetWarning(box, "Outside the range");
            provider.SetError(box, "Invalid value");
            provider.SetError(box, "");
            Assert.Equal("", provider.GetError(box));
        }
    }

    [Fact]
    public void ObjectDictionaryPage_AddsAnObjectClonesItAndAsksBeforeReplacingOne()
    {
        ShownLocalDevice((frame, od) =>
        {
            ((TabControl)frame.Control).SelectedIndex = 1;
            // The object dictionary view on the second page; its tool strip is named toolStrip1,
            // not _toolStrip as on the PDO pages.
            var view = (PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.ODView)frame.Pages[1].Control.Controls.Find("_ODView", true).Single();
            // The add dialog stays open; it adds an object at the index typed in.
            Click(view, "toolStrip1", "_btAddObject");
            // The add dialog is modeless, so no Answer timer is used: it is found among the open
            // forms right after the click and closed by the fact.
            var add = Application.OpenForms.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormAddODObject>().Single();
            ((NumericUpDown)add.Controls.Find("_numIndex", true).Single()).Value = 0x2000;
            ((Button)add.Controls.Find("_btAdd", true).Single()).PerformClick();
            add.Close();
            // An object added through the dialog belongs to the user.
            Assert.Equal(ObjectOwner.User, od.GetObject(0x2000).Owner);
            // The selected object is cloned to the next two indices.
            view.SelectObject(0x2000, -1);
            // A count of 2 copies 16#2000 to the next two indices.
            using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormCloneObject>(dialog => ((NumericUpDown)dialog.Controls.Find("_numCount", true).Single()).Value = 2))
                Click(view, "toolStrip1", "_btClone");
            Assert.Equal(new uint[] { 0x2000, 0x2001, 0x2002 }, od.Where(obj => obj.Index >= 0x2000).Select(obj => obj.Index).ToArray());
            // Cloning onto an index in use asks first; declined, the object there stays.
            od.GetObject(0x2001).Owner = ObjectOwner.EDS;
            // Giving 16#2001 the EDS owner lets the fact tell afterwards whether it was replaced.
            // The second clone keeps the dialog's defaults and meets an index in use, raising the
            // conflict form, whose label is kept and which is answered No.
            string question = null;
            using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormCloneObject>(dialog => { }))
            using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormConflictedObject>(dialog => question = dialog.Controls.Find("_lbMessageLabel", true).Single().Text, DialogResult.No))
                Click(view, "toolStrip1", "_btClone");
            Assert.Equal("Object replacing question", question);
            Assert.Equal(ObjectOwner.EDS, od.GetObject(0x2001).Owner);
        });
    }

    [Fact]
    public void ObjectDictionaryPage_AddsSubObjectsAfterTheLastOneAndCountsThemInSubIndex0()
    {
        ShownLocalDevice((frame, od) =>
        {
            // Sub 0 starts at 0x1 for one sub-object, Max at sub 1; the page is expected to raise
            // sub 0 to 0x3 after two more are added.
            var limits = od.AddStructuredObject("Limits", 0x2100, ObjectTypes.RECORD, ObjectOwner.User);
            limits.SubObjectList.AddSubObject(0, "Count", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO).DefaultValue = "0x1";
            limits.SubObjectList.AddSubObject(1, "Max", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW);
            ((TabControl)frame.Control).SelectedIndex = 1;
            var view = (PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.ODView)frame.Pages[1].Control.Controls.Find("_ODView", true).Single();
            view.SelectObject(0x2100, -1);
            // The dialog offers the sub-index after the last one; two sub-objects are added from there.
            decimal offered = -1;
            using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.FormAddSubObject>(dialog =>
            {
                offered = ((NumericUpDown)dialog.Controls.Find("_numSubindex", true).Single()).Value;
                ((NumericUpDown)dialog.Controls.Find("_numSubCount", true).Single()).Value = 2;
            }))
                Click(view, "toolStrip1", "_btAddSubObject");
            Assert.Equal(2, offered);
            // The list is expected in sub-index order 0 to 3 after the additions at 2 and 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, limits.SubObjectList.Cast<IODObject>().Select(sub => sub.SubIndex).ToArray());
            Assert.Equal("0x3", ((ISimpleObject)od.GetObject(0x2100, 0)).DefaultValue);
        });
    }

    [Fact]
    public void ObjectDictionaryPage_CheckPutsTheFaultsTheEdsCheckerFindsWithTheirObjectIntoTheEdsCheckCategory()
    {
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)) }, (handle, devices) =>
        {
            // The checker (CANopenEDSTools/CANchkEDS.exe) is started with the frame's active view as its dialogs' parent.
            var engine = (HostEngine)Get<IEngine>();
            // The checker takes the engine's frame as its dialogs' parent, so a frame is put in
            // place when the engine has none, and the old value is restored in finally.
            var oldFrame = engine.Frame;
            engine.Frame = oldFrame ?? new PELTELOR.ElreVia.Core.Views.HostFrame();
            // The editor opens in the engine's frame itself here, unlike Open, so that frame can
            // close the view afterwards.
            var frame = (HostDeviceEditorFrame)engine.Frame.OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, devices[0]), Guid.Empty, null);
            try
            {
                Shown(frame, () =>
                {
                    var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
                    od.AddSimpleObject("Device Type", 0x1000, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x191";
                    od.AddSimpleObject("Error Register", 0x1001, ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x0";
                    var speed = od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW, ObjectOwner.User);
                    // The default 0x200 above the high limit 0x100 gives the second fault; 16#1018
                    // is absent from the dictionary, which gives the first.
                    speed.DefaultValue = "0x200";
                    speed.ObjectRange = new ObjectLimits("0x0", "0x100");
                    ((TabControl)frame.Control).SelectedIndex = 1;
                    Click(frame.Pages[1].Control.Controls.Find("_ODView", true).Single(), "toolStrip1", "_btCheckOD");
                    // The identity object is missing and the default value lies above the high limit; each message names its object.
                    var storage = Get<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
                    // The category is found by its display text, EDS Check.
                    var messages = storage.GetMessages(storage.Categories.Single(category => category.Text == "EDS Check"));
                    Assert.Equal(new[] { "[1018] Mandatory object is missing", "[2000] DefaultValue 0x200 is outside LowLimit 0x0 and HighLimit 0x100" }, messages.Select(message => message.Text).ToArray());
                    Assert.Equal(new long[] { 0x1018FFF, 0x2000FFF }, messages.Select(message => message.Position).ToArray());
                });
            }
            finally
            {
                // The view is closed through the same frame before the old frame comes back.
                engine.Frame.CloseView(frame);
                engine.Frame = oldFrame;
            }
        });
    }

    [Fact]
    public void EdsImport_AnAddedLocalDeviceTakesTheObjectsOfItsEdsFile()
    {
        StartNotifications();
        // The path is picked before any device exists; the first WithDevices exports the
        // dictionary there, and both later runs read it.
        string eds = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".eds");
        WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            PageNames(frame);
            var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
            od.AddSimpleObject("Device Type", 0x1000, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO, ObjectOwner.EDS).DefaultValue = "0x191";
            od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.UNSIGNED16, AccessTypes.ACCESS_RW, ObjectOwner.User).DefaultValue = "0x10";
            var limits = od.AddStructuredObject("Limits", 0x2100, ObjectTypes.RECORD, ObjectOwner.User);
            limits.SubObjectList.AddSubObject(0, "Count", ObjectTypes.VAR, DataTypes.UNSIGNED8, AccessTypes.ACCESS_RO).DefaultValue = "1";
            limits.SubObjectList.AddSubObject(1, "Max", ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RW).DefaultValue = "0x64";
            // Export writes the dictionary as an EDS file with the given vendor and product names;
            // Speed, UNSIGNED16, goes in with DataType=0x0006, as the builder fact above also
            // shows.
            Assert.True(od.Export(eds, "Maker", "Local Device", false));
        });
        // The host raises ObjectAdded; the device notification fills the new device's dictionary from its EDS file. An entry of a
        // data type that no object may have is left out, the rest is read.
        string bad = eds + ".bad.eds";
        // Only Speed has data type 0x0006 (the others are UNSIGNED32 and UNSIGNED8), so only its
        // entry turns invalid, and the bad copy's import keeps 16#1000 and 16#2100 without
        // 16#2000.
        File.WriteAllText(bad, File.ReadAllText(eds).Replace("DataType=0x0006", "DataType=0x00FF"));
        foreach (var file in new[] { eds, bad })
            WithDevices(new[] { WithEds(Device(17, "Imported Device", Connector(17, "child", ConfigVersion353)), file) }, (handle, devices) =>
            {
                var frame = Open(handle, devices[0]);
                PageNames(frame);
                var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
                Assert.Equal(file == eds ? new uint[] { 0x1000, 0x2000, 0x2100 } : new uint[] { 0x1000, 0x2100 }, od.Select(obj => obj.Index).ToArray());
                var max = (ISimpleObject)od.GetObject(0x2100, 1);
                // Max of the record comes through both imports with its name, type and default.
                Assert.Equal(new object[] { "Max", DataTypes.UNSIGNED32, "0x64" }, new object[] { max.ParameterName, max.DataType, max.DefaultValue });
            });
    }

    /// <summary>
    /// Calls the protected Control.OnClick through reflection on the single control of that name
    /// below the page, raising its Click handlers from code; used for buttons that are not tool
    /// strip items.
    /// </summary>
    private static void Press(Control page, string button) =>
        typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page.Controls.Find(button, true).Single(), new object[] { EventArgs.Empty });

    [Fact]
    public void StatusPageOnlineServices_ReadAndWriteSdosAndSendNmtToTheNodeWhileLoggedIn()
    {
        StartNotifications();
        // The remote device from the EDS is Device3; parents {-1, 0, 1, 2} chain controller, bus,
        // manager and remote device.
        WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            Eds(0x2B, "ProductName=Remote\n") }, (handle, devices) =>
        {
            // The manager came in as a DTM (the host's FDT import marks it so).
            var manager = Get<IObjectManager>().GetObjectToModify(handle, devices[2]);
            ((IDeviceObject)manager.Object).Attributes["dtmType"] = "Device";
            ((IDeviceObject)manager.Object).Attributes["dtmProgID"] = "Maker.Dtm";
            // The two attributes are written into the manager's modifiable copy and stored before
            // the remote device's frame opens.
            Get<IObjectManager>().SetObject(manager, true, null);
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[3]).Object).Connectors.Cast<IConnector>().Single(c => c.ConnectorRole == ConnectorRole.Child);
            // The node id is read as text from parameter 1 of the remote device's child connector;
            // the controller's node table is addressed by it.
            byte node = byte.Parse(connector.HostParameterSet.GetParameter(1).Value);
            var frame = Open(handle, devices[3]);
            Shown(frame, () =>
            {
                // The online services are allowed in expert mode: the user ticks the expert box on the remote-device page and saves.
                ((CheckBox)frame.Pages.Single(p => p.PageName == "Remote device editor page name").Control.Controls.Find("_ckbExpert", true).Single()).Checked = true;
                frame.Save(true);
                // The device editor's status page shows the control the CANopen status factory gives.
                var page = frame.Pages.Single(p => p.PageName == "Status").Control;
                var result = page.Controls.Find("_tbSDOResult", true).Single();
                Func<string, PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl> field = name => page.Controls.Find(name, true).OfType<PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl>().Single();
                // The online device of the controller (devices[0]) holds the CANopen nodes whose
                // objects the SDO services read and write.
                var nodes = ((PELTELOR.ElreVia.Core.Online.HostOnlineDevice)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetOnlineDevice(devices[0])).CANopenNodes;
                // 16#2A1 goes in as four little-endian bytes; read back it shows as 673= 16#2A1.
                nodes.SetObject(node, 0x1018, 1, BitConverter.GetBytes(0x2A1u));
                field("_numSdoIndex").Value = 0x1018;
                field("_numSdoSubIndex").Value = 1;
                var engine = (HostEngine)Get<IEngine>();
                // The engine frame is swapped in as in the EDS check fact and restored after the
                // logout.
                var oldFrame = engine.Frame;
                engine.Frame = oldFrame ?? new PELTELOR.ElreVia.Core.Views.HostFrame();
                var app = (PELTELOR.ElreVia.Core.Online.HostOnlineApplication)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetApplication(Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
                try
                {
                    // Offline the controller doesn't answer.
                    Press(page, "_btReadSdo");
                    Assert.Equal("", result.Text);
                    ((ICommandManager2)Get<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "Device0.Application");
                    Press(page, "_btReadSdo");
                    Assert.Equal("673= 16#2A1", result.Text);
                    field("_numSdoIndex").Value = 0x2000;
                    field("_numSdoSubIndex").Value = 0;
                    field("_numBitLength").Value = 16;
                    // 16#1234 over 16 bits is written as the two bytes 34 12, low byte first, and
                    // reads back as 4660.
                    field("_numSdoDataHex").Value = 0x1234;
                    Press(page, "_btWriteSdo");
                    Assert.Equal(new byte[] { 0x34, 0x12 }, nodes.GetObject(node, 0x2000, 0));
                    Press(page, "_btReadSdo");
                    Assert.Equal("4660= 16#1234", result.Text);
                    // An object the node lacks gives its abort code.
                    field("_numSdoIndex").Value = 0x3000;
                    Press(page, "_btReadSdo");
                    // Index 16#3000 was never set on the node, so the read gives an abort code
                    // instead of a value.
                    Assert.Contains("6020000", result.Text);
                    Press(page, "_btStop");
                    // The stop and start buttons send NMT commands that the node table records per
                    // node.
                    Assert.Equal(1, nodes.NmtCommands[node]);
                    Press(page, "_btStart");
                    Assert.Equal(0, nodes.NmtCommands[node]);
                }
                finally
                {
                    app.Logout();
                    engine.Frame = oldFrame;
                }
            });
        }, new[] { -1, 0, 1, 2 });
    }

    // From the program's start: a script imports a remote device's EDS through the host's CANopen converter, adds a manager below a
    // controller whose bus holds three nodes that tell their identity, logs in and runs the host's scan command on the manager twice.
    [Fact]
    public void ScanCommand_FromTheProgramsStart_AddsTheNodesOnTheBusThatHaveADescriptionAndAreNotInTheProjectUnderUniqueNamesWithTheirNodeIds()
    {
        // An EDS with vendor 0x1A, which Eds always writes, and product 0x5CA; the script imports
        // it through the converter GUID.
        string eds = Eds(0x5CA, "ProductName=Valve\n");
        // No extra descriptions, so the project holds only Plc, Bus and Manager. The steps fill
        // the controller's node table: nodes 7 and 8 answer 16#1018 subs 1 and 2 with 0x1A and
        // 0x5CA, node 9 only sub 1 with 0x99; after login the scan runs twice. Each child's name
        // and parameter 1 value are written back.
        string[] devices = RunFromStart("scan", new string[0], "import clr\nclr.AddReference('Product')\nfrom System import Guid, BitConverter\n" +
            "from PELTELOR.ElreVia.Core.Components import ComponentManager\nfrom PELTELOR.ElreVia.Core.Online import IOnlineManager\n" +
            "device_repository.import_device(r'" + eds + "', device_repository.sources[0], Guid('" + EdsConverter + "'))\n",
            "nodes = ComponentManager.Singleton.GetSystemInstance[IOnlineManager]().GetOnlineDevice(p.find('Plc')[0].guid).CANopenNodes\n" +
            "for node, sub, value in ((7, 1, 0x1A), (7, 2, 0x5CA), (8, 1, 0x1A), (8, 2, 0x5CA), (9, 1, 0x99)): nodes.SetObject(node, 0x1018, sub, BitConverter.GetBytes(value))\n" +
            "online.create_online_application(p.active_application).login(OnlineChangeOption.Never, False)\n" +
            "manager = p.find('Manager', True)[0]\n" +
            "for i in range(2): system.commands['device', 'scan'].execute(str(p.handle), str(manager.guid))\n",
            "c.get_name(False) + ' ' + c.connectors[0].host_parameters.by_id(1).value for c in manager.get_children(False)");
        // Nodes 7 and 8 (the EDS's vendor and product) are added once, each under its own name, with their node ids; node 9 has no description.
        Assert.Equal(new[] { "Valve 7", "Valve1 8" }, devices);
    }

    // A DTM (not rebuilt) that keeps the answers its communication sends it.
    private class Dtm : PELTELOR.ElreVia.FdtCommunicationManager.IFdtComServiceCallback
    {
        /// <summary>
        /// A blocking queue, so a fact can wait up to a timeout for the next response with TryTake.
        /// </summary>
        public readonly System.Collections.Concurrent.BlockingCollection<string> Answers = new System.Collections.Concurrent.BlockingCollection<string>();
        /// <summary>
        /// Every callback queues its response text, and an abort queues the word abort, so all
        /// outcomes come out of one queue in arrival order.
        /// </summary>
        public void ConnectResponse(string invokeId, string response) => Answers.Add(response);
        public void DisconnectResponse(string invokeId, string response) => Answers.Add(response);
        public void TransactionResponse(string invokeId, string response) => Answers.Add(response);
        public void TransactionAbort(string communicationReference) => Answers.Add("abort");
    }

    // The service refuses a request while it still finishes the one before (it answers first): the DTM sends it again.
    private static bool Send(PELTELOR.ElreVia.FdtCommunicationManager.IFdtComService service, string frame) =>
        System.Threading.SpinWait.SpinUntil(() => service.TransactionRequest(Guid.NewGuid().ToString(), frame), 5000);

    // Connects a DTM through the manager of a controller's bus (node 7 telling its identity, 16#1018 sub 1), while logged in, with the connect
    // request given; hands the bus's nodes, the DTM and the service to the test.
    private static void WithDtmConnected(string request, Action<PELTELOR.ElreVia.Core.Online.HostCANopenNodes, Dtm, PELTELOR.ElreVia.FdtCommunicationManager.IFdtComService> test)
    {
        // Controller, bus and manager are chained by parents {-1, 0, 1}; node 7 of the
        // controller's node table gets 16#1018 sub 1 before the login.
        WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))) }, (handle, devices) =>
        {
            var nodes = ((PELTELOR.ElreVia.Core.Online.HostOnlineDevice)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetOnlineDevice(devices[0])).CANopenNodes;
            nodes.SetObject(7, 0x1018, 1, BitConverter.GetBytes(0x2A1u));
            ((ICommandManager2)Get<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "Device0.Application");
            var app = (PELTELOR.ElreVia.Core.Online.HostOnlineApplication)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetApplication(Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
            try
            {
                // The DTM exists before Connect so its callbacks catch the connect response, which
                // each fact takes first.
                var dtm = new Dtm();
                var manager = (IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object;
                // Connect gets the manager object, the callback, a new invoke id and the request
                // XML, and returns the service the fact sends frames on.
                test(nodes, dtm, PELTELOR.ElreVia.FdtCommunicationManager.HostFdtCommunicationManager.Connect(manager, dtm, Guid.NewGuid().ToString(), request));
            }
            finally
            {
                app.Logout();
            }
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void FdtService_ConnectsADtmThroughTheManagerAndAnswersItsSdoUploadFromTheNode()
    {
        WithDtmConnected("<FDT><ConnectRequest nodeID='7'/></FDT>", (nodes, dtm, service) =>
        {
            // The connect response is the first answer; SDO frames give the index in decimal, 4120
            // being 16#1018 and 8192 being 16#2000.
            Assert.Equal("CANopenFDTService", service.GetType().Name);
            string answer;
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("<ConnectResponse communicationReference=", answer);
            Assert.True(Send(service, "<FDT xmlns:fdt='x'><SDOUploadRequest fdt:nodeId='7' index='4120' subIndex='1'/></FDT>"));
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("<SDOUploadResponse ", answer);
            // A1020000 is 16#2A1 as four little-endian bytes, the value stored on node 7.
            Assert.Contains("<fdt:CommunicationData byteArray=\"A1020000\" />", answer);
            // A value longer than one packet (255 bytes) goes in several and comes back whole.
            string hex = string.Concat(Enumerable.Range(0, 300).Select(i => (i % 256).ToString("X2")));
            // hex holds 300 bytes counting 00 to FF and then 00 to 2B, more than one 255-byte
            // packet.
            Assert.True(Send(service, "<FDT xmlns:fdt='x'><SDODownloadRequest fdt:nodeId='7' index='8192' subIndex='0'><fdt:CommunicationData byteArray='" + hex + "'/></SDODownloadRequest></FDT>"));
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("<SDODownloadResponse ", answer);
            Assert.Equal(300, nodes.GetObject(7, 0x2000, 0).Length);
            Assert.True(Send(service, "<FDT xmlns:fdt='x'><SDOUploadRequest fdt:nodeId='7' index='8192' subIndex='0'/></FDT>"));
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("byteArray=\"" + hex + "\"", answer);
        });
    }

    [Fact]
    public void FdtService_SendsTheEmergencyMessagesOfTheNodeToTheDtmThatSubscribed()
    {
        // emcyCANId 135 is 16#87, which is 16#80 plus node 7.
        WithDtmConnected("<FDT><ConnectRequest nodeID='7' emcyCANId='135'/></FDT>", (nodes, dtm, service) =>
        {
            string answer;
            // The connect response is taken and dropped.
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            // A frame with an SDO request and a subscription gets both answers.
            Assert.True(Send(service, "<FDT xmlns:fdt='x'><SDOUploadRequest fdt:nodeId='7' index='4120' subIndex='1'/><SubscribeRequest/></FDT>"));
            // One answer for the upload and one for the subscription; the second taken is expected
            // to be the subscribe response.
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("<SubscribeResponse ", answer);
            // Each message goes to the DTM as it came; the subscription is renewed after each.
            foreach (ushort code in new ushort[] { 0x8110, 0x2310 })
            {
                // Error code, register 16#11 and five manufacturer bytes; the answer shows the
                // code in decimal, the register as 17 and the bytes as 01020304AB.
                nodes.SendEmergency(7, code, 0x11, new byte[] { 1, 2, 3, 4, 0xAB });
                Assert.True(dtm.Answers.TryTake(out answer, 5000));
                Assert.Contains("<EMCYWrite communicationReference=", answer);
                Assert.Contains("emergencyErrorCode=\"" + code + "\" errorRegister=\"17\" manufacturerSpecificErrorCode=\"01020304AB\"", answer);
            }
            // A frame holding only the unsubscription is answered too.
            Assert.True(Send(service, "<FDT><UnsubscribeRequest/></FDT>"));
            Assert.True(dtm.Answers.TryTake(out answer, 5000));
            Assert.Contains("<UnsubscribeResponse ", answer);
        });
    }

    [Fact]
    public void SafetySlave_MapsItsSafeIoRangeIntoAnSrdoMadeFromTheSafetyProfile()
    {
        // A safety device with a local connector (17) at node 5 and a second connector of type 26
        // with id 2, alone at the root.
        WithDevices(new[] { Device(26, "Safety Device", Connector(17, "child", NodeId(5)) + Connector(26, "child", "", 2)) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            Shown(frame, () =>
            {
                var slave = (PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.SafetyCANSlaveParameter)frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter;
                // A safe input range of two BYTE signals with plain objects at 16#6000 and
                // inverses at 16#6001.
                slave.SafetyIoRangeMgr.IoRanges.Add(new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges.SafetyIoRange("Valves", "BYTE")
                    { nCount = 2, IOType = PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeType.Input, uiIndex = 0x6000, uiInverseIndex = 0x6001 });
                slave.bChanged = true;
                // On save the range's signals and their inverses are mapped in pairs into a transmit SRDO made from the safety profile's
                // template (CANopen Profiles/v304.codb beside the program): its name, and COB-IDs from the node id (2 * 5 + 16#FF and + 16#100).
                frame.Save(true);
                var od = slave.OD;
                Func<uint, int, string> value = (index, sub) => ((ISimpleObject)od.GetObject(index, sub)).DefaultValue;
                // Worked COB-IDs for node 5: 2 * 5 + 16#FF = 16#109 and 2 * 5 + 16#100 = 16#10A,
                // in subs 5 and 6 of 16#1301.
                Assert.Equal(new[] { "SRDO communication parameter", "0x01", "0x109", "0x10A" }, new[] { od.GetObject(0x1301).ParameterName, value(0x1301, 1), value(0x1301, 5), value(0x1301, 6) });
                // The mapping at 16#1381 alternates plain and inverse: 0x60000108 is 16#6000 sub 1
                // with 8 bits, then 16#6001 sub 1, then sub 2 of each.
                Assert.Equal(new[] { "0x60000108", "0x60010108", "0x60000208", "0x60010208" }, Enumerable.Range(1, 4).Select(sub => value(0x1381, sub)).ToArray());
                // The SRDO page lists the SRDO and its mappings once the frame shows its tab.
                ((TabControl)frame.Control).SelectedIndex = 1;
                var rows = frame.Pages[1].Control.Controls.Find("_TSRDOEditor", true).Single().Controls.Find("_SRDOView", true).OfType<ListView>().Single().Items;
                Assert.Equal(new[] { "16#1301: SRDO communication parameter", "Valves_1", "Valves_2" }, rows.Cast<ListViewItem>().Select(row => row.Text).ToArray());
                // A receive SRDO is added from the profile's templates; the one in use is not offered.
                string[] offered = null;
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms.AddSRDOForm>(dialog =>
                {
                    var view = dialog.Controls.Find("_SRDOView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    offered = view.Nodes.Select(node => (string)node.ModelNode.GetValue(0)).ToArray();
                    view.Nodes[0].Selected = true;
                }))
                    Click(frame.Pages[1].Control.Controls.Find("_RSRDOEditor", true).Single(), "_toolStrip", "_btAddSRDO");
                // offered counts the templates the dialog listed; the first is 16#1302.
                Assert.Equal(new object[] { 63, "16#1302: SRDO communication parameter" }, new object[] { offered.Length, offered[0] });
                Assert.Equal(new[] { "0x02", "0x32" }, new[] { value(0x1302, 1), value(0x1302, 2) });
            });
        });
    }

    [Fact]
    public void SrdoPage_AnAddedSrdoGetsItsSignatureEntryAndTheEntryCount()
    {
        ShownDevice(Device(26, "Safety Device", Connector(17, "child", NodeId(5)) + Connector(26, "child", "", 2)), (frame, od) =>
        {
            AddReceiveSrdo(frame);
            // The first SRDO (16#1301) makes the signature object 16#13FF with one entry, sub 1, its signature, at 0.
            Assert.Equal(new[] { "0x01", "0" }, new[] { 0, 1 }.Select(sub => ((ISimpleObject)od.GetObject(0x13FF, sub)).DefaultValue).ToArray());
        });
    }

    [Fact]
    public void SrdoMappingForm_RefusesAPairOfDifferentSizes_KeepsAPlainObjectWithItsInverse()
    {
        WithDevices(new[] { Device(26, "Safety Device", Connector(17, "child", NodeId(5)) + Connector(26, "child", "", 2)) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[0]);
            using (var form = new Form())
            {
                form.Controls.Add(frame.Control);
                form.Show();
                frame.Reload();
                var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
                // Speed and Speed_Inverted are both INTEGER16 and pair up by name; Limit is
                // INTEGER32, so pairing it is a size mismatch.
                var speed = od.AddSimpleObject("Speed", 0x2000, ObjectTypes.VAR, DataTypes.INTEGER16, AccessTypes.ACCESS_RW, ObjectOwner.User);
                var inverse = od.AddSimpleObject("Speed_Inverted", 0x2001, ObjectTypes.VAR, DataTypes.INTEGER16, AccessTypes.ACCESS_RW, ObjectOwner.User);
                var limit = od.AddSimpleObject("Limit", 0x2002, ObjectTypes.VAR, DataTypes.INTEGER32, AccessTypes.ACCESS_RW, ObjectOwner.User);
                var editor = AddReceiveSrdo(frame);
                var rows = editor.Controls.Find("_SRDOView", true).OfType<ListView>().Single();
                // Row 0 is the SRDO itself; selecting it makes _btAddMapping add to that SRDO.
                rows.Items[0].Selected = true;
                var checks = new System.Collections.Generic.List<object[]>();
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms.SRDOMappingForm>(dialog =>
                {
                    // Each cell edit of a row picks its object in the mapping dialog; the form checks the pair after each accepted edit.
                    var view = dialog.Controls.Find("_MappingView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    // pick edits the first child of the plain (row 0) or inverse (row 1) side;
                    // BeginEdit on column 1 opens the object dialog, answered by the inner timer
                    // created just before. Each pick then records the inverse side's object, the
                    // OK state and the error label.
                    Action<int, IODObject> pick = (row, obj) =>
                    {
                        using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO.AddPDOMappingForm>(add => add.SelectObjects(new System.Collections.Generic.List<IODObject> { obj })))
                            view.Nodes[row].Nodes[0].BeginEdit(1);
                        checks.Add(new object[] { view.Nodes[1].Nodes[0].ModelNode.GetValue(1), dialog.Controls.Find("_btOK", true).Single().Enabled,
                            dialog.Controls.Find("_lblError", true).Single().Text });
                    };
                    // The plain object brings its inverse (found by name); one of another size is refused; the right one is taken again.
                    pick(0, speed);
                    pick(1, limit);
                    pick(1, inverse);
                }))
                    Click(editor, "_toolStrip", "_btAddMapping");
                Assert.Equal(new[] { new object[] { "16#2001sub00", true, "Configuration OK" }, new object[] { "16#2002sub00", false, "SRDO mapping length mismatch" },
                    new object[] { "16#2001sub00", true, "Configuration OK" } }, checks);
                // Below the SRDO row only the plain object's row, Speed, shows after the dialog is
                // confirmed.
                Assert.Equal(new[] { "Speed" }, rows.Items.Cast<ListViewItem>().Skip(1).Select(row => row.Text).ToArray());
            }
        });
    }

    // Writes the EDS of a safety remote device of the product given: a transmit SRDO (16#1301) with the mapping given (16#1381, from its
    // SubNumber on), its CRC (16#13FF sub 1) left at 0, and the objects given from 16#6200 on.
    private static string SafetyEds(int product, string mapping, params string[] objects) =>
        Eds(product, "ProductName=Safe\n[OptionalObjects]\nSupportedObjects=" + (objects.Length + 3) + "\n1=0x1301\n2=0x1381\n3=0x13FF\n" +
            string.Concat(objects.Select((obj, i) => (i + 4) + "=0x620" + i + "\n")) +
            "[1301]\nParameterName=SRDO1\nObjectType=0x9\nSubNumber=7\n" + EdsObject("1301sub0", "Count", "0x0005", "ro", "6") + EdsObject("1301sub1", "Direction", "0x0005", "rw", "1") +
            EdsObject("1301sub2", "Refresh time", "0x0006", "rw", "20") + EdsObject("1301sub3", "SRVT", "0x0005", "rw", "25") + EdsObject("1301sub4", "Transmission type", "0x0005", "ro", "254") +
            EdsObject("1301sub5", "COB-ID 1", "0x0007", "rw", "0x109") + EdsObject("1301sub6", "COB-ID 2", "0x0007", "rw", "0x10A") +
            "[1381]\nParameterName=SRDO1 mapping\nObjectType=0x9\n" + mapping +
            "[13FF]\nParameterName=SRDO CRC\nObjectType=0x8\nSubNumber=2\n" + EdsObject("13FFsub0", "Count", "0x0005", "ro", "1") + EdsObject("13FFsub1", "CRC SRDO1", "0x0006", "rw", "0") +
            string.Concat(objects));

    [Fact]
    public void SafetyRemoteDevice_TheSrdoPageListsItsSrdo_TheCrcPageKeepsAnEditedCrcAndFixesItToTheCalculatedOne()
    {
        StartNotifications();
        // The EDS offers a transmit SRDO (16#1301, mapped at 16#1381; its CRC, 16#13FF sub 1, left at 0), so it describes a safety remote
        // device. Added, the device keeps the SRDO in its safety connector with the CRC that the code calculates.
        string eds = SafetyEds(0x5AFE, "SubNumber=3\n" + EdsObject("1381sub0", "Count", "0x0005", "rw", "2") +
            EdsObject("1381sub1", "Plain", "0x0007", "rw", "0x62000008") + EdsObject("1381sub2", "Inverse", "0x0007", "rw", "0x62010008"),
            EdsObject("6200", "Valve", "0x0005", "rw", "0"), EdsObject("6201", "Valve_Inverted", "0x0005", "rw", "0"));
        // With two objects SafetyEds writes SupportedObjects=5: the SRDO, its mapping and the CRC
        // object, then 16#6200 and 16#6201; the mapping here has two entries, Plain and Inverse.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))), eds }, (handle, devices) =>
        {
            // show opens a new frame for the device in the given form, shows it and reloads, so a
            // second call reads whatever was saved.
            Func<Form, HostDeviceEditorFrame> show = form =>
            {
                var frame = Open(handle, devices[2]);
                form.Controls.Add(frame.Control);
                form.Show();
                frame.Reload();
                return frame;
            };
            Func<HostDeviceEditorFrame, string, Control> page = (frame, name) => frame.Pages.Single(p => p.PageName == name).Control;
            // crc reads the CRC page's single row (index, name, CRC), whether the button that sets
            // all CRCs is enabled, and the error label.
            Func<HostDeviceEditorFrame, object[]> crc = frame =>
            {
                var crcPage = page(frame, "Remote device crcpage name");
                var row = crcPage.Controls.Find("_CRCView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single().Nodes.Single().ModelNode;
                return new object[] { row.GetValue(0), row.GetValue(1), row.GetValue(2), crcPage.Controls.Find("_btFixAllCRCs", true).Single().Enabled,
                    crcPage.Controls.Find("_lblError", true).Single().Text };
            };
            using (var form = new Form())
            {
                var frame = show(form);
                // The editor of the safety connector adds the SRDO and CRC pages; the SRDO page lists the device's transmit SRDO with its mapping.
                Assert.Equal(new[] { "Remote device srdopage name", "Remote device crcpage name" }, frame.Pages.Skip(3).Select(p => p.PageName).ToArray());
                var rows = page(frame, "Remote device srdopage name").Controls.Find("_TSRDOEditor", true).Single().Controls.Find("_SRDOView", true).OfType<ListView>().Single();
                Assert.Equal(new[] { "16#1301: SRDO1", "Valve" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text).ToArray());
                // The CRC that the device got when it was added is the one the page calculates from the SRDO's settings and mapping.
                Assert.Equal(new object[] { "16#1301", "SRDO1", "16#BF7C", false, "Config crcok" }, crc(frame));
                // A CRC typed into its cell is saved and shows the mismatch; fixing takes the calculated one again.
                ((TabControl)frame.Control).SelectedIndex = 4;
                // Tab 4 is the CRC page: the Skip(3) above shows the two safety pages come after
                // three others.
                var view = page(frame, "Remote device crcpage name").Controls.Find("_CRCView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                // Column 2 holds the CRC; the in-place editor is the view's only TextBox.
                view.Nodes[0].BeginEdit(2);
                view.Controls.OfType<TextBox>().Single().Text = "16#1234";
                view.Nodes[0].EndEdit(2, false);
                Assert.Equal(new object[] { "16#1301", "SRDO1", "16#1234", true, "Config crcmismatch" }, crc(frame));
                frame.Save(true);
            }
            using (var form = new Form())
            {
                // Reopened, the stored CRC still mismatches until the page fixes it.
                var frame = show(form);
                Assert.Equal(new object[] { "16#1301", "SRDO1", "16#1234", true, "Config crcmismatch" }, crc(frame));
                ((TabControl)frame.Control).SelectedIndex = 4;
                page(frame, "Remote device crcpage name").Controls.Find("_btFixAllCRCs", true).OfType<Button>().Single().PerformClick();
                Assert.Equal(new object[] { "16#1301", "SRDO1", "16#BF7C", false, "Config crcok" }, crc(frame));
            }
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void SafetyRemoteDevice_TheSrdoMappingFormRefusesAnObjectWithoutInverse_TheDeviceKeepsTheAddedPair()
    {
        StartNotifications();
        // A transmit SRDO as in the test above, with no mapping yet; the EDS offers a pair (16#6200 and its inverse, matched by name) and
        // an object without an inverse.
        string eds = SafetyEds(0x5AFF, "SubNumber=1\n" + EdsObject("1381sub0", "Count", "0x0005", "rw", "0"),
            EdsObject("6200", "Flow", "0x0006", "rw", "0"), EdsObject("6201", "Flow_Inverted", "0x0006", "rw", "0"), EdsObject("6202", "Level", "0x0006", "rw", "0"));
        // Here SafetyEds gets three objects, so SupportedObjects is 6, and the mapping starts with
        // a count of 0.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))), eds }, (handle, devices) =>
        {
            var checks = new System.Collections.Generic.List<object[]>();
            using (var form = new Form())
            {
                var frame = Open(handle, devices[2]);
                form.Controls.Add(frame.Control);
                form.Show();
                frame.Reload();
                ((TabControl)frame.Control).SelectedIndex = 3;
                // The SRDO page is found by its name; tab 3 was selected just before.
                var editor = frame.Pages.Single(p => p.PageName == "Remote device srdopage name").Control.Controls.Find("_TSRDOEditor", true).Single();
                var rows = editor.Controls.Find("_SRDOView", true).OfType<ListView>().Single();
                // The add button of the selected SRDO opens the mapping dialog; editing the plain side's row picks its object in the object
                // dialog (a click on its row), and the form fills in the inverse and checks the pair.
                Action<string, DialogResult> add = (name, result) =>
                {
                    rows.Items[0].Selected = true;
                    using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDOMappingForm>(dialog =>
                    {
                        var view = dialog.Controls.Find("_MappingView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                        using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.RemoteDeviceSDOSelect>(select =>
                        {
                            var tree = select.Controls.Find("_parametersTree", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                            // Parents and their children are searched for the row whose column 1
                            // is the name; a left button press is then raised one pixel inside
                            // that cell through the protected OnMouseDown, which picks the object.
                            var cell = tree.Nodes.SelectMany(node => new[] { node }.Concat(node.Nodes)).First(node => (string)node.ModelNode.GetValue(1) == name)
                                .GetBounds(1, PELTELOR.ElreVia.Controls.Controls.CellBoundsPortion.Entire);
                            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, cell.X + 1, cell.Y + 1, 0) });
                        }))
                            view.Nodes[0].Nodes[0].BeginEdit(1);
                        // Records the plain side, the inverse side the form filled in, the OK
                        // state and the error label.
                        checks.Add(new object[] { view.Nodes[0].Nodes[0].ModelNode.GetValue(1), view.Nodes[1].Nodes[0].ModelNode.GetValue(1),
                            dialog.Controls.Find("_btOK", true).Single().Enabled, dialog.Controls.Find("_lblError", true).Single().Text });
                    }, result))
                        Click(editor, "_toolStrip", "_btAddMapping");
                };
                // An object without an inverse is refused (the dialog is cancelled); one with its inverse is taken.
                add("Level", DialogResult.Cancel);
                add("Flow", DialogResult.OK);
                Assert.Equal(new[] { new object[] { "16#6202sub00", "", false, "No inverse data object" }, new object[] { "16#6200sub00", "16#6201sub00", true, "Configuration ok" } },
                    checks);
                Assert.Equal(new[] { "16#1301: SRDO1", "Flow" }, rows.Items.Cast<ListViewItem>().Select(row => row.Text).ToArray());
                frame.Save(true);
            }
            // The device's safety connector keeps the pair with its safety type.
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 21);
            // The safety connector is the one of module type 21; LoadSRDOFromConfig reads SRDO
            // 16#1301 from it, and each mapping is shown as plain, inverse, length in bits and
            // safety type. Flow is UNSIGNED16, hence 16.
            Assert.Equal(new[] { "16#6200sub00 16#6201sub00 16 SAFEUINT" }, PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDO.LoadSRDOFromConfig(connector, 0x1301).MappingList
                .Select(mapping => mapping.PlainObject.DisplayString + " " + mapping.InverseObject.DisplayString + " " + mapping.PlainObject.uiLength + " " + mapping.Datatype).ToArray());
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void DtmPage_TheAdditionalControlWritesTheCanSettingsOfADtmDeviceIntoItsConnector()
    {
        // The five option flags in the order the final assertion uses; only FLAG_Optional is
        // expected TRUE after the check box is ticked.
        var flags = new[] { "FLAG_DCF_Write", "FLAG_CreateAllSDOs", "FLAG_Optional", "FLAG_NotInitialize", "FLAG_ResetNode" };
        string types = "<Types namespace='localTypes'>" + Struct("Struct_GeneralOptions", string.Join(" ", flags.Select(f => f + ":BOOL"))) + "</Types>";
        string options = "<Parameter ParameterId='2' type='localTypes:Struct_GeneralOptions'><Attributes channel='none'/><Default>" +
            string.Concat(flags.Select(f => "<Element name='" + f + "'>FALSE</Element>")) + "</Default><Name>GeneralOptions</Name></Parameter>";
        // The description names its DTM by a functional attribute after the connector, and the
        // general options structure replaces the empty types.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            Device(18, "Remote", Connector(18, "child", NodeId(2) + options) + "<FunctionalAttribute name='dtmProgID'>Maker.Dtm</FunctionalAttribute>")
            .Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            // A device made for a DTM (its description names the DTM) opens with the DTM page holding the bus's own settings.
            var frame = Open(handle, devices[2]);
            using (var form = new Form())
            {
                form.Controls.Add(frame.Control);
                form.CreateControl();
                frame.Reload();
                Assert.Equal(new[] { "DTM" }, frame.Pages.Select(page => page.PageName).ToArray());
                ((CheckBox)frame.Pages[0].Control.Controls.Find("_ckbOptionalDevice", true).Single()).Checked = true;
                frame.Save(true);
            }
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object).Connectors.Cast<IConnector>().Single();
            // The flags are read from the sub-elements of parameter 2 of the device's single
            // connector.
            Assert.Equal(new[] { "FALSE", "FALSE", "TRUE", "FALSE", "FALSE" }, flags.Select(f => connector.HostParameterSet.GetParameter(2).SubElements[f].Value).ToArray());
        }, new[] { -1, 0, 1 });
    }

    // A DTM installed on the machine (a device's driver, not rebuilt), as the catalogue tells of it.
    private class DtmInfo : PELTELOR.ElreVia.FdtIntegration.IDtmInformationExchange
    {
        public string DeviceName => "Valve";
        public string DeviceTypeId => "";
        public string DtmName => "Valve DTM";
        public string DtmType => "Device";
        public string ProgId => "Maker.ValveDtm";
        public string Vendor => "Maker";
        public string Version => "1.0";
        public string HardwareRevision => "";
        public string SoftwareRevision => "";
        public string FdtVersion => "1.2";
        public string FdtXml => "<DtmDeviceTypes><DtmDeviceType name='Valve'/></DtmDeviceTypes>";
        public string FdtXmlType => "";
        /// <summary>
        /// Settable so the fact can put the EDS path into the device type XML handed to the
        /// catalogue.
        /// </summary>
        public string FdtDeviceTypeXml { get; set; }
        public System.Collections.Generic.IList<string> SupportedProtocols => new[] { "5ACF9421-8950-4d76-845D-0DBA019A4944" };
        public System.Drawing.Icon Icon => null;
        public System.Drawing.Bitmap Bitmap => null;
    }

    [Fact]
    public void DtmCatalogue_AddsACanopenDtmWithADescriptionFromItsEds_ItsDeviceOpensWithTheDtmPage()
    {
        string eds = EdsFile("[DeviceInfo]\nVendorName=Maker\nVendorNumber=0x1A\nProductName=Valve\nProductNumber=0x2B\nRevisionNumber=0x3\n" +
            "[MandatoryObjects]\nSupportedObjects=1\n1=0x1000\n" + EdsObject("1000", "Device Type", "0x0007", "ro", "0x191"));
        // A new folder receives the description the catalogue writes; the file read below is named
        // from the ProgId, the protocol, the device name and an index.
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        // The factory of the DTM's protocol makes the description and also writes it into the folder given.
        var id = PELTELOR.ElreVia.FdtIntegration.HostDtmCatalogue.AddDtm(new DtmInfo { FdtDeviceTypeXml = "<DtmDeviceType deviceTypeInformation=\"" + eds + "\"/>" }, 0, folder);
        // The id joins device type 18 and the product name.
        Assert.Equal("18-Valve", id.Id);
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            File.ReadAllText(Path.Combine(folder, "Maker.ValveDtm_CANopen_Valve_0.devdesc.xml")) }, (handle, devices) =>
        {
            var device = (IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object;
            var parameters = device.Connectors.Cast<IConnector>().Single().HostParameterSet;
            // The vendor and product numbers come from the EDS.
            Assert.Equal(new[] { "Maker.ValveDtm", "16#1A", "43" }, new[] { device.Attributes["dtmProgID"], parameters.GetParameter(0x11018010).Value, parameters.GetParameter(0x11018020).Value });
            Assert.Equal(new[] { "DTM" }, PageNames(Open(handle, devices[2])));
        }, new[] { -1, 0, 1 });
    }

    private static string Param(int id, string type, string value, string name) =>
        "<Parameter ParameterId='" + id + "' type='std:" + type + "'><Attributes channel='none'/><Default>" + value + "</Default><Name>" + name + "</Name></Parameter>";

    [Fact]
    public void DeviceUpdate_TheBusKeepsItsTimeProducerSettingsTakesTheNewOnesAndTheNewRequiredConfigVersion()
    {
        // Parameters 0 (Required), 290 and 292 with the defaults of version 1.0.
        string bus = Device(15, "CANbus Update", Connector(15, "parent", Param(0, "UDINT", "16#03050000", "Required") + Param(290, "UDINT", "16#100", "TimeCobId") + Param(292, "UINT", "1", "Other")));
        var repository = Get<IDeviceRepository5>();
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".devdesc.xml");
        // The newer text is the same at version 2.0 with >1< replaced by >2<; only the default of
        // 292 is written that way, so it goes from 1 to 2.
        File.WriteAllText(file, bus.Replace("<Version>1.0", "<Version>2.0").Replace(">1<", ">2<"));
        // Imported outside WithDevices so both versions are in the repository; it is removed in
        // finally.
        var newer = repository.ImportDevice(file, repository.Sources[0], false);
        try
        {
            WithDevices(new[] { bus }, (handle, devices) =>
            {
                var meta = Get<IObjectManager>().GetObjectToModify(handle, devices[0]);
                var parameters = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
                // The values 16#180, 5 and 16#03040000 are stored before the update.
                parameters.GetParameter(290).Value = "16#180";
                parameters.GetParameter(292).Value = "5";
                parameters.GetParameter(0).Value = "16#03040000";
                Get<IObjectManager>().SetObject(meta, true, null);
                // The host's update command merges the old parameters through the bus's update factory.
                ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"))
                    .ExecuteBatch(handle.ToString(), "15", "CANbus Update", "2.0", devices[0].ToString());
                parameters = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[0]).Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
                // After the update 290 keeps the stored 16#180, 292 takes the new default 2 and 0
                // takes the new description's 16#03050000.
                Assert.Equal(new object[] { "16#180", "2", "16#03050000" }, new object[] { parameters.GetParameter(290).Value, parameters.GetParameter(292).Value, parameters.GetParameter(0).Value });
            });
        }
        finally
        {
            repository.RemoveDevice(newer, repository.Sources[0], false);
        }
    }

    [Fact]
    public void UpdateCatalogue_OfAControllerThatUpdatesOnlyDeviceVersions_OffersTheRemoteDevicesOtherVersionsOnly()
    {
        StartNotifications();
        string remote = Device(18, "3C_4D", Connector(18, "child", NodeId(2)));
        // The controller variant carries a target setting update-only-device-version TRUE before
        // its connector, under its own id.
        string plc = Plc.Replace("CAN PLC", "CAN PLC Update Versions").Replace("<Connector", "<TargetSettings><section name='deviceconfiguration'>" +
            "<setting name='update-only-device-version'><value>TRUE</value></setting></section></TargetSettings><Connector");
        foreach (bool onlyVersions in new[] { true, false })
            WithDevices(new[] { onlyVersions ? plc : Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
                remote, remote.Replace("<Version>1.0", "<Version>2.0"), Device(18, "3C_4E", Connector(18, "child", NodeId(2))) }, (handle, devices) =>
            {
                // parents {-1, 0, 1, 2, -1, -1}: the 1.0 remote device is below the manager, while
                // the 2.0 and 3C_4E devices sit at the root; the dialog is asked for devices[3].
                using (var dialog = (Form)((IDeviceManager2)Get<IDeviceManager>()).GetCreateDeviceDialog(Get<IObjectManager>().GetObjectToRead(handle, devices[3]), null))
                {
                    // Only ids starting with 3C_4 or CANbus are compared, as id and version,
                    // sorted.
                    var offered = ((HostCreateDeviceDialog)dialog).Devices.Cast<IDeviceDescription>().Select(d => d.DeviceIdentification)
                        .Where(id => id.Id.StartsWith("3C_4") || id.Id.StartsWith("CANbus")).Select(id => id.Id + " " + id.Version).OrderBy(id => id).ToArray();
                    Assert.Equal(onlyVersions ? new[] { "3C_4D 1.0", "3C_4D 2.0" } : new[] { "3C_4D 1.0", "3C_4D 2.0", "3C_4E 1.0", "CANbus 1.0" }, offered);
                }
            }, new[] { -1, 0, 1, 2, -1, -1 });
    }

    /// <summary>
    /// Holds the three values of a logger entry that the facts set.
    /// </summary>
    private class Entry : PELTELOR.ElreVia.Core.Online.ILoggerEntries
    {
        public uint CmpID { get; set; }
        public uint ErrorID { get; set; }
        public uint InfoID { get; set; }
    }

    [Fact]
    public void LoggerPages_ShowOnlyTheEntriesOfTheDevicesModuleWhereTheManagerHidesTheOthers()
    {
        // A BOOL parameter 4098, ShowLogger, set TRUE; the local device gets the same text with
        // the id 27 by Replace.
        string show = "<Parameter ParameterId='4098' type='std:BOOL'><Attributes channel='none'/><Default>TRUE</Default><Name>ShowLogger</Name></Parameter>";
        // A remote device is filtered where its manager sets CAN_SHOW_LOGGER (018); a local device where its connector hides the CANopen
        // entries (019, parameter 27). An entry's ErrorID holds the module type and instance (the host's connectors give 0 and 0).
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", show)),
            Device(18, "Remote", Connector(18, "child", NodeId(2))), Device(17, "Local Device", Connector(17, "child", show.Replace("4098", "27"))), Device(17, "Local Device 2", Connector(17, "child")) },
            (handle, devices) =>
        {
            // filter creates the filter factory by GUID and asks it for a filter for the device's
            // first connector.
            Func<int, string, ILoggerPageFilter> filter = (device, factory) => ComponentManager.Singleton.CreateInstance<ILoggerPageFilterFactory>(new Guid(factory))
                .CreateLoggerPageFilter(((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[device]).Object).Connectors.Cast<IConnector>().First());
            foreach (var shown in new[] { filter(2, "{26B8F794-6340-4F5F-B0EA-615E8033846F}"), filter(3, "{26109596-88A8-4D1F-A6DD-CD4C96AEDB4E}") })
            {
                // An entry of CmpID 4130 with ErrorID 0 is shown, the same with ErrorID 16#10000
                // is hidden, and one of another component is hidden; both filters are checked
                // alike.
                Assert.True(shown.ShowLoggerEntry(new Entry { CmpID = 4130 }));
                Assert.False(shown.ShowLoggerEntry(new Entry { CmpID = 4130, ErrorID = 0x10000 }));
                Assert.False(shown.ShowLoggerEntry(new Entry { CmpID = 1 }));
            }
            // The second local device has no parameter 27, and its factory gives no filter.
            Assert.Null(filter(4, "{26109596-88A8-4D1F-A6DD-CD4C96AEDB4E}"));
        }, new[] { -1, 0, 1, -1, -1 });
    }

    [Fact]
    public void ConfigurationManager_LetsASubscriberChangeTheSdosMadeWhenANodeIdIsSet()
    {
        StartNotifications();
        string types = "<Types namespace='localTypes'>" + Struct("Struct_SDOParameters", "Index:UINT Subindex:USINT Value:UDINT Size:UINT AbortIfError:BOOL JumpToLine:BOOL Line:UINT") + "</Types>";
        // The manager requires config version 3.5.1, which its devices take; their SDOs are then made in the layout that tells subscribers.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", Param(0, "UDINT", "16#03050100", "Required")) +
            Connector(16, "child", NodeId(1).Replace("'1'", "'288'"), 2)), Device(18, "Remote", Connector(18, "child", NodeId(2))).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            object sender = null;
            // The stored device is checked again once modified and its SDOs made once more; the subscriber adds its SDO only the first time.
            EventHandler<PELTELOR.ElreVia.DeviceEditorCANbus.ImplicitSDOGenerationEventArgs> handler = (s, e) =>
            {
                if (sender != null)
                    return;
                sender = s;
                // The added SDO is built by an SDO manager for the event's device and is expected
                // among the stored SDOs afterwards.
                e.SDOs.Add(config.CreateSDOManager(e.MetaDevice).CreateSDO(0x2000, 1, "Speed", TypeClass.UInt, "16#10"));
            };
            // The node id's SDOs are made anew; the manager hands them to its subscribers, who may add to them.
            config.ImplicitSDOGeneration += handler;
            try
            {
                // SetNodeID to 4 raises ImplicitSDOGeneration while the handler is attached; the
                // handler is removed in finally because the manager is a static instance.
                Assert.True(config.SetNodeID(devices[2], 4));
            }
            finally
            {
                config.ImplicitSDOGeneration -= handler;
            }
            // The configuration manager itself is the event's sender.
            Assert.Same(config, sender);
            var sdo = config.CreateSDOManager(Get<IObjectManager>().GetObjectToRead(handle, devices[2])).LoadSDOs().Single(s => s.Index == 0x2000);
            Assert.Equal(new object[] { "Speed", "16#10" }, new object[] { sdo.Name, sdo.Value });
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void ConfigurationManager_WritesTheEmcyCobIdOfItsFormulaAndTheHeartbeatConsumersIntoTheDevicesSlots()
    {
        StartNotifications();
        // Struct_Emcy holds the enable flag and the COB-ID; Struct_Consumer holds a node id and a
        // time.
        string types = "<Types namespace='localTypes'>" + Struct("Struct_Emcy", "EMCYEnable:BOOL EMCYCOBID:UDINT") + Struct("Struct_Consumer", "HeartbeatConsumingNodeID:USINT HeartbeatTime:UINT") + "</Types>";
        Func<int, string> consumer = id => "<Parameter ParameterId='" + id + "' type='localTypes:Struct_Consumer'><Attributes channel='none'/><Name>Consumer" + id + "</Name></Parameter>";
        // Node 5, EMCY enabled at 16#85 with the formula $NODEID+16#80 (5 + 16#80 = 16#85), and
        // two consumer slots 16#10 apart.
        string parameters = NodeId(5) + "<Parameter ParameterId='" + 0x01014000 + "' type='localTypes:Struct_Emcy'><Attributes channel='none'/><Default><Element name='EMCYEnable'>TRUE</Element>" +
            "<Element name='EMCYCOBID'>16#85</Element></Default><Name>Emcy</Name></Parameter>" + Param(0x01014001, "STRING", "'$NODEID+16#80'", "EmcyFormula") + consumer(0x11016010) + consumer(0x11016020);
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))),
            Device(18, "Remote", Connector(18, "child", parameters)).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var config = PELTELOR.ElreVia.DeviceEditorCANbus.CANConfigurationManager.Instance;
            var meta = Get<IObjectManager>().GetObjectToModify(handle, devices[2]);
            PELTELOR.ElreVia.DeviceEditorCANbus.EmcyParameters emcy;
            // ReadEmcyParameter fills emcy from the modifiable copy.
            Assert.True(config.ReadEmcyParameter((IDeviceObject)meta.Object, out emcy));
            // The EMCY COB-ID is worked out from the formula and the node id.
            emcy.CobIdFormula = "$NODEID+16#100";
            // For node 5 the new formula gives 16#105, the CanId read back later.
            Assert.True(config.SetEmcyParameter((IDeviceObject)meta.Object, emcy));
            // Heartbeat consumers go into the slots 16#10 apart; more consumers than the device has slots are refused.
            var consumers = new System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditorCANbus.HeartbeatConsumingParameter> {
                new PELTELOR.ElreVia.DeviceEditorCANbus.HeartbeatConsumingParameter { uiNodeID = 2, uiConsumingTime = 300 },
                new PELTELOR.ElreVia.DeviceEditorCANbus.HeartbeatConsumingParameter { uiNodeID = 3, uiConsumingTime = 400 } };
            Assert.True(config.SetHeartbeatConsumingParameter((IDeviceObject)meta.Object, consumers));
            // Four consumers exceed the two slots and are refused.
            Assert.False(config.SetHeartbeatConsumingParameter((IDeviceObject)meta.Object, consumers.Concat(consumers).ToList()));
            // The copy is stored only after both setters ran; the values are then read back from a
            // new read copy.
            Get<IObjectManager>().SetObject(meta, true, null);
            var device = (IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object;
            Assert.True(config.ReadEmcyParameter(device, out emcy));
            Assert.Equal(new object[] { 0x105u, "$NODEID+16#100", true }, new object[] { emcy.CanId, emcy.CobIdFormula, emcy.Enabled });
            System.Collections.Generic.List<PELTELOR.ElreVia.DeviceEditorCANbus.HeartbeatConsumingParameter> read;
            Assert.True(config.ReadHeartbeatConsumingParameter(device, out read));
            Assert.Equal(new[] { "2 300", "3 400" }, read.Select(c => c.uiNodeID + " " + c.uiConsumingTime).ToArray());
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void InstallToRepository_UpdatesTheRemoteDevicesOfTheSlaveToItsNewerDescription()
    {
        StartNotifications();
        var repository = Get<IDeviceRepository5>();
        try
        {
            // parents {-1, -1, 1}: the local device and the bus are at the root and the manager is
            // below the bus, ready to take the remote device.
            WithDevices(new[] { Device(17, "Local Device", Connector(17, "child", ConfigVersion353)), Device(15, "CANbus", Connector(15, "parent")),
                Device(16, "CANopen Manager", Connector(16, "child", NodeId(1).Replace("'1'", "'288'"))) }, (handle, devices) =>
            {
                var frame = Open(handle, devices[0]);
                Shown(frame, () =>
                {
                    var od = frame.BaseDeviceEditors.OfType<PELTELOR.ElreVia.DeviceEditorCANbusDevice.CANBusLocalDeviceEditor>().Single().SlaveParameter.OD;
                    // Identity object 16#1018 with sub 0 at 3 and subs 1 to 3 at 0; vendor,
                    // product and revision come from the page fields instead.
                    var identity = od.AddStructuredObject("Identity", 0x1018, ObjectTypes.RECORD, ObjectOwner.EDS);
                    for (uint sub = 0; sub <= 3; sub++)
                        identity.SubObjectList.AddSubObject(sub, "Id" + sub, ObjectTypes.VAR, DataTypes.UNSIGNED32, AccessTypes.ACCESS_RO).DefaultValue = sub == 0 ? "3" : "0";
                    var page = frame.Pages[0].Control;
                    Func<string, NumericUpDown> number = name => (NumericUpDown)page.Controls.Find(name, true).Single();
                    page.Controls.Find("_tbProductName", true).Single().Text = "Valve";
                    // Vendor 16#1A and product 16#2B give the installed remote device the id
                    // 1A_2B, and revision 1 gives the version Revision=16#00000001.
                    number("_numVendorNumber").Value = 0x1A;
                    number("_numProductNumber").Value = 0x2B;
                    number("_numRevisionNumber").Value = 1;
                    // The slave's EDS is installed as the description of a remote device, which a manager in the project then holds.
                    Press(page, "_btInstallToRepo");
                    var first = repository.GetDevice(new PELTELOR.ElreVia.Core.Device.HostDeviceIdentification(18, "1A_2B", "Revision=16#00000001"));
                    Assert.Equal("Valve", first.DeviceInfo.Name);
                    // The add command puts a device of that description below the manager
                    // (devices[2]) under the name Remote.
                    ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"))
                        .ExecuteBatch(handle.ToString(), devices[2].ToString(), "-1", "18", "1A_2B", "Revision=16#00000001", "Remote");
                    Guid remote = Get<IObjectManager>().GetAllObjects(handle, "Remote").Single();
                    // A newer revision installed: the dialog lists the remote device and, confirmed, it is moved to the new description.
                    number("_numRevisionNumber").Value = 2;
                    var listed = new string[0];
                    using (Answer<PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.UpdateDeviceForm>(dialog =>
                        listed = dialog.UpdateInfo.Select(info => info.SourceDevDesc.Version + " > " + info.DestinationDevDesc.Version).ToArray()))
                        Press(page, "_btInstallToRepo");
                    Assert.Equal(new[] { "Revision=16#00000001 > Revision=16#00000002" }, listed);
                    Assert.Equal("Revision=16#00000002", ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, remote).Object).DeviceIdentification.Version);
                });
            }, new[] { -1, -1, 1 });
        }
        finally
        {
            // The identifications of both revisions are rebuilt here, giving 16#00000001 and
            // 16#00000002.
            foreach (var revision in new[] { "1", "2" })
                repository.RemoveDevice(new PELTELOR.ElreVia.Core.Device.HostDeviceIdentification(18, "1A_2B", "Revision=16#0000000" + revision), repository.Sources[0], false);
        }
    }

    [Fact]
    public void Build_GivesAModuleOfARemoteDeviceTheDiagnosticBlockFromTheLibraryOfTheManagersStackPlaceholder()
    {
        // The manager's driver requires the CAN stack by its placeholder; the host resolves the placeholder to an installed library.
        string title = "CanDiag" + Guid.NewGuid().ToString("N");
        // A library project with a unique title is made, given project information, saved, closed
        // and installed into the first library repository.
        IProject library = ((IProjects5)Get<IEngine>().Projects).CreateProject(Path.GetTempPath(), title + ".library");
        var info = new PELTELOR.ElreVia.ProjectInfoObject.HostProjectInfoObject();
        foreach (var value in new[] { ("Title", title), ("Version", "1.0.0.0"), ("Company", "Maker"), ("DefaultNamespace", "CanNs") })
            info.PutValue(value.Item1, value.Item2);
        Get<IObjectManager>().AddObject(library.Handle, Guid.Empty, Guid.NewGuid(), info, "Project Information", -1);
        library.Save();
        library.Close();
        var libraries = Get<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager>();
        libraries.InstallLibrary(libraries.GetRepository(0), library.Path, true);
        // DriverInfo that names the library by title, vendor and version under the placeholder
        // CanConfig; it is put in front of the manager connector's host parameter set.
        string stack = "<DriverInfo><RequiredLib libname='" + title + "' vendor='Maker' version='1.0.0.0' placeholderlib='CanConfig'/></DriverInfo><HostParameterSet>";
        // Parameter 33 names the diagnostic block ModuleDiag, which is expected in the library's
        // namespace CanNs.
        string diag = "<Parameter ParameterId='33' type='std:STRING'><Attributes channel='none'/><Default>ModuleDiag</Default><Name>DiagFB</Name></Parameter>";
        try
        {
            // No parents: controller, bus, manager, remote device and module form a chain, so the
            // module is Device4, on the remote device's parent connector of type 19.
            WithDevices(new[] { Plc, Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(16, "child", NodeId(1)).Replace("<HostParameterSet>", stack)),
                Device(18, "Remote", Connector(18, "child", NodeId(2) + diag) + Connector(19, "parent", "", 2)), Device(19, "Module", Connector(19, "child")) }, (handle, devices) =>
            {
                var languageModels = (HostLanguageModelManager)Get<ILanguageModelManager>();
                languageModels.Build(handle, Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
                var list = (HostSignature)languageModels.GetCompileContext(Get<IEngine>().Projects.PrimaryProject.ActiveApplication).GetSignature("IoConfig_Globals");
                // The built application's IoConfig_Globals is expected to declare exactly one
                // variable, Device4 of type CanNs.ModuleDiag.
                Assert.Equal(new[] { "Device4:CanNs.ModuleDiag" }, list.Variables.Select(v => v.Name + ":" + v.Type).ToArray());
            });
        }
        finally
        {
            // The installed library file is deleted from the repository's folder.
            File.Delete(Path.Combine(((PELTELOR.ElreVia.LibManObject.HostLibraryRepository)libraries.GetRepository(0)).Folder, Path.GetFileName(library.Path)));
        }
    }

    [Fact]
    public void DisableDeviceCommand_IsHiddenForACanopenModuleAsItsFactorySays_OfferedForTheRemoteDevice()
    {
        // No parents, so the module is added below the remote device.
        WithDevices(new[] { Device(18, "CANopen Device", Connector(18, "child")), Device(18, "CANopen Module", Connector(18, "child")) }, (handle, devices) =>
        {
            var command = ComponentManager.Singleton.CreateInstance<IToggleCommand>(new Guid("{6f0d2c8e-4b1a-4e7d-9a35-2c81f0b7d4e9}"));
            var project = (HostProject)Get<IEngine>().Projects.PrimaryProject;
            // offered makes the device the project's single selected node and asks whether the
            // command is visible.
            Func<int, bool> offered = i => { project.SelectedSVNodes = new ISVNode[] { new HostSVNode((HostObjectManager)Get<IObjectManager>(), handle, devices[i]) }; return command.IsVisible(true); };
            Func<int, bool> disabled = i => ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[i]).Object).Disable;
            Assert.True(offered(0));
            // Runs with the arguments the command builds itself while device 0 is selected.
            command.ExecuteBatch(command.CreateBatchArguments());
            Assert.True(disabled(0));
            // A module below a remote device: the choice is hidden and the command refused, unless the module is already disabled.
            Assert.False(offered(1));
            // Given the module by handle and guid the command throws, and the module stays
            // enabled.
            Assert.Throws<BatchExecutionException>(() => command.ExecuteBatch(handle.ToString(), devices[1].ToString()));
            Assert.False(disabled(1));
            var module = Get<IObjectManager>().GetObjectToModify(handle, devices[1]);
            ((IDeviceObject)module.Object).Disable = true;
            Get<IObjectManager>().SetObject(module, true);
            Assert.True(offered(1));
        });
    }

    [Fact]
    public void RemoteDevicePage_RoundsTheHeartbeatItEnablesToTheCycleOfTheBusTaskTheBusNames()
    {
        StartNotifications();
        // The bus's DriverInfo names BusTask as its cycle task; a task of that name with a 4 ms
        // interval is then added at the project root.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent").Replace("<HostParameterSet>", "<DriverInfo BusCycleTask='BusTask'/><HostParameterSet>")),
            Device(16, "CANopen Manager", Connector(15, "child")), Device(18, "Remote", Connector(18, "child", NodeId(2))) }, (handle, devices) =>
        {
            Get<IObjectManager>().AddObject(handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.TaskConfig.HostTaskObject { Interval = "4", IntervalUnit = "ms" }, "BusTask", -1);
            var frame = Open(handle, devices[2]);
            using (var form = new Form())
            {
                form.Controls.Add(frame.Control);
                form.CreateControl();
                frame.Reload();
                var page = frame.Pages[0].Control;
                ((CheckBox)page.Controls.Find("_ckbEnableHeartbeatGeneration", true).Single()).Checked = true;
                // The default of 10 ms goes to the nearest multiple of the 4 ms bus cycle.
                Assert.Equal(12, ((NumericUpDown)page.Controls.Find("_numHeartbeatProducerTime", true).Single()).Value);
            }
        });
    }

    [Fact]
    public void RemoteDevicePage_HeartbeatDialogEnablesAConsumerWithTheManagersNodeAndTimeAndSavesItsEdit_KeepingAReadOnlyOne()
    {
        StartNotifications();
        string types = "<Types namespace='localTypes'>" + Struct("Struct_HeartbeatConsumingParameters", "HeartbeatConsumingNodeID:USINT HeartbeatTime:UINT") + "</Types>";
        // The second consumer is read-only in the description and waits for node 3 every 400 ms.
        Func<int, string, string> consumer = (id, rest) => "<Parameter ParameterId='" + id + "' type='localTypes:Struct_HeartbeatConsumingParameters'><Attributes channel='none'" + rest + "<Name>Consumer</Name></Parameter>";
        // The manager produces its heartbeat as node 1 every 200 ms; its consumers wait 150 % of that.
        string heartbeat = NodeId(1).Replace("'1'", "'288'") + Param(272, "UINT", "200", "Time") + Param(273, "BOOL", "TRUE", "Enable") + Param(274, "UINT", "1", "Node") + Param(275, "UINT", "150", "Ratio");
        // Parameters 272 to 275 give the manager's heartbeat time, enable, node and ratio; the
        // remote device has two consumer slots, the first empty and the second read-only for node
        // 3 at 400.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", heartbeat)),
            Device(18, "Remote", Connector(18, "child", NodeId(2) + consumer(0x11016010, "/>") + consumer(0x11016020, " offlineaccess='read'/><Default>" +
                "<Element name='HeartbeatConsumingNodeID'>3</Element><Element name='HeartbeatTime'>400</Element></Default>"))).Replace("<Types namespace='localTypes'/>", types) }, (handle, devices) =>
        {
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                string[] enabled = null;
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.HeartbeatPropertiesForm>(dialog =>
                {
                    var view = dialog.Controls.Find("_parametersTree", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    // The ticked consumer takes the manager's node and time; its time is then edited.
                    view.Nodes[0].BeginEdit(0);
                    // Column 1 holds the node and column 2 the time: 200 ms at 150 % gives 300.
                    enabled = new[] { 1, 2 }.Select(column => view.Nodes[0].ModelNode.GetValue(column).ToString()).ToArray();
                    view.Nodes[0].BeginEdit(2);
                    view.Controls.OfType<NumericUpDown>().Single().Value = 500;
                    view.Nodes[0].EndEdit(2, false);
                    // The read-only consumer can't be unticked.
                    view.Nodes[1].BeginEdit(0);
                }))
                    Press(frame.Pages[0].Control, "_btHeartbeatProperties");
                Assert.Equal(new[] { "1", "300" }, enabled);
                frame.Save(true);
            });
            var parameters = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // The first slot holds node 1 with the edited 500; the read-only slot keeps 3 and 400.
            Assert.Equal(new[] { "1 500", "3 400" }, new[] { 0x11016010, 0x11016020 }.Select(id => parameters.GetParameter(id).SubElements["HeartbeatConsumingNodeID"].Value + " " +
                parameters.GetParameter(id).SubElements["HeartbeatTime"].Value).ToArray());
        }, new[] { -1, 0, 1 });
    }

    [Fact]
    public void RemoteDevicePage_SdoChannelDialogOffersTheEdsSecondServerChannelAndSavesItsNodeIntoTheChannelTable_FlaggingADoubleNode()
    {
        StartNotifications();
        // The device's own channel 16#1200 has fixed COB-IDs; the second server channel 16#1201 has writable ones.
        Func<int, string, string> channel = (n, access) => "[120" + n + "]\nParameterName=Server SDO\nObjectType=0x9\nSubNumber=3\n" + EdsObject("120" + n + "sub0", "Count", "0x0005", "ro", "2") +
            EdsObject("120" + n + "sub1", "COB-ID client to server", "0x0007", access, "$NODEID+0x600") + EdsObject("120" + n + "sub2", "COB-ID server to client", "0x0007", access, "$NODEID+0x580");
        // Channel 0 has read-only COB-IDs and channel 1 writable ones, both $NODEID+0x600 and
        // $NODEID+0x580.
        string eds = EdsFile("[DeviceInfo]\nVendorName=Maker\nProductName=Remote\n[OptionalObjects]\nSupportedObjects=2\n1=0x1200\n2=0x1201\n" + channel(0, "ro") + channel(1, "rw"));
        string functions = "<Parameter ParameterId='0' type='localTypes:FLAGS_SupportedFunctions'><Attributes channel='none'/><Default>" +
            "<Element name='MultipleSDOChannelsSupported'>TRUE</Element></Default><Name>SupportedFunctions</Name></Parameter>";
        // WithEds supplies a </Types> so the supported-functions structure can be appended.
        WithDevices(new[] { Device(15, "CANbus", Connector(15, "parent")), Device(16, "CANopen Manager", Connector(15, "child", NodeId(1).Replace("'1'", "'288'"))),
            WithEds(Device(18, "Remote", Connector(18, "child", NodeId(2) + functions)), eds).Replace("</Types>", Struct("FLAGS_SupportedFunctions",
                "Nodeguarding_Supported:BOOL EMCY_Supported:BOOL HeartbeatProducing_Supported:BOOL HeartbeatConsuming_Supported:BOOL MultipleSDOChannelsSupported:BOOL") + "</Types>") }, (handle, devices) =>
        {
            var frame = Open(handle, devices[2]);
            Shown(frame, () =>
            {
                var seen = new System.Collections.Generic.List<string>();
                using (Answer<PELTELOR.ElreVia.DeviceEditorCANbus.SDOChannelForm>(dialog =>
                {
                    var view = dialog.Controls.Find("_ChannelTreeView", true).OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
                    var error = dialog.Controls.Find("_lblError", true).Single();
                    // Ticking channel 2 proposes the lowest node that neither the manager (1) nor the device (2) uses.
                    view.Nodes[1].BeginEdit(1);
                    // Records the row count, the proposed node and the client-to-server COB-ID:
                    // node 3, and 16#600 + 3 = 16#603.
                    seen.Add(view.Nodes.Count + " " + view.Nodes[1].ModelNode.GetValue(2) + " " + view.Nodes[1].ModelNode.GetValue(3));
                    // The device's own node on the second channel is flagged; a free one is not.
                    foreach (int node in new[] { 2, 5 })
                    {
                        view.Nodes[1].BeginEdit(2);
                        view.Controls.OfType<NumericUpDown>().Single().Value = node;
                        view.Nodes[1].EndEdit(2, false);
                        seen.Add(error.Text);
                    }
                }))
                    Press(frame.Pages[0].Control, "_btSDOChannelProperties");
                Assert.Equal(new[] { "2 3 16#603", "Error sdochannel double id", "Configuration ok" }, seen);
                frame.Save(true);
            });
            var parameters = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, devices[2]).Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // One table slot, for channel 2, holding node 5 as the build check reads it.
            Assert.Equal("1", parameters.GetParameter(0x01200000).Value);
            // The channel table's text is turned into one byte per slot, here node 5.
            Assert.Equal(new byte[] { 5 }, PELTELOR.ElreVia.DeviceEditorCANbus.ConvertHelper.ConvertStringToArray(parameters.GetParameter(0x01200001).Value, 1));
        }, new[] { -1, 0, 1 });
    }
}
