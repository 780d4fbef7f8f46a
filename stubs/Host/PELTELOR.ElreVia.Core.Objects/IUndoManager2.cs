// Stands in for the host framework's IUndoManager2.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager2 : IUndoManager
	{
		event EventHandler AfterEndCompoundAction;
	}
}
