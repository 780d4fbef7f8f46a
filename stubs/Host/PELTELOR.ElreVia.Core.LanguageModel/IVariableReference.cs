// Stands in for the host framework's IVariableReference.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableReference : IExpression
	{
		IExpression Instance { get; }
	}
}
