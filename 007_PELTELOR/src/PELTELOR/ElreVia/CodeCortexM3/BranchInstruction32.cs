/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
//
// 32 Bit B(EQ) instruction
//
// Distance computing can only be made after address calculation
//
/////////////////////////////////////////////////////////////////////////

using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    /// <summary>
    /// A 32-bit branch entry that starts from a placeholder encoding and gets its real encoding
    /// only in ResolveLabel; the base is built without alignment padding, so CodeSize is four
    /// bytes.
    /// </summary>
    public class BranchInstruction32 : Instruction32
    {
        public BranchInstruction32(UInt32 uiInstruction, Condition condition)
            : base (uiInstruction, false)
        {
            _condition = condition;
        }

        /// <summary>
        /// Checks the distance against the unconditional range when the condition is AL and against
        /// the conditional range otherwise; on false neither the distance nor the encoding changes,
        /// so the caller can fall back to another branch form.
        /// </summary>
        public override bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {         
            if (!IsConditional())
            {
                if (BranchInstructionHelper.OutOfRangeOfBranch(nDistance))
                    return false;
            }
            else if (BranchInstructionHelper.OutOfRangeOfConditionalBranch(nDistance))
                return false;

            // The stored distance is later read by AddBreakpointSuccessors and by GetDistance.
            _nDistance = nDistance;
            CodeCortexM3 cc = (CodeCortexM3) BackEnd;
            // The back end builds the whole encoding from condition and distance; the cast throws
            // InvalidCastException if BackEnd is any other IRiscBackEnd implementation.
            _uiInstruction = cc.MakeBranchInstruction(_condition, _nDistance, false);

            return true;
        }

        public override void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");

            // Only a conditional instruction has two successors.

            if (IsConditional())
            {
                // The fall-through successor is the instruction right after this one.
                Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
            }
            // The distance counts from the end of the instruction, as in the 16-bit branch; before
            // resolution it is Int32.MinValue.
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + _nDistance + (int)CodeSize);
        }

        public Condition GetCondition()
        {
            return _condition;
        }

        public int GetDistance()
        {
            return _nDistance;
        }

        /// <summary>
        /// Any condition other than AL counts as conditional, which picks the conditional range
        /// check and adds the fall-through successor.
        /// </summary>
        public bool IsConditional()
        {
            if (_condition == Condition.AL)
                return false;
            
            return true; 
        }

        /// <summary>
        /// Int32.MinValue marks a distance that has not been resolved yet.
        /// </summary>
        int _nDistance = Int32.MinValue;
        Condition _condition = Condition.AL;

        public override InstructionType InstrType
        {
            get { return InstructionType.BRANCHINSTRUCTION32; }
        }

    }
}
