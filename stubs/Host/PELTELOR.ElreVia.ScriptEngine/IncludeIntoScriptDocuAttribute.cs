// Stands in for the host framework's IncludeIntoScriptDocuAttribute.

using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public class IncludeIntoScriptDocuAttribute : Attribute
	{
	}
}
