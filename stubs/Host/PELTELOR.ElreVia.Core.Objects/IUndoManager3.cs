// Stands in for the host framework's IUndoManager3.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager3 : IUndoManager
	{
		string[] UndoActions { get; }

		bool CanUndo { get; }

		string NextUndoAction { get; }

		void RemoveLastAction();
	}
}
