// Stands in for the host framework's IOnlineDevice7.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice7 : IOnlineDevice5
	{
		void SharedConnect(object sharer);

		void SharedDisconnect(object sharer);

		string LoggedOnUsername { get; }

		IFileUpload CreateFileUpload(System.IO.Stream stream, string stRemoteFile);

		object CreateDirFunctionService();

		void ResetOrigin();
	}
}
