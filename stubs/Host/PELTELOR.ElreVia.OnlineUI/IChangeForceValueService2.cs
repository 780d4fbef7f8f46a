// Stands in for the host framework's IChangeForceValueService2.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IChangeForceValueService2 : IChangeForceValueService
	{
		bool Invoke(string stExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type, string stCurrentValue, ref object oPreparedValue, bool bForced, Guid applicationGuid);
	}
}
