/*
 * Dialog that edits one PDO. SetFormData must be called first: it caches the PDO, node ID and
 * RPDO/TPDO mode, fills the COB-ID box, numeric ranges and transmission-type list, and sets the
 * control states. GetFormData later copies the edited values into a PDO object.
 * _tbCobId_ValueChanged checks the COB-ID text on every change and stores any error in
 * errorProvider1; that stored error gates the OK button, the OK click and whether GetFormData
 * writes the COB-ID formula. UpdateControlVisibility enables controls from the selected
 * transmission type and the PDO's read-only flags, and runs again on each selection change.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Displays the properties of a TPDO object.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_device_pdos.htm")]
	public class PDOPropertiesForm : Form
	{
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Button _btOK;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Button _btCancel;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label label1;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label label2;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.ComboBox _cbbTransmissionType;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label label3;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label label4;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label label5;

		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.NumericUpDown _numNumberOfSyncs;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.NumericUpDown _numEventTime;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.NumericUpDown _numInhibitTime;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.ErrorProvider errorProvider1;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.CheckBox _ckbRTR;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.TextBox _tbCOBID;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.Label _lblCOBIDResult;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.CheckBox _chkProcessByCANopenManager;
		/// <summary>Field required by the Windows Forms designer.</summary>
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Whether the event and inhibit timers apply, decided in SetFormData from the PDO data or,
		/// for application PDOs, from the stack features; GetFormData writes only the timers whose
		/// flag is set.
		/// </summary>
		private bool _bPDOEventTimerAvailable;
		private bool _bPDOInhibitTimerAvailable;
		private bool _bPDOEnabled;
		/// <summary>
		/// Set by any COB-ID text or RTR change; GetFormData writes the COB-ID formula only while
		/// this is true.
		/// </summary>
		private bool _bCobIdChange;
		/// <summary>
		/// True for a receive PDO; it hides the RTR box and leaves the 252 and 253 transmission
		/// entries out of the list.
		/// </summary>
		private bool _bRPDO_Mode;
		/// <summary>
		/// PDO passed to SetFormData; UpdateControlVisibility reads its read-only flags and
		/// GetFormData falls back to its transmission type.
		/// </summary>
		private PDO _pdo;
		/// <summary>
		/// Node ID used to evaluate COB-ID formulas; it stays 1 until SetFormData supplies one.
		/// </summary>
		private uint _uiNodeId = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDOPropertiesForm"/> class.
		/// </summary>
		public PDOPropertiesForm()
		{
			InitializeComponent();
		}

		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDOPropertiesForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._cbbTransmissionType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._numNumberOfSyncs = new System.Windows.Forms.NumericUpDown();
            this._numEventTime = new System.Windows.Forms.NumericUpDown();
            this._numInhibitTime = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._ckbRTR = new System.Windows.Forms.CheckBox();
            this._tbCOBID = new System.Windows.Forms.TextBox();
            this._lblCOBIDResult = new System.Windows.Forms.Label();
            this._chkProcessByCANopenManager = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._numNumberOfSyncs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numEventTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInhibitTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _cbbTransmissionType
            // 
            this._cbbTransmissionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cbbTransmissionType, "_cbbTransmissionType");
            this._cbbTransmissionType.Name = "_cbbTransmissionType";
            this._cbbTransmissionType.SelectedIndexChanged += new System.EventHandler(this._cbbTransmissionType_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _numNumberOfSyncs
            // 
            resources.ApplyResources(this._numNumberOfSyncs, "_numNumberOfSyncs");
            this._numNumberOfSyncs.Name = "_numNumberOfSyncs";
            // 
            // _numEventTime
            // 
            resources.ApplyResources(this._numEventTime, "_numEventTime");
            this._numEventTime.Name = "_numEventTime";
            // 
            // _numInhibitTime
            // 
            resources.ApplyResources(this._numInhibitTime, "_numInhibitTime");
            this._numInhibitTime.Name = "_numInhibitTime";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _ckbRTR
            // 
            resources.ApplyResources(this._ckbRTR, "_ckbRTR");
            this._ckbRTR.Name = "_ckbRTR";
            this._ckbRTR.UseVisualStyleBackColor = true;
            this._ckbRTR.CheckedChanged += new System.EventHandler(this._ckbRTR_CheckedChanged);
            // 
            // _tbCOBID
            // 
            this._tbCOBID.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            resources.ApplyResources(this._tbCOBID, "_tbCOBID");
            this._tbCOBID.Name = "_tbCOBID";
            this._tbCOBID.TextChanged += new System.EventHandler(this._tbCobId_ValueChanged);
            // 
            // _lblCOBIDResult
            // 
            resources.ApplyResources(this._lblCOBIDResult, "_lblCOBIDResult");
            this._lblCOBIDResult.Name = "_lblCOBIDResult";
            // 
            // _chkProcessByCANopenManager
            // 
            resources.ApplyResources(this._chkProcessByCANopenManager, "_chkProcessByCANopenManager");
            this._chkProcessByCANopenManager.Checked = true;
            this._chkProcessByCANopenManager.CheckState = System.Windows.Forms.CheckState.Checked;
            this._chkProcessByCANopenManager.Name = "_chkProcessByCANopenManager";
            this._chkProcessByCANopenManager.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 32766;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // PDOPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._chkProcessByCANopenManager);
            this.Controls.Add(this._lblCOBIDResult);
            this.Controls.Add(this._tbCOBID);
            this.Controls.Add(this._ckbRTR);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._numInhibitTime);
            this.Controls.Add(this._numEventTime);
            this.Controls.Add(this._numNumberOfSyncs);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._cbbTransmissionType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PDOPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numNumberOfSyncs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numEventTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numInhibitTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Sets the data in the form.
		/// </summary>
		public void SetFormData(bool bRPDO, PDO pdo, uint uiNodeId, StackFeatures Features)
		{		
			//cache date
			_pdo = pdo;
			_bRPDO_Mode = bRPDO;
			_uiNodeId = uiNodeId;
			_bPDOEnabled = pdo.Enabled;

			// Procces RTR Bit = 0 only for TPDOs
			uint calculatedCobID;
		    // The RTR box is checked when bit 30 (mask 0x40000000) of the evaluated COB-ID is
		    // clear, e.g. 0x180 gives checked and 0x40000180 unchecked. It is hidden for RPDOs.
		    COBIDFormulaParser.CalculateCOBID(_uiNodeId, pdo.stGenericCobID, out calculatedCobID);
			_ckbRTR.Checked = (calculatedCobID & 0x40000000u) == 0;
			if(_bRPDO_Mode)
			{
				_ckbRTR.Visible = false;
				toolTip1.SetToolTip(_chkProcessByCANopenManager, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ToolTipRPDOProcessByManager);
			}
			else
			{
				_ckbRTR.Visible = true;
				toolTip1.SetToolTip(_chkProcessByCANopenManager, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ToolTipTPDOProcessByManager);
			}
				
			// get cob-id
			if (!string.IsNullOrWhiteSpace(pdo.stGenericCobID))
			{
				// get cob-id out of formula
				_tbCOBID.Text = COBIDFormulaParser.NormalizeFormula(pdo.stGenericCobID, true);
			}
			else
			{
				// get cob-id out of pdo data
				_tbCOBID.Text = COBIDFormulaParser.NormalizeFormula(pdo.pdodata.uiCobID.ToString(), true);
			}
			// The explicit call checks the COB-ID and sets the error and result label even if the
			// Text assignment raised no TextChanged.
			_tbCobId_ValueChanged(null, null);
			// This reset must come after the Text and RTR assignments, whose handlers set the
			// flag; otherwise just opening and confirming the dialog would rewrite the stored
			// formula.
			_bCobIdChange = false; //don't update gencobid when form is initialized for first time
				
			// Init numeric control
			_numNumberOfSyncs.Minimum = 1;
			// The ranges are set before the values assigned below, because NumericUpDown throws
			// when Value lies outside Minimum..Maximum; the timer controls accept 0..65535.
			_numNumberOfSyncs.Maximum = 240;
			_numNumberOfSyncs.Increment = 1;

			_numEventTime.Minimum = 0;
			_numEventTime.Maximum = 65535;
			_numEventTime.Increment = 10;

			_numInhibitTime.Minimum = 0;
			_numInhibitTime.Maximum = 65535;
			_numInhibitTime.Increment = 10;
				
			// Construct item list of transmission type
			if (pdo.pdodata.uiTransmissionMinValue == 0)
			{
				_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType0);
			}
			
			// Each entry is offered only when the PDO's allowed range from uiTransmissionMinValue
			// to uiTransmissionMaxValue covers it, e.g. min 0 and max 240 yields just the type-0
			// and 1-240 entries.
			if (pdo.pdodata.uiTransmissionMinValue <= 1 && pdo.pdodata.uiTransmissionMaxValue >= 240)
			{
				_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType1_240);
			}
				
			// RPDOs never get the 252 and 253 entries.
			if (!_bRPDO_Mode)
			{
				if (pdo.pdodata.uiTransmissionMinValue <= 252 && pdo.pdodata.uiTransmissionMaxValue >= 252)
				{
					_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType252);
				}
				
				if (pdo.pdodata.uiTransmissionMinValue <= 253 && pdo.pdodata.uiTransmissionMaxValue >= 253)
				{
					_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType253);
				}
			}
				
			if (pdo.pdodata.uiTransmissionMinValue <= 254 && pdo.pdodata.uiTransmissionMaxValue >= 254)
			{
				_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType254);
			}
				
			if (pdo.pdodata.uiTransmissionMinValue <= 255 && pdo.pdodata.uiTransmissionMaxValue >= 255)
			{
				_cbbTransmissionType.Items.Add(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType255);
			}
			
			// set selection according to transmission type value
			switch(pdo.pdodata.usTransmissionType)
			{
				case 0:
					_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType0;
					break;
					
				// For RPDOs a stored 252 is shown as the 1-240 entry and 253 as the 254 entry,
				// because those entries are not in the list. Values 1..240 and any other unmatched
				// value fall to the default 1-240 entry.
				case 252:
					if(!_bRPDO_Mode)
					{
						_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType252;
					}
					else
					{
						_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType1_240;
					}
					break;
					
				case 253:
					if(!_bRPDO_Mode)
					{
						_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType253;
					}
					else
					{
						_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType254;
					}
					break;

				case 254 :
					_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType254;
					break;
					
				case 255:
					_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType255;
					break;
					
				default:
					_cbbTransmissionType.SelectedItem = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType1_240;
					break;
			}

			// init other values
			_bPDOEventTimerAvailable = pdo.pdodata.bPDOEventTimerAvailable || (pdo.Type == PDOType.APPLICATIONPDO && Features.SupportsEventTime);
			_bPDOInhibitTimerAvailable = pdo.pdodata.bPDOInhibitTimeAvailable || (pdo.Type == PDOType.APPLICATIONPDO && Features.SupportsInhibitTime);
				
            // The sync count is loaded only for types 1..240; otherwise the control keeps its
            // value, which is at least 1 after the range setup.
            if(0 < pdo.pdodata.usTransmissionType && pdo.pdodata.usTransmissionType <= 240)
			{
				_numNumberOfSyncs.Value = pdo.pdodata.usTransmissionType;
			}
			if(_bPDOEventTimerAvailable)
			{
				_numEventTime.Value = (decimal)pdo.pdodata.uiEventTimer;
			}
			if(_bPDOInhibitTimerAvailable)
			{
				_numInhibitTime.Value = (decimal)pdo.pdodata.uiInhibitTime;
			}
				
			if(pdo.bProcessByCANopenManager)
			{
				_chkProcessByCANopenManager.Checked = true;
			}
			else
			{
				_chkProcessByCANopenManager.Checked = false;
			}	
			// This runs last, once the timer flags and the selection are in place, because it
			// reads both.
			UpdateControlVisibility();

		} // SetFormData

		/// <summary>
		/// Gets the data in the form.
		/// </summary>
		public void GetFormData(PDO pdo)
		{
			// get cob-id (formula), but check first if edition is complete (otherwise error message) and changed
			if (_bCobIdChange && errorProvider1.GetError(_tbCOBID) == "")
			{
				// The formula is written only when the text or RTR changed and no error is stored,
				// so an unchanged or invalid entry leaves pdo.stGenericCobID as it was.
				pdo.stGenericCobID = COBIDFormulaParser.SetFormulaPDOProperties(_tbCOBID.Text, _bPDOEnabled, _ckbRTR.Checked);
			}

			// other values
			if(_bPDOInhibitTimerAvailable)
			{
				// Timer values are copied only where SetFormData found the timer available.
				pdo.pdodata.uiInhibitTime = (uint)_numInhibitTime.Value;
			}
			if(_bPDOEventTimerAvailable)
			{
				pdo.pdodata.uiEventTimer = (uint)_numEventTime.Value;
			}
				
			// transmission type
			if(_cbbTransmissionType.SelectedItem != null)
			{
				// The selection is mapped back by comparing display strings; the 1-240 entry takes
				// the sync count, e.g. 5 syncs stores transmission type 5.
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType0)
				{
					pdo.pdodata.usTransmissionType = 0;
				}
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType252)
				{
					pdo.pdodata.usTransmissionType = 252;
				}
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType253)
				{
					pdo.pdodata.usTransmissionType = 253;
				}
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType254)
				{
					pdo.pdodata.usTransmissionType = 254;
				}
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType255)
				{
					pdo.pdodata.usTransmissionType = 255;
				}
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType1_240)
				{
					pdo.pdodata.usTransmissionType = (ushort)_numNumberOfSyncs.Value;
				}
			}
			else
			{
				// With no selection, the type cached from SetFormData's PDO is kept.
				pdo.pdodata.usTransmissionType = _pdo.pdodata.usTransmissionType;
			}
			
			// process by can open manager
			pdo.bProcessByCANopenManager = _chkProcessByCANopenManager.Checked;

		} // GetFormData

		/// <summary>
		/// Handles the Click event of the btOK control.
		/// </summary>
		private void _btOK_Click(object sender, EventArgs e)
		{
			// check for COB Id input errors
			var str = errorProvider1.GetError(_tbCOBID);
			// OK closes with DialogResult.OK only when the COB-ID box has no stored error.
			if(str == "")
			{
				// accept new editing value or leave editing
				Close();
				DialogResult = DialogResult.OK;
			}
			// In case order of event in framework, repeat call of event to ensure error message
			// can be displayed with leaving of command, this dialog stay open
			else
			{
				// Clearing and then setting the same text shows the error indicator again, and the
				// dialog stays open.
				errorProvider1.SetError(_tbCOBID, null);
				errorProvider1.SetError(_tbCOBID, str);
			}

		} // _btOK_Click
			
		/// <summary>
		/// Handles the TransmissionTypeChanged event of the comboBox control.
		/// </summary>
		private void _cbbTransmissionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateControlVisibility();
		} // _cbbTransmissionType_SelectedIndexChanged

		/// <summary>
		/// Updates the 2nd level controls visibility depending on transmisson type.
		/// </summary>
		private void UpdateControlVisibility()
		{
			// fallback
			int iTransmissionType = -1;
				
			// find out transmission type
			if(_cbbTransmissionType.SelectedItem != null)
			{
				// iTransmissionType holds a local code, not the raw type: the 1-240 entry maps to
				// 0, which enables the sync count, and 254 or 255 enable the timers. The type-0,
				// 252 and 253 entries leave -1, which disables the sync count and both timers.
				if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType1_240)
				{
					iTransmissionType = 0;
				}
				else if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType254)
				{
					iTransmissionType = 254;
				}
				else if(_cbbTransmissionType.SelectedItem.ToString() == PELTELOR.ElreVia.DeviceEditorCANbus.Strings.TransmissionType255)
				{
					iTransmissionType = 255;
				}
			}
			else
			{
				// Without a selection the stored transmission type is used directly, so a stored 0
				// enables the sync count and 254 or 255 enable the timers.
				iTransmissionType = _pdo.pdodata.usTransmissionType;
			}
				
			// show 2nd level controls
			if(_pdo != null)
			{
				// Each control is disabled or read-only when the PDO marks the matching value
				// read-only, and then gets the ReadonlyInEDS tooltip; otherwise the tooltip is
				// cleared.
				_tbCOBID.ReadOnly = _pdo.IsCOBIDReadonly;
				if(_pdo.IsCOBIDReadonly)
					toolTip1.SetToolTip(_tbCOBID, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_tbCOBID, string.Empty);

				// The timers need availability, a type code of 254 or 255, and no read-only flag.
				_numInhibitTime.Enabled		= (_bPDOInhibitTimerAvailable && (iTransmissionType >= 254) && !_pdo.IsInhibitTimeReadonly);
				if(_pdo.IsInhibitTimeReadonly)
					toolTip1.SetToolTip(_numInhibitTime, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_numInhibitTime, string.Empty);
                
                _cbbTransmissionType.Enabled = !_pdo.IsTransmissionTypeReadonly;
				if(_pdo.IsTransmissionTypeReadonly)
					toolTip1.SetToolTip(_cbbTransmissionType, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_cbbTransmissionType, string.Empty);

				_numNumberOfSyncs.Enabled	= ((iTransmissionType == 0) && !_pdo.IsTransmissionTypeReadonly);
				if(_pdo.IsTransmissionTypeReadonly)
					toolTip1.SetToolTip(_numNumberOfSyncs, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_numNumberOfSyncs, string.Empty);

				_numEventTime.Enabled		= (_bPDOEventTimerAvailable && (iTransmissionType >= 254) && !_pdo.IsEventTimeReadonly);
				if(_pdo.IsEventTimeReadonly)
					toolTip1.SetToolTip(_numEventTime, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_numEventTime, string.Empty);

				// RTR is part of the COB-ID, so it follows the COB-ID read-only flag.
				_ckbRTR.Enabled = !_pdo.IsCOBIDReadonly;
				if(_pdo.IsCOBIDReadonly)
					toolTip1.SetToolTip(_ckbRTR, PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ReadonlyInEDS);
                else
                    toolTip1.SetToolTip(_ckbRTR, string.Empty);
			}
		} // UpdateControlVisibility

		/// <summary>
		/// Handles the ValueChanged event of the COBID control.
		/// </summary>
		private void _tbCobId_ValueChanged(object sender, EventArgs e)
		{
			// original value of COBID has to be changed
			_bCobIdChange = true;

			// res is the output of CalculateCOBID and is shown in the label even when the check
			// fails.
			uint res;
			var newStr = string.Empty;

			// check value and show error if neccessary
			if(!COBIDFormulaParser.CalculateCOBID(_uiNodeId, _tbCOBID.Text, out res))
			{
				// no valid cob-id
				newStr = PELTELOR.ElreVia.DeviceEditorCANbus.Strings.InvalidCOBIDFormula;
			}
			else if(!COBID.CobIdHelper.CheckPdoCobId(res))
			{
				// no valid cob-id
				newStr = string.Format(PELTELOR.ElreVia.DeviceEditorCANbus.Strings.ErrorPdoCobIDOutsideRange, "16#" + res.ToString("X"));
			}

			// An empty string clears the error. The stored error text is what GetFormData and the
			// OK click check, and OK stays disabled while any error exists.
			errorProvider1.SetError(this._tbCOBID, newStr);
			_btOK.Enabled = string.IsNullOrEmpty(newStr);

		    const string message = "= 16#{0} ({1})";
            // The label shows the evaluated COB-ID in hex and decimal, e.g. 0x181 gives "= 16#181
            // (385)".
            _lblCOBIDResult.Text = string.Format(message, res.ToString("X"), res.ToString());
		} // _tbCobId_ValueChanged

		/// <summary>
		/// Handles the CheckedChanged event of the RTR control.
		/// </summary>
		private void _ckbRTR_CheckedChanged(object sender, EventArgs e)
		{
			// original value of COBID has to be changed
			_bCobIdChange = true;
		} // _ckbRTR_CheckedChanged

	} // PDOPropertiesForm
}
