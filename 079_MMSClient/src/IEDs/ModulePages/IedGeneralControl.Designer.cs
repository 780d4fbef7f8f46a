namespace MMS.Client.IEDs.ModulePages
{
    partial class IedGeneralControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel MainTableLayoutPanel;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBox2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox TypeLbl;
        private System.Windows.Forms.TextBox ManufacturerLbl;
        private System.Windows.Forms.TextBox VersionLbl;
        private System.Windows.Forms.TextBox DescriptionTbt;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBox4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.Label label18;
        private iptb.IPTextBox IPTextBox;
        private System.Windows.Forms.Label label17;
        private UtilityUI.Controls.NumericUpDownExtended TcpPortNmeric;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ErrorProvider IpAddressError;
        private System.Windows.Forms.TextBox ServerNameLbl;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox expandableGroupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private UtilityUI.Controls.NumericUpDownExtended StatusCheckTimeValue;
        private System.Windows.Forms.CheckBox EnableStatusCheckCb;
        private System.Windows.Forms.Label StatusCheckLbl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private UtilityUI.Controls.NumericUpDownExtended MessageTimeoutTimeValue;
        private System.Windows.Forms.Label MessageTimeoutLbl;

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IedGeneralControl));
            this.MainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.expandableGroupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.StatusCheckLbl = new System.Windows.Forms.Label();
            this.StatusCheckTimeValue = new UtilityUI.Controls.NumericUpDownExtended();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.MessageTimeoutTimeValue = new UtilityUI.Controls.NumericUpDownExtended();
            this.MessageTimeoutLbl = new System.Windows.Forms.Label();
            this.EnableStatusCheckCb = new System.Windows.Forms.CheckBox();
            this.expandableGroupBox4 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.label18 = new System.Windows.Forms.Label();
            this.IPTextBox = new iptb.IPTextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.TcpPortNmeric = new UtilityUI.Controls.NumericUpDownExtended();
            this.expandableGroupBox2 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.ServerNameLbl = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.TypeLbl = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.ManufacturerLbl = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.VersionLbl = new System.Windows.Forms.TextBox();
            this.DescriptionTbt = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.IpAddressError = new System.Windows.Forms.ErrorProvider(this.components);
            this.MainTableLayoutPanel.SuspendLayout();
            this.expandableGroupBox1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StatusCheckTimeValue)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MessageTimeoutTimeValue)).BeginInit();
            this.expandableGroupBox4.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TcpPortNmeric)).BeginInit();
            this.expandableGroupBox2.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IpAddressError)).BeginInit();
            this.SuspendLayout();
            // 
            // MainTableLayoutPanel
            // 
            resources.ApplyResources(this.MainTableLayoutPanel, "MainTableLayoutPanel");
            this.MainTableLayoutPanel.Controls.Add(this.expandableGroupBox1, 0, 2);
            this.MainTableLayoutPanel.Controls.Add(this.expandableGroupBox4, 0, 1);
            this.MainTableLayoutPanel.Controls.Add(this.expandableGroupBox2, 0, 0);
            this.MainTableLayoutPanel.Name = "MainTableLayoutPanel";
            // 
            // expandableGroupBox1
            // 
            this.expandableGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBox1.Collapsible = true;
            this.expandableGroupBox1.Controls.Add(this.tableLayoutPanel3);
            this.expandableGroupBox1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.expandableGroupBox1, "expandableGroupBox1");
            this.expandableGroupBox1.ExpandedHeight = 176;
            this.expandableGroupBox1.HeaderFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBox1.HeaderTooltip = null;
            this.expandableGroupBox1.Name = "expandableGroupBox1";
            this.expandableGroupBox1.AfterCollapse += new System.EventHandler(this.StatusCheckAfterCollapse);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel8, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.StatusCheckLbl, 0, 0);
            this.tableLayoutPanel8.Controls.Add(this.StatusCheckTimeValue, 1, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // StatusCheckLbl
            // 
            resources.ApplyResources(this.StatusCheckLbl, "StatusCheckLbl");
            this.StatusCheckLbl.Name = "StatusCheckLbl";
            // 
            // StatusCheckTimeValue
            // 
            resources.ApplyResources(this.StatusCheckTimeValue, "StatusCheckTimeValue");
            this.StatusCheckTimeValue.Name = "StatusCheckTimeValue";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.EnableStatusCheckCb, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.MessageTimeoutTimeValue, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.MessageTimeoutLbl, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // MessageTimeoutTimeValue
            // 
            resources.ApplyResources(this.MessageTimeoutTimeValue, "MessageTimeoutTimeValue");
            this.MessageTimeoutTimeValue.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.MessageTimeoutTimeValue.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MessageTimeoutTimeValue.Name = "MessageTimeoutTimeValue";
            this.MessageTimeoutTimeValue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // MessageTimeoutLbl
            // 
            resources.ApplyResources(this.MessageTimeoutLbl, "MessageTimeoutLbl");
            this.MessageTimeoutLbl.Name = "MessageTimeoutLbl";
            // 
            // EnableStatusCheckCb
            // 
            resources.ApplyResources(this.EnableStatusCheckCb, "EnableStatusCheckCb");
            this.EnableStatusCheckCb.Name = "EnableStatusCheckCb";
            this.EnableStatusCheckCb.UseVisualStyleBackColor = true;
            this.EnableStatusCheckCb.CheckedChanged += new System.EventHandler(this.OnEnableStatusCheck);
            // 
            // expandableGroupBox4
            // 
            this.expandableGroupBox4.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBox4.Collapsible = true;
            this.expandableGroupBox4.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.expandableGroupBox4, "expandableGroupBox4");
            this.expandableGroupBox4.ExpandedHeight = 91;
            this.expandableGroupBox4.HeaderFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBox4.HeaderTooltip = null;
            this.expandableGroupBox4.Name = "expandableGroupBox4";
            this.expandableGroupBox4.AfterCollapse += new System.EventHandler(this.NetworkAfterCollapse);
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.label18, 0, 1);
            this.tableLayoutPanel6.Controls.Add(this.IPTextBox, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.label17, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.TcpPortNmeric, 1, 1);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // IPTextBox
            // 
            this.IPTextBox.IpByteArray = new byte[4];
            resources.ApplyResources(this.IPTextBox, "IPTextBox");
            this.IPTextBox.Name = "IPTextBox";
            this.IPTextBox.ToolTipText = "";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // TcpPortNmeric
            // 
            resources.ApplyResources(this.TcpPortNmeric, "TcpPortNmeric");
            this.TcpPortNmeric.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.TcpPortNmeric.Name = "TcpPortNmeric";
            // 
            // expandableGroupBox2
            // 
            this.expandableGroupBox2.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBox2.Controls.Add(this.tableLayoutPanel7);
            this.expandableGroupBox2.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.expandableGroupBox2, "expandableGroupBox2");
            this.expandableGroupBox2.ExpandedHeight = 264;
            this.expandableGroupBox2.HeaderFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBox2.HeaderTooltip = null;
            this.expandableGroupBox2.Name = "expandableGroupBox2";
            this.expandableGroupBox2.AfterCollapse += new System.EventHandler(this.GeneralAfterCollapse);
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.button1, 0, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.ImportSclClick);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.ServerNameLbl, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.label13, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.label12, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.TypeLbl, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.label14, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.ManufacturerLbl, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.label15, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.VersionLbl, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.DescriptionTbt, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.label16, 0, 4);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // ServerNameLbl
            // 
            resources.ApplyResources(this.ServerNameLbl, "ServerNameLbl");
            this.ServerNameLbl.Name = "ServerNameLbl";
            this.ServerNameLbl.ReadOnly = true;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // TypeLbl
            // 
            resources.ApplyResources(this.TypeLbl, "TypeLbl");
            this.TypeLbl.Name = "TypeLbl";
            this.TypeLbl.ReadOnly = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // ManufacturerLbl
            // 
            resources.ApplyResources(this.ManufacturerLbl, "ManufacturerLbl");
            this.ManufacturerLbl.Name = "ManufacturerLbl";
            this.ManufacturerLbl.ReadOnly = true;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // VersionLbl
            // 
            resources.ApplyResources(this.VersionLbl, "VersionLbl");
            this.VersionLbl.Name = "VersionLbl";
            this.VersionLbl.ReadOnly = true;
            // 
            // DescriptionTbt
            // 
            this.DescriptionTbt.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.DescriptionTbt.ForeColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.DescriptionTbt, "DescriptionTbt");
            this.DescriptionTbt.Name = "DescriptionTbt";
            this.DescriptionTbt.ReadOnly = true;
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // IpAddressError
            // 
            this.IpAddressError.ContainerControl = this;
            // 
            // IedGeneralControl
            // 
            this.Controls.Add(this.MainTableLayoutPanel);
            this.Name = "IedGeneralControl";
            resources.ApplyResources(this, "$this");
            this.MainTableLayoutPanel.ResumeLayout(false);
            this.expandableGroupBox1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.StatusCheckTimeValue)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MessageTimeoutTimeValue)).EndInit();
            this.expandableGroupBox4.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TcpPortNmeric)).EndInit();
            this.expandableGroupBox2.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IpAddressError)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
