/*
 * Turns branch placeholders in a compiled instruction list into concrete Cortex-M3 branches,
 * picking the smallest encoding that reaches each label. For every label, each usage index is
 * inspected: a placeholder becomes a 16-bit branch if IsShortBranchPossible allows, otherwise a
 * 32-bit one, and an existing 32-bit branch is shrunk to 16 bits once its distance fits. Distances
 * come from _code.GetDistance, so the sweep repeats until a full pass replaces nothing.
 * Placeholders still left afterwards are coded as combined branches. The static
 * ReplaceBranchInstructions is the entry point and builds a one-off instance holding the code and
 * the generator.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CodeCortexM3
{
    public class BranchInstructionReplacer
    {
        /// <summary>
        /// Supplies the instruction list, label table and distance computation; entries of its
        /// InstructionList are overwritten in place by index.
        /// </summary>
        private readonly IRiscCompiledCode2 _code;
        /// <summary>
        /// Generator used to encode 32-bit branches directly and 16-bit ones through its m_16Bit
        /// member.
        /// </summary>
        private readonly CodeCortexM3 _codeCortexM3;

        private BranchInstructionReplacer(IRiscCompiledCode2 code, CodeCortexM3 codeCortexM3)
        {
            _code = code;
            _codeCortexM3 = codeCortexM3;
        }

        public static void ReplaceBranchInstructions(IRiscCompiledCode2 code, CodeCortexM3 codeCortexM3)
        {
            BranchInstructionReplacer replacer = new BranchInstructionReplacer(code, codeCortexM3);
            replacer.ReplaceBranchInstructions();
        }

        private void ReplaceBranchInstructions()
        {
            IList<IRiscCompiledCodeEntry> instructions = _code.InstructionList;
            ICollection<IRiscLabel> labels = _code.LabelTable.Values;
            ReplaceBranchPlaceholderInstructions(labels, instructions);
            CodeCombinedBranches(labels, instructions);
        }

        private void ReplaceBranchPlaceholderInstructions(ICollection<IRiscLabel> values, IList<IRiscCompiledCodeEntry> alCompiledEntries)
        {
            // Entries only ever shrink in this loop (placeholder to 16 or 32 bit, 32 to 16 bit),
            // and a 32-bit branch that stays 32-bit does not set bChanged, so each pass either
            // replaces something or ends the loop.
            bool bChanged;
            do
            {
                bChanged = false;
                foreach (IRiscLabel label in values)
                {
                    int[] usages = label.Usages;
                    int nLabelIndex = label.InstructionIndex;
                    foreach (int nUsage in usages)
                    {
                        ICortexCompiledCodeEntry entry = alCompiledEntries[nUsage] as ICortexCompiledCodeEntry;
                        BranchPlaceholderInstruction placeholder = entry as BranchPlaceholderInstruction;
                        // An unconditional placeholder always becomes a branch here, since
                        // Is32BitBranchPossible never rejects AL; a conditional one beyond both
                        // ranges stays a placeholder for the combined pass.
                        if (placeholder != null)
                        {
                            int nDistance = _code.GetDistance(nLabelIndex, nUsage);
                            Condition cond = placeholder.Condition;
                            bool bReplaced = ReplaceWithShortBranch(cond, nDistance, placeholder.Breakpoint, alCompiledEntries, nUsage);
                            bChanged = bReplaced | bChanged;
                            if (!bReplaced)
                                bChanged = ReplaceWith32BitBranch(cond, nDistance, placeholder.Breakpoint, alCompiledEntries, nUsage) | bChanged;
                        }
                        else
                        {
                            BranchInstruction32 branch32 = entry as BranchInstruction32;
                            if (branch32 != null)
                            {
                                int nDistance = _code.GetDistance(nLabelIndex, nUsage);
                                Condition cond = branch32.GetCondition();
                                bChanged = ReplaceWithShortBranch(cond, nDistance, branch32.Breakpoint, alCompiledEntries, nUsage) | bChanged
                                    | bChanged;
                            }
                        }
                    }
                }
            } while (bChanged);
            // By the rule above, the placeholders left at this point are conditional ones that no
            // single branch reaches.
            CodeCombinedBranches(values, alCompiledEntries);
        }

        private void CodeCombinedBranches(ICollection<IRiscLabel> values, IList<IRiscCompiledCodeEntry> alCompiledEntries)
        {
            foreach (IRiscLabel label in values)
            {
                int[] usages = label.Usages;
                int nLabelIndex = label.InstructionIndex;
                foreach (int nUsage in usages)
                {
                    BranchPlaceholderInstruction placeholder = (alCompiledEntries[nUsage] as ICortexCompiledCodeEntry) as BranchPlaceholderInstruction;
                    if (placeholder != null)
                    {
                        int nDistance = _code.GetDistance(nLabelIndex, nUsage);
                        Condition cond = placeholder.Condition;
                        CodeCombinedBranch(cond, nDistance, placeholder.Breakpoint, alCompiledEntries, nUsage);
                    }
                }
            }
        }

        /// <summary>
        /// Codes a far conditional branch as two parts: a 16-bit branch on the negated condition,
        /// whose distance is the 32-bit branch's CodeSize so that it skips that branch, and an
        /// unconditional 32-bit branch over nDistance, used when cond holds. The breakpoint is
        /// attached to the 16-bit part only.
        /// </summary>
        private void CodeCombinedBranch(Condition cond, int nDistance, IBreakpoint bp, IList<IRiscCompiledCodeEntry> alCompiledEntries, int nInstructionIndex)
        {
            BranchInstruction32 branch32 = new BranchInstruction32(_codeCortexM3.MakeBranchInstruction(Condition.AL, nDistance, false), Condition.AL);
            BranchInstruction16 branch16 = new BranchInstruction16(_codeCortexM3.m_16Bit.MakeBranchInstruction(CodeCortexM3.NegateCondition(cond), (int)branch32.CodeSize), cond) { Breakpoint = bp };
            alCompiledEntries[nInstructionIndex] = new CombinedBranchInstruction(branch16, branch32, cond);
        }

        /// <summary>
        /// If the distance fits the 16-bit range for cond, writes a BranchInstruction16 over the
        /// entry and returns true; otherwise it leaves the entry untouched and returns false.
        /// </summary>
        private bool ReplaceWithShortBranch(Condition cond, int nDistance, IBreakpoint bp, IList<IRiscCompiledCodeEntry> alCompiledEntries, int nInstructionIndex)
        {
            bool bReplaced = false;
            if (BranchInstructionHelper.IsShortBranchPossible(cond, nDistance))
            {
                BranchInstruction16 branch = new BranchInstruction16(_codeCortexM3.m_16Bit.MakeBranchInstruction(cond, nDistance), cond) { Breakpoint = bp };
                alCompiledEntries[nInstructionIndex] = (IRiscCompiledCodeEntry)branch;
                bReplaced = true;
            }
            return bReplaced;
        }

        /// <summary>
        /// Same pattern for 32-bit branches; for AL the range check always passes, so the entry is
        /// always replaced.
        /// </summary>
        private bool ReplaceWith32BitBranch(Condition cond, int nDistance, IBreakpoint bp, IList<IRiscCompiledCodeEntry> alCompiledEntries, int nInstructionIndex)
        {
            bool bReplaced = false;
            if (BranchInstructionHelper.Is32BitBranchPossible(cond, nDistance))
            {
                BranchInstruction32 branch = new BranchInstruction32(_codeCortexM3.MakeBranchInstruction(cond, nDistance, false), cond) { Breakpoint = bp };
                alCompiledEntries[nInstructionIndex] = branch;
                bReplaced = true;
            }
            return bReplaced;
        }
    }
}
