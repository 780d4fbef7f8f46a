// Stands in for the host framework's IOnlineUIServices4.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IOnlineUIServices4 : IOnlineUIServices3
	{
		bool IsUsedOnline(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub);
	}
}
