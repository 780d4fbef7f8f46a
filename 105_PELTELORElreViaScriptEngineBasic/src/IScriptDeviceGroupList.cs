/*
 * Enumerable list of user groups with a count in __len__, access by position or name, add by name
 * returning the new group, remove by name reporting success as a bool, and clear.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The user groups of the device user management.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDeviceGroupList : IEnumerable<IScriptDeviceGroup>
	{
		DeviceUserManagementFlags flags { get; }

		int __len__ { get; }

		IScriptDeviceGroup this[int index] { get; }

		IScriptDeviceGroup this[string name] { get; }

		IScriptDeviceGroup add(string name);

		bool remove(string name);

		void clear();
	}
}
