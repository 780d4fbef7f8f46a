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
		string BaseType { get; }
		bool HasBaseType { get; }
		string VisibleName { get; }
		string Description { get; }
		string Unit { get; }
		string MinValue { get; }
		string MaxValue { get; }
		string DefaultValue { get; }
		bool IsRangeType { get; }
		bool IsEnumeration { get; }

		/// <summary>
		/// The enumeration value the element holds; null when its type is no enumeration or no value matches.
		/// </summary>
		IEnumerationValue EnumerationValue { get; }
		long GetBitSize();

		string Identifier { get; }

		string UserComment { get; set; }

		ICustomItemList CustomItems { get; }

		void SetName(IStringRef name);
	}
}
