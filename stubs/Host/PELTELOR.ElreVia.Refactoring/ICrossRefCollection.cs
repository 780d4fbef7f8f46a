// Stands in for the host framework's ICrossRefCollection.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
	public interface ICrossRefCollection
	{
		Type GetOperationFor(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node);
	}
}
