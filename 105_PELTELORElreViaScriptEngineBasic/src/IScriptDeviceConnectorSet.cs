/*
 * Enumerable set of a device's connectors, with lookup by visible name through the indexer or by
 * numeric id through by_id. Membership can be tested by id, name or instance, each both as
 * contains and as __contains__, the method name Python's in operator uses.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The connectors of a device or of a device description.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceConnectorSet : IEnumerable<IScriptDeviceConnector>
	{
		IExtendedObject<IScriptObject> get_device_object();

		IScriptDeviceConnector this[string visible_name] { get; }

		IScriptDeviceConnector by_id(int id);

		bool contains(int id);

		bool contains(string visible_name);

		bool contains(IScriptDeviceConnector item);

		bool __contains__(int id);

		bool __contains__(string visible_name);

		bool __contains__(IScriptDeviceConnector item);
	}
}
