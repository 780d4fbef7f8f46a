// Stands in for the host framework's FindSubelementsFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum FindSubelementsFlags
	{
		None = 0,
		e_LastEntryOnly = 1,
		PreDeclarations = 2,
		FindQualified = 4,
		OnlyCurrentApplication = 8
	}
}
