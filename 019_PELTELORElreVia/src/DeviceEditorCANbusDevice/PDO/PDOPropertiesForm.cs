/*
 * Dialog that edits one PDO's COB-ID, RTR flag, transmission type, sync count and event and
 * inhibit timers. SetFormData must run first: it fills the transmission-type list, sets numeric
 * ranges and loads the PDOObject. The control handlers then keep warning and error icons current
 * through CheckForErrors and the COB-ID check, and GetFormData writes the edited values back. The
 * flag fields are shared between the handlers and these two methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.PDO
{
	public class PDOPropertiesForm : Form
	{
		private Button _btOK;
		private Button _btCancel;
		private Label label1;
		private Label label2;
		private ComboBox _cbbTransmissionType;
		private Label label3;
		private Label label4;
		private Label label5;
		private NumericUpDown _numNumberOfSyncs;
		private NumericUpDown _numEventTime;
		private NumericUpDown _numInhibitTime;
		private ExtendedErrorProvider errorProvider1;
		private CheckBox _ckbRTR;
		private TextBox _tbCOBID;
		private Label _lblCOBIDResult;
		private CheckBox _chkInhibitTimeSupported;
		private CheckBox _chkEventTimeSupported;

		private uint _uiNodeId = 1;  // need this for COB-ID calculation if it is a formula
		/// <summary>
		/// Mirror the two supported check boxes; CheckForErrors reads them to decide whether a
		/// nonzero timer value earns a warning.
		/// </summary>
		private bool _bPDOEventTimerAvailable;
		private bool _bPDOInhibitTimerAvailable;
		private bool _bPDOEnabled;
		/// <summary>
		/// Set by COB-ID text or RTR edits; GetFormData writes the COB-ID back only while this is
		/// true.
		/// </summary>
		private bool _bCobIdChange;
		
		public PDOPropertiesForm()
		{
			InitializeComponent();
		} 

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PDOPropertiesForm));
			this._btOK = new Button();
			this._btCancel = new Button();
			this.label1 = new Label();
			this.label2 = new Label();
			this._cbbTransmissionType = new ComboBox();
			this.label3 = new Label();
			this.label4 = new Label();
			this.label5 = new Label();
			this._numNumberOfSyncs = new NumericUpDown();
			this._numEventTime = new NumericUpDown();
			this._numInhibitTime = new NumericUpDown();
			this._ckbRTR = new CheckBox();
			this._tbCOBID = new TextBox();
			this._lblCOBIDResult = new Label();
			this._chkEventTimeSupported = new CheckBox();
			this._chkInhibitTimeSupported = new CheckBox();
			this.errorProvider1 = new ExtendedErrorProvider();
			((ISupportInitialize)(this._numNumberOfSyncs)).BeginInit();
			((ISupportInitialize)(this._numEventTime)).BeginInit();
			((ISupportInitialize)(this._numInhibitTime)).BeginInit();
			((ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.SuspendLayout();
			// 
			// _btOK
			// 
			resources.ApplyResources(this._btOK, "_btOK");
			this._btOK.DialogResult = DialogResult.OK;
			this._btOK.Name = "_btOK";
			// 
			// _btCancel
			// 
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = DialogResult.Cancel;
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
			this._cbbTransmissionType.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._cbbTransmissionType, "_cbbTransmissionType");
			this._cbbTransmissionType.Name = "_cbbTransmissionType";
			this._cbbTransmissionType.SelectedIndexChanged += new EventHandler(this._cbbTransmissionType_SelectedIndexChanged);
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
			this._numEventTime.ValueChanged += new EventHandler(this._numEventTime_ValueChanged);
			this._numEventTime.KeyUp += new KeyEventHandler(this._numEventTime_KeyUp);
			// 
			// _numInhibitTime
			// 
			resources.ApplyResources(this._numInhibitTime, "_numInhibitTime");
			this._numInhibitTime.Name = "_numInhibitTime";
			this._numInhibitTime.ValueChanged += new EventHandler(this._numInhibitTime_ValueChanged);
			this._numInhibitTime.KeyUp += new KeyEventHandler(this._numInhibitTime_KeyUp);
			// 
			// _ckbRTR
			// 
			resources.ApplyResources(this._ckbRTR, "_ckbRTR");
			this._ckbRTR.Name = "_ckbRTR";
			this._ckbRTR.UseVisualStyleBackColor = true;
			this._ckbRTR.CheckedChanged += new EventHandler(this._ckbRTR_CheckedChanged);
			// 
			// _tbCOBID
			// 
			this._tbCOBID.CharacterCasing = CharacterCasing.Upper;
			resources.ApplyResources(this._tbCOBID, "_tbCOBID");
			this._tbCOBID.Name = "_tbCOBID";
			this._tbCOBID.TextChanged += new EventHandler(this._tbCobId_ValueChanged);
			// 
			// _lblCOBIDResult
			// 
			resources.ApplyResources(this._lblCOBIDResult, "_lblCOBIDResult");
			this._lblCOBIDResult.Name = "_lblCOBIDResult";
			// 
			// _chkEventTimeSupported
			// 
			resources.ApplyResources(this._chkEventTimeSupported, "_chkEventTimeSupported");
			this._chkEventTimeSupported.Name = "_chkEventTimeSupported";
			this._chkEventTimeSupported.UseVisualStyleBackColor = true;
			this._chkEventTimeSupported.CheckedChanged += new EventHandler(this._chkEventTimeSupported_CheckedChanged);
			// 
			// _chkInhibitTimeSupported
			// 
			resources.ApplyResources(this._chkInhibitTimeSupported, "_chkInhibitTimeSupported");
			this._chkInhibitTimeSupported.Name = "_chkInhibitTimeSupported";
			this._chkInhibitTimeSupported.UseVisualStyleBackColor = true;
			this._chkInhibitTimeSupported.CheckedChanged += new EventHandler(this._chkSupportInhibitTime_CheckedChanged);
			// 
			// errorProvider1
			// 
			this.errorProvider1.AssociatedControl = null;
			this.errorProvider1.ContainerControl = this;
			this.errorProvider1.WarningIcon = ((Icon)(resources.GetObject("errorProvider1.WarningIcon")));
			// 
			// PDOPropertiesForm
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._chkInhibitTimeSupported);
			this.Controls.Add(this._chkEventTimeSupported);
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
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PDOPropertiesForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((ISupportInitialize)(this._numNumberOfSyncs)).EndInit();
			((ISupportInitialize)(this._numEventTime)).EndInit();
			((ISupportInitialize)(this._numInhibitTime)).EndInit();
			((ISupportInitialize)(this.errorProvider1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public void SetFormData(CANObjectDictionary OD, PDOObject pdo, uint uiNodeId)
		{
			_uiNodeId = uiNodeId;
			_bPDOEnabled = pdo.COBID.bEnabled;
			
			if (pdo.COBID.bIsFormula)
				_tbCOBID.Text = pdo.COBID.SimpleFormula; 
			else
				_tbCOBID.Text = "16#" + pdo.COBID.uiCANID.ToString("X");  // SimpleCOBID property cannot be used because of COB-ID RTR bit!
			
			_ckbRTR.Checked = pdo.COBID.bRTR;
			_ckbRTR.Visible = pdo.Type == EditorPages.PdoType.TPDO;  // RTR always enable for RPDO's

			_tbCobId_ValueChanged(null, null);	// set warnings and errors for COB-ID textbox

			// Assigning the text and the RTR box above already fired their change handlers, which
			// set this flag; clearing it here keeps an unedited COB-ID from being written back.
			_bCobIdChange = false;
			
			_numNumberOfSyncs.Minimum = 1;
			_numNumberOfSyncs.Maximum = 240;
			_numNumberOfSyncs.Increment = 1;
			_numEventTime.Minimum = 0;
			_numEventTime.Maximum = 65535;
			_numEventTime.Increment = 10;
			_numInhibitTime.Minimum = 0;
			_numInhibitTime.Maximum = 65535;
			_numInhibitTime.Increment = 10;

					
			_cbbTransmissionType.Items.Add(Strings.TransmissionType0);
			_cbbTransmissionType.Items.Add(Strings.TransmissionType1_240);
			if (pdo.Type == EditorPages.PdoType.TPDO)
			{
				_cbbTransmissionType.Items.Add(Strings.TransmissionType252);
				_cbbTransmissionType.Items.Add(Strings.TransmissionType253);
			}
			_cbbTransmissionType.Items.Add(Strings.TransmissionType254);
			_cbbTransmissionType.Items.Add(Strings.TransmissionType255);

			// Values without their own item fall to the 1-240 item. An RPDO has no 252 or 253
			// items, so 252 is shown as 1-240 and 253 as 254.
			switch (pdo.byTransmissionType)
			{
				case 0:
					_cbbTransmissionType.SelectedItem = Strings.TransmissionType0;
					break;
				case 252:
					if( pdo.Type == EditorPages.PdoType.TPDO)
						_cbbTransmissionType.SelectedItem = Strings.TransmissionType252;
					else
						_cbbTransmissionType.SelectedItem = Strings.TransmissionType1_240;
					break;
				case 253:
					if (pdo.Type == EditorPages.PdoType.TPDO)
						_cbbTransmissionType.SelectedItem = Strings.TransmissionType253;
					else
						_cbbTransmissionType.SelectedItem = Strings.TransmissionType254;
					break;
				case 254:
					_cbbTransmissionType.SelectedItem = Strings.TransmissionType254;
					break;					
				case 255:
					_cbbTransmissionType.SelectedItem = Strings.TransmissionType255;
					break;					
				default:
					_cbbTransmissionType.SelectedItem = Strings.TransmissionType1_240;
					break;			
			}

			// Runs after the selection above, whose change handler also sets Enabled, so this
			// decides the final state; a stored 5 enables the counter with value 5.
			if (pdo.byTransmissionType > 0 && pdo.byTransmissionType <= 240)
			{
				_numNumberOfSyncs.Enabled = true;
				_numNumberOfSyncs.Value = (decimal)pdo.byTransmissionType;
			}
			else
				_numNumberOfSyncs.Enabled = false;
			
			// For a TPDO, checking a supported box below fires its handler, which re-enables the
			// matching timer and sets its flag; for an RPDO the boxes are disabled and the timers
			// stay off.
			_numEventTime.Enabled = false;
			_numInhibitTime.Enabled = false;
			
			if (pdo.Type == EditorPages.PdoType.TPDO)
			{
				_chkEventTimeSupported.Enabled = true;
				_chkInhibitTimeSupported.Enabled = true;
				_chkEventTimeSupported.Checked = pdo.EventTimeSupported;
				_chkInhibitTimeSupported.Checked = pdo.InhibitTimeSupported;
			}
			else
			{
				_chkEventTimeSupported.Enabled = false;
				_chkInhibitTimeSupported.Enabled = false;
			}

			_numEventTime.Value = (decimal)pdo.uiEventTime;
			_numInhibitTime.Value = (decimal)pdo.uiInhibitTime;
		
			CheckForErrors();
		}

		/// <summary>
		/// The COB-ID is replaced only when it was edited and shows no error, so a rejected or
		/// untouched entry leaves the PDO's previous value in place.
		/// </summary>
		public void GetFormData(PDOObject pdo)
		{
			if (_bCobIdChange && errorProvider1.GetError(_tbCOBID)=="")
			{

				bool bIsInvalidFormula;
				pdo.COBID.bIsFormula = COBIDFormulaParser.NeedsCalculation(_tbCOBID.Text, out bIsInvalidFormula) && !bIsInvalidFormula;
				uint uiCobID;
				COBIDFormulaParser.CalculateCOBID(0, _tbCOBID.Text, out uiCobID);
				pdo.COBID.uiCOBID = uiCobID;
			}
			
			pdo.COBID.bEnabled = _bPDOEnabled;
			pdo.COBID.bRTR = _ckbRTR.Checked;
			
			pdo.EventTimeSupported = _chkEventTimeSupported.Checked;
			pdo.InhibitTimeSupported = _chkInhibitTimeSupported.Checked;
			pdo.uiInhibitTime = (uint)_numInhibitTime.Value;
			pdo.uiEventTime = (uint)_numEventTime.Value;

			// Each check compares the selected item's text with one option string; the 1-240 item
			// stores the sync counter, so 12 gives byTransmissionType 12.
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType0)
			{
				pdo.byTransmissionType = 0;
			}
			
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType252)
			{
				pdo.byTransmissionType = 252;
			}
			
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType253)
			{
				pdo.byTransmissionType = 253;
			}
			
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType254)
			{
				pdo.byTransmissionType = 254;
			}

			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType255)
			{
				pdo.byTransmissionType = 255;
			}
			
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType1_240)
			{
				pdo.byTransmissionType = (byte)_numNumberOfSyncs.Value;
			}
		}

		private void _cbbTransmissionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (GetTransmissionType() == 0) // update of the Number of Syncs edit control 
				_numNumberOfSyncs.Enabled = true;
			else
				_numNumberOfSyncs.Enabled = false;
			CheckForErrors();
		}

		/// <summary>
		/// Returns 0 for the 1-240 item, 254 or 255 for those items, and -1 for items 0, 252 and
		/// 253; callers test 0 for the sync counter and below 254 for warnings.
		/// </summary>
		private int GetTransmissionType()
		{
			int iTransmissionType = -1;
			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType1_240)
				iTransmissionType = 0;

			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType254)
				iTransmissionType = 254;

			if (_cbbTransmissionType.SelectedItem.ToString() == Strings.TransmissionType255)
				iTransmissionType = 255;

			return iTransmissionType;
		}
		
		private void CheckForErrors() 
		{
			int iTransmissionType = GetTransmissionType();

			// Warns only when the timer is supported, nonzero, and the type code is below 254; an
			// empty string clears the icon.
			if (iTransmissionType < 254 && _bPDOEventTimerAvailable && _numEventTime.Value != 0)
				errorProvider1.SetWarning(_numEventTime, Strings.WarningWrongEventTime);
			else
				errorProvider1.SetWarning(_numEventTime, string.Empty);
			
			if (iTransmissionType < 254 && _bPDOInhibitTimerAvailable && _numInhibitTime.Value != 0)
				errorProvider1.SetWarning(_numInhibitTime, Strings.WarningWrongInhibitTime);
			else
				errorProvider1.SetWarning(_numInhibitTime, string.Empty);
		}

		
		/// <summary>
		/// Re-parses the text with the current node id on every change; a parse failure sets an
		/// error and disables OK, while a value that fails CheckPDOCobID only warns.
		/// </summary>
		void _tbCobId_ValueChanged(object sender, EventArgs e)
		{
			_bCobIdChange = true;
			uint uiCobId;   
			string strError = string.Empty;
			string strWarning = string.Empty;

			bool ok = COBIDFormulaParser.CalculateCOBID(_uiNodeId, _tbCOBID.Text, out uiCobId);

			if (!ok)
				strError = Strings.InvalidValue;
			else if (!CheckPDOCobID(uiCobId))
				strWarning = string.Format(Strings.WarningCobIDOutsideRange, "16#" + uiCobId.ToString("X"));

			errorProvider1.SetError(_tbCOBID, strError);
			errorProvider1.SetWarning(_tbCOBID, strWarning);
			_btOK.Enabled = string.IsNullOrEmpty(strError);
			
			string strResult = "= 16#{0} ({1})";
			_lblCOBIDResult.Text = string.Format(strResult, uiCobId.ToString("X"), uiCobId.ToString()); 
		}
			
		void _ckbRTR_CheckedChanged(object sender, EventArgs e)
		{
			_bCobIdChange = true;
		}

		/// <summary>
		/// Takes the 4-bit value in bits 7..10 and the low 15 bits as the CAN ID. IDs above 2047
		/// fail; otherwise the ID passes if that value is 3..10 or the ID is 1665..1759. For
		/// example, 0x181 gives 3 and passes, 1793 gives 14 and fails, and 1700 gives 13 but lies
		/// in 1665..1759 and passes.
		/// </summary>
		public static bool CheckPDOCobID(uint uiCobID)
		{
			uint uiTemp = (uiCobID >> 7) & 15;
			uint uiCANID = uiCobID & 32767; 
			if (uiCANID > 2047 || ((uiTemp < 3 || uiTemp > 10) && (uiCANID < 1665 || uiCANID > 1759))) // zuläßiger Wertebereich bei Default-Codierung
				return false;

			return true;
		}
		
		/// <summary>
		/// Toggling enables or disables the inhibit-time field and re-checks warnings; the
		/// event-time handler below does the same.
		/// </summary>
		private void _chkSupportInhibitTime_CheckedChanged(object sender, EventArgs e)
		{
			_bPDOInhibitTimerAvailable = _chkInhibitTimeSupported.Checked;
			_numInhibitTime.Enabled = _bPDOInhibitTimerAvailable;
			CheckForErrors();
		}

		private void _chkEventTimeSupported_CheckedChanged(object sender, EventArgs e)
		{
			_bPDOEventTimerAvailable = _chkEventTimeSupported.Checked;
			_numEventTime.Enabled = _bPDOEventTimerAvailable;
			CheckForErrors();
		}
		
		private void _numInhibitTime_ValueChanged(object sender, EventArgs e)
		{
			CheckForErrors();			
		}

		private void _numEventTime_ValueChanged(object sender, EventArgs e)
		{
			CheckForErrors();	
		}

		/// <summary>
		/// Key releases re-run the check as well as value changes.
		/// </summary>
		private void _numInhibitTime_KeyUp(object sender, KeyEventArgs e)
		{
			CheckForErrors();
		}

		private void _numEventTime_KeyUp(object sender, KeyEventArgs e)
		{
			CheckForErrors();
		}

	}
}
