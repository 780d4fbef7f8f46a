// Stands in for the host framework's ISourceUpload.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ISourceUpload
	{
		void UploadWithParameters(IOnlineDevice10 onlineDevice, string stOutputPath);
	}
}
