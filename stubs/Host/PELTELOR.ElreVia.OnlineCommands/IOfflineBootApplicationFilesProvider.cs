// Stands in for the host framework's IOfflineBootApplicationFilesProvider.
namespace PELTELOR.ElreVia.OnlineCommands
{
	public interface IOfflineBootApplicationFilesProvider
	{
	}
}
