// Stands in for the host framework's HideFromScriptDocuAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class HideFromScriptDocuAttribute : Attribute
	{
	}
}
