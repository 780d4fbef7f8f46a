// Stands in for the host framework's ReleasedClassAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class ReleasedClassAttribute : Attribute
	{

	}
}
