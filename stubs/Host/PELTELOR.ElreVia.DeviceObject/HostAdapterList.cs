// Stands in for the host framework's adapter list of a connector: the adapters it is given (none for most of the stand-in's connectors).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostAdapterList : IAdapterList
	{
		private readonly IAdapter[] _adapters;

		public HostAdapterList(params IAdapter[] adapters)
		{
			_adapters = adapters;
		}

		public IEnumerator GetEnumerator()
		{
			return _adapters.GetEnumerator();
		}
	}
}
