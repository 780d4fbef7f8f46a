using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device description of the device repository.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceDescription
	{
		IDeviceId device_id { get; }

		IScriptDeviceInfo device_info { get; }
	}
}
