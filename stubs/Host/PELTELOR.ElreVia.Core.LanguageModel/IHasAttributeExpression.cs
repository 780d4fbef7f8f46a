// Stands in for the host framework's IHasAttributeExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasAttributeExpression : IExpression
	{
		string Attribute { get; }

		IExpression ReferencedItem { get; }
	}
}
