using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// An application object in the device tree.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptApplication : IScriptObject
	{

	}
}
