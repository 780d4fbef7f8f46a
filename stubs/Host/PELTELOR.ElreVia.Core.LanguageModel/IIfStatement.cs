// Stands in for the host framework's IIfStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIfStatement : IStatement
	{
		IStatement IfThen { get; }

		IStatement IfElse { get; }

		IElseIf[] ElseIf { get; }

		IExpression Condition { get; }
	}
}
