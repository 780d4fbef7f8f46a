// Stands in for the host framework's IPastedObject2.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IPastedObject2
	{
		Guid SrcParentSVNodeGuid { get; }

		Guid ObjectGuid { get; }

		IObject Object { get; }
	}
}
