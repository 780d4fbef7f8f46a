// Stands in for the host framework's ASYNCRESULT: the state of one asynchronous call into the gateway client library.
using System;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct ASYNCRESULT
	{
		public IntPtr pUser;

		public PFASYNCCALLBACK pfCallback;

		/// <summary>
		/// Set by the library when the call starts; the End call reads its result by it.
		/// </summary>
		public uint ulRequestId;
	}
}
