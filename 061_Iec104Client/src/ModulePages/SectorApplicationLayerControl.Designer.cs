namespace Iec104.Client.ModulePages
{
    partial class SectorApplicationLayerControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.Label generalInterrogationPeriodLabel;
        private UtilityUI.Controls.NumericUpDownExtended generalInterrogationPeriodControl;
        private System.Windows.Forms.Label counterInterrogationPeriodLabel;
        private UtilityUI.Controls.NumericUpDownExtended counterInterrogationPeriodControl;
        private System.Windows.Forms.Label commandResponseTimeOutLabel;
        private UtilityUI.Controls.NumericUpDownExtended commandResponseTimeOutControl;
        private System.Windows.Forms.Label enableCommunicationLossEventsLabel;
        private System.Windows.Forms.CheckBox enableCommunicationLossEventsControl;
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
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.generalInterrogationPeriodLabel = new System.Windows.Forms.Label();
            this.generalInterrogationPeriodControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.counterInterrogationPeriodLabel = new System.Windows.Forms.Label();
            this.counterInterrogationPeriodControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.commandResponseTimeOutLabel = new System.Windows.Forms.Label();
            this.commandResponseTimeOutControl = new UtilityUI.Controls.NumericUpDownExtended();
            this.enableCommunicationLossEventsLabel = new System.Windows.Forms.Label();
            this.enableCommunicationLossEventsControl = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.generalInterrogationPeriodControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.counterInterrogationPeriodControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandResponseTimeOutControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.AutoSize = true;
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.mainLayout.Controls.Add(this.generalInterrogationPeriodLabel, 0, 0);
            this.mainLayout.Controls.Add(this.generalInterrogationPeriodControl, 1, 0);
            this.mainLayout.Controls.Add(this.counterInterrogationPeriodLabel, 0, 1);
            this.mainLayout.Controls.Add(this.counterInterrogationPeriodControl, 1, 1);
            this.mainLayout.Controls.Add(this.commandResponseTimeOutLabel, 0, 2);
            this.mainLayout.Controls.Add(this.commandResponseTimeOutControl, 1, 2);
            this.mainLayout.Controls.Add(this.enableCommunicationLossEventsLabel, 0, 3);
            this.mainLayout.Controls.Add(this.enableCommunicationLossEventsControl, 1, 3);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 4;
            // 
            // labels and controls
            // 
            this.generalInterrogationPeriodLabel.AutoSize = true;
            this.generalInterrogationPeriodLabel.Name = "generalInterrogationPeriodLabel";
            this.generalInterrogationPeriodControl.Name = "generalInterrogationPeriodControl";
            this.counterInterrogationPeriodLabel.AutoSize = true;
            this.counterInterrogationPeriodLabel.Name = "counterInterrogationPeriodLabel";
            this.counterInterrogationPeriodControl.Name = "counterInterrogationPeriodControl";
            this.commandResponseTimeOutLabel.AutoSize = true;
            this.commandResponseTimeOutLabel.Name = "commandResponseTimeOutLabel";
            this.commandResponseTimeOutControl.Name = "commandResponseTimeOutControl";
            this.enableCommunicationLossEventsLabel.AutoSize = true;
            this.enableCommunicationLossEventsLabel.Name = "enableCommunicationLossEventsLabel";
            this.enableCommunicationLossEventsControl.AutoSize = true;
            this.enableCommunicationLossEventsControl.Name = "enableCommunicationLossEventsControl";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // SectorApplicationLayerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "SectorApplicationLayerControl";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.generalInterrogationPeriodControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.counterInterrogationPeriodControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commandResponseTimeOutControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
