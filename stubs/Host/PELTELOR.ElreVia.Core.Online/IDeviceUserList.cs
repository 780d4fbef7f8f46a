// Stands in for the host framework's IDeviceUserList.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUserList : IEnumerable<IDeviceUser>
	{
		DeviceUserManagementFlags Flags { get; }

		int Count { get; }

		IDeviceUser this[int nIndex] { get; }

		IDeviceUser this[string stName] { get; }

		IDeviceUser Add(string stName);

		bool Remove(string stName);

		void Clear();
	}
}
