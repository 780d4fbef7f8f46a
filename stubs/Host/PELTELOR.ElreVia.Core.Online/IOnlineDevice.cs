// Stands in for the host framework's IOnlineDevice.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice
	{
		bool IsConnected { get; }

		uint SessionId { get; }

		void Connect();

		void Disconnect();

		ITaggedServiceWriter CreateService(long lServiceGroup, int nServiceId);

		IServiceReader ExecuteService(IServiceWriter writer);

		IAsyncResult BeginExecuteService(IServiceWriter writer, AsyncCallback callback, object asyncState);

		IServiceReader EndExecuteService(IAsyncResult asyncResult);

		IFileDownload CreateFileDownload(System.IO.Stream stream, string stRemoteFile);
	}
}
