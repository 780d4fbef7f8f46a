// Stands in for the host framework's ReleasedEnumMemberAttribute.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class ReleasedEnumMemberAttribute : Attribute
	{
	}
}
