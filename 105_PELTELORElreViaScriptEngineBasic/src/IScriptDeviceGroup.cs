using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A user group of the device user management.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceGroup
	{
		DeviceUserManagementFlags flags { get; }

		string name { get; }

		IList<string> user_members { get; }

		IList<string> group_members { get; }

		bool check_cyclic_membership(string new_group_member);
	}
}
