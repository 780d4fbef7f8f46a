using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Options of a project comparison; the values combine.
	/// </summary>
	[Flags]
	[ReleasedEnumeration]
	public enum ComparisonFlags
	{
		[ReleasedEnumMember]
		NONE = 0,
		[ReleasedEnumMember]
		IgnoreWhiteSpace = 0x01,
		[ReleasedEnumMember]
		IgnoreCommentsInDeclaration = 0x02,
		[ReleasedEnumMember]
		IgnoreProperties = 0x04,
		[ReleasedEnumMember]
		DetectRenames = 0x08,
		[ReleasedEnumMember]
		IncludeHiddenObjects = 0x10,
		[ReleasedEnumMember]
		IncludeTransientObjects = 0x20,
		/// <summary>The same value as NONE.</summary>
		None = NONE,
	}
}
