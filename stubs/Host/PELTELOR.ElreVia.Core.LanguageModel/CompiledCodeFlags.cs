// Stands in for the host framework's CompiledCodeFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>Flags stored with a compiled code object; the parts name none of them.</summary>
	[Flags]
	public enum CompiledCodeFlags
	{
		None = 0
	}
}
