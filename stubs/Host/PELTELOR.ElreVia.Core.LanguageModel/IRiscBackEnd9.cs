// Stands in for the host framework's IRiscBackEnd9.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd9 : IRiscBackEnd8
	{
		void FinishCall(bool bExternal, object o);
		object PrepareCall(bool bExternal);
	}
}
