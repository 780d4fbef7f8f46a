// Stands in for the host framework's IModelessEditorViewFactory.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IModelessEditorViewFactory
	{
		string Name { get; }

		bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes);

		IEditorView Create();
	}
}
