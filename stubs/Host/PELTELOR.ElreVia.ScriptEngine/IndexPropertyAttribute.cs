// Stands in for the host framework's IndexPropertyAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class IndexPropertyAttribute : Attribute
	{
		public IndexPropertyAttribute(bool bIsIndexProperty = true)
		{
			IsIndexProperty = bIsIndexProperty;
		}

		public bool IsIndexProperty { get; }
	}
}
