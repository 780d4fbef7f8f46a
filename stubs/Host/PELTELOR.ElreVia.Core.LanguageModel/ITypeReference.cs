// Stands in for the host framework's ITypeReference.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeReference : IExpression
	{
	}
}
