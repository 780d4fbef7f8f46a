// Stands in for the host framework's VersionHintAttribute, a marker for the scripting API.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class VersionHintAttribute : Attribute
	{
		public VersionHintAttribute(string stVersion)
		{
			Version = stVersion;
		}

		public string Version { get; }
	}
}
