// Stands in for the host framework's IDirectoryFunctionService4.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDirectoryFunctionService4 : IDirectoryFunctionService3
	{
		IAsyncResult BeginGetFileContentInfo(AsyncCallback callback, object asyncState, string stFile);

		IFileContentResult EndGetFileContentInfo(IAsyncResult asyncResult);
	}
}
