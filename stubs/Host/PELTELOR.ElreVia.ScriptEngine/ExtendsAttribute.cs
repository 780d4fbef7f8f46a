// Stands in for the host framework's ExtendsAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class ExtendsAttribute : Attribute
	{
		public ExtendsAttribute(string stDescription, string stVersion, params Type[] extendedTypes)
		{
			Description = stDescription;
			Version = stVersion;
			ExtendedTypes = extendedTypes;
		}

		public string Description { get; }

		public string Version { get; }

		public Type[] ExtendedTypes { get; }
	}
}
