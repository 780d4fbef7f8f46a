// Stands in for the host framework's IUndoManager.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager
	{
		void BeginCompoundAction(string stName);

		void EndCompoundAction();

		object Undo();

		object Redo();

		bool CanUndo { get; }

		bool CanRedo { get; }

		void AddAction(IUndoableAction action);

		void Clear();

		event UndoEventHandler ActionPerformed;

		event UndoEventHandler ActionUndone;

		event UndoEventHandler ActionRedone;

		bool InCompoundAction { get; }

		bool InUndo { get; }

		bool InRedo { get; }
	}
}
