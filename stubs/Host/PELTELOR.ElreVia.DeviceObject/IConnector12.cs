// Stands in for the host framework's IConnector12.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector12 : IConnector10
	{
		AlwaysMappingMode AlwaysMappingMode { get; set; }
	}
}
