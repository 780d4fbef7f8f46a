// Stands in for the host framework's IObjectManager8.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager8 : IObjectManager7
	{
		event ObjectEventHandler ObjectAdded;

		event ObjectEventHandler ObjectModifying;

		event ObjectRemovedEventHandler ObjectRemoved;

		event ObjectCancelEventHandler ObjectModificationRequested;

		event ObjectRenamingEventHandler ObjectRenaming;

		IProjectStructure GetProjectStructure(int nProjectHandle);

		string GetFullName(int nProjectHandle, System.Guid objectGuid);

		IStructuredView GetStructuredView(int nProjectHandle, System.Guid structuredViewGuid);
	}
}
