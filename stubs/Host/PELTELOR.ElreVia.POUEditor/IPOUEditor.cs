// Stands in for the host framework's IPOUEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.POUEditor
{
	public interface IPOUEditor : IEditor, PELTELOR.ElreVia.Core.Views.IEditorView
	{
		/// <summary>
		/// Takes the editor of the implementation part, which the host editor shows under the declaration.
		/// </summary>
		void Initialize(PELTELOR.ElreVia.Core.Views.IEditorView implementationEditor);
	}
}
