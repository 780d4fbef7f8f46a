// Stands in for the host framework's IFrame7.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame7 : IFrame
	{
		IFrameConfiguration Configuration { get; }
	}
}
