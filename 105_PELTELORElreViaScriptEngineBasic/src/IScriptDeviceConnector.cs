using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A connector of a device or of a device description, held in its connector set.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceConnector : IScriptConnector
	{
		IScriptDeviceConnectorSet parent { get; }
	}
}
