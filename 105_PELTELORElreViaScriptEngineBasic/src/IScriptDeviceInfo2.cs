using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The information of a device description with the name a new instance gets.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceInfo2 : IScriptDeviceInfo
	{
		string default_instance_name { get; }
	}
}
