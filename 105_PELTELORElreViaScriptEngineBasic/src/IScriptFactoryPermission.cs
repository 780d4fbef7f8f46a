using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Provides access to the (object factory) permission demands of methods
	/// </summary>
	[ReleasedInterface]
	public interface IScriptFactoryPermission : IScriptPermission
	{
		/// <summary>
		/// Provides access to the GUID of the (object factory) permission
		/// </summary>
		Guid factory_guid { get; }
	}

}
