// Stands in for the host framework's inter-process communication manager factory: the system instance that gives a device tool's session
// its channel to the IDE (HostInterProcessCommunicationManager), listening from its creation.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Modularity
{
	[SystemInterface("PELTELOR.ElreVia.Modularity.IInterProcessCommunicationManagerFactory")]
	public class HostInterProcessCommunicationManagerFactory : IInterProcessCommunicationManagerFactory
	{
		public IInterProcessCommunicationManager CreateCommunicationManager(Guid id)
		{
			return new HostInterProcessCommunicationManager { IsListening = true };
		}
	}
}
