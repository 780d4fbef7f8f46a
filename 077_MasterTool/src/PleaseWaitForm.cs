using System.Windows.Forms;

namespace MasterTool
{
  using System.ComponentModel;
  using System.Drawing;

  using PELTELOR.ElreVia;

  using Evsatro.Forms;

  /// <summary>
  /// Form that display an please-wait-popup notifing the user
  /// about a working process that can take a few seconds.
  /// </summary>
  public class PleaseWaitForm : Form
  {
    /// <summary>
    /// Nothing in InitializeComponent assigns this container, so it stays null unless components
    /// that need disposal are added to it.
    /// </summary>
    private IContainer components;
    private Label labelMessage;
    private PictureBox pictureBox1;

    /// <summary>Initializes a new instance of the <see cref="PleaseWaitForm"/> class.</summary>
    public PleaseWaitForm()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The null check lets Dispose run while the container was never created, and still reaches
      // base.Dispose.
      if (disposing && (this.components != null))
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PleaseWaitForm));
      this.labelMessage = new System.Windows.Forms.Label();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // labelMessage
      // 
      resources.ApplyResources(this.labelMessage, "labelMessage");
      this.labelMessage.Name = "labelMessage";
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // PleaseWaitForm
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ControlBox = false;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.labelMessage);
      this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      this.Name = "PleaseWaitForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
