// Stands in for the host framework's IInterProcessCommunicationManagerFactory: creates the channel for one device.
using System;

namespace PELTELOR.ElreVia.Modularity
{
	public interface IInterProcessCommunicationManagerFactory
	{
		IInterProcessCommunicationManager CreateCommunicationManager(Guid id);
	}
}
