// Stands in for the host framework's IRequiredTypeGuidProvider (names the plug-in types a project needs).
using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
	public interface IRequiredTypeGuidProvider
	{
		IEnumerable<Guid> GetRequiredTypeGuids(int projectHandle);
	}
}
