/*
 * Adds to IScriptDriverInfo a read-only list of IScriptDeviceRequiredLib items.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	public interface IScriptDriverInfo2 : IScriptDriverInfo
	{
		IList<IScriptDeviceRequiredLib> RequiredLibs { get; }
	}
}
