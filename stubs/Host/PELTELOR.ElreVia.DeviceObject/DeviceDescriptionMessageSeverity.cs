// Stands in for the host framework's DeviceDescriptionMessageSeverity.
namespace PELTELOR.ElreVia.DeviceObject
{
	public enum DeviceDescriptionMessageSeverity
	{
		Information,
		Warning,
		Error,
		FatalError,
		FATALERROR = FatalError,
	}
}
