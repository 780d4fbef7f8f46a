/*
 * A tab page of CFC editor options for general, view, print and monitoring settings. OnLoad copies
 * the stored options into the controls, and OptionEditor.Save calls Save to write them back. The
 * font and the line colors differ: they are written to the options at once, when their dialogs
 * close with OK. The three check-box options are written only if the user changed them after
 * loading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CFCEditor
{
	#region class OptionControl
	/// <summary>
	/// Options for CFC Graphical Editors
	/// </summary>
	public partial class OptionControl : UserControl
	{
		/// <summary>
		/// The touched flags are set by the CheckedChanged handlers. Save writes a check-box option
		/// back only when its flag is set.
		/// </summary>
		bool _bAutoConnectTouched;
		bool _bDisplayGridTouched;
		bool _bShowBoxIconTouched;
		/// <summary>
		/// Stays null until the line-color dialog closes with OK, and SaveColors writes it only
		/// when it is not null.
		/// </summary>
		LDictionary<TypeClass, Color> _types;

		/// <summary>
		/// Constructor of option control
		/// </summary>
		public OptionControl()
		{
			InitializeComponent();
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_displayGridPointsCheckBox.CheckedChanged += _displayGridPointsCheckBox_CheckedChanged;

			// General
			int iAutoConnect = OptionsHelper.AutoConnect;
			// An AutoConnect value of 2 means disabled, and any other stored value shows as
			// enabled. Save writes back only 1 or 2.
			if(iAutoConnect == 2)
				_enableAutoConnectCheckBox.Checked = false;
			else 	// iAutoConnect != 2
				_enableAutoConnectCheckBox.Checked = true;
			_displayGridPointsCheckBox.Checked = OptionsHelper.DisplayGrid;
			_showBoxIconCheckBox.Checked = OptionsHelper.ShowBoxIcon;

			// The order of the items matters: index 0 is poster and index 1 is page.
			// PrintFitMethod is stored and restored as that index.
			_fitMethodIconComboBox.Items.Add(
				new IconComboBoxItem(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintPoster"),
				APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.CFCEditor.Resources.PrintPoster.ico"),
				null));

			_fitMethodIconComboBox.Items.Add(
				new IconComboBoxItem(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PrintPage"),
				APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.CFCEditor.Resources.PrintPage.ico"),
				null));

			_fitMethodIconComboBox.SelectedIndex = OptionsHelper.PrintFitMethod;
			decimal parsedValue;
			// PrintScale is stored as a fraction and shown as a percentage, so 1.25 becomes 125.
			// If the text does not parse, 100 is used. A result outside the 20–200 range makes
			// NumericUpDown throw.
			_numericScale.Value = (decimal.TryParse(OptionsHelper.PrintScale.ToString(), out parsedValue) ? ((int)Math.Round(parsedValue * 100)) : 100);

			// Together with OnNumericScaleKeyDown, this stops keyboard entry. The scale then
			// changes only through the spin buttons, in steps of 5.
			_numericScale.KeyDown += new KeyEventHandler(OnNumericScaleKeyDown);

			// View
			_fontButton.Font = CombineFont(OptionsHelper.Font, OptionsHelper.FontSize, FontStyle.Regular);

			// The values must fit the designer ranges, which are 1–20 digits and 0–80 characters.
			// Otherwise setting Value throws.
			this._numericUpDownDigits.Value = OptionsHelper.MonitoringFloatPrecision;
			this._numericUpDownStringLength.Value = OptionsHelper.MonitoringStringLength;

			// Setting Checked above raises CheckedChanged and sets the touched flags. They are
			// reset here so that only changes made by the user count.
			_bAutoConnectTouched = false;
			_bDisplayGridTouched = false;
			_bShowBoxIconTouched = false;
		}


		/// <summary>
		/// Removes the handlers that OnLoad added by hand. The designer-wired handlers stay
		/// attached.
		/// </summary>
		protected override void DestroyHandle()
		{
			_numericScale.KeyDown -= new KeyEventHandler(OnNumericScaleKeyDown);
			_displayGridPointsCheckBox.CheckedChanged -= _displayGridPointsCheckBox_CheckedChanged;
			base.DestroyHandle();
		}


		private void OnNumericScaleKeyDown(object sender, KeyEventArgs e)
		{
			e.SuppressKeyPress = true;
		}


		/// <summary>
		/// The scale goes back as a fraction: 125 / 100M gives 1.25, which parses to the float
		/// 1.25. If parsing fails, the old PrintScale is kept.
		/// </summary>
		internal void Save()
		{
			if(_bAutoConnectTouched)
				OptionsHelper.AutoConnect = _enableAutoConnectCheckBox.Checked ? 1 : 2;
			if(_bDisplayGridTouched)
				OptionsHelper.DisplayGrid = _displayGridPointsCheckBox.Checked;
			if(_bShowBoxIconTouched)
				OptionsHelper.ShowBoxIcon = _showBoxIconCheckBox.Checked;

			// The colors were already written when the dialog closed with OK, so this writes the
			// same dictionary again.
			SaveColors();

			OptionsHelper.PrintFitMethod = _fitMethodIconComboBox.SelectedIndex;

			float parsedValue;
			if(float.TryParse((_numericScale.Value / 100M).ToString(), out parsedValue))
				OptionsHelper.PrintScale = parsedValue;

			OptionsHelper.MonitoringFloatPrecision = (int)this._numericUpDownDigits.Value;
			OptionsHelper.MonitoringStringLength = (int)this._numericUpDownStringLength.Value;
		}

		void SaveColors()
		{
			if(_types != null)
				OptionsHelper.LineColors = _types;
		}

		private void _enableAutoConnectCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bAutoConnectTouched = true;
		}

		private void _displayGridPointsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bDisplayGridTouched = true;
		}

		Font CombineFont(string stFontName, float fFontSize, FontStyle fontStyle)
		{
			return new Font(stFontName, fFontSize, fontStyle);
		}

		void SplitFont(Font font, out string stFontName, out float fFontSize, out FontStyle fontStyle)
		{
			stFontName = font.Name;
			fFontSize = font.Size;
			fontStyle = font.Style;
		}

		/// <summary>
		/// The font is written to the options as soon as the dialog closes with OK, not in Save.
		/// Only the name and size are kept, and the chosen style is dropped in favour of Regular. A
		/// family without a Regular style is rejected with an error, and nothing changes.
		/// </summary>
		private void _fontButton_Click(object sender, EventArgs e)
		{
			string fontName = OptionsHelper.Font;
			float fontSize = OptionsHelper.FontSize;
			FontStyle fontStyle = FontStyle.Regular;
			_fontDialog.Font = CombineFont(fontName, fontSize, fontStyle);
			if(_fontDialog.ShowDialog(this) == DialogResult.OK)
			{
				SplitFont(_fontDialog.Font, out fontName, out fontSize, out fontStyle);
				if(!_fontDialog.Font.FontFamily.IsStyleAvailable(FontStyle.Regular))
				{
					// Show error message.
					string resultString = String.Format(Strings.WrongFont, fontName);
					APEnvironment.Engine.MessageService.Error(resultString);
					return;
				}
				OptionsHelper.Font = fontName;
				OptionsHelper.FontSize = fontSize;
				_fontButton.Font = CombineFont(fontName, fontSize, FontStyle.Regular);
			}
		}
		#region show box icon check box
		private void _showBoxIconCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			_bShowBoxIconTouched = true;
		}
		#endregion

		#region _btnEditLineColors_click + EditLineColorsDialog
		/// <summary>
		/// The dialog starts from the stored colors. On OK, the result is kept in _types and
		/// written to the options at once.
		/// </summary>
		private void _btnEditLineColors_Click(object sender, EventArgs e)
		{
			EditLineColorsDialog dlg = new EditLineColorsDialog();
			dlg.Initialize(OptionsHelper.LineColors);
			if(dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				_types = dlg.GetDefinedColors();
				SaveColors();
			}
		}
		#endregion
	}
	#endregion
}
