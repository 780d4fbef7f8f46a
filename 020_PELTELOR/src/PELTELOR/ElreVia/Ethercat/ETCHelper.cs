using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Addresses of the slaves of a master and the startup parameters that follow the master's
	/// cycle time.
	/// </summary>
	public static class ETCHelper
	{
		/// <summary>
		/// The first station address a master configures automatically.
		/// </summary>
		public const int FirstAutoAddress = 1001;

		/// <summary>
		/// Returns the slave's position on its master's bus, counted from 0 in the order of the
		/// device tree, and gives its automatically configured station address.
		/// </summary>
		public static int CalculateAutoAddress(Guid slaveGuid, int nProjectHandle, out int iAddress)
		{
			iAddress = 0;
			IMetaObject master = ETCNotification.GetMaster(nProjectHandle, slaveGuid);
			if (master == null)
				return -1;
			int nPosition = 0;
			if (!FindPosition(nProjectHandle, master.SubObjectGuids, slaveGuid, ref nPosition))
				return -1;
			iAddress = FirstAutoAddress + nPosition;
			return nPosition;
		}

		private static bool FindPosition(int nProjectHandle, Guid[] children, Guid slaveGuid, ref int nPosition)
		{
			foreach (Guid child in children)
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, child);
				if (!(metaObject.Object is IDeviceObject))
					continue;
				if (child == slaveGuid)
					return true;
				nPosition++;
				if (FindPosition(nProjectHandle, metaObject.SubObjectGuids, slaveGuid, ref nPosition))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The master's connector that holds the bus settings (its cycle time).
		/// </summary>
		public static IConnector GetConnectorMaster(Guid slaveGuid, int nProjectHandle)
		{
			IMetaObject master = ETCNotification.GetMaster(nProjectHandle, slaveGuid);
			IDeviceObject device = master?.Object as IDeviceObject;
			if (device == null)
				return null;
			IConnector first = null;
			foreach (IConnector connector in device.Connectors)
			{
				if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
					return connector;
				if (first == null)
					first = connector;
			}
			return first;
		}

		/// <summary>
		/// The cycle times of the sync managers (0x1C32:02 and 0x1C33:02, in ns) follow the
		/// master's cycle time (in µs).
		/// </summary>
		public static void CalcAutoSdos(int iCycleTime, ref bool bChanged, List<SDOITEM> sdoList)
		{
			if (iCycleTime <= 0)
				return;
			string stCycle = ((long)iCycleTime * 1000).ToString(CultureInfo.InvariantCulture);
			foreach (SDOITEM item in sdoList)
			{
				if ((item.uiIndex == 0x1C32 || item.uiIndex == 0x1C33) && item.usSubIndex == 2 && item.sValue != stCycle)
				{
					item.sValue = stCycle;
					bChanged = true;
				}
			}
		}
	}
}
