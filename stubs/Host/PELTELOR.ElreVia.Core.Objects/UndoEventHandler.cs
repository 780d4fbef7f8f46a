// Stands in for the host framework's UndoEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void UndoEventHandler(object sender, UndoEventArgs e);
}
