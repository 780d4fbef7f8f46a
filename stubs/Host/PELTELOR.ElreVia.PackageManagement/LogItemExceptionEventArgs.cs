// Stands in for the host framework's LogItemExceptionEventArgs: an item failed; Cancel stops the installation.
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class LogItemExceptionEventArgs : CancelEventArgs
	{
		public LogItemExceptionEventArgs(IItem item, Exception exception)
		{
			Item = item;
			Exception = exception;
		}

		public IItem Item { get; }

		public Exception Exception { get; }
	}
}
