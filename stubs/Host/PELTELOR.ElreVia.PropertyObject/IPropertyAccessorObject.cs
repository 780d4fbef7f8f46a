// Stands in for the host framework's IPropertyAccessorObject.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PropertyObject
{
	public interface IPropertyAccessorObject
	{
		bool IsGetAccessor { get; }

		PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; }
	}
}
