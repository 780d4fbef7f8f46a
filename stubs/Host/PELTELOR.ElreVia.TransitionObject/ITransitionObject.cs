// Stands in for the host framework's ITransitionObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TransitionObject
{
	public interface ITransitionObject
	{
		PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; }
	}
}
