// Stands in for the host framework's TypeHintAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class TypeHintAttribute : Attribute
	{
		public TypeHintAttribute(params Type[] types)
		{
			Types = types;
		}

		public TypeHintAttribute(string stHint)
		{
			Hint = stHint;
		}

		public Type[] Types { get; }

		public string Hint { get; }

		public string TypingImports { get; set; }
	}
}
