using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Container class for user groups.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptGroupList : IEnumerable<IScriptGroup>
	{
		/// <summary>
		/// The user management this group belongs to.
		/// </summary>
		IScriptUserManagement user_management { get; }

		/// <summary>
		/// The project this group belongs to.
		/// </summary>
		IExtendedObject<IScriptProject> project { get; }

		/// <summary>
		/// Create a new group with default arguments.
		/// </summary>
		/// <param name="name">The name of the new user group.</param>
		IScriptGroup create(string name);

		/// <summary>
		/// Access an IScriptGroup by GroupID.
		/// Throws an exception if there is no group with the specified ID.
		/// </summary>
		/// <param name="id">The GUID of the user group to retrieve.</param>
		IScriptGroup this[Guid id] { get; }

		/// <summary>
		/// Access an IScriptGroup by Group name. Returns the first found if there are multiple users with the same name.
		/// Throws an exception if there is no group with the specified name.
		/// </summary>
		/// <param name="name">The name of the user group to retrieve.</param>
		IScriptGroup this[string name] { get; }

		/// <summary>
		/// The special owner group.
		/// </summary>
		IScriptGroup owner_group { get; }

		/// <summary>
		/// The special "everyone" group.
		/// </summary>
		IScriptGroup everyone_group { get; }

	}
}
