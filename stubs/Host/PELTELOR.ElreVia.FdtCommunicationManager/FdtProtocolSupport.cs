// Stands in for the host framework's answer whether a device description factory supports the protocols a DTM requires.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public enum FdtProtocolSupport
	{
		NotApplicable,
		Supported
	}
}
