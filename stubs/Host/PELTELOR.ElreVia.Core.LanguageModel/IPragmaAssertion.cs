// Stands in for the host framework's IPragmaAssertion.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPragmaAssertion : IStatement
	{
		string ErrorOutput { get; }

		IExpression ConditionExpression { get; }
	}
}
