/*
 * List of the parameters of a device or connector. It adds lookup by name through the indexer and
 * by long id through by_id, plus membership by id, name or instance in both contains and
 * __contains__ form.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The parameters of a device or connector.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceParameterSet : IList<IScriptDeviceParameter>
	{
		object parent { get; }

		IExtendedObject<IScriptObject> get_device_object();

		IScriptDeviceParameter this[string name] { get; }

		bool contains(long id);

		bool contains(string name);

		bool contains(IScriptDeviceParameter parameter);

		bool __contains__(long id);

		bool __contains__(string name);

		bool __contains__(IScriptDeviceParameter parameter);

		IScriptDeviceParameter by_id(long id);
	}
}
