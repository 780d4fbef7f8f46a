using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Interface for the script engine object of the connection.
	/// </summary>
	public interface IScriptDeviceConnectorForPatches
	{
		/// <summary>
		/// Information about the driver used to access this node.
		/// </summary>
		IScriptDriverInfo driver_info { get; }
	}
}
