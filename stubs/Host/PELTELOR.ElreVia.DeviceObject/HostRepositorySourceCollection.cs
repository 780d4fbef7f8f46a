// Stands in for the host framework's list of device repository sources, in their order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRepositorySourceCollection : IRepositorySourceCollection2
	{
		private readonly List<IRepositorySource> _sources = new List<IRepositorySource>();

		public IRepositorySource this[int nIndex] => _sources[nIndex];

		public int Count => _sources.Count;

		public IRepositorySource AddRepositorySource(string stName)
		{
			IRepositorySource source = new HostRepositorySource(stName, false);
			_sources.Add(source);
			return source;
		}

		public void Add(IRepositorySource source)
		{
			_sources.Add(source);
		}

		public void RemoveRepositorySource(IRepositorySource source)
		{
			_sources.Remove(source);
		}

		public void MoveRepositorySource(IRepositorySource source, int nIndex)
		{
			_sources.Remove(source);
			_sources.Insert(nIndex, source);
		}

		public IEnumerator GetEnumerator()
		{
			return _sources.GetEnumerator();
		}
	}
}
