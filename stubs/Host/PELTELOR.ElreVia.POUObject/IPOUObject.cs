// Stands in for the host framework's IPOUObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.POUObject
{
	public interface IPOUObject : IObject
	{
		PELTELOR.ElreVia.VarDeclObject.IInterface Interface { get; }

		PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }
	}
}
