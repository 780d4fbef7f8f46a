using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A connector with its module type, its role and the further interfaces it offers.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptConnector2 : IScriptConnector
	{
		int module_type { get; }

		ConnectorRole connector_role { get; }

		IList<object> additional_interfaces { get; }
	}
}
