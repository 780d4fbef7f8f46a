using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Representation of a user group on a device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLiveDeviceGroup
	{
		/// <summary>
		/// Access to the settings of a user group stored in the device.
		/// </summary>
		DeviceUserManagementFlags flags { get; }

		/// <summary>
		/// Name of the user group.
		/// </summary>		
		string name { get; }

		/// <summary>
		/// List of users shall use this group as strings.
		/// </summary>		
		IEnumerable<string> user_members { get; }

		/// <summary>
		/// List of user groups shall use this group as strings.
		/// </summary>		
		IEnumerable<string> group_members { get; }

		/// <summary>
		/// Checks if a new group member would cause cyclic group assignment. 
		/// </summary>
		/// <param name="new_group_member">the new group member</param>
		bool check_cyclic_membership(string new_group_member);
	}

	/// <summary>
	/// List of CmpOnlineDeviceUserManagement_i::CAGroupEntry instances.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLiveDeviceGroupList : IEnumerable<IScriptLiveDeviceGroup>
	{
		/// <summary>
		/// Access to the settings of a user group stored in the device.
		/// </summary>
		DeviceUserManagementFlags flags { get; }

		/// <summary>
		/// Access to a user group by index number.
		/// </summary>
		/// <param name="index">Index number of the user group.</param>
		IScriptLiveDeviceGroup this[int index] { get; }

		/// <summary>
		/// Access to a user group by name.
		/// </summary>
		/// <param name="name">Name of the user group.</param>
		IScriptLiveDeviceGroup this[string name] { get; }

		/// <summary>
		/// Returning a length lets Python treat the list as a sized container in truth tests.
		/// </summary>
		int __len__();  // Needed to inhibit truth value testing in python.
	}

	/// <summary>
	/// Representation of a user on a device.
	/// </summary>

	[ReleasedInterface]
	public interface IScriptLiveDeviceUser
	{
		/// <summary>
		/// Access to the settings of a user stored in the device.
		/// </summary>
		DeviceUserManagementFlags flags { get; }

		/// <summary>
		/// Name of the user.
		/// </summary>	
		string name { get; }
	}

	/// <summary>
	/// This list contains a sequence of CmpOnlineDeviceUserManagement_i::CAUserEntry instances.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLiveDeviceUserList : IEnumerable<IScriptLiveDeviceUser>
	{
		/// <summary>
		/// Access to the settings of a user stored in the device.
		/// </summary>
		DeviceUserManagementFlags flags { get; }

		/// <summary>
		/// Access to a user by index number.
		/// </summary>
		/// <param name="index">Index number of the user.</param>		
		IScriptLiveDeviceUser this[int index] { get; }

		/// <summary>
		/// Access to a user by name.
		/// </summary>
		/// <param name="name">Name of the user.</param>		
		IScriptLiveDeviceUser this[string name] { get; }

		/// <summary>
		/// Returning a length lets Python treat the list as a sized container in truth tests.
		/// </summary>
		int __len__();  // Needed to inhibit truth value testing in python
	}

	/// <summary>
	/// Scripting interface for CmpOnlineDeviceUserManagement_i.
	/// This object allows to read out the current user management of a device and to download a new configuration,
	/// or to perform an "undiagnosed logout".
	/// Most methods may throw COMExceptions, because they are interacting with the device.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptLiveDeviceUserManagement
	{

		/// <summary>
		/// Access to the firmware identification object containing the information about role based visualization.
		/// </summary>
		IScriptOnlineDevice online_device	{ get; }

		/// <summary>
		/// Returns an IScriptLiveDeviceUserList object, which can be transformed
		/// into a Python sequence of IScriptDeviceUser objects.
		/// </summary>
		IScriptLiveDeviceUserList users	{ get; }

		/// <summary>
		/// Returns an IScriptLiveDeviceGroupList object, which can be transformed
		/// into a Python sequence of IScriptLiveDeviceGroup objects.
		/// This attribute throws a COMException when role based visualization is disabled.
		/// </summary>
		IScriptLiveDeviceGroupList groups { get; }

		/// <summary>
		/// Read out the user management which is currently in effect on the target, completely overwriting any 
		/// existing information in this companion object.
		/// Furthermore, if this User management object is an owner of the user- and group base, it assumes ownership of that base now.
		/// Note that this may throw a COMException with code 'Diag::CD_E_NO_CREDENTIALS' when no update credentials are provided.
		/// </summary>
		void upload();

		/// <summary>
		/// Creates a backup from the current online user management.
		/// Only exports the backup for users with "View role based visualization" permission.
		/// If the device supports downlaod/upload users it exports also this information (user name and password).
		/// </summary>
		/// <param name="directory">the directory where the backup directory should be stored (filename is created automatically)</param>
		/// <param name="password">the password used to encrypt the backup.</param>
		/// <returns>the filepath of the created backup.</returns>
		string backup(string directory, string password);

		/// <summary>
		/// Restores users and groups from a backup file loaded from the online device.
		/// </summary>
		/// <param name="path">The path to the backup file.</param>
		/// <param name="password">the password used to encrypt the backup.</param>
		void restore(string path, string password);

		/// <summary>
		/// Adds a new user to the user managemen stored in the device. 
		/// Note that this does not affect the online user management instance stored in the project.
		/// After reloading from the device, this new user is part of both online user managements.
		/// </summary>
		/// <param name="name">Name of the user to be created.</param>
		/// <param name="password">Cleartext password of the new user.</param>
		/// <param name="can_change_password">Specifies whether the user is allowed to change his password on the target.</param>
		/// <param name="must_change_password">Specifies whether to force the user to change his password upon the next login.</param>
		void add_user(string name, string password, bool can_change_password = true, bool must_change_password = false);

		/// <summary>
		/// Removes a user from the user managemen stored in the device. 
		/// Note that this does not affect the online user management instance stored in the project.
		/// After reloading from the device, this user will no longer be part of either online user management.
		/// Note that you cannot remove the last remaining user.
		/// </summary>
		/// <param name="name">The name of the user to be removed.</param>
		void remove_user(string name);

		/// <summary>
		/// Changes the password of a user.
		/// Note that this does not affect the password of users who are
		/// currently logged in, but will require them to re-authenticate
		/// upon their next request.
		/// </summary>
		/// <param name="name">the name of the user whose password should be changed.</param>
		/// <param name="password">the new password (cleartext).</param>
		void set_user_password(string name, string password);

		/// <summary>
		/// Changes the credential flags of a user. 
		/// Note that this does not affect the user management of the project, or any users currently logged in.
		/// It only has an effect on any future login attempts.
		/// </summary>
		/// <param name="name">the name of the user whose flags should be changed.</param>
		/// <param name="flags">the new flags of the user.</param>
		void set_user_flags(string name, DeviceUserManagementFlags flags);

		/// <summary>
		/// creates a user group with the specified name. Note that this does not affect the user management
		/// stored in the project and will be lost after reloading from device.
		/// </summary>
		/// <param name="name">the name of the new user group.</param>
		/// <param name="user_members">a list of names of member users of this group.</param>
		/// <param name="group_members">a list of names of member user groups of this group.</param>
		void add_group(string name, IList<string> group_members, IList<string> user_members);

		/// <summary>
		/// removes the user group with the specified name. Note that this does not affect the user management
		/// stored in the project and will be lost after reloading from device.
		/// </summary>
		/// <param name="name">the name of the user group to be removed.</param>
		void remove_group(string name);

		/// <summary>
		/// Changs the membership of an existing user group. Note that this does not affect the user management
		/// stored in the project and will be lost after reloading from device.
		/// </summary>
		/// <param name="name">the name of the user group to modify.</param>
		/// <param name="group_members">a list of names of member user groups of this group.</param>
		/// <param name="user_members">a list of names of member users of this group.</param>
		void set_members_of_group(string name, IList<string> group_members, IList<string> user_members);
	}
}
