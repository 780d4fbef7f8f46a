// Stands in for the host framework's CancelEventArgsEx.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public class CancelEventArgsEx : System.ComponentModel.CancelEventArgs
	{
		/// <summary>
		/// Why the action was cancelled, as given to Cancel.
		/// </summary>
		public System.Exception Reason { get; private set; }

		/// <summary>
		/// Cancels the action for the given reason.
		/// </summary>
		public new void Cancel(System.Exception reason)
		{
			base.Cancel = true;
			Reason = reason;
		}
	}
}
