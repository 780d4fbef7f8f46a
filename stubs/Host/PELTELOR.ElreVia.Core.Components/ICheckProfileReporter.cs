// Stands in for the host framework's ICheckProfileReporter: what ComponentManager.CheckProfile checks, and where it reports the problems (each On... returns whether to go on).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public interface ICheckProfileReporter
	{
		bool CheckMissingPlugInVersions { get; }

		bool CheckMissingPlugInKeys { get; }

		bool CheckInvalidPlugInKeys { get; }

		bool OnPlugInVersionIsMissing(Guid plugInGuid);

		bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo);

		bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo);
	}
}
