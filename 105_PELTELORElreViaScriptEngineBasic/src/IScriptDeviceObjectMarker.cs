using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Marker interface that tells whether a script object is a device.
	/// </summary>
	[ReleasedInterface]
	[Extends("All script objects", "3.4.0.0", typeof(IScriptObject))]
	public interface IScriptDeviceObjectMarker
	{
		bool is_device { get; }
	}
}
