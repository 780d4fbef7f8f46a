// Stands in for the host framework's UndoEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class UndoEventArgs : EventArgs
	{
		public UndoEventArgs(string stActionName)
		{
			ActionName = stActionName;
		}

		public string ActionName { get; }
	}
}
