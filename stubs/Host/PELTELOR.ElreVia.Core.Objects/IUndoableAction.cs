// Stands in for the host framework's IUndoableAction.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoableAction
	{
		string Description { get; }

		object Undo();

		object Redo();
	}
}
