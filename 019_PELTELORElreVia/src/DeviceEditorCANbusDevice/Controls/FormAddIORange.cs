/*
 * A dialog that collects one new I/O range for a CANopen slave: its direction, name, element
 * count, data type, object index and whether it must start a new PDO. Every edit handler ends in
 * CheckInputs, either directly or through SetError. CheckInputs uses CalcMaximumCount to cap the
 * count at what still fits in the PDO budget, and enables OK only when some count fits and
 * _hErrors is empty. The Shown handler fills the data type list and applies defaults. After OK,
 * the caller reads the result through GetForm.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CANopenCommon.BGW;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.Core.Modules.DeviceEditor.SmartTaskParameters;
using PELTELOR.ElreVia.Core.Modules.Localization;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public class FormAddIORange : Form
    {
        /// <summary>
        /// Existing ranges keyed by object index, used by CheckIndex. They are filled with Add, so
        /// two ranges with the same uiIndex make the constructor throw.
        /// </summary>
        readonly Dictionary<UInt32, IoRange> _dtIoRanges;
        /// <summary>
        /// Indices in this set count as free in CheckIndex, even if the ranges or the object
        /// dictionary still hold them.
        /// </summary>
        readonly HashSet<UInt32> _hDeletedObjects;
        /// <summary>
        /// Controls that currently show an error. OK stays disabled while this set is non-empty.
        /// </summary>
        readonly HashSet<Control> _hErrors;
        readonly CANSlaveParameter _slaveParams;
        readonly CANObjectDictionary _OD;
        readonly List<IoRange> _liIoRange;

        private IContainer components;
        private Label _lblIoType;
        private RadioButton _rbInput;
        private RadioButton _rbOutput;
        private Label _lblRangeName;
        private TextBox _tbRangeName;
        private Label _lblCount;
        private NumericUpDown _numCount;
        private Label _lblDatatype;
        private ComboBox _cbDatatype;
        private CheckBox _ckbForceNewPDO;
        private Button _btOK;
        private Button _btCancel;
        private ErrorProvider errorProvider1;
        private Label ObjIndex;
        private NumericalHexControl _numObjectIndex;

        public FormAddIORange(CANSlaveParameter slaveParams, List<IoRange> lIoRanges, 
            HashSet<UInt32> DeletedObjects)
        {
            InitializeComponent();
            _slaveParams = slaveParams;
            _hErrors = new HashSet<Control>();
            _dtIoRanges = new Dictionary<uint, IoRange>();
            _liIoRange = lIoRanges;
            _OD = _slaveParams.OD;
            foreach(IoRange ios in lIoRanges )
            {
                _dtIoRanges.Add(ios.uiIndex,ios);
            } 
            _hDeletedObjects = DeletedObjects;
            // This call runs before Shown fills the data type list and sets the defaults, which is
            // why Shown calls CheckInputs again.
            CheckInputs();
        }

        void _btOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        void _tbRangeName_TextChanged(object sender, EventArgs e)
        {
            // The identifier check comes first, so a name that is both invalid and duplicated
            // shows only the identifier error.
            if (!IECHelper.CheckIecIdentifier(this._tbRangeName.Text))
            {
                SetError(this._tbRangeName, Strings.ErrorNotIdentfier);
            }
            else if (!checkRangeName(this._tbRangeName.Text))
            {
                SetError(this._tbRangeName, Strings.ErrorNameAlreadyDefined);
            }
            else
            {
                SetError(this._tbRangeName, null);
            }
        }

        /// <summary>
        /// Builds a range from the current control values. CalcMaximumCount also calls this to size
        /// the candidate range, not only the caller after OK.
        /// </summary>
        public void GetForm(out IoRange ioRange)
        {
            ioRange = new IoRange(_tbRangeName.Text, _cbDatatype.Text);
            ioRange.bForceNewTelegram = this._ckbForceNewPDO.Checked;
            ioRange.IOType = _rbInput.Checked ? IoRangeType.Input : IoRangeType.Output;
            ioRange.nCount = (int)_numCount.Value;
            ioRange.uiIndex = (UInt32)this._numObjectIndex.Value;
        }

        void FormAddIORange_Shown(object sender, EventArgs e)
        {
            this._cbDatatype.Items.AddRange(new object[] {
            "USINT",
            "UINT",
            "UDINT",
            "ULINT",
            "SINT",
            "INT",
            "DINT",
            "LINT",
            "REAL",
            "LREAL"});
            SetRangeNameDefault(Strings.IoRangeInputsDefault);
            _numCount.Minimum = 1;
            _numCount.Maximum = 254;
            _numCount.Value = 1;
            this._ckbForceNewPDO.Checked = true;;
            this._cbDatatype.Text = "USINT";
            // Checking the input radio button fires _rbInput_CheckedChanged if it was not already
            // checked, which suggests a name and an object index.
            this._rbInput.Checked = true;
            CheckInputs();
        }

        void SetError(Control ctrl,string stError)
        {
            // A null or empty message clears the control's entry, and ErrorProvider hides its icon
            // for an empty string.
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
        /// <summary>
        /// Tries the current force-new-PDO setting first. If forcing leaves no room but packing
        /// into a partly used PDO does, the box is unchecked and locked. If room exists only
        /// without forcing, the box is locked as it is. When neither setting fits, Maximum is left
        /// unchanged and OK is disabled.
        /// </summary>
        private void CheckInputs()
        {
            bool bCheck=false;
            int iMaxCount = CalcMaximumCount(this._ckbForceNewPDO.Checked);
            if (iMaxCount == 0)
            {
                if (this._ckbForceNewPDO.Checked)
                {
                    iMaxCount = this.CalcMaximumCount(false);
                    if (iMaxCount > 0)
                    {
                        // Unchecking fires _ckbForceNewPDO_CheckedChanged, so CheckInputs runs
                        // again and sets Maximum through the other branch.
                        this._ckbForceNewPDO.Checked = false;
                        this._ckbForceNewPDO.Enabled = false;
                        bCheck = true;
                    }
                }

            }
            else 
            {
                if(!_ckbForceNewPDO.Checked && 
                    (this.CalcMaximumCount(true)==0)) {
                        this._ckbForceNewPDO.Enabled = false;
                }
                bCheck = true;
                // NumericUpDown clamps Value when Maximum drops below it, which raises
                // ValueChanged and so CheckInputs again.
                _numCount.Maximum=(decimal)iMaxCount;
            }
            _btOK.Enabled = (bCheck &&  _hErrors.Count == 0);
        }
        /// <summary>
        /// Switching direction fires both radio handlers. Re-enabling and checking the box makes
        /// CheckInputs judge the new direction from a clean start.
        /// </summary>
        void _rbOutput_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOutput.Checked)
                SetRangeNameDefault(Strings.IoRangeOutputsDefault);
            this._ckbForceNewPDO.Enabled = true;
            this._ckbForceNewPDO.Checked = true;
            CheckInputs();
            _numObjectIndex.Value = GetObjectIndexSuggestion(IoRangeType.Output);
        }
        void _rbInput_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbInput.Checked)
                SetRangeNameDefault(Strings.IoRangeInputsDefault);
            this._ckbForceNewPDO.Enabled = true;
            this._ckbForceNewPDO.Checked = true;
            CheckInputs();
            _numObjectIndex.Value = GetObjectIndexSuggestion(IoRangeType.Input);
        }
        /// <summary>
        /// Scans upward from 0x3800 for inputs or 0x3000 for outputs and returns the first index
        /// CheckIndex accepts. For example, if 0x3800 and 0x3801 are taken by inputs, it returns
        /// 0x3802.
        /// </summary>
        UInt32 GetObjectIndexSuggestion(IoRangeType IoType)
        {
            UInt32 uiIndex = (IoType == IoRangeType.Input) ? 0x3800u : 0x3000u;
            for (; uiIndex <= 0xFFFFU; uiIndex++)
            {
                string stMessage;
                if (CheckIndex(uiIndex, out stMessage))
                    break;
            }
            return uiIndex;
        }

        void IndexValueChanged(object sender, EventArgs e)
        {
            // The IsHandleCreated check skips validation while InitializeComponent sets the
            // initial value.
            if (this.IsHandleCreated && sender != null && sender is NumericalHexControl)
            {
                NumericalHexControl ctrl = (sender as NumericalHexControl);
                string stMessage;
                if (!CheckIndex((UInt32)ctrl.Value, out stMessage))
                {
                    // Selects the whole text so the user can type over the rejected index.
                    this._numObjectIndex.Select(0, ctrl.Text.Length);
                    SetError(ctrl, stMessage);
                }
                else
                    SetError(ctrl, "");
                CheckInputs();
            }
        }
        /// <summary>
        /// An index is refused only when it is not in the deleted set and either an existing range
        /// or the slave's object dictionary already uses it.
        /// </summary>
        private bool CheckIndex(UInt32 uiIndex, out string stMessage)
        {
            if (!_hDeletedObjects.Contains(uiIndex))
            {
                if (this._dtIoRanges.ContainsKey(uiIndex) ||
                    this._slaveParams.CheckObjectExisting(uiIndex))
                {
                    stMessage = Strings.IndexAlreadyInUse;
                    return false;
                }
            }
            stMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the given prefix until a name is free. For example, with
        /// prefix X and an existing range x1, the result is X2, because the comparison ignores
        /// case.
        /// </summary>
        private void SetRangeNameDefault(string stRangeFormat)
        {
            for (int i = 1; i < int.MaxValue; i++)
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
        /// Returns true when no existing range has this name, ignoring case.
        /// </summary>
        bool checkRangeName(string stRangeName)
        {
            foreach (IoRange range in _liIoRange)
            {
                if (range.stRangeName.ToLowerInvariant() == stRangeName.ToLowerInvariant())
                    return false;
            }
            return true;
        }

        void _numCount_ValueChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        void _cbDatatype_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        /// <summary>
        /// Adds up the bytes used in the current direction: the bytes needed by the existing ranges
        /// plus 8 for each EDS-owned PDO. It then grows the candidate's count from 1 until its
        /// ByteSize would exceed 8 bytes times CANConstants.MAXPDOCOUNT.
        /// </summary>
        private int CalcMaximumCount( bool bForceNewPdo)
        {
            UInt32 uiRxPdoUsed = 0;
            UInt32 uiTxPdoUsed = 0;
            PDOInfo info = new PDOInfo(_OD);
            uiTxPdoUsed += (UInt32)info.lTxPDOList.Values.Cast<PDOObject>().Where((TxPDO) => TxPDO.eOwner == ObjectOwner.EDS).Count();
            uiRxPdoUsed += (UInt32)info.lRxPDOList.Values.Cast<PDOObject>().Where((RxPDO) => RxPDO.eOwner == ObjectOwner.EDS).Count();
            UInt32 PdoNeededByIoRanges = 0;
            if (this._rbInput.Checked)
                PdoNeededByIoRanges = SimpleSlaveODCreator.GetNumberBytesTxPdos(
                    this._liIoRange.ConvertAll<IoRangeBase>((src) => src));
            else
                PdoNeededByIoRanges = SimpleSlaveODCreator.GetNumberBytesRxPdos(
                    this._liIoRange.ConvertAll<IoRangeBase>((src) => src));
            if (bForceNewPdo)
            {
                // A forced new PDO cannot share a partly used one, so the used bytes are rounded
                // up to whole 8-byte PDOs. For example, 13 becomes 16.
                if (PdoNeededByIoRanges % 8 != 0)
                    PdoNeededByIoRanges = (PdoNeededByIoRanges + 7) / 8 * 8;
            }

            IoRange ioRange;
            GetForm(out ioRange);
            ioRange.bForceNewTelegram = bForceNewPdo;
            if (this._rbInput.Checked) //input means slave writes output data.
                PdoNeededByIoRanges += uiTxPdoUsed * 8;
            else
                PdoNeededByIoRanges += uiRxPdoUsed * 8;
                int i = 1;
            UInt32 uiPdoIoRange = ioRange.ByteSize;
            // If all 254 counts fit, the loop ends with i at 255 and the method returns 254.
            for (; i <= 254; i++)
            {
                ioRange.nCount = i;
                uiPdoIoRange = ioRange.ByteSize;
                //check PDO count.
                if (PdoNeededByIoRanges + uiPdoIoRange > 8 * CANConstants.MAXPDOCOUNT)
                    break;
            }
            // Returns 0 when even one element does not fit.
            return i>1?(i-1):0;
        }

        /// <summary>
        /// The checkbox changes whether used bytes are rounded up, so the maximum is recomputed.
        /// </summary>
        void _ckbForceNewPDO_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckInputs();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the event handlers. The object index field allows 0x2000
        /// to 0xFFFF and starts at 0x2000.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAddIORange));
            this._lblIoType = new Label();
            this._rbInput = new RadioButton();
            this._rbOutput = new RadioButton();
            this._lblRangeName = new Label();
            this._tbRangeName = new TextBox();
            this._lblCount = new Label();
            this._numCount = new NumericUpDown();
            this._lblDatatype = new Label();
            this._cbDatatype = new ComboBox();
            this._ckbForceNewPDO = new CheckBox();
            this._btOK = new Button();
            this._btCancel = new Button();
            this.errorProvider1 = new ErrorProvider(this.components);
            this.ObjIndex = new Label();
            this._numObjectIndex = new NumericalHexControl();
            ((ISupportInitialize)(this._numCount)).BeginInit();
            ((ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((ISupportInitialize)(this._numObjectIndex)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblIoType
            // 
            resources.ApplyResources(this._lblIoType, "_lblIoType");
            this._lblIoType.Name = "_lblIoType";
            // 
            // _rbInput
            // 
            resources.ApplyResources(this._rbInput, "_rbInput");
            this._rbInput.Name = "_rbInput";
            this._rbInput.TabStop = true;
            this._rbInput.UseVisualStyleBackColor = true;
            this._rbInput.CheckedChanged += new EventHandler(this._rbInput_CheckedChanged);
            // 
            // _rbOutput
            // 
            resources.ApplyResources(this._rbOutput, "_rbOutput");
            this._rbOutput.Name = "_rbOutput";
            this._rbOutput.TabStop = true;
            this._rbOutput.UseVisualStyleBackColor = true;
            this._rbOutput.CheckedChanged += new EventHandler(this._rbOutput_CheckedChanged);
            // 
            // _lblRangeName
            // 
            resources.ApplyResources(this._lblRangeName, "_lblRangeName");
            this._lblRangeName.Name = "_lblRangeName";
            // 
            // _tbRangeName
            // 
            resources.ApplyResources(this._tbRangeName, "_tbRangeName");
            this._tbRangeName.Name = "_tbRangeName";
            this._tbRangeName.TextChanged += new EventHandler(this._tbRangeName_TextChanged);
            // 
            // _lblCount
            // 
            resources.ApplyResources(this._lblCount, "_lblCount");
            this._lblCount.Name = "_lblCount";
            // 
            // _numCount
            // 
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] { 254, 0, 0, 0 });
            this._numCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.ValueChanged += new EventHandler(this._numCount_ValueChanged);
            // 
            // _lblDatatype
            // 
            resources.ApplyResources(this._lblDatatype, "_lblDatatype");
            this._lblDatatype.Name = "_lblDatatype";
            // 
            // _cbDatatype
            // 
            this._cbDatatype.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cbDatatype.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatatype, "_cbDatatype");
            this._cbDatatype.Name = "_cbDatatype";
            this._cbDatatype.SelectedIndexChanged += new EventHandler(this._cbDatatype_SelectedIndexChanged);
            // 
            // _ckbForceNewPDO
            // 
            resources.ApplyResources(this._ckbForceNewPDO, "_ckbForceNewPDO");
            this._ckbForceNewPDO.Checked = true;
            this._ckbForceNewPDO.CheckState = CheckState.Checked;
            this._ckbForceNewPDO.Name = "_ckbForceNewPDO";
            this._ckbForceNewPDO.UseVisualStyleBackColor = true;
            this._ckbForceNewPDO.CheckedChanged += new EventHandler(this._ckbForceNewPDO_CheckedChanged);
            // 
            // _btOK
            // 
            this._btOK.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            this._btOK.Click += new EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            this._btCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ObjIndex
            // 
            resources.ApplyResources(this.ObjIndex, "ObjIndex");
            this.ObjIndex.Name = "ObjIndex";
            // 
            // _numObjectIndex
            // 
            this._numObjectIndex.Hexadecimal = true;
            resources.ApplyResources(this._numObjectIndex, "_numObjectIndex");
            this._numObjectIndex.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this._numObjectIndex.Minimum = new decimal(new int[] { 8192, 0, 0, 0 });
            this._numObjectIndex.Name = "_numObjectIndex";
            this._numObjectIndex.Value = new decimal(new int[] { 8192, 0, 0, 0 });
            this._numObjectIndex.ValueChanged += new EventHandler(this.IndexValueChanged);
            // 
            // FormAddIORange
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._numObjectIndex);
            this.Controls.Add(this.ObjIndex);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._ckbForceNewPDO);
            this.Controls.Add(this._cbDatatype);
            this.Controls.Add(this._lblDatatype);
            this.Controls.Add(this._numCount);
            this.Controls.Add(this._lblCount);
            this.Controls.Add(this._tbRangeName);
            this.Controls.Add(this._lblRangeName);
            this.Controls.Add(this._rbOutput);
            this.Controls.Add(this._rbInput);
            this.Controls.Add(this._lblIoType);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddIORange";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.FormAddIORange_Shown);
            ((ISupportInitialize)(this._numCount)).EndInit();
            ((ISupportInitialize)(this.errorProvider1)).EndInit();
            ((ISupportInitialize)(this._numObjectIndex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
