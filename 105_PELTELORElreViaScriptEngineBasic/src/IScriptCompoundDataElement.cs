using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// A data element made of sub elements, which it lists.
	/// </summary>
	[ReleasedInterface]
	public interface IScriptCompoundDataElement : IScriptDataElement, IList<IScriptDataElement>
	{
	}
}
