/*
 * Dialog that collects one new safety I/O range: its name, direction, element count, data type,
 * plain and inverse object indices, and whether it forces a new SRDO. The constructor indexes the
 * existing ranges by both their indices, and GetForm turns the current control values into a
 * SafetyIoRange. Every input change leads to CheckInputs, which limits the count to the SRDO space
 * left and enables OK only while no control is flagged in _hErrors. SetError keeps _hErrors and
 * the error provider in step and then re-runs CheckInputs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms {
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public partial class FormAddSafetyIORange : Form {
        /// <summary>
        /// Each existing range is entered under both its plain and its inverse index, so a new
        /// index that matches either one counts as taken.
        /// </summary>
        readonly Dictionary<uint, SafetyIoRange> _dtIoRanges;
        /// <summary>
        /// Indices in this set are treated as free even if an existing range or slave object still
        /// uses them.
        /// </summary>
        readonly HashSet<uint> _hDeletedObjects;
        /// <summary>
        /// Controls that currently show an error; OK stays disabled while this set is not empty.
        /// </summary>
        readonly HashSet<Control> _hErrors;

        readonly SafetyCANSlaveParameter _slaveParams;
        readonly List<SafetyIoRange> _liIoRange;
        readonly CANObjectDictionary _OD;

        public FormAddSafetyIORange(SafetyCANSlaveParameter slaveParams, List<SafetyIoRange> lIoRanges, HashSet<uint> DeletedObjects) {
            InitializeComponent();
            _slaveParams = slaveParams;
            _hErrors = new HashSet<Control>();
            _dtIoRanges = new Dictionary<uint, SafetyIoRange>();
            _OD = _slaveParams.OD;
            _liIoRange = lIoRanges;
            foreach (SafetyIoRange ioRange in lIoRanges) {
                _dtIoRanges[ioRange.uiIndex] = ioRange;
                _dtIoRanges[ioRange.uiInverseIndex] = ioRange;
            }
            _hDeletedObjects = DeletedObjects;
            // Runs before Shown has filled the data type list, so the first capacity check uses
            // the designer defaults.
            CheckInputs();
        }

        /// <summary>
        /// CalcMaxSubObjects also uses this as a template, so it must reflect the live control
        /// state.
        /// </summary>
        public void GetForm(out SafetyIoRange ioRange) {
            ioRange = new SafetyIoRange(_tbRangeName.Text, _cbDatatype.Text) {
                bForceNewTelegram = _ckbForceNewSRDO.Checked,
                IOType            = _rbInput.Checked ? IoRangeType.Input : IoRangeType.Output,
                nCount            = (int) _numCount.Value,
                uiIndex           = (uint) _numPlainObjectIndex.Value,
                uiInverseIndex    = (uint) _numInverseObjectIndex.Value
            };
        }

        void _btOK_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            Close();
        }

        void _cbDatatype_SelectedIndexChanged(object sender, EventArgs e) {
            CheckInputs();
        }

        void _ckbForceNewPDO_CheckedChanged(object sender, EventArgs e) {
            CheckInputs();
        }

        void _numCount_ValueChanged(object sender, EventArgs e) {
            CheckInputs();
        }

        /// <summary>
        /// Runs both when the button is checked and when it is unchecked. The default name is set
        /// only when it becomes checked, but the SRDO flag reset and the input index suggestion
        /// happen in either case.
        /// </summary>
        void _rbInput_CheckedChanged(object sender, EventArgs e) {
            if (_rbInput.Checked) {
                SetRangeNameDefault(Strings.SafeIoRangeInputsDefault);
            }
            _ckbForceNewSRDO.Enabled = true;
            _ckbForceNewSRDO.Checked = true;
            CheckInputs();
            Tuple<uint, uint> index = GetObjectIndexSuggestion(IoRangeType.Input);
            _numPlainObjectIndex.Value   = index.Item1;
            _numInverseObjectIndex.Value = index.Item2;
        }

        void _rbOutput_CheckedChanged(object sender, EventArgs e) {
            if (_rbOutput.Checked) {
                SetRangeNameDefault(Strings.SafeIoRangeOutputsDefault);
            }
            _ckbForceNewSRDO.Enabled = true;
            _ckbForceNewSRDO.Checked = true;
            CheckInputs();
            Tuple<uint, uint> index = GetObjectIndexSuggestion(IoRangeType.Output);
            _numPlainObjectIndex.Value   = index.Item1;
            _numInverseObjectIndex.Value = index.Item2;
        }

        void _tbRangeName_TextChanged(object sender, EventArgs e) {
            if (!IECHelper.CheckIecIdentifier(_tbRangeName.Text)) {
                SetError(_tbRangeName, Strings.ErrorNotIdentfier);
                return;
            }
            if (!checkRangeName(_tbRangeName.Text)) {
                SetError(_tbRangeName, Strings.ErrorNameAlreadyDefined);
                return;
            }
            SetError(_tbRangeName, null);
        }

        /// <summary>
        /// Returns the largest count that still fits into 8 * MAXSRDOCOUNT bytes, given the current
        /// form values, the bytes of the existing ranges and one full 8-byte SRDO for each
        /// user-owned SRDO. It returns 0 if even one element does not fit.
        /// </summary>
        int CalcMaxSubObjects(bool bForceNewSrdo) {
            uint     uiSrdoGaps = 0;
            SRDOInfo info       = new SRDOInfo(_OD);
            foreach(SRDOObject obj in info.lSRDOList.Values) {
                if (obj.eOwner == ObjectOwner.User) {
                    uiSrdoGaps++;
                }
            }
            uint uiPdoSize = SimpleSlaveODCreator.GetNumberBytesTxPdos(_liIoRange.ConvertAll(src => (IoRangeBase)src)) +
                                 SimpleSlaveODCreator.GetNumberBytesRxPdos(_liIoRange.ConvertAll(src => (IoRangeBase)src));
            // For example, 13 used bytes become ((13 + 7) / 8) * 8 = 16, because a forced range
            // starts in a fresh SRDO.
            if (bForceNewSrdo && (uiPdoSize % 8u) != 0) {
                // aligning pdo size to the next SRDO boundary as the new ones will be created in any case
                uiPdoSize = ((uiPdoSize + 7u) / 8u) * 8u;
            }

            // building a template SafeIoRange to calculate new SRDOs
            SafetyIoRange srdo;
            GetForm(out srdo);
            srdo.bForceNewTelegram = bForceNewSrdo;

            uiPdoSize += uiSrdoGaps * 8u;
            int count = 1;
            // The upper bound is 127 when plain and inverse index are equal and 254 otherwise. If
            // the loop breaks at count k, then k - 1 fits. If it never breaks, count ends at the
            // bound + 1, so the result is the bound.
            for (int nRange = srdo.uiIndex == srdo.uiInverseIndex ? 127 : 254; count <= nRange; count++) {
                srdo.nCount = count;
                uint uiSize = srdo.ByteSize;
                if ((uiPdoSize + uiSize) > 8u * CANConstants.MAXSRDOCOUNT) {
                    break;
                }
            }
            if (count > 1) {
                return count - 1;
            } else {
                return 0;
            }
        }

        /// <summary>
        /// An index is free when it is listed as deleted, or when neither an existing range nor a
        /// slave object uses it.
        /// </summary>
        private bool CheckIndex(uint uiIndex, out string stMessage) {
            if (!_hDeletedObjects.Contains(uiIndex) && (_dtIoRanges.ContainsKey(uiIndex) || _slaveParams.CheckObjectExisting(uiIndex))) {
                stMessage = Strings.IndexAlreadyInUse;
                return false;
            }
            stMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// If forcing a new SRDO leaves no room but sharing does, the checkbox is unchecked and
        /// locked. Unchecking it raises CheckedChanged and re-enters this method. If sharing fits
        /// but forcing would not, the checkbox is only disabled. When neither fits, OK stays
        /// disabled and the count maximum is left unchanged.
        /// </summary>
        void CheckInputs() {
            bool bOk   = false;
            int  nMaxC = CalcMaxSubObjects(_ckbForceNewSRDO.Checked);
            if (nMaxC == 0) {
                if (_ckbForceNewSRDO.Checked) {
                    nMaxC = CalcMaxSubObjects(false);
                    if (nMaxC > 0) {
                        _ckbForceNewSRDO.Checked = false;
                        _ckbForceNewSRDO.Enabled = false;
                        bOk = true;
                    }
                }
            } else {
                if (!_ckbForceNewSRDO.Checked && CalcMaxSubObjects(true) == 0) {
                    _ckbForceNewSRDO.Enabled = false;
                }
                bOk = true;
                _numCount.Maximum = nMaxC;
            }
            _btOK.Enabled = bOk && _hErrors.Count == 0;
        }

        /// <summary>
        /// The comparison ignores case, so "In1" and "in1" collide. It returns false when the name
        /// is already taken.
        /// </summary>
        bool checkRangeName(string stRangeName) {
            stRangeName = stRangeName.ToLowerInvariant();
            foreach (SafetyIoRange range in _liIoRange) {
                if (range.stRangeName.ToLowerInvariant() == stRangeName) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checking _rbInput raises its handler, which sets the default name and the suggested
        /// indices. CheckInputs then recomputes the count limit for these defaults.
        /// </summary>
        void FormAddIORange_Shown(object sender, EventArgs e) {
            _cbDatatype.Items.AddRange(new object[] { "SAFEUSINT", "SAFEUINT", "SAFEUDINT", "SAFEULINT", "SAFESINT", "SAFEINT", "SAFEDINT", "SAFELINT" });
            SetRangeNameDefault(Strings.SafeIoRangeInputsDefault);
            _numCount.Minimum = 1;
            _numCount.Maximum = 254;
            _numCount.Value   = 1;
            _ckbForceNewSRDO.Checked = true;
            _cbDatatype.Text  = "SAFEUSINT";
            _rbInput.Checked  = true;
            CheckInputs();
        }

        /// <summary>
        /// Scans upward from 0x3800 for inputs or 0x3000 for outputs and returns the first free
        /// index as both plain and inverse index.
        /// </summary>
        Tuple<uint, uint> GetObjectIndexSuggestion(IoRangeType IoType) {
            uint startIndex = IoType == IoRangeType.Input ? 0x3800U : 0x3000U;
            uint uiPlain;
            for (uiPlain = startIndex; uiPlain <= 0xFFFF; uiPlain++) {
                if (CheckIndex(uiPlain, out string stMessage)) {
                    break;
                }
            }
            uint uiInverse = uiPlain;
            return new Tuple<uint, uint>(uiPlain, uiInverse);
        }

        void IndexValueChanged(object sender, EventArgs e) {
            // Changes made before the window handle exists, such as the designer defaults, are
            // ignored here.
            if (IsHandleCreated && sender != null && sender is ElreVia.CANopenCommon.Controls.NumericalHexControl) {
                ElreVia.CANopenCommon.Controls.NumericalHexControl edNumHex = sender as ElreVia.CANopenCommon.Controls.NumericalHexControl;
                string stErrMsg;
                if (!CheckIndex((uint)edNumHex.Value, out stErrMsg)) {
                    // Selecting the whole text lets the user type over the rejected index straight
                    // away.
                    edNumHex.Select(0, edNumHex.Text.Length);
                    SetError(edNumHex, stErrMsg);
                }
                else {
                    SetError(edNumHex, "");
                }
                CheckInputs();
            }
        }
        /// <summary>
        /// A null or empty message clears the flag for the control, and any other message sets it.
        /// In both cases the error provider text is updated and OK availability is recomputed.
        /// </summary>
        void SetError(Control ctrl, string stError) {
            if (string.IsNullOrEmpty(stError)) {
                if (_hErrors.Contains(ctrl)) {
                    _hErrors.Remove(ctrl);
                }
            } else if (!_hErrors.Contains(ctrl)) {
                _hErrors.Add(ctrl);
            }
            errorProvider1.SetError(ctrl, stError);
            CheckInputs();
        }

        /// <summary>
        /// Appends 1, 2, … to the format and takes the first unused name. For example, if "Inputs1"
        /// is taken, "Inputs2" is used.
        /// </summary>
        private void SetRangeNameDefault(string stRangeFormat) {
            const int iMaxValue = Int32.MaxValue;
            for (int i = 1; i < iMaxValue; i++) {
                string newRangeName = stRangeFormat + i.ToString();
                if (checkRangeName(newRangeName)) {
                    _tbRangeName.Text = newRangeName;
                    break;
                }
            }
        }
    }
}
