// Stands in for the host framework's IExpressionTypifier.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpressionTypifier
	{
	}
}
