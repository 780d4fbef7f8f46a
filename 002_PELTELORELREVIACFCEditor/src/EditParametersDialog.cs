/*
 * Shows one node's parameters as a sortable tree table, sends value edits and prepared-parameter
 * commands to a presenter, and returns the changed values when done. Calls must come in order:
 * Initialize hooks the view events and sets up the buttons, SetParameters builds a ParameterModel
 * and binds it, and ChangedParameters reads that model afterwards. A 500 ms timer asks the
 * presenter again and again whether prepared values exist or can be saved, and updates the buttons
 * and status text to match. Closing ends any open cell edit, unhooks the view events, stops the
 * timer and raises ViewClosing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements a dialog which allows the user to change the parameters defined for the current node.
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/_cds_cmd_cfc_edit_parameters.htm")]
	[AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/Edit_Parameters.htm")]
	[AssociatedOnlineHelpTopicAttribute(@"core.CFCEditor.CFC.chm::/Edit_Parameters....htm")]
	public class EditParametersDialog : Form, ICFCParameterView
	{
		/// <summary>
		/// Stays null until SetParameters runs, so ChangedParameters throws and column clicks do
		/// nothing before then.
		/// </summary>
		private ParameterModel _model = null; //The model that holds the parameter values.
		/// <summary>
		/// Set once by Initialize. SetParameters throws while it is still null.
		/// </summary>
		private ICFCParameterPresenter _presenter = null; //The presenter being May be null.
		private TreeTableView _parameterView;
		private Button _closeButton;
		private Label _lbPreparedParametersText;
		private StatusStrip _statusStrip;
		private ToolStripStatusLabel _lbPreparedParameters;
		private Button _btnClearPreparedParameters;
		private Button _btnSavePreparedParameters;
		/// <summary>
		/// Enabled by the designer code, so it ticks from construction onward. Only CleanUp stops
		/// it.
		/// </summary>
		private Timer _tmButton;
		private Panel panel1;
		private PictureBox _pbOnlineValue;
		private PictureBox _pbProjectValue;
		private PictureBox _pbPreparedValue;
		private Label label3;
		private Label label2;
		private Label label1;
		private Label label4;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// True while RefreshTable runs, so a repaint or Refresh that calls RefreshTable again
		/// returns at once.
		/// </summary>
		private bool _bInEnableParameterNodes = false; //Avoid EnableParameterNodes recursion (indirectly triggered by RefreshTable)

		public EditParametersDialog()
		{
			InitializeComponent();

			// Replaces the designer text for this button with the shared command name, because it
			// runs after InitializeComponent has applied the resources.
			_btnSavePreparedParameters.Text = Strings.IncurPreparedParametersCommand_Name;
		}

		/// <summary>
		/// Returns a collection which holds all parameters changed by this dialog.
		/// </summary>
		/// <exception cref="InvalidOperationException">The exception is thrown if this property is read before Initialize has been called.</exception>
		public IDictionary<long, string> ChangedParameters
		{
			get
			{
				// _model is assigned only in SetParameters, so reading this before a parameter set
				// has been shown throws.
				if (_model == null)
					throw new InvalidOperationException("This dialog has not been initialized yet.");

				// Builds a new dictionary on each read: parameter id mapped to new value, for
				// parameters whose new value differs from the stored one, where null counts as
				// empty.
				return _model.GetChangedParameters();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditParametersDialog));
			_parameterView = new TreeTableView();
			_closeButton = new Button();
			_lbPreparedParametersText = new Label();
			_statusStrip = new StatusStrip();
			_lbPreparedParameters = new ToolStripStatusLabel();
			_btnClearPreparedParameters = new Button();
			_btnSavePreparedParameters = new Button();
			_tmButton = new Timer(this.components);
			panel1 = new Panel();
			label4 = new Label();
			label3 = new Label();
			label2 = new Label();
			label1 = new Label();
			_pbProjectValue = new PictureBox();
			_pbPreparedValue = new PictureBox();
			_pbOnlineValue = new PictureBox();
			_statusStrip.SuspendLayout();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_pbProjectValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbPreparedValue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbOnlineValue)).BeginInit();
			this.SuspendLayout();
			_parameterView.AllowColumnReorder = false;
			resources.ApplyResources(_parameterView, "_parameterView");
			_parameterView.AutoRestoreSelection = false;
			_parameterView.BackColor = System.Drawing.SystemColors.Window;
			_parameterView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_parameterView.DoNotShrinkColumnsAutomatically = false;
			_parameterView.ForceFocusOnClick = false;
			_parameterView.GridLines = true;
			_parameterView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			_parameterView.HideSelection = false;
			_parameterView.ImmediateEdit = true;
			_parameterView.Indent = 20;
			_parameterView.KeepColumnWidthsAdjusted = true;
			_parameterView.Model = null;
			_parameterView.MultiSelect = false;
			_parameterView.Name = "_parameterView";
			_parameterView.NoSearchStrings = false;
			_parameterView.OnlyWhenFocused = false;
			_parameterView.OpenEditOnDblClk = true;
			_parameterView.ReadOnly = false;
			_parameterView.Scrollable = true;
			_parameterView.ShowLines = true;
			_parameterView.ShowPlusMinus = true;
			_parameterView.ShowRootLines = true;
			_parameterView.ToggleOnDblClk = false;
			_parameterView.ColumnClick += new ColumnClickEventHandler(_parameterView_ColumnClick);
			resources.ApplyResources(_closeButton, "_closeButton");
			_closeButton.DialogResult = DialogResult.OK;
			_closeButton.Name = "_closeButton";
			_closeButton.Click += OnCloseButtonClick;
			resources.ApplyResources(_lbPreparedParametersText, "_lbPreparedParametersText");
			_lbPreparedParametersText.Name = "_lbPreparedParametersText";
			_statusStrip.Items.AddRange(new ToolStripItem[] {
            _lbPreparedParameters});
			resources.ApplyResources(_statusStrip, "_statusStrip");
			_statusStrip.Name = "_statusStrip";
			_statusStrip.SizingGrip = false;
			_lbPreparedParameters.Name = "_lbPreparedParameters";
			resources.ApplyResources(_lbPreparedParameters, "_lbPreparedParameters");
			resources.ApplyResources(_btnClearPreparedParameters, "_btnClearPreparedParameters");
			_btnClearPreparedParameters.Name = "_btnClearPreparedParameters";
			_btnClearPreparedParameters.UseVisualStyleBackColor = true;
			_btnClearPreparedParameters.Click += new System.EventHandler(this.OnBtnClearPreparedParametersClick);
			resources.ApplyResources(_btnSavePreparedParameters, "_btnSavePreparedParameters");
			_btnSavePreparedParameters.Name = "_btnSavePreparedParameters";
			_btnSavePreparedParameters.UseVisualStyleBackColor = true;
			_btnSavePreparedParameters.Click += new System.EventHandler(this.OnBtnSavePreparedParametersClick);
			_tmButton.Enabled = true;
			_tmButton.Interval = 500;
			_tmButton.Tick += new System.EventHandler(this.OnTmButtonTick);
			resources.ApplyResources(panel1, "panel1");
			panel1.BackColor = System.Drawing.SystemColors.Info;
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panel1.Controls.Add(label4);
			panel1.Controls.Add(label3);
			panel1.Controls.Add(label2);
			panel1.Controls.Add(label1);
			panel1.Controls.Add(_pbProjectValue);
			panel1.Controls.Add(_pbPreparedValue);
			panel1.Controls.Add(_pbOnlineValue);
			panel1.Name = "panel1";
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(_pbProjectValue, "_pbProjectValue");
			_pbProjectValue.Name = "_pbProjectValue";
			_pbProjectValue.TabStop = false;
			resources.ApplyResources(_pbPreparedValue, "_pbPreparedValue");
			_pbPreparedValue.Name = "_pbPreparedValue";
			_pbPreparedValue.TabStop = false;
			resources.ApplyResources(_pbOnlineValue, "_pbOnlineValue");
			_pbOnlineValue.Name = "_pbOnlineValue";
			_pbOnlineValue.TabStop = false;
			this.AcceptButton = _closeButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = _closeButton;
			this.Controls.Add(panel1);
			this.Controls.Add(_btnSavePreparedParameters);
			this.Controls.Add(_btnClearPreparedParameters);
			this.Controls.Add(_statusStrip);
			this.Controls.Add(_lbPreparedParametersText);
			this.Controls.Add(_closeButton);
			this.Controls.Add(_parameterView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditParametersDialog";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(OnFormClosing);
			_statusStrip.ResumeLayout(false);
			_statusStrip.PerformLayout();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_pbProjectValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbPreparedValue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbOnlineValue)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion


		#region ICFCParameterView Members

		/// <summary>
		/// Restarts editing of a cell whose edit has been cancelled.
		/// Handler code must not throw any exceptions.
		/// </summary>
		private void OnParameterViewAfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
		{
			// Stay in edit mode to avoid multiple EndEdit events
			// (not allowed by API)
			e.Node.BeginEdit(e.ColumnIndex);
		}

		/// <summary>
		/// Retrieves the node which has been hit by the mouse and forwards the call to the node for handling.
		/// </summary>
		private void OnParameterViewMouseUp(object sender, MouseEventArgs e)
		{
			// e.X and e.Y are client coordinates of the tree table, so a click on empty space
			// finds no node and is ignored.
			TreeTableViewNode node = _parameterView.GetNodeAt(e.X, e.Y);
			if (node == null)
				return;

			ParameterNode paraNode = node.View.GetModelNode(node) as ParameterNode;
			if (paraNode == null || paraNode.WatchBox == null)
				return;

			// Reacts only when the release lies inside the parameter's watch box, and not
			// elsewhere on the row.
			if (paraNode.WatchBox.Bounds.Contains(e.Location))
			{
				//update exprssion for all online variable refereces
				paraNode.WatchBox.PrepareValue();
				// Widens the value column so the prepared value text is not cut off. The second
				// argument differs from the one used by the periodic Refresh.
				_parameterView.AdjustColumnWidth(2, true); //2 = default value column


				// Only ICFCParameter3 can hold a namespace. An empty result leaves the existing
				// NamespaceLibrary unchanged.
				ICFCParameter3 param3 = paraNode.Parameter as ICFCParameter3;
				if (param3 != null)
				{
					string @namespace = GetNamespace(paraNode.WatchBox.OnlineVarRef.Expression.Type);
					if (!string.IsNullOrEmpty(@namespace))
						param3.NamespaceLibrary = @namespace;
				}
			}
		}

		/// <summary>
		/// Finds the namespace of the library that declares an enum type. It goes from the model's
		/// project handle and object guid to the application, then its compile context, the enum's
		/// signature and that signature's library path. A missing application, a type that is not
		/// an enum, a missing context or signature, or any exception all yield an empty string.
		/// </summary>
		string GetNamespace(ICompiledType type)
		{
			try
			{
				Guid guidApp = Common.GetApplicationGuid( _model.ProjectHandle, _model.ObjectGuid);
				if (guidApp == Guid.Empty)
					return string.Empty;

				IEnumType2 enumType = type as IEnumType2;
				if (enumType == null)
					return String.Empty;

				ICompileContext8 app = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(guidApp) as ICompileContext8;
				if (app == null)
					return string.Empty;

				int signatureId = enumType.SignatureId;
				ISignature signature = app.GetSignatureById(signatureId);
				if (signature == null || string.IsNullOrEmpty(signature.LibraryPath))
					return string.Empty;

				return app.GetLibraryNamespace(signature.LibraryPath);
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// The parameters are translated into a new model instance
		/// and that model is then shown by the view.
		/// </summary>
		public void SetParameters(IDictionary<ICFCParameter2, ICFCWatchBox> parameters)
		{
			if (_presenter == null)
				throw new Exception("View has not been initialized yet.");

			if (parameters == null)
				throw new ArgumentNullException("parameters");

			// When the form is already disposed the model is not replaced, and the RefreshTable
			// call below returns at once for the same reason.
			if (!IsDisposed)
			{
				_model = new ParameterModel(parameters, _presenter);
				// Until this call the model holds an empty guid and handle -1, and GetNamespace
				// needs both.
				_model.SetObject(_presenter.ProjectHandle, _presenter.ObjectGuid);
				_parameterView.Model = _model;
				_parameterView.ExpandAll();
			}

			RefreshTable();
		}

		/// <summary>
		/// Is raised when the view has been closed.
		/// </summary>
		public event EventHandler<EventArgs> ViewClosing;
		/// <summary>
		/// Fires the ParameterViewClosing event.
		/// </summary>
		protected virtual void OnViewClosing()
		{
			if (ViewClosing != null)
				ViewClosing(this, EventArgs.Empty);
		}
		#endregion

		/// <summary>
		/// Informs this dialog where its logic is located.
		/// </summary>
		/// <param name="presenter">This dialog's presenter.</param>
		public void Initialize(ICFCParameterPresenter presenter)
		{
			if (presenter == null)
				throw new ArgumentNullException("presenter");

			_presenter = presenter;

			// The view events are attached here, not in the designer code, so that CleanUp can
			// detach exactly these four.
			_parameterView.MouseUp += OnParameterViewMouseUp;
			_parameterView.AfterEditCancelled += OnParameterViewAfterEditCancelled;
			_parameterView.Scroll += OnTreeTableViewScroll;
			_parameterView.Resize += OnResize;

			// Shows the presenter's current state at once instead of waiting for the first timer
			// tick.
			UpdateButtonStates();
		}

		private void OnTreeTableViewScroll(object sender, EventArgs e)
		{
			RefreshTable();
		}

		private void OnResize(object sender, EventArgs e)
		{
			RefreshTable();
		}

		private void RefreshTable()
		{
			if (_bInEnableParameterNodes || IsDisposed)  return;

			try
			{
				_bInEnableParameterNodes = true;
				_parameterView.Invalidate();

				((ICFCParameterView)this).Refresh();  //refresh watchboxes
			}
			finally
			{
				_bInEnableParameterNodes = false;
			}
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			CleanUp();
			OnViewClosing();
		}

		private void CleanUp()
		{
			int column;
			// The out parameter gives the focused column. An editor left open there is ended
			// before the handlers go away.
			TreeTableViewNode focusedNode = _parameterView.GetFocusedNode(out column);
			if (focusedNode != null)
			{
				if (focusedNode.IsEditing(column))
					focusedNode.EndEdit(column, true);
			}

			_parameterView.MouseUp -= OnParameterViewMouseUp;
			_parameterView.AfterEditCancelled -= OnParameterViewAfterEditCancelled;
			_parameterView.Scroll -= OnTreeTableViewScroll;
			_parameterView.Resize -= OnResize;

			_tmButton.Stop();
		}

		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Clicking the same column again cycles Ascending, then Descending, then None, then
		/// Ascending. For example, three clicks on column 1 give ascending, descending, then None,
		/// and with None the model does not call Sort. Clicking a different column clears the old
		/// header icon and starts that column ascending.
		/// </summary>
		private void _parameterView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (_model == null)
				return;

			// Which nodes are expanded is saved before sorting and restored in the finally block,
			// so it comes back even if sorting throws.
			_parameterView.StoreExpandedNodes();
			int clickedColumn = e.Column;
			try
			{
				_parameterView.BeginUpdate();
				if (clickedColumn == _model.SortColumn) // last clicked
				{
					if (_model.SortOrder == SortOrder.Ascending)
					{
						_model.Sort(clickedColumn, SortOrder.Descending);
					}
					else if (_model.SortOrder == SortOrder.Descending)
					{
						_model.Sort(clickedColumn, SortOrder.None); //natural order of data
					}
					else
					{
						_model.Sort(clickedColumn, SortOrder.Ascending);
					}
					_parameterView.SetColumnHeaderSortOrderIcon(clickedColumn, _model.SortOrder);
				}
				else
				{
					_parameterView.SetColumnHeaderSortOrderIcon(_model.SortColumn, SortOrder.None);
					_model.Sort(clickedColumn, SortOrder.Ascending);
					_parameterView.SetColumnHeaderSortOrderIcon(clickedColumn, _model.SortOrder);
				}
			}
			finally
			{
				_parameterView.RestoreExpandedNodes();
				_parameterView.EndUpdate();
				RefreshTable();
			}
		}

		public void Execute()
		{
			// Opens without blocking, owned by and centred on the frame window. Results are read
			// later through ChangedParameters.
			this.CenterForm(APEnvironment.FrameForm);
			Show(APEnvironment.FrameForm);
		}

		private void OnBtnClearPreparedParametersClick(object sender, EventArgs e)
		{
			// The buttons are not updated here; the next timer tick does it within 500 ms.
			_presenter.ClearPreparedParameters();
		}

		private void OnBtnSavePreparedParametersClick(object sender, EventArgs e)
		{
			_presenter.SavePreparedParameters();
			UpdateButtonStates();
		}

		private void OnTmButtonTick(object sender, EventArgs e)
		{
			UpdateButtonStates();
		}

		private void UpdateButtonStates()
		{
			// Reads presenter state only, so it needs Initialize to have run first.
			_btnSavePreparedParameters.Enabled =_presenter.CanSavePreparedParameters;

			var prepared = _presenter.PreparedParameters;
			// A null prepared collection counts as zero. With 3 prepared values the status shows
			// the formatted text with 3 and Clear is enabled; with 0 the text is emptied and Clear
			// is disabled.
			int count = prepared != null ? prepared.Count() : 0;
			if (count > 0)
			{
				_lbPreparedParameters.Text = string.Format(Strings.ParameterValuesPreparedInfoText, count);
				_btnClearPreparedParameters.Enabled = true;
			}
			else
			{
				_lbPreparedParameters.Text = string.Empty;
				_btnClearPreparedParameters.Enabled = false;
			}
		}

		void ICFCParameterView.Refresh()
		{
			Refresh();

			_parameterView.AdjustColumnWidth(2, false);  //2 = default value column
		}

		public void InvalidateMonitoring()
		{
			// true also repaints child controls, such as the watch boxes.
			_parameterView.Invalidate(true); //because values for monitoring has been changed
		}

		/// <summary>
		/// Gives the form's own DialogResult through the interface. The close button sets it to OK.
		/// </summary>
		DialogResult ICFCParameterView.DialogResult
		{
			get
			{
				return this.DialogResult;
			}
		}

		void ICFCParameterView.Close()
		{
			Close();
		}
	}
}
