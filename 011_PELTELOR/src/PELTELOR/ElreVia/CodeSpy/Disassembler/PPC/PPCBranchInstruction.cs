/*
 * Represents a branch whose displacement is patched in once its target distance is known. It is
 * built with a condition register and JumpIfFalse, or with an operator and APUCompare, or with
 * neither for an unconditional jump. SetInstructions supplies the machine words and ResolveLabel
 * later stores the distance and patches it in. AddBreakpointSuccessors depends on that stored
 * distance, so ResolveLabel must run first.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
	internal class PPCBranchInstruction : IRiscCompiledCodeEntry
	{
		CodePPC.PPCInstructionEntry[] m_Instructions;
		IRegister m_RegCondition;
		Boolean m_bJumpIfFalse;
		Operator m_opCondition;
		Boolean m_bLongBranch;
		Int32 m_nDistance;
		Boolean m_bAPUCompare;
		IBreakpoint m_Breakpoint = null;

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

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			for (int i = 0; i < m_Instructions.Length; i++)
				m_Instructions[i].WriteCode(bw, BackEnd);
		}

		public UInt32 CodeSize
		{
			get
			{
				// Until SetInstructions is called, the size is reported as 8 bytes.
				if (m_Instructions == null)
					return 8;

				UInt32 uiSize = 0;
				for (int i = 0; i < m_Instructions.Length; i++)
					uiSize += m_Instructions[i].CodeSize;
				return uiSize;
			}
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		public bool Disassemble(UInt32 uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// The branch's breakpoint is assigned to the first word so the listing marks it there;
			// words are separated by line breaks, with none after the last word.
			m_Instructions[0].Breakpoint = Breakpoint;
			for (int i = 0; i < m_Instructions.Length; i++)
			{
				if (!m_Instructions[i].Disassemble(uiStartAddress, sb, BackEnd))
					return false;
				if (i != m_Instructions.Length - 1)
					sb.Append("\r\n");
				uiStartAddress += m_Instructions[i].CodeSize;
			}
			return true;
		}

		#region IRiscBranchTableEntry Member


		public void AddRelocations(IRiscRelocationList rl, Int32 nCurrentOffset)
		{}

		/// <summary>
		/// The distance counts from the end of this entry. The fall-through successor is
		/// nCurrentOffset+CodeSize and is skipped for unconditional branches; the target successor
		/// adds m_nDistance to that.
		/// </summary>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			if (!Unconditional)
				Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance + (int)CodeSize);
		}

		#endregion
		#region IBranchTableEntry Member


		public IBreakpoint Breakpoint
		{
			get { return m_Breakpoint; }
			set { m_Breakpoint = value; }
		}

		/// <summary>
		/// nDistance is in bytes from the end of the entry and must be a multiple of 4. It becomes
		/// a word count plus one, because in every form the patched word starts one word before
		/// that end. Example: with 8 on a single word at A, the target is A+12 and the stored value
		/// is 8/4+1=3. Unconditional and long forms use InsertBits(…, 6, 24), the long form
		/// patching its second word. The short conditional form uses (16, 14) and asserts that the
		/// byte distance lies in -32768..32767.
		/// </summary>
		public bool ResolveLabel(int nDistance, String stLabel, IRiscBackEnd BackEnd)
		{
			BackEnd.Assert(nDistance % 4 == 0, "Jump to unaligned address");
			m_nDistance = nDistance;
			CodePPC.PPC ppc = BackEnd as CodePPC.PPC;
			Boolean outsideRange = false;
			if (nDistance > (1 << 15) - 1 || nDistance < -(1 << 15))
			{
				outsideRange = true;
			}
			nDistance = (nDistance / 4) + 1;
			if (Unconditional)
			{
				BackEnd.Assert(m_Instructions.Length == 1, "Invalid branch");
				UInt32 uiInstruction = m_Instructions[0].Instruction;
				uiInstruction = ppc.InsertBits(uiInstruction, (UInt32)nDistance, 6, 24);
				m_Instructions[0].Instruction = uiInstruction;
			}
			else if (LongBranch)
			{
				BackEnd.Assert(m_Instructions.Length == 2, "Invalid branch");
				UInt32 uiInstruction = m_Instructions[1].Instruction;
				uiInstruction = ppc.InsertBits(uiInstruction, (UInt32)nDistance, 6, 24);
				m_Instructions[1].Instruction = uiInstruction;
			}
			else
			{
				BackEnd.Assert(m_Instructions.Length == 1, "Invalid branch");
				BackEnd.Assert(!outsideRange, "Jump distance to big");
				UInt32 uiInstruction = m_Instructions[0].Instruction;
				uiInstruction = ppc.InsertBits(uiInstruction, (UInt32)nDistance, 16, 14);
				m_Instructions[0].Instruction = uiInstruction;
			}

			return true;
		}
		#endregion

		public void SetInstructions(CodePPC.PPCInstructionEntry[] instructions)
		{
			m_Instructions = instructions;
		}

		public IRegister RegCondition
		{
			get { return m_RegCondition; }
		}

		public bool JumpIfFalse
		{
			get { return m_bJumpIfFalse; }
		}

		public Operator OpCondition
		{
			get { return m_opCondition; }
		}

		public Boolean APUCompare
		{
			get { return m_bAPUCompare; }
		}

		public bool LongBranch
		{
			get { return m_bLongBranch; }
			set { m_bLongBranch = value; }
		}
		
		/// <summary>
		/// A branch counts as unconditional when it has no condition register and the operator is
		/// noop.
		/// </summary>
		public bool Unconditional
		{
			get { return RegCondition == null && OpCondition == Operator.noop; }
		}
	}
}
