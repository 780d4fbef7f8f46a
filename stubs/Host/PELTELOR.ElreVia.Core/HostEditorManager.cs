// Stands in for the host framework's editor manager: the stand-in opens no editor views; it only keeps the editors added to it until they are closed.

namespace PELTELOR.ElreVia.Core
{
	public class HostEditorManager : IEditorManager
	{
		public void SaveAllEditors(bool bSilent)
		{
		}

		private readonly System.Collections.Generic.List<Objects.IEditor> _editors = new System.Collections.Generic.List<Objects.IEditor>();

		public Objects.IEditor[] GetEditors(int nProjectHandle, System.Guid objectGuid)
		{
			lock (_editors)
				return _editors.FindAll(e => e.ProjectHandle == nProjectHandle && e.ObjectGuid == objectGuid).ToArray();
		}

		/// <summary>
		/// Writes the editor's changes into its object.
		/// </summary>
		public void SaveEditor(Objects.IEditor editor, bool bSilent)
		{
			editor.Save(true);
		}

		public System.Collections.Generic.IEnumerable<Objects.IEditor> GetEditors(Objects.IMetaObject metaObject)
		{
			return GetEditors(metaObject.ProjectHandle, metaObject.ObjectGuid);
		}

		public Objects.IEditor[] GetEditors()
		{
			lock (_editors)
				return _editors.ToArray();
		}

		public void AddEditor(Objects.IEditor editor)
		{
			lock (_editors)
				_editors.Add(editor);
		}

		public void CloseEditor(Objects.IEditor editor)
		{
			lock (_editors)
				_editors.Remove(editor);
		}
	}
}
