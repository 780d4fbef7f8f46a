using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// The SFC settings of a POU: library, build options and flags.
	/// </summary>
	public interface ISFCProperty
	{
		string LibTitle { get; set; }
		string LibCompany { get; set; }
		string LibVersion { get; set; }
		string LibNamespace { get; set; }
		bool CalcActiveTransOnly { get; set; }
		bool UseDefaults { get; set; }
		ISFCPropertyFlagData GetFlagData(Flags flag);
	}
}
