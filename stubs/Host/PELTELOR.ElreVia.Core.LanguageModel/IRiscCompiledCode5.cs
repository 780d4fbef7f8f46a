// Stands in for the host framework's IRiscCompiledCode5.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCode5 : IRiscCompiledCode4
	{
		void DefineBeforeCallBreakpoint(ICallExpression call);
	}
}
