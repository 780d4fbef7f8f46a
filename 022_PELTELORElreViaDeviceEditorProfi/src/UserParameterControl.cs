/*
 * A Windows Forms control that lists a Profibus slave's user parameters in a tree-table view, with
 * a read-only byte count, a symbolic-values check box and a defaults button. Reload builds a new
 * tree model from the container that CreateContainer returns. If the factory supplies an extended
 * parameter provider, that model is the symbolic one; otherwise it has one row per byte, and the
 * check box and defaults button are disabled. Update and RefreshDisplay keep the installed model
 * and only pass it fresh data. Edits, resets and check box toggles write into the container and
 * are reported through the AfterParameterEdit and AfterDefaults events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	public partial class UserParameterControl : UserControl
	{
		#region Public Implementation
		public UserParameterControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Access Implementation
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal IUsrPrmFactory Factory {
			get { return _factory; }
			set { _factory = value; }
		}

		/// <summary>
		/// When assigned, CreateContainer returns this container instead of asking the factory for
		/// a new one.
		/// </summary>
		[Browsable(false)]
		internal IUsrPrmContainer UsrPrmContainer {
			get { return usrPrmContainer; }
			set { usrPrmContainer = value; }
		}
		#endregion

		#region Internal Implementation
		/// <summary>
		/// Passes configModel to the installed model and mirrors its Symbolic flag in the check
		/// box, with configModel's events off and tree repainting suspended; the finally block
		/// restores both even if the update throws.
		/// </summary>
		internal void RefreshDisplay(SlaveConfigModel configModel)
		{
			try
			{
				configModel.EnableEvents = false;
				_userParameterTree.BeginUpdate();
				BaseDPUsrPrmTreeModel model = _userParameterTree.Model as BaseDPUsrPrmTreeModel;
				System.Diagnostics.Debug.Assert(model != null);
				model.Update(configModel);
				// update CheckBox symbolise value:
				if (model.SupportsSymbolic && _symbolicValues.Checked != configModel.Symbolic)
				{
					// _bInInit is not set here, so this change raises CheckedChanged and
					// OnContentChanged writes the flag into the container.
					_symbolicValues.Checked = configModel.Symbolic;
				}
			}
			finally
			{
				configModel.EnableEvents = true;
				_userParameterTree.EndUpdate();
			}
		}

		/// <summary>
		/// Returns the assigned container if there is one, otherwise a new one from the factory.
		/// </summary>
		private IUsrPrmContainer CreateContainer(bool bToModify)
		{
			if (usrPrmContainer == null)
				return Factory.CreateContainer(false);
			else
				return usrPrmContainer;
		}
		#endregion

		#region Public Interface
		[Browsable(true), Localizable(true)]
		public string ParameterGroupText {
			get { return _userParameterGroup.Text; }
			set { _userParameterGroup.Text = value; }
		}

		[Browsable(true), Localizable(true)]
		public string ParameterLengthText {
			get { return _lengthUserParameterLabel.Text; }
			set { _lengthUserParameterLabel.Text = value; }
		}

		[Browsable(true)]
		public override Color BackColor {
			get { return base.BackColor; }
			set {
				base.BackColor = value;
				// Add the same backcolor for all controls inside control.
				foreach (Control childcontrol in this.Controls)
				{
					childcontrol.BackColor = value;
				}
				// The length text box sits inside the group box, not directly in this control's
				// Controls, so the loop does not reach it.
				_lengthUserParameters.BackColor = value;

			}
		}

		[Browsable(true)]
		public TreeTableView ParameterTreeTableView {
			get { return _userParameterTree; }
		}

		public void Reload()
		{
			System.Diagnostics.Debug.Assert(Factory != null);
			IUsrPrmContainer usrprm = CreateContainer(false);
			if (usrprm != null)
			{				
				int nLength = 0;
				byte[] image = usrprm.DataImage;
				if (image != null)
					nLength = image.Length;
				// Shows the image length in bytes, e.g. a 12-byte image gives "12" and a null
				// image "0".
				_lengthUserParameters.Text = nLength.ToString("d");
				
				_bInInit = true; // suppress propagation of content changed due to update.
				_symbolicValues.Checked = usrprm.Symbolic;
				_bInInit = false;

				// check if we have extended parameters
				IExtUsrPrmDataProvider extusrprm = Factory.CreateProvider(false);
				// With a provider the symbolic model is built and the method returns before the
				// plain fallback below.
				if (extusrprm != null)
				{
				 // ... yes: use them
					try
					{						
						_userParameterTree.BeginUpdate();						
						// This constructor throws ArgumentException when the provider has no data;
						// the finally block still ends the update.
						_userParameterTree.Model = new DPSlaveExtUsrPrmTreeModel(usrprm, extusrprm, _symbolicValues.Checked);
						_userParameterTree.ExpandAll(); // make content visible
					}
					finally
					{
						_userParameterTree.EndUpdate();
					}
					return;
				}
			}
			// ... no: just show content			
				
			try
			{
				_userParameterTree.BeginUpdate();
				_userParameterTree.Model = new DPSlaveUsrPrmTreeModel(usrprm);

				_bInInit = true; // suppress propagation of content changed due to update.
				_symbolicValues.Checked = false;	// no symbolic help here
				_symbolicValues.Enabled = false;
				_bInInit = false;

				_defaults.Enabled = false;
				_userParameterTree.ExpandAll(); // make content visible
			}
			finally
			{
				_userParameterTree.EndUpdate();
			}
		}

		/// <summary>
		/// Update the content of the parameters treeview without rebuilding the data model.
		/// </summary>
		public void Update()
		{
			// Both branches pass the container to the model Reload installed, so Reload must have
			// run first, and the row count stays as Reload built it.
			System.Diagnostics.Debug.Assert(Factory != null);
			IUsrPrmContainer usrprm = CreateContainer(false);
			if (usrprm != null)
			{
				int nLength = 0;
				byte[] image = usrprm.DataImage;
				if (image != null)
					nLength = image.Length;
				_lengthUserParameters.Text = nLength.ToString("d");

				_bInInit = true; // suppress propagation of content changed due to update.
				_symbolicValues.Checked = usrprm.Symbolic;
				_bInInit = false;

				// check if we have extended parameters
				IExtUsrPrmDataProvider extusrprm = Factory.CreateProvider(false);
				if (extusrprm != null)
				{
					// ... yes: use them
					try
					{
						_userParameterTree.BeginUpdate();
						BaseDPUsrPrmTreeModel model = _userParameterTree.Model as BaseDPUsrPrmTreeModel;
						System.Diagnostics.Debug.Assert(model != null);
						model.Update(usrprm);
						model.Symbolic = _symbolicValues.Checked;
					}
					finally
					{
						_userParameterTree.EndUpdate();
					}
					return;
				}
			}
			// ... no: just show content			

			try
			{
				_userParameterTree.BeginUpdate();
				BaseDPUsrPrmTreeModel model = _userParameterTree.Model as BaseDPUsrPrmTreeModel;
				System.Diagnostics.Debug.Assert(model != null);
				model.Update(usrprm);
				_symbolicValues.Checked = false;	// no symbolic help here
				_symbolicValues.Enabled = false;
				_defaults.Enabled = false;
			}
			finally
			{
				_userParameterTree.EndUpdate();
			}
		}

		public void EndEdit(bool bCancel)
		{
			TreeViewHelper.EndEdit(_userParameterTree, bCancel);
		}

		public void AdjustColumnWidths(bool bAll)
		{
			_userParameterTree.FitToControl(true, !bAll);
		}

		#endregion

		#region Event Handling
		/// <summary>
		/// The edit is cancelled unless the helper hands out a changeable parameter set and a
		/// container exists; otherwise the model is pointed at that container so the node's
		/// SetValue writes into it.
		/// </summary>
		void OnParametersTreeBeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			System.Diagnostics.Debug.Assert(Factory != null);
			// get a changeable parameter set:
			if (Factory.Helper.GetParameterSet(true) == null)
			{	// There's an edit already running!
				e.Cancel = true;
				return;
			}
			IUsrPrmContainer usrPrm = CreateContainer(true);
			if (usrPrm == null)
			{	// This is a unexpected error!
				e.Cancel = true;
				return;
			}

			// set the userparameter object in the tree model
			Model.UsrPrm = usrPrm;
		}

		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (sender == this)
			{
				AdjustColumnWidths(true);
			}
		}

		/// <summary>
		/// Only the symbolic check box is handled, and only when the user changed it; changes made
		/// by code arrive with _bInInit true and return here.
		/// </summary>
		private void OnContentChanged(object sender, EventArgs e)
		{
			if (_bInInit)
				return;
			// changed: Symbolice checkbox
			if (sender == _symbolicValues)
			{
				System.Diagnostics.Debug.Assert(Factory != null);
				// Check Support for Symbolic
				BaseDPUsrPrmTreeModel model = _userParameterTree.Model as BaseDPUsrPrmTreeModel;
				// The plain byte model reports no symbolic support, so toggling does nothing
				// there.
				if (model != null && model.SupportsSymbolic)
				{
					// get a changeable parameter set:

					IUsrPrmContainer usrPrm = CreateContainer(true);
					if (usrPrm != null)
					{
						// The flag goes to both container and model; Invalidate then raises a
						// structure change so the tree is redrawn and the columns refitted.
						usrPrm.Symbolic = _symbolicValues.Checked;
						Model.Symbolic = _symbolicValues.Checked;
						try
						{
							_userParameterTree.BeginUpdate();
							Model.Invalidate();
							AdjustColumnWidths(true);
						}
						finally
						{
							_userParameterTree.EndUpdate();
						}
					}
					else
					{
						this.Reload();
					}
				}
			}
		}

		/// <summary>
		/// Detaches the two tree handlers added in InitializeComponent before the child components
		/// are disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				_userParameterTree.BeforeEdit -= new TreeTableViewEditEventHandler(OnParametersTreeBeforeEdit);
				_userParameterTree.AfterEditAccepted -= new TreeTableViewEditEventHandler(OnAfterParameterEdit);

				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Resets the container to defaults and redraws the tree. AfterDefaults is raised in the
		/// finally block after EndUpdate, so it is raised even if Invalidate throws.
		/// </summary>
		private void OnDefaults(object sender, EventArgs e)
		{
			System.Diagnostics.Debug.Assert(Factory != null);
			// get a changeable parameter set:
			if (Factory.Helper.GetParameterSet(true) == null)
				return;			

			IUsrPrmContainer usrPrm = CreateContainer(true);
			if (usrPrm != null)
			{
				// reset the userparameter object
				usrPrm.SetToDefault();
				// set the userparameter object in the tree model
				this.Model.UsrPrm = usrPrm;
				try
				{
					_userParameterTree.BeginUpdate();
					this.Model.Invalidate();
				}
				finally
				{
					_userParameterTree.EndUpdate();
				    RaiseAfterDefaults(new EventArgs());
				}
			}			
		}

		void OnAfterParameterEdit(object sender, TreeTableViewEditEventArgs e)
		{
			if (sender == _userParameterTree)
				RaiseAfterParameterEdit(new EventArgs());
		}

        [Browsable(true)]
		public event EventHandler AfterDefaults
		{
			add { _ehAfterDefaults = WeakMulticastDelegate.CombineUnique(_ehAfterDefaults, value); }
			remove { _ehAfterDefaults = WeakMulticastDelegate.Remove(_ehAfterDefaults, value); }
		}

		/// <summary>
		/// Event when parameter is edited
		/// </summary>
        [Browsable(true)]
		public event EventHandler AfterParameterEdit
		{
			add { _ehAfterParameterEdit = WeakMulticastDelegate.CombineUnique(_ehAfterParameterEdit, value); }
			remove { _ehAfterParameterEdit = WeakMulticastDelegate.Remove(_ehAfterParameterEdit, value); }
		}

		/// <summary>
		/// Invokes the stored handlers with this control as sender; with no subscribers the field
		/// is null and nothing is raised.
		/// </summary>
		protected virtual void RaiseAfterDefaults(EventArgs e)
		{			
			if (_ehAfterDefaults != null)
			{
				_ehAfterDefaults.Invoke(new object[] { this, e });				
			}			
		}
		
		protected virtual void RaiseAfterParameterEdit(EventArgs e)
		{
			if (_ehAfterParameterEdit != null)
			{
				_ehAfterParameterEdit.Invoke(new object[] { this, e });
			}
		}
		#endregion
		#region Implementation
		/// <summary>
		/// A direct cast, so a model of any other type throws InvalidCastException; the setter
		/// refits the columns after installing a model.
		/// </summary>
		private BaseDPUsrPrmTreeModel Model
		{
			get { return (BaseDPUsrPrmTreeModel)_userParameterTree.Model; }
			set
			{
				_userParameterTree.Model = value;
				AdjustColumnWidths(true);
			}
		}
		#endregion

		#region UI
		/// <summary>
		/// Builds the child controls, loads their localized layout from resources and wires the
		/// button's Click to OnDefaults, the tree's edit events, the check box's CheckedChanged to
		/// OnContentChanged and this control's SizeChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserParameterControl));
			this._userParameterGroup = new System.Windows.Forms.GroupBox();
			this._defaults = new System.Windows.Forms.Button();
			this._userParameterTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._symbolicValues = new System.Windows.Forms.CheckBox();
			this._lengthUserParameterLabel = new System.Windows.Forms.Label();
			this._lengthUserParameters = new System.Windows.Forms.TextBox();
			this._userParameterGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _userParameterGroup
			// 
			resources.ApplyResources(this._userParameterGroup, "_userParameterGroup");
			this._userParameterGroup.Controls.Add(this._defaults);
			this._userParameterGroup.Controls.Add(this._userParameterTree);
			this._userParameterGroup.Controls.Add(this._symbolicValues);
			this._userParameterGroup.Controls.Add(this._lengthUserParameterLabel);
			this._userParameterGroup.Controls.Add(this._lengthUserParameters);
			this._userParameterGroup.Name = "_userParameterGroup";
			this._userParameterGroup.TabStop = false;
			// 
			// _defaults
			// 
			resources.ApplyResources(this._defaults, "_defaults");
			this._defaults.Name = "_defaults";
			this._defaults.Click += new System.EventHandler(this.OnDefaults);
			// 
			// _userParameterTree
			// 
			resources.ApplyResources(this._userParameterTree, "_userParameterTree");
			this._userParameterTree.BackColor = System.Drawing.SystemColors.Window;
			this._userParameterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._userParameterTree.DoNotShrinkColumnsAutomatically = false;
			this._userParameterTree.GridLines = true;
			this._userParameterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._userParameterTree.HideSelection = false;
			this._userParameterTree.ImmediateEdit = true;
			this._userParameterTree.Indent = 20;
			this._userParameterTree.KeepColumnWidthsAdjusted = false;
			this._userParameterTree.Model = null;
			this._userParameterTree.MultiSelect = true;
			this._userParameterTree.Name = "_userParameterTree";
			this._userParameterTree.OpenEditOnDblClk = true;
			this._userParameterTree.ReadOnly = false;
			this._userParameterTree.Scrollable = true;
			this._userParameterTree.ShowLines = false;
			this._userParameterTree.ShowPlusMinus = false;
			this._userParameterTree.ShowRootLines = false;
			this._userParameterTree.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.OnParametersTreeBeforeEdit);
			this._userParameterTree.AfterEditAccepted += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.OnAfterParameterEdit);
			// 
			// _symbolicValues
			// 
			resources.ApplyResources(this._symbolicValues, "_symbolicValues");
			this._symbolicValues.Name = "_symbolicValues";
			this._symbolicValues.CheckedChanged += new System.EventHandler(this.OnContentChanged);
			// 
			// _lengthUserParameterLabel
			// 
			resources.ApplyResources(this._lengthUserParameterLabel, "_lengthUserParameterLabel");
			this._lengthUserParameterLabel.Name = "_lengthUserParameterLabel";
			// 
			// _lengthUserParameters
			// 
			this._lengthUserParameters.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this._lengthUserParameters, "_lengthUserParameters");
			this._lengthUserParameters.Name = "_lengthUserParameters";
			this._lengthUserParameters.ReadOnly = true;
			// 
			// UserParameterControl
			// 
			this.Controls.Add(this._userParameterGroup);
			resources.ApplyResources(this, "$this");
			this.Name = "UserParameterControl";
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this._userParameterGroup.ResumeLayout(false);
			this._userParameterGroup.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The check box is enabled only when enable is true and the installed model supports
		/// symbolic values, so it stays off for the byte model or before any model exists.
		/// </summary>
		internal void EnableControl(bool enable)
		{
			_userParameterTree.ReadOnly = !enable;
			BaseDPUsrPrmTreeModel model = _userParameterTree.Model as BaseDPUsrPrmTreeModel;
			bool bModelSupportsSymbolic = model != null && model.SupportsSymbolic;
			_symbolicValues.Enabled = enable && bModelSupportsSymbolic;
			_defaults.Enabled = enable;
		}

		
		
		#region Members
		private Button _defaults;		
		private TreeTableView _userParameterTree;
		private CheckBox _symbolicValues;
		private Label _lengthUserParameterLabel;
		private TextBox _lengthUserParameters;
		private GroupBox _userParameterGroup;
		private IContainer components;

		private IUsrPrmFactory _factory;
		/// <summary>
		/// True while code sets the check box itself, so OnContentChanged ignores the
		/// CheckedChanged this causes.
		/// </summary>
		private Boolean _bInInit;

        private WeakMulticastDelegate _ehAfterDefaults;
        private WeakMulticastDelegate _ehAfterParameterEdit;

        private IUsrPrmContainer usrPrmContainer;
		#endregion
		#endregion
	}
}
