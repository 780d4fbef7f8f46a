// Stands in for the host framework's CompiledPOUFlags.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum CompiledPOUFlags
	{
		ContainsCode1,
		K_BIG_STACK_FRAME,
		CmpflagHideInCBTrace,
		CmpflagHideInIecDebug,
		ACCESSES_PROCESSIMAGE = 4,
		Current,
		INSTANCE_ONLY_OUT,
		IOAccess,
		NoAccess,
		TopLevel
	}
}
