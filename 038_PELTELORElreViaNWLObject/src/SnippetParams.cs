using System;

namespace PELTELOR.ElreVia.NWLObject
{
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// parameter for the snippets
	/// </summary>
	[Flags]
	public enum SnippetParams
	{
		/// <summary>
		/// no parameters
		/// </summary>
		[ReleasedEnumMember]
		None = 0,
		/// <summary>
		/// 1 -> messages are send to the message window,
		/// 0 -> normal messages are not forwarded to the IDE
		/// </summary>
		[ReleasedEnumMember]
		ReportErrors = 1,
		/// <summary>
		/// Include line information into the IL concerning the coresponing lines in the FBD-editor
		/// </summary>
		[ReleasedEnumMember]
		EmbeddPositions = 2,
		/// <summary>
		/// generate variables while building the intermediate code
		/// </summary>
		[ReleasedEnumMember]
		GenerateImplicitVars = 3,
		/// <summary>
		/// validate expressions using the imlicit variables
		/// </summary>
		[ReleasedEnumMember]
		UseImplicitVars = 4,
		/// <summary>
		/// ignore eno=0 results
		/// </summary>
		[ReleasedEnumMember]
		IgnoreEnEno = 5,
		/// <summary>
		/// stop on the first instance of any kind
		/// </summary>
		[ReleasedEnumMember]
		StopOnInstance = 6
	}
}
