/*
 * VLE32InstructionEntry wraps one 32-bit VLE opcode as a code entry of fixed size 4. It is written
 * through BitHelper.Swap and disassembled the same way as the 16-bit entry. Unlike that entry, it
 * can carry one relocation area. SetRelocation records the area once, and AddRelocations then
 * reports that area together with the offset the caller passes in.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.CodePPC
{
	/// <summary>
	/// Opcode with 4 byte
	/// </summary>
	public class VLE32InstructionEntry : IRiscCompiledCodeEntry
	{
		#region IRiscCompiledCodeEntry Members

		public VLE32InstructionEntry(uint uiInstruction)
		{
			m_uiInstruction = uiInstruction;
		}

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(BitHelper.Swap(m_uiInstruction));
		}

		public uint CodeSize
		{
			get { return 4; }
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string stBreakPoint = "  ";
			if (Breakpoint != null)
				stBreakPoint = "BP";
			string stInstruction = PPCDisassembler.DisassembleVLEInstruction32(m_uiInstruction, uiStartAddress);
			// The raw opcode prints as eight hex digits. For example, 0x1234ABCD at address 0x200
			// with no breakpoint prints 00000200, two blanks in place of BP, then 1234ABCD and the
			// mnemonic.
			sb.AppendFormat("{0:X8} {1} {2:X8}:\t {3}", uiStartAddress, stBreakPoint, m_uiInstruction, stInstruction);
			if (stInstruction.Contains("?"))
				return false;
			else
				return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// m_iArea keeps its initial -1 until SetRelocation runs, so an entry without a
			// relocation adds nothing to the list.
			if (m_iArea >= 0)
				rl.AddRelocation(m_iArea, nCurrentOffset);
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			// For example, an entry at offset 20 records 24 as the breakpoint's next address.
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
		}

		/// <summary>
		/// The flag describing a breakpoint position. Can be null
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return m_Breakpoint;
			}
			set
			{
				m_Breakpoint = value;
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}
		#endregion

		public void SetRelocation(int iArea)
		{
			// A relocation area may be set only once and must be non-negative. Debug builds assert
			// both conditions.
			Debug.Assert(m_iArea == -1 && iArea >= 0, "Relocation area?");
			m_iArea = iArea;
		}

		uint m_uiInstruction;
		IBreakpoint m_Breakpoint;
		int m_iArea = -1;
	}
}
