// Stands in for the host framework's IFrame18.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame18 : IFrame11
	{
	}
}
