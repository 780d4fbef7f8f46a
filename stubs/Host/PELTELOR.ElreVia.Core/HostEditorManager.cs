// Stands in for the host framework's editor manager: the stand-in opens no editors, so there is nothing to save.

namespace PELTELOR.ElreVia.Core
{
	public class HostEditorManager : IEditorManager
	{
		public void SaveAllEditors(bool bSilent)
		{
		}

		public System.Collections.Generic.IEnumerable<Objects.IEditor> GetEditors(int nProjectHandle, System.Guid objectGuid)
		{
			return new Objects.IEditor[0];
		}
	}
}
