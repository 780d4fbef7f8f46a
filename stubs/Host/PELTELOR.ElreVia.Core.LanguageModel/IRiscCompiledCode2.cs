// Stands in for the host framework's IRiscCompiledCode2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCode2 : IRiscCompiledCode
	{
		uint CurrentOffset { get; }
		void DefineBreakpoint(IExprement expr);
		string DefineLabel(string stLabel);
		void Generate(ICompiledPOU cpou);
		int GetOffset(int iIndex);
		ArrayList Instructions { get; }
		IList<IRiscCompiledCodeEntry> InstructionList { get; }
		Hashtable Labels { get; }
		IDictionary<String, IRiscLabel> LabelTable { get; }
		string UseLabel(string stLabel);
	}
}
