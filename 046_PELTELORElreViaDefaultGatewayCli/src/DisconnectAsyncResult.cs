using System;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// A disconnect is done when it is begun: its result is complete from the start.
	/// </summary>
	internal class DisconnectAsyncResult : AbstractAsyncResult
	{
		internal DisconnectAsyncResult(object state)
			: base(state, null)
		{
			this.IsCompleted = true;
			this.CompletedSynchronously = true;
		}
	}
}
