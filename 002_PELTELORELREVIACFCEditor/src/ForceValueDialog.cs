/*
 * Lets the user either enter a value to prepare for an expression or choose to remove an existing
 * preparation, then reports the choice back through ForcedValue and RemovePreparation. Initialize
 * must run before the form is shown, because OnLoad fills the read-only fields and picks the
 * editor from the stored expression, type and current value. OnLoad shows either a combo box of
 * enum literals, read from the application's global scope, or a plain text box. OnOKClick checks
 * the entry with the monitoring utilities and the IEC converter. If that fails, it tries one
 * reinterpretation based on the type class before showing an error and keeping the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Dialog window for the online "force value"
	/// </summary>
	public class ForceValueDialog : System.Windows.Forms.Form
	{
		#region Member
		/// <summary>
		/// The expression that should be forced
		/// </summary>
		private string _stExpression;

		/// <summary>
		/// type of the expression
		/// </summary>
		private IType _type;
		
		/// <summary>
		/// The value that is forced currently
		/// </summary>
		private string _stForcedValue;
		
		/// <summary>
		/// Is the type of the expression enum
		/// </summary>
		private bool _bIsEnum;
		
		/// <summary>
		/// The current application
		/// </summary>
		private Guid _application;
		#endregion
		
		/// <summary>
		/// Create a new dialog window
		/// </summary>
		public ForceValueDialog()
		{
			// The two value editors are created here but not put in any container; OnLoad adds
			// exactly one of them to _panelPrepareValue. Both must exist because OnOKClick and its
			// error path read the text box and the combo box on several branches.
			InitializeComponent();
			_prepareValueComboBox = new ComboBox();
			_prepareValueTextBox = new TextBox();
		}

		/// <summary>
		/// Initialize the window with arguments given from the CFC editor
		/// </summary>
		/// <param name="stExpression">The expression that should be forced</param>
		/// <param name="type">The type of the expression</param>
		/// <param name="forcedValue">The value that is forced currently</param>
		/// <param name="application">The current application</param>
		public void Initialize(string stExpression, IType type, string forcedValue, Guid application)
		{
			// forcedValue is deliberately not checked; null only leaves the text box empty.
			if (stExpression == null)
				throw new ArgumentNullException("stExpression");
			if (type == null)
				throw new ArgumentNullException("type");

			_stExpression = stExpression;
			_type = type;
			_application = application;
			_stForcedValue = forcedValue;
			// This is only a first guess: OnLoad clears _bIsEnum when the literals cannot be
			// loaded, and from then on every later branch treats the entry as plain text.
			_bIsEnum = _type.Class == TypeClass.Enum;
		}

		/// <summary>
		/// Eventhandler for the loading of the window
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="e">The EventArgs</param>
		void OnLoad(Object sender, EventArgs e)
		{
			_expressionTextBox.Text = _stExpression;
			_typeTextBox.Text = _type == null ? "?" : _type.ToString();
            
			// The combo box is used only for an enum whose literals were loaded; otherwise the
			// text box is used and starts with the currently forced value.
			if (_bIsEnum &&
				LoadEnumValuesToComboBoxControl(_prepareValueComboBox, _type, _application))
			{
				_panelPrepareValue.Controls.Add(_prepareValueComboBox);
				// The first literal is preselected, and DropDown style still lets the user type
				// free text, such as a number that OnOKClick checks against the enum's base type.
				_prepareValueComboBox.SelectedItem = _prepareValueComboBox.Items[0];
				_prepareValueComboBox.DropDownStyle = ComboBoxStyle.DropDown;
				_prepareValueComboBox.Width = _panelPrepareValue.Width;
			}
			else
			{
				_panelPrepareValue.Controls.Add(_prepareValueTextBox);
				_prepareValueTextBox.Width = _panelPrepareValue.Width;
				_prepareValueTextBox.Text = _stForcedValue;
				_bIsEnum = false;
			}
			// Preparing a value is the default choice, so OK forces the entry unless the user
			// switches to removal.
			_prepareValueRadioButton.Checked = true;
			
			if(_bIsEnum)
				_prepareValueComboBox.Select();
			else
				_prepareValueTextBox.Select();
		}		
		
		/// <summary>
		/// Loads all the literals from the enumeration type into the combobox control
		/// </summary>
		/// <param name="control">The control to load the literals to</param>
		/// <param name="ctype">The enumeration type that should be represented</param>
		/// <param name="application">The current application</param>
		/// <returns></returns>
		private bool LoadEnumValuesToComboBoxControl(ComboBox control, IType ctype, Guid application)
		{
			// Returns true only when a matching signature was found and its constants were added.
			// Any exception from the language model is swallowed and yields false, which makes
			// OnLoad fall back to the text box.
			if (control != null && ctype != null)
			{
				try
				{
					ILanguageModelManager21 lm = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
					ICompileContext compileContext;
					compileContext = lm.GetCompileContext(application);
					if (compileContext != null)
					{
						IScope scope;
						scope = compileContext.CreateGlobalIScope();
						if (scope != null)
						{
							ISignature sig = null;
							// Types that implement IEnumType2 are looked up by signature id. Other
							// types are looked up by name, and only a unique match is accepted, so
							// zero or several hits leave sig null.
							if (typeof(IEnumType2).IsAssignableFrom(ctype.GetType()))
								sig = scope[((IEnumType2)ctype).SignatureId];
							else
							{
                                ISignature[] sigs = scope.FindSignature(((IEnumType)ctype).Name);
								if (sigs != null && sigs.Length == 1)
									sig = sigs[0];
							}

							if (sig != null)
							{
								// Each constant becomes one item, shown by its OrgName when that
								// is non-empty and by its Name otherwise.
								foreach (IVariable la in sig.Constant)
								{
									if (!String.IsNullOrEmpty(la.OrgName))
										control.Items.Add(la.OrgName);
									else
										control.Items.Add(la.Name);
								}
								return true;
							}
						}
					}
				}
				catch{}
			}
			return false;
		}

        /// <summary>
        /// Eventhandler for when the user clicks the OK button, 
        /// will check and validate the input of the user
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The EventArgs</param>
        void OnOKClick(Object sender, EventArgs e)
        {
            // Only the prepare choice needs validation; the else branch handles removal.
            if (_prepareValueRadioButton.Checked)
            {
                try 
                {
                    // try to convert the user entry using the IConvertFromIEC
					object value;
                    TypeClass typeClass;
                    IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC(); 
                    // When _type is not an ICompiledType, nothing is checked and _stForcedValue
                    // takes the entry as typed.
                    ICompiledType compiledType = _type as ICompiledType;
					// check if it is a array or a struct then dont do validity checking
					if (compiledType != null)
					{
						// For an enum, a numeric entry such as "2" is checked against
						// compiledType.BaseType and converted to raw bytes, while a literal name
						// is checked against the enum type itself. Either way the stored value is
						// the trimmed text.
						if (_bIsEnum && _prepareValueComboBox.Text != null)
						{
							string textBoxInput=_prepareValueComboBox.Text.Trim();
							decimal tryDecimal;
							if (decimal.TryParse(textBoxInput, out tryDecimal))
							{
								APEnvironment.MonitoringUtilities.CheckValidValue(compiledType.BaseType, textBoxInput, _application);
								converter.GetLiteralValue(_prepareValueComboBox.Text.Trim(), out value, out typeClass);
								((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, _type, Guid.Empty, ByteOrder.LittleEndian);
								_stForcedValue = textBoxInput;
							}
							else
								APEnvironment.MonitoringUtilities.CheckValidValue(compiledType, textBoxInput, _application);
								_stForcedValue = textBoxInput;
						}
						else
						{
							// The validity check uses the trimmed text, but the literal conversion
							// and the stored value use the text exactly as typed.
							APEnvironment.MonitoringUtilities.CheckValidValue(compiledType, _prepareValueTextBox.Text.Trim(), _application);
							converter.GetLiteralValue(_prepareValueTextBox.Text, out value, out typeClass);
							((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, _type, Guid.Empty, ByteOrder.LittleEndian);
							_stForcedValue = _prepareValueTextBox.Text;
						}
					}
					else
						_stForcedValue = _bIsEnum ? _prepareValueComboBox.Text : _prepareValueTextBox.Text;
                }
                catch (Exception ex)
                {
                    // Any failure above ends up here. An OverflowException always shows the error;
                    // other exceptions get one retry chosen by the type class.
                    bool bShowError = true;
                    // try to convert the user input to string (quotes will be added automatically)
                    if (!(ex is OverflowException))
                    {
                        // A user-defined type is retried as a quoted STRING literal. The stored
                        // value is the quoted text, or the unquoted combo text when _bIsEnum is
                        // set.
                        if (_type.Class == TypeClass.Userdef)                          
					    {
						    try
						    {
                                IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
                                object value;
                                TypeClass typeClass;
							    if (_bIsEnum)
						        {
							        converter.GetLiteralValue("'" + _prepareValueComboBox.Text + "'", out value, out typeClass);
							        ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, StringType, Guid.Empty, ByteOrder.LittleEndian);
							        _stForcedValue = _prepareValueComboBox.Text;
						        }	
						        else
						        {
							        converter.GetLiteralValue("'" + _prepareValueTextBox.Text + "'", out value, out typeClass);
							        ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, StringType, Guid.Empty, ByteOrder.LittleEndian);
							        _stForcedValue = "'" + _prepareValueTextBox.Text + "'";
						        }
						        bShowError = false;
						    }
						    catch { }
					    }	
					    // try to convert the user input to boolean for 1 or 0
					    else if (_type.Class == TypeClass.Bool && 
						        (_prepareValueTextBox.Text.Trim() == "0" || _prepareValueTextBox.Text.Trim() == "1"))
					    {
						    try
						    {
							    object value;
							    TypeClass typeClass;
							    IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
							    // The entry "1" becomes TRUE and "0" becomes FALSE, and the
							    // keyword, not the digit, is stored as the forced value.
							    converter.GetLiteralValue(_prepareValueTextBox.Text.Trim() == "1" ? "TRUE" : "FALSE", out value, out typeClass);
							    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, BoolType, Guid.Empty, ByteOrder.LittleEndian);
							    _stForcedValue = _prepareValueTextBox.Text.Trim() == "1" ? "TRUE" : "FALSE";
							    bShowError = false;
						    }
						    catch {}
					    }
					    // if string contains no single quote then enclose it in the quotes
					    else if (_type.Class == TypeClass.String &&	_prepareValueTextBox.Text.IndexOf('\'') == -1)
					    {
						    // A STRING entry without apostrophes is wrapped in quotes, so abc is
						    // converted and stored as 'abc'.
						    try
						    {
                                IConverterFromIEC converter = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterFromIEC();
                                object value;
                                TypeClass typeClass;
							    converter.GetLiteralValue("'" + _prepareValueTextBox.Text + "'", out value, out typeClass);
							    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, StringType, Guid.Empty, ByteOrder.LittleEndian);
							    _stForcedValue = "'" + _prepareValueTextBox.Text + "'";
							    bShowError = false;
						    }
						    catch{}
					    }
                    }
                    // When no retry succeeded, the error is reported and DialogResult None keeps
                    // the form open. The return skips setting OK and closing, and focus goes back
                    // to the active editor for correction.
                    if (bShowError)
                    {
                        string stMessage;
                        if (_bIsEnum && _prepareValueComboBox.Text != null)
                        {
                            stMessage = String.Format(Strings.IncompatibleValue, _prepareValueComboBox.Text, _type.ToString());
                        }
                        else
                        {
                            stMessage = String.Format(Strings.IncompatibleValue, _prepareValueTextBox.Text, _type.ToString());
                        }
                        
                        APEnvironment.Engine.MessageService.Error(stMessage);
                        DialogResult = DialogResult.None;
                        if (_bIsEnum)
                            _prepareValueComboBox.Select();
                        else
                            _prepareValueTextBox.Select();                          
                        return;
                    }
                }
			}
            else
            {
                // A null ForcedValue together with RemovePreparation being true tells the caller
                // to remove the preparation.
                _stForcedValue = null;
            }
            DialogResult = DialogResult.OK;
            this.Close();
		}

		/// <summary>
		/// The STRING type is parsed once on first use and cached in a static field, so all dialog
		/// instances share it.
		/// </summary>
		private static IType _stringType;

		/// <summary>
		/// Gets a IType: STRING 
		/// </summary>
		private static IType StringType
		{
			get 
			{
				if (_stringType == null)
				{
					IScanner sc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("STRING", false, false, false, false);
					IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(sc);
					_stringType = parser.ParseTypeDeclaration();
				}
				return _stringType;
			}
		}

		/// <summary>
		/// The BOOL type is cached the same way as StringType and is used only by the 0/1 retry.
		/// </summary>
		private static IType _boolType;
		
		/// <summary>
		/// Gets a IType: BOOL 
		/// </summary>
		private static IType BoolType
		{
			get 
			{
				if (_boolType == null)
				{
					IScanner sc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("BOOL", false, false, false, false);
					IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(sc);
					_boolType = parser.ParseTypeDeclaration();
				}
				return _boolType;
			}
		}
	
		/// <summary>
		/// The value that the user wants to force
		/// </summary>
		public string ForcedValue
		{
			get
			{
				return _stForcedValue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [remove preparation].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [remove preparation]; otherwise, <c>false</c>.
		/// </value>
		public bool RemovePreparation
		{
			get
			{
				// Reads the radio button directly, so the value matches the choice the user made
				// when OK was accepted.
				return _removePreparationRadioButton.Checked;
			}
		}

		/// <see cref="Form.Dispose(Boolean)"/>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; child controls are disposed through
			// the base form.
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
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ForceValueDialog));
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOK = new System.Windows.Forms.Button();
			this._typeTextBox = new System.Windows.Forms.TextBox();
			this._typeLabel = new System.Windows.Forms.Label();
			this._expressionTextBox = new System.Windows.Forms.TextBox();
			this._expressionLabel = new System.Windows.Forms.Label();
			this._groupBox = new System.Windows.Forms.GroupBox();
			this._removePreparationRadioButton = new System.Windows.Forms.RadioButton();
			this._prepareValueRadioButton = new System.Windows.Forms.RadioButton();
			this._panelPrepareValue = new System.Windows.Forms.Panel();
			this._groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.Name = "_btnOK";
			this._btnOK.UseVisualStyleBackColor = true;
			this._btnOK.Click += new System.EventHandler(this.OnOKClick);
			// 
			// _typeTextBox
			// 
			resources.ApplyResources(this._typeTextBox, "_typeTextBox");
			this._typeTextBox.Name = "_typeTextBox";
			this._typeTextBox.ReadOnly = true;
			// 
			// _typeLabel
			// 
			resources.ApplyResources(this._typeLabel, "_typeLabel");
			this._typeLabel.Name = "_typeLabel";
			// 
			// _expressionTextBox
			// 
			resources.ApplyResources(this._expressionTextBox, "_expressionTextBox");
			this._expressionTextBox.Name = "_expressionTextBox";
			this._expressionTextBox.ReadOnly = true;
			// 
			// _expressionLabel
			// 
			resources.ApplyResources(this._expressionLabel, "_expressionLabel");
			this._expressionLabel.Name = "_expressionLabel";
			// 
			// _groupBox
			// 
			this._groupBox.Controls.Add(this._removePreparationRadioButton);
			this._groupBox.Controls.Add(this._prepareValueRadioButton);
			this._groupBox.Controls.Add(this._panelPrepareValue);
			resources.ApplyResources(this._groupBox, "_groupBox");
			this._groupBox.Name = "_groupBox";
			this._groupBox.TabStop = false;
			// 
			// _removePreparationRadioButton
			// 
			resources.ApplyResources(this._removePreparationRadioButton, "_removePreparationRadioButton");
			this._removePreparationRadioButton.Name = "_removePreparationRadioButton";
			// 
			// _prepareValueRadioButton
			// 
			resources.ApplyResources(this._prepareValueRadioButton, "_prepareValueRadioButton");
			this._prepareValueRadioButton.Name = "_prepareValueRadioButton";
			// 
			// _panelPrepareValue
			// 
			resources.ApplyResources(this._panelPrepareValue, "_panelPrepareValue");
			this._panelPrepareValue.Name = "_panelPrepareValue";
			// 
			// ForceValueDialog
			// 
			this.AcceptButton = this._btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._groupBox);
			this.Controls.Add(this._typeTextBox);
			this.Controls.Add(this._typeLabel);
			this.Controls.Add(this._expressionTextBox);
			this.Controls.Add(this._expressionLabel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ForceValueDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			this._groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private System.ComponentModel.IContainer components;
		private Button _btnCancel;
		private Button _btnOK;
		private TextBox _typeTextBox;
		private Label _typeLabel;
		private TextBox _expressionTextBox;
		private Label _expressionLabel;
		private GroupBox _groupBox;
		private RadioButton _removePreparationRadioButton;
		private RadioButton _prepareValueRadioButton;
		private Panel _panelPrepareValue;
		/// <summary>
		/// Unlike the designer fields above, these two editors are created in the constructor and
		/// added to the panel at load time.
		/// </summary>
		private TextBox _prepareValueTextBox;
		private ComboBox _prepareValueComboBox;
	}
}
