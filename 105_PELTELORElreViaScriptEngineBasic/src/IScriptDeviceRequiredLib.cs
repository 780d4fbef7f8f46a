using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A library that a device description asks for.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceRequiredLib
	{
		string LibName { get; }

		string Vendor { get; }

		string Version { get; }

		string Identifier { get; }

		string Client { get; }

		string PlaceHolderLib { get; }
	}
}
