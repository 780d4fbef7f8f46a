// Stands in for the host framework's IEngine8.
namespace PELTELOR.ElreVia.Core
{
	public interface IEngine8 : IEngine7
	{
		ITemporaryFileService TemporaryFileService { get; }
	}
}
