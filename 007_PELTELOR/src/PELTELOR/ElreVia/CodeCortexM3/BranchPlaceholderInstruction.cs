/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
// 16 and 32 Bit instructions allowed
// This instruction is only a placeholder
//
/////////////////////////////////////////////////////////////////////////

using System.Diagnostics;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	/// <summary>
	/// Reserves the space of a branch whose final form is still open: it reports the same six-byte
	/// size (4 + 2) and the same InstrType as CombinedBranchInstruction, yet it carries no encoding
	/// of its own.
	/// </summary>
	public class BranchPlaceholderInstruction : ICortexCompiledCodeEntry
	{
        public BranchPlaceholderInstruction(Condition cond)
        {
            Condition = cond;
        }

        // ICortexCompiledCodeEntry
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            // Writing, label resolution, successors, disassembly, ErrorMessage and Code only
            // assert in debug builds, so this entry is expected to be gone before any of those
            // stages runs; in release builds they do nothing or return defaults.
            Debug.Assert(false, "Invalid branch placeholder instruction");
        }
        public bool IsInstruction()
        {
            return true;
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            Debug.Assert(false, "A label to a branch placeholder can't be resolved");
            // In release builds the label is simply reported as unresolved.
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            // A placeholder contributes no relocations.
            return;
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(false, "A placeholder branch instruction can't have a breakpoint successor");
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            Debug.Assert(false, "A placeholder branch instruction can't be disassembled");
            // Returns true despite the assert, so in release builds disassembly goes on with
            // nothing written for this entry.
            return true;
        }

        public uint CodeSize
        {
            // One 32-bit plus one 16-bit instruction: 4 + 2 = 6 bytes.
            get { return Instruction32.INSTR32_CODESIZE + Instruction16.INSTR16_CODESIZE; }
        }

        public IBreakpoint Breakpoint
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get
            {
                Debug.Assert(false, "A placeholder branch instruction can't provide error messages");
                return string.Empty;
            }
        }

        public InstructionType InstrType
        {
           get { return InstructionType.BRANCHINSTRUCTION48; }
        }

        /// <summary>
        /// Set only by the constructor and read-only from outside.
        /// </summary>
        public Condition Condition
        {
            get;
            private set;
        }

        public void Code(Condition cond, int nDistance)
        {
            Debug.Assert(false, "A placeholder branch instruction can't provide any code.");
        }

    } // class BranchPlaceholderInstruction
} // namespace CodeCortexM3
