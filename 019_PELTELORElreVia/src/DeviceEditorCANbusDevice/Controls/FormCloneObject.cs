/*
 * Dialog that asks for a hexadecimal start index and a count, and exposes the inclusive index
 * range through StartIndex and EndIndex. Every edit in either box reruns CheckInput, which marks
 * the count box with an error when the range would run past 0xFFFF.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
    public partial class FormCloneObject : Form
    {
        public FormCloneObject()
        {
            InitializeComponent();
            // TextChanged fires on each edit, so the check runs while typing, not only once a
            // value is committed.
            this._numStartIndex.TextChanged += new EventHandler(this._numStartIndex_TextChanged);
            this._numCount.TextChanged += new EventHandler(this._numEndIndex_TextChanged);
            // Runs the check once so the dialog opens with the error state of its initial values.
            CheckInput();
        }

        private void _numEndIndex_TextChanged(object sender, EventArgs e)
        {
            CheckInput();
        }

        private void _numStartIndex_TextChanged(object sender, EventArgs e)
        {
            CheckInput();
        }
        
        public UInt32 StartIndex
        {
            get
            {
                return (UInt32)_numStartIndex.Value;
            }
            set
            {
                _numStartIndex.Value = value;
            }
        }

        public UInt32 EndIndex
        {
            get
            {
                // Inclusive end: start 0x1000 with count 3 gives 0x1002.
                return (UInt32)_numStartIndex.Value + (UInt32)_numCount.Value - 1U;
            }
        }

        private void CheckInput()
        {
            UInt32 startIndex;
            UInt32 maxIndex;
            // When either text does not parse, the previous error state is kept.
            if(UInt32.TryParse(_numStartIndex.Text, System.Globalization.NumberStyles.HexNumber,null, out startIndex)
                && UInt32.TryParse(_numCount.Text, out maxIndex))
            {
                // Start FFF0 (65520) with count 20 ends at 65539, above 0xFFFF, so the error is
                // set.
                if (startIndex + maxIndex - 1 > 0xFFFF)
                    _ErrorProvider.SetError(_numCount, Strings.ObjectIndexTooHigh);
                else
                    _ErrorProvider.SetError(_numCount, "");
            }
        }
    }
}
