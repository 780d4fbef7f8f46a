// Stands in for the host framework's IActionObjectDuplicationModeProperty.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ActionObject
{
	public interface IActionObjectDuplicationModeProperty
	{
		bool Deep { get; }
	}
}
