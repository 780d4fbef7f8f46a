/*
 * Registers, under a type guid, a factory whose editor serves only the parent-role connector of a
 * PROFINET master. The editor is itself its one page, named "Topology", whose control is a
 * TopologyConfigControl made on first use. The control gets its config through GetPNConfig, which
 * asks the config controller by the project handle and object guid of the frame's device; Reload
 * redraws it.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Gives the master connector of a PROFINET master its editor, which shows the topology page.
    /// </summary>
    [TypeGuid("{6D0F4C2B-3B7E-4A51-9E1C-5A2F8D7C9B14}")]
    public class PNMasterEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // 1 claims the connector, -1 declines every other class or role.
            return connector.ModuleType == (int)ConnectorClass.PROFINETMaster && connector.ConnectorRole == ConnectorRole.Parent ? 1 : -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new PNMasterEditor();
        }
    }

    /// <summary>
    /// The editor of a PROFINET master's connector: its topology page shows the configuration the
    /// config controller keeps for the master.
    /// </summary>
    internal class PNMasterEditor : IConnectorEditor, IPNConfigEditor, IEditorPage
    {
        private TopologyConfigControl control;

        public IEditorPage[] Pages
        {
            // A new array each call, holding this editor as its only page.
            get { return new IEditorPage[] { this }; }
        }

        public Control Control
        {
            get
            {
                // Made once and kept; it shows the data at creation, and later changes arrive
                // through Reload.
                if (control == null)
                {
                    control = new TopologyConfigControl(this);
                    control.Controller.DisplayData();
                }
                return control;
            }
        }

        public string PageName
        {
            get { return "Topology"; }
        }

        public PNIOConfig GetPNConfig()
        {
            IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            return APEnvironment.ConfigController.FindPNConfigByDevice(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
        }

        public void Reload()
        {
            // Before the page was shown there is no control, so nothing is redrawn; its creation
            // draws the data anyway.
            if (control != null)
            {
                control.Controller.DisplayData();
            }
        }

        public void Save(bool bCommit)
        {
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public bool HideGenericEditor
        {
            get { return false; }
        }

        public int ConnectorId { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
    }
}
