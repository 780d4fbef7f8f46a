// Stands in for the host framework's IArrayDimension.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArrayDimension
	{
		IExpression LowerBorder { get; }

		IExpression UpperBorder { get; }
	}
}
