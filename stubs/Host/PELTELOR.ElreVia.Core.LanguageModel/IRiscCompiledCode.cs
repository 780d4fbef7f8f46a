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
		string UseLabel(string stLabel);
	}
}
