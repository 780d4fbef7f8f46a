/*
 * Listens for added objects. When a new device has a connector with the editor's module type and
 * the server role that also implements IConnector5, it opens the device for modification, loads a
 * ModbusTCPSlaveModel from that connector, sizes its IO channels and stores the object.
 * RegisterObjectEvents subscribes to ObjectAdded.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
	[TypeGuid("{CA64959E-3438-4e4b-AACE-8F512C1D5ECC}")]
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorModbusTCPSlave.IModbusTCPSlaveInitializer")]
	class ModbusTCPSlaveInitializer : DeviceObjectManager, IModbusTCPSlaveInitializer
	{
		protected override void RegisterObjectEvents()
		{
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectCreated;
		}

		private bool CheckConnector(IConnector con)
		{
			return (con.ModuleType == ModbusTCPSlaveEditorFactory.MODULE_TYPE
				  && con.ConnectorRole == ConnectorRole.Server
				  && con is IConnector5);
		}

		private void OnObjectCreated(object sender, ObjectEventArgs e)
		{
			var device = DeviceObjectManager.GetDevice(e);
			if (null != device && null != device.Connectors)
			{
				foreach (IConnector con in device.Connectors)
				{
					if (CheckConnector(con))
					{
						// UpdateSlave looks the device up again, handles only its first matching
						// connector and returns after it.
						UpdateSlave(e.ProjectHandle, e.ObjectGuid);
					}
				}
			}
		}

		internal bool UpdateSlave(int nProjectHandle, Guid guidDevice)
		{
			IMetaObject metaObj = null;

			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidDevice);
				if (metaObj != null && metaObj.IsToModify)
				{
					var deviceObj = metaObj.Object as IDeviceObject;
					foreach (IConnector con in deviceObj.Connectors)
					{
						if (CheckConnector(con))
						{
							ModbusTCPSlaveModel model = new ModbusTCPSlaveModel();
							model.LoadData(con);
                            model.AdjustIOAssemblySize(con, model.UpdateableHolding);
                            return true;
						}
					}
				}
			}
			finally
			{
				// Also runs on exceptions; an object opened for modification is always handed back
				// and stored as changed.
				if (metaObj != null && metaObj.IsToModify)
					APEnvironment.ObjectMgr.SetObject(metaObj, true, null);
			}
			return false;
		}

	}
}
