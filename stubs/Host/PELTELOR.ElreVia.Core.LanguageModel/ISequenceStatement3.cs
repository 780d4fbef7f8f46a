// Stands in for the host framework's ISequenceStatement3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISequenceStatement3 : ISequenceStatement
	{
		IStatement[] StatementList { get; }

		void InsertStatement(int nIndex, IStatement statement);
	}
}
