using System.IO;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
	/// <summary>
	/// The class manages the 16 and 32Bit branches
	/// </summary>
	public class VLEBranchInstruction : IRiscCompiledCodeEntry
	{
		#region IRiscCompiledCodeEntry Members

		/// <summary>
		/// unconditional jump
		/// </summary>
		public VLEBranchInstruction()
		{
		}

		/// <summary>
		/// Conditional jump
		/// </summary>
		/// <param name="opCondition">CU jump condition</param>
		public VLEBranchInstruction(Operator opCondition, bool bAPUCompare)
		{
			m_opCondition = opCondition;
			m_bAPUCompare = bAPUCompare;
		}

		public bool IsInstruction()
		{
			return true;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// Requires Code to have been called first; before that no instructions exist.
			m_Instructions.WriteCode(bw, BackEnd);
		}

		public uint CodeSize
		{
			get
			{
				// Before Code runs, the largest form is assumed so layout does not underestimate:
				// 2-byte skip plus 4-byte jump is 6.
				if (m_Instructions == null)
					return 6;	// Should be the size of the longest instruction (long conditional jump)
				return m_Instructions.CodeSize;
			}
		}

		public string ErrorMessage
		{
			get { return null; }
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			// Like WriteCode, only valid after Code has built the instructions.
			return m_Instructions.Disassemble(uiStartAddress, sb, BackEnd);
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// A jump should not be relocated
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			// If we add the successor for 'no jump' we don't want to add it to an unconditional jump
			if (!Unconditional)
				Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
			// Adds the taken target as the offset plus the stored byte distance plus the branch
			// size.
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance + (int)CodeSize);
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
			// Always claims the label; the distance itself is handled by Code.
			return true;
		} 

		/// <summary>
		/// Rebuilds the branch for a byte distance and returns true when its size changed, so the
		/// caller can lay out again until sizes settle.
		/// </summary>
		public bool Code(int nDistance, IRiscBackEnd BackEnd)
		{
			uint uiBefore = CodeSize;
			if (m_Instructions == null)
			{
				m_Instructions = new MultipleInstructionEntry();
			}
			// Emptied each call so a re-encode replaces the previous instructions instead of
			// appending.
			m_Instructions.Clear();
			BackEnd.Assert((nDistance & 1) == 0, "Jump to unaligned address");
			m_nDistance = nDistance;
			PPC be = BackEnd as PPC;
			// The encoded displacement counts halfwords; e.g. a byte distance of -200 is encoded
			// as -100.
			nDistance /= 2;
			if (Unconditional)
			{
				// Short form only when the halfword displacement fits in a signed byte: -128..127,
				// i.e. -256..254 bytes.
				if (be.FitsInSignedByte(nDistance))
				{
					ushort usInstruction = be.InsertBitsShort(0, 232, 0, 8);
					usInstruction = be.InsertBitsShort(usInstruction, (uint)nDistance, 8, 8);
					m_Instructions.Add(new VLE16InstructionEntry(usInstruction));
				}
				else
				{
					// Otherwise the 24-bit field must hold it; larger distances are reported as
					// errors.
					be.Assert(be.FitsInSigned24((uint)nDistance), "Jump distance too long");
					uint uiInstruction = be.InsertBits(0, 60, 0, 7);
					uiInstruction = be.InsertBits(uiInstruction, (uint)nDistance, 7, 24);
					m_Instructions.Add(new VLE32InstructionEntry(uiInstruction));
				}
			}
			else if (be.FitsInSignedByte(nDistance))
			{
				byte ccCondBit = 0;
				byte ccCondEntry = 0;
				be.TranslateCondition(m_opCondition, m_bAPUCompare, out ccCondBit, out ccCondEntry);
				ushort usInstruction = be.InsertBitsShort(0, 28, 0, 5);
				usInstruction = be.InsertBitsShort(usInstruction, ccCondBit, 5, 1);
				usInstruction = be.InsertBitsShort(usInstruction, ccCondEntry, 6, 2);
				usInstruction = be.InsertBitsShort(usInstruction, (uint)nDistance, 8, 8);
				m_Instructions.Add(new VLE16InstructionEntry(usInstruction));
			}
			else if (be.FitsInSigned15((uint)nDistance))
			{
				byte ccCondBit = 0;
				byte ccCondEntry = 0;
				be.TranslateCondition(m_opCondition, m_bAPUCompare, out ccCondBit, out ccCondEntry);
				uint uiInstruction = be.InsertBits(0, 488u, 0, 10);
				uiInstruction = be.InsertBits(uiInstruction, ccCondBit, 10, 2);
				uiInstruction = be.InsertBits(uiInstruction, ccCondEntry, 12, 4);
				uiInstruction = be.InsertBits(uiInstruction, (uint)nDistance, 16, 15);
				m_Instructions.Add(new VLE32InstructionEntry(uiInstruction));
			}
			else
			{
				/// In theory the 15-bit version should allow a 16KB range. However, it does not work on a sample project.
				/// With the 24-bit version we would have the range we need
				be.Assert(be.FitsInSigned24((uint)nDistance), "Jump distance too long");
				// A jump on more 15 bit needed => Build jump over jump sequence
				byte ccCondBit = 0;
				byte ccCondEntry = 0;
				// The condition is negated: when it holds, the short branch skips over the
				// following long jump.
				be.TranslateCondition(be.Adapter.NegateCondition(m_opCondition), m_bAPUCompare, out ccCondBit, out ccCondEntry);
				ushort usInstruction = be.InsertBitsShort(0, 28, 0, 5);
				usInstruction = be.InsertBitsShort(usInstruction, ccCondBit, 5, 1);
				usInstruction = be.InsertBitsShort(usInstruction, ccCondEntry, 6, 2);
				// Skip displacement of 3 halfwords is 6 bytes.
				usInstruction = be.InsertBitsShort(usInstruction, 3, 8, 8);
				m_Instructions.Add(new VLE16InstructionEntry(usInstruction));

				// The long jump starts one halfword after the branch, so its displacement is one
				// halfword shorter.
				uint uiInstruction = be.InsertBits(0, 60, 0, 7);
				uiInstruction = be.InsertBits(uiInstruction, (uint)(nDistance - 1), 7, 24);
				m_Instructions.Add(new VLE32InstructionEntry(uiInstruction));
			}
			// A changed size shifts later offsets, so every distance must be recomputed.
			return uiBefore != CodeSize;
		}

		#endregion

		public Operator OpCondition
		{
			get
			{
				return m_opCondition;
			}
		}

		public bool Unconditional
		{
			get
			{
				// Operator.NONE marks the unconditional case; the parameterless constructor leaves
				// it at its default.
				return OpCondition == Operator.NONE;
			}
		}

		MultipleInstructionEntry m_Instructions;
		IBreakpoint m_Breakpoint;
		Operator m_opCondition;
		int m_nDistance = 0;
		bool m_bAPUCompare = false;
	}
}
