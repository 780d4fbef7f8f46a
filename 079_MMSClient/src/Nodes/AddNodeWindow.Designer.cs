namespace MMS.Client.Nodes
{
    partial class AddNodeWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes all controls and sets their properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddNodeWindow));
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            AddButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            MainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            PropertiesGroupBox = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            NodePath = new System.Windows.Forms.TextBox();
            NodeType = new System.Windows.Forms.TextBox();
            NodeVariableType = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            TreeView = new System.Windows.Forms.TreeView();
            TreeViewImageList = new System.Windows.Forms.ImageList(components);
            tableLayoutPanel2.SuspendLayout();
            MainTableLayoutPanel.SuspendLayout();
            PropertiesGroupBox.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(AddButton, 0, 0);
            tableLayoutPanel2.Controls.Add(cancelButton, 1, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // AddButton
            // 
            resources.ApplyResources(AddButton, "AddButton");
            AddButton.Name = "AddButton";
            AddButton.UseVisualStyleBackColor = true;
            AddButton.Click += OnAddPath;
            // 
            // cancelButton
            // 
            resources.ApplyResources(cancelButton, "cancelButton");
            cancelButton.Name = "cancelButton";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += OnCancelClick;
            // 
            // MainTableLayoutPanel
            // 
            resources.ApplyResources(MainTableLayoutPanel, "MainTableLayoutPanel");
            MainTableLayoutPanel.Controls.Add(PropertiesGroupBox, 0, 0);
            MainTableLayoutPanel.Controls.Add(tableLayoutPanel2, 0, 2);
            MainTableLayoutPanel.Controls.Add(TreeView, 0, 1);
            MainTableLayoutPanel.Name = "MainTableLayoutPanel";
            // 
            // PropertiesGroupBox
            // 
            resources.ApplyResources(PropertiesGroupBox, "PropertiesGroupBox");
            PropertiesGroupBox.BackColor = System.Drawing.Color.Transparent;
            PropertiesGroupBox.Controls.Add(tableLayoutPanel3);
            PropertiesGroupBox.Cursor = System.Windows.Forms.Cursors.Hand;
            PropertiesGroupBox.ExpandedHeight = 128;
            PropertiesGroupBox.HeaderFont = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            PropertiesGroupBox.HeaderTooltip = null;
            PropertiesGroupBox.Name = "PropertiesGroupBox";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(label3, 0, 2);
            tableLayoutPanel3.Controls.Add(label2, 0, 1);
            tableLayoutPanel3.Controls.Add(NodePath, 1, 0);
            tableLayoutPanel3.Controls.Add(NodeType, 1, 1);
            tableLayoutPanel3.Controls.Add(NodeVariableType, 1, 2);
            tableLayoutPanel3.Controls.Add(label1, 0, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // NodePath
            // 
            resources.ApplyResources(NodePath, "NodePath");
            NodePath.Name = "NodePath";
            // 
            // NodeType
            // 
            resources.ApplyResources(NodeType, "NodeType");
            NodeType.Name = "NodeType";
            // 
            // NodeVariableType
            // 
            resources.ApplyResources(NodeVariableType, "NodeVariableType");
            NodeVariableType.Name = "NodeVariableType";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // TreeView
            // 
            resources.ApplyResources(TreeView, "TreeView");
            TreeView.ImageList = TreeViewImageList;
            TreeView.Name = "TreeView";
            // 
            // TreeViewImageList
            // 
            TreeViewImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("TreeViewImageList.ImageStream");
            TreeViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            TreeViewImageList.Images.SetKeyName(0, "FolderClosed.png");
            TreeViewImageList.Images.SetKeyName(1, "OpenedFolder.png");
            // 
            // AddNodeWindow
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(MainTableLayoutPanel);
            MinimizeBox = false;
            Name = "AddDataAttibuteWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            tableLayoutPanel2.ResumeLayout(false);
            MainTableLayoutPanel.ResumeLayout(false);
            MainTableLayoutPanel.PerformLayout();
            PropertiesGroupBox.ResumeLayout(false);
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button AddButton;
        private System.Windows.Forms.TableLayoutPanel MainTableLayoutPanel;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox PropertiesGroupBox;
        private System.Windows.Forms.TextBox NodePath;
        private System.Windows.Forms.TreeView TreeView;
        private System.Windows.Forms.ImageList TreeViewImageList;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox NodeType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox NodeVariableType;
        private System.Windows.Forms.Button cancelButton;
    }
}
