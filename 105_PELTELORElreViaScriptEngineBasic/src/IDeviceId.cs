using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The identification of a device: its type, id and version.
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceId
	{
		int type { get; }

		string id { get; }

		string version { get; }
	}
}
