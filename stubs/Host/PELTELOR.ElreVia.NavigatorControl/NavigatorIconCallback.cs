// Stands in for the host framework's NavigatorIconCallback: it may replace the icon a navigator node is drawn with.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
	public delegate void NavigatorIconCallback(INavigatorControl control, IMetaObjectStub metaObjectStub, object data, ref Image icon);
}
