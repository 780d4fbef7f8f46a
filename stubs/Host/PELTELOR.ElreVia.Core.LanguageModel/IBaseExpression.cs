// Stands in for the host framework's IBaseExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBaseExpression : IExpression
	{
	}
}
