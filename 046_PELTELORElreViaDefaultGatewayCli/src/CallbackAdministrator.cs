/*
 * Keeps callback delegates referenced in a static list until they are deregistered, and logs
 * failures to debug output instead of throwing. Registration and removal share one lock. A second
 * lock guards a dictionary that maps a callback-and-request-ID state to the UTC time it was added.
 * Each timed update first purges entries older than fifteen seconds, then adds the new entry.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	#region class CallbackAdministrator
	internal static class CallbackAdministrator
	{
		#region Fields
		/// <summary>
		/// Entries are matched by reference, and FindIndex takes the first match, so a delegate
		/// registered twice needs two deregistrations.
		/// </summary>
		private static List<Object> _callbacks = new List<Object>();
		private static Object _lock = new Object();
		private static readonly TimeSpan SCAN_CALLBACK_LIFETIME = new TimeSpan(0, 0, 0, 15); 
		private static Object _lockForTimedCallbacks = new Object();
		private static LList<Object> _expiredCallbacks = new LList<object>();
		private static LDictionary<Object, DateTime> _dictTimedCallbacks = new LDictionary<object, DateTime>();
		#endregion
		#region Privates
		/// <summary>
		/// Each registration is kept until a deregistration of the same delegate, and a failure is
		/// only logged.
		/// </summary>
		internal static void RegisterCallback(PFASYNCCALLBACK callback)
		{
			try
			{
				lock (_lock)
				{
					_callbacks.Add(callback);
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("DefaultGatewayClient: Failed to register callbacks:" + e.Message);
			}
		}
		internal static void DeRegisterGcHandle(Object callback)
		{
			try
			{
				// Arguments that are not PFASYNCCALLBACK are ignored without a log entry.
				if (callback is PFASYNCCALLBACK)
				{
					lock (_lock)
					{
						
						// Reference identity is required, so a separate delegate instance over the
						// same method is not found.
						int index = _callbacks.FindIndex(delegate(Object o) { return Object.ReferenceEquals(o, callback); });
						if (index >= 0)
						{
							GC.KeepAlive(callback);
							_callbacks.RemoveAt(index);
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("DefaultGatewayClient: Failed to deregister callbacks:" + e.Message);
			}
		}


		/// <summary>
		/// Expiry is checked only when a new entry is added, so old entries stay until the next
		/// call. An entry added at t=0 is removed by a call at t=16s, but not by one at exactly
		/// 15s, because the comparison is strictly greater.
		/// </summary>
		internal static void UpdateTimedCallbacks(PFASYNCCALLBACK callback, uint nRequestID)
		{
			lock (_lockForTimedCallbacks)
			{
				DateTime utcNow = DateTime.UtcNow;	
				//remove expired callback states
				_expiredCallbacks.Clear();
				// Keys are gathered in this loop and removed in the next, so the dictionary is not
				// modified while it is being enumerated.
				foreach (KeyValuePair<object, DateTime> kvp in _dictTimedCallbacks)
				{
					if (utcNow - kvp.Value > SCAN_CALLBACK_LIFETIME)
					{
						_expiredCallbacks.Add(kvp.Key);
					}
				}
				foreach (object o in _expiredCallbacks)
				{
					_dictTimedCallbacks.Remove(o);
				}
				//add new callback to list
				_dictTimedCallbacks.Add(new TimedCallbackState(callback, nRequestID), utcNow);
			}
		}
		#endregion
	}
	#endregion
	/// <summary>
	/// Pairs a callback with its request ID to form one key in the timed dictionary.
	/// </summary>
	internal class TimedCallbackState
	{
		#region Fields
		PFASYNCCALLBACK _callback = null;
		uint _nRequestID = uint.MinValue;
		#endregion
		#region Constructor
		internal TimedCallbackState(PFASYNCCALLBACK callback, uint nRequestID)
		{
			this._callback = callback;
			this._nRequestID = nRequestID;
		}
		#endregion
	}
}
