namespace Dnp3.Server.ModulePages
{
    partial class ClientConnectedApplicationLayerControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// One row per parameter; the loader gives the labels and check boxes their texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.multiFragmentedControl = new System.Windows.Forms.CheckBox();
            this.confirmMultiFragmentedControl = new System.Windows.Forms.CheckBox();
            this.fragmentLengthLabel = new System.Windows.Forms.Label();
            this.fragmentLengthControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.confirmationTimeOutLabel = new System.Windows.Forms.Label();
            this.confirmationTimeOutControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.timeSynchronizationControl = new System.Windows.Forms.CheckBox();
            this.synchronizationTimeOutLabel = new System.Windows.Forms.Label();
            this.synchronizationTimeOutControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.useLocalTimeControl = new System.Windows.Forms.CheckBox();
            this.timeSyncInLocalTimeControl = new System.Windows.Forms.CheckBox();
            this.selectOperateLabel = new System.Windows.Forms.Label();
            this.selectOperateControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.transmissionModeLabel = new System.Windows.Forms.Label();
            this.transmissionModeControl = new System.Windows.Forms.ComboBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.AutoSize = true;
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainLayout.Controls.Add(this.multiFragmentedControl, 0, 0);
            this.mainLayout.Controls.Add(this.confirmMultiFragmentedControl, 0, 1);
            this.mainLayout.Controls.Add(this.fragmentLengthLabel, 0, 2);
            this.mainLayout.Controls.Add(this.fragmentLengthControl, 1, 2);
            this.mainLayout.Controls.Add(this.confirmationTimeOutLabel, 0, 3);
            this.mainLayout.Controls.Add(this.confirmationTimeOutControl, 1, 3);
            this.mainLayout.Controls.Add(this.timeSynchronizationControl, 0, 4);
            this.mainLayout.Controls.Add(this.synchronizationTimeOutLabel, 0, 5);
            this.mainLayout.Controls.Add(this.synchronizationTimeOutControl, 1, 5);
            this.mainLayout.Controls.Add(this.useLocalTimeControl, 0, 6);
            this.mainLayout.Controls.Add(this.timeSyncInLocalTimeControl, 0, 7);
            this.mainLayout.Controls.Add(this.selectOperateLabel, 0, 8);
            this.mainLayout.Controls.Add(this.selectOperateControl, 1, 8);
            this.mainLayout.Controls.Add(this.transmissionModeLabel, 0, 9);
            this.mainLayout.Controls.Add(this.transmissionModeControl, 1, 9);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 10;
            this.mainLayout.SetColumnSpan(this.multiFragmentedControl, 2);
            this.mainLayout.SetColumnSpan(this.confirmMultiFragmentedControl, 2);
            this.mainLayout.SetColumnSpan(this.timeSynchronizationControl, 2);
            this.mainLayout.SetColumnSpan(this.useLocalTimeControl, 2);
            this.mainLayout.SetColumnSpan(this.timeSyncInLocalTimeControl, 2);
            this.multiFragmentedControl.AutoSize = true;
            this.confirmMultiFragmentedControl.AutoSize = true;
            this.timeSynchronizationControl.AutoSize = true;
            this.useLocalTimeControl.AutoSize = true;
            this.timeSyncInLocalTimeControl.AutoSize = true;
            this.fragmentLengthLabel.AutoSize = true;
            this.confirmationTimeOutLabel.AutoSize = true;
            this.synchronizationTimeOutLabel.AutoSize = true;
            this.selectOperateLabel.AutoSize = true;
            this.transmissionModeLabel.AutoSize = true;
            this.transmissionModeControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.transmissionModeControl.Width = 300;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // ClientConnectedApplicationLayerControl
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.mainLayout);
            this.Name = "ClientConnectedApplicationLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.CheckBox multiFragmentedControl;
        private System.Windows.Forms.CheckBox confirmMultiFragmentedControl;
        private System.Windows.Forms.Label fragmentLengthLabel;
        private UtilityUI.Controls.NumericUpDownExtended fragmentLengthControl;
        private System.Windows.Forms.Label confirmationTimeOutLabel;
        private UtilityUI.Controls.NumericUpDownExtended confirmationTimeOutControl;
        private System.Windows.Forms.CheckBox timeSynchronizationControl;
        private System.Windows.Forms.Label synchronizationTimeOutLabel;
        private UtilityUI.Controls.NumericUpDownExtended synchronizationTimeOutControl;
        private System.Windows.Forms.CheckBox useLocalTimeControl;
        private System.Windows.Forms.CheckBox timeSyncInLocalTimeControl;
        private System.Windows.Forms.Label selectOperateLabel;
        private UtilityUI.Controls.NumericUpDownExtended selectOperateControl;
        private System.Windows.Forms.Label transmissionModeLabel;
        private System.Windows.Forms.ComboBox transmissionModeControl;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
