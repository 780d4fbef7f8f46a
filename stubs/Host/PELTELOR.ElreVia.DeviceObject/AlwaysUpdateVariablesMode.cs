// Stands in for the host framework's AlwaysUpdateVariablesMode.

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum AlwaysUpdateVariablesMode
	{
		None, Login, Application_start
	}
}
