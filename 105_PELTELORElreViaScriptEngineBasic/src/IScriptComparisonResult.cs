using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The result of comparing two projects: the objects that differ, with their kind of difference.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptComparisonResult : IEnumerable<IScriptComparedObject>
	{
		IExtendedObject<IScriptProject> left_project { get; }

		IExtendedObject<IScriptProject> right_project { get; }

		IScriptComparedObject get_diff_state(IExtendedObject<IScriptObject> script_object);

		IScriptComparedObject this[IExtendedObject<IScriptObject> script_object] { get; }

		IEnumerable<IScriptComparedObject> this[ObjectDifferences state] { get; }

		int Count { get; }

		IScriptComparedObject this[int index] { get; }
	}
}
