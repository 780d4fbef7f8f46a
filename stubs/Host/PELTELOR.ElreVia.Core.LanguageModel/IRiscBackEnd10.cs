// Stands in for the host framework's IRiscBackEnd10.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd10 : IRiscBackEnd9
	{
		bool GetProperty(CodegeneratorProperties cgpProperty);
		bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite);
	}
}
