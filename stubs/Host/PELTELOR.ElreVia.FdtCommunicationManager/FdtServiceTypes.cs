// Stands in for the host framework's FDT service type.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public enum FdtServiceTypes
	{
		FDT_SRVTYPE_DIAGNOSIS
	}
}
