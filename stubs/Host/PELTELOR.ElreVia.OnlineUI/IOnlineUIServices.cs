// Stands in for the host framework's IOnlineUIServices.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IOnlineUIServices
	{
		bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState);

		void BeginAllowOnlineModification();

		void EndAllowOnlineModification();
	}
}
