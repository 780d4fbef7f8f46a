// Stands in for the host framework's IAttributeProvider.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAttributeProvider
	{
		System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes { get; }
	}
}
