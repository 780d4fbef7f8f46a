// Stands in for the host framework's NavigatorRenderingCallback.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public delegate void NavigatorRenderingCallback(INavigatorControl control, IMetaObjectStub metaObjectStub, object data);
}
