/*
 * Shows the result of a bus scan and passes the user's choices to a ScanDialogController. The
 * controller and the form hold each other: the buttons call Scan and CopyToProject, and the
 * controller calls back into DisplaySlaves and UpdateModel. DisplaySlaves rebuilds the table with
 * one ScanTableNode per station, each paired with the project slave at the same address. Each
 * change of selection sends the selected stations to the controller, resets its module selection
 * and updates the copy button. ScanTableSubNode is a read-only row for one module's identifier
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorProfibus.Data;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Scan
{
    /// <summary>
    /// The bus scan dialog: it lists the stations found on the bus, each compared with the slave
    /// of the same address in the project, and copies the selected station into the project.
    /// </summary>
    internal class DeviceScanForm : Form
    {
        private readonly ScanDialogController _controller;
        private readonly ScanTableModel _model = new ScanTableModel();
        private readonly TreeTableView _stations = new TreeTableView();
        private readonly Button _scan = new Button();
        private readonly Button _copy = new Button();

        internal DeviceScanForm(ScanDialogController controller)
        {
            _controller = controller;
            // Gives the controller its reference back to this form, which must be set before any
            // scan result arrives.
            _controller.ScanDialog = this;
            Text = "Scan Profibus";
            _stations.Dock = DockStyle.Fill;
            _stations.Model = _model;
            _stations.SelectionChanged += OnSelectionChanged;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            _scan.Text = "Scan";
            _scan.Click += delegate { _controller.Scan(); };
            _copy.Text = "Copy to project";
            // Copying stays off until a selection change finds IsCopyEnabled true.
            _copy.Enabled = false;
            _copy.Click += delegate { _controller.CopyToProject(); };
            buttons.Controls.Add(_scan);
            buttons.Controls.Add(_copy);
            // The Fill view is added before the Bottom panel, so WinForms lays out the panel first
            // and the view fills only the space left. In the other order the view would cover the
            // buttons.
            Controls.Add(_stations);
            Controls.Add(buttons);
        }

        internal void DisplaySlaves(List<ScanInfo> slaves)
        {
            // Earlier rows are dropped on every display. Each station is matched to a project
            // slave by its station address, and Projected is null when there is no match.
            _model.ClearRootNodes();
            foreach (ScanInfo slave in slaves)
            {
                _model.AddRootNode(new ScanTableNode(_model, _model.Sentinel, slave, _controller.FindProjectedSlave(slave.stationAddress)));
            }
            // Run by hand so the controller's selection and the copy button reflect the new rows
            // instead of the removed ones.
            OnSelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the project's slave again after it was changed by copying a module into it.
        /// </summary>
        internal void UpdateModel(SlaveConfig slave)
        {
            // Every row with the slave's station address is refreshed, not only the first one, and
            // each row raises its own change event with its index.
            foreach (ScanTableNode node in Nodes())
            {
                if (node.ScanInfo.stationAddress == slave.comParameters.stationAddress)
                {
                    node.Projected = slave;
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(node), node));
                }
            }
        }

        /// <summary>
        /// Yields the root rows lazily in table order, read from the sentinel's children.
        /// </summary>
        private IEnumerable<ScanTableNode> Nodes()
        {
            for (int i = 0; i < _model.Sentinel.ChildCount; i++)
            {
                yield return (ScanTableNode)_model.Sentinel.GetChild(i);
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            List<ScanInfo> selected = new List<ScanInfo>();
            foreach (TreeTableViewNode viewNode in _stations.SelectedNodes)
            {
                // Rows that are not ScanTableNode map to null here and are not counted as selected
                // stations.
                ScanTableNode node = _stations.GetModelNode(viewNode) as ScanTableNode;
                if (node != null)
                {
                    selected.Add(node.ScanInfo);
                }
            }
            _controller.SelectedNodes = selected;
            // Any module selection is reset to an empty list whenever the station selection
            // changes.
            _controller.SelectedModules = new List<ScanTableSubNode>();
            _copy.Enabled = _controller.IsCopyEnabled;
        }
    }

    /// <summary>
    /// One station of the scan: address, ident number, whether the project holds the same slave,
    /// and the project slave's configuration.
    /// </summary>
    internal class ScanTableNode : AbstractTreeNode
    {
        internal ScanTableNode(ITreeTableModel model, ITreeTableNode parent, ScanInfo scanInfo, SlaveConfig projected) : base(model, parent)
        {
            ScanInfo = scanInfo;
            Projected = projected;
        }

        internal ScanInfo ScanInfo { get; private set; }

        internal SlaveConfig Projected { get; set; }

        /// <summary>
        /// Column 0 is the address and column 1 the ident number in four hex digits; for example,
        /// 161 shows as 0x00A1. Column 2 tests master first, then presence in the project, then
        /// ident equality. Column 3 shows the project name.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return ScanInfo.stationAddress;
                case 1:
                    return string.Format("0x{0:X4}", ScanInfo.identNr);
                case 2:
                    if (ScanInfo.isMaster)
                        return new IconLabelTreeTableViewCellData(null, "Master");
                    if (Projected == null)
                        return new IconLabelTreeTableViewCellData(null, "Not in project");
                    return new IconLabelTreeTableViewCellData(null, Projected.comParameters.identNumber == ScanInfo.identNr ? "In project" : "Different ident number");
                case 3:
                    return Projected != null ? Projected.name : string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Left empty, so the scan table cannot be edited.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }

    /// <summary>
    /// A module of a scanned station: its configuration identifier.
    /// </summary>
    internal class ScanTableSubNode : AbstractTreeNode
    {
        internal ScanTableSubNode(ITreeTableModel model, ITreeTableNode parent, ScanInfo scanInfo, IdentifierFormat ioConfig) : base(model, parent)
        {
            ScanInfo = scanInfo;
            IOConfig = ioConfig;
        }

        internal ScanInfo ScanInfo { get; private set; }

        internal IdentifierFormat IOConfig { get; private set; }

        public override object GetValue(int nColumnIndex)
        {
            // Only column 3 shows anything; for example, the bytes 0x13 and 0x23 appear as
            // "13-23".
            return nColumnIndex == 3 ? BitConverter.ToString(IOConfig.bytes) : string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }
    }
}
