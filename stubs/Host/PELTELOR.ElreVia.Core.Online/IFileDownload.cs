// Stands in for the host framework's IFileDownload (a file transfer to the controller).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IFileDownload
	{
		IAsyncResult BeginDownload(bool bOverwrite, AsyncCallback callback, object asyncState);

		void EndDownload(IAsyncResult asyncResult);

		void CancelDownload(IAsyncResult asyncResult);
	}
}
