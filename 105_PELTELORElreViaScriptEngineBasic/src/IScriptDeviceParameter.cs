/*
 * A parameter is also a data element, so its value and sub elements are read through the base
 * interface; this interface adds a long id, names, type strings and a section.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A parameter of a device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceParameter : IScriptDataElement
	{
		long id { get; }

		string name { get; }

		string type_string { get; }

		string section { get; }

		string iec_type { get; }

		string param_type { get; }

		IExtendedObject<IScriptObject> get_device_object();
	}
}
