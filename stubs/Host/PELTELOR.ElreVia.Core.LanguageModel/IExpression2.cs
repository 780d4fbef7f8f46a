// Stands in for the host framework's IExpression2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpression2 : IExpression
	{
	}
}
