// Stands in for the host framework's IRiscBackEnd4.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd4 : IRiscBackEnd3
	{
		bool GetProperty(CodegeneratorProperties cgpProperty);
	}
}
