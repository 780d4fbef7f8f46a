// Stands in for the host framework's IParameter8.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter8 : IParameter6
	{
		AccessRight GetAccessRight(bool bOnline);
		void SetAccessRight(bool bOnline, AccessRight accessRight);

		IConnector GetAssociatedConnector { get; }
	}
}
