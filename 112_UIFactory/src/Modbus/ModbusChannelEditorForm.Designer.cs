using System;
using System.Drawing;
using System.Windows.Forms;
using UtilityUI.Controls;

using PELTELOR.ElreVia.DeviceObject;
using UIFactory.Resources;
namespace UIFactory.Modbus
{
	partial class ModbusChannelEditorForm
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

		#region Windows Form Designer generated code

		private TableLayoutPanel mainLayout;

		private FlowLayoutPanel buttonLayout;
		private Button cancelButton;
		private Button okButton;
		private GroupBox channelBox;
		private GroupBox readBox;
		private GroupBox writeBox;
		private TableLayoutPanel channelTable;
		private TableLayoutPanel readTable;
		private TableLayoutPanel writeTable;
		private Label nameLabel;
		private Label accessTypeLabel;
		private Label triggerLabel;
		private Label cycleTimeLabel;
		private Label commentLabel;
		private Label readOffsetLabel;
		private Label readLengthLabel;
		private Label errorHandlingLabel;
		private Label writeOffsetLabel;
		private Label writeLengthLabel;
		private ComboBox triggerValue;
		private ComboBox accessTypeValue;
		private TextBox nameValue;
		private TextBox commentValue;
		private NumericUpDownExtended cycleTimeValue;
		private ComboBox errorHandlingValue;
		private ComboBox readOffsetValue;
		private ComboBox writeOffsetValue;
		private TextBox readLengthValue;
		private TextBox writeLenghtValue;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.channelBox = new System.Windows.Forms.GroupBox();
			this.channelTable = new System.Windows.Forms.TableLayoutPanel();
			this.nameLabel = new System.Windows.Forms.Label();
			this.accessTypeLabel = new System.Windows.Forms.Label();
			this.triggerLabel = new System.Windows.Forms.Label();
			this.cycleTimeLabel = new System.Windows.Forms.Label();
			this.commentLabel = new System.Windows.Forms.Label();
			this.triggerValue = new System.Windows.Forms.ComboBox();
			this.accessTypeValue = new System.Windows.Forms.ComboBox();
			this.nameValue = new System.Windows.Forms.TextBox();
			this.commentValue = new System.Windows.Forms.TextBox();
			this.cycleTimeValue = new UtilityUI.Controls.NumericUpDownExtended();
			this.readBox = new System.Windows.Forms.GroupBox();
			this.readTable = new System.Windows.Forms.TableLayoutPanel();
			this.readOffsetLabel = new System.Windows.Forms.Label();
			this.readLengthLabel = new System.Windows.Forms.Label();
			this.errorHandlingLabel = new System.Windows.Forms.Label();
			this.errorHandlingValue = new System.Windows.Forms.ComboBox();
			this.writeBox = new System.Windows.Forms.GroupBox();
			this.writeTable = new System.Windows.Forms.TableLayoutPanel();
			this.writeOffsetLabel = new System.Windows.Forms.Label();
			this.writeLengthLabel = new System.Windows.Forms.Label();
			this.buttonLayout = new System.Windows.Forms.FlowLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.readOffsetValue = new System.Windows.Forms.ComboBox();
			this.writeOffsetValue = new System.Windows.Forms.ComboBox();
			this.readLengthValue = new System.Windows.Forms.TextBox();
			this.writeLenghtValue = new System.Windows.Forms.TextBox();
			this.mainLayout.SuspendLayout();
			this.channelBox.SuspendLayout();
			this.channelTable.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cycleTimeValue)).BeginInit();
			this.readBox.SuspendLayout();
			this.readTable.SuspendLayout();
			this.writeBox.SuspendLayout();
			this.writeTable.SuspendLayout();
			this.buttonLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainLayout
			// 
			this.mainLayout.AutoSize = true;
			this.mainLayout.ColumnCount = 1;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.mainLayout.Controls.Add(this.channelBox, 0, 0);
			this.mainLayout.Controls.Add(this.readBox, 0, 1);
			this.mainLayout.Controls.Add(this.writeBox, 0, 2);
			this.mainLayout.Controls.Add(this.buttonLayout, 0, 3);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 4;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.mainLayout.Size = new System.Drawing.Size(413, 358);
			this.mainLayout.TabIndex = 1;
			// 
			// channelBox
			// 
			this.channelBox.AutoSize = true;
			this.channelBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.channelBox.Controls.Add(this.channelTable);
			this.channelBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.channelBox.Location = new System.Drawing.Point(3, 3);
			this.channelBox.Name = "channelBox";
			this.channelBox.Size = new System.Drawing.Size(409, 125);
			this.channelBox.TabIndex = 2;
			this.channelBox.TabStop = false;
			this.channelBox.Text = "channelBox";
			// 
			// channelTable
			// 
			this.channelTable.AutoSize = true;
			this.channelTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.channelTable.ColumnCount = 4;
			this.channelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.channelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.channelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.channelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
			this.channelTable.Controls.Add(this.nameLabel, 0, 0);
			this.channelTable.Controls.Add(this.accessTypeLabel, 0, 1);
			this.channelTable.Controls.Add(this.triggerLabel, 0, 2);
			this.channelTable.Controls.Add(this.cycleTimeLabel, 2, 2);
			this.channelTable.Controls.Add(this.commentLabel, 0, 3);
			this.channelTable.Controls.Add(this.triggerValue, 1, 2);
			this.channelTable.Controls.Add(this.accessTypeValue, 1, 1);
			this.channelTable.Controls.Add(this.nameValue, 1, 0);
			this.channelTable.Controls.Add(this.commentValue, 1, 3);
			this.channelTable.Controls.Add(this.cycleTimeValue, 3, 2);
			this.channelTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.channelTable.Location = new System.Drawing.Point(3, 16);
			this.channelTable.Name = "channelTable";
			this.channelTable.RowCount = 4;
			this.channelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.channelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.channelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.channelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.channelTable.Size = new System.Drawing.Size(403, 106);
			this.channelTable.TabIndex = 0;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nameLabel.Location = new System.Drawing.Point(3, 3);
			this.nameLabel.Margin = new System.Windows.Forms.Padding(3);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(104, 20);
			this.nameLabel.TabIndex = 0;
			this.nameLabel.Text = "nameLabel";
			this.nameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// accessTypeLabel
			// 
			this.accessTypeLabel.AutoSize = true;
			this.accessTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.accessTypeLabel.Location = new System.Drawing.Point(3, 29);
			this.accessTypeLabel.Margin = new System.Windows.Forms.Padding(3);
			this.accessTypeLabel.Name = "accessTypeLabel";
			this.accessTypeLabel.Size = new System.Drawing.Size(104, 21);
			this.accessTypeLabel.TabIndex = 1;
			this.accessTypeLabel.Text = "accessTypeLabel";
			this.accessTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// triggerLabel
			// 
			this.triggerLabel.AutoSize = true;
			this.triggerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triggerLabel.Location = new System.Drawing.Point(3, 56);
			this.triggerLabel.Margin = new System.Windows.Forms.Padding(3);
			this.triggerLabel.Name = "triggerLabel";
			this.triggerLabel.Size = new System.Drawing.Size(104, 21);
			this.triggerLabel.TabIndex = 2;
			this.triggerLabel.Text = "triggerLabel";
			this.triggerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cycleTimeLabel
			// 
			this.cycleTimeLabel.AutoSize = true;
			this.cycleTimeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cycleTimeLabel.Location = new System.Drawing.Point(219, 56);
			this.cycleTimeLabel.Margin = new System.Windows.Forms.Padding(3);
			this.cycleTimeLabel.Name = "cycleTimeLabel";
			this.cycleTimeLabel.Size = new System.Drawing.Size(91, 21);
			this.cycleTimeLabel.TabIndex = 3;
			this.cycleTimeLabel.Text = "cycleTimeLabel";
			this.cycleTimeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// commentLabel
			// 
			this.commentLabel.AutoSize = true;
			this.commentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commentLabel.Location = new System.Drawing.Point(3, 83);
			this.commentLabel.Margin = new System.Windows.Forms.Padding(3);
			this.commentLabel.Name = "commentLabel";
			this.commentLabel.Size = new System.Drawing.Size(104, 20);
			this.commentLabel.TabIndex = 4;
			this.commentLabel.Text = "commentLabel";
			this.commentLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// triggerValue
			// 
			this.triggerValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.triggerValue.FormattingEnabled = true;
			this.triggerValue.Location = new System.Drawing.Point(113, 56);
			this.triggerValue.Name = "triggerValue";
			this.triggerValue.Size = new System.Drawing.Size(100, 21);
			this.triggerValue.TabIndex = 7;
			// 
			// accessTypeValue
			// 
			this.channelTable.SetColumnSpan(this.accessTypeValue, 3);
			this.accessTypeValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.accessTypeValue.FormattingEnabled = true;
			this.accessTypeValue.Location = new System.Drawing.Point(113, 29);
			this.accessTypeValue.Name = "accessTypeValue";
			this.accessTypeValue.Size = new System.Drawing.Size(287, 21);
			this.accessTypeValue.TabIndex = 8;
			// 
			// nameValue
			// 
			this.channelTable.SetColumnSpan(this.nameValue, 3);
			this.nameValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nameValue.Location = new System.Drawing.Point(113, 3);
			this.nameValue.Name = "nameValue";
			this.nameValue.Size = new System.Drawing.Size(287, 20);
			this.nameValue.TabIndex = 9;
			// 
			// commentValue
			// 
			this.channelTable.SetColumnSpan(this.commentValue, 3);
			this.commentValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commentValue.Location = new System.Drawing.Point(113, 83);
			this.commentValue.Name = "commentValue";
			this.commentValue.Size = new System.Drawing.Size(287, 20);
			this.commentValue.TabIndex = 11;
			// 
			// cycleTimeValue
			// 
			this.cycleTimeValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cycleTimeValue.Location = new System.Drawing.Point(316, 56);
			this.cycleTimeValue.Maximum = new decimal(new int[] {
            -1,
            0,
            0,
            0});
			this.cycleTimeValue.Name = "cycleTimeValue";
			this.cycleTimeValue.Size = new System.Drawing.Size(84, 20);
			this.cycleTimeValue.TabIndex = 12;
			// 
			// readBox
			// 
			this.readBox.AutoSize = true;
			this.readBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.readBox.Controls.Add(this.readTable);
			this.readBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.readBox.Location = new System.Drawing.Point(3, 134);
			this.readBox.Name = "readBox";
			this.readBox.Size = new System.Drawing.Size(409, 97);
			this.readBox.TabIndex = 0;
			this.readBox.TabStop = false;
			this.readBox.Text = "readBox";
			// 
			// readTable
			// 
			this.readTable.AutoSize = true;
			this.readTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.readTable.ColumnCount = 2;
			this.readTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.readTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.readTable.Controls.Add(this.readOffsetLabel, 0, 0);
			this.readTable.Controls.Add(this.readLengthLabel, 0, 1);
			this.readTable.Controls.Add(this.errorHandlingLabel, 0, 2);
			this.readTable.Controls.Add(this.errorHandlingValue, 1, 2);
			this.readTable.Controls.Add(this.readOffsetValue, 1, 0);
			this.readTable.Controls.Add(this.readLengthValue, 1, 1);
			this.readTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.readTable.Location = new System.Drawing.Point(3, 16);
			this.readTable.Name = "readTable";
			this.readTable.RowCount = 3;
			this.readTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.readTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.readTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.readTable.Size = new System.Drawing.Size(403, 78);
			this.readTable.TabIndex = 1;
			// 
			// readOffsetLabel
			// 
			this.readOffsetLabel.AutoSize = true;
			this.readOffsetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.readOffsetLabel.Location = new System.Drawing.Point(3, 3);
			this.readOffsetLabel.Margin = new System.Windows.Forms.Padding(3);
			this.readOffsetLabel.Name = "readOffsetLabel";
			this.readOffsetLabel.Size = new System.Drawing.Size(104, 20);
			this.readOffsetLabel.TabIndex = 0;
			this.readOffsetLabel.Text = "readOffsetLabel";
			this.readOffsetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// readLengthLabel
			// 
			this.readLengthLabel.AutoSize = true;
			this.readLengthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.readLengthLabel.Location = new System.Drawing.Point(3, 29);
			this.readLengthLabel.Margin = new System.Windows.Forms.Padding(3);
			this.readLengthLabel.Name = "readLengthLabel";
			this.readLengthLabel.Size = new System.Drawing.Size(104, 20);
			this.readLengthLabel.TabIndex = 1;
			this.readLengthLabel.Text = "readLengthLabel";
			this.readLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// errorHandlingLabel
			// 
			this.errorHandlingLabel.AutoSize = true;
			this.errorHandlingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorHandlingLabel.Location = new System.Drawing.Point(3, 55);
			this.errorHandlingLabel.Margin = new System.Windows.Forms.Padding(3);
			this.errorHandlingLabel.Name = "errorHandlingLabel";
			this.errorHandlingLabel.Size = new System.Drawing.Size(104, 20);
			this.errorHandlingLabel.TabIndex = 1;
			this.errorHandlingLabel.Text = "errorHandlingLabel";
			this.errorHandlingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// errorHandlingValue
			// 
			this.errorHandlingValue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorHandlingValue.FormattingEnabled = true;
			this.errorHandlingValue.Location = new System.Drawing.Point(113, 55);
			this.errorHandlingValue.Name = "errorHandlingValue";
			this.errorHandlingValue.Size = new System.Drawing.Size(287, 21);
			this.errorHandlingValue.TabIndex = 4;
			// 
			// writeBox
			// 
			this.writeBox.AutoSize = true;
			this.writeBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.writeBox.Controls.Add(this.writeTable);
			this.writeBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.writeBox.Location = new System.Drawing.Point(3, 237);
			this.writeBox.Name = "writeBox";
			this.writeBox.Size = new System.Drawing.Size(409, 71);
			this.writeBox.TabIndex = 2;
			this.writeBox.TabStop = false;
			this.writeBox.Text = "writeBox";
			// 
			// writeTable
			// 
			this.writeTable.AutoSize = true;
			this.writeTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.writeTable.ColumnCount = 2;
			this.writeTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.writeTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.writeTable.Controls.Add(this.writeOffsetLabel, 0, 0);
			this.writeTable.Controls.Add(this.writeLengthLabel, 0, 1);
			this.writeTable.Controls.Add(this.writeOffsetValue, 1, 0);
			this.writeTable.Controls.Add(this.writeLenghtValue, 1, 1);
			this.writeTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.writeTable.Location = new System.Drawing.Point(3, 16);
			this.writeTable.Name = "writeTable";
			this.writeTable.RowCount = 2;
			this.writeTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.writeTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.writeTable.Size = new System.Drawing.Size(403, 52);
			this.writeTable.TabIndex = 1;
			// 
			// writeOffsetLabel
			// 
			this.writeOffsetLabel.AutoSize = true;
			this.writeOffsetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.writeOffsetLabel.Location = new System.Drawing.Point(3, 3);
			this.writeOffsetLabel.Margin = new System.Windows.Forms.Padding(3);
			this.writeOffsetLabel.Name = "writeOffsetLabel";
			this.writeOffsetLabel.Size = new System.Drawing.Size(104, 20);
			this.writeOffsetLabel.TabIndex = 0;
			this.writeOffsetLabel.Text = "writeOffsetLabel";
			this.writeOffsetLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// writeLengthLabel
			// 
			this.writeLengthLabel.AutoSize = true;
			this.writeLengthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.writeLengthLabel.Location = new System.Drawing.Point(3, 29);
			this.writeLengthLabel.Margin = new System.Windows.Forms.Padding(3);
			this.writeLengthLabel.Name = "writeLengthLabel";
			this.writeLengthLabel.Size = new System.Drawing.Size(104, 20);
			this.writeLengthLabel.TabIndex = 1;
			this.writeLengthLabel.Text = "writeLengthLabel";
			this.writeLengthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// buttonLayout
			// 
			this.buttonLayout.AutoSize = true;
			this.buttonLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonLayout.Controls.Add(this.cancelButton);
			this.buttonLayout.Controls.Add(this.okButton);
			this.buttonLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.buttonLayout.Location = new System.Drawing.Point(3, 314);
			this.buttonLayout.Name = "buttonLayout";
			this.buttonLayout.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.buttonLayout.Size = new System.Drawing.Size(409, 41);
			this.buttonLayout.TabIndex = 3;
			this.buttonLayout.WrapContents = false;
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.cancelButton.Location = new System.Drawing.Point(326, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.AutoSize = true;
			this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.okButton.Location = new System.Drawing.Point(245, 6);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.OnOk);
			// 
			// readOffsetValue
			// 
			this.readOffsetValue.FormattingEnabled = true;
			this.readOffsetValue.Location = new System.Drawing.Point(113, 3);
			this.readOffsetValue.Name = "readOffsetValue";
			this.readOffsetValue.Size = new System.Drawing.Size(287, 21);
			this.readOffsetValue.TabIndex = 5;
			// 
			// writeOffsetValue
			// 
			this.writeOffsetValue.FormattingEnabled = true;
			this.writeOffsetValue.Location = new System.Drawing.Point(113, 3);
			this.writeOffsetValue.Name = "writeOffsetValue";
			this.writeOffsetValue.Size = new System.Drawing.Size(287, 21);
			this.writeOffsetValue.TabIndex = 4;
			// 
			// readLengthValue
			// 
			this.readLengthValue.Location = new System.Drawing.Point(113, 29);
			this.readLengthValue.Name = "readLengthValue";
			this.readLengthValue.Size = new System.Drawing.Size(287, 20);
			this.readLengthValue.TabIndex = 6;
			// 
			// writeLenghtValue
			// 
			this.writeLenghtValue.Location = new System.Drawing.Point(113, 29);
			this.writeLenghtValue.Name = "writeLenghtValue";
			this.writeLenghtValue.Size = new System.Drawing.Size(287, 20);
			this.writeLenghtValue.TabIndex = 5;
			// 
			// ModbusChannelEditorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(413, 358);
			this.Controls.Add(this.mainLayout);
			this.Name = "ModbusChannelEditorForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ModbusChannel";
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.channelBox.ResumeLayout(false);
			this.channelBox.PerformLayout();
			this.channelTable.ResumeLayout(false);
			this.channelTable.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.cycleTimeValue)).EndInit();
			this.readBox.ResumeLayout(false);
			this.readBox.PerformLayout();
			this.readTable.ResumeLayout(false);
			this.readTable.PerformLayout();
			this.writeBox.ResumeLayout(false);
			this.writeBox.PerformLayout();
			this.writeTable.ResumeLayout(false);
			this.writeTable.PerformLayout();
			this.buttonLayout.ResumeLayout(false);
			this.buttonLayout.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}

}
