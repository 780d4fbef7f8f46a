// Stands in for the host framework's IParameter9.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter9 : IParameter8
	{
		bool LogicalParameter { get; }
	}
}
