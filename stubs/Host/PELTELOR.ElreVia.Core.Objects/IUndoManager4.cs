// Stands in for the host framework's IUndoManager4.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager4 : IUndoManager
	{
		event EventHandler AfterEndCompoundAction2;
	}
}
