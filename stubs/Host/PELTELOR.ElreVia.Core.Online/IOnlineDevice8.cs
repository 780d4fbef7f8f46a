// Stands in for the host framework's IOnlineDevice8.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice8 : IOnlineDevice7
	{
		void GetServiceStatus(IAsyncResult asyncResult, out int nErrorCode, out byte byStateOfComplex, out int nStatus0, out int nStatus1);
	}
}
