// Stands in for the host framework's IEditorView.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IEditorView : IView
	{
		PELTELOR.ElreVia.Core.Objects.IEditor Editor { get; }

		string Caption { get; }
	}
}
