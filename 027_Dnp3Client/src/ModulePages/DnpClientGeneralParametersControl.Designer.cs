namespace Dnp3.Client.ModulePages
{
  partial class DnpClientGeneralParametersControl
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

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DnpClientGeneralParametersControl));
      this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
      this.addressGroup = new System.Windows.Forms.GroupBox();
      this.addressLayout = new System.Windows.Forms.TableLayoutPanel();
      this.sourceAddressLabel = new System.Windows.Forms.Label();
      this.sourceAddressNud = new UtilityUI.Controls.NumericUpDownExtended();
      this.mainLayout.SuspendLayout();
      this.addressGroup.SuspendLayout();
      this.addressLayout.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.sourceAddressNud)).BeginInit();
      this.SuspendLayout();
      // 
      // mainLayout
      // 
      resources.ApplyResources(this.mainLayout, "mainLayout");
      this.mainLayout.Controls.Add(this.addressGroup, 0, 0);
      this.mainLayout.Name = "mainLayout";
      // 
      // addressGroup
      // 
      resources.ApplyResources(this.addressGroup, "addressGroup");
      this.addressGroup.Controls.Add(this.addressLayout);
      this.addressGroup.Name = "addressGroup";
      this.addressGroup.TabStop = false;
      // 
      // addressLayout
      // 
      resources.ApplyResources(this.addressLayout, "addressLayout");
      this.addressLayout.Controls.Add(this.sourceAddressLabel, 0, 0);
      this.addressLayout.Controls.Add(this.sourceAddressNud, 1, 0);
      this.addressLayout.Name = "addressLayout";
      // 
      // sourceAddressLabel
      // 
      resources.ApplyResources(this.sourceAddressLabel, "sourceAddressLabel");
      this.sourceAddressLabel.Name = "sourceAddressLabel";
      // 
      // sourceAddressNud
      // 
      resources.ApplyResources(this.sourceAddressNud, "sourceAddressNud");
      this.sourceAddressNud.Name = "sourceAddressNud";
      // 
      // DnpClientGeneralParametersControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.mainLayout);
      this.Name = "DnpClientGeneralParametersControl";
      this.mainLayout.ResumeLayout(false);
      this.mainLayout.PerformLayout();
      this.addressGroup.ResumeLayout(false);
      this.addressGroup.PerformLayout();
      this.addressLayout.ResumeLayout(false);
      this.addressLayout.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.sourceAddressNud)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.GroupBox addressGroup;
    private System.Windows.Forms.TableLayoutPanel addressLayout;
    private System.Windows.Forms.Label sourceAddressLabel;
    private UtilityUI.Controls.NumericUpDownExtended sourceAddressNud;
  }
}
