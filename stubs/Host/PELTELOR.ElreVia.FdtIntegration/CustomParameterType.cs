// Stands in for the host framework's kind of a custom DTM parameter that the host sets on an additional control.
namespace PELTELOR.ElreVia.FdtIntegration
{
	public enum CustomParameterType
	{
		NodeId
	}
}
