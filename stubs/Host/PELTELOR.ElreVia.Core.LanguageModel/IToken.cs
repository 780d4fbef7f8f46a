// Stands in for the host framework's IToken.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IToken
	{
		TokenType Type { get; }

		int SourceOffset { get; }

		int Length { get; }
	}
}
