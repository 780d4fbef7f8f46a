using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// The kind of data unit type that create_dut creates.
	/// </summary>
	[ReleasedEnumeration]
	public enum DutType
	{
		[ReleasedEnumMember]
		Structure,
		[ReleasedEnumMember]
		Alias,
		[ReleasedEnumMember]
		Enum,
		[ReleasedEnumMember]
		Union,
		[ReleasedEnumMember]
		TextList,
		/// <summary>The same kind as Structure, under the name create_dut's default uses.</summary>
		Struct = Structure,
	}
}
