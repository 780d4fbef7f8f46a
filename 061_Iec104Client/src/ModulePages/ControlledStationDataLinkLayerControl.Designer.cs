namespace Iec104.Client.ModulePages
{
    partial class ControlledStationDataLinkLayerControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.GroupBox linkLayerGB;
        private System.Windows.Forms.TableLayoutPanel linkLayerGBLayout;
        private System.Windows.Forms.Label portNumberLabel;
        private System.Windows.Forms.Label ipAddressLabel;
        private UtilityUI.Controls.NumericUpDownExtended portNumberControl;
        private iptb.IPTextBox ipAddressControl;
        private System.Windows.Forms.Label timeT1Label;
        private System.Windows.Forms.Label timeOutAcknowledgeLabel;
        private System.Windows.Forms.Label timeOutSendTestFrameLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeT1Control;
        private UtilityUI.Controls.NumericUpDownExtended timeT2Control;
        private UtilityUI.Controls.NumericUpDownExtended timeT3Control;
        private System.Windows.Forms.Label parameterKLabel;
        private System.Windows.Forms.Label parameterWLabel;
        private UtilityUI.Controls.NumericUpDownExtended parameterKControl;
        private UtilityUI.Controls.NumericUpDownExtended parameterWControl;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlledStationDataLinkLayerControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.linkLayerGB = new System.Windows.Forms.GroupBox();
            this.linkLayerGBLayout = new System.Windows.Forms.TableLayoutPanel();
            this.portNumberLabel = new System.Windows.Forms.Label();
            this.ipAddressLabel = new System.Windows.Forms.Label();
            this.timeT1Label = new System.Windows.Forms.Label();
            this.timeOutAcknowledgeLabel = new System.Windows.Forms.Label();
            this.timeOutSendTestFrameLabel = new System.Windows.Forms.Label();
            this.parameterKLabel = new System.Windows.Forms.Label();
            this.parameterWLabel = new System.Windows.Forms.Label();
            this.portNumberControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeT1Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeT2Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeT3Control = new UtilityUI.Controls.NumericUpDownExtended();
            this.parameterKControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.parameterWControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.ipAddressControl = new iptb.IPTextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.linkLayerGB.SuspendLayout();
            this.linkLayerGBLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumberControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT1Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT2Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT3Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterKControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterWControl)).BeginInit();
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
            this.linkLayerGBLayout.Controls.Add(this.portNumberLabel, 0, 0);
            this.linkLayerGBLayout.Controls.Add(this.ipAddressLabel, 0, 1);
            this.linkLayerGBLayout.Controls.Add(this.timeT1Label, 0, 2);
            this.linkLayerGBLayout.Controls.Add(this.timeOutAcknowledgeLabel, 0, 3);
            this.linkLayerGBLayout.Controls.Add(this.timeOutSendTestFrameLabel, 0, 4);
            this.linkLayerGBLayout.Controls.Add(this.parameterKLabel, 0, 5);
            this.linkLayerGBLayout.Controls.Add(this.parameterWLabel, 0, 6);
            this.linkLayerGBLayout.Controls.Add(this.portNumberControl, 1, 0);
            this.linkLayerGBLayout.Controls.Add(this.timeT1Control, 1, 2);
            this.linkLayerGBLayout.Controls.Add(this.timeT2Control, 1, 3);
            this.linkLayerGBLayout.Controls.Add(this.timeT3Control, 1, 4);
            this.linkLayerGBLayout.Controls.Add(this.parameterKControl, 1, 5);
            this.linkLayerGBLayout.Controls.Add(this.parameterWControl, 1, 6);
            this.linkLayerGBLayout.Controls.Add(this.ipAddressControl, 1, 1);
            this.linkLayerGBLayout.Name = "linkLayerGBLayout";
            // 
            // portNumberLabel
            // 
            resources.ApplyResources(this.portNumberLabel, "portNumberLabel");
            this.portNumberLabel.Name = "portNumberLabel";
            // 
            // ipAddressLabel
            // 
            resources.ApplyResources(this.ipAddressLabel, "ipAddressLabel");
            this.ipAddressLabel.Name = "ipAddressLabel";
            // 
            // timeT1Label
            // 
            resources.ApplyResources(this.timeT1Label, "timeT1Label");
            this.timeT1Label.Name = "timeT1Label";
            // 
            // timeOutAcknowledgeLabel
            // 
            resources.ApplyResources(this.timeOutAcknowledgeLabel, "timeOutAcknowledgeLabel");
            this.timeOutAcknowledgeLabel.Name = "timeOutAcknowledgeLabel";
            // 
            // timeOutSendTestFrameLabel
            // 
            resources.ApplyResources(this.timeOutSendTestFrameLabel, "timeOutSendTestFrameLabel");
            this.timeOutSendTestFrameLabel.Name = "timeOutSendTestFrameLabel";
            // 
            // parameterKLabel
            // 
            resources.ApplyResources(this.parameterKLabel, "parameterKLabel");
            this.parameterKLabel.Name = "parameterKLabel";
            // 
            // parameterWLabel
            // 
            resources.ApplyResources(this.parameterWLabel, "parameterWLabel");
            this.parameterWLabel.Name = "parameterWLabel";
            // 
            // portNumberControl
            // 
            resources.ApplyResources(this.portNumberControl, "portNumberControl");
            this.portNumberControl.Name = "portNumberControl";
            // 
            // timeT1Control
            // 
            resources.ApplyResources(this.timeT1Control, "timeT1Control");
            this.timeT1Control.Name = "timeT1Control";
            // 
            // timeT2Control
            // 
            resources.ApplyResources(this.timeT2Control, "timeT2Control");
            this.timeT2Control.Name = "timeT2Control";
            // 
            // timeT3Control
            // 
            resources.ApplyResources(this.timeT3Control, "timeT3Control");
            this.timeT3Control.Name = "timeT3Control";
            // 
            // parameterKControl
            // 
            resources.ApplyResources(this.parameterKControl, "parameterKControl");
            this.parameterKControl.Name = "parameterKControl";
            // 
            // parameterWControl
            // 
            resources.ApplyResources(this.parameterWControl, "parameterWControl");
            this.parameterWControl.Name = "parameterWControl";
            // 
            // ipAddressControl
            // 
            resources.ApplyResources(this.ipAddressControl, "ipAddressControl");
            this.ipAddressControl.IpByteArray = new byte[4];
            this.ipAddressControl.Name = "ipAddressControl";
            this.ipAddressControl.ToolTipText = "";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ControlledStationDataLinkLayerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "ControlledStationDataLinkLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.linkLayerGB.ResumeLayout(false);
            this.linkLayerGB.PerformLayout();
            this.linkLayerGBLayout.ResumeLayout(false);
            this.linkLayerGBLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumberControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT1Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT2Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeT3Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterKControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.parameterWControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
