// Stands in for the host framework's type information service: it looks the component classes up by their type guid.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.ComponentModel.IAnyTypeInformation")]
	public class HostAnyTypeInformation : IAnyTypeInformation
	{
		public Type GetType(Guid typeGuid)
		{
			return ComponentManager.Singleton.GetPlugInType(typeGuid, true);
		}

		public Type TryGetType(Guid typeGuid)
		{
			return ComponentManager.Singleton.GetTypeFromGuid(typeGuid);
		}
	}
}
