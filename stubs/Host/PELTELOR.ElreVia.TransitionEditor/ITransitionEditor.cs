// Stands in for the host framework's ITransitionEditor.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TransitionEditor
{
	public interface ITransitionEditor : IEditor
	{
	}
}
