// Stands in for the host framework's IEditorManager.

using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEditorManager
	{
		void SaveAllEditors(bool bSilent);

		System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IEditor> GetEditors(int nProjectHandle, Guid objectGuid);

		PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors();

		void AddEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);

		void CloseEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);
	}
}
