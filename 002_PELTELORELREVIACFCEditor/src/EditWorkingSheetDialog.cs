/*
 * Modal dialog that edits the working sheet's size mode, width and height, and optionally moves
 * its content by an X/Y offset. Initialize fills the controls from the current values, and the
 * checked states drive which inputs UpdateControlStates enables. After OK, the caller reads
 * ExplicitDimensions, CanvasWidth, CanvasHeight, XOffset and YOffset. The OK handler checks the
 * numbers and whether the moved content still fits, and keeps the dialog open when a check fails.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CFCEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_edit_working_sheet.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Edit_Working_Sheet.htm")]
	public class EditWorkingSheetDialog : System.Windows.Forms.Form
	{
		public EditWorkingSheetDialog()
			:
			base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Both offsets start at zero on each call; the bounding rectangle is kept only for the fit
		/// check in the OK handler.
		/// </summary>
		internal void Initialize(bool bExplicitDimensions, int nWidth, int nHeight, System.Drawing.Rectangle boundingRectangle)
		{
				_nInitialWidth = nWidth;
				_nInitialHeight = nHeight;
				_explicitDimensionsRadioButton.Checked = bExplicitDimensions;
				_implicitDimensionsRadioButton.Checked = !bExplicitDimensions;
				_widthTextBox.Text = nWidth.ToString();
				_heightTextBox.Text = nHeight.ToString();
				_xOffsetTextBox.Text = "0";
				_yOffsetTextBox.Text = "0";
				_boundingRectangle = boundingRectangle;
		}

		internal bool ExplicitDimensions
		{
			get
			{
				return _explicitDimensionsRadioButton.Checked;
			}
		}

		/// <summary>
		/// Parses the text as typed, so non-numeric text throws here; the OK handler checks it with
		/// TryParse only when explicit dimensions are selected.
		/// </summary>
		internal int CanvasWidth
		{
			get
			{
				return int.Parse(_widthTextBox.Text);
			}
		}

		internal int CanvasHeight
		{
			get
			{
				return int.Parse(_heightTextBox.Text);
			}
		}

		/// <summary>
		/// Yields 0 whenever the move box is unchecked, whatever the text box holds.
		/// </summary>
		internal int XOffset
		{
			get
			{
				return _moveCheckBox.Checked
					? int.Parse(_xOffsetTextBox.Text)
					: 0;
			}
		}

		internal int YOffset
		{
			get
			{
				return _moveCheckBox.Checked
					? int.Parse(_yOffsetTextBox.Text)
					: 0;
			}
		}

		/// <summary>
		/// Runs after Initialize has set the checked states, so the enabled controls match them on
		/// first display.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			UpdateControlStates();
		}

		/// <summary>
		/// Width and height inputs follow the explicit-dimensions radio button, and offset inputs
		/// follow the move check box.
		/// </summary>
		private void UpdateControlStates()
		{
			_widthLabel1.Enabled = _explicitDimensionsRadioButton.Checked;
			_widthLabel2.Enabled = _explicitDimensionsRadioButton.Checked;
			_widthTextBox.Enabled = _explicitDimensionsRadioButton.Checked;
			_heightLabel1.Enabled = _explicitDimensionsRadioButton.Checked;
			_heightLabel2.Enabled = _explicitDimensionsRadioButton.Checked;
			_heightTextBox.Enabled = _explicitDimensionsRadioButton.Checked;
			_xOffsetLabel1.Enabled = _moveCheckBox.Checked;
			_xOffsetLabel2.Enabled = _moveCheckBox.Checked;
			_xOffsetTextBox.Enabled = _moveCheckBox.Checked;
			_yOffsetLabel1.Enabled = _moveCheckBox.Checked;
			_yOffsetLabel2.Enabled = _moveCheckBox.Checked;
			_yOffsetTextBox.Enabled = _moveCheckBox.Checked;
		}

		private void _explicitDimensionsRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _implicitDimensionsRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _moveCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// The OK button's DialogResult is OK, so every failed check sets DialogResult.None to stop
		/// the form closing and returns early; passing all checks leaves OK in place.
		/// </summary>
		private void _okButton_Click(object sender, System.EventArgs e)
		{
			int nValue;

			Rectangle newDimensions = new Rectangle();
			// Rectangle is a value type, so the offsets below move this local copy and never the
			// stored field.
			Rectangle newCanvasBoundingBox = _boundingRectangle;

			if (_explicitDimensionsRadioButton.Checked)
			{
				if (!(int.TryParse(_widthTextBox.Text, out nValue)))
				{
					APEnvironment.Engine.MessageService.Error(Strings.InvalidWidth);
					_widthTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
				newDimensions.Width = nValue;
				
				if (!(int.TryParse(_heightTextBox.Text, out nValue)))
				{
					APEnvironment.Engine.MessageService.Error(Strings.InvalidHeight);
					_heightTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
				newDimensions.Height = nValue;
			}

			else
			{
				// Implicit mode checks against a 65536 by 65536 area, the largest size the range
				// check allows.
				newDimensions.Width = 65536;
				newDimensions.Height = 65536;
			}

			if (_moveCheckBox.Checked)
			{
				if (!(int.TryParse(_xOffsetTextBox.Text, out nValue)))
				{
					APEnvironment.Engine.MessageService.Error(Strings.InvalidXOffset);
					_xOffsetTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
				// X and Y are parsed and applied one after the other, so a bad Y offset still
				// reports its own error after X has been applied to the local copy.
				newCanvasBoundingBox.Offset(nValue, 0);

				if (!(int.TryParse(_yOffsetTextBox.Text, out nValue)))
				{
					APEnvironment.Engine.MessageService.Error(Strings.InvalidYOffset);
					_yOffsetTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
				newCanvasBoundingBox.Offset(0, nValue);
			}


			// check dimensions
			if (newDimensions.Width <= 0 || newDimensions.Height <= 0 || newDimensions.Width > 65536 || newDimensions.Height > 65536)
			{
				// Width and height must each lie from 1 to 65536 inclusive.
				APEnvironment.Engine.MessageService.Error(Strings.SomeSettingsOutOfRange);
				DialogResult = DialogResult.None;
				return;
			}

			// check movement
			if (newCanvasBoundingBox.X < int.MaxValue && newCanvasBoundingBox.Y < int.MaxValue)
				if (newCanvasBoundingBox.X < 0 || newCanvasBoundingBox.Y < 0 || ! newDimensions.Contains(newCanvasBoundingBox))
				{
					// This check is skipped when either coordinate equals int.MaxValue. Otherwise
					// the moved box needs non-negative X and Y and must lie inside a rectangle of
					// the new size at the origin. For example, with a 200 by 100 sheet, the box
					// (50,20,100,50) moved by (60,0) becomes (110,20,100,50); its right edge of
					// 210 exceeds 200, so this error shows.
					APEnvironment.Engine.MessageService.Error(Strings.SomeSettingsOutOfRange);
					DialogResult = DialogResult.None;
					return;
				}
		}


		/// <summary>
		/// Clean up any resources being used. (From C# Generated Code)
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's component container only on explicit disposal, not from the
			// finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditWorkingSheetDialog));
			this._implicitDimensionsRadioButton = new System.Windows.Forms.RadioButton();
			this._heightLabel2 = new System.Windows.Forms.Label();
			this._widthLabel2 = new System.Windows.Forms.Label();
			this._heightLabel1 = new System.Windows.Forms.Label();
			this._widthLabel1 = new System.Windows.Forms.Label();
			this._heightTextBox = new System.Windows.Forms.TextBox();
			this._widthTextBox = new System.Windows.Forms.TextBox();
			this._explicitDimensionsRadioButton = new System.Windows.Forms.RadioButton();
			this._yOffsetLabel1 = new System.Windows.Forms.Label();
			this._xOffsetLabel1 = new System.Windows.Forms.Label();
			this._yOffsetLabel2 = new System.Windows.Forms.Label();
			this._xOffsetLabel2 = new System.Windows.Forms.Label();
			this._yOffsetTextBox = new System.Windows.Forms.TextBox();
			this._xOffsetTextBox = new System.Windows.Forms.TextBox();
			this._moveCheckBox = new System.Windows.Forms.CheckBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._okButton = new System.Windows.Forms.Button();
			System.Windows.Forms.GroupBox _canvasSizeGroupBox = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.GroupBox _moveContentGroupBox = new System.Windows.Forms.GroupBox();
			System.Windows.Forms.Label _pixelLabel1 = new System.Windows.Forms.Label();
			_canvasSizeGroupBox.SuspendLayout();
			_moveContentGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _canvasSizeGroupBox
			// 
			_canvasSizeGroupBox.Controls.Add(_pixelLabel1);
			_canvasSizeGroupBox.Controls.Add(this._implicitDimensionsRadioButton);
			_canvasSizeGroupBox.Controls.Add(this._heightLabel2);
			_canvasSizeGroupBox.Controls.Add(this._widthLabel2);
			_canvasSizeGroupBox.Controls.Add(this._heightLabel1);
			_canvasSizeGroupBox.Controls.Add(this._widthLabel1);
			_canvasSizeGroupBox.Controls.Add(this._heightTextBox);
			_canvasSizeGroupBox.Controls.Add(this._widthTextBox);
			_canvasSizeGroupBox.Controls.Add(this._explicitDimensionsRadioButton);
			resources.ApplyResources(_canvasSizeGroupBox, "groupBox1");
			_canvasSizeGroupBox.Name = "groupBox1";
			_canvasSizeGroupBox.TabStop = false;
			// 
			// _implicitDimensionsRadioButton
			// 
			resources.ApplyResources(this._implicitDimensionsRadioButton, "_implicitDimensionsRadioButton");
			this._implicitDimensionsRadioButton.Name = "_implicitDimensionsRadioButton";
			this._implicitDimensionsRadioButton.TabStop = true;
			this._implicitDimensionsRadioButton.UseVisualStyleBackColor = true;
			this._implicitDimensionsRadioButton.CheckedChanged += new System.EventHandler(this._implicitDimensionsRadioButton_CheckedChanged);
			// 
			// _heightLabel2
			// 
			resources.ApplyResources(this._heightLabel2, "_heightLabel2");
			this._heightLabel2.Name = "_heightLabel2";
			// 
			// _widthLabel2
			// 
			resources.ApplyResources(this._widthLabel2, "_widthLabel2");
			this._widthLabel2.Name = "_widthLabel2";
			// 
			// _heightLabel1
			// 
			resources.ApplyResources(this._heightLabel1, "_heightLabel1");
			this._heightLabel1.Name = "_heightLabel1";
			// 
			// _widthLabel1
			// 
			resources.ApplyResources(this._widthLabel1, "_widthLabel1");
			this._widthLabel1.Name = "_widthLabel1";
			// 
			// _heightTextBox
			// 
			resources.ApplyResources(this._heightTextBox, "_heightTextBox");
			this._heightTextBox.Name = "_heightTextBox";
			// 
			// _widthTextBox
			// 
			resources.ApplyResources(this._widthTextBox, "_widthTextBox");
			this._widthTextBox.Name = "_widthTextBox";
			// 
			// _explicitDimensionsRadioButton
			// 
			resources.ApplyResources(this._explicitDimensionsRadioButton, "_explicitDimensionsRadioButton");
			this._explicitDimensionsRadioButton.Name = "_explicitDimensionsRadioButton";
			this._explicitDimensionsRadioButton.TabStop = true;
			this._explicitDimensionsRadioButton.UseVisualStyleBackColor = true;
			this._explicitDimensionsRadioButton.CheckedChanged += new System.EventHandler(this._explicitDimensionsRadioButton_CheckedChanged);
			// 
			// _moveContentGroupBox
			// 
			_moveContentGroupBox.Controls.Add(this._yOffsetLabel1);
			_moveContentGroupBox.Controls.Add(this._xOffsetLabel1);
			_moveContentGroupBox.Controls.Add(this._yOffsetLabel2);
			_moveContentGroupBox.Controls.Add(this._xOffsetLabel2);
			_moveContentGroupBox.Controls.Add(this._yOffsetTextBox);
			_moveContentGroupBox.Controls.Add(this._xOffsetTextBox);
			_moveContentGroupBox.Controls.Add(this._moveCheckBox);
			resources.ApplyResources(_moveContentGroupBox, "groupBox2");
			_moveContentGroupBox.Name = "groupBox2";
			_moveContentGroupBox.TabStop = false;
			// 
			// _yOffsetLabel1
			// 
			resources.ApplyResources(this._yOffsetLabel1, "_yOffsetLabel1");
			this._yOffsetLabel1.Name = "_yOffsetLabel1";
			// 
			// _xOffsetLabel1
			// 
			resources.ApplyResources(this._xOffsetLabel1, "_xOffsetLabel1");
			this._xOffsetLabel1.Name = "_xOffsetLabel1";
			// 
			// _yOffsetLabel2
			// 
			resources.ApplyResources(this._yOffsetLabel2, "_yOffsetLabel2");
			this._yOffsetLabel2.Name = "_yOffsetLabel2";
			// 
			// _xOffsetLabel2
			// 
			resources.ApplyResources(this._xOffsetLabel2, "_xOffsetLabel2");
			this._xOffsetLabel2.Name = "_xOffsetLabel2";
			// 
			// _yOffsetTextBox
			// 
			resources.ApplyResources(this._yOffsetTextBox, "_yOffsetTextBox");
			this._yOffsetTextBox.Name = "_yOffsetTextBox";
			// 
			// _xOffsetTextBox
			// 
			resources.ApplyResources(this._xOffsetTextBox, "_xOffsetTextBox");
			this._xOffsetTextBox.Name = "_xOffsetTextBox";
			// 
			// _moveCheckBox
			// 
			resources.ApplyResources(this._moveCheckBox, "_moveCheckBox");
			this._moveCheckBox.Name = "_moveCheckBox";
			this._moveCheckBox.UseVisualStyleBackColor = true;
			this._moveCheckBox.CheckedChanged += new System.EventHandler(this._moveCheckBox_CheckedChanged);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this._okButton_Click);
			// 
			// _pixelLabel1
			// 
			resources.ApplyResources(_pixelLabel1, "label1");
			_pixelLabel1.Name = "label1";
			// 
			// EditWorkingSheetDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(_moveContentGroupBox);
			this.Controls.Add(_canvasSizeGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EditWorkingSheetDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			_canvasSizeGroupBox.ResumeLayout(false);
			_canvasSizeGroupBox.PerformLayout();
			_moveContentGroupBox.ResumeLayout(false);
			_moveContentGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private int _nInitialWidth;
		private int _nInitialHeight;
		/// <summary>
		/// Content bounds passed to Initialize; offsets are applied to a copy of it.
		/// </summary>
		private System.Drawing.Rectangle _boundingRectangle;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.RadioButton _implicitDimensionsRadioButton;
		private System.Windows.Forms.Label _heightLabel2;
		private System.Windows.Forms.Label _widthLabel2;
		private System.Windows.Forms.Label _heightLabel1;
		private System.Windows.Forms.Label _widthLabel1;
		private System.Windows.Forms.TextBox _heightTextBox;
		private System.Windows.Forms.TextBox _widthTextBox;
		private System.Windows.Forms.RadioButton _explicitDimensionsRadioButton;
		private System.Windows.Forms.CheckBox _moveCheckBox;
		private System.Windows.Forms.TextBox _yOffsetTextBox;
		private System.Windows.Forms.TextBox _xOffsetTextBox;
		private System.Windows.Forms.Label _yOffsetLabel1;
		private System.Windows.Forms.Label _xOffsetLabel1;
		private System.Windows.Forms.Label _yOffsetLabel2;
		private System.Windows.Forms.Label _xOffsetLabel2;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
	}
}
