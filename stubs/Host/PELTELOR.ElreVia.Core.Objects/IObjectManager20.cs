// Stands in for the host framework's IObjectManager20.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager20 : IObjectManager14, IObjectManager13, IObjectManager8
	{
		IStructuredView GetStructuredView(int nProjectHandle, Guid structuredViewGuid);

		void SetObject(IMetaObject metaObject);

		void EnableEncryption(int nProjectHandle, string stPassword);

		void DisableEncryption(int nProjectHandle);

		void EnableProjectIntegrityCheck(int nProjectHandle);

		bool IsProjectIntegrityCheckEnabled(int nProjectHandle);

		event PromptEncryptionPasswordEventHandler ProvideEncryptionPassword;
	}
}
