// Stands in for the host framework's IVariableMapping.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IVariableMapping
	{
		string Variable { get; set; }

		bool CreateVariable { get; set; }

		long Id { get; }
	}
}
