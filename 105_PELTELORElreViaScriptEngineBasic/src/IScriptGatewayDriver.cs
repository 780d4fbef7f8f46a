/*
 * Describes a gateway driver by guid and name; gateway_parameters holds its parameter
 * descriptions, indexable by id or name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	[VersionHint("3.5.8.0")]
	public interface IScriptGatewayDriver
	{
		Guid guid { get; }

		string name { get; }

		IScriptGatewayParameterDescriptions gateway_parameters { get; }
	}
}
