/*
 * Tests of a device editor UI library. A binding class maps properties to device parameter ids,
 * and a test device supplies those parameters. A FormParameterLoader built from both binds
 * WinForms controls to the parameters by property name, so typing a value writes it to the device
 * and Reload reads the device again. Most tests follow the same order: Device() builds the
 * parameters, Loader() adds the device to a project handle and wraps it in an editor, then
 * controls are loaded. The remaining tests cover a channels table builder, per-object grid column
 * widths, read-only grids in online mode, localized enum descriptions, and a full editor opened on
 * a script-built project that saves an edited grid cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.Loader;
using CodeBaseUI.OnlineMode;
using DeviceBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Each ParameterBind number is the id of the parameter the property reads and writes. These
	/// ids match the ones Device() creates, so Speed is parameter 100 with the value 42, and Gain
	/// is 105 with 2.5.
	/// </summary>
	[DeviceBind("dev-005")]
	[ConnectorBind("Test.Bus")]
	[SpeedVerifier005]
	public class PanelBinding005 : IDeviceBinding
	{
		[ParameterBind(100)]
		public int Speed { get; set; }

		[ParameterBind(102)]
		public string Address { get; set; }

		[ParameterBind(103)]
		public string Zone { get; set; }

		[ParameterBind(104)]
		public string Variable { get; set; }

		[ParameterBind(105)]
		public float Gain { get; set; }

		/// <summary>
		/// Mode1 and Mode2 are the two enumeration parameters. The channels table reaches them by
		/// the names "Mode" plus the row number counted from one.
		/// </summary>
		[ParameterBind(110)]
		public int Mode1 { get; set; }

		[ParameterBind(111)]
		public int Mode2 { get; set; }

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// The object given here is kept, and it is only written through this method.
		/// </summary>
		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}

	// A device verifier: a speed above 50 is an error of the Speed property.
	[AttributeUsage(AttributeTargets.Class)]
	public class SpeedVerifier005Attribute : Attribute, IDeviceVerifier
	{
		/// <summary>
		/// The cast ties this verifier to PanelBinding005. A speed of exactly 50 passes. The error
		/// is keyed by the property name, so the loader can show its text on the control bound to
		/// Speed.
		/// </summary>
		public IEnumerable<IDeviceMessage> Verify(DeviceVerifierContext context)
		{
			if (((PanelBinding005)context.GetDeviceBinding()).Speed > 50)
				yield return context.Messager.CreateError("Speed", "Too fast", "Too fast");
		}
	}

	public enum Mode005
	{
		/// <summary>
		/// Bad takes its text from the resource key. Plain has no attribute, so GetDescription
		/// falls back to the field name "Plain".
		/// </summary>
		[DescriptionLocalized(typeof(Res005), "HandleControl_InvalidValue")]
		Bad = 1,
		Plain = 2,
	}

	public static class Res005
	{
		/// <summary>
		/// A new ResourceManager is made on each read. It looks up "CodeBaseUI.Strings" in the
		/// assembly that holds FormParameterLoader, where the test expects this key to read
		/// "Invalid value.".
		/// </summary>
		public static ResourceManager ResourceManager => new ResourceManager("CodeBaseUI.Strings", typeof(FormParameterLoader).Assembly);
	}

	public class CodeBaseUITests
	{
		/// <summary>
		/// Value and DefaultValue both get the given text. IsRangeType is true only when a min is
		/// passed, so among the device's parameters only Speed (0 to 100) is a range parameter.
		/// Every parameter gets an empty sub-element collection.
		/// </summary>
		static IParameter Param(long id, string value, string baseType, string name, string unit = null, string min = null, string max = null) =>
			LmObject.Of<IParameter>(new Dictionary<string, object>
			{
				["Id"] = id, ["Value"] = value, ["DefaultValue"] = value, ["BaseType"] = baseType, ["VisibleName"] = name, ["Unit"] = unit,
				["IsRangeType"] = min != null, ["MinValue"] = min, ["MaxValue"] = max,
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			});

		// An enumeration parameter whose values show their names and carry their numbers.
		static IParameter Mode(long id, string value)
		{
			IEnumerationValue Entry(string name) => LmObject.Of<IEnumerationValue>(new Dictionary<string, object> { ["VisibleName"] = name });
			// The host's values come as an array of their own class, which the combo box binds to.
			var values = new[] { new ExtEnumerationValue<string>(Entry("Off"), "0"), new ExtEnumerationValue<string>(Entry("On"), "1"), new ExtEnumerationValue<string>(Entry("Auto"), "2") };
			// The default is "0" (Off) whatever value is given, and IEnumerationDataElement is
			// passed as an extra type besides IParameter.
			return LmObject.Of<IParameter>(new Dictionary<string, object>
			{
				["Id"] = id, ["Value"] = value, ["DefaultValue"] = "0", ["BaseType"] = "INT", ["VisibleName"] = "Mode", ["IsEnumeration"] = true, ["EnumerationValues"] = values,
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			}, typeof(IEnumerationDataElement));
		}

		/// <summary>
		/// Worked inputs: the Address bytes are written as an array text, the STRING Zone "-3.3" is
		/// shown later as "-03:30", and Variable is stored quoted. Mode1 is "1" (On) and Mode2 is
		/// "2" (Auto).
		/// </summary>
		static TestDevice017 Device() => new TestDevice017("dev-005",
			Param(100, "42", "INT", "Speed", "rpm", "0", "100"), Param(102, "[192, 168, 0, 1]", "ARRAY [0..3] OF BYTE", "Address"), Param(103, "-3.3", "STRING", "Zone"), Param(104, "'PLC_PRG.x'", "STRING", "Variable"), Param(105, "2.5", "LREAL", "Gain"),
			Mode(110, "1"), Mode(111, "2"));

		// The loader of a device editor page: the editor shows the device added to the project.
		static FormParameterLoader Loader(TestDevice017 device, int handle)
		{
			// Every test passes its own handle (501 to 505), so each one adds its device under a
			// different project handle.
			Guid guid = device.AddTo(handle);
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// One delegate serves both GetObjectToRead and GetObjectToModify, so the loader reads
			// and writes the same object, fetched by handle and guid.
			Func<IMetaObject> read = () => objectMgr.GetObjectToRead(handle, guid);
			IEditor editor = LmObject.Of<IEditor>(new Dictionary<string, object>
			{
				["ProjectHandle"] = handle, ["ObjectGuid"] = guid, ["GetObjectToRead"] = read, ["GetObjectToModify"] = read,
			});
			// Takes the first registered IDeviceAdapterFactory. First throws if none is
			// registered.
			var factory = (IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(IDeviceAdapterFactory)).First());
			return new FormParameterLoader(factory.Create<PanelBinding005>(), editor, new ErrorProvider());
		}

		[Fact]
		public void Loader_ShowsTheParameterInATextBoxAndSavesWhatIsTyped()
		{
			TestDevice017 device = Device();
			FormParameterLoader loader = Loader(device, 501);
			var box = new TextBox();
			var label = new Label();
			var changed = new List<string>();
			// The handler is attached only after loading, so the load itself adds nothing to
			// changed; only the typed "7" does.
			loader.LoadControl("Speed", box, label);
			loader.PropertyValueChanged += (s, e) => changed.Add(e.PropertyName);
			// The label shows the parameter name with its unit in parentheses.
			Assert.Equal(("42", "Speed (rpm)"), (box.Text, label.Text));

			box.Text = "7";
			Assert.Equal("7", device.Parameters[100].Value);
			Assert.Equal(new[] { "Speed" }, changed);

			// A range parameter takes digits only; the device is read again on reload.
			var key = new KeyPressEventArgs('x');
			// OnKeyPress is protected, so it is invoked through reflection to simulate a
			// keystroke. The letter 'x' is refused, which marks the event handled.
			typeof(TextBox).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { key });
			Assert.True(key.Handled);
			device.Parameters[100].Value = "9";
			loader.Reload();
			Assert.Equal("9", box.Text);

			// An LREAL parameter without a declared range takes any double.
			var gain = new TextBox();
			loader.LoadControl("Gain", gain);
			Assert.Equal("2.5", gain.Text);

			// A property the device has no parameter for is hidden with its label.
			var missing = new TextBox();
			// No parameter is bound to "Nothing", so both the box and its label end up hidden.
			loader.LoadControl("Nothing", missing, label);
			Assert.False(missing.Visible || label.Visible);
		}

		// A page validates its controls as they are reloaded: the device's messages are those of the values read again.
		[Fact]
		public void Loader_ValidatesReloadedControlsAgainstTheReloadedDevice()
		{
			TestDevice017 device = Device();
			FormParameterLoader loader = Loader(device, 505);
			var box = new TextBox();
			loader.LoadControl("Speed", box);
			// Each reloaded control is validated, so the verifier runs on the values just read.
			loader.ControlReloaded += (s, e) => loader.ValidateControl(e.PropertyName);
			device.Parameters[100].Value = "60";
			loader.Reload();
			// 60 is above 50, so the error provider carries "Too fast" for the Speed box.
			Assert.Equal(("60", "Too fast"), (box.Text, loader.ErrProvider.GetError(box)));
			device.Parameters[100].Value = "9";
			loader.Reload();
			// At 9 the verifier yields nothing, and the box's error text is cleared to an empty
			// string.
			Assert.Equal("", loader.ErrProvider.GetError(box));
		}

		[Fact]
		public void Loader_ShowsIpAddressesAndTimeZonesInTheirBoxesAndStoresTheDeviceForm()
		{
			TestDevice017 device = Device();
			FormParameterLoader loader = Loader(device, 502);
			var ip = new iptb.IPTextBox();
			var zone = new tztb.TZTextBox();
			loader.LoadControl("Address", ip);
			loader.LoadControl("Zone", zone);
			// The byte array text becomes dotted form, and "-3.3" is shown as "-03:30".
			Assert.Equal(("192.168.0.1", "-03:30"), (ip.Text, zone.Text));

			ip.Text = "10.0.0.2";
			zone.Text = "05:00";
			// Texts of STRING parameters are stored quoted.
			Assert.Equal(("[10, 0, 0, 2]", "'05.00'"), (device.Parameters[102].Value, device.Parameters[103].Value));
			// The box also exposes the typed address as bytes.
			Assert.Equal(new byte[] { 10, 0, 0, 2 }, ip.IpByteArray);
			device.Parameters[103].Value = "-10.0";
			loader.Reload();
			// "-10.0" read again shows as "-10:00".
			Assert.Equal("-10:00", zone.Text);
		}
	
		[Fact]
		public void Loader_BindsAMappingVariableToTheSingleLineEditorWithoutTabs()
		{
			TestDevice017 device = Device();
			FormParameterLoader loader = Loader(device, 504);
			var variable = new CodeBaseUI.Controls.SingleLineMappingVariableControl();
			loader.LoadControl("Variable", variable);
			Assert.Equal("PLC_PRG.x", variable.Text);

			// A tab typed into the editor moves the focus instead, so it never reaches the value.
			variable.Text = "GVL.\ty";
			// The tab is dropped from the text, and the stored value is quoted like other STRING
			// texts.
			Assert.Equal(("GVL.y", "'GVL.y'"), (variable.Text, device.Parameters[104].Value));
		}

		[Fact]
		public void ChannelsTable_PutsABoundComboBoxUnderEachColumnOfEachRow()
		{
			TestDevice017 device = Device();
			FormParameterLoader loader = Loader(device, 503);
			var builder = new ChannelsTableBuilder();
			// ComboBox is accepted here, while TextBox is refused just below.
			builder.AddColumn("Mode", typeof(ComboBox));
			builder.AddRow("Ch 1");
			builder.AddRow("Ch 2");
			// Only control types with an initializer can make a column.
			Assert.Throws<ArgumentException>(() => builder.AddColumn("Text", typeof(TextBox)));

			var table = new TableLayoutPanel();
			new Form().Controls.Add(table);
			var rows = new List<IList<Control>>();
			// The name function ignores the column and gives "Mode1" and "Mode2" for rows 0 and 1.
			// rows.Add receives each row's controls.
			builder.Build(loader, table, (column, row) => "Mode" + (row + 1), rows.Add);
			// Row 0 holds the column headers and column 0 the row titles, so the combo box of row
			// r sits at (1, r + 1).
			Assert.Equal(("Mode", "Ch 1", "Ch 2"), (table.GetControlFromPosition(1, 0).Text, table.GetControlFromPosition(0, 1).Text, table.GetControlFromPosition(0, 2).Text));
			var first = (ComboBox)table.GetControlFromPosition(1, 1);
			var second = (ComboBox)Assert.Single(rows[1]);
			// The combo boxes show the names of the values read: "1" is On and "2" is Auto.
			Assert.Equal(("On", "Auto"), (first.Text, second.Text));

			// Selecting a value writes it straight to Mode2, parameter 111.
			second.SelectedValue = "0";
			Assert.Equal("0", device.Parameters[111].Value);
		}

		[Fact]
		public void UserStatus_SavesColumnWidthsOfTheGridAndRestoresThemForTheObject()
		{
			Guid objectGuid = Guid.NewGuid();
			DeviceDataGrid Grid()
			{
				var grid = new DeviceDataGrid { Name = "grid" };
				grid.Columns.Add("a", "A");
				grid.Columns.Add("b", "B");
				return grid;
			}

			DeviceDataGrid first = Grid();
			var manager = new ControlUserStatusManager(objectGuid, "page");
			manager.AddHandler(new DeviceDataGridUserStatusHandler(first));
			first.Columns[0].Width = 120;
			// A width below 5 saved another way comes back as 5, so the column can still be grabbed.
			manager.SaveControlStatus(first, "Columns[1].Width", 2);

			DeviceDataGrid second = Grid();
			// A new manager for the same guid and page name finds what the first one saved.
			var restoring = new ControlUserStatusManager(objectGuid, "page");
			restoring.AddHandler(new DeviceDataGridUserStatusHandler(second));
			restoring.RestoreAll();
			// 120 comes back as saved, while 2 is raised to 5.
			Assert.Equal((120, 5), (second.Columns[0].Width, second.Columns[1].Width));

			// Another object has nothing saved and keeps its widths.
			DeviceDataGrid other = Grid();
			var unsaved = new ControlUserStatusManager(Guid.NewGuid(), "page");
			unsaved.AddHandler(new DeviceDataGridUserStatusHandler(other));
			unsaved.RestoreAll();
			// 100 is the default width of a DataGridView column.
			Assert.Equal(100, other.Columns[0].Width);
		}

		[Fact]
		public void OnlineMode_MakesTheRegisteredGridsReadOnlyWhileOnline()
		{
			var grid = new DeviceDataGrid();
			var manager = new OnlineControlsManager();
			manager.AddHandler(new OnlineDeviceDataGridHandler(grid));
			manager.UpdateOnlineMode(true);
			Assert.True(grid.ReadOnly);
			manager.UpdateOnlineMode(false);
			Assert.False(grid.ReadOnly);
			// Controls lists the registered grids.
			Assert.Equal(new Control[] { grid }, manager.Controls);
		}

		[Fact]
		public void DescriptionLocalized_NamesEnumValuesFromTheResourcesOrByTheirField()
		{
			Assert.Equal(("Invalid value.", "Plain"), (DescriptionLocalizedAttribute.GetDescription(Mode005.Bad), DescriptionLocalizedAttribute.GetDescription(Mode005.Plain)));
			// An undefined value such as 7, and a plain int that is no enum value at all, both
			// throw.
			Assert.Throws<ArgumentException>(() => DescriptionLocalizedAttribute.GetDescription((Mode005)7));
			Assert.Throws<ArgumentException>(() => DescriptionLocalizedAttribute.GetDescription(7));
		}
	}

	/// <summary>
	/// The xUnit collection keeps this test from running in parallel with the others that use the
	/// script engine.
	/// </summary>
	[Collection("ScriptEngine")]
	public class CodeBaseUIEditorTests
	{
		// A DNP3 outstation, added by the program under a controller with two mappings, opens with its list pages shown; a user types a
		// value into a cell of the second mapping and saves: the grid shows both, and the list keeps its two entries, the second edited.
		[Fact]
		public void DeviceDataGrid_ShowsEveryEntryAndSavesTheEditedCellWithoutRowsTheUserDidNotAdd()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			string stProject = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ScriptEngineTests", "Grid005.project");
			// Removes a project left by an earlier run; File.Delete does not throw when the file
			// is absent.
			System.IO.File.Delete(stProject);
			PELTELOR.ElreVia.ScriptEngine.IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (PELTELOR.ElreVia.ScriptEngine.IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					// The DNP3 description is generated with two entries, and the controller
					// description is given inline.
					executor.ProvideObjectForScript("files", new[] {
						ScriptHost.WriteFile("Dnp.devdesc.xml", BindingDevices.Description(1026, new[] { typeof(Dnp3.Client.Bindings.Dnp3ClientBinding), typeof(Dnp3.Client.Bindings.OutstationBinding), typeof(Dnp3.Client.Bindings.OutstationMappingBinding), typeof(Dnp3.Client.Bindings.OutstationCustomRequestBinding) }, new string[0], entries: 2)),
						ScriptHost.WriteFile("Plc.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0001</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>") });
					// Imports both descriptions, creates the project, adds Plc, a Client under it
					// and an Outstation under the Client, then keeps the project handle and the
					// Outstation guid as script variables.
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Plc', DeviceID(4096, '1000 0001', '1.0'))\n" +
						"p.find('Plc')[0].add('Client', DeviceID(1026, '1026 8002', '1.0'), None)\n" +
						"p.find('Client', True)[0].add('Outstation', DeviceID(1026, '1026 8002', '1.0'), '0')\n" +
						"handle, guid = p.handle, p.find('Outstation', True)[0].guid\n");
					// The scope is kept past the executor's disposal so that handle and guid can
					// be read afterwards.
					scope = executor.ScriptScope;
				}
			});
			int handle = scope.GetVariable<int>("handle");
			Guid guid = scope.GetVariable<Guid>("guid");
			try
			{
				var view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(objectMgr.GetMetaObjectStub(handle, guid), Guid.Empty, null);
				using (var form = new Form())
				{
					form.Controls.Add(view.Control);
					form.Show();
					// The editor is reloaded and every page is shown so that the mapping grid
					// exists before it is searched for.
					view.Editor.Reload();
					foreach (var page in ((PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame2)view).BaseDeviceEditors.SelectMany(e => e.Pages))
						page.Control.Show();
					var grid = (DeviceDataGrid)view.Control.Controls.Find("mappingGrid", true).Single();
					// The grid's new-row placeholder is left out of the count.
					Assert.Equal(2, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
					// Edits the DnpIndex cell of the second row in the way a user would: begin
					// edit, type, end edit.
					grid.CurrentCell = grid.Rows[1].Cells["DnpIndex"];
					grid.BeginEdit(true);
					grid.EditingControl.Text = "7";
					grid.EndEdit();
					((PELTELOR.ElreVia.DeviceEditor.IDeviceEditorFrame2)view).Save(true);
				}
				// Collects the host parameters whose ids are in 10000 to 19999 from every
				// connector of the saved Outstation.
				IParameter[] mappings = ((IDeviceObject)objectMgr.GetObjectToRead(handle, guid).Object).Connectors.Cast<IConnector>()
					.SelectMany(c => c.HostParameterSet.Cast<IParameter>()).Where(p => p.Id >= 10000 && p.Id < 20000).ToArray();
				Assert.Equal(new long[] { 10000, 10001, 10002, 10003 }, mappings.Select(p => p.Id));
				// The edited value is found in the fourth of these parameters.
				Assert.Equal("7", mappings[3].SubElements["DnpIndex"].Value);
			}
			finally
			{
				// Runs even when an assertion fails: it removes every device description from the
				// first source and closes the projects opened under this handle.
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (PELTELOR.ElreVia.Core.IProject project in ((PELTELOR.ElreVia.Core.HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	}
}
