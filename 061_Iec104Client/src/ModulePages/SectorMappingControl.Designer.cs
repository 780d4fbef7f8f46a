namespace Iec104.Client.ModulePages
{
    partial class SectorMappingControl
    {
        private System.ComponentModel.IContainer components = null;
        private CodeBaseUI.Grid.DeviceDataGrid deviceDataGrid;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.Button generateQualityVarButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectorMappingControl));
            this.deviceDataGrid = new CodeBaseUI.Grid.DeviceDataGrid();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.generateQualityVarButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mainLayout.SetColumnSpan(this.deviceDataGrid, 2);
            resources.ApplyResources(this.deviceDataGrid, "deviceDataGrid");
            this.deviceDataGrid.Name = "deviceDataGrid";
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.deviceDataGrid, 0, 0);
            this.mainLayout.Controls.Add(this.generateQualityVarButton, 0, 1);
            this.mainLayout.Name = "mainLayout";
            // 
            // generateQualityVarButton
            // 
            resources.ApplyResources(this.generateQualityVarButton, "generateQualityVarButton");
            this.generateQualityVarButton.Name = "generateQualityVarButton";
            this.generateQualityVarButton.UseVisualStyleBackColor = true;
            this.generateQualityVarButton.Click += new System.EventHandler(this.OnGenerateQualityVarButtonClick);
            // 
            // SectorMappingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "SectorMappingControl";
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
