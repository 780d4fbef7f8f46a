//----------------------------------------------------------------------------
// DESCRIPTION: This class implements the user control for the master parameters page.
//----------------------------------------------------------------------------

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// This class implements the user control for the master parameters page.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/_pbdp_edt_master_general.htm")]
	[AssociatedOnlineHelpTopic("core_ProfibusDP_Configuration_Editor.chm::/ProfibusDP_master_parameter.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceProfibusDP.Editor.chm::/DP_Parameters_of_a_DP_Master.htm")]
	internal class DPMasterParametersPage : System.Windows.Forms.UserControl, IDPEditorPage
	{
		#region Fields

		private System.Windows.Forms.GroupBox _addressesGroup;
		private System.Windows.Forms.Label _StationAddressLabel;
		private System.Windows.Forms.Label _highestStationAddressLabel;
		private System.Windows.Forms.GroupBox _modeGroup;
		private System.Windows.Forms.CheckBox _autoClearMode;
		private System.Windows.Forms.Label _baudrateLabel;

		private CheckBox _useDefaults;
		private System.Windows.Forms.GroupBox _parametersGroup;

		private System.ComponentModel.IContainer components;
		private TreeTableView _parametersTree;
		private System.Windows.Forms.NumericUpDown _stationAddress;
		private System.Windows.Forms.NumericUpDown _highestStationAddress;
		private ComboBox _baudrate;

		private DPEditorPageHelper _helper;

		/// <summary>
		/// Maps the position of each enabled entry within the SupportedBaudrates sub-elements to
		/// its index in the _baudrate drop-down, and _htSelectionToBaudrate is the inverse map. For
		/// example, with sub-elements 0 and 2 enabled and 1 disabled, this map holds {0→0, 2→1} and
		/// the inverse holds {0→0, 1→2}.
		/// </summary>
		private Hashtable _htBaudrateToSelection = new Hashtable();
		private Hashtable _htSelectionToBaudrate = new Hashtable();
		/// <summary>
		/// Set while the page itself pushes values into its controls, so that the change handlers
		/// do not write those values back into the parameters.
		/// </summary>
		private bool _bInInit;
		private System.Windows.Forms.CheckBox _autoStartup;
		private System.Windows.Forms.Button _btGroups;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Recreated on each Reload from the current parameter set. It supplies the auto-clear
		/// support flag and the timing defaults that SetDefaultParameters writes.
		/// </summary>
		private GsdDefaultsUtility _gsdutil;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label msLabel;
		private NumericUpDown CIFXWatchdogUpDown;
		private CheckBox WatchdogCheckbox;
	    private ErrorProvider errorProvider;
	    private IConnectorEditor editor;
		private bool _IsOnline;
		/// <summary>
		/// Cached watchdog interval. It keeps the last entered value even while the watchdog is
		/// switched off, so switching the watchdog on again restores it.
		/// </summary>
		private ushort _WatchdogInterval;
		/// <summary>
		/// Decides whether SaveCIFXWatchdog stores the interval or an empty value.
		/// </summary>
		private bool _WatchdogActive;
        
		#endregion

		#region Constructor

		public DPMasterParametersPage(IConnectorEditor editor)
		{
			InitializeComponent();
			this.editor = editor;
			_helper = new DPEditorPageHelper(editor);
			// Both TextChanged and ValueChanged store the watchdog, so a change is written on
			// either event. The _bInInit guard keeps InitControls from writing back the value it
			// has just loaded.
			CIFXWatchdogUpDown.TextChanged += delegate(object c, EventArgs e)
			                                  	{
			                                  		if (!_bInInit)
			                                  		{
			                                  			SaveCIFXWatchdog();
			                                  		}
			                                  	};
            
			CIFXWatchdogUpDown.ValueChanged += delegate(object c, EventArgs e)
			                                   	{
			                                   		if (!_bInInit)
			                                   		{
			                                   			SaveCIFXWatchdog();
			                                   		}
			                                   	}; 
		}


		/// <summary>
		/// Writes the watchdog parameter. The write paths call GetParameter with true and the read
		/// paths call it with false. When the watchdog is inactive, an empty string is stored
		/// instead of the interval.
		/// </summary>
		private void SaveCIFXWatchdog()
		{
			// The cast cannot overflow, because the spin box is limited to 0..65535.
			_WatchdogInterval = (ushort)CIFXWatchdogUpDown.Value;

			IParameter watchdog = _helper.GetParameter(1879048193L, true);
			if (watchdog != null)
			{
				if (_WatchdogActive)
				{
					watchdog.Value = _WatchdogInterval.ToString();
				}
				else
				{
					watchdog.Value = string.Empty;
				}
			}
		}

		#endregion

		#region Methods

		#region IEditorPage Members

		public string PageName
		{
			get { return Strings.DPParametersPage_Name; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public string PageIdentifier
		{
			get { return "DPMasterParametersPage"; }
		}

		#endregion

		#region IEditorPageAppearance2

		public bool HasOnlineMode
		{
			get { return false; }
		}

		public System.Collections.Generic.IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new System.Collections.Generic.List<Control>(
					new Control[]{ _parametersTree });
			}
		}

		/// <summary>
		/// In online mode only the parameter tree is switched to read-only, and it is also the only
		/// control in OnlineModeExcludeList.
		/// </summary>
		public bool IsOnline
		{
			get { return _IsOnline; }
			set
			{
				_IsOnline = value; 
				_parametersTree.ReadOnly = _IsOnline;
			}
		}

		#endregion

		/// <summary>
		/// _gsdutil must be rebuilt before InitControls, because InitControls reads
		/// AutoClearSupported from it. After the controls are filled, the station address is
		/// checked and the tree model is replaced.
		/// </summary>
		public void Reload()
		{
			try
			{
        _gsdutil = new GsdDefaultsUtility(_helper.GetParameterSet(false));
				InitControls();

				// check and set the error indication for the station address control
				IParameter masterPrmSetParam = _helper.GetParameter(MasterParams.MasterPrmSet.Id, false);
				if (masterPrmSetParam != null && masterPrmSetParam.HasSubElements)
				{
					IDataElement sadprm =
						_helper.GetComponent(
							masterPrmSetParam, MasterPrmComponents.fdlAdd.Name);

					if (sadprm != null)
					{
						long sad = ParameterUtil.GetNumeric(sadprm.Value);
						// This checks the stored value, not the spin box. A stored 130 shows the
						// error even though InitControls has already clamped the spin box to 125.
						if (sad >= 0 && sad <= 125)
						{ 
                            errorProvider.SetError(_stationAddress, string.Empty); 
						}
						else
						{
                            errorProvider.SetError(_stationAddress, "Use value out of range 0-125");
						}
					}
				}

				// Paired with EndUpdate in the finally block, so the tree redraws once after the
				// new model is set and expanded.
				_parametersTree.BeginUpdate();
				_parametersTree.Model = new DPMasterParametersTreeModel(
						new DPMasterParameterProvider(_helper, MasterParams.MasterPrmSet.Id), _useDefaults.Checked);

				_parametersTree.ExpandAll();
			}
			finally
			{
				_parametersTree.EndUpdate();
			}
		}

		/// <summary>
		/// Only ends an open tree edit, committing it when bCommit is true and cancelling it
		/// otherwise. All other controls write their values through immediately in their change
		/// handlers.
		/// </summary>
		public void Save(bool bCommit)
		{
			TreeViewHelper.EndEdit(_parametersTree, !bCommit);
		}

		/// <summary>
		/// Mirrors an external parameter change into the controls. A one-element path names a
		/// component of the master parameter set, while a null or empty path means a whole
		/// parameter. _bInInit stays set for the whole call so that the controls do not echo the
		/// value back.
		/// </summary>
		public void UpdateParameter(IParameter parameter, IDataElement dataelement, string[] path)
		{
			_bInInit = true;
			if ((path != null)
				&& (path.Length == 1)
				&& (parameter.Id == MasterParams.MasterPrmSet.Id)
				&& parameter.HasSubElements)
			{
				if (path[0] == MasterPrmComponents.baudrate.Name)
				{
					// Converts the stored value to a baudrate index and then to a drop-down
					// position. A baudrate that is not offered falls back to the first entry.
					int idx = GsdDefaultsUtility.GetBaudrateIndex(
						(int)ParameterUtil.GetNumeric(dataelement.Value));
					if (_htBaudrateToSelection.ContainsKey(idx))
					{
						_baudrate.SelectedIndex = (int)_htBaudrateToSelection[idx];
					}
					else
						_baudrate.SelectedIndex = 0;
				}
				else if (path[0] == MasterPrmComponents.bpFlag.Name)
				{
					long lbpFlag = ParameterUtil.GetNumeric(dataelement.Value);
					// Only bit 7 of the low byte decides the check box. For example, 0x80 and 0xC3
					// check it, and 0x40 leaves it unchecked.
					_autoClearMode.Checked =
						(((byte)lbpFlag) & 0x80) 
							== 0x80;
				}
				else if (path[0] == MasterPrmComponents.fdlAdd.Name)
				{
					long lfdlAdd = ParameterUtil.GetNumeric(dataelement.Value);
					byte sad = (byte)(lfdlAdd & 0xff);
					// Takes the low byte and clamps it to the spin box maximum. For example, a
					// stored 0x17F becomes 0x7F (127) and is shown as 125.
					_stationAddress.Value = sad <= _stationAddress.Maximum ? sad : _stationAddress.Maximum;
				}
				else if (path[0] == MasterPrmComponents.hsa.Name)
				{
					long lhsa = ParameterUtil.GetNumeric(dataelement.Value);
					_highestStationAddress.Value = (byte)(lhsa & 0xff);
				}
				else
				{
					// Every other component is shown only in the tree, so that node is refreshed
					// there.
					Model.UpdateNode(dataelement);
				}
			}
			else if (path == null || path.Length == 0)
			{
				if (parameter.Id == MasterParams.AutoStart.Id)
				{
					_autoStartup.Checked = ParameterUtil.GetBool(parameter.Value);
				}
				if (parameter.Id == MasterParams.UseDefaults.Id)
				{
					_useDefaults.Checked = ParameterUtil.GetBool(parameter.Value);
				}
			}
			_bInInit = false;
		}

		#endregion

		#region Protected Methods

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Fits the tree columns once the page has been loaded and has its real size.
			AdjustColumnWidths(true);
		}

		#endregion

		#region Private Methods

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPMasterParametersPage));
			this._addressesGroup = new System.Windows.Forms.GroupBox();
			this._stationAddress = new System.Windows.Forms.NumericUpDown();
			this._StationAddressLabel = new System.Windows.Forms.Label();
			this._highestStationAddressLabel = new System.Windows.Forms.Label();
			this._highestStationAddress = new System.Windows.Forms.NumericUpDown();
			this._modeGroup = new System.Windows.Forms.GroupBox();
			this._autoClearMode = new System.Windows.Forms.CheckBox();
			this._autoStartup = new System.Windows.Forms.CheckBox();
			this._baudrate = new System.Windows.Forms.ComboBox();
			this._baudrateLabel = new System.Windows.Forms.Label();
			this._useDefaults = new System.Windows.Forms.CheckBox();
			this._parametersGroup = new System.Windows.Forms.GroupBox();
			this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btGroups = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.msLabel = new System.Windows.Forms.Label();
			this.CIFXWatchdogUpDown = new System.Windows.Forms.NumericUpDown();
			this.WatchdogCheckbox = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._addressesGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._stationAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._highestStationAddress)).BeginInit();
			this._modeGroup.SuspendLayout();
			this._parametersGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.CIFXWatchdogUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _addressesGroup
			// 
			this._addressesGroup.Controls.Add(this._stationAddress);
			this._addressesGroup.Controls.Add(this._StationAddressLabel);
			this._addressesGroup.Controls.Add(this._highestStationAddressLabel);
			this._addressesGroup.Controls.Add(this._highestStationAddress);
			resources.ApplyResources(this._addressesGroup, "_addressesGroup");
			this._addressesGroup.Name = "_addressesGroup";
			this._addressesGroup.TabStop = false;
			// 
			// _stationAddress
			// 
			resources.ApplyResources(this._stationAddress, "_stationAddress");
			this._stationAddress.Maximum = new decimal(new int[] {
																	 125,
																	 0,
																	 0,
																	 0});
			this._stationAddress.Name = "_stationAddress";
			this._stationAddress.ValueChanged += new System.EventHandler(this.OnContentChanged);
			this._stationAddress.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			// 
			// _StationAddressLabel
			// 
			resources.ApplyResources(this._StationAddressLabel, "_StationAddressLabel");
			this._StationAddressLabel.Name = "_StationAddressLabel";
			// 
			// _highestStationAddressLabel
			// 
			resources.ApplyResources(this._highestStationAddressLabel, "_highestStationAddressLabel");
			this._highestStationAddressLabel.Name = "_highestStationAddressLabel";
			// 
			// _highestStationAddress
			// 
			resources.ApplyResources(this._highestStationAddress, "_highestStationAddress");
			this._highestStationAddress.Maximum = new decimal(new int[] {
																			126,
																			0,
																			0,
																			0});
			this._highestStationAddress.Minimum = new decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this._highestStationAddress.Name = "_highestStationAddress";
			this._highestStationAddress.Value = new decimal(new int[] {
																		  1,
																		  0,
																		  0,
																		  0});
			this._highestStationAddress.ValueChanged += new System.EventHandler(this.OnContentChanged);
			this._highestStationAddress.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
			// 
			// _modeGroup
			// 
			this._modeGroup.Controls.Add(this._autoClearMode);
			this._modeGroup.Controls.Add(this._autoStartup);
			resources.ApplyResources(this._modeGroup, "_modeGroup");
			this._modeGroup.Name = "_modeGroup";
			this._modeGroup.TabStop = false;
			// 
			// _autoClearMode
			// 
			resources.ApplyResources(this._autoClearMode, "_autoClearMode");
			this._autoClearMode.Name = "_autoClearMode";
			this._autoClearMode.CheckedChanged += new System.EventHandler(this.OnContentChanged);
			// 
			// _autoStartup
			// 
			resources.ApplyResources(this._autoStartup, "_autoStartup");
			this._autoStartup.Name = "_autoStartup";
			this._autoStartup.CheckedChanged += new System.EventHandler(this.OnContentChanged);
			// 
			// _baudrate
			// 
			this._baudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._baudrate, "_baudrate");
			this._baudrate.Name = "_baudrate";
			this._baudrate.SelectedIndexChanged += new System.EventHandler(this.OnContentChanged);
			// 
			// _baudrateLabel
			// 
			resources.ApplyResources(this._baudrateLabel, "_baudrateLabel");
			this._baudrateLabel.Name = "_baudrateLabel";
			// 
			// _useDefaults
			// 
			resources.ApplyResources(this._useDefaults, "_useDefaults");
			this._useDefaults.Name = "_useDefaults";
			this._useDefaults.CheckedChanged += new System.EventHandler(this.OnContentChanged);
			// 
			// _parametersGroup
			// 
			resources.ApplyResources(this._parametersGroup, "_parametersGroup");
			this._parametersGroup.Controls.Add(this._parametersTree);
			this._parametersGroup.Controls.Add(this._baudrate);
			this._parametersGroup.Controls.Add(this._baudrateLabel);
			this._parametersGroup.Controls.Add(this._useDefaults);
			this._parametersGroup.Name = "_parametersGroup";
			this._parametersGroup.TabStop = false;
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.DoNotShrinkColumnsAutomatically = false;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = false;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = false;
			this._parametersTree.ShowPlusMinus = false;
			this._parametersTree.ShowRootLines = false;
			this._parametersTree.ToggleOnDblClk = false;
			this._parametersTree.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.OnParametersTreeBeforeEdit);
			// 
			// _btGroups
			// 
			resources.ApplyResources(this._btGroups, "_btGroups");
			this._btGroups.Name = "_btGroups";
			this._btGroups.UseVisualStyleBackColor = true;
			this._btGroups.Click += new System.EventHandler(this._btGroups_Click);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Image = Strings.profibuslogo;
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.msLabel);
			this.panel1.Controls.Add(this.CIFXWatchdogUpDown);
			this.panel1.Controls.Add(this.WatchdogCheckbox);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// msLabel
			// 
			resources.ApplyResources(this.msLabel, "msLabel");
			this.msLabel.Name = "msLabel";
			// 
			// CIFXWatchdogUpDown
			// 
			this.CIFXWatchdogUpDown.Increment = new decimal(new int[] {
																		  10,
																		  0,
																		  0,
																		  0});
			resources.ApplyResources(this.CIFXWatchdogUpDown, "CIFXWatchdogUpDown");
			this.CIFXWatchdogUpDown.Maximum = new decimal(new int[] {
																		65535,
																		0,
																		0,
																		0});
			this.CIFXWatchdogUpDown.Name = "CIFXWatchdogUpDown";
			// 
			// WatchdogCheckbox
			// 
			resources.ApplyResources(this.WatchdogCheckbox, "WatchdogCheckbox");
			this.WatchdogCheckbox.Name = "WatchdogCheckbox";
			this.WatchdogCheckbox.UseVisualStyleBackColor = true;
			this.WatchdogCheckbox.CheckedChanged += new System.EventHandler(this.WatchdogCheckbox_CheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// DPMasterParametersPage
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this._btGroups);
			this.Controls.Add(this._parametersGroup);
			this.Controls.Add(this._modeGroup);
			this.Controls.Add(this._addressesGroup);
			this.Name = "DPMasterParametersPage";
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this._addressesGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._stationAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._highestStationAddress)).EndInit();
			this._modeGroup.ResumeLayout(false);
			this._parametersGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.CIFXWatchdogUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Reading Value makes the NumericUpDown parse any text typed so far. As a result, the
		/// typed number takes effect and raises ValueChanged on each key release rather than only
		/// when the field loses focus.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			NumericUpDown ctrl = sender as NumericUpDown;
			if (ctrl != null)
			{
				ctrl.Value = ctrl.Value;
			}
		}

		/// <summary>
		/// Shared handler for the address, mode, defaults and baudrate controls. It dispatches on
		/// the sender and writes the control's value into its parameter or component. When the
		/// target parameter cannot be obtained, it calls Reload so the controls show the stored
		/// state again.
		/// </summary>
		private void OnContentChanged(object sender, EventArgs e)
		{
			if (_bInInit)
				return;
			if (sender == _stationAddress)
			{
				decimal sad = _stationAddress.Value;
				if (sad >= 0 && sad <= 125)
				{ 
                    errorProvider.SetError(_stationAddress, string.Empty); 
				}
				else
				{
                    errorProvider.SetError(_stationAddress, "Use value out of range 0-125");
				}
				IParameter mdp = _helper.GetParameter(MasterParams.MasterPrmSet.Id, true);
				if (mdp != null)
				{
					IDataElement sadprm = _helper.GetComponent(mdp, MasterPrmComponents.fdlAdd.Name);
					if (sadprm != null)
					{
						sadprm.Value = _stationAddress.Value.ToString();
					}
					// Keeps the highest station address at least equal to the own address. For
					// example, raising the address to 30 while the highest address is 20 sets the
					// highest address to 30, and that control's ValueChanged re-enters this method
					// to store hsa as well.
					if (_stationAddress.Value > _highestStationAddress.Value)
					{
						_highestStationAddress.Value = _stationAddress.Value;
					}
				}
				else
				{
					Reload();
				}
			}
			else if (sender == _highestStationAddress)
			{
				IParameter mdp = _helper.GetParameter(MasterParams.MasterPrmSet.Id, true);
				if (mdp != null)
				{
					IDataElement hsaprm = _helper.GetComponent(mdp, MasterPrmComponents.hsa.Name);
					if (hsaprm != null)
					{
						hsaprm.Value = _highestStationAddress.Value.ToString();
					}
				}
				else
				{
					Reload();
				}
			} 
			else if (sender == _autoClearMode) 
			{
				IParameter mdp = _helper.GetParameter(MasterParams.MasterPrmSet.Id, true);
				if (mdp != null)
				{
					IDataElement bpFlagprm = _helper.GetComponent(mdp, MasterPrmComponents.bpFlag.Name);
					if (bpFlagprm != null)
					{
						if (_autoClearMode.Checked)
						{
							// When checked, the ErrorAction flag is stored as decimal digits; when
							// unchecked, all flag bits are cleared to "0".
							bpFlagprm.Value = BpFlagType.ErrorAction.ToString("d");
						}
						else
						{
							bpFlagprm.Value = "0";
						}
					}
				}
				else
				{
					Reload();
				}
			} 
			else if (sender == _useDefaults ||
				sender == _baudrate)
			{
				bool bValid = true;
				if (sender == _useDefaults)
				{
					IParameter param = _helper.GetParameter(MasterParams.UseDefaults.Id, true);
					if (param != null)
					{
						// Boolean parameters are stored as "TRUE" or "FALSE".
						param.Value = _useDefaults.Checked.ToString().ToUpperInvariant();
					}
					else
					{
						Reload();
						bValid = false;
					}
					// The tree switches between default and explicit display at once, whether or
					// not the parameter write succeeded.
					Model.Defaults = _useDefaults.Checked;
				}
				
				if (sender == _baudrate)
				{
					IParameter mdp = _helper.GetParameter(MasterParams.MasterPrmSet.Id, true);
					if (mdp != null)
					{
						IDataElement baudrateprm = _helper.GetComponent(mdp, MasterPrmComponents.baudrate.Name);
						if (baudrateprm != null)
						{
							int selection = _baudrate.SelectedIndex;
							if (_htSelectionToBaudrate.ContainsKey(selection))
							{
								// Maps the drop-down index to the sub-element index, then to the
								// encoded baudrate value, and stores it as a decimal string. An
								// index missing from the map leaves the component unchanged.
								baudrateprm.Value =
									GsdDefaultsUtility.GetBaudrateData(
									(int)_htSelectionToBaudrate[selection]).ToString();
							}
						}
					}
					else
					{
						Reload();
						bValid = false;
					}
				}

				// With defaults on, changing the baudrate or switching defaults on rewrites the
				// timing values. This step is skipped when Reload has already rebuilt the page.
				if (bValid & _useDefaults.Checked)
				{
					SetDefaultParameters();
				}
			} 
			else if (sender == _autoStartup)
			{
				IParameter autoStart = _helper.GetParameter(MasterParams.AutoStart.Id, true);
				if (autoStart != null)
				{
					autoStart.Value = _autoStartup.Checked.ToString().ToUpperInvariant();
				}
				else
				{
					Reload();
				}
			}
		}

		private void OnParametersTreeBeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			// Editing in the tree is refused when the master parameter set cannot be obtained for
			// writing.
			if (_helper.GetParameter(MasterParams.MasterPrmSet.Id, true) == null)
			{
				e.Cancel = true;
			}
		}

		private void AdjustColumnWidths( bool bAll )
		{
			// Every call site passes true, so FitToControl always receives false as its second
			// argument.
			_parametersTree.FitToControl(true, !bAll);
		}

		/// <summary>
		/// The setter also refits the columns. Reload assigns the tree's Model directly instead of
		/// using this property.
		/// </summary>
		private DPMasterParametersTreeModel Model
		{
			get
			{
				return (DPMasterParametersTreeModel)_parametersTree.Model;
			}
			set
			{
				_parametersTree.Model = value;
				AdjustColumnWidths( true );
			}
		}

		/// <summary>
		/// Feeds the selected baudrate to _gsdutil and copies each timing default into its
		/// component, then redraws the tree. A negative value from _gsdutil leaves that component
		/// as it is.
		/// </summary>
		private void SetDefaultParameters()
		{
			int selection = _baudrate.SelectedIndex;
			BaudrateType bt = BaudrateType.Invalid;
			// With no selection (-1) or an unmapped index, bt stays Invalid and nothing is
			// written.
			if (_htSelectionToBaudrate.ContainsKey(selection))
			{
				bt = GsdFile.Baudrates[(int)_htSelectionToBaudrate[selection]];
			}

			if (bt != BaudrateType.Invalid)
			{
				_gsdutil.Baudrate = bt;
				
				IParameter mdp = _helper.GetParameter(MasterParams.MasterPrmSet.Id, true);
				if (mdp != null && mdp.HasSubElements)
				{
					IDataElement d = _helper.GetComponent(mdp, MasterPrmComponents.tSlot.Name);
					if (d != null && _gsdutil.SlotTime >= 0)
						d.Value = _gsdutil.SlotTime.ToString("d");
					
					d = _helper.GetComponent(mdp, MasterPrmComponents.maxTsdr.Name);
					if (d != null && _gsdutil.MaxTsdr >= 0)
						d.Value = _gsdutil.MaxTsdr.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.minTsdr.Name);
					if (d != null && _gsdutil.MinTsdr >= 0)
						d.Value = _gsdutil.MinTsdr.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.tQui.Name);
					if (d != null && _gsdutil.Tqui >= 0)
						d.Value = _gsdutil.Tqui.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.tSetup.Name);
					if (d != null && _gsdutil.Tset >= 0)
						d.Value = _gsdutil.Tset.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.ttr.Name);
					if (d != null && _gsdutil.Ttr >= 0)
						d.Value = _gsdutil.Ttr.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.g.Name);
					if (d != null && _gsdutil.GapUpdateFactor >= 0)
						d.Value = _gsdutil.GapUpdateFactor.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.maxRetryLimit.Name);
					if (d != null && _gsdutil.MaxRetryLimit >= 0)
						d.Value = _gsdutil.MaxRetryLimit.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.minSlaveInterval.Name);
					if (d != null && _gsdutil.MinSlaveInterval >= 0)
						d.Value = _gsdutil.MinSlaveInterval.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.pollTimeout.Name);
					if (d != null && _gsdutil.PollTimeout >= 0)
						d.Value = _gsdutil.PollTimeout.ToString("d");

					d = _helper.GetComponent(mdp, MasterPrmComponents.dataControlTime.Name);
					if (d != null && _gsdutil.DataControlTime >= 0)
						d.Value = _gsdutil.DataControlTime.ToString("d");
				}

				try
				{
					_parametersTree.BeginUpdate();
						// Invalidate is bracketed by BeginUpdate and EndUpdate so the rewritten
						// values appear in a single redraw.
						Model.Invalidate();
				}
				finally
				{
					_parametersTree.EndUpdate();
				}
			}
		}

		/// <summary>
		/// The baudrate maps must be filled before the stored baudrate can be turned into a
		/// drop-down selection, so the steps below run in this order.
		/// </summary>
		private void InitControls()
		{
			_bInInit = true;

			_htBaudrateToSelection.Clear();
			_htSelectionToBaudrate.Clear();
			_baudrate.Items.Clear();

			IParameter parameter = _helper.GetParameter(MasterParams.SupportedBaudrates.Id, false);
			if (parameter != null && parameter.HasSubElements)
			{
				IDataElementCollection dec = parameter.SubElements;
				// i walks all sub-elements, while j counts only the enabled ones, so the drop-down
				// has no gaps. For example, [true, false, true] yields two items that map to
				// sub-elements 0 and 2.
				for(int i = 0, j = 0; i < dec.Count; i++)
				{
					IDataElement d = dec[i];
					if (ParameterUtil.GetBool(d.Value))
					{
						_baudrate.Items.Add(d.VisibleName);
						_htBaudrateToSelection[i] = j;
						_htSelectionToBaudrate[j] = i;
						j++;
					}
				}
			}

			parameter = _helper.GetParameter(MasterParams.MasterPrmSet.Id, false);
			if (parameter != null && parameter.HasSubElements)
			{
				IDataElement baudrate =
					_helper.GetComponent(parameter, MasterPrmComponents.baudrate.Name);
				if (baudrate != null)
				{
					int idx = GsdDefaultsUtility.GetBaudrateIndex(
						(int)ParameterUtil.GetNumeric(baudrate.Value));
					if (_htBaudrateToSelection.ContainsKey(idx))
					{
						_baudrate.SelectedIndex = (int)_htBaudrateToSelection[idx];
					}
					else
						_baudrate.SelectedIndex = 0;
				}

				// The variable named baudrate is reused for the remaining components of the master
				// parameter set.
				baudrate = _helper.GetComponent(parameter, MasterPrmComponents.bpFlag.Name);
				if (baudrate != null)
				{
					long lbpFlag = ParameterUtil.GetNumeric(baudrate.Value);
					_autoClearMode.Checked =
						(((byte)lbpFlag) & 0x80) 
						== 0x80;
				}

				baudrate = _helper.GetComponent(parameter, MasterPrmComponents.fdlAdd.Name);
				if (baudrate != null)
				{
					long lfdlAdd = ParameterUtil.GetNumeric(baudrate.Value);
					// Low byte, clamped to 125, the same as in UpdateParameter.
					byte sad = (byte)(lfdlAdd & 0xff);
					_stationAddress.Value = sad <= _stationAddress.Maximum ? sad : _stationAddress.Maximum;
				}

				baudrate = _helper.GetComponent(parameter, MasterPrmComponents.hsa.Name);
				if (baudrate != null)
				{
					byte hsa = (byte)((ParameterUtil.GetNumeric(baudrate.Value) & 0xff));
					// The low byte is clamped to the spin box maximum of 126.
					if (hsa <= _highestStationAddress.Maximum)
						_highestStationAddress.Value = hsa;
					else
						_highestStationAddress.Value = _highestStationAddress.Maximum;
				}
			}

			parameter = _helper.GetParameter(MasterParams.AutoStart.Id, false);
			if (parameter != null)
			{
				_autoStartup.Checked = ParameterUtil.GetBool(parameter.Value);
			}

			parameter = _helper.GetParameter(MasterParams.UseDefaults.Id, false);
			if (parameter != null)
			{
				_useDefaults.Checked = ParameterUtil.GetBool(parameter.Value);
			}

			// Depends on _gsdutil having been set by Reload first.
			_autoClearMode.Enabled = _gsdutil.AutoClearSupported;

			//Set Control Watchdog
			parameter = _helper.GetParameter(1879048193L, false);
			if (parameter != null)
			{
				_WatchdogInterval = (ushort)ParameterUtil.GetNumeric(parameter.Value);
				CIFXWatchdogUpDown.Value = _WatchdogInterval;
			}
			else
			{
				_WatchdogInterval = 0;
			}
            
			// A missing or zero interval leaves the watchdog off and the spin box disabled. In
			// that case the spin box keeps whatever value it showed before.
			_WatchdogActive = _WatchdogInterval > 0;
			WatchdogCheckbox.Checked = _WatchdogActive;
			CIFXWatchdogUpDown.Enabled = _WatchdogActive;

			_bInInit = false;
		}

		#endregion

		#region Events
		private void OnSizeChanged(object sender, System.EventArgs e)
		{
			// Only size changes of the page itself refit the columns.
			if (sender == this)
			{
				AdjustColumnWidths(true);
			}
		}

		/// <summary>
		/// Wires a group controller and form to each other and shows the form modally. The groups
		/// are saved only when the dialog returns OK. Any exception from building the dialog,
		/// showing it or saving is reported through the message service instead of propagating.
		/// </summary>
		private void _btGroups_Click(object sender, System.EventArgs e)
		{
			try
			{
				Groups.GroupController c = new DeviceEditorProfibus.Groups.GroupController(this.editor);
				Groups.GroupForm f = new DeviceEditorProfibus.Groups.GroupForm();
				c.View = f;
				f.Controller = c;
				
				if (f.ShowDialog() == DialogResult.OK)
					c.Save();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error("Failed saving data:\n" + ex.Message);
			}

		}

		private void WatchdogCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_bInInit)
			{
				// Unchecking stores an empty value but keeps _WatchdogInterval, so checking again
				// writes the previous interval.
				_WatchdogActive = WatchdogCheckbox.Checked;
				CIFXWatchdogUpDown.Enabled = _WatchdogActive;

				// Switching the watchdog on with no interval yet uses 1000 as the default.
				// _bInInit is raised around the assignment so the spin box handlers do not save,
				// and the single SaveCIFXWatchdog call below writes the value once.
				if (_WatchdogActive && _WatchdogInterval == 0)
				{
					_WatchdogInterval = 1000;
					_bInInit = true;
					CIFXWatchdogUpDown.Value = _WatchdogInterval;
					_bInInit = false;
				}
				SaveCIFXWatchdog();
			}
		}

		#endregion
	}
}
