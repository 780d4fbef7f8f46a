// Stands in for the host framework's IPragmaIfStatement.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaIfStatement
	{
		IExpression ConditionExpression { get; }

		IStatement IfThenStatement { get; }

		IStatement IfElseStatement { get; }

		IElseIf[] ElseIfs { get; }
	}
}
