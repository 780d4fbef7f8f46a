// Stands in for the host framework's IExprVisitor.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprVisitor
	{
	}
}
