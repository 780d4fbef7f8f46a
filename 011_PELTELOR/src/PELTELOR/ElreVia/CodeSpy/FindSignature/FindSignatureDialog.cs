using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
	/// <summary>
	/// Dialog for finding Signatures in a Language Model
	/// </summary>
	public class FindSignatureDialog : Form, IFindSignatureModelListener
	{
		private int _iLastWidthName = 300;
		private int _iLastWidthPath = 400;

		private IFindSignatureViewListener _findSignatureViewListener;

		private bool _bFromController;

		#region Constructor

		/// <summary>
		/// Create the modeless dialog for the Signature search in a Language Model
		/// </summary>
		/// <param name="startNodes">Collection of LanguageModelNodes where the search should start (one or more nodes, depending on the number of selected nodes within the LMBrowserFromCodeSpy)</param>
		/// <param name="codeSpyController">Interface to the CodeSpyController</param>
		/// <param name="stInitialString">Initial string for the search</param>
		internal FindSignatureDialog(ICollection<ILanguageModelNode> startNodes, ICodeSpyViewListener codeSpyController, string stInitialString)
		{
			InitializeComponent();

			// The controls already exist when the controller receives this dialog as its listener.
			_findSignatureViewListener = new FindSignatureController(this, codeSpyController, startNodes, stInitialString);
		}

		#endregion Constructor

		#region private methods

		/// <summary>
		/// Restore last remembered width of all columns.
		/// </summary>
		private void RestoreColumnWidth()
		{
			_resultView.Columns[0].Width = _iLastWidthName;
			_resultView.Columns[1].Width = _iLastWidthPath;
		}

		#endregion private methods

		#region IFindSignatureModelListener

		/// <summary>
		/// Enable/Disable the button for the Source Editor
		/// </summary>
		/// <param name="eEditorPosition">position of button</param>
		/// <param name="bEnable">During a search it must be false.</param>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable, bool bOpenButtonAsSelect)
		{
			if (eEditorPosition == EEditorPosition.OpenSignature)
			{
				// The button can only be enabled while exactly one result is selected. When it is
				// disabled, its caption goes back to Open.
				if (_resultView.SelectedNodes.Count == 1)
				{
					_openButton.Enabled = bEnable;
					if (bEnable)
					{
						if (bOpenButtonAsSelect)
							_openButton.Text = Strings.Select;
						else
							_openButton.Text = Strings.Open;
					}
					else
						_openButton.Text = Strings.Open;
				}
				else
				{
					_openButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Set input focus.
		/// </summary>
		public void SetFocus(EEditorPosition eEditorPosition)
		{
			if (eEditorPosition == EEditorPosition.SearchString)
			{
				// Puts the caret at the end of the text, so typing adds to an initial string
				// instead of replacing it.
				_findWhatTextBox.Select(_findWhatTextBox.Text.Length, 0);
				_findWhatTextBox.Focus();
				_findWhatTextBox.Select();
			}
		}

		/// <summary>
		/// Show the inital String in the _findWhatTextBox
		/// </summary>
		public void ShowInitialString(string stInitial)
		{
			// While set, TextChanged skips the search, so showing the initial string starts no
			// search. The finally block clears the flag even if setting Text throws.
			_bFromController = true;
			try
			{
				this._findWhatTextBox.Text = stInitial;
			}
			finally
			{
				_bFromController = false;
			}
		}


		/// <summary>
		/// Set a FindResultModel for the TreeTableView
		/// </summary>
		public void SetTableModel(FindResultModel findResultModel)
		{
			this._resultView.Model = findResultModel;
			// Resets the wait cursor set in TextChanged once the new result model arrives.
			this.Cursor = Cursors.Default;
			RestoreColumnWidth();
		}


		/// <summary>
		/// Show the serch result
		/// </summary>
		/// <param name="iCount">Count of the search result</param>
		public void ShowCountMatches(int iCount)
		{
			// For example, a count of 12 gives "12 " plus the FindSignatureCount text and a
			// period.
			this._resultLabel.Text = iCount.ToString() + " " + Strings.FindSignatureCount + ".";
		}

		#endregion IFindSignatureModelListener

		#region event handler factor out

		/// <summary>
		/// Opens the signature. Just calls the controller.
		/// </summary>
		private void OpenSignature()
		{
			// With no selected result, nothing happens and the dialog stays open.
			if (_resultView.SelectedNodes.Count > 0)
			{
				DialogResult = DialogResult.OK; // DialogResult must set before Close()
				this.Close();

				// The dialog is closed with DialogResult OK before the controller opens the
				// signature.
				_findSignatureViewListener.OpenSignature();
			}
		}

		#endregion event handler factor out

		#region event handler

		private void _findWhatTextBox_TextChanged(object sender, EventArgs e)
		{
			//_findWhatTextBox might be initialized by controller.
			//_bFromController is to avoid unecessary search and event calls to the controller.
			if (!_bFromController)
			{
				this.Cursor = Cursors.WaitCursor;
				// Empty text clears the table instead of searching.
				if (this._findWhatTextBox.Text.Length == 0)
					_findSignatureViewListener.ClearTable();
				else
					_findSignatureViewListener.Search(this._findWhatTextBox.Text);
			}
		}

		private void _resultView_DoubleClick(object sender, EventArgs e)
		{
			OpenSignature();
		}

		private void _resultView_OpenButtonClick(object sender, EventArgs e)
		{
			OpenSignature();
		}

		private void _resultView_SelectionChanged(object sender, EventArgs e)
		{
			// Anything but exactly one selected result reports null to the controller.
			if (_resultView.SelectedNodes.Count == 1)
			{
				TreeTableViewNode node = _resultView.SelectedNodes[0];
				ILanguageModelNode lanModelNode = (_resultView.GetModelNode(node) as FindResultSignatureNode).LanguageModelNode;
				_findSignatureViewListener.NodeSelected(lanModelNode);
			}
			else
			{
				_findSignatureViewListener.NodeSelected(null);
			}
		}

		/// <summary>
		/// Enforces minimum widths of 50 for the name column and 100 for the path column. The
		/// stored widths are taken after clamping, so a name column dragged to 30 is remembered as
		/// 50.
		/// </summary>
		private void _resultView_ColumnWidthChanged(object sender, EventArgs e)
		{
			if (_resultView.Columns[0].Width < 50)
				_resultView.Columns[0].Width = 50;
			if (_resultView.Columns[1].Width < 100)
				_resultView.Columns[1].Width = 100;
			
			_iLastWidthName = _resultView.Columns[0].Width;
			_iLastWidthPath = _resultView.Columns[1].Width;
		}

		private void _resultView_OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			this._findSignatureViewListener.Sort(e.Column);
			// The widths remembered in ColumnWidthChanged are put back after sorting, so the
			// user's column sizes survive a re-sort.
			this.RestoreColumnWidth();
			this.Cursor = Cursors.Default;
		}

		#endregion event handler

		#region Dispose & InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindSignatureDialog));
			this._resultView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._resultLabel = new System.Windows.Forms.Label();
			this._closeButton = new System.Windows.Forms.Button();
			this._openButton = new System.Windows.Forms.Button();
			this._findWhatTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _resultView
			// 
			resources.ApplyResources(this._resultView, "_resultView");
			this._resultView.BackColor = System.Drawing.SystemColors.Window;
			this._resultView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._resultView.DoNotShrinkColumnsAutomatically = false;
			this._resultView.ForceFocusOnClick = false;
			this._resultView.GridLines = true;
			this._resultView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._resultView.HideSelection = true;
			this._resultView.ImmediateEdit = false;
			this._resultView.Indent = 20;
			this._resultView.KeepColumnWidthsAdjusted = true;
			this._resultView.Model = null;
			this._resultView.MultiSelect = false;
			this._resultView.Name = "_resultView";
			this._resultView.OpenEditOnDblClk = false;
			this._resultView.ReadOnly = true;
			this._resultView.Scrollable = true;
			this._resultView.ShowLines = false;
			this._resultView.ShowPlusMinus = true;
			this._resultView.ShowRootLines = false;
			this._resultView.ColumnWidthChanged += new System.EventHandler(this._resultView_ColumnWidthChanged);
			this._resultView.SelectionChanged += new System.EventHandler(this._resultView_SelectionChanged);
			this._resultView.DoubleClick += new System.EventHandler(this._resultView_DoubleClick);
			this._resultView.ColumnClick += new ColumnClickEventHandler(this._resultView_OnColumnClick);
			// 
			// _resultLabel
			// 
			resources.ApplyResources(this._resultLabel, "_resultLabel");
			this._resultLabel.Name = "_resultLabel";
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
			// _findWhatTextBox
			// 
			resources.ApplyResources(this._findWhatTextBox, "_findWhatTextBox");
			this._findWhatTextBox.Name = "_findWhatTextBox";
			this._findWhatTextBox.TextChanged += new System.EventHandler(this._findWhatTextBox_TextChanged);
			// 
			// FindSignatureDialog
			// 
			this.AcceptButton = this._openButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add(this._findWhatTextBox);
			this.Controls.Add(this._openButton);
			this.Controls.Add(this._closeButton);
			this.Controls.Add(this._resultView);
			this.Controls.Add(this._resultLabel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindSignatureDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// TreeTableView for the found signatures.
		/// </summary>
		private TreeTableView _resultView;
		private Label _resultLabel;
		private Button _closeButton;
		private Button _openButton;
		private TextBox _findWhatTextBox;
		#endregion Dispose & InitializeComponent
	}
}
