// Stands in for the host framework's ICompoAccessExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompoAccessExpression : IExpression
	{
		IExpression Left { get; }
		IExpression Right { get; }
	}
}
