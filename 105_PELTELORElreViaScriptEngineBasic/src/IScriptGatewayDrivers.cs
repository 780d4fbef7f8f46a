using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A container class for all available gateway drivers.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGatewayDrivers : IEnumerable<IScriptGatewayDriver>
	{

		/// <summary>
		/// Access a gateway driver by its unique GUID.
		/// </summary>
		/// <param name="guid">The GUID of the driver to search.</param>
		IScriptGatewayDriver this[Guid guid] { get; }

		/// <summary>
		/// Access a gateway by name or guid
		/// </summary>
		/// <param name="name_or_guid">The name or guid of the gateway or driver.</param>
		IScriptGatewayDriver this[string name_or_guid] { get; }

		/// <summary>
		/// return a set of available gateway drivers with matching name.
		/// </summary>
		/// <param name="name">The name to search with.</param>
		IEnumerable<IScriptGatewayDriver> find_with_name(string name);

		/// <summary>
		/// Gets the default gateway driver to use.
		/// </summary>
		IScriptGatewayDriver default_driver { get; }
	}
}
