namespace Iec104.Client.ModulePages
{
    partial class SectorDataLinkLayerControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.GroupBox linkLayerGB;
        private System.Windows.Forms.TableLayoutPanel linkLayerGBLayout;
        private System.Windows.Forms.Label commonAddressASDULabel;
        private UtilityUI.Controls.NumericUpDownExtended commonAddressASDUControl;
        private System.Windows.Forms.ErrorProvider errorProvider;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectorDataLinkLayerControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.linkLayerGB = new System.Windows.Forms.GroupBox();
            this.linkLayerGBLayout = new System.Windows.Forms.TableLayoutPanel();
            this.commonAddressASDULabel = new System.Windows.Forms.Label();
            this.commonAddressASDUControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.linkLayerGB.SuspendLayout();
            this.linkLayerGBLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonAddressASDUControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.linkLayerGB, 0, 0);
            this.mainLayout.Name = "mainLayout";
            // 
            // linkLayerGB
            // 
            resources.ApplyResources(this.linkLayerGB, "linkLayerGB");
            this.linkLayerGB.Controls.Add(this.linkLayerGBLayout);
            this.linkLayerGB.Name = "linkLayerGB";
            this.linkLayerGB.TabStop = false;
            // 
            // linkLayerGBLayout
            // 
            resources.ApplyResources(this.linkLayerGBLayout, "linkLayerGBLayout");
            this.linkLayerGBLayout.Controls.Add(this.commonAddressASDULabel, 0, 0);
            this.linkLayerGBLayout.Controls.Add(this.commonAddressASDUControl, 1, 0);
            this.linkLayerGBLayout.Name = "linkLayerGBLayout";
            // 
            // commonAddressASDULabel
            // 
            resources.ApplyResources(this.commonAddressASDULabel, "commonAddressASDULabel");
            this.commonAddressASDULabel.Name = "commonAddressASDULabel";
            // 
            // commonAddressASDUControl
            // 
            resources.ApplyResources(this.commonAddressASDUControl, "commonAddressASDUControl");
            this.commonAddressASDUControl.Name = "commonAddressASDUControl";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // SectorDataLinkLayerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "SectorDataLinkLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.linkLayerGB.ResumeLayout(false);
            this.linkLayerGB.PerformLayout();
            this.linkLayerGBLayout.ResumeLayout(false);
            this.linkLayerGBLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonAddressASDUControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
