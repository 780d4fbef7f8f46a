// Stands in for the host framework's IMonitoringExpression.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IMonitoringExpression
	{
		PELTELOR.ElreVia.Core.LanguageModel.IVarRef VarRef { get; }
	}
}
