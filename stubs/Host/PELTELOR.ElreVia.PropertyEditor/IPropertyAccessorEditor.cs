// Stands in for the host framework's IPropertyAccessorEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyEditor
{
	public interface IPropertyAccessorEditor : IEditor, PELTELOR.ElreVia.Core.Views.IEditorView
	{
		/// <summary>
		/// Takes the editor of the implementation part, which the host editor shows under the declaration.
		/// </summary>
		void Initialize(PELTELOR.ElreVia.Core.Views.IEditorView implementationEditor);
	}
}
