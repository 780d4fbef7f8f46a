// Stands in for the host framework's IEngine.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine
	{
		IFrame Frame { get; }
	}
}
