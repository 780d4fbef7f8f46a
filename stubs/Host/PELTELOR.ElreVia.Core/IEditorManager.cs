// Stands in for the host framework's IEditorManager.

namespace PELTELOR.ElreVia.Core
{
	public interface IEditorManager
	{
		void SaveAllEditors(bool bSilent);
	}
}
