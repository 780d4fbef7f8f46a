using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A user of the device user management whose name, password hash and flags can be changed.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceUser2 : IScriptDeviceUser
	{
		new string name { get; set; }

		string password_hash { get; set; }

		void set_user_flags(DeviceUserManagementFlags flags);
	}
}
