// Stands in for the host framework's IDeviceGroupList.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceGroupList : IEnumerable<IDeviceGroup>
	{
		DeviceUserManagementFlags Flags { get; }

		int Count { get; }

		IDeviceGroup this[int nIndex] { get; }

		IDeviceGroup this[string stName] { get; }

		IDeviceGroup Add(string stName);

		bool Remove(string stName);

		void Clear();
	}
}
