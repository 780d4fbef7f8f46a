// Stands in for the host framework's IElseIf.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IElseIf
	{
		IStatement Controlled { get; }

		IExpression Condition { get; }
	}
}
