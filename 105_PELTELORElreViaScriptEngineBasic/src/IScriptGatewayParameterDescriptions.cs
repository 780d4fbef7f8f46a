using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Parameter descriptions of one gateway driver. Both indexers throw when nothing matches, so
	/// test membership by iterating, not by catching a None result.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGatewayParameterDescriptions : IEnumerable<IScriptGatewayParameterDescription>
	{
		/// <summary>
		/// finds the corresponding parameter by its numeric ID.
		/// throws an exception if there is no matching parameter.
		/// </summary>
		/// <param name="id">the ID of the parameter to be searched.</param>
		IScriptGatewayParameterDescription this[long id] { get; }

		/// <summary>
		/// finds the corresponding parameter by its symbolic name.
		/// throws an exception if there is no matching parameter.
		/// </summary>
		/// <param name="name">the name of the parameter to be searched.</param>
		IScriptGatewayParameterDescription this[string name] { get; }
	}
}
