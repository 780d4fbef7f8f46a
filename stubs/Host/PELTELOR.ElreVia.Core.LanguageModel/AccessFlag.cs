// Stands in for the host framework's AccessFlag.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum AccessFlag
	{
		DeclareAccess = 1,
		CallAccess = 2
	}
}
