// Stands in for the host framework's QueryCommandEnabledEventArgs.
using System;

namespace PELTELOR.ElreVia.Core
{
	/// <summary>
	/// Asked before a command is shown as enabled; a handler that calls SetWillBeDisabled disables it.
	/// </summary>
	public class QueryCommandEnabledEventArgs : EventArgs
	{
		public QueryCommandEnabledEventArgs(Guid commandGuid)
		{
			CommandGuid = commandGuid;
		}

		public Guid CommandGuid { get; }

		public bool WillBeDisabled { get; private set; }

		public void SetWillBeDisabled()
		{
			WillBeDisabled = true;
		}
	}
}
