// Stands in for the host framework's IFileUpload3.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IFileUpload3 : IFileUpload
	{
		void GetProgress(IAsyncResult asyncResult, out UploadProgress progress, out long lPosition, out long lMax);
	}
}
