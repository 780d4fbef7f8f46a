// Stands in for the host framework's IParser2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IParser2 : IParser
	{
		IExpression ParseExpression();
	}
}
