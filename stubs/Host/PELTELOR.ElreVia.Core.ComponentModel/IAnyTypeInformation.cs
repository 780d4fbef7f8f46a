// Stands in for the host framework's IAnyTypeInformation.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IAnyTypeInformation
	{
		Type GetType(Guid typeGuid);

		Type TryGetType(Guid typeGuid);
	}
}
