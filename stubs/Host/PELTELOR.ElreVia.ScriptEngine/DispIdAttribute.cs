// Stands in for the host framework's DispIdAttribute: the dispatch id of a scripting interface or of one of its members.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class DispIdAttribute : Attribute
	{
		public DispIdAttribute(int dispId)
		{
			Value = dispId;
		}

		public int Value { get; }
	}
}
