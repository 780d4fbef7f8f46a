// Stands in for the host framework's IUndoManager.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager
	{
		void BeginCompoundAction(string stName);

		void EndCompoundAction();

		void Undo();

		event UndoEventHandler ActionPerformed;

		event UndoEventHandler ActionUndone;

		event UndoEventHandler ActionRedone;

		bool InCompoundAction { get; }

		bool InUndo { get; }

		bool InRedo { get; }
	}
}
