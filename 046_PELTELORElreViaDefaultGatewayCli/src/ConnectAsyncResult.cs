using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Result of an asynchronous connect; it is complete once a result other than ERR_ASYNC is set.
	/// </summary>
	internal class ConnectAsyncResult : AbstractAsyncResult
	{
		internal ConnectAsyncResult(object state, AsyncCallback callback)
			: base(state, callback)
		{
		}

		internal ERROR Result
		{
			get
			{
				lock (this)
				{
					return this._result;
				}
			}
			set
			{
				lock (this)
				{
					this._result = value;
					this.IsCompleted = value != ERROR.ERR_ASYNC;
				}
			}
		}

		internal ulong GatewayHandle { get; set; }

		internal ASYNCRESULT _nativeAsyncRes;
		private ERROR _result;
	}
}
