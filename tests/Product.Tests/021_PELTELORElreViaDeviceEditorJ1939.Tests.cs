/*
 * Exercises the J1939 device editor end to end. It builds device descriptions, a DBC network text
 * and database files as strings or temp files, installs them into the host, and drives the editor
 * pages, commands and data-access layer against them. WithNetwork is the shared fixture: it
 * imports the manager, ECU and optional PLC descriptions, creates a temporary primary project and
 * adds the devices through the add-device command, then restores the previous primary project and
 * removes the descriptions afterwards. Device text comes from the string builders Param, Pg,
 * Device, Manager and Ecu. Editor tests open a frame with Open, host its control in a form, call
 * Reload before reading controls and call Save before reading the stored parameters back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.DeviceObject;
using Product.Tests.Redundancy;
using Xunit;

/// <summary>
/// The tests run against the host's system instances, so each test undoes what it changes: the
/// project, the database folder and the thread culture.
/// </summary>
public class DeviceEditorJ1939Tests
{
    /// <summary>
    /// A small DBC network: node Engine sends EEC1 with two signals to Gauge, and node Gauge sends
    /// REQ to Engine. In DBC syntax 24|16@1+ (0.125,0) places EngineSpeed at start bit 24 with 16
    /// bits, little-endian and unsigned, scaled by 0.125 with offset 0; the DbcFile test reads this
    /// back as bit position 24 and scaling 0.125, with SPN 190 from the BA_ line. The CM_ comment
    /// spans a line break, and SIG_VALTYPE_ 1 marks Fl as an IEEE float. The tests look EEC1 up as
    /// PGN 0xF004 and REQ as 0xAE00.
    /// </summary>
    private const string Network =
        "BU_: Engine Gauge\n" +
        "BO_ 2364540158 EEC1: 8 Engine\n" +
        " SG_ EngineSpeed : 24|16@1+ (0.125,0) [0|8031.875] \"rpm\" Gauge\n" +
        " SG_ Torque : 8|8@1+ (1,-125) [-125|125] \"%\" Gauge\n" +
        "BO_ 2561605374 REQ: 3 Gauge\n" +
        " SG_ Fl : 0|32@1+ (1,0) [0|0] \"\" Engine\n" +
        "CM_ BO_ 2364540158 \"Engine\n controller\";\n" +
        "BA_ \"NmStationAddress\" BU_ Gauge 23;\n" +
        "BA_ \"SPN\" SG_ 2364540158 EngineSpeed 190;\n" +
        "SIG_VALTYPE_ 2561605374 Fl : 1;\n";

    /// <summary>
    /// Writes the text to a new, randomly named file in the temp folder and returns its path. The
    /// extension decides how callers read the file (.dbc, .db or .devdesc.xml), and the file is not
    /// deleted afterwards.
    /// </summary>
    private static string WriteFile(string text, string extension)
    {
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        File.WriteAllText(path, text);
        return path;
    }

    // The J1939 structures a device keeps its PGs and signals in, as the editor writes them.
    private const string Types =
        "<Types namespace='localTypes'>" +
        "<StructType name='PG_Offline_Params'><Component identifier='PGNName' type='std:WSTRING'/><Component identifier='PGNDescription' type='std:WSTRING'/></StructType>" +
        "<StructType name='PG_Online_Params'><Component identifier='PGN' type='std:UDINT'/><Component identifier='Length' type='std:UINT'/></StructType>" +
        "<StructType name='PG_P2POnline_Params'><Component identifier='PGN' type='std:UDINT'/><Component identifier='Length' type='std:UINT'/><Component identifier='SourceAddress' type='std:BYTE'/></StructType>" +
        "<StructType name='Signal_Offline_Params'><Component identifier='SPN' type='std:UDINT'/><Component identifier='Name' type='std:WSTRING'/><Component identifier='Description' type='std:WSTRING'/>" +
        "<Component identifier='Unit' type='std:WSTRING'/><Component identifier='Min' type='std:LREAL'/><Component identifier='Max' type='std:LREAL'/></StructType>" +
        "<StructType name='Signal_Online_Params'><Component identifier='BitSize' type='std:UINT'/><Component identifier='BitPos' type='std:UINT'/></StructType>" +
        "<StructType name='PG_Transmission_Params'><Component identifier='Priority' type='std:BYTE'/><Component identifier='TransmissionMode' type='std:BYTE'/>" +
        "<Component identifier='CycleTimeFactor' type='std:UDINT'/><Component identifier='DestinationAddress' type='std:BYTE'/></StructType>" +
        "<StructType name='Signal_Convert_Params_64'><Component identifier='Flags' type='std:BYTE'/><Component identifier='RAWType' type='std:BYTE'/><Component identifier='SignalType' type='std:BYTE'/>" +
        "<Component identifier='pSigValue' type='std:ULINT'/><Component identifier='Scaling' type='std:ULINT'/><Component identifier='Offset' type='std:ULINT'/></StructType></Types>";

    /// <summary>
    /// Builds one host parameter of a localTypes structure whose default is given as name/value
    /// pairs. Even indexes open an Element with that name, and odd indexes hold its value and close
    /// it. For example, PGN, 61184, Length, 8 yields &lt;Element
    /// name='PGN'&gt;61184&lt;/Element&gt;&lt;Element name='Length'&gt;8&lt;/Element&gt;. String
    /// values carry their own double quotes, which is why a stored PGNName reads back quoted.
    /// </summary>
    private static string Param(long id, string type, params string[] values) =>
        "<Parameter ParameterId='" + id + "' type='localTypes:" + type + "'><Attributes channel='none'/><Default>" +
        string.Concat(values.Select((v, i) => i % 2 == 0 ? "<Element name='" + v + "'>" : v + "</Element>")) + "</Default></Parameter>";

    // A PG at position n of the Tx list, with its signals (SPN, bit position, bit size).
    private static string Pg(int n, uint pgn, string name, params (uint spn, int pos, int size)[] signals)
    {
        // Each Tx slot owns a block of parameter ids 0x1000 wide. Slot n = 0 starts at 0x1001000
        // and n = 1 at 0x1002000; these are the ids the save tests read back.
        long id = 0x1001000 + n * 0x1000;
        // Layout inside a block: the PG's offline parameters sit at id, and its online parameters
        // (PGN and a fixed length of 8) at id + 1. Signal i uses id + 16 + 4i for offline data
        // (SPN, name S<spn>, empty texts, Min and Max 0), id + 17 + 4i for bit size and position,
        // and id + 19 + 4i for an input UINT mapped to a variable v<spn> created on demand. For
        // the second signal of slot 1 that gives 0x1002014, 0x1002015 and 0x1002017.
        return Param(id, "PG_Offline_Params", "PGNName", "\"" + name + "\"", "PGNDescription", "\"\"") + Param(id + 1, "PG_Online_Params", "PGN", pgn.ToString(), "Length", "8") +
            string.Concat(signals.Select((s, i) => Param(id + 16 + 4 * i, "Signal_Offline_Params", "SPN", s.spn.ToString(), "Name", "\"S" + s.spn + "\"", "Description", "\"\"", "Unit", "\"\"", "Min", "0", "Max", "0") +
                Param(id + 17 + 4 * i, "Signal_Online_Params", "BitSize", s.size.ToString(), "BitPos", s.pos.ToString()) +
                "<Parameter ParameterId='" + (id + 19 + 4 * i) + "' type='std:UINT'><Attributes channel='input'/><Mapping><VariableMapping Id='0' Variable='v" + s.spn + "' CreateVariable='true'/></Mapping></Parameter>"));
    }

    /// <summary>
    /// Wraps a device in a full description that carries the shared J1939 types. The connector
    /// argument is only the opening Connector tag, which this method closes after the host
    /// parameter set. The type number also appears in the device name, as J1939 24 or J1939 25.
    /// </summary>
    private static string Device(int type, string id, string connector, string parameters) =>
        "<DeviceDescription>" + Types + "<Device><DeviceIdentification><Type>" + type + "</Type><Id>" + id + "</Id><Version>1.0</Version></DeviceIdentification>" +
        "<DeviceInfo><Name>J1939 " + type + "</Name><Vendor>Maker</Vendor></DeviceInfo>" + connector + "<HostParameterSet>" + parameters + "</HostParameterSet></Connector></Device></DeviceDescription>";

    /// <summary>
    /// The J1939 manager description has module type 24 and a parent J1939 connector that the ECUs
    /// attach to. Its parameter 0 holds the file name of the chosen database.
    /// </summary>
    private static string Manager => Device(24, "J1939 Manager", "<Connector moduleType='24' interface='J1939' role='parent' connectorId='1' hostpath='-1'>",
        "<Parameter ParameterId='0' type='std:STRING'><Attributes channel='none'/><Name>Database</Name></Parameter>");

    /// <summary>
    /// An ECU description of module type 25 on a child J1939 connector. address is a typed literal
    /// such as BYTE#5, and local is TRUE or FALSE. Parameter 0 is the address, 2 the local flag (a
    /// TRUE value adds the Rx signals page), 9 a logger flag, and pgs appends the Pg parameters.
    /// </summary>
    private static string Ecu(string id, string address, string local, string pgs) => Device(25, id, "<Connector moduleType='25' interface='J1939' role='child' connectorId='1' hostpath='-1'>",
        "<Parameter ParameterId='0' type='std:BYTE'><Attributes channel='none'/><Default>" + address + "</Default><Name>Address</Name></Parameter>" +
        "<Parameter ParameterId='2' type='std:BOOL'><Attributes channel='none'/><Default>" + local + "</Default><Name>Local</Name></Parameter>" +
        "<Parameter ParameterId='9' type='std:BOOL'><Attributes channel='none'/><Default>TRUE</Default><Name>Logger</Name></Parameter>" + pgs);

    /// <summary>
    /// A PLC description with no types or parameters. Its parent connector of module type 4096
    /// hosts the manager when WithNetwork is called with bPlc set.
    /// </summary>
    private const string Plc = "<DeviceDescription><Types/><Device><DeviceIdentification><Type>4096</Type><Id>J1939 PLC</Id><Version>1.0</Version></DeviceIdentification>" +
        "<DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo><Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0' hostpath='-1'></Connector></Device></DeviceDescription>";

    /// <summary>
    /// Shorthand for the component manager's system instance of T.
    /// </summary>
    private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

    // Installs the descriptions, creates a project with a manager (under a PLC when one is asked for) and the ECUs under it (through
    // the host's add-device command) and hands the project handle, the manager's and the ECUs' guids to the test; removes it all afterwards.
    private static void WithNetwork(string[] ecus, Action<int, Guid, Guid[]> test, bool bPlc = false)
    {
        // All descriptions are imported into the repository's first source and removed from it
        // again in the finally block.
        var repository = Get<IDeviceRepository5>();
        // The file order fixes the id order used below: the manager first, then one file per ECU
        // in the given order, then the PLC last when bPlc is set.
        var files = new[] { WriteFile(Manager, ".devdesc.xml") }.Concat(ecus.Select(ecu => WriteFile(ecu, ".devdesc.xml"))).Concat(bPlc ? new[] { WriteFile(Plc, ".devdesc.xml") } : new string[0]).ToArray();
        // ImportDevice returns each file's device identification, so ids keeps the same order as
        // files.
        var ids = files.Select(file => repository.ImportDevice(file, repository.Sources[0], false)).ToArray();
        var projects = (HostProjects)Get<IEngine>().Projects;
        // The current primary project is remembered so the finally block can restore it even when
        // the test fails.
        IProject primary = projects.PrimaryProject;
        // A randomly named project in the temp folder gives each test its own objects.
        IProject project = projects.CreateProject(Path.GetTempPath(), Path.GetRandomFileName());
        // The new project is made primary, so code that reads the primary project, such as the
        // active application in the DBC import test, sees this one.
        projects.PrimaryProject = project;
        try
        {
            var objectMgr = Get<IObjectManager>();
            // The host's add-device command, created by its class guid and run in batch form.
            var add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
            // Adds a device under parent (Guid.Empty for the project root) and returns its guid by
            // looking the new object up by name. Single throws if the name is not unique in the
            // project, which is why the ECUs are named Ecu0, Ecu1 and so on.
            Func<Guid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification, string, Guid> addDevice = (parent, id, name) =>
            {
                // Batch arguments are the project handle and the parent guid, then -1, the
                // description's type, id and version, and the object name.
                add.ExecuteBatch(project.Handle.ToString(), parent.ToString(), "-1", id.Type.ToString(), id.Id, id.Version, name);
                return objectMgr.GetAllObjects(project.Handle, name).Single();
            };
            // With bPlc, the PLC (ids.Last()) is added first at the root and the manager is placed
            // under it; otherwise the manager sits at the root.
            Guid manager = addDevice(bPlc ? addDevice(Guid.Empty, ids.Last(), "PLC") : Guid.Empty, ids[0], "Manager");
            // Skip(1) drops the manager's id and Take(ecus.Length) leaves out the PLC's id. Each
            // ECU description therefore gets one device under the manager, named Ecu plus its
            // index.
            test(project.Handle, manager, ids.Skip(1).Take(ecus.Length).Select((id, i) => addDevice(manager, id, "Ecu" + i)).ToArray());
        }
        finally
        {
            // The previous primary project is restored before the temporary project is closed.
            projects.PrimaryProject = primary;
            project.Close();
            foreach (var id in ids)
                repository.RemoveDevice(id, repository.Sources[0], false);
        }
    }

    /// <summary>
    /// Opens the device's editor through a host frame and casts the result to the device editor
    /// frame whose pages and controls the tests inspect.
    /// </summary>
    private static HostDeviceEditorFrame Open(int handle, Guid device) =>
        (HostDeviceEditorFrame)new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, device), Guid.Empty, null);

    /// <summary>
    /// The manager's editor has only the database page. An ECU's page set depends on its Local
    /// parameter: ECU 5 is remote and ECU 6 is local.
    /// </summary>
    [Fact]
    public void EditorFactory_OpensTheManagerAndEcuEditorsWithTheirPages()
    {
        WithNetwork(new[] { Ecu("Remote", "BYTE#5", "FALSE", ""), Ecu("Local", "BYTE#6", "TRUE", "") }, (handle, manager, ecus) =>
        {
            Assert.Equal(new[] { "Database" }, Open(handle, manager).Pages.Select(page => page.PageName).ToArray());
            Assert.Equal(new[] { "General", "Tx signals", "Status" }, Open(handle, ecus[0]).Pages.Select(page => page.PageName).ToArray());
            // A local ECU (the controller itself) also receives signals.
            Assert.Equal(new[] { "General", "Tx signals", "Rx signals", "Status" }, Open(handle, ecus[1]).Pages.Select(page => page.PageName).ToArray());
        });
    }

    /// <summary>
    /// A stored database name survives a load and save of the database page only while the file
    /// exists in the host's J1939 Databases folder. Trucks.dbc is written there and kept; Gone.db
    /// is not there and is cleared.
    /// </summary>
    [Fact]
    public void DatabasePage_KeepsAnInstalledDatabaseAndDropsAMissingOne()
    {
        string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "J1939 Databases");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Trucks.dbc"), Network);
        try
        {
            WithNetwork(new string[0], (handle, manager, ecus) =>
            {
                var objectMgr = Get<IObjectManager>();
                // Reads parameter 0 of the manager's only connector from a fresh read copy, so
                // each check sees what the editor saved.
                Func<IParameter> database = () => ((IDeviceObject)objectMgr.GetObjectToRead(handle, manager).Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0);
                foreach (var name in new[] { "Trucks.dbc", "Gone.db" })
                {
                    // Each round first writes its name into the stored object through a modify
                    // copy and SetObject, so the two rounds do not depend on each other.
                    var device = (IDeviceObject)objectMgr.GetObjectToModify(handle, manager).Object;
                    device.Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0).Value = name;
                    objectMgr.SetObject(device.MetaObject, true, null);
                    var frame = Open(handle, manager);
                    // The frame's control is placed in a form whose handle is created, without
                    // showing it, before Reload and Save run.
                    using (var form = new Form())
                    {
                        form.Controls.Add(frame.Control);
                        form.CreateControl();
                        frame.Reload();
                        frame.Save(true);
                    }
                    // Trucks.dbc stays as it is; Gone.db is replaced by an empty string.
                    Assert.Equal(name == "Trucks.dbc" ? name : "", database().Value);
                }
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Two installed databases appear in the list under their names without extension. Choosing the
    /// second and setting it as default must store its file name without adding any host message.
    /// </summary>
    [Fact]
    public void DatabasePage_ListsTheInstalledDatabasesAndSavesTheOneSetAsDefault()
    {
        string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "J1939 Databases");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Cars.dbc"), Network);
        File.WriteAllText(Path.Combine(folder, "Trucks.dbc"), Network);
        try
        {
            WithNetwork(new string[0], (handle, manager, ecus) =>
            {
                var frame = Open(handle, manager);
                var page = frame.Pages.Single();
                // Reads a private field of the page by reflection; it reaches the list box and
                // toolbar button, which have no public accessor.
                Func<string, object> field = name => page.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
                var messages = ((HostMessageService)Get<IEngine>().MessageService).Messages;
                // The message count is taken before the page is used; the check after Save expects
                // the same count.
                int count = messages.Count;
                using (var form = new Form())
                {
                    form.Controls.Add(frame.Control);
                    form.Show();
                    frame.Reload();
                    var list = (ListBox)field("_databaseListBox");
                    Assert.Equal(new[] { "Cars", "Trucks" }, list.Items.Cast<object>().Select(list.GetItemText).ToArray());
                    // The selection is cleared first so that index 1 (Trucks) is the only selected
                    // item when the default button is clicked.
                    list.ClearSelected();
                    list.SelectedIndex = 1;
                    ((ToolStripButton)field("_btSetAsDefault")).PerformClick();
                    frame.Save(true);
                }
                Assert.Equal(count, messages.Count);
                // The stored value is the file name with its .dbc extension, even though the list
                // shows Trucks.
                Assert.Equal("Trucks.dbc", ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, manager).Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0).Value);
            });
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    // The user installs the database that already lies in the folder and confirms the overwrite: the database stays.
    [Fact]
    public void DatabasePage_InstallingAnInstalledDatabaseAgainKeepsIt()
    {
        // installed is the database file's final place in the folder, and it is written before the
        // editor opens.
        string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "J1939 Databases"), installed = Path.Combine(folder, "Trucks.db");
        Directory.CreateDirectory(folder);
        // The .dbc text is converted into a database file through the data-access factory. If
        // saving fails, the error text becomes the assertion's failure message.
        using (var dbc = DAOFactory.GetDaoFactory(WriteFile(Network, ".dbc")))
            Assert.True(dbc.SaveToFile(installed, out string error), error);
        try
        {
            WithNetwork(new string[0], (handle, manager, ecus) =>
            {
                var frame = Open(handle, manager);
                var page = frame.Pages.Single();
                using (var form = new Form())
                {
                    form.Controls.Add(frame.Control);
                    form.Show();
                    frame.Reload();
                    ((HostMessageService)Get<IMessageServiceWithKeys>()).PromptAnswers.Enqueue(PromptResult.Yes);
                    // The file chosen for installing is the one already lying at the target path.
                    Product.Tests.EthercatTests.ChooseFile(installed);
                    ((ToolStripButton)page.GetType().GetField("_btInstall", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page)).PerformClick();
                }
            });
            // The file is reopened after the editor is gone to check that it still holds EEC1.
            // With ?., a missing group makes the equality check fail instead of throwing.
            using (var factory = DAOFactory.GetDaoFactory(installed))
                Assert.Equal("EEC1", factory.GetPgDao().FindPGByPGN(0xF004)?.sName);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// The General page shows the Address parameter in its number box and the Local parameter in
    /// its check box. That means 5 and unchecked for the remote ECU, and 6 and checked for the
    /// local one.
    /// </summary>
    [Fact]
    public void EcuPage_ShowsTheEcuSettingsOfTheDevice()
    {
        WithNetwork(new[] { Ecu("Remote", "BYTE#5", "FALSE", ""), Ecu("Local", "BYTE#6", "TRUE", "") }, (handle, manager, ecus) =>
        {
            foreach (var ecu in ecus)
            {
                var frame = Open(handle, ecu);
                using (var form = new Form())
                {
                    form.Controls.Add(frame.Control);
                    form.CreateControl();
                    frame.Reload();
                    // Pages[0] is the General page, as the page order in the editor factory test
                    // shows.
                    Control page = frame.Pages[0].Control;
                    // Find searches all child controls, and Single fails if the name appears zero
                    // times or more than once.
                    Assert.Equal(ecu == ecus[0] ? 5m : 6m, ((NumericUpDown)page.Controls.Find("_numAddress", true).Single()).Value);
                    Assert.Equal(ecu == ecus[1], ((CheckBox)page.Controls.Find("_ckLocalDevice", true).Single()).Checked);
                }
            }
        });
    }

    /// <summary>
    /// The Tx signals page groups signals under their PGs and checks their bit ranges for overlap.
    /// PropA's signals cover bits 24-39 and 8-15, so nothing overlaps and its group has no tooltip.
    /// In CCVS, SPN 84 covers bits 8-23, SPN 595 (16-17) and SPN 71 (20-23) lie inside it, and SPN
    /// 70 (2-3) does not.
    /// </summary>
    [Fact]
    public void SignalPage_ShowsThePgsWithTheirSignalsAndMarksOverlappingSignals()
    {
        string pgs = Pg(0, 0xEF00, "PropA", (190, 24, 16), (513, 8, 8)) + Pg(1, 0xFEF1, "CCVS", (84, 8, 16), (595, 16, 2), (70, 2, 2), (71, 20, 4));
        WithNetwork(new[] { Ecu("Local", "BYTE#5", "TRUE", pgs) }, (handle, manager, ecus) =>
        {
            var frame = Open(handle, ecus[0]);
            using (var form = new Form())
            {
                form.Controls.Add(frame.Control);
                form.CreateControl();
                frame.Reload();
                // Pages[1] is the Tx signals page, and _PGList is its tree table.
                var list = (TreeTableView)frame.Pages[1].Control.Controls.Find("_PGList", true).Single();
                // The model's sentinel is the root row; its children are the PG rows in list
                // order.
                var groups = Enumerable.Range(0, list.Model.Sentinel.ChildCount).Select(i => (ITreeTableNode2)list.Model.Sentinel.GetChild(i)).ToArray();
                // Column 2 of each row holds its icon and name label.
                Assert.Equal(new[] { "PropA", "CCVS" }, groups.Select(pg => ((IconLabelTreeTableViewCellData)pg.GetValue(2)).Label.ToString()).ToArray());
                // The child counts equal the number of signals passed to each Pg call.
                Assert.Equal(new[] { 2, 4 }, groups.Select(pg => pg.ChildCount).ToArray());
                Assert.Equal("", groups[0].GetToolTipText(2));
                // SPN 595 (bits 16-17) lies inside SPN 84 (bits 8-23), SPN 70 (bits 2-3) beside it.
                Assert.Equal("Some signals of this PG have errors", groups[1].GetToolTipText(2));
                // Child 1 of CCVS is SPN 595. Its tooltip names the signal it overlaps by name and
                // SPN.
                Assert.Equal("Overlaps signal S84 (SPN 84)", ((ITreeTableNode2)groups[1].GetChild(1)).GetToolTipText(2));
                // Child 2 is SPN 70, which shares no bit with any other signal.
                Assert.Equal("", ((ITreeTableNode2)groups[1].GetChild(2)).GetToolTipText(2));

                // The bit-layout editor of CCVS shows each signal's bits; SPN 595 has no bit of its own.
                list.Nodes[1].Selected = true;
                var toolbar = frame.Pages[1].Control.Controls.Find("_toolStrip", true).Cast<ToolStrip>().Single();
                // Clicking the button opens an EditPg form for the selected row. The form is found
                // through Application.OpenForms, so exactly one must be open.
                toolbar.Items.Cast<ToolStripItem>().Single(item => item.Name == "_btDataLayoutEditor").PerformClick();
                var editor = Application.OpenForms.OfType<EditPg>().Single();
                try
                {
                    // The title names both the PG and the ECU object that owns it.
                    Assert.Equal(new[] { "CCVS", "Data layout of CCVS (Ecu0)" }, new[] { editor.SelectedPg.sName, editor.Text });
                    // Pending window messages are processed before the memory view is read.
                    Application.DoEvents();
                    var memory = editor.Controls.Find("_memoryView", true).Cast<PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView.MemoryView>().Single();
                    foreach (var spn in new[] { 595u, 70u })
                    {
                        // Selecting a signal in the editor makes it the memory view's single
                        // selected signal.
                        editor.RaiseSelectionChanged(editor.SelectedPg.SignalList.Cast<ConfigSignal>().Single(signal => signal.uiSPN == spn));
                        var bits = memory.SelectedSignals.Single();
                        // Both signals are 2 bits wide, so each has two bit boxes.
                        Assert.Equal(2, bits.SignalBitBoxList.Count);
                        // Only SPN 595 has all its bits inside another signal; bits 2-3 of SPN 70
                        // are shared with nothing.
                        Assert.Equal(spn == 595u, bits.AllBitsIntersected);
                    }
                    // A click on a signal in the editor selects that signal in the list in place of the group.
                    editor.RaiseSelectionChanged(2);
                    Assert.Equal(new[] { list.Nodes[1].Nodes[2] }, list.SelectedNodes);
                }
                finally
                {
                    // Closing the editor in finally keeps a leftover EditPg from breaking the
                    // OpenForms lookup of later tests.
                    editor.Close();
                }

                // PropA (peer to peer, sent by the local ECU) enabled for download and saved: its signals keep their I/O channels
                // with their variables; the disabled CCVS has none.
                groups[0].SetValue(0, SeveralCheckedStates.Checked);
                // Save runs while the form still holds the frame's control.
                frame.Save(true);
            }
            // A read copy of the ECU after saving.
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, ecus[0]).Object).Connectors.Cast<IConnector>().Single();
            // 0x1002000 is the block of CCVS in slot 1. Its offline parameters keep the quoted
            // name even though CCVS was not enabled.
            Assert.Equal("\"CCVS\"", connector.HostParameterSet.GetParameter(0x1002000).SubElements["PGNName"].Value);
            // Parameter 0x1000000 is not one that Pg builds; after the save it holds 1.
            Assert.Equal("1", connector.HostParameterSet.GetParameter(0x1000000).Value);
            // 0x1001013 is the mapping parameter of signal 0 in slot 0, and it keeps variable
            // v190.
            Assert.Equal("v190", ((IDataElement)connector.HostParameterSet.GetParameter(0x1001000 + 16 + 3)).IoMapping.VariableMappings[0].Variable);
            // 0x1002017, the mapping of the second CCVS signal, no longer exists.
            Assert.Null(connector.HostParameterSet.GetParameter(0x1002000 + 16 + 4 + 3));
            {
            }
        });
    }

    // Under a locale with a decimal comma a signal's stored maximum of 1.5 stays 1.5 when the page loads and saves it.
    [Fact]
    public void SignalPage_KeepsAFractionalSignalLimitUnderADecimalCommaLocale()
    {
        // The Pg XML is edited so that the Max default of SPN 84 becomes 1.5. Only the Max element
        // with value 0 matches the search text; Min stays 0.
        string pgs = Pg(0, 0xFEF1, "CCVS", (84, 8, 16)).Replace("<Element name='Max'>0</Element>", "<Element name='Max'>1.5</Element>");
        WithNetwork(new[] { Ecu("Local", "BYTE#5", "TRUE", pgs) }, (handle, manager, ecus) =>
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as decimal separator, so any text conversion that follows the
            // current culture would treat 1.5 differently.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                var frame = Open(handle, ecus[0]);
                using (var form = new Form())
                {
                    form.Controls.Add(frame.Control);
                    form.CreateControl();
                    frame.Reload();
                    var list = (TreeTableView)frame.Pages[1].Control.Controls.Find("_PGList", true).Single();
                    ((ITreeTableNode2)list.Model.Sentinel.GetChild(0)).SetValue(0, SeveralCheckedStates.Checked);
                    // Checking the PG enables it for download, so its signals are written on save.
                    frame.Save(true);
                }
            }
            finally
            {
                // The culture is restored before the stored value is read and before WithNetwork
                // cleans up.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, ecus[0]).Object).Connectors.Cast<IConnector>().Single();
            // The offline parameters of signal 0 in slot 0 sit at 0x1001010, and the stored text
            // must stay 1.5 with a point.
            Assert.Equal("1.5", connector.HostParameterSet.GetParameter(0x1001000 + 16).SubElements["Max"].Value);
        });
    }

    /// <summary>
    /// The J1939 singleton is requested before the network exists. Afterwards it lists the manager
    /// that WithNetwork added in its device buffer.
    /// </summary>
    [Fact]
    public void Singleton_IsCreatedAtStartAndKeepsTheManagers()
    {
        Get<IJ1939Singleton>();
        WithNetwork(new string[0], (handle, manager, ecus) =>
        {
            Assert.Contains(manager, Get<IJ1939Singleton>().J1939ManagerDeviceBuffer.DeviceGuids.Cast<Guid>());
        });
    }

    /// <summary>
    /// Raising the before-compile event runs the J1939 configuration check. Remote ECUs that share
    /// an address produce a message in the J1939 category, while a local and a remote ECU on the
    /// same address produce none.
    /// </summary>
    [Fact]
    public void ConfigCheck_ReportsAddressConflictsOfRemoteEcusAsMessages()
    {
        Get<IJ1939Singleton>();
        var versions = (HostCompilerVersionManager)Get<ICompilerVersionManager>();
        var languageModels = (HostLanguageModelManager)Get<ILanguageModelManager>();
        Version old = versions.CompilerVersion;
        // Two remote ECUs on address 9 conflict; a local and a remote ECU may share address 10.
        WithNetwork(new[] { Ecu("A", "BYTE#9", "FALSE", ""), Ecu("B", "BYTE#9", "FALSE", ""), Ecu("C", "BYTE#10", "FALSE", ""), Ecu("D", "BYTE#10", "TRUE", "") }, (handle, manager, ecus) =>
        {
            try
            {
                // The compiler version is set only for the duration of the event and restored in
                // finally, so later tests see the previous one.
                versions.CompilerVersion = new Version(3, 5, 8, 0);
                // The event is raised with a new application guid that matches no object in the
                // project.
                languageModels.RaiseBeforeCompile(Guid.NewGuid());
            }
            finally
            {
                versions.CompilerVersion = old;
            }
            // Single requires exactly one J1939 message, so the pair on address 10 must not add
            // one.
            var message = Get<IMessageStorage>().GetMessages(PELTELOR.ElreVia.DeviceEditorJ1939.Errors.J1939MessageCategory.Instance).Single();
            // The ECU list may end in a separator, which is trimmed before comparing.
            Assert.Equal("Address 9 is used by more than one ECU: Ecu0, Ecu1", message.Text.TrimEnd(',', ' '));
            // The manager's controller compiles no active application: the error is a message only, the error POU stays empty.
            Assert.DoesNotContain(Get<IJ1939Singleton>().LanguageModelProvider, languageModels.LanguageModels);
            // The provider still renders language model text: it declares the J1939_Errors POU,
            // but without the address error.
            string pou = Get<IJ1939Singleton>().LanguageModelProvider.GetLanguageModel();
            Assert.Contains("name=\"J1939_Errors\"", pou);
            Assert.DoesNotContain("Address 9", pou);
        });
    }

    /// <summary>
    /// The ECU editor's Status page holds the J1939 status control. The logger filter created for
    /// an ECU connector hides an entry with component id 1 and shows one with 4128.
    /// </summary>
    [Fact]
    public void StatusAndLoggerPages_MatchEcuConnectorsAndFilterTheirEntries()
    {
        WithNetwork(new[] { Ecu("Remote", "BYTE#5", "FALSE", "") }, (handle, manager, ecus) =>
        {
            var connector = ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, ecus[0]).Object).Connectors.Cast<IConnector>().Single();
            // The ECU editor's status page shows the control of the J1939 status factory.
            var frame = Open(handle, ecus[0]);
            // Reload runs here without a hosting form.
            frame.Reload();
            Assert.Equal("J1939StatusControl", frame.Pages.Single(page => page.PageName == "Status").Control.Controls[0].GetType().Name);

            // The logger page filter factory is created by its class guid and bound to the ECU's
            // connector.
            var filter = ComponentManager.Singleton.CreateInstance<ILoggerPageFilterFactory>(new Guid("{538C75FB-83D0-45D8-A1E2-B9DADF163855}")).CreateLoggerPageFilter(connector);
            Assert.False(filter.ShowLoggerEntry(Fake<ILoggerEntries>.Of("CmpID", 1u, "ErrorID", 0u)));
            Assert.True(filter.ShowLoggerEntry(Fake<ILoggerEntries>.Of("CmpID", 4128u, "ErrorID", 0u)));
        });
    }

    /// <summary>
    /// The data-access layer keeps PGs and signals in SQLite: an in-memory database is filled,
    /// written to a file and read back.
    /// </summary>
    [Fact]
    public void SqliteDatabase_KeepsGroupsWithTheirSignalsInAFile()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".db");
        // :memory: is SQLite's name for a database held only in memory; this one is disposed at
        // the end of the using block.
        using (var memory = DAOFactory.GetDaoFactory(":memory:"))
        {
            var speed = new Signal { uiSPN = 190, sName = "EngineSpeed", usBitSize = 16, dScaling = 0.125, Link = new Signal.PGLink { BitPos = 24 } };
            // The group is saved together with its signal list, and the signal's bit position
            // travels in its PG link.
            memory.GetPgDao().Save(new ParameterGroup { uiPGN = 0xF004, sName = "EEC1", usLength = 8, byPriority = 3, SignalList = new System.Collections.Generic.List<Signal> { speed } });
            Assert.True(memory.SaveToFile(file, out string error), error);
        }
        using (var factory = DAOFactory.GetDaoFactory(file))
        {
            // The pattern uses % as a wildcard on both sides, so %EC% matches EEC1.
            Assert.Equal("EEC1", factory.GetPgDao().FindByText("%EC%").Single().sName);
            var signal = factory.GetSignalDao().FindSignalsByPGN(0xF004).Single();
            // Comparing tuples checks SPN, bit position and scaling in one assertion.
            Assert.Equal((190u, (ushort)24, 0.125), (signal.uiSPN, signal.Link.BitPos, signal.dScaling));
        }
        // A file that is no database of this version opens no connection.
        using (var factory = DAOFactory.GetDaoFactory(WriteFile("no database", ".db")))
            Assert.Null(factory.Connection);
    }

    /// <summary>
    /// DbcFile parses the Network text into PGs keyed by PGN and into ECUs with the groups they
    /// send and receive. DAOFactory also opens a .dbc path directly.
    /// </summary>
    [Fact]
    public void DbcFile_ReadsGroupsSignalsAndUnits()
    {
        var dbc = new DbcFile(WriteFile(Network, ".dbc"));

        // Parse reports problems to the reporter and returns whether the file was accepted.
        Assert.True(dbc.Parse(new ErrorReporter()));
        var eec1 = dbc.ParameterGroups[0xF004];
        // The leading space of the comment's second line is dropped, and the line break is kept.
        Assert.Equal("Engine\ncontroller", eec1.sDescription);
        var speed = eec1.SignalList.Single(s => s.sName == "EngineSpeed");
        Assert.Equal((190u, (ushort)24, 0.125), (speed.uiSPN, speed.Link.BitPos, speed.dScaling));
        // SIG_VALTYPE_ 1 turns Fl, the only signal of REQ, into a FLOAT.
        Assert.Equal(J1939Datatype.FLOAT, dbc.ParameterGroups[0xAE00].SignalList.Single().eDatatype);
        var gauge = dbc.GetEcus().Single(ecu => ecu.Name == "Gauge");
        // NmStationAddress 23 becomes Gauge's preferred address.
        Assert.Equal(23, gauge.PreferredAddress);
        // Gauge sends REQ. Engine, the receiver named on Fl, gets REQ among its peer-to-peer
        // received groups.
        Assert.Equal(0xAE00u, gauge.TxParameterGroups.Single().uiPGN);
        Assert.Equal(0xAE00u, dbc.GetEcus().Single(ecu => ecu.Name == "Engine").RxP2PParameterGroups.Single().uiPGN);

        using (var factory = DAOFactory.GetDaoFactory(WriteFile(Network, ".dbc")))
        {
            Assert.Equal("EEC1", factory.GetPgDao().FindPGByPGN(0xF004).sName);
            // Only Torque contains orq, so the pattern returns that single signal.
            Assert.Equal(new[] { "Torque" }, factory.GetSignalDao().FindByText("%orq%").Select(s => s.sName).ToArray());
        }
    }

    /// <summary>
    /// A broken DBC file is refused both by DbcFile itself and by the import command.
    /// </summary>
    [Fact]
    public void DbcImport_RefusesAFileWithASyntaxErrorAndReportsItsLine()
    {
        var reporter = new ErrorReporter();
        // BO_ 12 broken lacks the rest of a message line, so parsing fails. That line is the
        // second line of the text, and the one logged message carries position 1.
        Assert.False(new DbcFile(WriteFile("BU_: Engine\nBO_ 12 broken\n", ".dbc")).Parse(reporter));
        Assert.Equal(1, reporter.LogMessages.Single().Position);

        WithNetwork(new string[0], (handle, manager, ecus) =>
        {
            // The DBC import command is created by its class guid and answers to the batch words
            // devices import_dbc_network.
            var import = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("B5913C86-3868-4E4E-9313-F5FF06B79AD5"));
            Assert.Equal(new[] { "devices", "import_dbc_network" }, import.BatchCommand);
            // Batch arguments are the project handle, the manager guid, the DBC path and False; a
            // broken file makes the command throw.
            var error = Assert.ThrowsAny<Exception>(() => import.ExecuteBatch(new[] { handle.ToString(), manager.ToString(), WriteFile("BU_: Engine\nBO_ 12 broken\n", ".dbc"), "False" }));
            Assert.Contains("not a valid DBC file", error.Message);
            // Besides the exception, exactly one message is stored in the DBC import category.
            Assert.Single(Get<IMessageStorage>().GetMessages(PELTELOR.ElreVia.DeviceEditorJ1939.DBC.DbcImportMessageCategory.Instance));
        });
    }

    /// <summary>
    /// With a PLC in the project, importing the network adds one ECU per node under the manager.
    /// Engine becomes Engine_1 because a POU named Engine already exists in the built active
    /// application, and Gauge takes address 23 from the file.
    /// </summary>
    [Fact]
    public void DbcImport_AddsTheNodesAsEcusWithTheirGroupsUnderNamesFreeInTheBuiltApplication()
    {
        WithNetwork(new[] { Ecu("Ecu", "BYTE#0", "FALSE", "") }, (handle, manager, ecus) =>
        {
            var objectMgr = Get<IObjectManager>();
            // The PLC's application is the project's active one; a POU in it already takes the name "Engine".
            Guid app = Get<IEngine>().Projects.PrimaryProject.ActiveApplication;
            objectMgr.AddObject(handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.POUObject.HostPOUObject(), "Engine", -1);
            // Removing the only ECU leaves the manager without children, so afterwards its
            // sub-objects are just the imported nodes.
            objectMgr.RemoveObject(handle, ecus[0]);
            // The project is built after the POU is added and before the import runs.
            Get<IEngine>().CommandManager.GetBatchCommand(new[] { "build" }).ExecuteBatch(new string[0]);

            var import = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("B5913C86-3868-4E4E-9313-F5FF06B79AD5"));
            import.ExecuteBatch(new[] { handle.ToString(), manager.ToString(), WriteFile(Network, ".dbc"), "False" });
            var added = objectMgr.GetMetaObjectStub(handle, manager).SubObjectGuids.Select(guid => objectMgr.GetObjectToRead(handle, guid)).ToArray();
            // The name Engine is already taken, so that node gets the suffix _1; Gauge is free and
            // keeps its name.
            Assert.Equal(new[] { "Engine_1", "Gauge" }, added.Select(mo => mo.Name).ToArray());
            var engine = ((IDeviceObject)added[0].Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // Engine sends EEC1, which lands in Tx slot 0, whose block starts at 0x1001000.
            Assert.Equal("\"EEC1\"", engine.GetParameter(0x1001000).SubElements["PGNName"].Value);
            var gauge = ((IDeviceObject)added[1].Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
            // Address parameter 0 holds the station address as a BYTE literal.
            Assert.Equal("BYTE#23", gauge.GetParameter(0).Value);
        }, true);
    }
}
