// Stands in for the host framework's IRiscCompiledCodeEntry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscCompiledCodeEntry
	{
		void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc);
		void AddRelocations(IRiscRelocationList rl, int nCurrentOffset);
		PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint Breakpoint { get; set; }
		uint CodeSize { get; }
		bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd);
		string ErrorMessage { get; }
		bool IsInstruction();
		bool ResolveLabel(int nDistance, string stLabel, PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd BackEnd);
		void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd);
	}
}
