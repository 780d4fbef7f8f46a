// Stands in for the host framework's IRiscBackEnd11.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd11 : IRiscBackEnd10
	{
		int FloatingGPRegister { get; }
		bool SupportSetNextStatement { get; }
	}
}
