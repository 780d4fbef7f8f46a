// Stands in for the host framework's inter-process communication manager: the channel of one device that an outside tool talks to the IDE
// through; the stand-in carries no messages and keeps whether it listens.
namespace PELTELOR.ElreVia.Modularity
{
	public class HostInterProcessCommunicationManager : IInterProcessCommunicationManager
	{
		public bool IsListening { get; set; }
	}
}
