// Stands in for the host framework's ReleasedDelegateAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class ReleasedDelegateAttribute : Attribute
	{
	}
}
