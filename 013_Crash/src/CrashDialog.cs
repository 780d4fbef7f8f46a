/*
 * A crash dialog that shows the product name and logo, takes a user description and two choices,
 * and passes them to a CrashReport. The caller hands over the report with SetCrashReport before
 * showing the form. The Save button returns OK and copies the description and the project checkbox
 * into the report, while Close cancels. Once the dialog closes, Restart and ProjectIncluded read
 * back the checkbox states. Most of the text and layout comes from resources applied in
 * InitializeComponent.
 */
namespace Crash
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Forms;

#pragma warning disable CA1001 // Types that own disposable fields should be disposable - ignoring due to InitializeComponent
    public class CrashDialog : Form
        {
            private CrashReport _crashReport;
            private Label _captionLabel;
            private Panel _topPanel;
            private PictureBox _pictureBox;
            private Label _textLabel1;
            private Label _textLabel2;
            private Label _textLabel3;
            private Label _textLabel4;
            private TextBox _descriptionTextBox;
            private Button _closeButton;
            private CheckBox _restartCheckBox;
            private GroupBox _divider1;
            private GroupBox groupBox1;
            private Label _textLabel5;
            private Button _saveButton;
            private CheckBox _includeProjectFileCheckBox;
            private Container components = null;
            private TableLayoutPanel tableLayoutPanel1;
            private TableLayoutPanel mainLayout;
            private TableLayoutPanel tableLayoutPanel3;
            private FlowLayoutPanel flowLayoutPanel1;
            private Label _textLabel6;
            private TableLayoutPanel tableLayoutPanel2;
            private LinkLabel supportLink;

            public CrashDialog()
            {
                this.InitializeComponent();
                this.Text = CrashCustom.ProductName;
                // The resource caption acts as a format string whose {0} becomes the product name,
                // so a stray literal brace in it would make string.Format throw.
                this._captionLabel.Text = string.Format(
                    CultureInfo.InvariantCulture, this._captionLabel.Text, CrashCustom.ProductName);
                this._restartCheckBox.Text = string.Format(
                    CultureInfo.InvariantCulture, this._restartCheckBox.Text, CrashCustom.ProductName);
                // With no custom logo, the image loaded from resources stays.
                if (CrashCustom.ProductLogo != null)
                {
                    this._pictureBox.Image = CrashCustom.ProductLogo;
                }
            }

            /// <summary>
            /// InitializeComponent checks both boxes, so Restart and ProjectIncluded are true
            /// unless the user unticks them.
            /// </summary>
            public bool Restart => this._restartCheckBox.Checked;

            public bool ProjectIncluded => this._includeProjectFileCheckBox.Checked;

            public void SetCrashReport(CrashReport crashReport)
            {
                if (crashReport == null)
                {
                    throw new ArgumentNullException(nameof(crashReport));
                }

                this._crashReport = crashReport;
            }

            private void SaveButton_Click(object sender, EventArgs e)
            {
                // If SetCrashReport was never called, nothing is recorded, yet the button still
                // closes the dialog with OK.
                if (this._crashReport != null)
                {
                    this._crashReport.SetOptions(this._descriptionTextBox.Text, this._includeProjectFileCheckBox.Checked);
                }
            }

            private void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
            {
                // The contact string goes straight to the shell, so its form decides what opens.
                System.Diagnostics.Process.Start(CrashCustom.SupportContact);
            }
            
            private void InitializeComponent()
            {
                ComponentResourceManager resources = new ComponentResourceManager(typeof(CrashDialog));
                this._captionLabel = new Label();
                this._topPanel = new Panel();
                this._pictureBox = new PictureBox();
                this._divider1 = new GroupBox();
                this._textLabel1 = new Label();
                this._textLabel2 = new Label();
                this._textLabel3 = new Label();
                this._textLabel4 = new Label();
                this._descriptionTextBox = new TextBox();
                this._closeButton = new Button();
                this._restartCheckBox = new CheckBox();
                this.groupBox1 = new GroupBox();
                this._textLabel5 = new Label();
                this._saveButton = new Button();
                this._includeProjectFileCheckBox = new CheckBox();
                this.tableLayoutPanel1 = new TableLayoutPanel();
                this.tableLayoutPanel2 = new TableLayoutPanel();
                this._textLabel6 = new Label();
                this.supportLink = new LinkLabel();
                this.mainLayout = new TableLayoutPanel();
                this.tableLayoutPanel3 = new TableLayoutPanel();
                this.flowLayoutPanel1 = new FlowLayoutPanel();
                this._topPanel.SuspendLayout();
                ((ISupportInitialize)(this._pictureBox)).BeginInit();
                this.tableLayoutPanel1.SuspendLayout();
                this.tableLayoutPanel2.SuspendLayout();
                this.mainLayout.SuspendLayout();
                this.tableLayoutPanel3.SuspendLayout();
                this.flowLayoutPanel1.SuspendLayout();
                this.SuspendLayout();
                // 
                // _captionLabel
                // 
                this._captionLabel.BackColor = System.Drawing.SystemColors.Window;
                resources.ApplyResources(this._captionLabel, "_captionLabel");
                this._captionLabel.Name = "_captionLabel";
                // 
                // _topPanel
                // 
                this._topPanel.BackColor = System.Drawing.SystemColors.Window;
                this._topPanel.Controls.Add(this._pictureBox);
                this._topPanel.Controls.Add(this._captionLabel);
                this._topPanel.Controls.Add(this._divider1);
                resources.ApplyResources(this._topPanel, "_topPanel");
                this._topPanel.Name = "_topPanel";
                // 
                // _pictureBox
                // 
                resources.ApplyResources(this._pictureBox, "_pictureBox");
                this._pictureBox.Name = "_pictureBox";
                this._pictureBox.TabStop = false;
                // 
                // _divider1
                // 
                resources.ApplyResources(this._divider1, "_divider1");
                this._divider1.Name = "_divider1";
                this._divider1.TabStop = false;
                // 
                // _textLabel1
                // 
                resources.ApplyResources(this._textLabel1, "_textLabel1");
                this._textLabel1.Name = "_textLabel1";
                // 
                // _textLabel2
                // 
                resources.ApplyResources(this._textLabel2, "_textLabel2");
                this._textLabel2.Name = "_textLabel2";
                // 
                // _textLabel3
                // 
                resources.ApplyResources(this._textLabel3, "_textLabel3");
                this._textLabel3.Name = "_textLabel3";
                // 
                // _textLabel4
                // 
                resources.ApplyResources(this._textLabel4, "_textLabel4");
                this._textLabel4.Name = "_textLabel4";
                // 
                // _descriptionTextBox
                // 
                this._descriptionTextBox.AcceptsReturn = true;
                this._descriptionTextBox.AcceptsTab = true;
                resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
                this._descriptionTextBox.Name = "_descriptionTextBox";
                // 
                // _closeButton
                // 
                resources.ApplyResources(this._closeButton, "_closeButton");
                this._closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this._closeButton.Name = "_closeButton";
                // 
                // _restartCheckBox
                // 
                resources.ApplyResources(this._restartCheckBox, "_restartCheckBox");
                this._restartCheckBox.Checked = true;
                this._restartCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
                this._restartCheckBox.Name = "_restartCheckBox";
                // 
                // groupBox1
                // 
                resources.ApplyResources(this.groupBox1, "groupBox1");
                this.groupBox1.Name = "groupBox1";
                this.groupBox1.TabStop = false;
                // 
                // _textLabel5
                // 
                resources.ApplyResources(this._textLabel5, "_textLabel5");
                this._textLabel5.Name = "_textLabel5";
                // 
                // _saveButton
                // 
                resources.ApplyResources(this._saveButton, "_saveButton");
                this._saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
                this._saveButton.Name = "_saveButton";
                this._saveButton.Click += this.SaveButton_Click;
                // 
                // _includeProjectFileCheckBox
                // 
                resources.ApplyResources(this._includeProjectFileCheckBox, "_includeProjectFileCheckBox");
                this._includeProjectFileCheckBox.Checked = true;
                this._includeProjectFileCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
                this._includeProjectFileCheckBox.Name = "_includeProjectFileCheckBox";
                // 
                // tableLayoutPanel1
                // 
                resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
                this.tableLayoutPanel1.Controls.Add(this._textLabel1, 0, 0);
                this.tableLayoutPanel1.Controls.Add(this._textLabel2, 0, 1);
                this.tableLayoutPanel1.Controls.Add(this._textLabel3, 0, 2);
                this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 6);
                this.tableLayoutPanel1.Controls.Add(this._textLabel5, 0, 5);
                this.tableLayoutPanel1.Controls.Add(this._textLabel4, 0, 3);
                this.tableLayoutPanel1.Controls.Add(this._descriptionTextBox, 0, 4);
                this.tableLayoutPanel1.Name = "tableLayoutPanel1";
                // 
                // tableLayoutPanel2
                // 
                resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
                this.tableLayoutPanel2.Controls.Add(this._textLabel6, 0, 0);
                this.tableLayoutPanel2.Controls.Add(this.supportLink, 0, 1);
                this.tableLayoutPanel2.Name = "tableLayoutPanel2";
                // 
                // _textLabel6
                // 
                resources.ApplyResources(this._textLabel6, "_textLabel6");
                this._textLabel6.Name = "_textLabel6";
                // 
                // supportLink
                // 
                resources.ApplyResources(this.supportLink, "supportLink");
                this.supportLink.Name = "supportLink";
                this.supportLink.TabStop = true;
                this.supportLink.LinkClicked += this.OnSupportLinkClicked;
                // 
                // mainLayout
                // 
                resources.ApplyResources(this.mainLayout, "mainLayout");
                this.mainLayout.Controls.Add(this.tableLayoutPanel3, 0, 2);
                this.mainLayout.Controls.Add(this.tableLayoutPanel1, 0, 0);
                this.mainLayout.Controls.Add(this.groupBox1, 0, 1);
                this.mainLayout.Name = "mainLayout";
                // 
                // tableLayoutPanel3
                // 
                resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
                this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel1, 0, 2);
                this.tableLayoutPanel3.Controls.Add(this._restartCheckBox, 0, 0);
                this.tableLayoutPanel3.Controls.Add(this._includeProjectFileCheckBox, 0, 1);
                this.tableLayoutPanel3.Name = "tableLayoutPanel3";
                // 
                // flowLayoutPanel1
                // 
                resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
                this.flowLayoutPanel1.Controls.Add(this._closeButton);
                this.flowLayoutPanel1.Controls.Add(this._saveButton);
                this.flowLayoutPanel1.Name = "flowLayoutPanel1";
                // 
                // CrashDialog
                // 
                resources.ApplyResources(this, "$this");
                this.CancelButton = this._closeButton;
                this.Controls.Add(this.mainLayout);
                this.Controls.Add(this._topPanel);
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.Name = "CrashDialog";
                this.ShowInTaskbar = false;
                this.TopMost = true;
                this._topPanel.ResumeLayout(false);
                ((ISupportInitialize)(this._pictureBox)).EndInit();
                this.tableLayoutPanel1.ResumeLayout(false);
                this.tableLayoutPanel1.PerformLayout();
                this.tableLayoutPanel2.ResumeLayout(false);
                this.tableLayoutPanel2.PerformLayout();
                this.mainLayout.ResumeLayout(false);
                this.mainLayout.PerformLayout();
                this.tableLayoutPanel3.ResumeLayout(false);
                this.tableLayoutPanel3.PerformLayout();
                this.flowLayoutPanel1.ResumeLayout(false);
                this.flowLayoutPanel1.PerformLayout();
                this.ResumeLayout(false);
                this.PerformLayout();
            }

            #region Microsoft Fxcop ResourceScope.Assembly needed methods
            /// <summary>
            /// Clean up any resources being used.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                // InitializeComponent never assigns components, so it stays null and base.Dispose
                // alone releases the child controls.
                if (disposing)
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                }

                base.Dispose(disposing);
            }

            #endregion
        }
    }
