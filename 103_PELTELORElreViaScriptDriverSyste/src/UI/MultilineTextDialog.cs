/*
 * Shows a dialog with a message label above a multi-line editor, OK and Cancel buttons, and
 * buttons that load the editor text from a file or save it to one. Callers set the prompt through
 * Message and exchange the edited text through UserString. Both file buttons restore and store
 * their dialog settings under one shared key, so a choice made in one carries over to the other.
 * Failures while reading or writing are shown as error messages instead of being thrown to the
 * caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    /// <summary>
    /// Function dialog returns text from script function input multiline textbox
    /// </summary>
    public class MultilineTextDialog : Form
    {
        /// <summary>
        /// The single state key used by both the open and the save dialog, so they share the
        /// remembered settings.
        /// </summary>
        private static readonly Guid FILE_DIALOG_STATE_GUID = new Guid("{6D28AC6B-8B34-4544-A992-1DA1B0E7DC09}");

        private IContainer components;
        private Label label2;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button _cancelButton;
        private Button _okButton;
        private Label _messageLabel;
        private SynEdControl _textBox;
        private Button _exportToFileButton;
        private Button _loadFromFileButton;
        private SplitContainer splitContainer1;

        #region Constructor/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MultilineTextDialog" /> class.
        /// </summary>
        public MultilineTextDialog()
        {
            // Must run before any property is used, because Message, UserString and Cancellable
            // read and write the controls it creates.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The null check covers the case where no component container was created.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// OK and Cancel carry a DialogResult, so clicking either closes a modal dialog with that
        /// result without any click handler; the label goes in the split container's top panel and
        /// the editor in the bottom panel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MultilineTextDialog));
            this.label2 = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._exportToFileButton = new Button();
            this._loadFromFileButton = new Button();
            this._messageLabel = new Label();
            this._textBox = new SynEdControl();
            this.splitContainer1 = new SplitContainer();
            this.flowLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Controls.Add(this._exportToFileButton);
            this.flowLayoutPanel1.Controls.Add(this._loadFromFileButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _exportToFileButton
            // 
            resources.ApplyResources(this._exportToFileButton, "_exportToFileButton");
            this._exportToFileButton.Name = "_exportToFileButton";
            this._exportToFileButton.UseVisualStyleBackColor = true;
            this._exportToFileButton.Click += new EventHandler(this._exportToFileButton_Click);
            // 
            // _loadFromFileButton
            // 
            resources.ApplyResources(this._loadFromFileButton, "_loadFromFileButton");
            this._loadFromFileButton.Name = "_loadFromFileButton";
            this._loadFromFileButton.UseVisualStyleBackColor = true;
            this._loadFromFileButton.Click += new EventHandler(this._loadFromFileButton_Click);
            // 
            // _messageLabel
            // 
            this._messageLabel.AutoEllipsis = true;
            resources.ApplyResources(this._messageLabel, "_messageLabel");
            this._messageLabel.Name = "_messageLabel";
            // 
            // _textBox
            // 
            this._textBox.AcceptsEnter = true;
            this._textBox.AcceptsEscape = true;
            this._textBox.AcceptsTab = true;
            resources.ApplyResources(this._textBox, "_textBox");
            this._textBox.CaretPosition = 0;
            this._textBox.ControlReturnForNewline = false;
            this._textBox.FirstLine = 0;
            this._textBox.HorizontalOffset = 0;
            this._textBox.MultiSelect = false;
            this._textBox.Name = "_textBox";
            this._textBox.Overwrite = false;
            this._textBox.PaintReadOnlyState = true;
            this._textBox.SelectedText = null;
            this._textBox.Selection = new Selection[0];
            this._textBox.SingleLine = false;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this._messageLabel);
            this.splitContainer1.Panel2.Controls.Add(this._textBox);
            // 
            // MultilineTextDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MinimizeBox = false;
            this.Name = "MultilineTextDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.flowLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
 
        #region Control Event Handlers

        private void _loadFromFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dlg = new OpenFileDialog())
                {
                    dlg.Title = Resource1.OpenFileTitle;
                    dlg.Filter = Resource1.TextFileFilter;
                    dlg.FilterIndex = 0;
                    // Settings are restored before showing, but stored only after the user
                    // confirms with OK, so a cancelled dialog leaves them unchanged.
                    FileDialogHelper.RestoreState(dlg, FILE_DIALOG_STATE_GUID);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(dlg, FILE_DIALOG_STATE_GUID);
                        using (AuthFileStream fileStream = AuthFile.OpenRead(dlg.FileName))
                        {
                            // A byte order mark in the file overrides Encoding.Default; a file
                            // without one is decoded with the system default.
                            using (StreamReader sr = new StreamReader(fileStream, Encoding.Default, true))
                            {
                                string text = sr.ReadToEnd();
                                // Replaces the whole editor text; if reading fails, the assignment
                                // is skipped and the old text stays.
                                _textBox.Text = text;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private void _exportToFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (var dlg = new SaveFileDialog())
                {
                    dlg.Title = Resource1.SaveFileTitle;
                    dlg.Filter = Resource1.TextFileFilter;
                    dlg.FilterIndex = 0;
                    FileDialogHelper.RestoreState(dlg, FILE_DIALOG_STATE_GUID);
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(dlg, FILE_DIALOG_STATE_GUID);
                        string fileName = dlg.FileName;
                        // Normalization to form C merges combining sequences into single
                        // characters before the encoding is chosen.
                        string text = _textBox.Text.Normalize();
                        // Text "abc" has no character above 127, so it is written as plain ASCII;
                        // "é" (233) selects UTF-8 with a byte order mark.
                        Encoding encoding = text.Any(c => c > 127) ? new UTF8Encoding(true) : Encoding.ASCII;
                        using (AuthFileStream fileStream = AuthFile.OpenWrite(fileName))
                        {
                            using (StreamWriter sw = new StreamWriter(fileStream, encoding))
                            {
                                sw.Write(text);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Sets a value indicating whether the dialog is cancellable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if cancellable; otherwise, <c>false</c>.
        /// </value>
        public bool Cancellable
        {
            set
            {
                // Hides and disables the button together; the getter reports only Enabled.
                _cancelButton.Enabled = _cancelButton.Visible = value;
            }
            get
            {
                return _cancelButton.Enabled;
            }
        }

        /// <summary>
        /// Gets or sets the user string.
        /// </summary>
        /// <value>The user string.</value>
        public string UserString
        {
            get
            {
                return _textBox.Text;
            }
            set
            {
                _textBox.Text = value;
            }
        }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            set
            {
                // A null or empty value is ignored, so the label keeps its previous text.
                if (!string.IsNullOrEmpty(value))
                {
                    _messageLabel.Text = value;
                }
            }
            get
            {
                return _messageLabel.Text;
            }
        }
        #endregion
    }
}
