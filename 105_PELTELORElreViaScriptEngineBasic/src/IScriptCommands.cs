using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The commands of the user interface, found by their tokens or their guid.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCommands : IEnumerable<IScriptCommand>
	{
		IScriptCommand this[params string[] tokens] { get; }

		IScriptCommand this[Guid guid] { get; }

		int __len__();
	}
}
