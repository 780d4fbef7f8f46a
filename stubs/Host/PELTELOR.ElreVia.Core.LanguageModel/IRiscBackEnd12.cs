// Stands in for the host framework's IRiscBackEnd12.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd12 : IRiscBackEnd11
	{
		void DefineBeforeCallBreakpoint(ICallExpression call);
	}
}
