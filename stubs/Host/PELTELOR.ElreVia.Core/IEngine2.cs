// Stands in for the host framework's IEngine2.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEngine2 : IEngine
	{
		void UpdateLanguageModel(int nProjectHandle, Guid objectGuid);

		new Views.IFrame Frame { get; set; }

		void Initialize();

		void SetMessageService(IMessageService messageService);

		event EngineStateHandler UIReady;

		object InvokeInPrimaryThread(Delegate method, object[] args, bool bSynchronous);

		Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, ObjectPermissionKind kind);
	}
}
