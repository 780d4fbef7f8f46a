// Stands in for the host framework's IUserdefType2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IUserdefType2 : IUserdefType
	{
		IExpression NameExpression { get; }
	}
}
