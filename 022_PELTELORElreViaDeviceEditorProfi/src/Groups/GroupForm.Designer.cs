using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    partial class GroupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button _OkButton;
        private System.Windows.Forms.Button _CancelButton;
        private System.Windows.Forms.GroupBox _GroupsGoupBox;
        private TreeTableView _groupTreeView;
        private System.Windows.Forms.GroupBox _SlavesGroupBox;
        private TreeTableView _slaveTreeView;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._GroupsGoupBox = new System.Windows.Forms.GroupBox();
            this._groupTreeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._SlavesGroupBox = new System.Windows.Forms.GroupBox();
            this._slaveTreeView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._OkButton = new System.Windows.Forms.Button();
            this._CancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._GroupsGoupBox.SuspendLayout();
            this._SlavesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._GroupsGoupBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._SlavesGroupBox);
            // 
            // _GroupsGoupBox
            // 
            this._GroupsGoupBox.Controls.Add(this._groupTreeView);
            resources.ApplyResources(this._GroupsGoupBox, "_GroupsGoupBox");
            this._GroupsGoupBox.Name = "_GroupsGoupBox";
            this._GroupsGoupBox.TabStop = false;
            // 
            // _groupTreeView
            // 
            this._groupTreeView.BackColor = System.Drawing.SystemColors.Window;
            this._groupTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._groupTreeView, "_groupTreeView");
            this._groupTreeView.DoNotShrinkColumnsAutomatically = false;
            this._groupTreeView.ForceFocusOnClick = false;
            this._groupTreeView.GridLines = true;
            this._groupTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._groupTreeView.HideSelection = false;
            this._groupTreeView.ImmediateEdit = true;
            this._groupTreeView.Indent = 20;
            this._groupTreeView.KeepColumnWidthsAdjusted = false;
            this._groupTreeView.Model = null;
            this._groupTreeView.MultiSelect = true;
            this._groupTreeView.Name = "_groupTreeView";
            this._groupTreeView.NoSearchStrings = false;
            this._groupTreeView.OpenEditOnDblClk = true;
            this._groupTreeView.ReadOnly = false;
            this._groupTreeView.Scrollable = true;
            this._groupTreeView.ShowLines = false;
            this._groupTreeView.ShowPlusMinus = false;
            this._groupTreeView.ShowRootLines = false;
            this._groupTreeView.ToggleOnDblClk = false;
            this._groupTreeView.SelectionChanged += new System.EventHandler(this._groupTreeView_SelectionChanged);
            // 
            // _SlavesGroupBox
            // 
            this._SlavesGroupBox.Controls.Add(this._slaveTreeView);
            resources.ApplyResources(this._SlavesGroupBox, "_SlavesGroupBox");
            this._SlavesGroupBox.Name = "_SlavesGroupBox";
            this._SlavesGroupBox.TabStop = false;
            // 
            // _slaveTreeView
            // 
            this._slaveTreeView.BackColor = System.Drawing.SystemColors.Window;
            this._slaveTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._slaveTreeView, "_slaveTreeView");
            this._slaveTreeView.DoNotShrinkColumnsAutomatically = false;
            this._slaveTreeView.ForceFocusOnClick = false;
            this._slaveTreeView.GridLines = true;
            this._slaveTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._slaveTreeView.HideSelection = false;
            this._slaveTreeView.ImmediateEdit = true;
            this._slaveTreeView.Indent = 20;
            this._slaveTreeView.KeepColumnWidthsAdjusted = false;
            this._slaveTreeView.Model = null;
            this._slaveTreeView.MultiSelect = true;
            this._slaveTreeView.Name = "_slaveTreeView";
            this._slaveTreeView.NoSearchStrings = false;
            this._slaveTreeView.OpenEditOnDblClk = true;
            this._slaveTreeView.ReadOnly = false;
            this._slaveTreeView.Scrollable = true;
            this._slaveTreeView.ShowLines = false;
            this._slaveTreeView.ShowPlusMinus = false;
            this._slaveTreeView.ShowRootLines = false;
            this._slaveTreeView.ToggleOnDblClk = false;
            // _OkButton
            // 
            resources.ApplyResources(this._OkButton, "_OkButton");
            this._OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._OkButton.Name = "_OkButton";
            this._OkButton.UseVisualStyleBackColor = true;
            // 
            // _CancelButton
            // 
            resources.ApplyResources(this._CancelButton, "_CancelButton");
            this._CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._CancelButton.Name = "_CancelButton";
            this._CancelButton.UseVisualStyleBackColor = true;
            // 
            // GroupForm
            // 
            this.AcceptButton = this._OkButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._CancelButton;
            this.Controls.Add(this._CancelButton);
            this.Controls.Add(this._OkButton);
            this.Controls.Add(this.splitContainer1);
            this.Name = "GroupForm";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.GroupForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._GroupsGoupBox.ResumeLayout(false);
            this._SlavesGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
