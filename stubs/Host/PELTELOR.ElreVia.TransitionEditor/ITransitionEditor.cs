// Stands in for the host framework's ITransitionEditor.
using System;

namespace PELTELOR.ElreVia.TransitionEditor
{
	public interface ITransitionEditor
	{
	}
}
