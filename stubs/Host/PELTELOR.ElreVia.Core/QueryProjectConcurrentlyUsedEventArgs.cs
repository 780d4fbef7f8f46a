// Stands in for the host framework's QueryProjectConcurrentlyUsedEventArgs: it tells who holds the project open and keeps the answer given to it.
using System;

namespace PELTELOR.ElreVia.Core
{
	public class QueryProjectConcurrentlyUsedEventArgs : EventArgs
	{
		public QueryProjectConcurrentlyUsedEventArgs(string stUserName, string stMachineName)
		{
			UserName = stUserName;
			MachineName = stMachineName;
		}

		public string UserName { get; }

		public string MachineName { get; }

		/// <summary>
		/// Null until a handler has answered.
		/// </summary>
		public bool? Continue { get; private set; }

		public void ContinueOpen()
		{
			Continue = true;
		}

		public void CancelOpen()
		{
			Continue = false;
		}
	}
}
