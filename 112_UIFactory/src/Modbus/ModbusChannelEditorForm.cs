/*
 * Shows one Modbus channel parameter in a modal dialog and returns the two values it lets the user
 * change. The constructor fills every control from the parameter's sub-elements, formats the
 * offsets as hex and then locks every field except cycle time and comment. OnOk copies those two
 * fields into the CycleTime and Comment properties, which callers read after ShowDialog returns
 * OK.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using ModbusHelper;
using UIFactory.Resources;
namespace UIFactory.Modbus
{
	/// <summary>
	/// An editor form for all the modbus channel parameters.
	/// </summary>
	public partial class ModbusChannelEditorForm : Form, IModbusChannelEditorForm
	{
		#region Constructor

		/// <summary>
		/// Creates an instance.
		/// </summary>
		public ModbusChannelEditorForm(PELTELOR.ElreVia.DeviceObject.IParameter parameter)
		{
			this.InitializeComponent();
			// With no parameter the labels keep their designer placeholder text, because they are
			// localized only inside the branch below.
			if (parameter == null)
				return;
			IParameter21 param = parameter as PELTELOR.ElreVia.DeviceObject.IParameter21;
			// Only parameters of the packed Modbus channel type are loaded; any other parameter
			// leaves the form empty.
			if (param != null && param.ParamType == ModbusChannelPacked.ParameterType)
			{
				string triggerText = param.SubElements[ModbusChannelPacked.Trigger].Value;
				// Seeding the properties here means a Cancel hands back the parameter's original
				// values.
				this.CycleTime = param.SubElements[ModbusChannelPacked.CycleTime].Value;
				this.Comment = param.UserComment;
				// Cycle time stays editable only when the raw trigger value is "5"; every other
				// trigger disables it.
				if (triggerText != string.Format("{0}", 5))
				{
					this.cycleTimeValue.Enabled = false;
				}

				this.nameValue.Text = param.VisibleName;
				this.accessTypeValue.Text = ModbusTexts.GetFunctionCodeText(param.SubElements[ModbusChannelPacked.FunctionCode].Value);
				this.triggerValue.Text = ModbusTexts.GetTriggerText(param.SubElements[ModbusChannelPacked.Trigger].Value, string.Empty);
				this.cycleTimeValue.Text = param.SubElements[ModbusChannelPacked.CycleTime].Value;
				this.commentValue.Text = param.UserComment;

				// A raw "256" is shown as "0x0100".
				string readOffset = this.GetHexadecimalValue(param.SubElements[ModbusChannelPacked.ReadOffset].Value);

				this.readOffsetValue.Text = readOffset;
				this.readLengthValue.Text = param.SubElements[ModbusChannelPacked.ReadLength].Value;
				this.errorHandlingValue.Text = ModbusTexts.GetErrorHandlingText(param.SubElements[ModbusChannelPacked.ErrorHandling].Value);

				string writeOffset = this.GetHexadecimalValue(param.SubElements[ModbusChannelPacked.WriteOffset].Value);

				this.writeOffsetValue.Text = writeOffset;
				this.writeLenghtValue.Text = param.SubElements[ModbusChannelPacked.WriteLength].Value;

				// Cycle time and comment are left enabled, so they are the only values the user
				// can change.
				this.nameValue.Enabled = false;
				this.accessTypeValue.Enabled = false;
				this.triggerValue.Enabled = false;
				this.readOffsetValue.Enabled = false;
				this.readLengthValue.Enabled = false;
				this.errorHandlingValue.Enabled = false;
				this.writeOffsetValue.Enabled = false;
				this.writeLenghtValue.Enabled = false;

				this.nameLabel.Text = Strings.ModbusPage_Name;
				this.accessTypeLabel.Text = Strings.ModbusPage_AccessType;
				this.triggerLabel.Text = Strings.ModbusPage_Trigger;
				this.cycleTimeLabel.Text = Strings.ModbusPage_CycleTime;
				this.commentLabel.Text = Strings.ModbusPage_Comment;
				this.readOffsetLabel.Text = Strings.ModbusPage_Offset;
				this.readLengthLabel.Text = Strings.ModbusPage_Length;
				this.errorHandlingLabel.Text = Strings.ModbusPage_ErrorHandling;
				this.writeOffsetLabel.Text = Strings.ModbusPage_Offset;
				this.writeLengthLabel.Text = Strings.ModbusPage_Length;
				this.channelBox.Text = Strings.ModbusPage_Channel;
				this.readBox.Text = Strings.ModbusPage_ReadRegister;
				this.writeBox.Text = Strings.ModbusPage_WriteRegister;
			}
		}
		#endregion Constructor

		#region Properties

		public string CycleTime { get; private set; }

		public string Comment { get; private set; }

		#endregion Properties

		#region Methods

		private void OnOk(object sender, EventArgs e)
		{
			// The text is copied without validation; setting DialogResult closes the modal dialog
			// with OK.
			this.CycleTime = this.cycleTimeValue.Text;
			this.Comment = this.commentValue.Text;
			this.DialogResult = DialogResult.OK;

		}

		private string GetHexadecimalValue(string value)
		{
			// Throws on non-decimal text or values outside 0 to 65535, which aborts the
			// constructor.
			ushort uValue = ushort.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "0x{0:X04}", uValue);
		}
		#endregion

		#region IModbusChannelEditorForm Members

		DialogResult IModbusChannelEditorForm.ShowDialog()
		{
			return this.ShowDialog();
		}

		#endregion
	}
}
