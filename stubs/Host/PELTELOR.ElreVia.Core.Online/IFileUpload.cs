// Stands in for the host framework's IFileUpload.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IFileUpload
	{
		IAsyncResult BeginUpload(bool bOverwrite, AsyncCallback callback, object asyncState);

		void EndUpload(IAsyncResult asyncResult);

		void CancelUpload(IAsyncResult asyncResult);
	}
}
