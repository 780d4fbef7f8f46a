// Stands in for the host framework's IDriverInfo8.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo8 : IDriverInfo
	{
		bool EnableDiagnosis { get; set; }
	}
}
