// Stands in for the host framework's IdentifierInfoFlag: what an identifier names.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[Flags]
	public enum IdentifierInfoFlag
	{
		None = 0,
		Variable = 0x1,
		Signature = 0x2,
		FbAsInputPin = 0x4,
		ExternalInstance = 0x8
	}
}
