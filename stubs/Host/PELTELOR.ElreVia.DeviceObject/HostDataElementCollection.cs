// Stands in for the host framework's collection of the sub-elements of a data element, found by identifier or index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDataElementCollection : IDataElementCollection
	{
		private readonly List<IDataElement> _elements;

		public HostDataElementCollection(IEnumerable<IDataElement> elements)
		{
			_elements = elements.ToList();
		}

		public IDataElement this[string stIdentifier] => _elements.FirstOrDefault(e => e.Identifier == stIdentifier);

		public bool Contains(string stIdentifier)
		{
			return _elements.Any(e => e.Identifier == stIdentifier);
		}

		public int Count => _elements.Count;

		public IDataElement this[int nIndex] => _elements[nIndex];

		public IEnumerator GetEnumerator()
		{
			return _elements.GetEnumerator();
		}
	}
}
