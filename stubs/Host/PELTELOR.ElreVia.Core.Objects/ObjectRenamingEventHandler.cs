// Stands in for the host framework's ObjectRenamingEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ObjectRenamingEventHandler(object sender, ObjectRenamingEventArgs e);
}
