// Stands in for the host framework's TypeFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum TypeFlags
	{
		None = 0,
		ReplaceVAR_ENUM = 1
	}
}
