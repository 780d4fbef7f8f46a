/*
 * StringEntry is a code entry that carries text instead of machine code. It has size zero, writes
 * no bytes, holds no breakpoint, resolves no label and adds no relocations. Its disassembly is
 * just the stored text. When it is built with StringEntryType.Error, the same text is also
 * returned as ErrorMessage.
 */
using System.IO;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
	internal class StringEntry : IRiscCompiledCodeEntry
	{
		public StringEntry(StringEntryType type, string st)
		{
			m_type = type;
			m_stText = st;
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get { return 0; }
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				// Setting a breakpoint on a text entry is not expected. Debug builds stop here,
				// and release builds drop the value, so the getter still returns null.
				Debug.Assert(false);
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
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
				else
					return null;
			}
		}

		#endregion

		readonly StringEntryType m_type;
		readonly string m_stText = string.Empty;
	}
}
