using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A connector of a device, by which it is plugged into its host.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptConnector
	{
		string @interface { get; }

		string interface_name { get; }

		int connector_id { get; }

		int host_path { get; }

		bool is_explicit { get; }

		IScriptDeviceParameterSet host_parameters { get; }

		IExtendedObject<IScriptObject> get_device_object();
	}
}
