using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Extends IScriptDeviceParameterSet by providing access to items IO mapping related data. 
	/// </summary>	
	[ReleasedInterface]
	public interface IScriptMappableDeviceParameterSet : IScriptDeviceParameterSet, IList<IScriptDeviceParameter>
	{
		/// <summary>
		/// Specifies whether a new mapping should always be added to a device as a new mapping.
		/// </summary>		
		bool io_always_mapping { get; set; }
		
	}
}
