using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Provides access to the (object) permission demands of methods
	/// </summary>
	[ReleasedInterface]
	public interface IScriptObjectPermission : IScriptPermission
	{
		/// <summary>
		/// Check permission of a target script object and return extended exception information, if the user has no permission
		/// </summary>
		Exception check_permission_extended();

		/// <summary>
		/// Project access context.
		/// </summary>
		IExtendedObject<IScriptObject> target_object { get; }

		/// <summary>
		/// access permission required
		/// </summary>
		ObjectPermissionKind access_kind { get; }
	}

}
