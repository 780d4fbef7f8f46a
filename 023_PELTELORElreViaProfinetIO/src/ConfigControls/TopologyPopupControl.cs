/*
 * Fills a list with the ports of every other station in the configuration, so the user can pick
 * one as the edited port's neighbour. Init must run before SelectedPeerNode is read. Init rebuilds
 * two collections in the same loop: the peer nodes and the list rows. A row index therefore
 * selects the matching node.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The neighbour editor of a port row: lists the ports of the other stations of the
    /// configuration; the chosen one becomes the peer of the edited port.
    /// </summary>
    internal class TopologyPopupControl : UserControl
    {
        private readonly ListBox list = new ListBox();
        /// <summary>
        /// Index-aligned with list.Items: entry i is the node shown in row i. Both are only filled
        /// together in Init.
        /// </summary>
        private readonly List<TopologyConfigPortNode> peerNodes = new List<TopologyConfigPortNode>();

        internal TopologyPopupControl()
        {
            this.list.Dock = DockStyle.Fill;
            this.Controls.Add(this.list);
            this.Height = 120;
        }

        internal TopologyConfigPortNode SelectedPeerNode
        {
            get
            {
                int index = this.list.SelectedIndex;
                // SelectedIndex is -1 when no row is selected. The bounds check turns that case,
                // or a list out of step with peerNodes, into null.
                return index >= 0 && index < peerNodes.Count ? peerNodes[index] : null;
            }
        }

        internal void Init(TopologyConfigPortNode portNode)
        {
            this.peerNodes.Clear();
            this.list.Items.Clear();
            PNIOConfig pnConfig = portNode.TopoController.PNConfig;
            if (pnConfig == null)
            {
                return;
            }
            List<PNDevice> devices = new List<PNDevice>();
            // The configuration object itself is a PNDevice, so the controller's own ports are
            // offered too, ahead of the slave devices.
            devices.Add(pnConfig);
            devices.AddRange(pnConfig.slaveDevices);
            foreach (PNDevice device in devices)
            {
                // Reference comparison skips the station being edited, so a port can never be
                // offered its own station's ports as neighbours.
                if (device == portNode.SlaveConfig)
                {
                    continue;
                }
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData portData in pdev.ports)
                    {
                        this.peerNodes.Add(new TopologyConfigPortNode(portNode.TopoController, device, portData, null, null));
                        // The label joins the decoded station name and a three-digit port number,
                        // e.g. PortNr 1 gives "<name>.port-001".
                        this.list.Items.Add(string.Format("{0}.port-{1:000}", FormatUtil.DecodeStationname(device.StationName), portData.PortNr));
                    }
                }
            }
        }
    }
}
