// Stands in for the host framework's IImplementationObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ImplementationObject
{
	public interface IImplementationObject
	{
	}
}
