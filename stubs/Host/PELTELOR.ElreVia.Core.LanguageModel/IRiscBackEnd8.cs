// Stands in for the host framework's IRiscBackEnd8.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd8 : IRiscBackEnd7
	{
		void CodeNops(int nSizeBytes);
		bool FPUSupport { get; }
	}
}
