using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device family of the device repository.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceFamily
	{
		string description { get; }

		int family_id { get; }

		string name { get; }

		string parent_family { get; }

		IList<object> sub_families { get; }
	}
}
