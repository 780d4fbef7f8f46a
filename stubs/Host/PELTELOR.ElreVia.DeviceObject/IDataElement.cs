// Stands in for the host framework's IDataElement.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement
	{
		bool HasSubElements { get; }

		IIoMapping IoMapping { get; }

		IDataElementCollection SubElements { get; }

		string Value { get; set; }

		IDataElement this[string stName] { get; }
	}
}
