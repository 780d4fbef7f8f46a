// Stands in for the host framework's ICustomItemList2: custom items that can be found by name, added and removed.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ICustomItemList2 : ICustomItemList
	{
		int[] FindCustomItems(string stName);

		void Add(string stXml, int nIndex);

		void RemoveAt(int nIndex);

		void Clear();
	}
}
