// Stands in for the host framework's IProfileExtensionService2.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public interface IProfileExtensionService2
	{
		IEnumerable<MissingTypeInformation2> GetMissingTypeInformation(IEnumerable<Guid> missingTypeGuids);
	}
}
