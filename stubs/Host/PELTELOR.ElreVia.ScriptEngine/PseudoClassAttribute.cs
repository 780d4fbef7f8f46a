// Stands in for the host framework's PseudoClassAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class PseudoClassAttribute : Attribute
	{
		public PseudoClassAttribute(string stName = null)
		{
			Name = stName;
		}

		public string Name { get; }
	}
}
