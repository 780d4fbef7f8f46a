/*
 * A dialog for assigning Profibus slaves to groups. The upper tree lists groups with editable
 * names; the lower tree lists slaves with check boxes for membership in the current group and for
 * two stationStatus bits. The form does not read data itself: on Load it wires both models and
 * calls Controller.Load, while DisplayGroups, DisplaySlaves, SelectSlave and RefreshSlaveView fill
 * and refresh the views. Selecting a group passes it to the controller, whose CurrentGroup then
 * drives the membership column. Each edit changes the slave's parameter bytes in place and is
 * reported back through UpdatedSlave.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.DeviceEditorProfibus.Scan;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    public partial class GroupForm : Form
    {
        private GroupController _controller;
        private GroupModel groupModel = new GroupModel();
        private SlaveModel slaveModel = new SlaveModel();

        public GroupForm()
        {
            InitializeComponent();
        }

        #region Properties

        internal GroupController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        #endregion

        #region Eventhandler

        private void GroupForm_Load(object sender, EventArgs e)
        {
            this.CenterToParent();
            _groupTreeView.Model = groupModel;
            // Both views get their models, and slaveModel gets its controller, before
            // Controller.Load runs. SlaveNode's constructor copies model.Controller and calls
            // GetGSD on it, so a slave added while that property is null would fail.
            this.slaveModel.Controller = Controller;
            _slaveTreeView.Model = this.slaveModel;
            Controller.Load();
            // When the controller reports no master, focus goes to the slave list instead.
            if (!Controller.isMaster)
            {
                this._slaveTreeView.Select();
            }
        }

        #endregion

        internal void DisplayGroups(List<ProfibusGroup> groups)
        {
            // Rows are added between BeginUpdate and EndUpdate so the view repaints once;
            // EndUpdate sits in finally so the view is not left suspended if adding throws.
            _groupTreeView.BeginUpdate();
            try
            {
                foreach (ProfibusGroup group in groups)
                {
                    groupModel.AddRootNode(new GroupNode(groupModel, groupModel.Sentinel, group));
                }
            }
            finally
            {
                _groupTreeView.EndUpdate();
            }

            for (int i = 0; i < _groupTreeView.Columns.Count; i++)
            {
                _groupTreeView.AdjustColumnWidth(i, true);
            }

            // Selects the first row and focuses its column 0, which relies on at least one group
            // having been added.
            _groupTreeView.Nodes[0].Selected = true;
            _groupTreeView.Nodes[0].Focus(0);
        }

        /// <summary>
        /// Unlike DisplayGroups, nothing is preselected here; SelectSlave handles that.
        /// </summary>
        internal void DisplaySlaves(List<SlaveConfig> slaves)
        {
            this._slaveTreeView.BeginUpdate();
            try
            {
                foreach (SlaveConfig slave in slaves)
                {
                    this.slaveModel.AddSlave(slave);
                }
            }
            finally
            {
                this._slaveTreeView.EndUpdate();
            }

            for (int i = 0; i < _slaveTreeView.Columns.Count; i++)
            {
                _slaveTreeView.AdjustColumnWidth(i, true);
            }
        }

        internal void SelectSlave(Guid guid)
        {
            // Every row whose slave Guid matches is selected, not only the first, and focus goes
            // to column 1, the slave name.
            foreach (TreeTableViewNode viewNode in this._slaveTreeView.Nodes)
            {
                SlaveNode slaveNode = this._slaveTreeView.GetModelNode(viewNode) as SlaveNode;
                if ((slaveNode != null) && (slaveNode.Slave.guid == guid))
                {
                    viewNode.Selected = true;
                    viewNode.Focus(1);
                }
            }
        }

        private void _groupTreeView_SelectionChanged(object sender, EventArgs e)
        {
            // Only the first selected row is passed on, even though the view allows multi-select.
            // An empty selection passes null.
            if (_groupTreeView.SelectedNodes.Count > 0)
            {
                TreeTableViewNode viewNode = _groupTreeView.SelectedNodes[0];
                GroupNode groupNode = _groupTreeView.GetModelNode(viewNode) as GroupNode;
                Controller.ChangeSelectedGroup(groupNode.Group);
            }
            else
            {
                Controller.ChangeSelectedGroup(null);
            }
        }

        internal void RefreshSlaveView()
        {
            this._slaveTreeView.BeginUpdate();
            try
            {
                // UpdateValues also reports every slave to the controller again through
                // UpdatedSlave.
                this.slaveModel.UpdateValues();
            }
            finally
            {
                this._slaveTreeView.EndUpdate();
            }
        }

      
    }

    internal class GroupModel : DefaultTreeTableModel
    {

        internal GroupModel()
        {
            AddColumn(GroupRes.ColumnNr, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            AddColumn(GroupRes.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }
    }

    internal class GroupNode : AbstractTreeNode
    {
        internal ProfibusGroup Group
        {
            get;
            set;
        }

        internal GroupNode(ITreeTableModel model, ITreeTableNode parentNode, ProfibusGroup group) : base(model, parentNode)
        {
            this.Group = group;
        }

        #region Overriden methodes from ITreeTableNode

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Shows the zero-based index as one-based, e.g. index 0 displays as 1.
                    return (Group.index+1);
                case 1:
                    return Group.groupName;
                default:
                    return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == 1)
            {
                // A non-string value becomes null through the as cast. The event carries the
                // parent and this row's position so the view redraws that row.
                Group.groupName = (value as string);
                this._model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 1)
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    internal class SlaveModel : DefaultTreeTableModel
    {
        private readonly IHasDynamicIcons icons;
        private GroupController _controller;
        /// <summary>
        /// Nodes are kept here besides the tree's root nodes so UpdateValues can revisit each one.
        /// </summary>
        private readonly List<SlaveNode> slaveNodes = new List<SlaveNode>();

        internal SlaveModel()
        {
            AddColumn(GroupRes.ColumnAssigned, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            AddColumn(GroupRes.ColumnSlave, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, true);
            AddColumn(GroupRes.ColumnSync, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            AddColumn(GroupRes.ColumnFreeze, HorizontalAlignment.Center, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();
        }

        #region Properties

        internal GroupController Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        #endregion

        internal void AddSlave(SlaveConfig slave)
        {
            // The icon stub is looked up by the slave's Guid in the primary project.
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, slave.guid);
            Icon icon = icons.GetSmallIcon(objectStub);
            SlaveNode slaveNode = new SlaveNode(this, Sentinel, slave);
            slaveNode.Icon = icon;
            slaveNodes.Add(slaveNode);
            AddRootNode(slaveNode);
        }

        internal void UpdateValues()
        {
            foreach (SlaveNode slaveNode in slaveNodes)
            {
                slaveNode.UpdateValue();
            }
        }
    }

    internal class SlaveNode : AbstractTreeNode, ITreeTableNode2
    {
        private SlaveConfig slave;
        /// <summary>
        /// Both flags stay false when GetGSD returns null, which keeps columns 2 and 3 read-only.
        /// </summary>
        private readonly bool freezeEnabled;
        private readonly bool syncEnabled;

        internal SlaveConfig Slave
        {
            get { return slave; }
            private set { slave = value; }
        }

        internal SlaveNode(SlaveModel model, ITreeTableNode parentNode, SlaveConfig slave) : base(model, parentNode)
        {
            this.slave = slave;
            this.Controller = model.Controller;
            GsdFile gsdFile = Controller.GetGSD(slave);
            if (gsdFile != null)
            {
                freezeEnabled = gsdFile.IsFreezeModeSupported;
                syncEnabled = gsdFile.IsSyncModeSupported;
            }
        }

        #region Properties

        internal GroupController Controller
        {
            get;
            set;
        }

        internal Icon Icon
        {
            get;
            set;
        }

        #endregion

        #region Overriden methodes from ITreeTableNode

        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // ANDs the slave's group byte with the current group's bit. For example, 0x05
                    // with CurrentGroup 0x04 gives 0x04 > 0, so the box is ticked; a CurrentGroup
                    // of 0 never ticks it.
                    return (slave.slavePrmData.group & Controller.CurrentGroup) > 0;
                case 1:
                    return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), slave.name);
                case 2:
                    // Column 2 reads bit 0x20 and column 3 reads bit 0x10 of stationStatus, e.g.
                    // 0x30 ticks both.
                    return (slave.slavePrmData.stationStatus & 0x20) > 0;
                case 3:
                    return (slave.slavePrmData.stationStatus & 0x10) > 0;
                default:
                    return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Non-bool values change nothing, but UpdateValue still runs after the switch.
                    if (value is bool)
                    {
                        if ((bool)value)
                        {
                            slave.slavePrmData.group |= Controller.CurrentGroup;
                        }
                        else
                        {
                            // ~ promotes the operand to int, so the cast back to byte keeps the
                            // low eight bits. For example, clearing 0x04 from 0x05 leaves 0x01.
                            slave.slavePrmData.group &= (byte)~Controller.CurrentGroup;
                        }
                    }
                    break;
                case 2:
                    if (value is bool)
                    {
                        if ((bool)value)
                        {
                            slave.slavePrmData.stationStatus |= 0x20;
                        }
                        else
                        {
                            // (byte)(~0x20 & 0xFF) is 0xDF, so only that bit is cleared, e.g. 0x30
                            // becomes 0x10.
                            slave.slavePrmData.stationStatus &= (byte)(~0x20 & 0xFF);
                        }
                    }
                    break;
                case 3:
                    if (value is bool)
                    {
                        if ((bool)value)
                        {
                            slave.slavePrmData.stationStatus |= 0x10;
                        }
                        else
                        {
                            slave.slavePrmData.stationStatus &= (byte)(~0x10 & 0xFF);
                        }
                    }
                    break;
            }

            // Runs for every column and value, including the read-only name column.
            UpdateValue();
        }

        public override bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Membership is editable only while CurrentGroup is non-zero, which matches
                    // GetValue never ticking for 0.
                    return (int)Controller.CurrentGroup > 0;
                case 1:
                    return false;
                case 2:
                    return syncEnabled;
                case 3:
                    return freezeEnabled;
                default:
                    return false;
            }
        }

        #endregion

        internal void UpdateValue()
        {
            // The controller is told first, then a change event for this row makes the view redraw
            // it.
            Controller.UpdatedSlave(slave);
            this._model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
        }

        /// <summary>
        /// Lists each group whose groupNumber bit is set in the slave's group byte, one line per
        /// group with its one-based index. For example, byte 0x03 with groups 0x01 "A" at index 0
        /// and 0x02 "B" at index 1 gives MemberOf, then "1: A" and "2: B". The column index is
        /// ignored, and a slave in no group gets an empty string.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            string toolTip = string.Empty;
            foreach (ProfibusGroup group in Controller.Groups)
            {
                if ((slave.slavePrmData.group & group.groupNumber) > 0)
                {
                    toolTip += string.Format("{0}: {1}\n", group.index + 1, group.groupName);
                }
            }

            if (toolTip.Length > 0)
            {
                toolTip = GroupRes.MemberOf + "\n" + toolTip;
            }

            return toolTip;
        }
    }

}
