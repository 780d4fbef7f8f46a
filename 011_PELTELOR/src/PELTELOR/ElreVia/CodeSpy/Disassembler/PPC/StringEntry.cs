/*
 * A zero-size code entry that only adds its text to the disassembly listing; it writes no bytes
 * and takes no part in labels, relocations or breakpoints. When the type is Error, the same text
 * is also reported as ErrorMessage.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
	internal class StringEntry : IRiscCompiledCodeEntry
	{
		StringEntryType m_type;
		String m_stText = string.Empty;

		public StringEntry(StringEntryType type, string st)
		{
			m_type = type;
			m_stText = st;
		}

		public uint CodeSize
		{
			get { return 0; }
		}

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
		{
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get { return null; }
			// Setting a breakpoint asserts, and reading it always gives null.
			set { Debug.Assert(false); }
		}

		public bool ResolveLabel(int nDistance, String stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}
		
		#region IRiscBranchTableEntry Member


		public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset)
		{}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{}

		#endregion
		
		public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(m_stText);
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				if (m_type == StringEntryType.Error)
					return m_stText;
				return null;
			}
		}

	}
}
