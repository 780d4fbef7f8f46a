// Stands in for the host framework's IEditorBasedFindReplace.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IEditorBasedFindReplace
	{
	}
}
