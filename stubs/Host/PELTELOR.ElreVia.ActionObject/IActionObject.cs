// Stands in for the host framework's IActionObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ActionObject
{
	public interface IActionObject
	{
		PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; }
	}
}
