// Stands in for the host framework's ObjectsCollectorModes.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public enum ObjectsCollectorModes
	{
		COLMODE_TRANSITIONS = 1,
		COLMODE_MAINACTIONS = 2,
		COLMODE_ENTERACTIONS = 4,
		COLMODE_EXITACTIONS = 8,
		COLMODE_ASSOCIATEDACTIONS = 16,
		All = COLMODE_TRANSITIONS | COLMODE_MAINACTIONS | COLMODE_ENTERACTIONS | COLMODE_EXITACTIONS | COLMODE_ASSOCIATEDACTIONS
	}
}
