// Stands in for the host framework's callback that writes a service's request.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public delegate void FdtServiceWriter(IDataNodeWriter writer, IFdtService fdtservice);
}
