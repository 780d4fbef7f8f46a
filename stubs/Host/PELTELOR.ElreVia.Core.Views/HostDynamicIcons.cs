// Stands in for the host framework's device tree icons: the small icon of an object of the project; the stand-in draws the same
// application icon for every object.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[TypeGuid("{3B5F7A2C-8E41-4D96-B0C3-6F1E2A9D4C87}")]
	public class HostDynamicIcons : IHasDynamicIcons
	{
		public Icon GetSmallIcon(IMetaObjectStub mos)
		{
			return SystemIcons.Application;
		}
	}
}
