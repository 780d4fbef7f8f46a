// Stands in for the host framework's IExpressionTypifier5.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpressionTypifier5 : IExpressionTypifier2
	{
	}
}
