/*
 * Tests the Modbus dialogs and pages that the UI factory makes, creating a new factory by GUID for
 * each use. Helpers build host parameters from XML, where a packed channel carries the
 * sub-elements the channel editor and page read. Forms are shown, their controls are found by name
 * and changed, an accept button is clicked, and the written values are read back through the
 * editor interfaces. The progress form's range is checked on its own. The last test runs the whole
 * program with a script that imports a device, opens its editor and answers the channel editor
 * from a timer, then reads the result from an output file.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Modbus;
using Xunit;

namespace Product.Tests
{
	public class UIFactoryTests
	{
		private static IUIFactory Factory() => ComponentManager.Singleton.CreateInstance<IUIFactory>(new Guid("{c3a0efa9-58a2-48f8-862b-f1ca671c99c8}"));

		/// <summary>
		/// Each value pair becomes a SubElement with an identifier and a Value, and UserComment is
		/// "c" followed by the id, so id 2 gives the comment "c2".
		/// </summary>
		private static IParameter Parameter(long id, string type, string name, params (string, string)[] values) =>
			new HostParameter(new XElement("Parameter", new XAttribute("ParameterId", id), new XAttribute("type", type), new XElement("Name", name),
				new XElement("UserComment", "c" + id), values.Select(v => new XElement("SubElement", new XAttribute("identifier", v.Item1), new XElement("Value", v.Item2)))));

		/// <summary>
		/// Cycle time is always 100 and read length 2; in these tests trigger 5 shows as cyclic and
		/// trigger 1 does not.
		/// </summary>
		private static IParameter Channel(long id, string functionCode, string trigger, string readOffset) =>
			Parameter(id, "ModbusChannelPacked", "Channel " + id, ("FunctionCode", functionCode), ("Trigger", trigger), ("CycleTime", "100"),
				("ReadOffset", readOffset), ("ReadLength", "2"), ("ErrorHandling", "0"), ("WriteOffset", "0"), ("WriteLength", "0"));

		/// <summary>
		/// Searches nested controls too, and Single throws unless exactly one control has the name.
		/// </summary>
		private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		[Fact]
		public void ChannelEditor_ShowsThePackedChannelAndWritesBackCycleTimeAndComment()
		{
			// Function code 3 shows as its named read access; read offset 255 shows as 0x00FF, hex
			// padded to four digits.
			var form = (Form)Factory().CreateModbusChannelEditorForm(Channel(1, "3", "5", "255"));
			Assert.Equal("Read Holding Registers (Function Code 03)", Find<ComboBox>(form, "accessTypeValue").Text);
			Assert.Equal("0x00FF", Find<ComboBox>(form, "readOffsetValue").Text);
			Assert.True(Find<Control>(form, "cycleTimeValue").Enabled);
			// Shown first, because Button.PerformClick clicks only when the button can be
			// selected, and a form that is not visible has no selectable buttons.
			form.Show();
			try
			{
				Find<Control>(form, "cycleTimeValue").Text = "250";
				Find<TextBox>(form, "commentValue").Text = "new";
				Find<Button>(form, "okButton").PerformClick();
			}
			finally
			{
				// Closed in finally so a failing step leaves no form open.
				form.Close();
			}
			var editor = (IModbusChannelEditorForm)form;
			// The OK button's DialogResult is kept on the form after Close.
			Assert.Equal(DialogResult.OK, form.DialogResult);
			Assert.Equal("250", editor.CycleTime);
			Assert.Equal("new", editor.Comment);

			// Another trigger than the cyclic one: the cycle time can't be edited, and the stored values stand.
			var other = Factory().CreateModbusChannelEditorForm(Channel(2, "16", "1", "300"));
			Assert.False(Find<Control>((Form)other, "cycleTimeValue").Enabled);
			Assert.Equal("Write Multiple Registers (Function Code 16)", Find<ComboBox>((Form)other, "accessTypeValue").Text);
			Assert.Equal("100", other.CycleTime);
			Assert.Equal("c2", other.Comment);
		}

		[Fact]
		public void ChannelPage_ShowsOneRowPerChannelAndReplacesAnEditedOne()
		{
			var page = (ModbusChannelPage)Factory().CreateModbusChannelPage();
			// The two read offsets use different notations: plain decimal "300" and IEC hex
			// "16#0010".
			page.SetChannels(new[] { Channel(1, "3", "5", "300"), Channel(2, "16", "1", "16#0010") });

			Assert.Equal(new[] { "1", "2" }, page.Items.Select(i => i.Line));
			// Decimal 300 is hex 12C, so it shows as 16#012C; a value already in IEC form shows
			// unchanged.
			Assert.Equal(new[] { "16#012C", "16#0010" }, page.Items.Select(i => i.ReadOffset));
			Assert.True(page.Items[0].IsCyclic);
			// A cyclic trigger shows the channel's cycle time of 100 as t#100ms.
			Assert.Equal("Cyclic, t#100ms", page.Items[0].Trigger);
			Assert.False(page.Items[1].IsCyclic);

			// Same id 2 with function code 4: UpdateChannel replaces the row of that channel and
			// keeps its line number.
			var edited = Channel(2, "4", "1", "16#0010");
			page.UpdateChannel(edited);
			Assert.Equal("Read Input Registers (Function Code 04)", page.Items[1].AccessType);
			Assert.Equal("2", page.Items[1].Line);
		}

		[Fact]
		public void InitPageAndEditor_ShowTheInitValueAndWriteItBack()
		{
			// A write offset of 16 shows on the page as 16#0010.
			var init = Parameter(7, "ModbusChannelInit", "Init", ("FunctionCode", "6"), ("WriteOffset", "16"), ("WriteLength", "1"), ("InitValue", "42"));
			var page = (ModbusInitPage)Factory().CreateModbusInitPage();
			page.SetChannels(new[] { init, Channel(1, "3", "5", "300") });
			Assert.Equal("16#0010", page.Items[0].WriteOffset);
			Assert.Equal("42", page.Items[0].DefaultValue);
			// A packed channel is not an init parameter: its row stays blank.
			Assert.Null(page.Items[1].AccessType);

			var form = (Form)Factory().CreateModbusInitEditorForm(init);
			Assert.Equal("42", ((IModbusInitEditorForm)form).InitValue);
			form.Show();
			try
			{
				// The value box is found by its text "42" inside the form's single
				// TableLayoutPanel, not by a control name.
				form.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<TextBox>().Single(t => t.Text == "42").Text = "43";
				((Button)form.AcceptButton).PerformClick();
			}
			finally
			{
				form.Close();
			}
			Assert.Equal("43", ((IModbusInitEditorForm)form).InitValue);
		}

		[Fact]
		public void WaitProgressForm_HoldsItsProgressBetweenZeroAndHundred()
		{
			var form = Factory().CreateWaitProgressForm();
			form.Message = "Wait";
			// 150 is out of range and the form keeps 100 instead.
			form.Progress = 150;
			Assert.Equal(100, form.Progress);
			Assert.Equal("Wait", form.Message);
		}

		// From the program's start (with its window): the frame's device editor of a device whose description holds a packed Modbus channel
		// shows the UI factory's channel page; a double-click on its row (the WPF table can't be shown under Mono: the page's handler is
		// called) opens the channel editor, whose cycle time and comment are written into the device.
		[Fact]
		public void ChannelPage_OfADevicesEditor_OpensTheChannelEditorAndKeepsWhatItWrites()
		{
			// A fixed folder under the temp path; CreateDirectory does nothing when it already
			// exists, so repeated runs reuse it.
			string stFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t112-channels");
			System.IO.Directory.CreateDirectory(stFolder);
			string stDevice = System.IO.Path.Combine(stFolder, "slave.devdesc.xml"), stScript = System.IO.Path.Combine(stFolder, "edit.py"), stResult = System.IO.Path.Combine(stFolder, "out.txt");
			// A struct type of WORD components whose defaults give trigger 5 and cycle time 100,
			// and a connector whose parameter 100 is of that type with no values of its own, so
			// the defaults apply.
			System.IO.File.WriteAllText(stDevice, "<DeviceDescription><Types namespace='localTypes'><StructType name='ModbusChannelPacked'>" +
				string.Concat(new[] { ("FunctionCode", 3), ("Trigger", 5), ("CycleTime", 100), ("ReadOffset", 16), ("ReadLength", 2), ("ErrorHandling", 0), ("WriteOffset", 0), ("WriteLength", 0) }
					.Select(c => "<Component identifier='" + c.Item1 + "' type='std:WORD'><Default>" + c.Item2 + "</Default></Component>")) +
				"</StructType></Types><Device><DeviceIdentification><Type>4097</Type><Id>Slave_112</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Slave</Name></DeviceInfo>" +
				"<Connector moduleType='4097' interface='Modbus.Channels' role='child' connectorId='1'><HostParameterSet><Parameter ParameterId='100' type='ModbusChannelPacked'><Name>Channel 1</Name>" +
				"</Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
			// Runs inside the program and reaches the private _channelPage field and OnDoubleClick
			// handler by reflection. The timer is started just before the double-click; every 50
			// ms it looks for the channel editor form, and once it finds it, it stops, sets cycle
			// time 250 and comment "new", and clicks OK. The script writes cycle time, comment and
			// the row's trigger joined by "|", or "error" with the exception text, and always
			// exits with 0.
			System.IO.File.WriteAllText(stScript, @"import clr
clr.AddReference('Product')
clr.AddReference('System.Windows.Forms')
from System import Guid
from System.Reflection import BindingFlags
from System.Windows.Forms import Application, Timer
from PELTELOR.ElreVia.Core.Components import ComponentManager
from PELTELOR.ElreVia.Core import IEngine
from PELTELOR.ElreVia.Core.Objects import IObjectManager
from UIFactory import DataTableDoubleClickEventArgs
out = open(r'" + stResult + @"', 'w')
def answer(s, e):
    for form in list(Application.OpenForms):
        if form.GetType().Name == 'ModbusChannelEditorForm':
            timer.Stop()
            form.Controls.Find('cycleTimeValue', True)[0].Text = '250'
            form.Controls.Find('commentValue', True)[0].Text = 'new'
            form.Controls.Find('okButton', True)[0].PerformClick()
timer = Timer()
timer.Interval = 50
timer.Tick += answer
try:
    device_repository.import_device(r'" + stDevice + @"', device_repository.sources[0])
    p = projects.create(r'" + stFolder + @"/Channels.project', True)
    p.add('Slave', DeviceID(4097, 'Slave_112', '1.0'))
    om = ComponentManager.Singleton.GetSystemInstance[IObjectManager]()
    guid = p.find('Slave')[0].guid
    view = ComponentManager.Singleton.GetSystemInstance[IEngine]().Frame.OpenEditorView(om.GetMetaObjectStub(p.handle, guid), Guid.Empty, None)
    view.Reload()
    page = [pg for pg in view.Pages if pg.PageName == 'Modbus Slave Channel'][0]
    channels = page.GetType().GetField('_channelPage', BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page)
    timer.Start()
    channels.GetType().GetMethod('OnDoubleClick', BindingFlags.NonPublic | BindingFlags.Instance).Invoke(channels, (None, DataTableDoubleClickEventArgs(SelectedItem=channels.Items[0])))
    channel = list(om.GetObjectToRead(p.handle, guid).Object.Connectors)[0].HostParameterSet.GetParameter(100)
    out.write(channel.SubElements['CycleTime'].Value + '|' + channel.UserComment + '|' + channels.Items[0].Trigger)
except Exception as e:
    out.write('error %s' % e)
out.close()
system.exit(0)
");
			// Removes a result from an earlier run so that a stale file cannot make the assert
			// pass.
			System.IO.File.Delete(stResult);

			// Starts the program with the script passed through --runscript.
			var run = MT9000Process.Run("--runscript \"" + stScript + "\"");

			// The process's error output becomes the assert message when the exit code is not 0.
			Assert.True(run.exitCode == 0, run.error);
			// The trigger text t#250ms shows that the page row took on the cycle time the editor
			// wrote.
			Assert.Equal("250|new|Cyclic, t#250ms", System.IO.File.ReadAllText(stResult));
		}
	}
}
