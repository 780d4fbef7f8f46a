// Stands in for the host framework's IPouReference.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPouReference : IExpression
	{
	}
}
