// Stands in for the host framework's IAttribute.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAttribute
	{
		string Name { get; }
	}
}
