// Stands in for the host framework's IHasAttributeExpression.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IHasAttributeExpression
	{
		string Attribute { get; }

		IExpression ReferencedItem { get; }
	}
}
