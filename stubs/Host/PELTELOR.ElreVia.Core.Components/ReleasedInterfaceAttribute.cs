// Stands in for the host framework's ReleasedInterfaceAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Interface)]
	public class ReleasedInterfaceAttribute : Attribute
	{

	}
}
