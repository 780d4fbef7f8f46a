/*
 * Completion result for closing a channel; it adds nothing to the base.
 */
using System;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class CloseChannelAsyncResult : AbstractAsyncResult
	{
		#region Constructor
		internal CloseChannelAsyncResult(object state, AsyncCallback callback) : base(state,callback)
		{
		}
		#endregion
	}
}
