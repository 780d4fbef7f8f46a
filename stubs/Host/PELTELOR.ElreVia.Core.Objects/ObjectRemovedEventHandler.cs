// Stands in for the host framework's ObjectRemovedEventHandler.

namespace PELTELOR.ElreVia.Core.Objects
{
	public delegate void ObjectRemovedEventHandler(object sender, ObjectRemovedEventArgs e);
}
