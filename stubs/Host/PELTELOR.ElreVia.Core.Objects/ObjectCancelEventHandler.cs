// Stands in for the host framework's ObjectCancelEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ObjectCancelEventHandler(object sender, ObjectCancelEventArgs e);
}
