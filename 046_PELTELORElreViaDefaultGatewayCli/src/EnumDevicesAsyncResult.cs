/*
 * Implements IAsyncResult for a device enumeration. It carries the caller's device and completion
 * callbacks, a native ASYNCRESULT, and slots for three native node-info callback delegates. The
 * completion flags and the wait handle are guarded by locking the instance itself. The wait handle
 * is created lazily, starting signaled if the operation has already completed. SetWaitHandle
 * signals it only if it already exists. A completer should therefore set IsCompleted before
 * calling SetWaitHandle, so that a handle requested either before or after completion ends up
 * signaled.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Threading;
using PELTELOR.ElreVia.Core.Online.GwClient;


namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	#region class EnumDevicesAsyncResult
	internal class EnumDevicesAsyncResult : IAsyncResult
	{
		#region Constructor
		internal EnumDevicesAsyncResult(
			object state, 
			EnumDevicesCallback deviceCallback, 
			AsyncCallback asyncCallback)
		{
			this._state = state;
			this._deviceCallback = deviceCallback;
			this._asyncCallback = asyncCallback;
		}
		#endregion
		#region IAsyncResult Members

		public object AsyncState
		{
			get { return this._state; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get	{	
			    lock (this)
				{
					// A handle created after IsCompleted is set starts signaled, because no later
					// SetWaitHandle call would reach it.
					if (this._waitHandle == null)
					{
						// no wait handle -> create event without autoreset and
						// initial state as the complete state of the object
						this._waitHandle = new ManualResetEvent(this.IsCompleted);
					}
					return this._waitHandle;
				}
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				lock (this)
				{
					return this._bCompletedSynchronously;
				}
			}
			set
			{
				lock (this)
				{
					this._bCompletedSynchronously = value;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				lock (this)
				{
					return this._bComplete;
				}
			}
			set
			{
				lock (this)
				{
					this._bComplete = value;
				}
			}
		}
		internal EnumDevicesCallback DeviceCallback
		{
			get
			{
				return this._deviceCallback;
			}

		}
		internal AsyncCallback AsyncCallback
		{
			get
			{
				return this._asyncCallback;
			}
		}
		/// <summary>
		/// Holding the native delegates here keeps them reachable for as long as this result object
		/// is.
		/// </summary>
		internal GatewayClientDll.NodeInfoCallback NativeNodeInfoCallback
		{
			get
			{
				return this._nativeNodeInfoCallback;
			}
			set
			{
				this._nativeNodeInfoCallback = value;
			}
		}
		internal GatewayClientDll.NodeInfoCallback2 NativeNodeInfoCallback2
		{
			get
			{
				return this._nativeNodeInfoCallback2;
			}
			set
			{
				this._nativeNodeInfoCallback2 = value;
			}
		}
        internal GatewayClientDll.NodeInfoCallback3 NativeNodeInfoCallback3
        {
            get
            {
                return this._nativeNodeInfoCallback3;
            }
            set
            {
                this._nativeNodeInfoCallback3 = value;
            }
        }
		#endregion
		#region Fields
		internal ASYNCRESULT _nativeAsyncRes;
		private object _state;
		private bool _bComplete;
		private bool _bCompletedSynchronously;
		private ManualResetEvent _waitHandle;
		private EnumDevicesCallback _deviceCallback;
		private AsyncCallback _asyncCallback;
		private GatewayClientDll.NodeInfoCallback _nativeNodeInfoCallback;
		private GatewayClientDll.NodeInfoCallback2 _nativeNodeInfoCallback2;
        private GatewayClientDll.NodeInfoCallback3 _nativeNodeInfoCallback3;
		#endregion
		#region Methods
		/// <summary>
		/// Does nothing when no caller has requested AsyncWaitHandle, which avoids creating an
		/// event that nobody waits on.
		/// </summary>
		internal void SetWaitHandle()
		{
			lock (this)
			{
				if (this._waitHandle != null)
				{
					this._waitHandle.Set();
				}
			}
		}

		/// <summary>
		/// Lets a completer see whether any caller has requested a wait handle.
		/// </summary>
		internal bool HasWaitHandle
		{
			get
			{
				lock (this)
				{
					return this._waitHandle != null;
				}
			}
		}
		
		#endregion

	}
	#endregion
}
