using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls
{
    /// <summary>
    /// Form zum Hinzufügen von IO Range
    /// </summary>
    public partial class FormAddIORange : Form
    {
        /// <summary>
        /// Get or sets the IO range list.
        /// </summary>
        /// <value>
        /// The io range list.
        /// </value>
        public List<IoRange> IoRangeList { get; set; } = new List<IoRange>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAddIORange"/> class.
        /// </summary>
        public FormAddIORange()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the Click event of the _btOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _btOK_Click(object sender, EventArgs e)
        {
            // OK closes the dialog only while the name field carries no error; otherwise the
            // dialog stays open and the error stays shown.
            if (!String.IsNullOrEmpty(errorProvider1.GetError(_tbRangeName)))
            {
                errorProvider1.SetError(_tbRangeName, errorProvider1.GetError(_tbRangeName));
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Handles the TextChanged event of the _tbRangeName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _tbRangeName_TextChanged(object sender, EventArgs e)
        {
            // The identifier check runs first, so a name that is both invalid and already taken
            // shows the identifier error.
            if (!IECHelper.CheckIecIdentifier(_tbRangeName.Text))
            {
                errorProvider1.SetError(_tbRangeName, Strings.ErrorNotIdentfier);
                return;
            }
            if (!checkRangeName(_tbRangeName.Text))
            {
                errorProvider1.SetError(_tbRangeName, Strings.ErrorNameAlreadyDefined);
                return;
            }
            // Clearing the error is what lets the OK handler close the dialog.
            errorProvider1.SetError(_tbRangeName, null);
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <param name="ioRange">The io range.</param>
        public void GetForm(out IoRange ioRange)
        {
            // CalcMaximumCount also calls this to get a template range from the current controls,
            // then overwrites its count and force flag.
            ioRange = new IoRange(_tbRangeName.Text, _cbDatatype.Text);
            ioRange.bForceNewTelegram = _ckbForceNewPDO.Checked;
            ioRange.IOType = _rbInput.Checked ? IoRangeType.Input : IoRangeType.Output;
            ioRange.nCount = (int)_numCount.Value;
        }

        /// <summary>
        /// Handles the Shown event of the FormAddIORange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FormAddIORange_Shown(object sender, EventArgs e)
        {
            // Setting Text below selects the matching item, which fires SelectedIndexChanged and
            // recalculates the limit.
            _cbDatatype.Items.AddRange(new string[] { "USINT", "UINT", "UDINT", "ULINT", "SINT", "INT", "DINT", "LINT", "REAL", "LREAL" });
            SetRangeNameDefault(Strings.IoRangeInputsDefault);
            _numCount.Minimum = 1;
            _numCount.Maximum = 254;
            _numCount.Value = 1;
            _ckbForceNewPDO.Checked = true;
            _cbDatatype.Text = "USINT";
            // Checking the radio fires its CheckedChanged only if it changes state, so the
            // explicit call below covers the case where no event runs.
            _rbInput.Checked = true;
            CalcMaximumCount();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the _rbOutput control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _rbOutput_CheckedChanged(object sender, EventArgs e)
        {
            // Switching direction fires both radio handlers. Only the newly checked one resets the
            // default name.
            if (_rbOutput.Checked)
            {
                SetRangeNameDefault(Strings.IoRangeOutputsDefault);
            }
            // The other direction may have disabled or cleared the option. Setting Checked fires
            // its handler and recalculates when the value changes.
            _ckbForceNewPDO.Enabled = true;
            _ckbForceNewPDO.Checked = true;
            CalcMaximumCount();
        }

        /// <summary>
        /// Handles the CheckedChanged event of the _rbInput control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _rbInput_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbInput.Checked)
            {
                SetRangeNameDefault(Strings.IoRangeInputsDefault);
            }
            _ckbForceNewPDO.Enabled = true;
            _ckbForceNewPDO.Checked = true;
            CalcMaximumCount();
        }

        /// <summary>
        /// Tries the prefix with suffixes 1 to 99 and takes the first one not in use. If all are
        /// taken, the name is left unchanged.
        /// </summary>
        private void SetRangeNameDefault(string stRangeFormat)
        {
            for (int i = 1; i<100; i++)
            {
                string stRangeName = stRangeFormat + i.ToString();
                if (checkRangeName(stRangeName))
                {
                    _tbRangeName.Text = stRangeName;
                    return;
                }
            }
        }

        /// <summary>
        /// Checks the name of the range.
        /// </summary>
        /// <param name="stRangeName">Name of the range.</param>
        private bool checkRangeName(string stRangeName)
        {
            // The comparison ignores case, so "a1" clashes with "A1". An empty list accepts any
            // name.
            foreach(IoRange range in IoRangeList)
            {
                if(range.stRangeName.ToLowerInvariant() == stRangeName.ToLowerInvariant())
                {
                    return false;
                }
            }
            return true;
        }

        private void _numCount_ValueChanged(object sender, EventArgs e)
        {
            CalcMaximumCount();
        }

        private void _cbDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            CalcMaximumCount();
        }

        /// <summary>
        /// Calculates the maximum count.
        /// </summary>
        private void CalcMaximumCount()
        {
            // If nothing fits with the current option and forcing is on, the method retries
            // without forcing. If that fits, the option is turned off and locked.
            int nMax = CalcMaximumCount(_ckbForceNewPDO.Checked);
            if(nMax == 0)
            {
                if(_ckbForceNewPDO.Checked)
                {
                    nMax = CalcMaximumCount(false);
                    if(nMax > 0)
                    {
                        // Unchecking re-enters this method through the CheckedChanged handler, and
                        // that nested call sets the count maximum.
                        _ckbForceNewPDO.Checked = false;
                        _ckbForceNewPDO.Enabled = false;
                        OKButton(true);
                        return;
                    }
                    OKButton(false);
                    return;
                }
                OKButton(false);
                return;
            }
            // Keeps the user from turning forcing back on when a forced range could not hold even
            // one element.
            if(!_ckbForceNewPDO.Checked && CalcMaximumCount(true) == 0)
            {
                _ckbForceNewPDO.Enabled = false;
            }
            OKButton(true);
            // Lowering Maximum below the current value clamps the value and fires ValueChanged,
            // which re-enters this method. When nothing fits, Maximum is left unchanged.
            _numCount.Maximum=nMax;
        }

        /// <summary>
        /// Calculates the maximum count.
        /// </summary>
        /// <param name="bForceNewPdo">if set to <c>true</c> [b force new PDO].</param>
        private int CalcMaximumCount(bool bForceNewPdo)
        {
            UInt32 nUsedBytes = 0;
            if (_rbInput.Checked)
            {
                // Input ranges count against the Tx PDO bytes, and output ranges against the Rx
                // PDO bytes.
                nUsedBytes = SimpleSlaveODCreator.GetNumberBytesTxPdos(IoRangeList.ConvertAll(src => (IoRanges.IoRangeBase)src));
            }
            else
            {
                nUsedBytes = SimpleSlaveODCreator.GetNumberBytesRxPdos(IoRangeList.ConvertAll(src => (IoRanges.IoRangeBase)src));
            }
            // Forcing a new telegram starts the range on the next 8-byte boundary, for example 13
            // used bytes become 16.
            if (bForceNewPdo && (nUsedBytes % 8) != 0)
            {
                nUsedBytes = ((nUsedBytes + 7) / 8) * 8;
            }
            GetForm(out IoRange newRange);
            newRange.bForceNewTelegram = bForceNewPdo;
            int count;
            // Tries counts 1 to 254 and stops at the first count that would push the total past
            // 128 bytes.
            for (count = 1; count<=254; count++)
            {
                newRange.nCount = count;
                uint uiSize = newRange.ByteSize;
                if(nUsedBytes + uiSize > 128)
                {
                    break;
                }
            }
            // Returns the largest count that fits, or 0 if one element does not fit. For example,
            // with 120 bytes used and 4 bytes per element, count 3 breaks and 2 is returned.
            return (count>1)?count-1:0;
        }

        /// <summary>
        /// Enables or disables the OK button and the input controls.
        /// </summary>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        private void OKButton(bool bEnable)
        {
            // The radio buttons stay enabled, so the user can still switch direction after
            // everything else is locked.
            _btOK.Enabled = bEnable;
            _tbRangeName.Enabled = bEnable;
            _numCount.Enabled = bEnable;
            _cbDatatype.Enabled = bEnable;
            if (!bEnable)
            {
                // Only the radio handlers enable this option again.
                _ckbForceNewPDO.Enabled = false;
            }
        }

        private void _ckbForceNewPDO_CheckedChanged(object sender, EventArgs e)
        {
            CalcMaximumCount();
        }
    }
}
