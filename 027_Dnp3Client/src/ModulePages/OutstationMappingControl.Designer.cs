namespace Dnp3.Client.ModulePages
{
  partial class OutstationMappingControl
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationMappingControl));
      this.mappingGrid = new CodeBaseUI.Grid.DeviceDataGrid();
      this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
      this.btnGenQualityVar = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.mappingGrid)).BeginInit();
      this.mainLayout.SuspendLayout();
      this.SuspendLayout();
      // 
      // mappingGrid
      // 
      this.mappingGrid.AllowUserToResizeRows = false;
      this.mappingGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.mainLayout.SetColumnSpan(this.mappingGrid, 2);
      resources.ApplyResources(this.mappingGrid, "mappingGrid");
      this.mappingGrid.Name = "mappingGrid";
      // 
      // mainLayout
      // 
      resources.ApplyResources(this.mainLayout, "mainLayout");
      this.mainLayout.Controls.Add(this.mappingGrid, 0, 0);
      this.mainLayout.Controls.Add(this.btnGenQualityVar, 0, 1);
      this.mainLayout.Name = "mainLayout";
      // 
      // btnGenQualityVar
      // 
      resources.ApplyResources(this.btnGenQualityVar, "btnGenQualityVar");
      this.btnGenQualityVar.Name = "btnGenQualityVar";
      this.btnGenQualityVar.UseVisualStyleBackColor = true;
      this.btnGenQualityVar.Click += new System.EventHandler(this.GenQualityVarOnClick);
      // 
      // OutstationMappingControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.mainLayout);
      this.Name = "OutstationMappingControl";
      ((System.ComponentModel.ISupportInitialize)(this.mappingGrid)).EndInit();
      this.mainLayout.ResumeLayout(false);
      this.mainLayout.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private CodeBaseUI.Grid.DeviceDataGrid mappingGrid;
    private System.Windows.Forms.TableLayoutPanel mainLayout;
    private System.Windows.Forms.Button btnGenQualityVar;
  }
}
