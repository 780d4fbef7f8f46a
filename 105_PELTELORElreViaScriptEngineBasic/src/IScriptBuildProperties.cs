using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The build properties of a POU or object: each value with a flag that tells whether it applies to this object.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptBuildProperties
	{
		bool external { get; set; }

		bool external_is_valid { get; }

		bool enable_system_call { get; set; }

		bool enable_system_call_is_valid { get; }

		string compiler_defines { get; set; }

		bool compiler_defines_is_valid { get; }

		bool link_always { get; set; }

		bool link_always_is_valid { get; }

		bool exclude_from_build { get; set; }

		bool exclude_from_build_is_valid { get; }
	}
}
