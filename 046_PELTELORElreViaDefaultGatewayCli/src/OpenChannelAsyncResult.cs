/*
 * Completion result for opening a channel. It stores the error code and, through the longer
 * overload, the channel handle, communication buffer size and target byte order. Callers read
 * these back through read-only properties.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	#region class OpenChannelAsyncResult
	internal class OpenChannelAsyncResult : AbstractAsyncResult
	{
		#region Constructor
		internal OpenChannelAsyncResult(object state,AsyncCallback callback ) 
			: base(state,callback)
		{
		}
		#endregion
		#region Methods
		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				IsCompleted = true;
				CompletedSynchronously = bSynchrone;
				_result = result;
			}
		}
		internal void SetResult(ERROR result, ulong hChannel, 
			uint dwCommBufferSize,
			byte byTargetByteOrder, bool bSynchrone)
		{
			// The channel data is stored before the short overload marks the result complete. The
			// nested lock on the same object re-enters, because Monitor locks are reentrant for
			// the owning thread.
			lock (this)
			{		
				_hChannel = hChannel;
				_dwCommBufferSize = dwCommBufferSize;
				_byTargetByteOrder = byTargetByteOrder;
				this.SetResult(result, bSynchrone);
			}
		}
		#endregion
		#region Properties
		internal ulong ChannelHandle
		{
			get
			{
				return this._hChannel;
			}
		}
		internal uint CommBufferSize
		{
			get
			{
				return this._dwCommBufferSize;
			}
		}
		internal Byte TargetByteOrder
		{
			get
			{
				return this._byTargetByteOrder;
			}
		}
		/// <summary>
		/// Holds the default ERROR value until a SetResult call has run.
		/// </summary>
		internal ERROR Result
		{
			get
			{
				return this._result;
			}
		}
		#endregion
		#region Fields
		private ERROR _result;
		private ulong _hChannel;
		private uint _dwCommBufferSize;
		private byte _byTargetByteOrder;
		#endregion
	}
	#endregion
}
