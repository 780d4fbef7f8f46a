// Stands in for the host framework's IEditorViewFactory.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IEditorViewFactory
	{
		System.Drawing.Icon SmallIcon { get; }
	}
}
