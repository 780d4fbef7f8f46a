// Stands in for the host framework's StorageDefaultValueAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class StorageDefaultValueAttribute : Attribute
	{
		public StorageDefaultValueAttribute(object value)
		{
			Value = value;
		}

		public object Value { get; }
	}
}
