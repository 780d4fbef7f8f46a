/*
 * Edits a Modbus TCP slave's settings by binding WinForms controls to a ModbusTCPSlaveModel and,
 * when the device's host parameters ask for it, shows a live status panel bound to a
 * ModbusTCPSlaveStatusModel. register must run first, because it creates the UpdateHandler that
 * Reload and Save call. It loads the model, narrows control ranges from the connector's host
 * parameter set and only then attaches the model to the binding source. Watchpoint monitor events
 * show or hide the status panel and create or remove watchpoints. unregister disposes the handler,
 * stops monitoring and detaches the embedded data model control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Scripting;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using WatchpointMonitor = PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util.WatchpointMonitor;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.EditorPages {
   [AssociatedOnlineHelpTopic(@"core_modbus_configuration_editor.chm::/_mod_edt_slave_device_tcp.htm")]
    [AssociatedOnlineHelpTopic(@"core.DeviceEditorModbusTCPSlave.editor.chm::/ModbusTCP.htm")]
   public partial class ConfigPage : UserControl, IEditorPage, IEditorPageAppearance {

       /// <summary>
       /// Shared by the update handler, the bindings and the timeout checkbox handler; it only
       /// reaches the binding source at the end of the first part of register.
       /// </summary>
       private ModbusTCPSlaveModel configModel = new ModbusTCPSlaveModel();
       /// <summary>
       /// Filled and bound only when the online status screen is enabled.
       /// </summary>
       private ModbusTCPSlaveStatusModel statusModel = new ModbusTCPSlaveStatusModel();
        private UpdateHandler updateHandler;
        private WatchpointMonitor watchpointMonitor;
        private ModbusTCPSlaveEditor editor;
        /// <summary>
        /// Written by ConfigureComponents from a host parameter; false until then.
        /// </summary>
        private bool onlineStatusScreenEnabled; 

       public ConfigPage()
            : base() {
         
                InitializeComponent();
          
        }


       #region IEditorPage Member

       public string PageIdentifier
       {
           get { return "ModbusTCPSlaveConfigPage"; }
       }

       public string PageName
       {
                get { return Strings.ConfigPageName ;  }
       }

       public Icon Icon
       {
           get { return null; }
       }

       public Control Control
       {
           get { return this; }
       }

        internal void register(ModbusTCPSlaveEditor modbusTCPSlaveEditor)
        {
            ((System.ComponentModel.ISupportInitialize)this.modbusTCPSlaveModelBindingSource).BeginInit();
            editor = modbusTCPSlaveEditor;
            updateHandler = new UpdateHandler(editor, configModel);
            // The handler has the model loaded before the Visible flags below are read from it and
            // before the binding source receives it.
            updateHandler.Reload();
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            ConfigureComponents(connector);
           
            ioScanner.Visible = configModel.IOScannerVisible;
            IPMasterAddress.Visible = configModel.IPMasterVisible;
            iPMasterAddressLabel.Visible = configModel.IPMasterVisible;
            unitIDTextBox.Visible = configModel.UnitIDVisible;
            unitIDLabel.Visible = configModel.UnitIDVisible;            
            modbusTCPSlaveModelBindingSource.DataSource = configModel;
            ((System.ComponentModel.ISupportInitialize)this.modbusTCPSlaveModelBindingSource).EndInit();
            statusPanel.Visible = false; 
            // OnlineStatusScreenEnabled is set inside ConfigureComponents, so this test only means
            // something after that call above.
            if (OnlineStatusScreenEnabled) {
        
                ((System.ComponentModel.ISupportInitialize)this.modbusTCPSlaveStatusModelBindingSource).BeginInit();     
                statusModel.LoadData(connector);

                this.IOScannerStatusCheckBox.Visible = statusModel.IOScannerVisible;
                this.ipMasterStatus.Visible = statusModel.IPMasterVisible;
                this.IPMasterStatusLabel.Visible = statusModel.IPMasterVisible;
                modbusTCPSlaveStatusModelBindingSource.DataSource = statusModel;
                ((System.ComponentModel.ISupportInitialize)this.modbusTCPSlaveStatusModelBindingSource).EndInit();
                IDeviceObject deviceObject = connector.GetDeviceObject();
                // Created only on this branch, so watchpointMonitor stays null when the status
                // screen is disabled.
                watchpointMonitor = new WatchpointMonitor(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);
                // Watchpoints are created only while monitoring runs, and the status panel is made
                // visible only after they exist.
                watchpointMonitor.StartMonitoring += (object e, EventArgs o) =>
                {
                    statusModel.CreateWatchpoints(connector);
                    statusPanel.Visible = true;
                };
                // Hides the panel before removing the watchpoints it displays.
                watchpointMonitor.StopMonitoring += (object e, EventArgs o) =>
                {
                    statusPanel.Visible = false;
                    statusModel.RemoveWatchpoints();                   
                };
                watchpointMonitor.Start();             
            }
            this.modbusDataModelControl.register(modbusTCPSlaveEditor); 
        }

        internal void unregister(ModbusTCPSlaveEditor modbusTCPSlaveEditor)
        {
            this.updateHandler.Dispose();
            // Stops the monitor only if register took the online branch and created it.
            if (OnlineStatusScreenEnabled && watchpointMonitor != null)
            {
                watchpointMonitor.Stop();
            }
            this.modbusDataModelControl.unregister(modbusTCPSlaveEditor); 
        }
       

       /// <summary>
       /// Needs register to have run, since updateHandler is created there; the embedded data model
       /// control reloads its own data.
       /// </summary>
       public void Reload()
       {
            updateHandler.Reload();    
           this.modbusDataModelControl.Reload(); 
       }

       /// <summary>
       /// bCommit is passed unchanged to both the update handler and the data model control.
       /// </summary>
       public void Save(bool bCommit)
       {
            updateHandler.Save(bCommit);
           this.modbusDataModelControl.Save(bCommit); 
       }

       #endregion

        #region Tools

        // configure size and range for the components
        public void ConfigureComponents(IConnector con)
        {
            //  Get the host parameter set of the device  
            ParameterSetAdapter hostParameterSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            // get the time_out min and max
            RangeParameter<uint> timeOut_min_max = hostParameterSetAdapter.ReadRange<uint>(ParamIDs.Timeout);
            // Only when the device defines a Timeout range are the designer's limits replaced; the
            // spinner then steps by 500 in whole numbers.
            if (timeOut_min_max.Exists){
                timeOut.DecimalPlaces = 0;
                timeOut.Increment = 500;
                timeOut.Minimum = timeOut_min_max.Minimum;
                timeOut.Maximum = timeOut_min_max.Maximum;
            }
            // Pushes the spinner's current value into the model when the box becomes checked;
            // unchecking writes nothing here. Each call to ConfigureComponents adds another such
            // handler.
            enableTimeOut.CheckedChanged += (object e, EventArgs o) =>
            {
                if (enableTimeOut.Checked)
                {
                    configModel.UpdateTimeOut((uint)this.timeOut.Value);
                }
            };
            
            // get the input assembly min and max
            ushort maximumSize = 1000;
            // Devices at or above ConfigVersion3510 allow assemblies up to 4096 instead of 1000.
            if (ModbusTCPSlaveModel.GetConfigVersion(con) >= ModbusTCPSlaveModel.ConfigVersion3510)
            {
                maximumSize = 4096;
            }
            RangeParameter<ushort> inputAssemblySize_min_max = hostParameterSetAdapter.ReadRange<ushort>(ParamIDs.InputAssemblySize);
            if (inputAssemblySize_min_max.Exists) {
                // Caps the device maximum at maximumSize, then keeps the minimum at or below that
                // cap. Example: device range 1200–2000 on an older version gives maximum 1000 and
                // minimum 1000, so Minimum never exceeds Maximum.
                ushort maximum = inputAssemblySize_min_max.Maximum < maximumSize ? inputAssemblySize_min_max.Maximum : maximumSize;
                ushort minimum = inputAssemblySize_min_max.Minimum < maximum ? inputAssemblySize_min_max.Minimum : maximum;
                this.inputAssemblySize.Minimum = minimum ;
                this.inputAssemblySize.Maximum = maximum;
            }

            // check if write is possible
            RangeParameter<ushort> writeable = hostParameterSetAdapter.ReadRange<ushort>(ParamIDs.UpdateableHolding);
            // Writable holding registers can only be chosen when the device defines the
            // UpdateableHolding parameter.
            writableCheckBox.Enabled = writeable.Exists;

            // get the outputassembly size min and max
            RangeParameter<ushort>  outputassemblySize_min_max =  hostParameterSetAdapter.ReadRange<ushort>(ParamIDs.OutputAssemblySize);
            if (outputassemblySize_min_max.Exists)
            {
                // Same clamping as the input assembly, against the same maximumSize.
                ushort maximum = outputassemblySize_min_max.Maximum < maximumSize ? outputassemblySize_min_max.Maximum : maximumSize;
                ushort minimum = outputassemblySize_min_max.Minimum < maximum ? outputassemblySize_min_max.Minimum : maximum;
                this.outputAssemblySize.Minimum = minimum;
                this.outputAssemblySize.Maximum = maximum;
            }
            

            // get if monitoring must be enable or not
            BooleanParameter status = hostParameterSetAdapter.ReadBool(StatusParamIDs.OnlineStatusScreenEnabled);
            // Read last and used by register to decide whether to load status data and start the
            // watchpoint monitor.
            this.OnlineStatusScreenEnabled = status.BooleanValue;
        }

        public Boolean OnlineStatusScreenEnabled
        {
            get { return onlineStatusScreenEnabled; }
            set
            {
                onlineStatusScreenEnabled = value;
            }
        }
          

        /// <summary>
        /// Wired in the designer. Switches the IEC address prefixes shown beside the sizes: output
        /// words and bits (%QW, %QX) when holding registers are writable, input words and bits
        /// (%IW, %IX) otherwise.
        /// </summary>
        private void writableCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            holdingUnitLabel.Text = writableCheckBox.Checked ? "(%QW)" : "(%IW)";
            coilsUnitLabel.Text = writableCheckBox.Checked ? "(%QX)" : "(%IX)";
        }

        #endregion
    }
}
