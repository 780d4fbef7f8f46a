// Stands in for the host framework's IExprVisitor2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprVisitor2
	{
	}
}
