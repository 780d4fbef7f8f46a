// Stands in for the host framework's IRiscBackEnd7.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd7 : IRiscBackEnd6
	{
		int GetExternalInputSize(int iIndexInput, IVariable varInput);
	}
}
