using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A device category of the device repository.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceCategory
	{
		int category_id { get; }

		string name { get; }

		string description { get; }

		Guid parent_category { get; }
	}
}
