// Stands in for the host framework's ILanguageModelBuilder.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder
	{
		ICompiledType CreateSimpleType(TypeClass typeClass);

		IExpression CreateLiteralExpression(ISourcePosition position, long lValue, TypeClass typeClass);
	}
}
