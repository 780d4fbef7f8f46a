// Stands in for the host framework's IUndoManager.
using System;

namespace PELTELOR.ElreVia.UndoManager
{
	public interface IUndoManager
	{
	}
}
