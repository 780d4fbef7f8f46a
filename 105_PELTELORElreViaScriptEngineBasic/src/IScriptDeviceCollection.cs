using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A collection of device descriptions of the device repository.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceCollection : IEnumerable<IScriptDeviceDescription>
	{
		[TypeHint("tuple[str]")]
		IList<object> vendors { get; }

		IScriptDeviceCollection get_devices_of_vendor(string vendor);

		int __len__();
	}
}
