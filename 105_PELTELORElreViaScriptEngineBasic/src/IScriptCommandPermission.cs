using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The permission of a user group to run one command.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCommandPermission : IScriptPermission
	{
		Guid command_guid { get; }
	}
}
