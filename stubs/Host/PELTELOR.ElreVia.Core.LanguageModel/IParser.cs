// Stands in for the host framework's IParser.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IParser
	{
		IExpression ParseOperand();

		ICompiledType ParseTypeDeclaration();
	}
}
