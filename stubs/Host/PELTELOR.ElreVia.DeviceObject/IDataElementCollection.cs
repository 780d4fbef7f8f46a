// Stands in for the host framework's IDataElementCollection.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElementCollection : System.Collections.IEnumerable
	{
		IDataElement this[string stIdentifier] { get; }

		bool Contains(string stIdentifier);
		int Count { get; }
		IDataElement this[int nIndex] { get; }
	}
}
