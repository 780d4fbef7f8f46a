// Stands in for the host framework's IHasDynamicIcons.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IHasDynamicIcons
	{
		Icon GetSmallIcon(IMetaObjectStub mos);
	}
}
