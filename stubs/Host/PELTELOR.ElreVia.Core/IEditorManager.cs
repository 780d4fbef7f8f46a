// Stands in for the host framework's IEditorManager.

using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IEditorManager
	{
		void SaveAllEditors(bool bSilent);

		PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors(int nProjectHandle, Guid objectGuid);

		void SaveEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor, bool bSilent);

		PELTELOR.ElreVia.Core.Objects.IEditor[] GetEditors();

		System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IEditor> GetEditors(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject);

		void AddEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);

		void CloseEditor(PELTELOR.ElreVia.Core.Objects.IEditor editor);
	}
}
