namespace Dnp3.Client.ModulePages
{
    partial class OutstationDataLinkLayerControl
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

        #region Designer code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutstationDataLinkLayerControl));
            mainLayout = new System.Windows.Forms.TableLayoutPanel();
            addressingGb = new System.Windows.Forms.GroupBox();
            addressingLayout = new System.Windows.Forms.TableLayoutPanel();
            portControl = new UtilityUI.Controls.NumericUpDownExtended();
            ipControl = new iptb.IPTextBox();
            destinyControl = new UtilityUI.Controls.NumericUpDownExtended();
            portLabel = new System.Windows.Forms.Label();
            ipLabel = new System.Windows.Forms.Label();
            destinyLabel = new System.Windows.Forms.Label();
            confirmationMessagesGb = new System.Windows.Forms.GroupBox();
            confirmationMessagesLayout = new System.Windows.Forms.TableLayoutPanel();
            timeoutConnectionControl = new UtilityUI.Controls.NumericUpDownExtended();
            keepAliveLabel = new System.Windows.Forms.Label();
            modeLabel = new System.Windows.Forms.Label();
            keepAliveControl = new UtilityUI.Controls.NumericUpDownExtended();
            retriesLabel = new System.Windows.Forms.Label();
            timeoutConfirmationLabel = new System.Windows.Forms.Label();
            retriesControl = new UtilityUI.Controls.NumericUpDownExtended();
            timeoutConfirmationControl = new UtilityUI.Controls.NumericUpDownExtended();
            modeControl = new System.Windows.Forms.ComboBox();
            timeoutConnectionLabel = new System.Windows.Forms.Label();
            errorProvider = new System.Windows.Forms.ErrorProvider(components);
            mainLayout.SuspendLayout();
            addressingGb.SuspendLayout();
            addressingLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)portControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)destinyControl).BeginInit();
            confirmationMessagesGb.SuspendLayout();
            confirmationMessagesLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)timeoutConnectionControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)keepAliveControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)retriesControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)timeoutConfirmationControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(mainLayout, "mainLayout");
            mainLayout.Controls.Add(addressingGb, 0, 0);
            mainLayout.Controls.Add(confirmationMessagesGb, 0, 1);
            mainLayout.Name = "mainLayout";
            // 
            // addressingGb
            // 
            resources.ApplyResources(addressingGb, "addressingGb");
            addressingGb.Controls.Add(addressingLayout);
            addressingGb.Name = "addressingGb";
            addressingGb.TabStop = false;
            // 
            // addressingLayout
            // 
            resources.ApplyResources(addressingLayout, "addressingLayout");
            addressingLayout.Controls.Add(portControl, 1, 2);
            addressingLayout.Controls.Add(ipControl, 1, 1);
            addressingLayout.Controls.Add(destinyControl, 1, 0);
            addressingLayout.Controls.Add(portLabel, 0, 2);
            addressingLayout.Controls.Add(ipLabel, 0, 1);
            addressingLayout.Controls.Add(destinyLabel, 0, 0);
            addressingLayout.Name = "addressingLayout";
            // 
            // portControl
            // 
            resources.ApplyResources(portControl, "portControl");
            portControl.Name = "portControl";
            // 
            // ipControl
            // 
            resources.ApplyResources(ipControl, "ipControl");
            ipControl.IpByteArray = new byte[] { 0, 0, 0, 0 };
            ipControl.Name = "ipControl";
            ipControl.ToolTipText = "";
            // 
            // destinyControl
            // 
            resources.ApplyResources(destinyControl, "destinyControl");
            destinyControl.Name = "destinyControl";
            // 
            // portLabel
            // 
            resources.ApplyResources(portLabel, "portLabel");
            portLabel.Name = "portLabel";
            // 
            // ipLabel
            // 
            resources.ApplyResources(ipLabel, "ipLabel");
            ipLabel.Name = "ipLabel";
            // 
            // destinyLabel
            // 
            resources.ApplyResources(destinyLabel, "destinyLabel");
            destinyLabel.Name = "destinyLabel";
            // 
            // confirmationMessagesGb
            // 
            resources.ApplyResources(confirmationMessagesGb, "confirmationMessagesGb");
            confirmationMessagesGb.Controls.Add(confirmationMessagesLayout);
            confirmationMessagesGb.Name = "confirmationMessagesGb";
            confirmationMessagesGb.TabStop = false;
            // 
            // confirmationMessagesLayout
            // 
            resources.ApplyResources(confirmationMessagesLayout, "confirmationMessagesLayout");
            confirmationMessagesLayout.Controls.Add(timeoutConnectionControl, 1, 3);
            confirmationMessagesLayout.Controls.Add(keepAliveLabel, 0, 4);
            confirmationMessagesLayout.Controls.Add(modeLabel, 0, 0);
            confirmationMessagesLayout.Controls.Add(keepAliveControl, 1, 4);
            confirmationMessagesLayout.Controls.Add(retriesLabel, 0, 1);
            confirmationMessagesLayout.Controls.Add(timeoutConfirmationLabel, 0, 2);
            confirmationMessagesLayout.Controls.Add(retriesControl, 1, 1);
            confirmationMessagesLayout.Controls.Add(timeoutConfirmationControl, 1, 2);
            confirmationMessagesLayout.Controls.Add(modeControl, 1, 0);
            confirmationMessagesLayout.Controls.Add(timeoutConnectionLabel, 0, 3);
            confirmationMessagesLayout.Name = "confirmationMessagesLayout";
            // 
            // timeoutConnectionControl
            // 
            resources.ApplyResources(timeoutConnectionControl, "timeoutConnectionControl");
            timeoutConnectionControl.Name = "timeoutConnectionControl";
            // 
            // keepAliveLabel
            // 
            resources.ApplyResources(keepAliveLabel, "keepAliveLabel");
            keepAliveLabel.Name = "keepAliveLabel";
            // 
            // modeLabel
            // 
            resources.ApplyResources(modeLabel, "modeLabel");
            modeLabel.Name = "modeLabel";
            // 
            // keepAliveControl
            // 
            resources.ApplyResources(keepAliveControl, "keepAliveControl");
            keepAliveControl.Name = "keepAliveControl";
            // 
            // retriesLabel
            // 
            resources.ApplyResources(retriesLabel, "retriesLabel");
            retriesLabel.Name = "retriesLabel";
            // 
            // timeoutConfirmationLabel
            // 
            resources.ApplyResources(timeoutConfirmationLabel, "timeoutConfirmationLabel");
            timeoutConfirmationLabel.Name = "timeoutConfirmationLabel";
            // 
            // retriesControl
            // 
            resources.ApplyResources(retriesControl, "retriesControl");
            retriesControl.Name = "retriesControl";
            // 
            // timeoutConfirmationControl
            // 
            resources.ApplyResources(timeoutConfirmationControl, "timeoutConfirmationControl");
            timeoutConfirmationControl.Name = "timeoutConfirmationControl";
            // 
            // modeControl
            // 
            resources.ApplyResources(modeControl, "modeControl");
            modeControl.FormattingEnabled = true;
            modeControl.Name = "modeControl";
            // 
            // timeoutConnectionLabel
            // 
            resources.ApplyResources(timeoutConnectionLabel, "timeoutConnectionLabel");
            timeoutConnectionLabel.Name = "timeoutConnectionLabel";
            // 
            // errorProvider
            // 
            errorProvider.ContainerControl = this;
            // 
            // OutstationDataLinkLayerControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(mainLayout);
            Name = "OutstationDataLinkLayerControl";
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            addressingGb.ResumeLayout(false);
            addressingGb.PerformLayout();
            addressingLayout.ResumeLayout(false);
            addressingLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)portControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)destinyControl).EndInit();
            confirmationMessagesGb.ResumeLayout(false);
            confirmationMessagesGb.PerformLayout();
            confirmationMessagesLayout.ResumeLayout(false);
            confirmationMessagesLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)timeoutConnectionControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)keepAliveControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)retriesControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)timeoutConfirmationControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.TableLayoutPanel addressingLayout;
        private System.Windows.Forms.Label destinyLabel;
        private System.Windows.Forms.Label ipLabel;
        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.GroupBox addressingGb;
        private System.Windows.Forms.Label keepAliveLabel;
        private UtilityUI.Controls.NumericUpDownExtended keepAliveControl;
        private UtilityUI.Controls.NumericUpDownExtended destinyControl;
        private UtilityUI.Controls.NumericUpDownExtended portControl;
        private iptb.IPTextBox ipControl;
        private System.Windows.Forms.GroupBox confirmationMessagesGb;
        private System.Windows.Forms.TableLayoutPanel confirmationMessagesLayout;
        private System.Windows.Forms.Label modeLabel;
        private System.Windows.Forms.Label retriesLabel;
        private System.Windows.Forms.Label timeoutConfirmationLabel;
        private UtilityUI.Controls.NumericUpDownExtended retriesControl;
        private UtilityUI.Controls.NumericUpDownExtended timeoutConfirmationControl;
        private System.Windows.Forms.ComboBox modeControl;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Label timeoutConnectionLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeoutConnectionControl;
    }
}
