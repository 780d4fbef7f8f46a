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

		private static IParameter Parameter(long id, string type, string name, params (string, string)[] values) =>
			new HostParameter(new XElement("Parameter", new XAttribute("ParameterId", id), new XAttribute("type", type), new XElement("Name", name),
				new XElement("UserComment", "c" + id), values.Select(v => new XElement("SubElement", new XAttribute("identifier", v.Item1), new XElement("Value", v.Item2)))));

		private static IParameter Channel(long id, string functionCode, string trigger, string readOffset) =>
			Parameter(id, "ModbusChannelPacked", "Channel " + id, ("FunctionCode", functionCode), ("Trigger", trigger), ("CycleTime", "100"),
				("ReadOffset", readOffset), ("ReadLength", "2"), ("ErrorHandling", "0"), ("WriteOffset", "0"), ("WriteLength", "0"));

		private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

		[Fact]
		public void ChannelEditor_ShowsThePackedChannelAndWritesBackCycleTimeAndComment()
		{
			var form = (Form)Factory().CreateModbusChannelEditorForm(Channel(1, "3", "5", "255"));
			Assert.Equal("Read Holding Registers (Function Code 03)", Find<ComboBox>(form, "accessTypeValue").Text);
			Assert.Equal("0x00FF", Find<ComboBox>(form, "readOffsetValue").Text);
			Assert.True(Find<Control>(form, "cycleTimeValue").Enabled);
			form.Show();
			try
			{
				Find<Control>(form, "cycleTimeValue").Text = "250";
				Find<TextBox>(form, "commentValue").Text = "new";
				Find<Button>(form, "okButton").PerformClick();
			}
			finally
			{
				form.Close();
			}
			var editor = (IModbusChannelEditorForm)form;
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
			page.SetChannels(new[] { Channel(1, "3", "5", "300"), Channel(2, "16", "1", "16#0010") });

			Assert.Equal(new[] { "1", "2" }, page.Items.Select(i => i.Line));
			Assert.Equal(new[] { "16#012C", "16#0010" }, page.Items.Select(i => i.ReadOffset));
			Assert.True(page.Items[0].IsCyclic);
			Assert.Equal("Cyclic, t#100ms", page.Items[0].Trigger);
			Assert.False(page.Items[1].IsCyclic);

			var edited = Channel(2, "4", "1", "16#0010");
			page.UpdateChannel(edited);
			Assert.Equal("Read Input Registers (Function Code 04)", page.Items[1].AccessType);
			Assert.Equal("2", page.Items[1].Line);
		}

		[Fact]
		public void InitPageAndEditor_ShowTheInitValueAndWriteItBack()
		{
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
			form.Progress = 150;
			Assert.Equal(100, form.Progress);
			Assert.Equal("Wait", form.Message);
		}
	}
}
