/*
 * Dialog for picking one SRDO to add to a device. SetFormData must run before the dialog is shown
 * and before NumberOfItems is read, because it creates the model. Selection changes store the
 * picked SRDO and switch the OK button. GetFormData returns that SRDO, or null when no SRDO row is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdos.htm")]
    public partial class AddSRDOForm : Form
    {
        private SRDONodeModel _model;
        private SRDO _srdo;

        public AddSRDOForm()
        {
            this.InitializeComponent();
        }

        public SRDO GetFormData()
        {
            return _srdo;
        }

        public void SetFormData(SrdoType eType, SortedList<uint, SRDO> lEDSSRDOs, SortedList<uint, SRDO> lConfigSRDOs)
        {
            _model = new SRDONodeModel(_SRDOView);
            
            for (int i = 0; i < lEDSSRDOs.Values.Count; i++) // EDS-SDOs durchlaufen
            {
                SRDO srdo = lEDSSRDOs.Values[i];
                
                // && binds tighter than ||, so an SRDO is offered when its direction is writable,
                // or when its direction is read-only and its type equals eType.
                if (srdo.IsDirectionReadonly && srdo.Type == eType
                    || (srdo.IsDirectionReadonly == false))
                {
                    SRDO configSRDO;
                    // When the configuration already holds an SRDO at the same index, the
                    // configured one is shown instead, and only if its Type is the enum default;
                    // otherwise it is left out.
                    if (lConfigSRDOs.TryGetValue(srdo.CommObjectIndex, out configSRDO))
                    {
                        if (configSRDO.Type == default(SrdoType))
                            _model.AddSRDONode(configSRDO);
                    }
                    else
                    {
                        _model.AddSRDONode(srdo);
                    }
                    
                }
            }

            // The model is attached only after all nodes are added, and then the view is redrawn.
            _SRDOView.Model = _model;
            _SRDOView.Refresh();
        }

        public uint NumberOfItems => _model.NumberOfItems;

        private void _SRDOView_SelectionChanged(object sender, EventArgs e)
        {
            bool hasValidSelection = false;

            // Only a single selected SRDO row counts; selecting a mapping child clears _srdo and
            // disables OK.
            if (_SRDOView.SelectedNodes.Count == 1)
            {
                if (_SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) is SRDONode node)
                {
                    _srdo = node.ItemData;
                    hasValidSelection = true;
                }
            }
            
            if (hasValidSelection)
            {
                _btOK.Enabled = true;
            }
            else
            {
                _btOK.Enabled = false;
                _srdo = null;
            }
        }
        
        // Handle double click.
        private void _SRDOView_DoubleClick(object sender, EventArgs e)
        {
            // Relies on SelectionChanged having stored _srdo already; double-clicking a mapping
            // row does nothing.
            if ((_SRDOView.SelectedNodes.Count == 1) && (_SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) is SRDONode))
            {                
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }
}
