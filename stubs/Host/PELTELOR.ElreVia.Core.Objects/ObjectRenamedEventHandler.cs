// Stands in for the host framework's ObjectRenamedEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ObjectRenamedEventHandler(object sender, ObjectRenamedEventArgs e);
}
