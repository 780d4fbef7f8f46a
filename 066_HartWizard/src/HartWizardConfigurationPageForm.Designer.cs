namespace HartWizard
{
	partial class HartWizardConfigurationPageForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Button ButtonGenerate;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private Evsatro.Forms.Grids.ImprovedDataGridView dataGridView;
		private System.Windows.Forms.DataGridViewTextBoxColumn DeviceTagColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn MasterSlotColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ProfibusAdressColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn SlotColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn ChannelColumn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HartWizardConfigurationPageForm));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.ButtonGenerate = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.dataGridView = new Evsatro.Forms.Grids.ImprovedDataGridView();
			this.DeviceTagColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.MasterSlotColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ProfibusAdressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.SlotColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ChannelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tableLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoSize = true;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 6);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(566, 434);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.Controls.Add(this.ButtonGenerate);
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(427, 411);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(139, 23);
			this.flowLayoutPanel1.TabIndex = 1;
			// 
			// ButtonGenerate
			// 
			this.ButtonGenerate.Location = new System.Drawing.Point(0, 0);
			this.ButtonGenerate.Margin = new System.Windows.Forms.Padding(0, 0, 10, 0);
			this.ButtonGenerate.Name = "ButtonGenerate";
			this.ButtonGenerate.Size = new System.Drawing.Size(129, 23);
			this.ButtonGenerate.TabIndex = 0;
			this.ButtonGenerate.Text = "Generate Code";
			this.ButtonGenerate.UseVisualStyleBackColor = true;
			this.ButtonGenerate.Click += new System.EventHandler(this.ButtonGenerate_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.AutoSize = true;
			this.groupBox1.Controls.Add(this.dataGridView);
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(0);
			this.groupBox1.Size = new System.Drawing.Size(560, 405);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "HART Variables";
			// 
			// dataGridView
			// 
			this.dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.DeviceTagColumn,
			this.MasterSlotColumn,
			this.ProfibusAdressColumn,
			this.SlotColumn,
			this.ChannelColumn});
			this.dataGridView.Location = new System.Drawing.Point(8, 16);
			this.dataGridView.Margin = new System.Windows.Forms.Padding(5);
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridView.Size = new System.Drawing.Size(547, 371);
			this.dataGridView.TabIndex = 0;
			this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellEndEdit);
			this.dataGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DataGridView_KeyUp);
			// 
			// DeviceTagColumn
			// 
			this.DeviceTagColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.DeviceTagColumn.HeaderText = "Device Tag";
			this.DeviceTagColumn.Name = "DeviceTagColumn";
			this.DeviceTagColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.DeviceTagColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// MasterSlotColumn
			// 
			this.MasterSlotColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.MasterSlotColumn.HeaderText = "PROFIBUS Master Slot";
			this.MasterSlotColumn.Name = "MasterSlotColumn";
			// 
			// ProfibusAdressColumn
			// 
			this.ProfibusAdressColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ProfibusAdressColumn.HeaderText = "PROFIBUS Remote Address";
			this.ProfibusAdressColumn.Name = "ProfibusAdressColumn";
			// 
			// SlotColumn
			// 
			this.SlotColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.SlotColumn.HeaderText = "Module Slot";
			this.SlotColumn.Name = "SlotColumn";
			// 
			// ChannelColumn
			// 
			this.ChannelColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.ChannelColumn.HeaderText = "Module Channel";
			this.ChannelColumn.Name = "ChannelColumn";
			// 
			// HartWizardConfigurationPageForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(575, 449);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HartWizardConfigurationPageForm";
			this.ShowInTaskbar = false;
			this.Text = "HART Configuration";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
