using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A user of the device user management.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceUser
	{
		DeviceUserManagementFlags flags { get; }

		string name { get; }

		void set_password(string password);
	}
}
