// Stands in for the host framework's IRiscCompiledCode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCode : ICompiledCode
	{
		int AppendEntry(IRiscCompiledCodeEntry entry);
		int GetDistance(int iDefinition, int iUsage);
		string UseLabel(string stLabel);
	}
}
