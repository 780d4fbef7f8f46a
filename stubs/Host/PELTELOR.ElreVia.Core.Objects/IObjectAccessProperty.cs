// Stands in for the host framework's IObjectAccessProperty.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectAccessProperty : IObjectProperty
	{
		Guid GetPermissionId(string stAccessKind);

		void SetPermissionId(string stAccessKind, Guid permissionId);
	}
}
