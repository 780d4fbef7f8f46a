// Stands in for the host framework's IMonitoringUtilities.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface IMonitoringUtilities
	{
		void CheckValidAddress(string stExpression);

		void CheckValidValue(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, string stValue, Guid applicationGuid);


		void CheckValidValue(PELTELOR.ElreVia.Core.LanguageModel.IType type, string stValue, Guid applicationGuid);
	}
}
