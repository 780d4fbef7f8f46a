// Stands in for the host framework's ITemporaryFileService.

namespace PELTELOR.ElreVia.Core
{
	public interface ITemporaryFileService
	{
		string GetTempFolder(string stName);

		string GetTempFile(string stName, string stExtension);
	}
}
