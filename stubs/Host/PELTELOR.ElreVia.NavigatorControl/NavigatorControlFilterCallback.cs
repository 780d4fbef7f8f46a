// Stands in for the host framework's NavigatorControlFilterCallback: true keeps the node visible.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public delegate bool NavigatorControlFilterCallback(INavigatorControl control, IMetaObjectStub metaObjectStub, object data);
}
