// Stands in for the host framework's IDefineReference.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDefineReference : IExpression
	{
		string Define { get; }
	}
}
