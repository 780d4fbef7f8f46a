// Stands in for the host framework's WhatToFind.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum WhatToFind
	{
		FindIssueExpressionOnly,
		SourceToken,
		Variable
	}
}
