/*
 * Extends the device extension with driver information, CSV export and import of the IO mappings,
 * the communication settings read back as one object, and three ways to set the connection:
 * gateway with address, with device name, or with IP address. In each case the gateway can be
 * given as an IScriptGateway, a Guid or a string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device with its driver settings, its IO mapping files and the gateway settings by name or IP address.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceObject6 : IScriptDeviceObject
	{
		IScriptDriverInfo driver_info { get; }

		IExtendedObject<IScriptObject> get_device_object();

		void export_io_mappings_as_csv(string file_path);

		void import_io_mappings_from_csv(string file_path);

		void set_gateway_and_address(IScriptGateway gateway, string address);

		void set_gateway_and_device_name(IScriptGateway gateway, string device_name);

		void set_gateway_and_device_name(Guid gateway, string device_name);

		void set_gateway_and_device_name(string gateway, string device_name);

		void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address, ushort port);

		void set_gateway_and_ip_address(IScriptGateway gateway, string ip_address);

		/// <summary>
		/// Only the IPAddress forms carry a default port of 11740; the string forms either take the
		/// port explicitly or use an overload without one.
		/// </summary>
		void set_gateway_and_ip_address(IScriptGateway gateway, IPAddress ip_address, ushort port = 11740);

		void set_gateway_and_ip_address(Guid gateway_guid, string ip_address, ushort port);

		void set_gateway_and_ip_address(Guid gateway_guid, string ip_address);

		void set_gateway_and_ip_address(Guid gateway_guid, IPAddress ip_address, ushort port = 11740);

		void set_gateway_and_ip_address(string gateway, string ip_address, ushort port);

		void set_gateway_and_ip_address(string gateway, string ip_address);

		void set_gateway_and_ip_address(string gateway, IPAddress ip_address, ushort port = 11740);

		IScriptCommunicationSettings get_device_communication_settings();

		bool allow_symbolic_var_access_in_sync_with_iec_cycle { get; set; }
	}
}
