using CodeBaseUI.ControlUserStatus;
using CodeBaseUI.Grid;
using CodeBaseUI.OnlineMode;

namespace Dnp3.Server.ModulePages
{
    partial class ClientConnectedMappingControl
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
            this.deviceDataGrid = new DeviceDataGrid();
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // deviceDataGrid
            // 
            this.deviceDataGrid.AllowUserToResizeRows = false;
            this.deviceDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.deviceDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deviceDataGrid.Location = new System.Drawing.Point(0, 0);
            this.deviceDataGrid.Name = "deviceDataGrid";
            this.deviceDataGrid.Size = new System.Drawing.Size(150, 150);
            this.deviceDataGrid.TabIndex = 0;
            // 
            // ClientConnectedMappingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deviceDataGrid);
            this.Name = "ClientConnectedMappingControl";
            ((System.ComponentModel.ISupportInitialize)(this.deviceDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private readonly ControlUserStatusManager _controlUserStatusMgr;
        private readonly OnlineControlsManager _onlineControlsMgr = new OnlineControlsManager();
        private DeviceDataGrid deviceDataGrid;
    }
}
