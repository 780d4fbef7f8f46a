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

		public UndoEventArgs(IUndoableAction action)
			: this(action.Description)
		{
			Action = action;
		}

		public string ActionName { get; }

		public IUndoableAction Action { get; }
	}
}
