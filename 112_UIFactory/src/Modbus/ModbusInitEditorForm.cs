/*
 * A modal dialog for one Modbus init parameter. The constructor lays out five rows, each a label
 * beside a box, adds OK and Cancel, and fills the boxes from the parameter's sub-elements. Only
 * the init value and comment can be edited. OK copies those two boxes into InitValue and Comment
 * and closes with OK, while Cancel leaves the properties at the values read from the parameter.
 * Callers read the properties after ShowDialog returns.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using ModbusHelper;
using UIFactory.Resources;

namespace UIFactory.Modbus
{
    /// <summary>
    /// An editor form for a modbus init parameter: the value written at start-up and the comment
    /// can be edited, the rest is shown read-only.
    /// </summary>
    public class ModbusInitEditorForm : Form, IModbusInitEditorForm
    {
        /// <summary>
        /// Two columns, so each AddRow call fills one row: a label, then its value box.
        /// </summary>
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };

        /// <summary>
        /// These disabled boxes are filled for display only; OnOk never reads them back.
        /// </summary>
        private readonly TextBox accessTypeValue = new TextBox { Enabled = false, Dock = DockStyle.Fill };

        private readonly TextBox writeOffsetValue = new TextBox { Enabled = false, Dock = DockStyle.Fill };

        private readonly TextBox writeLengthValue = new TextBox { Enabled = false, Dock = DockStyle.Fill };

        private readonly TextBox initValue = new TextBox { Dock = DockStyle.Fill };

        private readonly TextBox commentValue = new TextBox { Dock = DockStyle.Fill };

        /// <summary>
        /// For a null parameter, or one that is not an init parameter, the fields stay empty and
        /// both properties stay null.
        /// </summary>
        public ModbusInitEditorForm(IParameter parameter)
        {
            this.Text = "ModbusInit";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(360, 190);
            // The rows appear in the order of these calls, since the table fills its cells in
            // sequence.
            this.AddRow(Strings.ModbusPage_AccessType, this.accessTypeValue);
            this.AddRow(Strings.ModbusPage_RegisterOffset, this.writeOffsetValue);
            this.AddRow(Strings.ModbusPage_Length, this.writeLengthValue);
            this.AddRow(Strings.ModbusPage_InitValue, this.initValue);
            this.AddRow(Strings.ModbusPage_Comment, this.commentValue);

            var okButton = new Button { Text = "OK" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += this.OnOk;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            // With right-to-left flow, Cancel, added first, sits at the right edge, and OK sits to
            // its left.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            this.Controls.Add(this.table);
            this.Controls.Add(buttons);
            // Enter clicks OK, running OnOk, and Escape closes with Cancel.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;

            // The cast gives null for a null parameter or one that is not IParameter21, so the
            // fill is skipped just as for a wrong parameter type.
            IParameter21 param = parameter as IParameter21;
            if (param != null && param.ParamType == ModbusChannelInit.ParameterType)
            {
                this.InitValue = param.SubElements[ModbusChannelInit.InitValue].Value;
                this.Comment = param.UserComment;

                this.accessTypeValue.Text = ModbusTexts.GetFunctionCodeText(param.SubElements[ModbusChannelInit.FunctionCode].Value);
                // The offset is parsed with the invariant culture and shown as four hex digits, so
                // a stored "256" becomes 0x0100; text that is not a number from 0 to 65535 makes
                // Parse throw.
                ushort offset = ushort.Parse(param.SubElements[ModbusChannelInit.WriteOffset].Value, System.Globalization.CultureInfo.InvariantCulture);
                this.writeOffsetValue.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "0x{0:X04}", offset);
                this.writeLengthValue.Text = param.SubElements[ModbusChannelInit.WriteLength].Value;
                this.initValue.Text = this.InitValue;
                this.commentValue.Text = this.Comment;
            }
        }

        public string InitValue { get; private set; }

        public string Comment { get; private set; }

        DialogResult IModbusInitEditorForm.ShowDialog()
        {
            // Forwards to Form.ShowDialog, so the form is shown modally.
            return this.ShowDialog();
        }

        private void AddRow(string label, Control value)
        {
            this.table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            this.table.Controls.Add(value);
        }

        private void OnOk(object sender, EventArgs e)
        {
            this.InitValue = this.initValue.Text;
            this.Comment = this.commentValue.Text;
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }
    }
}
