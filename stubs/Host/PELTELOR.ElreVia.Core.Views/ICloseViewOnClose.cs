// Stands in for the host framework's ICloseViewOnClose.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface ICloseViewOnClose
	{
	}
}
