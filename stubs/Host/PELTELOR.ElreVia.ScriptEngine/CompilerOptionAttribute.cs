// Stands in for the host framework's CompilerOptionAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class CompilerOptionAttribute : Attribute
	{
		public bool IgnoreGlobalUsings { get; set; }
	}
}
