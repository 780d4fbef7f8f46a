// Stands in for the host framework's IRiscCompiledCode4.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCode4 : IRiscCompiledCode3
	{
		IBreakpoint PendingBreakpoint { get; }
	}
}
