using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device connector whose new IO mappings can always be added as new mappings.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceConnector3 : IScriptDeviceConnector
	{
		bool io_always_mapping { get; set; }
	}
}
