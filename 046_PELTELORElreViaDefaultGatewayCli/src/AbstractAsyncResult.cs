/*
 * Implements IAsyncResult state for the connection's asynchronous calls. The caller's state and
 * callback are fixed at construction. The completion flags and a lazily created ManualResetEvent
 * are guarded by locking on the instance. Completion has to set IsCompleted before calling
 * SetWaitHandle: a handle created after that point starts out signaled, and SetWaitHandle signals
 * only a handle that already exists. In either order, a waiter and the completing call end with a
 * set event.
 */
using System;
using System.Threading;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	#region class AbstractAsyncResult
	/// <summary>
	/// The completion state that the results of the connection's asynchronous calls share.
	/// </summary>
	internal abstract class AbstractAsyncResult : IAsyncResult
	{
		#region Constructor
		protected AbstractAsyncResult(object state, AsyncCallback callback)
		{
			this._state = state;
			this._callback = callback;
		}
		#endregion
		#region IAsyncResult Members
		public object AsyncState
		{
			get { return this._state; }
		}

		/// <summary>
		/// Created on first use, set when the result is already complete.
		/// </summary>
		public WaitHandle AsyncWaitHandle
		{
			get
			{
				// Locking the instance makes the null check, the read of IsCompleted and the
				// creation of the handle one step with respect to SetWaitHandle.
				lock (this)
				{
					if (this._waitHandle == null)
					{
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
		#endregion
		#region Methods
		internal AsyncCallback Callback
		{
			get { return this._callback; }
		}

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
		#region Fields
		private object _state;
		private AsyncCallback _callback;
		private bool _bComplete;
		private bool _bCompletedSynchronously;
		private ManualResetEvent _waitHandle;
		#endregion
	}
	#endregion
}
