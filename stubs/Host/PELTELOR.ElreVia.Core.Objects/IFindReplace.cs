// Stands in for the host framework's IFindReplace.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IFindReplace
	{
		SearchableTextBlock[] GetSearchableTextBlocks();
	}
}
