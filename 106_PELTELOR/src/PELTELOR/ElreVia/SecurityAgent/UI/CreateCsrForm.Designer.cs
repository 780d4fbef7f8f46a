using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityAgent.UI
{
  partial class CreateCsrForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateCsrForm));
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._cbComponent = new System.Windows.Forms.ComboBox();
            this._lblEncoding = new System.Windows.Forms.Label();
            this._lblComponent = new System.Windows.Forms.Label();
            this._error = new System.Windows.Forms.ErrorProvider(this.components);
            this._panelEncoding = new System.Windows.Forms.Panel();
            this._radioEncodingBase64 = new System.Windows.Forms.RadioButton();
            this._radioEncodingASN1 = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this._error)).BeginInit();
            this._panelEncoding.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _cbComponent
            // 
            this._cbComponent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbComponent.FormattingEnabled = true;
            resources.ApplyResources(this._cbComponent, "_cbComponent");
            this._cbComponent.Name = "_cbComponent";
            this._cbComponent.SelectedIndexChanged += new System.EventHandler(this._cbComponent_SelectedIndexChanged);
            // 
            // _lblEncoding
            // 
            resources.ApplyResources(this._lblEncoding, "_lblEncoding");
            this._lblEncoding.Name = "_lblEncoding";
            // 
            // _lblComponent
            // 
            resources.ApplyResources(this._lblComponent, "_lblComponent");
            this._lblComponent.Name = "_lblComponent";
            // 
            // _error
            // 
            this._error.ContainerControl = this;
            // 
            // _panelEncoding
            // 
            this._panelEncoding.Controls.Add(this._radioEncodingBase64);
            this._panelEncoding.Controls.Add(this._radioEncodingASN1);
            resources.ApplyResources(this._panelEncoding, "_panelEncoding");
            this._panelEncoding.Name = "_panelEncoding";
            // 
            // _radioEncodingBase64
            // 
            resources.ApplyResources(this._radioEncodingBase64, "_radioEncodingBase64");
            this._radioEncodingBase64.Name = "_radioEncodingBase64";
            this._radioEncodingBase64.UseVisualStyleBackColor = true;
            this._radioEncodingBase64.CheckedChanged += new System.EventHandler(this._radioButtonEncoding_Checked);
            // 
            // _radioEncodingASN1
            // 
            resources.ApplyResources(this._radioEncodingASN1, "_radioEncodingASN1");
            this._radioEncodingASN1.Checked = true;
            this._radioEncodingASN1.Name = "_radioEncodingASN1";
            this._radioEncodingASN1.TabStop = true;
            this._radioEncodingASN1.UseVisualStyleBackColor = true;
            this._radioEncodingASN1.CheckedChanged += new System.EventHandler(this._radioButtonEncoding_Checked);
            // 
            // CreateCsrForm
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._panelEncoding);
            this.Controls.Add(this._cbComponent);
            this.Controls.Add(this._lblEncoding);
            this.Controls.Add(this._lblComponent);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateCsrForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._error)).EndInit();
            this._panelEncoding.ResumeLayout(false);
            this._panelEncoding.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion

    private Button _btnOk;
    private Button _btnCancel;
    private ComboBox _cbComponent;
    private Label _lblEncoding;
    private Label _lblComponent;
    private ErrorProvider _error;
    Panel _panelEncoding;
    RadioButton _radioEncodingBase64;
    RadioButton _radioEncodingASN1;
  }
}
