/*
 * Device extension of a script object. It reads and updates the device identification, switches
 * the device on or off and in or out of simulation, sets gateway and address, exposes the
 * parameter and connector sets, and plugs, adds, inserts or unplugs devices.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The extension of a script object that is a device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceObject : IScriptDeviceObjectMarker
	{
		IDeviceId get_device_identification();

		string get_module_identification();

		void enable();

		void disable();

		bool is_enabled();

		void update(IDeviceId id, string module);

		/// <summary>
		/// Each member that takes an identification comes in two forms: one with an IDeviceId, and
		/// one with type, id and version given separately; both take the module string.
		/// </summary>
		void update(int type, string id, string version, string module);

		bool get_simulation_mode();

		void set_simulation_mode(bool simulation);

		Guid get_gateway();

		string get_address();

		void set_gateway_and_address(string gateway, string address);

		void set_gateway_and_address(Guid gateway, string address);

		IList<string> allowed_interfaces_at(int index);

		IScriptDeviceParameterSet device_parameters { get; }

		IScriptDeviceConnectorSet connectors { get; }

		void plug(string name, IDeviceId id, string module);

		void plug(string name, int type, string id, string version, string module);

		void add(string name, IDeviceId id, string module);

		void add(string name, int type, string id, string version, string module);

		void insert(string name, int index, IDeviceId id, string module);

		void insert(string name, int index, int type, string id, string version, string module);

		void unplug();
	}
}
