// Stands in for the host framework's IFdtCreateDevDescFactory3.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtCreateDevDescFactory3 : IFdtCreateDevDescFactory2
	{
		FdtProtocolSupport CheckRequiredProtocols(object requiredProtocols);
	}
}
