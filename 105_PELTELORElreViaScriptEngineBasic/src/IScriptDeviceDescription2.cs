using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device description with the connectors that it describes.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceDescription2 : IScriptDeviceDescription
	{
		IScriptDeviceConnectorSet connectors { get; }
	}
}
