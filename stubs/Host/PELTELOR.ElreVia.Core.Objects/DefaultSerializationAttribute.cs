// Stands in for the host framework's DefaultSerializationAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
	public class DefaultSerializationAttribute : Attribute
	{
		public DefaultSerializationAttribute(string stName)
		{
			Name = stName;
		}

		public string Name { get; }

		public string ValueName => Name;
	}
}
