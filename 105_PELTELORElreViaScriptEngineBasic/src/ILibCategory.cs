using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A category of libraries in the project information.
	/// </summary>
	[ReleasedInterface]
	public interface ILibCategory
	{
		Guid guid { get; }

		ILibCategory parent { get; }
	}
}
