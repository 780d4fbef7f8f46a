// Stands in for the host framework's SystemInterfaceAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	public class SystemInterfaceAttribute : Attribute
	{
		public SystemInterfaceAttribute(string stName)
		{
			Name = stName;
		}

		public string Name { get; }
	}
}
