using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Net;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Classification object for identifying specific gateway driver.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGateway
	{
		/// <summary>
		/// Gets the name of the gateway.
		/// </summary>
		string name { get; }

		/// <summary>
		/// Gets the unique identifier of this gateway.
		/// </summary>
		Guid guid { get; }

		/// <summary>
		/// Access to the driver of this gateway.
		/// </summary>
		IScriptGatewayDriver gateway_driver { get; }

		/// <summary>
		/// Gets a dictionary of the id of the single gateway parameters.
		/// </summary>
		object config_params { get; }

		/// <summary>
		/// Tries to find a gateway instance by TargetIdentification address for the specified IP address of system name and port number.
		/// </summary>
		/// <param name="ip_or_name">IP address or name of that gateway.</param>
		/// <param name="port">Port number of gateway service on host.</param>
		/// <returns>Common TargetIdentification address of gateway instance.</returns>
		string find_address_by_ip(string ip_or_name, ushort port = 11740);

		/// <summary>
		/// Tries to find a gateway instance by TargetIdentification address for the specified IP address and port number.
		/// </summary>
		/// <param name="address">Complete IP address of gateway.</param>
		/// <param name="port">Port number of gateway service on host.</param>
		/// <returns>Common TargetIdentification address of gateway instance.</returns>
		string find_address_by_ip(IPAddress address, ushort port = 11740);

		/// <summary>
		/// Performs a full network scan of devices which are reachable through this gateway.
		/// This call blocks until the scan has finished.
		/// The results from network scan are also available from the IScriptGateway instance 
		/// hosting the given gateway by reopening the gateway driver from IScriptGateways container.
		/// Note: If the targets are not reachable for capturing identification, the communication times out quite 
		/// seriously for some minutes!
		/// </summary>
		/// <returns>A Enumerable of IScriptScanTargetDescription objects containing the information 
		/// gained from the target scan result.</returns>
		IEnumerable<IScriptScanTargetDescription> perform_network_scan();

		/// <summary>
		/// Retrieves the cached network scan result for this gateway.
		/// The function returns the list of cached targets stored with the gateway from former network scans.
		/// </summary>
		/// <returns>A Enumerable of IScriptScanTargetDescription objects containing the information 
		/// gained from the target scan result.</returns>
		IEnumerable<IScriptScanTargetDescription> get_cached_network_scan_result();
	}
}
