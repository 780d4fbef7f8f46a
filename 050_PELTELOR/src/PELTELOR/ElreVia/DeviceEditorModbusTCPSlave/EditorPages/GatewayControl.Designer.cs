namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages
{
    partial class GatewayControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayControl));
            this.EnableCheckBox = new System.Windows.Forms.CheckBox();
            this.BaudrateComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ComPortNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ComPortNumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // EnableCheckBox
            // 
            resources.ApplyResources(this.EnableCheckBox, "EnableCheckBox");
            this.EnableCheckBox.Name = "EnableCheckBox";
            this.EnableCheckBox.UseVisualStyleBackColor = true;
            this.EnableCheckBox.CheckedChanged += new System.EventHandler(this.EnableCheckBox_CheckedChanged);
            // 
            // BaudrateComboBox
            // 
            this.BaudrateComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.BaudrateComboBox, "BaudrateComboBox");
            this.BaudrateComboBox.Name = "BaudrateComboBox";
            this.BaudrateComboBox.SelectedIndexChanged += new System.EventHandler(this.BaudrateComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ComPortNumericUpDown
            // 
            resources.ApplyResources(this.ComPortNumericUpDown, "ComPortNumericUpDown");
            this.ComPortNumericUpDown.Name = "ComPortNumericUpDown";
            this.ComPortNumericUpDown.ValueChanged += new System.EventHandler(this.ComPortnumericUpDown_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // GatewayControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ComPortNumericUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BaudrateComboBox);
            this.Controls.Add(this.EnableCheckBox);
            this.Name = "GatewayControl";
            ((System.ComponentModel.ISupportInitialize)(this.ComPortNumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox EnableCheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown ComPortNumericUpDown;
        private System.Windows.Forms.Label label2;
        internal System.Windows.Forms.ComboBox BaudrateComboBox;
    }
}
