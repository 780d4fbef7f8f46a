// Stands in for the host framework's ICompiledCode3.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode3 : ICompiledCode2
	{
		void ClearListEntries();
	}
}
