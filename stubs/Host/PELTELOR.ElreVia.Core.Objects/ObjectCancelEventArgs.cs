// Stands in for the host framework's ObjectCancelEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	/// <summary>
	/// Tells of an object that is about to be changed; a handler stops the change with Cancel, and the host throws the reason given.
	/// </summary>
	public class ObjectCancelEventArgs : ObjectEventArgs
	{
		public ObjectCancelEventArgs(int nProjectHandle, Guid objectGuid)
			: base(nProjectHandle, objectGuid)
		{
		}

		public Exception CancelReason { get; private set; }

		public bool IsCancelled => CancelReason != null;

		public void Cancel(Exception reason)
		{
			CancelReason = reason ?? new OperationCanceledException();
		}
	}
}
