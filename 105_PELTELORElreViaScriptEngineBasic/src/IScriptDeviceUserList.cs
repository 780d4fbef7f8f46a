/*
 * Declares the script view of a device's user list, which scripts can enumerate, measure, read
 * flags from, index by position or by name, and change by adding, removing or clearing users.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The users of the device user management.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceUserList : IEnumerable<IScriptDeviceUser>
	{
		DeviceUserManagementFlags flags { get; }

		int __len__ { get; }

		IScriptDeviceUser this[int index] { get; }

		IScriptDeviceUser this[string name] { get; }

		IScriptDeviceUser add(string name);

		bool remove(string name);

		void clear();
	}
}
