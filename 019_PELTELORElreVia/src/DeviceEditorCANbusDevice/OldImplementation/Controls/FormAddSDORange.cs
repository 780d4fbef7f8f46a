using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls
{
    /// <summary>
    /// Form to add SDO parameter ranges
    /// </summary>
    public partial class FormAddSDORange : Form
    {
        /// <summary>
        /// Gets or sets the SDO range list.
        /// </summary>
        /// <value>
        /// The SDO range list.
        /// </value>
        public List<SDOParameter> SdoRangeList { get; set; } = new List<SDOParameter>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FormAddSDORange"/> class.
        /// </summary>
        public FormAddSDORange()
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
            // Closes with OK only if the name is a valid identifier that is not used yet.
            if (!IECHelper.CheckIecIdentifier(_tbRangeName.Text) || !checkRangeName(_tbRangeName.Text))
            {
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
            // Same name rules as the IO range dialog: a valid IEC identifier, not used before,
            // ignoring case.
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
            errorProvider1.SetError(_tbRangeName, null);
        }

        /// <summary>
        /// Gets the form.
        /// </summary>
        /// <param name="sdoRange">The SDO range.</param>
        public void GetForm(out SDOParameter sdoRange)
        {
            sdoRange = new SDOParameter(_tbRangeName.Text, _cbDatatype.Text);
            // Any state other than readable is treated as writable.
            sdoRange.AccessType = _rbReadable.Checked ? SdoAccessType.Readable : SdoAccessType.Writeable;
            sdoRange.nCount = (int)_numCount.Value;
        }

        /// <summary>
        /// Sets the name of the range default.
        /// </summary>
        /// <param name="stRangeFormat">The range format.</param>
        private void SetRangeNameDefault(string stRangeFormat)
        {
            // Uses the first unused suffix from 1 to 99. If all are taken, the name is left
            // unchanged.
            for (int i = 1; i < 100; i++)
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
            foreach (SDOParameter range in SdoRangeList)
            {
                // Comparison ignores case. An empty list accepts any name.
                if (range.stRangeName.ToLowerInvariant() == stRangeName.ToLowerInvariant())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Handles the Shown event of the FormAddSDORange control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void FormAddSDORange_Shown(object sender, EventArgs e)
        {
            // Only these six integer types are offered for parameters.
            _cbDatatype.Items.AddRange(new string[] { "USINT", "UINT", "UDINT", "SINT", "INT", "DINT" });
            // The default name is set once here and is not changed when the access type is
            // switched.
            SetRangeNameDefault(Strings.SdoRangeDefault);
            _numCount.Minimum = 1;
            _numCount.Maximum = 254;
            _numCount.Value = 1;
            _cbDatatype.Text = "USINT";
            // Fires _rbReadable_CheckedChanged if the state changes. The explicit call below
            // covers the case where no event runs.
            _rbReadable.Checked = true;
            CalcMaximumCount();
        }

        /// <summary>
        /// Switching access type fires both radio handlers, and each one recalculates for the newly
        /// checked type.
        /// </summary>
        private void _rbReadable_CheckedChanged(object sender, EventArgs e)
        {
            CalcMaximumCount();
        }

        private void _rbWriteable_CheckedChanged(object sender, EventArgs e)
        {
            CalcMaximumCount();
        }

        /// <summary>
        /// Calculates the maximum count.
        /// </summary>
        private void CalcMaximumCount()
        {
            // The new range counts as 1, added to the number already reported for the same access
            // type. OK stays enabled up to a total of 255, for example 254 existing gives 255 and
            // is allowed, 255 existing gives 256 and is not. _numCount does not enter this check.
            UInt32 nMax = 1;
            if (_rbReadable.Checked)
            {
                nMax += SimpleSlaveODCreator.GetNumberSDOInput(SdoRangeList);
            }
            else
            {
                nMax += SimpleSlaveODCreator.GetNumberSDOOutput(SdoRangeList);
            }
            if(nMax > 255)
            {
                _btOK.Enabled = false;
            }
            else
            {
                _btOK.Enabled = true;
            }
        }
    }
}
