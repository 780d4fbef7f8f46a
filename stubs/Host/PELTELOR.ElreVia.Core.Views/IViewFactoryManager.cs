// Stands in for the host framework's IViewFactoryManager.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IViewFactoryManager
	{
		Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes);

		IEditorViewFactory GetEditorViewFactory(Guid editorViewFactoryGuid);
	}
}
