// Stands in for the host framework's callback that reads a service's reply.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public delegate bool FdtServiceReader(IServiceTagReader reader, IFdtService fdtservice);
}
