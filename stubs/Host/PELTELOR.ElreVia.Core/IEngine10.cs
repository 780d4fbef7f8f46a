// Stands in for the host framework's IEngine10.
namespace PELTELOR.ElreVia.Core
{
	public interface IEngine10 : IEngine9
	{
		bool LengthyOperationIsActive { get; }
	}
}
