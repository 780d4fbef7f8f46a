namespace Dnp3.Server.ModulePages
{
    partial class ClientConnectedUnsolicitedMessagesControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientConnectedUnsolicitedMessagesControl));
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.enableControl = new System.Windows.Forms.CheckBox();
            this.controlGB = new System.Windows.Forms.GroupBox();
            this.controlGBLayout = new System.Windows.Forms.TableLayoutPanel();
            this.retriesLabel = new System.Windows.Forms.Label();
            this.retriesControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeOutLabel = new System.Windows.Forms.Label();
            this.offlineRetryDelayLabel = new System.Windows.Forms.Label();
            this.timeOutControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.offlineRetryDelayControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.triggeringConditionsGB = new System.Windows.Forms.GroupBox();
            this.triggeringConditionsGBLayout = new System.Windows.Forms.TableLayoutPanel();
            this.class1QuantityControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.minimumQuantityLabel = new System.Windows.Forms.Label();
            this.class1QuantityLabel = new System.Windows.Forms.Label();
            this.class2QuantityLabel = new System.Windows.Forms.Label();
            this.class3QuantityLabel = new System.Windows.Forms.Label();
            this.class2QuantityControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.class3QuantityControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeLabel = new System.Windows.Forms.Label();
            this.class1TimeLabel = new System.Windows.Forms.Label();
            this.class1TimeControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.class2TimeLabel = new System.Windows.Forms.Label();
            this.class2TimeControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.class3TimeLabel = new System.Windows.Forms.Label();
            this.class3TimeControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.controlGB.SuspendLayout();
            this.controlGBLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.retriesControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.offlineRetryDelayControl)).BeginInit();
            this.triggeringConditionsGB.SuspendLayout();
            this.triggeringConditionsGBLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.class1QuantityControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.class2QuantityControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.class3QuantityControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.class1TimeControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.class2TimeControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.class3TimeControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            resources.ApplyResources(this.mainLayout, "mainLayout");
            this.mainLayout.Controls.Add(this.enableControl, 0, 0);
            this.mainLayout.Controls.Add(this.controlGB, 0, 1);
            this.mainLayout.Controls.Add(this.triggeringConditionsGB, 0, 2);
            this.mainLayout.Name = "mainLayout";
            // 
            // enableControl
            // 
            resources.ApplyResources(this.enableControl, "enableControl");
            this.enableControl.Name = "enableControl";
            this.enableControl.UseVisualStyleBackColor = true;
            this.enableControl.CheckedChanged += new System.EventHandler(this.EnableControl_CheckedChanged);
            // 
            // controlGB
            // 
            resources.ApplyResources(this.controlGB, "controlGB");
            this.controlGB.Controls.Add(this.controlGBLayout);
            this.controlGB.Name = "controlGB";
            this.controlGB.TabStop = false;
            // 
            // controlGBLayout
            // 
            resources.ApplyResources(this.controlGBLayout, "controlGBLayout");
            this.controlGBLayout.Controls.Add(this.retriesLabel, 0, 0);
            this.controlGBLayout.Controls.Add(this.retriesControl, 1, 0);
            this.controlGBLayout.Controls.Add(this.timeOutLabel, 0, 1);
            this.controlGBLayout.Controls.Add(this.offlineRetryDelayLabel, 0, 2);
            this.controlGBLayout.Controls.Add(this.timeOutControl, 1, 1);
            this.controlGBLayout.Controls.Add(this.offlineRetryDelayControl, 1, 2);
            this.controlGBLayout.Name = "controlGBLayout";
            // 
            // retriesLabel
            // 
            resources.ApplyResources(this.retriesLabel, "retriesLabel");
            this.retriesLabel.Name = "retriesLabel";
            // 
            // retriesControl
            // 
            resources.ApplyResources(this.retriesControl, "retriesControl");
            this.retriesControl.Name = "retriesControl";
            // 
            // timeOutLabel
            // 
            resources.ApplyResources(this.timeOutLabel, "timeOutLabel");
            this.timeOutLabel.Name = "timeOutLabel";
            // 
            // offlineRetryDelayLabel
            // 
            resources.ApplyResources(this.offlineRetryDelayLabel, "offlineRetryDelayLabel");
            this.offlineRetryDelayLabel.Name = "offlineRetryDelayLabel";
            // 
            // timeOutControl
            // 
            resources.ApplyResources(this.timeOutControl, "timeOutControl");
            this.timeOutControl.Name = "timeOutControl";
            // 
            // offlineRetryDelayControl
            // 
            resources.ApplyResources(this.offlineRetryDelayControl, "offlineRetryDelayControl");
            this.offlineRetryDelayControl.Name = "offlineRetryDelayControl";
            // 
            // triggeringConditionsGB
            // 
            resources.ApplyResources(this.triggeringConditionsGB, "triggeringConditionsGB");
            this.triggeringConditionsGB.Controls.Add(this.triggeringConditionsGBLayout);
            this.triggeringConditionsGB.Name = "triggeringConditionsGB";
            this.triggeringConditionsGB.TabStop = false;
            // 
            // triggeringConditionsGBLayout
            // 
            resources.ApplyResources(this.triggeringConditionsGBLayout, "triggeringConditionsGBLayout");
            this.triggeringConditionsGBLayout.Controls.Add(this.class1QuantityControl, 1, 1);
            this.triggeringConditionsGBLayout.Controls.Add(this.minimumQuantityLabel, 1, 0);
            this.triggeringConditionsGBLayout.Controls.Add(this.class1QuantityLabel, 0, 1);
            this.triggeringConditionsGBLayout.Controls.Add(this.class2QuantityLabel, 0, 2);
            this.triggeringConditionsGBLayout.Controls.Add(this.class3QuantityLabel, 0, 3);
            this.triggeringConditionsGBLayout.Controls.Add(this.class2QuantityControl, 1, 2);
            this.triggeringConditionsGBLayout.Controls.Add(this.class3QuantityControl, 1, 3);
            this.triggeringConditionsGBLayout.Controls.Add(this.timeLabel, 1, 4);
            this.triggeringConditionsGBLayout.Controls.Add(this.class1TimeLabel, 0, 5);
            this.triggeringConditionsGBLayout.Controls.Add(this.class1TimeControl, 1, 5);
            this.triggeringConditionsGBLayout.Controls.Add(this.class2TimeLabel, 0, 6);
            this.triggeringConditionsGBLayout.Controls.Add(this.class2TimeControl, 1, 6);
            this.triggeringConditionsGBLayout.Controls.Add(this.class3TimeLabel, 0, 7);
            this.triggeringConditionsGBLayout.Controls.Add(this.class3TimeControl, 1, 7);
            this.triggeringConditionsGBLayout.Name = "triggeringConditionsGBLayout";
            // 
            // class1QuantityControl
            // 
            resources.ApplyResources(this.class1QuantityControl, "class1QuantityControl");
            this.class1QuantityControl.Name = "class1QuantityControl";
            // 
            // minimumQuantityLabel
            // 
            resources.ApplyResources(this.minimumQuantityLabel, "minimumQuantityLabel");
            this.minimumQuantityLabel.Name = "minimumQuantityLabel";
            // 
            // class1QuantityLabel
            // 
            resources.ApplyResources(this.class1QuantityLabel, "class1QuantityLabel");
            this.class1QuantityLabel.Name = "class1QuantityLabel";
            // 
            // class2QuantityLabel
            // 
            resources.ApplyResources(this.class2QuantityLabel, "class2QuantityLabel");
            this.class2QuantityLabel.Name = "class2QuantityLabel";
            // 
            // class3QuantityLabel
            // 
            resources.ApplyResources(this.class3QuantityLabel, "class3QuantityLabel");
            this.class3QuantityLabel.Name = "class3QuantityLabel";
            // 
            // class2QuantityControl
            // 
            resources.ApplyResources(this.class2QuantityControl, "class2QuantityControl");
            this.class2QuantityControl.Name = "class2QuantityControl";
            // 
            // class3QuantityControl
            // 
            resources.ApplyResources(this.class3QuantityControl, "class3QuantityControl");
            this.class3QuantityControl.Name = "class3QuantityControl";
            // 
            // timeLabel
            // 
            resources.ApplyResources(this.timeLabel, "timeLabel");
            this.timeLabel.Name = "timeLabel";
            // 
            // class1TimeLabel
            // 
            resources.ApplyResources(this.class1TimeLabel, "class1TimeLabel");
            this.class1TimeLabel.Name = "class1TimeLabel";
            // 
            // class1TimeControl
            // 
            resources.ApplyResources(this.class1TimeControl, "class1TimeControl");
            this.class1TimeControl.Name = "class1TimeControl";
            // 
            // class2TimeLabel
            // 
            resources.ApplyResources(this.class2TimeLabel, "class2TimeLabel");
            this.class2TimeLabel.Name = "class2TimeLabel";
            // 
            // class2TimeControl
            // 
            resources.ApplyResources(this.class2TimeControl, "class2TimeControl");
            this.class2TimeControl.Name = "class2TimeControl";
            // 
            // class3TimeLabel
            // 
            resources.ApplyResources(this.class3TimeLabel, "class3TimeLabel");
            this.class3TimeLabel.Name = "class3TimeLabel";
            // 
            // class3TimeControl
            // 
            resources.ApplyResources(this.class3TimeControl, "class3TimeControl");
            this.class3TimeControl.Name = "class3TimeControl";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ClientConnectedUnsolicitedMessagesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "ClientConnectedUnsolicitedMessagesControl";
            this.Load += new System.EventHandler(this.ClientConnectedUnsolicitedMessagesLayerControl_Load);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.controlGB.ResumeLayout(false);
            this.controlGB.PerformLayout();
            this.controlGBLayout.ResumeLayout(false);
            this.controlGBLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.retriesControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeOutControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.offlineRetryDelayControl)).EndInit();
            this.triggeringConditionsGB.ResumeLayout(false);
            this.triggeringConditionsGB.PerformLayout();
            this.triggeringConditionsGBLayout.ResumeLayout(false);
            this.triggeringConditionsGBLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.class1QuantityControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.class2QuantityControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.class3QuantityControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.class1TimeControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.class2TimeControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.class3TimeControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.CheckBox enableControl;
        private System.Windows.Forms.GroupBox controlGB;
        private System.Windows.Forms.TableLayoutPanel controlGBLayout;
        private System.Windows.Forms.Label retriesLabel;
        private UtilityUI.Controls.NumericUpDownExtended retriesControl;
        private System.Windows.Forms.Label timeOutLabel;
        private System.Windows.Forms.Label offlineRetryDelayLabel;
        private UtilityUI.Controls.NumericUpDownExtended timeOutControl;
        private UtilityUI.Controls.NumericUpDownExtended offlineRetryDelayControl;
        private System.Windows.Forms.GroupBox triggeringConditionsGB;
        private System.Windows.Forms.TableLayoutPanel triggeringConditionsGBLayout;
        private UtilityUI.Controls.NumericUpDownExtended class1QuantityControl;
        private System.Windows.Forms.Label minimumQuantityLabel;
        private System.Windows.Forms.Label class1QuantityLabel;
        private System.Windows.Forms.Label class2QuantityLabel;
        private System.Windows.Forms.Label class3QuantityLabel;
        private UtilityUI.Controls.NumericUpDownExtended class2QuantityControl;
        private UtilityUI.Controls.NumericUpDownExtended class3QuantityControl;
        private System.Windows.Forms.Label class1TimeLabel;
        private System.Windows.Forms.Label class2TimeLabel;
        private System.Windows.Forms.Label class3TimeLabel;
        private UtilityUI.Controls.NumericUpDownExtended class1TimeControl;
        private UtilityUI.Controls.NumericUpDownExtended class2TimeControl;
        private UtilityUI.Controls.NumericUpDownExtended class3TimeControl;
        private System.Windows.Forms.Label timeLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
