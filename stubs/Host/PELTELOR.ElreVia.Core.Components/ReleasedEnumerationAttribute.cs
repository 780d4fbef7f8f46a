// Stands in for the host framework's ReleasedEnumerationAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
	public class ReleasedEnumerationAttribute : Attribute
	{
	}
}
