using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Group in a project user list. Members must come from the same list as this group. A group
	/// can contain other groups, so get_user_members(true) follows nested groups and
	/// get_group_members returns direct members only. The Everyone and Owner groups are special;
	/// test them with is_everyone_group and is_owner_group instead of comparing names.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptGroup : IScriptUserOrGroup
	{
		/// <summary>
		/// The list this group belongs to.
		/// </summary>
		IScriptGroupList grouplist { get; }

		/// <summary>
		/// Add a group or user member to this group.
		/// The member must be a user or user group of the same list as this group.
		/// </summary>
		/// <param name="member">The group or user to add.</param>
		void add_member(IScriptUserOrGroup member);

		/// <summary>
		/// Remove a group or user member from this group.
		/// The member must be a group or user of the list of this group.
		/// The operation is idempotent but may fail if no such group or user is a member of this group.
		/// </summary>
		/// <param name="member">The group or user to remove.</param>
		void remove_member(IScriptUserOrGroup member);

		/// <summary>
		/// Test if member is a direct member of this group.
		/// </summary>
		/// <param name="member">The group or user to test</param>
		bool has_member(IScriptUserOrGroup member);

		/// <summary>
		/// Collect all user members X of this group such that X is or is implicitly a member of this group.
		/// In other words, obtain the recursive closure of all user members of this group.
		/// </summary>
		IList<object> get_user_members(bool recursive);

		/// <summary>
		/// All direct group members of this group.
		/// </summary>
		IList<object> get_group_members();

		/// <summary>
		/// Test if this group represents the "Everyone" group.
		/// </summary>
		bool is_everyone_group { get; }

		/// <summary>
		/// Test if this group represents the "Owner" group.
		/// </summary>
		bool is_owner_group { get; }

		/// <summary>
		/// Change the name of this group.
		/// </summary>
		void rename(string newname);

		/// <summary>
		///  Remove this group from its list.
		/// </summary>
		void remove();

	}
}
