/*
 * Read-only text facts of a device description. Families and categories are typed as
 * IList<object>, and their TypeHint attributes tell scripts they are tuples of strings and of
 * integers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The descriptive information of a device description.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceInfo
	{
		string name { get; }

		string description { get; }

		string vendor { get; }

		string custom { get; }

		string order_number { get; }

		[TypeHint("tuple[str]")]
		IList<object> families { get; }

		[TypeHint("tuple[int]")]
		IList<object> categories { get; }
	}
}
