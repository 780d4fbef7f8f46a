/*
 * Resizes the IO of newly added Modbus serial slave devices. RegisterObjectEvents hooks
 * ObjectAdded, and OnObjectCreated keeps only devices whose identification type equals
 * MODULE_TYPE. For those it calls UpdateSlave, which opens the device for modification, loads the
 * model from the first qualifying connector and adjusts its IO from the stored input and output
 * sizes.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    [TypeGuid("{2411DA6D-8FB0-4917-89B6-F5B6668F4114}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.IModbusSerialSlaveInitializer" )]
    internal class ModbusSerialSlaveInitializer : DeviceObjectManager, IModbusSerialSlaveInitializer
    {
        #region implement base class

        protected override void RegisterObjectEvents()
        {
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectCreated);
        }

        /// <summary>
        /// A qualifying connector is a child of the Modbus slave module type that also implements
        /// IConnector5.
        /// </summary>
        bool CheckConnector(PELTELOR.ElreVia.DeviceObject.IConnector con)
        {
            return
                con.ModuleType == ModbusSerialSlaveEditorFactory.MODULE_TYPE
                && con.ConnectorRole == ConnectorRole.Child
                && con is IConnector5;
        }

        void OnObjectCreated(object sender, ObjectEventArgs e)
        {
            IDeviceObject dev = GetDevice(e);
            if (dev != null && dev.DeviceIdentification.Type == ModbusSerialSlaveEditorFactory.MODULE_TYPE)
            {
                foreach (IConnector con in dev.Connectors)
                {
                    if (CheckConnector(con))
                    {
                        // Called once per qualifying connector, so a device with two of them is
                        // opened and resized twice; each call works on the first qualifying
                        // connector.
                        this.UpdateSlave(e.ProjectHandle, e.ObjectGuid);
                    }
                }
            }
        }

        internal bool UpdateSlave(int nProjectHandle, System.Guid guidDevice)
        {
            // to update IO mapping when slave device type is updated here
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(
                    nProjectHandle, guidDevice
                );
                if (metaObject != null && metaObject.IsToModify)
                {
                    IDeviceObject device = metaObject.Object as IDeviceObject;
                    foreach (IConnector con in device.Connectors)
                    {
                        if (CheckConnector(con))
                        {
                            ModbusSerialSlaveModel dataModel = new ModbusSerialSlaveModel();
                            dataModel.LoadData(con);
                            // The UpdateableHolding value read by LoadData is passed as the
                            // bidirectional flag for the input area.
                            dataModel.AdjustIOAssemblySize(con, dataModel.UpdateableHolding);
                            return true;
                        }
                    }
                }
            }
            finally
            {
                // Hands the object back with true whenever it was opened for modification, even
                // when no connector qualified and false is returned.
                if (metaObject != null
                    && metaObject.IsToModify)
                    APEnvironment.ObjectMgr.SetObject(metaObject, true);
            }
            return false;
        }

        #endregion
    }
}
