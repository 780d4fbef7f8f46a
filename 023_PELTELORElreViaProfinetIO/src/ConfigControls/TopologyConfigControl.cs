/*
 * Shows a PROFINET configuration as a tree table: one root row per station, the master first, and
 * under it one row per port. DisplayData rebuilds the rows from a given config, and ValidateInput
 * marks port rows with topology validation results for the config the editor currently returns.
 * The model, view and editor are set before the controller is made, and the controller is disposed
 * with the control. Lock and Unlock keep a nesting count read by IsLocked.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The topology page of a PROFINET master: one row per station with its ports and their
    /// configured neighbours, marked with the results of the topology validation.
    /// </summary>
    internal class TopologyConfigControl : UserControl
    {
        private readonly TreeTableView view = new TreeTableView();
        private int lockCount;

        internal IPNConfigEditor ConnectorEditor { get; private set; }
        internal TopologyConfigController Controller { get; private set; }
        internal TopologyConfigModel Model { get; private set; }

        internal TopologyConfigControl(IPNConfigEditor connectorEditor)
        {
            this.ConnectorEditor = connectorEditor;
            this.Model = new TopologyConfigModel();
            this.view.Dock = DockStyle.Fill;
            this.view.Model = this.Model;
            this.Controls.Add(this.view);
            // Made last, after ConnectorEditor and Model are set, since it is handed this control.
            this.Controller = new TopologyConfigController(this);
        }

        /// <summary>
        /// Closing the page lets go of the config controller's reload event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Controller.Dispose();
            }
            base.Dispose(disposing);
        }

        internal bool IsLocked
        {
            get { return lockCount > 0; }
        }

        internal void Lock()
        {
            lockCount++;
        }

        internal void Unlock()
        {
            // Extra Unlock calls are ignored, so the count never goes below zero; two Locks need
            // two Unlocks.
            if (lockCount > 0)
            {
                lockCount--;
            }
        }

        /// <summary>
        /// Rebuilds the rows: the master first, then every device, each with its ports.
        /// </summary>
        internal void DisplayData(PNIOConfig pnConfig)
        {
            // Clearing first makes repeated calls replace rows instead of adding more.
            this.Model.ClearRootNodes();
            List<PNDevice> devices = new List<PNDevice>();
            devices.Add(pnConfig);
            // All devices are listed, including ones with exclude set, which TopologyBuilder
            // leaves out.
            devices.AddRange(pnConfig.slaveDevices);
            foreach (PNDevice device in devices)
            {
                TopologyConfigStationNode stationNode = new TopologyConfigStationNode(device, this.Model, null);
                stationNode.Icon = System.Drawing.SystemIcons.Application;
                foreach (PDevConfig pdev in device.pdevs)
                {
                    foreach (PortData portData in pdev.ports)
                    {
                        stationNode.AddChild(new TopologyConfigPortNode(this.Controller, device, portData, this.Model, stationNode));
                    }
                }
                this.Model.AddRootNode(stationNode);
            }
        }

        /// <summary>
        /// Runs the topology validation and marks each port row with the result that names its
        /// port submodule.
        /// </summary>
        internal void ValidateInput()
        {
            // The config is fetched anew rather than taken from DisplayData; a null config leaves
            // every row as it was.
            PNIOConfig pnConfig = this.ConnectorEditor.GetPNConfig();
            if (pnConfig == null)
            {
                return;
            }
            List<ValidationResult> results = new List<ValidationResult>();
            new TopologyValidator().Validate(pnConfig, results);
            // Walks the root rows and skips any that are not station rows.
            for (int i = 0; i < this.Model.Sentinel.ChildCount; i++)
            {
                TopologyConfigStationNode stationNode = this.Model.Sentinel.GetChild(i) as TopologyConfigStationNode;
                if (stationNode == null)
                {
                    continue;
                }
                for (int j = 0; j < stationNode.ChildCount; j++)
                {
                    TopologyConfigPortNode portNode = stationNode.GetChild(j) as TopologyConfigPortNode;
                    if (portNode != null)
                    {
                        // Takes the first result whose submoduleNr equals the port's and whose
                        // object is the station or the port submodule; with none, null is passed.
                        // A station result with submoduleNr 0 also lands on a port whose
                        // portSubmoduleNr is 0.
                        portNode.ApplyValidation(results.Find(r => r.submoduleNr == portNode.PortData.portSubmoduleNr
                            && (r.objectGuid == stationNode.SlaveConfig.guid || (portNode.PortData.portSubmodule != null && r.objectGuid == portNode.PortData.portSubmodule.guid))));
                    }
                }
            }
        }
    }
}
