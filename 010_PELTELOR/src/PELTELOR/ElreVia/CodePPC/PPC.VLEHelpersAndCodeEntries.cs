/*
 * Generates VLE constant loads and range checks for the PowerPC back end, and defines the entries
 * a compiled code list is built from: single instruction words, instruction sequences, jump
 * tables, patchable branches and a constant pool. Every entry reports its CodeSize, so callers can
 * lay entries out and pass each one its running byte offset to AddRelocations and
 * AddBreakpointSuccessors. Branches and jump tables are laid out first and patched later through
 * ResolveLabel, which gets a byte distance counted from the end of the entry. WriteCode serializes
 * each entry, byte-swapping words when the back end's MotorolaByteOrder option is set. Disassemble
 * prints the same data with its addresses.
 */
namespace PELTELOR.ElreVia.CodePPC
{
	using System;
	using System.IO;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;

	#region PPC
	/// <summary>
	/// PPC-specific code generator. 
	/// </summary>
	public partial class PPC : IRiscBackEnd12, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
	{
		/// <summary>
		/// Emits a short VLE sequence that loads the 32-bit value ui into RegDest, choosing the
		/// form by value. Traced through the tests: 0x50 takes se_li. 0xfff80000 has a zero low
		/// half and fits 20 signed bits, so it takes a lone e_lis of 0xfff8. 0x12345 takes e_li.
		/// 0x12345678 takes the e_lis/e_or2i pair.
		/// </summary>
		private void VLE_CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
		{
			// A relocated value always takes the two-instruction form, even when it is small, so
			// both halves of the 32-bit immediate are present in the code. The high half goes into
			// e_lis and the low half is ORed in by e_or2i.
			if (bRelocate || !FitsInSigned20(ui))
			{
				//e_lis rD,constant
				uint d1 = InsertBits(0, 28, 0, 6);
				d1 = InsertBits(d1, 28, 16, 5);
				d1 = InsertBits(d1, RegDest.Num, 6, 5);
				// The 16-bit upper half is split into a 5-bit piece and an 11-bit piece, which go
				// into two separate immediate fields of the instruction word.
				d1 = InsertBits(d1, BitHelper.GetBits(ui >> 16, 11, 5), 11, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui >> 16, 0, 11), 21, 11);
				VLE32InstructionEntry wbe = AppendVLE32Instruction(d1);
				// Only the e_lis word carries the relocation area; the e_or2i word that follows is
				// emitted without one.
				if (bRelocate)
				{
					wbe.SetRelocation(iArea);
				}

				//e_or2i    rD,constant
				d1 = InsertBits(0, 28, 0, 6);
				d1 = InsertBits(d1, 24, 16, 5);
				d1 = InsertBits(d1, RegDest.Num, 6, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui & 0xffff, 11, 5), 11, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui & 0xffff, 0, 11), 21, 11);
				AppendVLE32Instruction(d1);
				return;
			}
			//se_li rD, constant
			if (ui <= 127)
			{
				// Values 0..127 fit the 7-bit immediate of the 16-bit se_li. Because of the
				// earlier return, this point is reached only for non-relocated values, so a ui of
				// 0 also lands here.
				ushort us = InsertBitsShort(0, 9, 0, 5);
				us = InsertBitsShort(us, ui, 5, 7);
				// The 16-bit form has only a 4-bit register field, so the PPC register number is
				// remapped by GetVLERegNum.
				us = InsertBitsShort(us, GetVLERegNum(RegDest.Num), 12, 4);
				AppendVLE16Instruction(us);
				return;
			}

			// e_lis CCCC,dddd
			if ((ui << 16) == 0)
			{
				// A value whose low 16 bits are zero and that fits 20 signed bits needs only
				// e_lis, which loads the upper half and leaves the low half zero; for example
				// 0xfff80000 loads 0xfff8.
				uint d1 = InsertBits(0, 28, 0, 6);
				d1 = InsertBits(d1, 28, 16, 5);
				d1 = InsertBits(d1, RegDest.Num, 6, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui >> 16, 11, 5), 11, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui >> 16, 0, 11), 21, 11);
				AppendVLE32Instruction(d1);
				return;
			}

			// e_li CCCCCC,dddd
			if (FitsInSigned20(ui))
			{
				// e_li takes the 20-bit signed value split into a 4-bit, a 5-bit and an 11-bit
				// piece, each placed in its own field.
				uint d1 = InsertBits(0, 28, 0, 6);
				d1 = InsertBits(d1, RegDest.Num, 6, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui, 16, 4), 17, 4);
				d1 = InsertBits(d1, BitHelper.GetBits(ui, 11, 5), 11, 5);
				d1 = InsertBits(d1, BitHelper.GetBits(ui, 0, 11), 21, 11);
				AppendVLE32Instruction(d1);
				return;
			}

			Assert(false, "");
		}

		/// <summary>
		/// Maps a PPC register number onto the 4-bit register field of 16-bit VLE instructions:
		/// 0..7 stay as they are and higher numbers drop by 16, so r24 becomes 8 and r31 becomes
		/// 15.
		/// </summary>
		private uint GetVLERegNum(uint uiPPCRegNum)
		{
			if (uiPPCRegNum < 8)
			{
				return uiPPCRegNum;
			}
			else
			{
				//Regs 0-7 and 24-31.
				return uiPPCRegNum - 16;
			}
		}

		/// <summary>
		/// A value fits when nothing remains above the low 5 bits. The right shift on a long keeps
		/// the sign, so any negative value fails and the accepted range is 0..31. FitsInUI8
		/// (0..255) and FitsInUShort (0..65535) work the same way.
		/// </summary>
		private bool FitsInUI5(long l)
		{
			return ((l >> 5) == 0);
		}

		private bool FitsInUI8(long l)
		{
			return ((l >> 8) == 0);
		}

		bool FitsInUShort(long l)
		{
			return ((l >> 16) == 0);
		}

		bool FitsInSignedShort(long l)
		{
			// Clearing the low 15 bits leaves either all zeros (0..32767) or exactly the
			// sign-extension pattern of a negative short (-32768..-1). Anything else does not fit;
			// for example 32768 leaves 0x8000.
			ulong lMaskedBits = (ulong)(l & ~(0x7fffL));
			if (lMaskedBits == 0xffffffffffff8000 || lMaskedBits == 0x0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public bool FitsInSigned20(uint uiValue)
		{
			// Same test on a 32-bit pattern read as two's complement: after clearing the low 19
			// bits, the rest must be all zeros or all ones, giving -0x80000..0x7ffff. 0xfff80000
			// (-0x80000) passes; 0x80000 does not.
			uint uiMaskedBits = uiValue & ~(0x7ffffu);
			if (uiMaskedBits == 0xfff80000 || uiMaskedBits == 0x0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#region Implementation members
		#region private static readonly int NUM_OF_PPCGPREGISTERS
		private static readonly int NUM_OF_PPCGPREGISTERS = 32;
		#endregion
		#region private static readonly int NUM_OF_FPUREGISTERS
		private static readonly int NUM_OF_FPUREGISTERS = 32;
		#endregion
		#region private static readonly int PPC_VGP_STARTADDRESS
		private static readonly int PPC_VGP_STARTADDRESS = 0x8000;
		#endregion
		#region private static readonly int PPC_PRM_SAVEAREA
		private static readonly int PPC_PRM_SAVEAREA = 8;
		#endregion
		#region private static readonly byte PPC_COND_LT
		/// <summary>
		/// Bit indices of LT, GT and EQ within a PowerPC condition register field.
		/// </summary>
		private static readonly byte PPC_COND_LT = 0;
		#endregion
		#region private static readonly byte PPC_COND_GT
		private static readonly byte PPC_COND_GT = 1;
		#endregion
		#region private static readonly byte PPC_COND_EQ
		private static readonly byte PPC_COND_EQ = 2;
		#endregion
		#region private static readonly byte PPC_BRANCH_IF_FALSE
		/// <summary>
		/// BO field values for PowerPC conditional branches: 4 branches when the condition bit is
		/// clear, 12 when it is set.
		/// </summary>
		private static readonly byte PPC_BRANCH_IF_FALSE = 4;
		#endregion
		#region private static readonly byte PPC_BRANCH_IF_TRUE
		private static readonly byte PPC_BRANCH_IF_TRUE = 12;
		#endregion
		#region private static readonly byte VLE_BRANCH_IF_FALSE
		/// <summary>
		/// The VLE conditional branch uses a narrower field, where 0 means branch on clear and 1
		/// means branch on set.
		/// </summary>
		private static readonly byte VLE_BRANCH_IF_FALSE = 0;
		#endregion
		#region private static readonly byte VLE_BRANCH_IF_TRUE
		private static readonly byte VLE_BRANCH_IF_TRUE = 1;
		#endregion
		#region public options
		public PPCOptions m_Options = new PPCOptions(); 
		#endregion
		#region private readonly members
		private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();

		#endregion
		#region private members
		private int m_nStackPtrCurrent = -1;
		#endregion
		#endregion
	}
	#endregion
	#region PPCInstructionEntry
	/// <summary>
	/// PPC-Instruction.
	/// </summary>
	public class PPCInstructionEntry : IRiscCompiledCodeEntry
	{
		/// <summary>
		/// The raw 32-bit instruction word, kept in host order; any byte swapping happens only when
		/// it is written.
		/// </summary>
		private uint m_uiInstruction;
		private IBreakpoint m_Breakpoint;
		/// <summary>
		/// -1 means no relocation. SetRelocation stores a non-negative area exactly once, as its
		/// assert requires.
		/// </summary>
		private int m_iArea = -1;

		public PPCInstructionEntry(uint uiInstruction)
		{
			m_uiInstruction = uiInstruction;
		}

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// BinaryWriter writes little-endian, so for Motorola byte order the word goes through
			// BitHelper.Swap before it is written.
			if (BackEnd.Options.MotorolaByteOrder)
			{
				bw.Write(BitHelper.Swap(m_uiInstruction));
			}
			else
			{
				bw.Write(m_uiInstruction);
			}
		}

		public uint CodeSize
		{
			get
			{
				return 4;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
		
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string stBreakpoint;
			if (Breakpoint != null)
			{
				stBreakpoint = "BP";
			}
			else
			{
				stBreakpoint = "  ";
			}
			// Each line starts with the address, a BP marker or two spaces, and the raw word,
			// followed by the mnemonic text from PPCDisassembler.
			sb.AppendFormat("{0:X8} {1} {2:X8}:\t ", uiStartAddress, stBreakpoint, m_uiInstruction);
			return PPCDisassembler.DisassemblePPCInstruction(m_uiInstruction, uiStartAddress, sb, BackEnd as PPC); 
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// The reported offset is this word's own position, which container entries such as
			// MultipleInstructionEntry advance from one entry to the next.
			if (m_iArea >= 0)
			{
				rl.AddRelocation(m_iArea, nCurrentOffset);
			}
		}

        public void AddBreakpointSuccessors(int nCurrentOffset, Core.LanguageModel.IRiscCompiledCode rcc)
        {
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			// A single word has exactly one successor: the next instruction, 4 bytes on.
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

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

		public void SetRelocation(int iArea)
		{
			Debug.Assert(m_iArea == -1 && iArea >= 0, "Relocation area?");
			m_iArea = iArea;
		}

		/// <summary>
		/// The setter lets PPCBranchInstruction.ResolveLabel patch the branch displacement into the
		/// word after layout.
		/// </summary>
		public uint Instruction
		{
			get
			{
				return m_uiInstruction;
			}
			set
			{
				m_uiInstruction = value;
			}
		}
	}
	#endregion

	/// <summary>
	/// Container for a sequence of PPC-instructions
	/// </summary>
	public class MultipleInstructionEntry : IRiscCompiledCodeEntry
	{
		#region IRiscCompiledCodeEntry Members

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (IRiscCompiledCodeEntry rce in m_alInstructions)
			{
				rce.WriteCode(bw, BackEnd);
			}
		}

		public uint CodeSize
		{
			get
			{
				uint ui = 0;
				foreach (IRiscCompiledCodeEntry rce in m_alInstructions)
				{
					ui += rce.CodeSize;
				}
				return ui;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// Each child is disassembled at its own address, which advances by the child's
			// CodeSize. Lines are separated by CRLF with none after the last, and the first child
			// that fails stops the walk.
			for (int i = 0; i < m_alInstructions.Count; i++)
			{
				IRiscCompiledCodeEntry rce = (IRiscCompiledCodeEntry)m_alInstructions[i];
				if (!rce.Disassemble(uiStartAddress, sb, BackEnd))
				{
					return false;
				}
				if (i != m_alInstructions.Count - 1)
				{
					sb.Append("\r\n");
				}
				uiStartAddress += rce.CodeSize;
			}
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// The running offset makes each child report relocations at its own position; for
			// example, children of 4 and 8 bytes starting at 100 report at 100 and 104.
			foreach (IRiscCompiledCodeEntry rce in m_alInstructions)
			{
				rce.AddRelocations(rl, nCurrentOffset);
				nCurrentOffset += (int)rce.CodeSize;
			}
		}

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            // The whole sequence is one breakpoint step, so its successor is the first byte after
            // all its children.
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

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
		#region Implementation
		private List<IRiscCompiledCodeEntry> m_alInstructions = new List<IRiscCompiledCodeEntry>();
		private IBreakpoint m_Breakpoint;

		public int Count
		{
			get
			{
				return m_alInstructions.Count;
			}
		}

		public void Clear()
		{
			m_alInstructions.Clear();
		}

		public void Add(IRiscCompiledCodeEntry rcce)
		{
			m_alInstructions.Add(rcce);
		}

		/// <summary>
		/// Appends the other sequence's children one by one, flattening them into this list rather
		/// than nesting the sequence as a single entry.
		/// </summary>
		public void AddRange(MultipleInstructionEntry mie)
		{
			foreach (IRiscCompiledCodeEntry rce in mie.Instructions)
			{
				Add(rce);
			}
		}

		/// <summary>
		/// Returns the live list itself, so changes made through it change this sequence and its
		/// CodeSize.
		/// </summary>
		public List<IRiscCompiledCodeEntry> Instructions
		{
			get
			{
				return m_alInstructions;
			}
		}

		#endregion

		
	}
		

	#region JumpTable
	/// <summary>
	/// Jump table.
	/// </summary>
	public class JumpTable : IRiscCompiledCodeEntry, IRiscJumpTable
	{
		/// <summary>
		/// Creates one slot per case value from lStart to lEnd inclusive, each holding a label name
		/// and a 32-bit offset; for example 3..7 gives 5 slots and 20 bytes.
		/// </summary>
		public JumpTable(TypeClass tc, long lStart, long lEnd)
		{
			m_tc = tc;
			m_lStart = lStart;
			m_lEnd = lEnd;

			m_arLabels = new string[m_lEnd - m_lStart + 1];
			m_arOffsets = new int[m_lEnd - m_lStart + 1];
		}

		public bool IsInstruction()
		{
			return false;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// Only the offsets are emitted, one 32-bit word per slot, swapped for Motorola order
			// just like instruction words.
			for (int i = 0; i < m_arOffsets.Length; ++i)
			{
				if (BackEnd.Options.MotorolaByteOrder)
				{
					bw.Write(BitHelper.Swap(m_arOffsets[i]));
				}
				else
				{
					bw.Write(m_arOffsets[i]);
				}
			}
		}

		public uint CodeSize
		{
			get
			{
				return (uint)(Length * 4);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

       public void AddBreakpointSuccessors(int nCurrentOffset, Core.LanguageModel.IRiscCompiledCode rcc)
        {
        }

		/// <summary>
		/// A table is data, so it never holds a breakpoint, and the setter asserts if anyone tries
		/// to set one.
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				Debug.Assert(false);
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// nDistance counts from the end of the table, so adding CodeSize makes the stored
			// offset relative to the table start, which Disassemble shows as start plus offset.
			// For example, 5 slots (20 bytes) and a label 12 bytes past the table give 32.
			uint ui = CodeSize;
			bool bFound = false;

			for (int i = 0; i < m_arLabels.Length; ++i)
			{
				// Every slot holding this label is filled per call.
				if (m_arLabels[i] == stLabel)
				{
					// Every slot naming the label gets the same offset, so case values that share
					// a target are all resolved by one call.
					m_arOffsets[i] = (int)ui + nDistance;
					bFound = true;
				}
			}
			return bFound;
		}

		public void AddLabel(string stLabel, long lValue)
		{
			Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
			// The slot index is the case value minus Start, so value 5 in a 3..7 table goes to
			// slot 2.
			int i = (int)(lValue - m_lStart);
			m_arLabels[i] = stLabel;
		}

		public long Start
		{
			get
			{
				return m_lStart;
			}
		}

		public long End
		{
			get
			{
				return m_lEnd;
			}
		}

		public TypeClass TypeClass
		{
			get
			{
				return m_tc;
			}
			
		}

		public long Length
		{
			get
			{
				return (m_lEnd - m_lStart + 1);
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string st = String.Format(";Begin jumptable: {0} - {1}", Start, End);
			sb.Append(st+System.Environment.NewLine);
			uint ui = uiStartAddress;
			// CodeSize/4 equals Length, so this prints one line per slot with its address, stored
			// offset and resolved target address.
			for (int i = 0; i < CodeSize/4; ++i)
			{
				sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", ui, m_arOffsets[i], uiStartAddress+m_arOffsets[i]);
				ui += 4;
			}
			sb.Append(";End jumptable"+System.Environment.NewLine);
			return true;
		}

		/// <summary>
		/// Registers every slot's label with the compiled code, once per slot, so a label shared by
		/// several case values is passed several times.
		/// </summary>
		public void UseLabels(IRiscCompiledCode cc)
		{
			for (int i = 0; i < m_arLabels.Length; ++i)
			{
				cc.UseLabel(m_arLabels[i]);
			}
		}

		#region Implementation members
		long m_lStart;
		long m_lEnd;
		string[] m_arLabels;
		int[] m_arOffsets;
		TypeClass m_tc = TypeClass.UNKNOWN;
		#endregion
	}
	#endregion

	#region PPCBranchInstruction
	/// <summary>
	/// PPC-Instruction.
	/// </summary>
	public class PPCBranchInstruction : IRiscCompiledCodeEntry
	{
		#region Constructors
		/// <summary>
		/// The register and operator constructors set a condition. Unconditional holds only when no
		/// condition register is set and the operator is NOP.
		/// </summary>
		public PPCBranchInstruction()
		{
		}

		public PPCBranchInstruction(IRegister RegCondition, bool bJumpIfFalse)
		{
			m_RegCondition = RegCondition;
			m_bJumpIfFalse = bJumpIfFalse;
		}

		public PPCBranchInstruction(Operator opCondition, bool bAPUCompare)
		{
			m_opCondition = opCondition;
			m_bAPUCompare = bAPUCompare;
		}
		#endregion

		#region IRiscCompiledCodeEntry Members
		#region IRiscCompiledCodeEntry Members
		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// SetInstructions must have been called before writing, disassembling or resolving,
			// because these index m_Instructions directly.
			for (int i = 0; i < m_Instructions.Length; ++i)
			{
				m_Instructions[i].WriteCode(bw, BackEnd);
			}
		}

		public uint CodeSize
		{
			get
			{
				if (m_Instructions == null)
				{
					//We need 8 bytes to write the code. The 8 bytes will be overwritten as soon as the
					//branch instructions were set
					return 8;
				}
				uint ui = 0;
				for (int i = 0; i < m_Instructions.Length; ++i)
				{
					ui += m_Instructions[i].CodeSize;
				}
				return ui;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}



		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			//Enable breakpoint assignment to the first instruction of a branch
			m_Instructions[0].Breakpoint = Breakpoint;
			for (int i = 0; i < m_Instructions.Length; i++)
			{
				if (!m_Instructions[i].Disassemble(uiStartAddress, sb, BackEnd))
				{
					return false;
				}
				if (i != m_Instructions.Length-1)
				{
					sb.Append("\r\n");
				}
				uiStartAddress += m_Instructions[i].CodeSize;
			}
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

       /// <summary>
       /// The distance stored by ResolveLabel counts from the end of this entry, so the target
       /// offset is the entry's end plus that distance. An unconditional branch adds no
       /// fall-through successor.
       /// </summary>
       public void AddBreakpointSuccessors(int nCurrentOffset, Core.LanguageModel.IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");

            if (!Unconditional)
            {
                //FallThrough
                Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
            }
            //Target
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance + (int)CodeSize);
        }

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
			// The distance is in bytes and must be a multiple of 4, since the branch fields hold
			// word counts.
			BackEnd.Assert(nDistance%4 == 0, "Jump to unaligned address");
			m_nDistance = nDistance;
			PPC ppc = BackEnd as PPC;
			bool bTooBigForShort = false;
			// The 14-bit conditional word displacement covers the signed 16-bit byte range
			// -0x8000..0x7fff, so the check is made on the byte distance.
			if (nDistance > 0x7fff || nDistance < -0x8000)
			{
				bTooBigForShort = true;
			}
			// The distance counts from the end of the entry, but the field counts from the patched
			// instruction, which in every branch below is the last word; adding one word bridges
			// that gap. For example, -8 bytes becomes -2+1 = -1 word, so the target is 4 bytes
			// before the last word, which is 8 bytes before the end.
			nDistance = nDistance/4 + 1;
			if (Unconditional)
			{
				BackEnd.Assert(m_Instructions.Length == 1, "Invalid branch");
				//Just take the first instruction
				uint ui = m_Instructions[0].Instruction;
				// The unconditional form patches the 24-bit word displacement field that starts at
				// bit 6.
				ui = ppc.InsertBits(ui, (uint)nDistance, 6, 24);
				m_Instructions[0].Instruction = ui;
			}
			else if (LongBranch)
			{
                // A long conditional branch is two words, and only the second one, the 24-bit
                // branch, gets the displacement.
                BackEnd.Assert(m_Instructions.Length == 2, "Invalid branch");
                //Just take the 'second' instruction, i.e. the "24 bit version"
                uint ui = m_Instructions[1].Instruction;
				ui = ppc.InsertBits(ui, (uint)nDistance, 6, 24);
				m_Instructions[1].Instruction = ui;
			}
			else
			{
				BackEnd.Assert(m_Instructions.Length == 1, "Invalid branch");
				BackEnd.Assert(!bTooBigForShort, "Jump distance to big");
				//Just take the first instruction, i.e. the 'only' one
				uint ui = m_Instructions[0].Instruction;
				// The short conditional form takes the 14-bit displacement field that starts at
				// bit 16.
				ui = ppc.InsertBits(ui, (uint)nDistance, 16, 14);
				m_Instructions[0].Instruction = ui;
			}
			return true;
		}

		#endregion

		#endregion

		#region Implementation
		/// <summary>
		/// Instructions are supplied after construction; until then CodeSize reserves 8 bytes for
		/// them.
		/// </summary>
		public void SetInstructions(PPCInstructionEntry[] instructions)
		{
			m_Instructions = instructions;
		}

		public IRegister RegCondition
		{
			get
			{
				return m_RegCondition;
			}
		}

		public bool JumpIfFalse
		{
			get
			{
				return m_bJumpIfFalse;
			}
		}

		public Operator OpCondition
		{
			get
			{
				return m_opCondition;
			}
		}

		public bool APUCompare
		{
			get
			{
				return m_bAPUCompare;
			}
		}

		public bool LongBranch
		{
			get
			{
				return m_bLongBranch;
			}
			set
			{
				m_bLongBranch = value;
			}
		}

		/// <summary>
		/// This decides whether AddBreakpointSuccessors adds a fall-through successor and which
		/// instruction ResolveLabel patches.
		/// </summary>
		public bool Unconditional
		{
			get
			{
				return (RegCondition == null && OpCondition == Operator.NOP);
			}
		}

		#endregion

		#region Implementation members
		PPCInstructionEntry[] m_Instructions;
		IRegister m_RegCondition;
		bool m_bJumpIfFalse;
		Operator m_opCondition;
		bool m_bLongBranch;
		int m_nDistance;
		bool m_bAPUCompare;
		IBreakpoint m_Breakpoint;
		#endregion
	}
	#endregion

	#region ConstantTable
	/// <summary>
	/// Constant table for PPC.
	/// </summary>
	public class ConstantTable : IRiscCompiledCodeEntry
	{
		public uint CodeSize
		{
			get
			{
				uint ui = 0;
				foreach (ConstantTableEntry cte in m_alConstantTableEntries)
				{
					ui += (uint)cte.Size;
				}
				return ui;
			}
		}

		/// <summary>
		/// Entries are dumped in list order, which is the same order InsertConstantReference used
		/// to compute the offsets it returned.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (Object obj in m_alConstantTableEntries)
			{
				((ConstantTableEntry)obj).Dump(bw, BackEnd.Options.MotorolaByteOrder, BackEnd);
			}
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
				Debug.Assert(false, "No breakpoint position");
			}
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, Core.LanguageModel.IRiscCompiledCode rcc)
		{
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}


		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant table:\r\n");
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (!cte.Disassemble(uiStartAddress, sb, BackEnd.Options.MotorolaByteOrder))
				{
					return false;
				}
				uiStartAddress += (uint)cte.Size;
			}
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}


		/// <summary>
		/// Returns the byte offset of the constant within the table, reusing an equal entry if
		/// there is one, so duplicate constants share storage. The list is created on the first
		/// insert.
		/// </summary>
		private int InsertConstantReference(ConstantTableEntry entry, bool bAlign)
		{
			if (m_alConstantTableEntries == null)
			{
				m_alConstantTableEntries = new ArrayList();
			}
			int iOffset = 0;
			foreach (ConstantTableEntry cteEntry in m_alConstantTableEntries)
			{
				// A single-precision constant can take over an alignment gap instead of being
				// appended, since the gap is exactly 4 bytes; the gap then stops being a gap.
				if (cteEntry.IsEqual(entry))
				{
					return iOffset;
				}
				else if (cteEntry.m_bGap && entry.m_tc == TypeClass.REAL)
				{
					cteEntry.m_tc = TypeClass.REAL;
					cteEntry.m_union.m_float = entry.m_union.m_float;
					cteEntry.m_bGap = false;
					return iOffset;
				}
				iOffset += cteEntry.Size;
			}
			// With bAlign, a double whose offset would not be a multiple of 8 is preceded by a
			// 4-byte zero float gap. Every entry size is a multiple of 4, so one gap always
			// suffices. For example, after one float at offset 0 the double lands at 8, and a
			// later float can fill offset 4.
			if (bAlign && entry.m_tc == TypeClass.LREAL && (iOffset % 8) != 0)
			{
				//Let's align this.
				ConstantTableEntry cteFloat = new ConstantTableEntry(0f);
				cteFloat.m_bGap = true;
				m_alConstantTableEntries.Add(cteFloat);
				iOffset  +=4;
			}
			m_alConstantTableEntries.Add(entry);
			return iOffset;
		}

		public int InsertConstantReference(Single fConstant)
		{
			return InsertConstantReference(new ConstantTableEntry(fConstant), false);
		}

		public int InsertConstantReference(Double dConstant, bool bAlign)
		{
			return InsertConstantReference(new ConstantTableEntry(dConstant), bAlign);
		}

		public int InsertConstantReference(String stConstant, TypeClass tc)
		{
			return InsertConstantReference(new ConstantTableEntry(stConstant, tc), false);
		}

		public bool Empty
		{
			get
			{
				return (m_alConstantTableEntries == null || m_alConstantTableEntries.Count == 0);
			}
		}

        internal int InsertConstantReference(string stConstant, byte[] bytes, TypeClass tc)
        {
            return InsertConstantReference(new ConstantTableEntry(stConstant, bytes, tc), false);
        }


		#region Implementation members
		ArrayList m_alConstantTableEntries;

		#endregion
	}
	#endregion
	#region ConstantTableEntry
	/// <summary>
	/// Constant table entry for PPC.
	/// </summary>
	public class ConstantTableEntry
	{
		public ConstantTableEntry() { }
		public ConstantTableEntry(Single f)
		{
			m_tc = TypeClass.REAL;
			m_union.m_float = f;
		}

		public ConstantTableEntry(Double d)
		{
			m_tc = TypeClass.LREAL;
			m_union.m_double = d;
		}

		public ConstantTableEntry(String st, TypeClass tc)
		{
			m_tc = tc;
			m_string = st;
		}
		readonly byte[] _bytes;
		/// <summary>
		/// Marks a 4-byte zero filler inserted to align a double. IsEqual never matches it, and
		/// ConstantTable may turn it into a real float.
		/// </summary>
		public bool m_bGap = false;
		public TypeClass m_tc = TypeClass.UNKNOWN;
		public Int64Union m_union;
		readonly String m_string = String.Empty;

        public ConstantTableEntry(String st, byte[] bytes, TypeClass tc)
        {
            m_tc = tc;
            m_string = st;
            _bytes = bytes;
        }

		public bool IsEqual(ConstantTableEntry entryPrm)
		{
			if (m_bGap) return false;
			if (m_tc != entryPrm.m_tc)
			{
				return false;
			}
			switch (m_tc)
			{
				case TypeClass.REAL:
				case TypeClass.LREAL:
					// Floats and doubles are compared through the union's m_ulong field rather
					// than as floating-point values.
					return (m_union.m_ulong == entryPrm.m_union.m_ulong);

				case TypeClass.STRING:
				case TypeClass.WSTRING:
					// Strings compare by text and type only; _bytes plays no part in the
					// comparison.
					return (m_string == entryPrm.m_string);
			}
			// Other type classes never compare equal, so inserting one always appends a new entry.
			return false;
		}

		public int Size
		{
			get
			{
				switch (m_tc)
				{
					case TypeClass.REAL:
						return 4;
					case TypeClass.LREAL:
						return 8;
					case TypeClass.STRING:
						{
							// Without explicit bytes, the length is the Encoding.Default byte
							// count plus a one-byte terminator; with them, it is their length as
							// given. Either way it is rounded up to a multiple of 4, so "abc"
							// gives 4 and "abcd" gives 8.
							int len = _bytes != null ? _bytes.Length : Encoding.Default.GetByteCount(m_string) + 1;
							if (len % 4 != 0)
							{
								len += 4 - (len % 4);
							}
							return len;
						}
					case TypeClass.WSTRING:
						{
							// UTF-16 takes two bytes per char plus a two-byte terminator; for
							// example "ab" gives 6, rounded up to 8.
							int len = _bytes != null ? _bytes.Length : (m_string.Length + 1) * 2;
							if (len % 4 != 0)
							{
								len += 4 - (len % 4);
							}
							return len;
						}
					default:
						// Types without a case take no space, and Dump and Disassemble also
						// produce nothing for them.
						return 0;
				}
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, bool bMotorola)
		{
			switch (m_tc)
			{
				case TypeClass.REAL:
					{
						uint ui;
						// The printed hex is the word as Dump writes it, swapped the same way for
						// Motorola order.
						ui = m_union.m_uint0;
						if (bMotorola)
						{
							BitHelper.Swap(ref ui);
						}
						sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, ui, m_union.m_float.ToString());
						break;
					}
				case TypeClass.LREAL:
					{
						ulong ul = m_union.m_ulong;
						if (bMotorola)
						{
							BitHelper.Swap(ref ul);
						}
						sb.AppendFormat("{0:X8}    {1:X16}:   {2}\r\n", uiStartAddress, ul, m_union.m_double.ToString());
						break;
					}
				case TypeClass.STRING:
					sb.AppendFormat("{0:X8}    '{1}'\r\n", uiStartAddress, m_string);
					break;
				case TypeClass.WSTRING:
					sb.AppendFormat("{0:X8}    \"{1}\"\r\n", uiStartAddress, m_string);
					break;
				default:
					break;
			}
			return true;
		}

		public void Dump(BinaryWriter bw, bool bMotorola, IRiscBackEnd BackEnd)
		{
			switch (m_tc)
			{
				default:
					break;
				case TypeClass.REAL:
					if (bMotorola)
					{
						bw.Write(BitHelper.Swap(m_union.m_uint0));
					}
					else
					{
						bw.Write(m_union.m_uint0);
					}
					break;
				case TypeClass.LREAL:
					if (bMotorola)
					{
						bw.Write(BitHelper.Swap(m_union.m_ulong));
					}
					else
					{
						bw.Write(m_union.m_ulong);
					}
					break;
				case TypeClass.WSTRING:
				case TypeClass.STRING:
					DumpStringLegacy(bw, BackEnd);
					break;
			}
		}

	    void DumpStringLegacy(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// Narrow strings use Encoding.Default, matching the byte count in Size; wide strings
			// use UTF-16 in the target byte order.
			Encoding enc;
			if (m_tc == TypeClass.STRING)
			{
				enc = Encoding.Default;
			}
			else
			{
				enc = Encoding.Unicode;
				if (BackEnd.Options.MotorolaByteOrder)
				{
					enc = Encoding.BigEndianUnicode;
				}
			}
			byte[] arst = _bytes ?? enc.GetBytes(m_string);
			bw.Write(arst);
			//termination
			int nSpaceToAlign = 0;
			// Explicit bytes are written as given, without a terminator. Otherwise this adds the
			// terminator; the later padding rounds the total to a multiple of 4 to match Size.
			if (_bytes == null)
			{
                nSpaceToAlign = 1;
                if(m_tc == TypeClass.WSTRING)
			        nSpaceToAlign += 1;
			}
			// For example, wide "ab" is 4 bytes plus 2 terminator bytes, which makes 6, so 2 more
			// zero bytes bring it to 8, equal to Size.
			if ((arst.Length + nSpaceToAlign) % 4 != 0)
			{
				nSpaceToAlign += 4 - ((arst.Length + nSpaceToAlign) % 4);
			}
			for (int i = 0; i < nSpaceToAlign; i++)
			{
				bw.Write((byte)0);
			}
		}
	}
	#endregion
}
