// Stands in for the host framework's UploadProgress.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum UploadProgress
	{
		Preparing,
		Downloading,
		Finished
	}
}
