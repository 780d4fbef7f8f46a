// Stands in for the host framework's IChangeForceValueService.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IChangeForceValueService
	{
		bool Invoke(string stExpression, string stType, string stCurrentValue, ref object oPreparedValue, bool bForced);
	}
}
