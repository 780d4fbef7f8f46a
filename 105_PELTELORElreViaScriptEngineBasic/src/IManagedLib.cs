using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A library of the library repository.
	/// </summary>
	[ReleasedInterface]
	public interface IManagedLib
	{

	}
}
