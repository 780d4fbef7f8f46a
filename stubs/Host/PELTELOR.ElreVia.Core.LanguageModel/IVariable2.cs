// Stands in for the host framework's IVariable2.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariable2 : IVariable
	{
		bool HasFlag(VarFlag flag);
	}
}
