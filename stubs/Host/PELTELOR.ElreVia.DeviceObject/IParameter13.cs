// Stands in for the host framework's IParameter13.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter13 : IParameter12
	{
		string DriverSpecific { get; set; }
	}
}
