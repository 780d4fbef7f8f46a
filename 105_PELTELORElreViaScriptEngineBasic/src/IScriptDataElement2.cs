using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A data element that tells whether it is a union and whether it can be read online.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptDataElement2 : IScriptDataElement
	{
		bool is_union { get; }

		bool can_access_online { get; }
	}
}
