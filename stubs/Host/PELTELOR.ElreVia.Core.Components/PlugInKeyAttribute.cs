// Stands in for the host framework's PlugInKeyAttribute: the flags of a plug-in assembly.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class PlugInKeyAttribute : Attribute
	{
		public PlugInKeyAttribute(params string[] flags)
		{
			Flags = flags;
		}

		public string[] Flags { get; }
	}
}
