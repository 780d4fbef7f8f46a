/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
//
// 16 Bit B(EQ) instruction
//
// Distance computing can only be made after address calculation
//
/////////////////////////////////////////////////////////////////////////


using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	public class BranchInstruction16 : Instruction16
    {
        public BranchInstruction16(UInt16 usInstruction, Condition condition)
            : base (usInstruction)
        {
            _condition = condition;
        }

        /// <summary>
        /// The short conditional and short unconditional forms have different ranges, and
        /// IsShortBranchPossible checks the one that fits the condition.
        /// </summary>
        public override bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {

            // condition is based on the instruction (t2_bcc_(16)), here called locally
            if (!BranchInstructionHelper.IsShortBranchPossible(_condition, nDistance))
                return false;

            _nDistance = nDistance;
            CodeCortexM3 cc = (CodeCortexM3)BackEnd;
            _usInstruction = cc.m_16Bit.MakeBranchInstruction(_condition, _nDistance);

            return true;
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");

            if ( IsConditional() )
            {
                Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
            }
            // Incremental PC counter (r15) points to current instruction + 4,
            // so we have to round up 
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + _nDistance + 2);
        }

        private bool IsConditional()
        {
            if (_condition == Condition.AL)
                return false;

            return true; 
        }

        int _nDistance = Int32.MinValue;
        Condition _condition = Condition.AL;

		public override InstructionType InstrType
        {
            get { return InstructionType.BRANCHINSTRUCTION16; }
        }
    }
}
