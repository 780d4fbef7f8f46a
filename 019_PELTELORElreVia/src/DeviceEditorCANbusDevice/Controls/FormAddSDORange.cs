/*
 * Shows a modal dialog in which the user defines one new SDO range: access type, name, element
 * count, data type and object dictionary index. Each validating handler records a failing control
 * in _hErrors through SetError, and CheckInputs enables OK only while that set is empty. The Shown
 * handler fills in the defaults, and checking the readable button there triggers an index
 * suggestion. After the dialog returns OK, the caller reads the result through GetForm.
 */
using PELTELOR.ElreVia.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// Dialog zum Bearbeiten der SDO-Ranges
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public partial class FormAddSDORange : Form
    {
        /// <summary>
        /// Existing ranges keyed by object index, used by CheckIndex to reject an index that
        /// another range already takes.
        /// </summary>
        private Dictionary<uint, SDOParameter> _dtSDORanges;
        private HashSet<Control> _hErrors; //control with errors
        private CANSlaveParameter _slaveParams;
        /// <summary>
        /// Indices deleted earlier in this editing session; CheckIndex treats them as free even if
        /// the slave's object dictionary still holds them.
        /// </summary>
        private HashSet<uint> _hDeletedObjects;
        /// <summary>
        /// The same list the constructor received; checkRangeName scans it for name clashes.
        /// </summary>
        private List<SDOParameter> _liSdoRange;

        /// <summary>
        /// Konstructor
        /// </summary>
        /// <param name="slaveParams">Slave-Parameter</param>
        /// <param name="lSDORanges">bereits angegebene SDO-Ranges</param>
        public FormAddSDORange(CANSlaveParameter slaveParams, List<SDOParameter> lSDORanges, HashSet<uint> DeletedObjects)
        {
            InitializeComponent();
            _slaveParams = slaveParams;
            _dtSDORanges = new Dictionary<uint, SDOParameter>();
            _hErrors = new HashSet<Control>();
            _hDeletedObjects = DeletedObjects;
            _liSdoRange = lSDORanges;

            foreach (SDOParameter param in lSDORanges)
            {
                // Dictionary.Add throws an ArgumentException if two given ranges share an index,
                // so the list must hold unique indices.
                _dtSDORanges.Add(param.uiIndex, param);
            }

            // _hErrors is still empty here, so OK starts out enabled.
            CheckInputs();
        }
        //--------------------------------------------------------------------------
        private void _btOK_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        private void _tbRangeName_TextChanged(object sender, EventArgs e)
        {
            // The name is checked as an IEC identifier first and for uniqueness only after that,
            // so at most one message is shown for this control.
            if (!IECHelper.CheckIecIdentifier(_tbRangeName.Text))
            {
                SetError(_tbRangeName, Strings.ErrorNotIdentfier);
                return;
            }

            if (!checkRangeName(_tbRangeName. Text))
            {
                SetError(_tbRangeName, Strings.ErrorNameAlreadyDefined);
                return;
            }

            SetError(_tbRangeName, null);
        }

        /// <summary>
        /// Adds ctrl to _hErrors or removes it, depending on whether stError is null or empty. It
        /// then shows the message beside the control (an empty message clears it) and re-evaluates
        /// the OK button.
        /// </summary>
        private void SetError(Control ctrl, string stError)
        {
            if (string.IsNullOrEmpty(stError))
            {
                if (_hErrors.Contains(ctrl))
                {
                    _hErrors.Remove(ctrl);
                }
            }
            else
            {
                if (!_hErrors.Contains(ctrl))
                {
                    _hErrors.Add(ctrl);
                }
            }

            errorProvider1.SetError(ctrl, stError);
            CheckInputs();
        }

        private void CheckInputs()
        {
            _btOK.Enabled = _hErrors.Count == 0;
        }

        private void IndexValueChanged(object sender, EventArgs e)
        {
            // Skipped before the handle exists, so the default Value set during
            // InitializeComponent is not validated.
            if (this.IsHandleCreated && sender != null && sender is NumericalHexControl)
            {
                NumericalHexControl edit = sender as NumericalHexControl;

                string stMessage;
                if (!CheckIndex((uint)edit.Value, out stMessage))
                {
                    // Selects the whole text so the user can overtype the rejected index.
                    _numObjectIndex.Select(0, edit.Text.Length);
                    SetError(edit, stMessage);
                }
                else
                {
                    SetError(edit, "");
                }
                CheckInputs();
            }
        }

        private void _numCount_ValueChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        /// <summary>
        /// Holt den von den Dialog zurück gelieferten SDO-Range
        /// </summary>
        /// <param name="sdoRange">SDO-Range</param>
        public void GetForm(out SDOParameter sdoRange)
        {
            // Builds a new SDOParameter from the current control values; the data type is passed
            // as its display text, e.g. "USINT".
            sdoRange = new SDOParameter(_tbRangeName.Text, _cbDatatype.Text);
            sdoRange.AccessType = _rbReadable.Checked ? SdoAccessType.Readable : SdoAccessType.Writeable;
            sdoRange.nCount = (int)_numCount.Value;
            sdoRange.uiIndex = (uint)_numObjectIndex.Value;
        }

        private void SetRangeNameDefault(string stRangeFormat)
        {
            // Tries prefix1, prefix2 and so on, and takes the first name that checkRangeName
            // accepts. If prefix1 and prefix2 are already used, in any letter case, prefix3 is
            // chosen.
            for (int i = 1; i < int.MaxValue; i++)
            {
                string stRangeName = stRangeFormat + i.ToString();
                if (checkRangeName(stRangeName))
                {
                    _tbRangeName.Text = stRangeName;
                    break;
                }
            }
        }

        // find the next free index
        private uint GetObjectIndexSuggestion(SdoAccessType SDOType)
        {
            // The search for readable ranges starts at 0x5800, and for writeable ones at 0x5000.
            uint uiStart = SDOType == SdoAccessType.Readable ? 0x5800u : 0x5000u;

            uint uiIndex = uiStart;
            // Walks upward until CheckIndex accepts an index; if 0x5800 and 0x5801 are in use,
            // 0x5802 is returned for a readable range.
            for (; uiIndex <= 0xFFFF; uiIndex += 1)
            {
                string stErrorMsg;
                if (CheckIndex(uiIndex, out stErrorMsg))
                {
                    //first free index found
                    break;
                }
            }

            return uiIndex;
        }

        private bool CheckIndex(uint uiIndex, out string stMessage)
        {
            // An index in the deleted set counts as free without looking at the existing ranges or
            // the slave's object dictionary. Any other index is free only if neither of them uses
            // it.
            if (!_hDeletedObjects.Contains(uiIndex))
            {
                if (_dtSDORanges.ContainsKey(uiIndex) || _slaveParams.CheckObjectExisting(uiIndex))
                {
                    stMessage = Strings.IndexAlreadyInUse;
                    return false;
                }
            }

            stMessage = string.Empty;
            return true;
        }

        private bool checkRangeName(string stRangeName)
        {
            foreach (SDOParameter item in _liSdoRange)
            {
                // The comparison ignores case, so "Range1" and "RANGE1" clash.
                if (item.stRangeName.ToLowerInvariant() == stRangeName.ToLowerInvariant())
                {
                    return false;
                }
            }
            return true;
        }

        private void FormAddSDORange_Shown(object sender, EventArgs e)
        {
            // Offers the unsigned and signed 8-, 16- and 32-bit IEC integer types.
            _cbDatatype.Items.AddRange(new string[] { "USINT", "UINT", "UDINT", "SINT", "INT", "DINT" });

            SetRangeNameDefault(Strings.SdoRangeDefault);
            
            _numCount.Minimum = 1; 
            _numCount.Maximum = 254; 
            _numCount.Value = 1;
            _cbDatatype.Text = "USINT";
            // Raises _rbReadable_CheckedChanged, which puts the first free readable index into
            // _numObjectIndex. Because the handle now exists, IndexValueChanged also validates
            // that index.
            _rbReadable.Checked = true;
            CheckInputs();
        }

        private void _rbReadable_CheckedChanged(object sender, EventArgs e)
        {
            CheckInputs();
            // Assigning Value raises IndexValueChanged, which validates the suggested index and
            // updates the error state.
            _numObjectIndex.Value = GetObjectIndexSuggestion(SdoAccessType.Readable);
        }

        private void _rbWriteable_CheckedChanged(object sender, EventArgs e)
        {
            CheckInputs();
            _numObjectIndex.Value = GetObjectIndexSuggestion(SdoAccessType.Writeable);
        }
    }
}
