/*
 * Shows a fixed-size, topmost dialog saying files were saved. Ok closes it, and Open Folder passes
 * the path given to the constructor to Process.Start before closing. Both Enter and Escape map to
 * Ok.
 */
namespace PELTELOR.ElreVia.CodeSpy.Common;

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

public class FilesSavedSuccessfulDialog : Form {
  public FilesSavedSuccessfulDialog(string filePath) {
    InitializeComponent();
    _filePath = filePath;
  }

  private void _buttonOK_Click(object sender, System.EventArgs e) {
    Close();
  }

  private void _buttonOpenFolder_Click(object sender, System.EventArgs e) {
    // If Process.Start throws, Close is not reached and the dialog stays open.
    Process.Start(_filePath);
    Close();
  }

  protected override void Dispose(bool disposing) {
    if (disposing && components != null) {
      components.Dispose();
    }

    base.Dispose(disposing);
  }

  private void InitializeComponent() {
    _labelMessage = new System.Windows.Forms.Label();
    _panel = new System.Windows.Forms.Panel();
    _buttonOpenFolder = new System.Windows.Forms.Button();
    _buttonOK = new System.Windows.Forms.Button();
    _panel.SuspendLayout();
    SuspendLayout();
    // 
    // _labelMessage
    // 
    _labelMessage.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
    _labelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 22.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    _labelMessage.Location = new System.Drawing.Point(0, 0);
    _labelMessage.Name = "_labelMessage";
    _labelMessage.Size = new System.Drawing.Size(582, 118);
    _labelMessage.TabIndex = 0;
    _labelMessage.Text = "Files saved successfully";
    _labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
    // 
    // _panel
    // 
    _panel.Controls.Add(this._buttonOpenFolder);
    _panel.Controls.Add(this._buttonOK);
    _panel.Controls.Add(this._labelMessage);
    _panel.Dock = System.Windows.Forms.DockStyle.Fill;
    _panel.Location = new System.Drawing.Point(0, 0);
    _panel.Name = "_panel";
    _panel.Size = new System.Drawing.Size(582, 203);
    _panel.TabIndex = 1;
    // 
    // _buttonOpenFolder
    // 
    _buttonOpenFolder.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
    _buttonOpenFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    _buttonOpenFolder.Location = new System.Drawing.Point(320, 142);
    _buttonOpenFolder.Name = "_buttonOpenFolder";
    _buttonOpenFolder.Size = new System.Drawing.Size(250, 49);
    _buttonOpenFolder.TabIndex = 2;
    _buttonOpenFolder.Text = "Open Folder";
    _buttonOpenFolder.UseVisualStyleBackColor = true;
    _buttonOpenFolder.Click += this._buttonOpenFolder_Click;
    // 
    // _buttonOK
    // 
    _buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
    _buttonOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    _buttonOK.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
    _buttonOK.Location = new System.Drawing.Point(12, 142);
    _buttonOK.Name = "_buttonOK";
    _buttonOK.Size = new System.Drawing.Size(250, 49);
    _buttonOK.TabIndex = 1;
    _buttonOK.Text = "Ok";
    _buttonOK.UseVisualStyleBackColor = true;
    _buttonOK.Click += this._buttonOK_Click;
    // 
    // FilesSavedSuccessfulDialog
    // 
    AcceptButton = this._buttonOK;
    AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
    AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
    CancelButton = this._buttonOK;
    ClientSize = new System.Drawing.Size(582, 203);
    Controls.Add(_panel);
    FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
    KeyPreview = true;
    MaximizeBox = false;
    MaximumSize = new System.Drawing.Size(600, 250);
    MinimizeBox = false;
    MinimumSize = new System.Drawing.Size(400, 150);
    Name = "FilesSavedSuccessfulDialog";
    ShowIcon = false;
    ShowInTaskbar = false;
    StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
    Text = "Files Saved";
    TopMost = true;
    _panel.ResumeLayout(false);
    ResumeLayout(false);
  }

  private string _filePath;

  private IContainer components;
  private Label _labelMessage;
  private Panel _panel;
  private Button _buttonOpenFolder;
  private Button _buttonOK;
}
