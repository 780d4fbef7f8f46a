// Stands in for the host framework's ITransitionObjectDuplicationModeProperty.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TransitionObject
{
	public interface ITransitionObjectDuplicationModeProperty
	{
		bool Deep { get; }
	}
}
