using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A function block instance that a required library of a device driver creates.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceInstance
	{
		string FbName { get; }

		string FbNameDiag { get; set; }

		string BaseName { get; set; }

		string InitMethodName { get; set; }

		IScriptIoVariableMapping Instance { get; }
	}
}
