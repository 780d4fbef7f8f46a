/*
 * Tracks one request/reply exchange over native memory. The request PDU points into the caller's
 * stream buffer. The reply PDU owns a buffer of the communication buffer size allocated on the
 * native heap. On completion, a zero result hands that buffer to a reply stream; any other result
 * frees it. The request stream is closed in both cases.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	internal class SendRequestAsyncResult : AbstractAsyncResult
	{
		internal PDU _pduRequest, _pduReply;
		internal SendRequestAsyncResult(object state, AsyncCallback callback,
										NativeHeapOutStream request, int nCommBufferSize)
			: base(state, callback)
		{
			this._request = request;
			Debug.Assert(this._request != null); // should be checked earler (no DataStream)
			
			this._pduRequest.data = request.Buffer;
			this._pduRequest.nCount = (uint)request.Position;

			this._pduReply.nCount = (uint)nCommBufferSize;
			// With nCommBufferSize 4096, for example, a 4096-byte buffer is allocated and nCount
			// starts at 4096.
			this._pduReply.data = Marshal.AllocHGlobal(nCommBufferSize);
		}
		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				this._result = result;
				this.CompletedSynchronously = bSynchrone;
				this.IsCompleted = true;
				// On success, the reply stream takes over the buffer, and its length is
				// _pduReply.nCount as it stands at this point.
				if (result == 0) 
				{
					this._reply = new NativeHeapInStream(_pduReply.data, (int)_pduReply.nCount);
				}
				else
				{
					Marshal.FreeHGlobal(_pduReply.data);
				}
				// Both pointers are cleared once the buffers have been handed over, freed or
				// closed, so the PDUs no longer refer to them.
				this._pduReply.data = IntPtr.Zero;
				this._pduRequest.data = IntPtr.Zero;
				if (this._request != null)
				{
					this._request.Close();
				}
				this._request = null;
			}
		}
        internal ERROR Result
		{
			get
			{
                return this._result;
			}
		}
		/// <summary>
		/// Returns null until SetResult is called with a zero result.
		/// </summary>
		internal virtual Stream Reply
		{
			get
			{
				return this._reply;
			}
		}
        protected ERROR _result;
		private NativeHeapOutStream _request;
        private NativeHeapInStream _reply;
	}
}
