// Stands in for the host framework's IVarPersistentValueStorage.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLObject
{
	public interface IVarPersistentValueStorage
	{
		bool RestoreValues(int projectHandle, Guid objectGuid);

		int SaveActualValues(int projectHandle, Guid objectGuid, ISignature2 signature);
	}
}
