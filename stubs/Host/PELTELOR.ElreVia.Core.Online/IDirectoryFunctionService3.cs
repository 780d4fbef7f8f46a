// Stands in for the host framework's IDirectoryFunctionService3.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDirectoryFunctionService3
	{
		void CreateDirectory(string stDirectory);

		IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object asyncState, string stDirectory, bool bIncludeAdditionalInfo);

		IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult);

		void CancelGetDirectoryInfo(IAsyncResult asyncResult);

		IAsyncResult BeginRenameFile(AsyncCallback callback, object asyncState, string stNewName, string stOldName);

		void EndRenameFile(IAsyncResult asyncResult);

		IAsyncResult BeginRenameDir(AsyncCallback callback, object asyncState, string stNewName, string stOldName);

		void EndRenameDir(IAsyncResult asyncResult);

		IAsyncResult BeginDeleteFile(AsyncCallback callback, object asyncState, string stFile);

		void EndDeleteFile(IAsyncResult asyncResult);

		IAsyncResult BeginDeleteDir(AsyncCallback callback, object asyncState, string stDirectory);

		void EndDeleteDir(IAsyncResult asyncResult);
	}
}
