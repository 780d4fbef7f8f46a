// Stands in for the host framework's IModelessEditorViewFactory.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IModelessEditorViewFactory
	{
	}
}
