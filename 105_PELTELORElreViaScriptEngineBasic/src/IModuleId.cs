using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The identification of a module: a device identification with the module id.
	/// </summary>
	[ReleasedInterface]
	public interface IModuleId : IDeviceId
	{
		string module_id { get; }
	}
}
