// Stands in for the host framework's MissingTypeInformation2.
using System;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public class MissingTypeInformation2
	{
		public MissingTypeInformation2(Guid typeGuid, Guid owningPackageId)
		{
			TypeGuid = typeGuid;
			OwningPackageId = owningPackageId;
		}

		public Guid TypeGuid { get; }

		public Guid OwningPackageId { get; }
	}
}
