// Stands in for the host framework's IInterProcessCommunicationManager: the channel an outside tool talks to the IDE through.
namespace PELTELOR.ElreVia.Modularity
{
	public interface IInterProcessCommunicationManager
	{
		bool IsListening { get; set; }
	}
}
