/*
 * Edits the library build options of a BuildOptionsProvider: title, company, version, default
 * namespace and a code-generation flag. Provider must be assigned before Reload or any user edit,
 * because both dereference it. Reload copies provider values into the controls under a guard flag
 * so that the change handlers do not write them straight back. After that, each edit is pushed to
 * the provider at once. The version text is parsed on every change, and a parse error is shown on
 * the ErrorProvider and blocks the update. GetError lets a host find that error and focus the
 * failing box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        public class BuildControl : System.Windows.Forms.UserControl
        {
            public BuildControl()
            {
                // This call is required by the Windows.Forms Designer.
                InitializeComponent();
            }

            /// <summary>
            /// Only the version box is checked; when it carries an error, the message and the box
            /// go into the ref parameters and true is returned, otherwise both parameters are left
            /// unchanged.
            /// </summary>
            public bool GetError(ref string stMessage, ref Control failedControl)
            {
                string stError = _errorProvider.GetError(_versionTextBox);
                if ((stError != null) && (stError.Length > 0))
                {
                    stMessage = stError;
                    failedControl = _versionTextBox;
                    return true;
                }

                return false;
            }

            private BuildOptionsProvider _provider;
            public BuildOptionsProvider Provider
            {
                set { _provider = value; }
                get { return _provider; }
            }


            /// <summary>
            /// True only while Reload runs, so the TextChanged and CheckedChanged events raised by
            /// filling the controls are ignored.
            /// </summary>
            bool _bDuringReload;
            public void Reload()
            {
                try
                {
                    _bDuringReload = true;
                    _titleTextBox.Text = _provider.LibTitle;
                    _companyTextBox.Text = _provider.LibCompany;
                    _versionTextBox.Text = _provider.LibVersion;
                    _defaultNamespaceTextBox.Text = _provider.LibNamespace;
                    _checkBoxCalcActiveTransOnly.Checked = _provider.CalcActiveTransOnly;

                    // The SFC library group is hidden here but never made visible again by this
                    // method.
                    if (Common.UseSimpleLibraryHandling)
                        _groupBoxSFCLibrary.Visible = false;
                }
                finally
                {
                    // Reset in finally so a provider getter that throws does not leave every later
                    // edit ignored.
                    _bDuringReload = false;
                }
            }

            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

            private void OnTextChanged(object sender, EventArgs e)
            {
                if (!_bDuringReload)
                {
                    if (sender == _titleTextBox)
                        _provider.LibTitle = _titleTextBox.Text;
                    else if (sender == _companyTextBox)
                        _provider.LibCompany = _companyTextBox.Text;
                    else if (sender == _versionTextBox)
                    {
                        PELTELOR.ElreVia.ProjectInfoObject.IVersion version = null;
                        try
                        {
                            version = Common.StringToVersion(_versionTextBox.Text);
                            _errorProvider.SetError(_versionTextBox, null);
                        }
                        catch (Exception ex)
                        {
                            // The parser's message becomes the box's error and the return skips
                            // the provider update, so the provider keeps its last accepted
                            // version.
                            _errorProvider.SetError(_versionTextBox, ex.Message);
                            return;
                        }
                        // The provider receives version.ToString(), not the raw text, so what is
                        // stored may differ in form from what was typed.
                        _provider.LibVersion = version.ToString();
                    }
                    else if (sender == _defaultNamespaceTextBox)
                        _provider.LibNamespace = _defaultNamespaceTextBox.Text;
                }
            }

            private void OnCheckedChanged(object sender, EventArgs e)
            {
                if (!_bDuringReload)
                {
                    if (sender == _checkBoxCalcActiveTransOnly)
                        _provider.CalcActiveTransOnly = _checkBoxCalcActiveTransOnly.Checked;
                }
            }

            /// <summary>
            /// Required designer variable.
            /// </summary>
            private System.ComponentModel.IContainer components;

            #region Component Designer generated code
            /// <summary>
            /// Required method for Designer support - do not modify
            /// the contents of this method with the code editor.
            /// </summary>
            private void InitializeComponent()
            {
                this.components = new System.ComponentModel.Container();
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BuildControl));
                this._groupBoxSFCLibrary = new System.Windows.Forms.GroupBox();
                this._companyTextBox = new System.Windows.Forms.TextBox();
                this._titleTextBox = new System.Windows.Forms.TextBox();
                this._defaultNamespaceLabel = new System.Windows.Forms.Label();
                this._versionTextBox = new System.Windows.Forms.TextBox();
                this._versionLabel = new System.Windows.Forms.Label();
                this._defaultNamespaceTextBox = new System.Windows.Forms.TextBox();
                this._titleLabel = new System.Windows.Forms.Label();
                this._companyLabel = new System.Windows.Forms.Label();
                this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
                this._groupBoxCodeGeneration = new System.Windows.Forms.GroupBox();
                this._checkBoxCalcActiveTransOnly = new System.Windows.Forms.CheckBox();
                ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
                _groupBoxSFCLibrary.SuspendLayout();
                _groupBoxCodeGeneration.SuspendLayout();
                this.SuspendLayout();
                // 
                // _errorProvider
                // 
                this._errorProvider.ContainerControl = this;
                // 
                // _groupBoxSFCLibrary
                // 
                resources.ApplyResources(this._groupBoxSFCLibrary, "_groupBoxSFCLibrary");
                this._groupBoxSFCLibrary.Controls.Add(this._companyTextBox);
                this._groupBoxSFCLibrary.Controls.Add(this._titleTextBox);
                this._groupBoxSFCLibrary.Controls.Add(this._defaultNamespaceLabel);
                this._groupBoxSFCLibrary.Controls.Add(this._versionTextBox);
                this._groupBoxSFCLibrary.Controls.Add(this._versionLabel);
                this._groupBoxSFCLibrary.Controls.Add(this._defaultNamespaceTextBox);
                this._groupBoxSFCLibrary.Controls.Add(this._titleLabel);
                this._groupBoxSFCLibrary.Controls.Add(this._companyLabel);
                this._groupBoxSFCLibrary.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this._groupBoxSFCLibrary.Name = "_groupBoxSFCLibrary";
                this._groupBoxSFCLibrary.TabStop = false;
                // 
                // _companyTextBox
                // 
                resources.ApplyResources(this._companyTextBox, "_companyTextBox");
                this._companyTextBox.Name = "_companyTextBox";
                this._companyTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
                // 
                // _titleTextBox
                // 
                resources.ApplyResources(this._titleTextBox, "_titleTextBox");
                this._titleTextBox.Name = "_titleTextBox";
                this._titleTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
                // 
                // _defaultNamespaceLabel
                // 
                this._defaultNamespaceLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
                resources.ApplyResources(this._defaultNamespaceLabel, "_defaultNamespaceLabel");
                this._defaultNamespaceLabel.Name = "_defaultNamespaceLabel";
                // 
                // _versionTextBox
                // 
                resources.ApplyResources(this._versionTextBox, "_versionTextBox");
                this._versionTextBox.Name = "_versionTextBox";
                this._versionTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
                // 
                // _versionLabel
                // 
                this._versionLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
                resources.ApplyResources(this._versionLabel, "_versionLabel");
                this._versionLabel.Name = "_versionLabel";
                // 
                // _defaultNamespaceTextBox
                // 
                resources.ApplyResources(this._defaultNamespaceTextBox, "_defaultNamespaceTextBox");
                this._defaultNamespaceTextBox.Name = "_defaultNamespaceTextBox";
                this._defaultNamespaceTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
                // 
                // _titleLabel
                // 
                this._titleLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
                resources.ApplyResources(this._titleLabel, "_titleLabel");
                this._titleLabel.Name = "_titleLabel";
                // 
                // _companyLabel
                // 
                this._companyLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
                resources.ApplyResources(this._companyLabel, "_companyLabel");
                this._companyLabel.Name = "_companyLabel";
                // 
                // _groupBoxCodeGeneration
                // 
                resources.ApplyResources(this._groupBoxCodeGeneration, "_groupBoxCodeGeneration");
                this._groupBoxCodeGeneration.Controls.Add(this._checkBoxCalcActiveTransOnly);
                this._groupBoxCodeGeneration.FlatStyle = System.Windows.Forms.FlatStyle.System;
                this._groupBoxCodeGeneration.Name = "_groupBoxCodeGeneration";
                this._groupBoxCodeGeneration.TabStop = false;
                // 
                // _checkBoxCalcActiveTransOnly
                // 
                resources.ApplyResources(this._checkBoxCalcActiveTransOnly, "_checkBoxCalcActiveTransOnly");
                this._checkBoxCalcActiveTransOnly.Name = "_checkBoxCalcActiveTransOnly";
                this._checkBoxCalcActiveTransOnly.CheckedChanged += new System.EventHandler(this.OnCheckedChanged);
                // 
                // BuildControl
                // 
                this.Controls.Add(this._groupBoxCodeGeneration);
                this.Controls.Add(this._groupBoxSFCLibrary);
                this.Name = "BuildControl";
                resources.ApplyResources(this, "$this");
                ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
                _groupBoxSFCLibrary.ResumeLayout(false);
                _groupBoxSFCLibrary.PerformLayout();
                _groupBoxCodeGeneration.ResumeLayout(false);
                this.ResumeLayout(false);

            }
            #endregion

            private System.Windows.Forms.ErrorProvider _errorProvider;
            private System.Windows.Forms.GroupBox _groupBoxSFCLibrary;
            private System.Windows.Forms.TextBox _companyTextBox;
            private System.Windows.Forms.TextBox _titleTextBox;
            private System.Windows.Forms.Label _defaultNamespaceLabel;
            private System.Windows.Forms.TextBox _versionTextBox;
            private System.Windows.Forms.Label _versionLabel;
            private System.Windows.Forms.TextBox _defaultNamespaceTextBox;
            private System.Windows.Forms.Label _titleLabel;
            private System.Windows.Forms.Label _companyLabel;
            private System.Windows.Forms.CheckBox _checkBoxCalcActiveTransOnly;
            private System.Windows.Forms.GroupBox _groupBoxCodeGeneration;
        }

        /// <summary>
        /// Storage behind BuildControl; each property is read by Reload and written by the change
        /// handlers.
        /// </summary>
        public abstract class BuildOptionsProvider
        {
            public abstract string LibTitle { get; set; }

            public abstract string LibCompany { get; set; }

            public abstract string LibVersion { get; set; }

            public abstract string LibNamespace { get; set; }

            public abstract bool CalcActiveTransOnly { get; set; }
        }
    }
}
