// Stands in for the host framework's ContextMenuFilterCallback: tells whether a command goes into a context menu.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public delegate bool ContextMenuFilterCallback(Guid commandGuid);
}
