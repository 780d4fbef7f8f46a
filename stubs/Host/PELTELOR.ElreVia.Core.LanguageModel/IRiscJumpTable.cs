// Stands in for the host framework's IRiscJumpTable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscJumpTable
	{
		void AddLabel(string stLabel, long lValue);
	}
}
