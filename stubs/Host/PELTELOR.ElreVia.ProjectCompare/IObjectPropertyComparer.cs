// Stands in for the host framework's IObjectPropertyComparer.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectCompare
{
	public interface IObjectPropertyComparer
	{
	}
}
