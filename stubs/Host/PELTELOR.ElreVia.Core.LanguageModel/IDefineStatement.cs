// Stands in for the host framework's IDefineStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDefineStatement : IStatement
	{
		string Ident { get; }

		string Value { get; }

		bool Define { get; }
	}
}
