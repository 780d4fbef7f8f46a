// Stands in for the host framework's adapter list of a connector: the stand-in's connectors have no adapters, so the list is empty.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostAdapterList : IAdapterList
	{
		public IEnumerator GetEnumerator()
		{
			return new IAdapter[0].GetEnumerator();
		}
	}
}
