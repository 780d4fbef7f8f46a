// Stands in for the host framework's IUndoManager5.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager5 : IUndoManager4
	{
		event UndoEventHandler BeforeActionUndo;

		event UndoEventHandler BeforeActionRedo;
	}
}
