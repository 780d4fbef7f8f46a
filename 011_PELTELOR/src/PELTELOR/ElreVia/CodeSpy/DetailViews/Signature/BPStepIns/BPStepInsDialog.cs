#region using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.CodeSpy.Nodes;

#endregion

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{

	///<summary>A dialog box to show the results of blocked step ins.</summary>
	public class BPStepInsDialog : Form, IBPStepInsModelListener
	{
		#region Fields

		///<summary>The BPStepInsViewListener for this dialog.</summary>
		private IBPStepInsViewListener _bpStepInsViewListener;

#pragma warning disable
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _resultView;
		private System.Windows.Forms.Button _closeButton;
		private System.Windows.Forms.Button _openButton;
#pragma warning restore

		private int _iLastWidthName = 350;
		private int _iLastWidthPath = 400;

		#endregion

		#region Constructors

		///<summary>Constructs a new BPStepInsDialog by using the given parameters.</summary>
		///<param name="bpStepInsList">List of the blocked step ins.</param>
		///<param name="codeSpyController">CodeSpy view listener.</param>
		public BPStepInsDialog(
			ICollection<ILanguageModelNode> bpStepInsList, 
			ICodeSpyViewListener codeSpyController)
		{
			// This call is required by the Windows Form Designer.
			this.InitializeComponent();

			// InitializeComponent must run first, because the controller receives this dialog, and
			// the listener methods use _resultView and _openButton.
			_bpStepInsViewListener = new BPStepInsController(codeSpyController, this, bpStepInsList);

			//enlarge the first column
			_resultView.Columns[0].Width += 5;
		}

		#endregion

		#region Methods

		///<summary>Restores the columns' widths.</summary>
		private void RestoreColumnWidth()
		{
			// Widths saved by the ColumnWidthChanged handler are put back here, so a user's resize
			// survives re-sorting. Until the user resizes a column, the defaults of 350 and 400
			// are used.
			_resultView.Columns[0].Width = _iLastWidthName;
			_resultView.Columns[1].Width = _iLastWidthPath;
		}

		///<summary>Opens the signature of the selected blocked step in.</summary>
		public void OpenSignature()
		{
			// When no row is selected, nothing happens, so a double click on empty space does not
			// close the dialog.
			if (_resultView.SelectedNodes.Count > 0)
			{
				DialogResult = DialogResult.OK;
				Close();

				_bpStepInsViewListener.OpenSignature();
			}
		}

		#endregion

		#region IBPStepInsModelListener Members

		///<summary>Sets this dialog to be enabled or disabled.</summary>
		///<param name="bEnabled">Is this dialog enabled or disabled.</param>
		public void SetEnabled(bool bEnabled)
		{
			// Only the open button is toggled, so the dialog can still be closed while opening is
			// disabled.
			_openButton.Enabled = bEnabled;
		}

		#endregion

		#region Events

		///<summary>Handles the double clicks event.</summary>
		///<param name="sender">The sender of this event.</param>
		///<param name="e">The information for this event.</param>
		private void _resultView_DoubleClick(object sender, EventArgs e)
		{
			OpenSignature();
		}

		///<summary>Handles the open button click event.</summary>
		///<param name="sender">The sender of this event.</param>
		///<param name="e">The information for this event.</param>
		private void _resultView_OpenButtonClick(object sender, EventArgs e)
		{
			OpenSignature();
		}

		///<summary>Handles the selection changed event.</summary>
		///<param name="sender">The sender of this event.</param>
		///<param name="e">The information for this event.</param>
		private void _resultView_SelectionChanged(object sender, EventArgs e)
		{
			// MultiSelect is false, so the count is either 0 or 1 here.
			if (_resultView.SelectedNodes.Count == 1) 
			{
				//get the language model node for the blocked step in
				TreeTableViewNode selectedObjectNode = _resultView.SelectedNodes[0];
				// Every row's model node is expected to be a BPStepInsNode.
				ILanguageModelNode languageModelNode = (_resultView.GetModelNode(selectedObjectNode) as BPStepInsNode).LanguageModelNode;
				_bpStepInsViewListener.NodeSelected(languageModelNode);
			}
			else
			{
				// Passing null tells the listener that nothing is selected.
				_bpStepInsViewListener.NodeSelected(null);
			}
		}

		///<summary>Handles the column width changed event.</summary>
		///<param name="sender">The sender of this event.</param>
		///<param name="e">The information for this event.</param>
		private void _resultView_ColumnWidthChanged(object sender, EventArgs e)
		{
			//minimum width of the BPnameColumn
			if (_resultView.Columns[0].Width < 20)
			{
				_resultView.Columns[0].Width = 20;
			}

			//minimum width of the BPpathColumn
			if (_resultView.Columns[1].Width < 40)
			{
				_resultView.Columns[1].Width = 40;
			}

			// The widths are saved after clamping, so a restore never sets a column below 20 or 40
			// pixels.
			_iLastWidthName = _resultView.Columns[0].Width;
			_iLastWidthPath = _resultView.Columns[1].Width;
		}

		///<summary>Handles the column click event.</summary>
		///<param name="sender">The sender of this event.</param>
		///<param name="e">The information for this event.</param>
		private void _resultView_OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			// The sort can change the column widths, so they are restored right after it.
			_bpStepInsViewListener.Sort(e.Column);

			//column widths are restored, because they may change by the sort operation
			this.RestoreColumnWidth();

			this.Cursor = Cursors.Default;
		}
		
		#endregion

		public void SetTableModel(BPStepInsModel bpStepInsModel)
		{
			_resultView.Model = bpStepInsModel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BPStepInsDialog));
			this._resultView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._closeButton = new System.Windows.Forms.Button();
			this._openButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _resultView
			// 
			this._resultView.AllowColumnReorder = false;
			resources.ApplyResources(this._resultView, "_resultView");
			this._resultView.AutoRestoreSelection = false;
			this._resultView.BackColor = System.Drawing.SystemColors.Window;
			this._resultView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._resultView.DoNotShrinkColumnsAutomatically = false;
			this._resultView.ForceFocusOnClick = false;
			this._resultView.GridLines = true;
			this._resultView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._resultView.ImmediateEdit = false;
			this._resultView.Indent = 20;
			this._resultView.KeepColumnWidthsAdjusted = true;
			this._resultView.Model = null;
			this._resultView.MultiSelect = false;
			this._resultView.Name = "_resultView";
			this._resultView.NoSearchStrings = false;
			this._resultView.OnlyWhenFocused = false;
			this._resultView.OpenEditOnDblClk = false;
			this._resultView.ReadOnly = true;
			this._resultView.Scrollable = true;
			this._resultView.ShowLines = false;
			this._resultView.ShowPlusMinus = true;
			this._resultView.ShowRootLines = false;
			this._resultView.ToggleOnDblClk = false;
			this._resultView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this._resultView_OnColumnClick);
			this._resultView.SelectionChanged += new System.EventHandler(this._resultView_SelectionChanged);
			this._resultView.ColumnWidthChanged += new System.EventHandler(this._resultView_ColumnWidthChanged);
			this._resultView.DoubleClick += new System.EventHandler(this._resultView_DoubleClick);
			// 
			// _closeButton
			// 
			resources.ApplyResources(this._closeButton, "_closeButton");
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// _openButton
			// 
			resources.ApplyResources(this._openButton, "_openButton");
			this._openButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._openButton.Name = "_openButton";
			this._openButton.UseVisualStyleBackColor = true;
			this._openButton.Click += new System.EventHandler(this._resultView_OpenButtonClick);
			// 
			// BPStepInsDialog
			// 
			this.AcceptButton = this._openButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._openButton);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._resultView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BPStepInsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
