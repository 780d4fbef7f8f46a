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
		/// <summary>
		/// The object in the left project, or None when it is only in the right one.
		/// </summary>
		IExtendedObject<IScriptObject> left_object { get; }

		/// <summary>
		/// The object in the right project, or None when it is only in the left one.
		/// </summary>
		IExtendedObject<IScriptObject> right_object { get; }

		/// <summary>
		/// How the two versions differ.
		/// </summary>
		ObjectDifferences differences { get; }
	}
}
