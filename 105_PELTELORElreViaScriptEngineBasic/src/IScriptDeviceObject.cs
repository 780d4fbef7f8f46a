using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The extension of a script object that is a device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceObject
	{
	}
}
