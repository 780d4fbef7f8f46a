// Stands in for the host framework's IScriptDriverDeviceObject, implemented by the device object script driver.
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptDriverDeviceObject : IScriptDriver
	{
		IDeviceId CreateDeviceId(IDeviceIdentification original);

		IDeviceId CreateDeviceId(int iType, string stId, string stVersion);

		IDeviceId CreateDeviceId(ITargetIdent original);
	}
}
