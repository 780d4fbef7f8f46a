/*
 * VLE16InstructionEntry wraps one 16-bit VLE opcode as a code entry of fixed size 2. WriteCode
 * emits the opcode through BitHelper.Swap. Disassemble prints the address, a breakpoint marker,
 * the raw opcode and the mnemonic from PPCDisassembler. The optional Breakpoint gets the address
 * just past the opcode as its only successor.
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
	/// Opcode with 2 byte
	/// </summary>
	public class VLE16InstructionEntry : IRiscCompiledCodeEntry
	{
		#region IRiscCompiledCodeEntry Members

		public VLE16InstructionEntry(ushort usInstruction)
		{
			m_usInstruction = usInstruction;
		}

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(BitHelper.Swap(m_usInstruction));
		}

		public uint CodeSize
		{
			get { return 2; }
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
			string stInstruction = PPCDisassembler.DisassembleVLEInstruction16(m_usInstruction, uiStartAddress);
			// For example, address 0x100 with a breakpoint and opcode 0xE801 prints 00000100, BP
			// and E801 before the tab and the mnemonic.
			sb.AppendFormat("{0:X8} {1} {2:X4}:\t {3}", uiStartAddress, stBreakPoint, m_usInstruction, stInstruction);
			// The text is appended in every case, but the result is false whenever the
			// disassembler's text contains a '?'.
			if (stInstruction.Contains("?"))
				return false;
			else
				return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			// Callers must only call this on entries that have a breakpoint. For example, an entry
			// at offset 10 records 12 as the successor.
			Debug.Assert(Breakpoint != null, "No breakpoint position");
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

		ushort m_usInstruction;
		IBreakpoint m_Breakpoint;
	}
}
