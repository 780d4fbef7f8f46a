// Stands in for the host framework's IEditor.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IEditor
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		IMetaObject GetObjectToRead();

		IMetaObject GetObjectToModify();

		void Save(bool bCommit);

		void SetObject(int nProjectHandle, Guid objectGuid);

		void Reload();
	}
}
