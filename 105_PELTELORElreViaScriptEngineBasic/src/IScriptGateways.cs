using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Container of configured gateways. this[string] accepts a name or a GUID given as text, and
	/// names need not be unique: find_with_name returns every match. Keys of the parameters
	/// dictionary in add_new_gateway may be numeric ids, names or description objects. The default
	/// driver is used when driver is null, and a new GUID is generated when gateway_guid is null.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGateways : IEnumerable<IScriptGateway>
	{
		/// <summary>
		/// Access a gateway by its GUID.
		/// </summary>
		/// <param name="guid">The GUID of the gateway to search.</param>
		IScriptGateway this[Guid guid] { get; }

		/// <summary>
		/// Access a gateway by name or guid
		/// </summary>
		/// <param name="name_or_guid">The name or guid of the gateway.</param>
		IScriptGateway this[string name_or_guid] { get; }

		/// <summary>
		/// Yield a sequence of gateways with specific name.
		/// </summary>
		/// <param name="name">The name to search with.</param>
		IEnumerable<IScriptGateway> find_with_name(string name);

		/// <summary>
		/// Remove a specific gateway from this container.
		/// </summary>
		/// <param name="gateway">The IScriptGateway instance denoting the gateway to remove.</param>
		void remove_gateway(IScriptGateway gateway);

		/// <summary>
		/// Remove a gateway from this container by its unique id.
		/// </summary>
		/// <param name="guid">The unique ID of the gateway to remove.</param>
		void remove_gateway(Guid guid);

		/// <summary>
		/// Add a gateway to this container.
		/// </summary>
		/// <param name="name">The name that the new gateway should have.</param>
		/// <param name="parameters">
		/// A dictionary of parameters to be set on the new gateway. 
		/// Keys shall be integers, string literals, or instances of IScriptGatewayParameterDescription.
		/// Values shall be appropriately typed value. 
		/// For passing names, the defined names for parameter descriptions should be used.
		/// </param>
		/// <param name="driver">The driver for the new gateway. If omitted, the default driver is used.</param>
		/// <param name="gateway_guid">The guid for the new gateway. If supplied as None, a new guid will be generated. The default value is None.</param>
		IScriptGateway add_new_gateway(string name, [TypeHint("Dict[Union(int, str, IScriptGatewayParameterDescription), object)", TypingImports = "Dict, Union, Any")]IDictionary<object, object> parameters, IScriptGatewayDriver driver = null, Guid?gateway_guid = null);

		/// <summary>
		/// Utility method to convert a Python object into a typed value that can is acceptable for a gateway parameter.
		/// </summary>
		/// <param name="parameter">the object to be converted.</param>
		/// <param name="paramType">the ParamType of the target parameter to be set.</param>
		object convert_gateway_parameter(object parameter, Core.Online.ParamType paramType);
	}
}
