// Stands in for the host framework's PlugInGuidAttribute: the guid that names a plug-in assembly.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class PlugInGuidAttribute : Attribute
	{
		public PlugInGuidAttribute(string stGuid)
		{
			Guid = new Guid(stGuid);
		}

		public Guid Guid { get; }
	}
}
