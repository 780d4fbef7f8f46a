// Stands in for the host framework's IFileContentResult.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IFileContentResult
	{
		uint CRCCheckSum { get; }
	}
}
