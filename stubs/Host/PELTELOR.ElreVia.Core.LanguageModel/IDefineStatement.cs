// Stands in for the host framework's IDefineStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDefineStatement
	{
		string Ident { get; }

		string Value { get; }

		string Define { get; }
	}
}
