/*
 * Carries Modbus TCP server connectors across a device update. It matches connectors with the
 * editor factory's module type and the server role, records the configuration version before the
 * update, and compares it with the version afterwards. When the version crosses ConfigVersion3510
 * from below, a pending update is queued and a DeviceUpdated handler is attached once. When the
 * device manager later reports that device as updated, the handler opens it for modification,
 * rebuilds the connector's register channels and carries their IO mappings over.
 * StartUpdateParameters must be called before EndUpdateParameters, because the old version waits
 * in a field between the two calls.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
	[TypeGuid("{8BCB532B-E096-4AFF-AF64-536BEB536BD0}")]
	class ModbusTCPDeviceUpdate : IUpdateDeviceParametersFactory
	{
		/// <summary>
		/// Updates waiting for their DeviceUpdated event; each entry is removed once processed,
		/// whether it succeeded or not.
		/// </summary>
		readonly List<PendingConnectorUpdate> pendingUpdates = new List<PendingConnectorUpdate>();
		private uint configVersion = 0;
		/// <summary>
		/// Keeps OnDeviceUpdated from being subscribed more than once, since this one instance
		/// queues updates for every matching connector.
		/// </summary>
		private bool _attachedToDeviceMgr = false;

		//--------------------------------------------------------------
		public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
			return connector.ModuleType == ModbusTCPSlaveEditorFactory.MODULE_TYPE && connector.ConnectorRole == ConnectorRole.Server;
		}

		//--------------------------------------------------------------
		public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
		{
			configVersion = ModbusTCPSlaveModel.GetConfigVersion(connector);
		}

		//--------------------------------------------------------------
		public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
		{
			var update = new PendingConnectorUpdate
			{
				objectGuid = deviceObject.MetaObject.ObjectGuid,
				projectHandle = deviceObject.MetaObject.ProjectHandle,
				connectorID = connector.ConnectorId
			};

			uint newConfig = ModbusTCPSlaveModel.GetConfigVersion(connector);
			// Example: a connector below ConfigVersion3510 before the update and at or above it
			// afterwards gets its channels rebuilt; an update that stays on one side of that
			// version queues nothing.
			if (configVersion < ModbusTCPSlaveModel.ConfigVersion3510 && newConfig >= ModbusTCPSlaveModel.ConfigVersion3510)
			{
				update.updateChannelIO = true;		
				pendingUpdates.Add(update);

				if (!_attachedToDeviceMgr)
				{
					APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
					_attachedToDeviceMgr = true;
				}
			}
		}

		//--------------------------------------------------------------
		public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
		{
			// Returns true for every parameter pair, as AddParameter does for every new parameter;
			// the work of this class happens in EndUpdateParameters and afterwards.
			return true;
		}

		//--------------------------------------------------------------
		public bool AddParameter(IParameterSet paramset, IParameter newparam)
		{
			return true;
		}

		//--------------------------------------------------------------------------------
		private void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			var update = new PendingConnectorUpdate();
			update.projectHandle = e.ProjectHandle;
			update.objectGuid = e.ObjectGuid;

			// FindAll returns a separate list, which lets the loop remove entries from
			// pendingUpdates while it iterates.
			var updateLst = pendingUpdates.FindAll(update.Match);
			foreach (var upd in updateLst)
			{
				try
				{
					PerformPendingUpdate(upd);
				}
				catch (System.Exception)
				{
					// A failure is reported, and the entry is still removed below, so it is not
					// retried on a later event.
					APEnvironment.MessageService.Error("Failed to perform update of Modbus Device !", "ErrorUpdateDevice");
				}
				pendingUpdates.Remove(upd);
			}
		}

		//--------------------------------------------------------------
		private void PerformPendingUpdate(PendingConnectorUpdate update)
		{
			IMetaObject metaObj = null;
			bool set = false;

			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(update.projectHandle, update.objectGuid);
				if (metaObj != null && metaObj.IsToModify)
				{
					var deviceObj = metaObj.Object as IDeviceObject;
					foreach (IConnector con in deviceObj.Connectors)
					{
						if (con.ConnectorId == update.connectorID)
						{
							if (update.updateChannelIO)
							{
								UpdateChannelIO(con);
							}
							// set records whether the connector was found and decides, in the
							// finally block, whether the object is stored as changed.
							set = true;
						}
					}
				}
			}
			finally
			{
				if (metaObj != null && metaObj.IsToModify)
				{
					// Runs even when an exception escapes, so an object opened for modification is
					// always handed back.
					APEnvironment.ObjectMgr.SetObject(metaObj, set, null);
				}
			}
		}

		//--------------------------------------------------------------
		private void UpdateChannelIO(IConnector con)
		{
			var paramSet = con.HostParameterSet as IParameterSet2;
			var sizes = new ParameterSetAdapter(paramSet);
			// Input registers start at parameter id 1000 and output registers at 2000, one
			// parameter per register; they are read before the model's load resizes the channels.
			RegisterIOMapping inputIoMapping = GetRegisterMapping(con, 1000, sizes.ReadNumber<ushort>(ParamIDs.InputAssemblySize).NumericValue);
			RegisterIOMapping outputIoMapping = GetRegisterMapping(con, 2000, sizes.ReadNumber<ushort>(ParamIDs.OutputAssemblySize).NumericValue);

			var model = new ModbusTCPSlaveModel();
			model.LoadData(con);

			// The mappings captured before the reload are applied again, starting from the
			// parameters at 1000 and 2000 as they stand after LoadData.
			IOParameterUtil2.ApplyMapping(paramSet.GetParameter(1000), paramSet, inputIoMapping);
			IOParameterUtil2.ApplyMapping(paramSet.GetParameter(2000), paramSet, outputIoMapping);
		}

		//--------------------------------------------------------------
		private RegisterIOMapping GetRegisterMapping(IConnector con, int start, int length)
		{
			var result = new RegisterIOMapping();
			result.registerCount = length;
			result.registerMapping = new IIoMapping[result.registerCount];
			// Each register has 16 bit sub-elements whose mappings and descriptions are kept per
			// register and bit; a missing register parameter leaves null entries. Example: start
			// 1000 with length 3 reads ids 1000, 1001 and 1002.
			result.bitMapping = new IIoMapping[result.registerCount, 16];
			result.registerDesc = new string[result.registerCount];
			result.bitDesc = new string[result.registerCount, 16];
			for (int i = 0; i < result.registerCount; i++)
			{
				var reg = con.HostParameterSet.GetParameter(start + i);
				if (reg != null)
				{
					result.registerMapping[i] = reg.IoMapping;
					result.registerDesc[i] = reg.Description;
					for (int bit = 0; bit < 16; bit++)
					{
						result.bitMapping[i, bit] = reg.SubElements[bit].IoMapping;
						result.bitDesc[i, bit] = reg.SubElements[bit].Description;
					}
					// The old register parameter is removed once its mappings are copied;
					// UpdateChannelIO then calls LoadData, whose AdjustIOAssemblySize sizes the
					// channels to the stored counts again.
					con.HostParameterSet.RemoveParameter(start + i);
				}
			}
			return result;
		}

		//--------------------------------------------------------------
		private class PendingConnectorUpdate
		{
			internal int projectHandle;
			internal Guid objectGuid;
			internal int connectorID;
			internal bool updateChannelIO = false;

			/// <summary>
			/// connectorID and updateChannelIO are not compared, so one device event matches every
			/// pending entry for that device.
			/// </summary>
			internal bool Match(PendingConnectorUpdate other)
			{
				return projectHandle == other.projectHandle && objectGuid == other.objectGuid;
			}
		}
	}
}
