// Stands in for the host framework's ISFCProperty.
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface ISFCProperty
	{
		string LibTitle { get; set; }
		string LibCompany { get; set; }
		string LibVersion { get; set; }
		string LibNamespace { get; set; }
		bool CalcActiveTransOnly { get; set; }
		bool UseDefaults { get; set; }
	}
}
