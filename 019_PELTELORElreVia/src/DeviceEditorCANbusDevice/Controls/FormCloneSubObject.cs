/*
 * Dialog that asks for a hexadecimal start subindex and a count, and exposes the inclusive
 * subindex range through StartSubIndex and EndSubIndex. Each edit in either box reruns CheckInput,
 * which marks the count box with an error when the range would run past 0xFE.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
    public partial class FormCloneSubObject : Form
    {
        public FormCloneSubObject()
        {
            InitializeComponent();
            this._numStartSubIndex.TextChanged += new EventHandler(this._numStartSubIndex_TextChanged);
            this._numCount.TextChanged += new EventHandler(this._numEndSubIndex_TextChanged);
            // Runs the check once so the dialog opens with the error state of its initial values.
            CheckInput();
        }

        private void _numEndSubIndex_TextChanged(object sender, EventArgs e)
        {
            CheckInput();
        }

        private void _numStartSubIndex_TextChanged(object sender, EventArgs e)
        {
            CheckInput();
        }
        
        public int StartSubIndex
        {
            get
            {
                return (int)_numStartSubIndex.Value;
            }
            set
            {
                // NumericUpDown throws for values outside its 0 to 254 range, so callers must pass
                // a subindex inside it.
                _numStartSubIndex.Value = value;
            }
        }

        public int EndSubIndex
        {
            get
            {
                // Inclusive end: start 5 with count 3 gives 7.
                return (int)_numStartSubIndex.Value + (int)_numCount.Value - 1;
            }
        }
      
        private void CheckInput()
        {
            UInt32 startIndex;
            UInt32 maxIndex;
            // When either text does not parse, the previous error state is kept.
            if(UInt32.TryParse(_numStartSubIndex.Text, System.Globalization.NumberStyles.HexNumber,null, out startIndex)
                && UInt32.TryParse(_numCount.Text, out maxIndex))
            {
                // Start FE with count 1 ends at FE and clears the error, while count 2 ends at FF
                // and sets it.
                if (startIndex + maxIndex - 1 > 0xFE)
                    _ErrorProvider.SetError(_numCount, Strings.SubIndexTooHigh);
                else
                    _ErrorProvider.SetError(_numCount, "");
            }
        }
    }
}
