using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A command of the user interface that a script can run by name.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCommand
	{
		string name { get; }

		string description { get; }

		/// <summary>
		/// The batch command tokens that name the command.
		/// </summary>
		string[] tokens { get; }

		Guid guid { get; }

		void execute(params string[] arguments);
	}
}
