using System.Windows.Forms;
using UtilityUI.Controls;

namespace Dnp3.Server.ModulePages
{
    partial class ClientConnectedDataLinkLayerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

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
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(ClientConnectedDataLinkLayerControl));
            this.mainLayout = new global::System.Windows.Forms.TableLayoutPanel();
            this.addressingGB = new global::System.Windows.Forms.GroupBox();
            this.addressingGBLayout = new global::System.Windows.Forms.TableLayoutPanel();
            this.originLabel = new global::System.Windows.Forms.Label();
            this.destinyLabel = new global::System.Windows.Forms.Label();
            this.clientIPLabel = new global::System.Windows.Forms.Label();
            this.listenPortLabel = new global::System.Windows.Forms.Label();
            this.validateDNPAddressesControl = new global::System.Windows.Forms.CheckBox();
            this.enablesSelfAddressingControl = new global::System.Windows.Forms.CheckBox();
            this.originControl = new NumericUpDownExtended();
            this.destinyControl = new NumericUpDownExtended();
            this.listenPortControl = new NumericUpDownExtended();
            this.clientIPControl = new global::iptb.IPTextBox();
            this.confirmationMessagesGB = new global::System.Windows.Forms.GroupBox();
            this.confirmationMessagesGBLayout = new global::System.Windows.Forms.TableLayoutPanel();
            this.keepAliveControl = new NumericUpDownExtended();
            this.keepAliveLabel = new global::System.Windows.Forms.Label();
            this.modeLabel = new global::System.Windows.Forms.Label();
            this.retriesLabel = new global::System.Windows.Forms.Label();
            this.timeOutLabel = new global::System.Windows.Forms.Label();
            this.modeControl = new global::System.Windows.Forms.ComboBox();
            this.retriesControl = new NumericUpDownExtended();
            this.timeOutControl = new NumericUpDownExtended();
            this.errorProvider = new global::System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.addressingGB.SuspendLayout();
            this.addressingGBLayout.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.originControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.destinyControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.listenPortControl)).BeginInit();
            this.confirmationMessagesGB.SuspendLayout();
            this.confirmationMessagesGBLayout.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.keepAliveControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.retriesControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.timeOutControl)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.addressingGB, 0, 0);
            this.mainLayout.Controls.Add(this.confirmationMessagesGB, 0, 1);
            this.mainLayout.Name = "mainLayout";
            // 
            // addressingGB
            // 
            resources.ApplyResources(this.addressingGB, "addressingGB");
            this.addressingGB.Controls.Add(this.addressingGBLayout);
            this.addressingGB.Name = "addressingGB";
            this.addressingGB.TabStop = false;
            // 
            // addressingGBLayout
            // 
            resources.ApplyResources(this.addressingGBLayout, "addressingGBLayout");
            this.addressingGBLayout.Controls.Add(this.originLabel, 0, 0);
            this.addressingGBLayout.Controls.Add(this.destinyLabel, 0, 1);
            this.addressingGBLayout.Controls.Add(this.clientIPLabel, 0, 2);
            this.addressingGBLayout.Controls.Add(this.listenPortLabel, 0, 3);
            this.addressingGBLayout.Controls.Add(this.validateDNPAddressesControl, 0, 4);
            this.addressingGBLayout.Controls.Add(this.enablesSelfAddressingControl, 0, 5);
            this.addressingGBLayout.Controls.Add(this.originControl, 1, 0);
            this.addressingGBLayout.Controls.Add(this.destinyControl, 1, 1);
            this.addressingGBLayout.Controls.Add(this.listenPortControl, 1, 3);
            this.addressingGBLayout.Controls.Add(this.clientIPControl, 1, 2);
            this.addressingGBLayout.Name = "addressingGBLayout";
            // 
            // originLabel
            // 
            resources.ApplyResources(this.originLabel, "originLabel");
            this.originLabel.Name = "originLabel";
            // 
            // destinyLabel
            // 
            resources.ApplyResources(this.destinyLabel, "destinyLabel");
            this.destinyLabel.Name = "destinyLabel";
            // 
            // clientIPLabel
            // 
            resources.ApplyResources(this.clientIPLabel, "clientIPLabel");
            this.clientIPLabel.Name = "clientIPLabel";
            // 
            // listenPortLabel
            // 
            resources.ApplyResources(this.listenPortLabel, "listenPortLabel");
            this.listenPortLabel.Name = "listenPortLabel";
            // 
            // validateDNPAddressesControl
            // 
            resources.ApplyResources(this.validateDNPAddressesControl, "validateDNPAddressesControl");
            this.addressingGBLayout.SetColumnSpan(this.validateDNPAddressesControl, 2);
            this.validateDNPAddressesControl.Name = "validateDNPAddressesControl";
            this.validateDNPAddressesControl.UseVisualStyleBackColor = true;
            // 
            // enablesSelfAddressingControl
            // 
            resources.ApplyResources(this.enablesSelfAddressingControl, "enablesSelfAddressingControl");
            this.addressingGBLayout.SetColumnSpan(this.enablesSelfAddressingControl, 2);
            this.enablesSelfAddressingControl.Name = "enablesSelfAddressingControl";
            this.enablesSelfAddressingControl.UseVisualStyleBackColor = true;
            // 
            // originControl
            // 
            resources.ApplyResources(this.originControl, "originControl");
            this.originControl.Name = "originControl";
            // 
            // destinyControl
            // 
            resources.ApplyResources(this.destinyControl, "destinyControl");
            this.destinyControl.Name = "destinyControl";
            // 
            // listenPortControl
            // 
            resources.ApplyResources(this.listenPortControl, "listenPortControl");
            this.listenPortControl.Name = "listenPortControl";
            // 
            // clientIPControl
            // 
            resources.ApplyResources(this.clientIPControl, "clientIPControl");
            this.clientIPControl.IpByteArray = new byte[4];
            this.clientIPControl.Name = "clientIPControl";
            this.clientIPControl.ToolTipText = "";
            // 
            // confirmationMessagesGB
            // 
            resources.ApplyResources(this.confirmationMessagesGB, "confirmationMessagesGB");
            this.confirmationMessagesGB.Controls.Add(this.confirmationMessagesGBLayout);
            this.confirmationMessagesGB.Name = "confirmationMessagesGB";
            this.confirmationMessagesGB.TabStop = false;
            // 
            // confirmationMessagesGBLayout
            // 
            resources.ApplyResources(this.confirmationMessagesGBLayout, "confirmationMessagesGBLayout");
            this.confirmationMessagesGBLayout.Controls.Add(this.keepAliveControl, 1, 4);
            this.confirmationMessagesGBLayout.Controls.Add(this.keepAliveLabel, 0, 4);
            this.confirmationMessagesGBLayout.Controls.Add(this.modeLabel, 0, 0);
            this.confirmationMessagesGBLayout.Controls.Add(this.retriesLabel, 0, 1);
            this.confirmationMessagesGBLayout.Controls.Add(this.timeOutLabel, 0, 2);
            this.confirmationMessagesGBLayout.Controls.Add(this.modeControl, 1, 0);
            this.confirmationMessagesGBLayout.Controls.Add(this.retriesControl, 1, 1);
            this.confirmationMessagesGBLayout.Controls.Add(this.timeOutControl, 1, 2);
            this.confirmationMessagesGBLayout.Name = "confirmationMessagesGBLayout";
            // 
            // keepAliveControl
            // 
            resources.ApplyResources(this.keepAliveControl, "keepAliveControl");
            this.keepAliveControl.Name = "keepAliveControl";
            // 
            // keepAliveLabel
            // 
            resources.ApplyResources(this.keepAliveLabel, "keepAliveLabel");
            this.keepAliveLabel.Name = "keepAliveLabel";
            // 
            // modeLabel
            // 
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.Name = "modeLabel";
            // 
            // retriesLabel
            // 
            resources.ApplyResources(this.retriesLabel, "retriesLabel");
            this.retriesLabel.Name = "retriesLabel";
            // 
            // timeOutLabel
            // 
            resources.ApplyResources(this.timeOutLabel, "timeOutLabel");
            this.timeOutLabel.Name = "timeOutLabel";
            // 
            // modeControl
            // 
            resources.ApplyResources(this.modeControl, "modeControl");
            this.modeControl.FormattingEnabled = true;
            this.modeControl.Name = "modeControl";
            // 
            // retriesControl
            // 
            resources.ApplyResources(this.retriesControl, "retriesControl");
            this.retriesControl.Name = "retriesControl";
            // 
            // timeOutControl
            // 
            resources.ApplyResources(this.timeOutControl, "timeOutControl");
            this.timeOutControl.Name = "timeOutControl";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ClientConnectedDataLinkLayerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "ClientConnectedDataLinkLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.addressingGB.ResumeLayout(false);
            this.addressingGB.PerformLayout();
            this.addressingGBLayout.ResumeLayout(false);
            this.addressingGBLayout.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.originControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.destinyControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.listenPortControl)).EndInit();
            this.confirmationMessagesGB.ResumeLayout(false);
            this.confirmationMessagesGB.PerformLayout();
            this.confirmationMessagesGBLayout.ResumeLayout(false);
            this.confirmationMessagesGBLayout.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.keepAliveControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.retriesControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.timeOutControl)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Label primary address
        /// </summary>
        private global::System.Windows.Forms.Label originLabel;

        /// <summary>
        /// Label destination address
        /// </summary>
        private global::System.Windows.Forms.Label destinyLabel;
        private global::System.Windows.Forms.GroupBox confirmationMessagesGB;
        private global::System.Windows.Forms.TableLayoutPanel confirmationMessagesGBLayout;
        private global::System.Windows.Forms.GroupBox addressingGB;
        private global::System.Windows.Forms.TableLayoutPanel addressingGBLayout;
        private global::System.Windows.Forms.Label modeLabel;
        private global::System.Windows.Forms.Label retriesLabel;
        private global::System.Windows.Forms.Label timeOutLabel;

        /// <summary>
        /// IP remote control label
        /// </summary>
        private global::System.Windows.Forms.Label clientIPLabel;

        /// <summary>
        /// Listener port control label
        /// </summary>
        private global::System.Windows.Forms.Label listenPortLabel;
        private TableLayoutPanel mainLayout;
        private ComboBox modeControl;
        private CheckBox validateDNPAddressesControl;
        private NumericUpDownExtended originControl;
        private NumericUpDownExtended retriesControl;
        private NumericUpDownExtended timeOutControl;
        private NumericUpDownExtended destinyControl;
        private NumericUpDownExtended listenPortControl;
        private iptb.IPTextBox clientIPControl;
        private CheckBox enablesSelfAddressingControl;
        private NumericUpDownExtended keepAliveControl;
        private Label keepAliveLabel;
        private ErrorProvider errorProvider;
    }
}
