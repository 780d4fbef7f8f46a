using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// One object of a project comparison.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptComparedObject
	{

	}
}
