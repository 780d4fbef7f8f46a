using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Interface for an API object which is a explicit
	/// connector.
	/// </summary>
	public interface IScriptExplicitConnectorObjectForPatches
	{
		/// <summary>
		/// Information about the driver used to access this node.
		/// </summary>
		IScriptDriverInfo driver_info { get; }
	}
}
