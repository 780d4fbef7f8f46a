// Stands in for the host framework's IReturnStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IReturnStatement : IStatement
	{
		IExpression Condition { get; }
	}
}
