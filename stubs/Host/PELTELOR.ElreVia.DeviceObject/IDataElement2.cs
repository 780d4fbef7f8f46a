// Stands in for the host framework's IDataElement2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement2 : IDataElement
	{
		bool CanWatch { get; }

		PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch();
	}
}
