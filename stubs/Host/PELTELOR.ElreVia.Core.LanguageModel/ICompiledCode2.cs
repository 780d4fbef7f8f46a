// Stands in for the host framework's ICompiledCode2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompiledCode2 : ICompiledCode
	{
		bool GenerateDisassembly(TextWriter tw);
		System.IO.Stream GetCode();
	}
}
