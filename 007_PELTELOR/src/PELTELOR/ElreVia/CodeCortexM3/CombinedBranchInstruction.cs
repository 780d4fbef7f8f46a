/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
// 16 and 32 Bit instructions allowed
// This instruction combines a 16 bit conditional branch
// and a 32 bit unconditional branch to an instruction
// which supports a wider range of target addresses.
//
/////////////////////////////////////////////////////////////////////////

using System;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    /// <summary>
    /// A conditional 16-bit branch followed by a 32-bit unconditional branch, giving a conditional
    /// jump with the range of the long branch.
    /// </summary>
    public class CombinedBranchInstruction : ICortexCompiledCodeEntry
    {
        private readonly BranchInstruction16 _conditionalBranch;
        private readonly BranchInstruction32 _unconditionalBranch;

        public CombinedBranchInstruction(BranchInstruction16 conditionalBranch, BranchInstruction32 unconditionalBranch, Condition cond)
        {
            if (conditionalBranch == null)
                throw new ArgumentNullException("conditionalBranch");
            if (unconditionalBranch == null)
                throw new ArgumentNullException("unconditionalBranch");

            Condition = cond;
            _conditionalBranch = conditionalBranch;
            _unconditionalBranch = unconditionalBranch;
        }

        // ICortexCompiledCodeEntry
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {   
            _conditionalBranch.WriteCode(bw,BackEnd);
            _unconditionalBranch.WriteCode(bw,BackEnd);
        }

        public bool IsInstruction()
        {
            return true;
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {   
            // Only the 32-bit branch gets the target distance; the 16-bit part keeps whatever
            // encoding it was built with.
            return _unconditionalBranch.ResolveLabel(nDistance,stLabel,BackEnd);
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            return;
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            // When the condition fails the 16-bit branch skips the 32-bit one, so execution goes
            // on after the pair; else the 32-bit branch jumps by its distance from the pair's end.
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize + _unconditionalBranch.GetDistance());
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            if (!_conditionalBranch.Disassemble(uiStartAddress, sb, BackEnd))
               return false;
            // Both parts are printed at uiStartAddress, so the second line shows the address of
            // the first.
            if (!_unconditionalBranch.Disassemble(uiStartAddress, sb, BackEnd))
                return false;

            return true;
        }
        
        public uint CodeSize { get { return _conditionalBranch.CodeSize + _unconditionalBranch.CodeSize; } }
        public IBreakpoint Breakpoint
        {
            // Stored on the 16-bit part, the first instruction of the pair.
            get { return _conditionalBranch.Breakpoint; }
            set {_conditionalBranch.Breakpoint = value;}
        }

        public string ErrorMessage
        {
            get { return _conditionalBranch.ErrorMessage; }
        }

        public InstructionType InstrType
        {
           get { return InstructionType.BRANCHINSTRUCTION48; }
        }

        public Condition Condition
        {
            get;
            private set;
        }
    }
}
