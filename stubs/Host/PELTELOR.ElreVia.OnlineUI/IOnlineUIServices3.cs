// Stands in for the host framework's IOnlineUIServices3.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IOnlineUIServices3 : IOnlineUIServices
	{
		void Login(Guid applicationGuid);
	}
}
