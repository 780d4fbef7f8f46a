/*
 * Holds the result of a disassembly run: a flat list of instructions, each pairing a code address
 * with its rendered code lines. It also keeps instruction lists per source position and separate
 * prolog and epilog lists. Callers add entries, sort them by address, and then read the lists back
 * for rendering.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
    internal class InstructionEntries
    {      
        internal InstructionEntries()
        {
            _instructions = new List<InstructionEntry>();
            _htPositionInstruction = new Dictionary<ISourcePosition, List<InstructionEntry>>();
        }      
        /// <summary>
        /// Flattens the code lines of every entry, in list order, into one new list.
        /// </summary>
        internal static List<STCodeLine> ListInstructionEntryToListSTCodeLine(List<InstructionEntry> instructions)
        {
            List<STCodeLine> codelines = new List<STCodeLine>();
            foreach (InstructionEntry ie in instructions)
            {
                STWriterHelper.ApppendCodeLines(codelines, ie.Disassembly);
            }
            return codelines;
        }
        /// <summary>
        /// Positions 0 and -1 are not recorded, and a position already present keeps its first
        /// list; later calls for it are ignored.
        /// </summary>
        internal void AddInstructionsToPosition(ISourcePosition sourcepos, List<InstructionEntry> instructions)
        {
            if (sourcepos.Position != 0 && sourcepos.Position != -1 && !_htPositionInstruction.ContainsKey(sourcepos))
            {
                _htPositionInstruction.Add(sourcepos, instructions);
            }
        }
        internal void AddInstruction(InstructionEntry instruction)
        {
            _instructions.Add(instruction);
        }
        /// <summary>
        /// Scans for the first adjacent pair whose addresses are not strictly increasing, and only
        /// then sorts the whole list in place by address. For example, 0x10, 0x14, 0x14 triggers a
        /// sort, while 0x10, 0x14, 0x18 is left untouched.
        /// </summary>
        internal void SortInstructions()
        {
            // This is the same list instance as _instructions, so the sort reorders the stored
            // list.
            List<InstructionEntry> listtosort = Instructions;

            for (int i = 0; i < listtosort.Count - 1; i++)//only sort if necessary
            {
                if(listtosort[i].InstructionAddress >= listtosort[i+1].InstructionAddress)
                {
                    listtosort.Sort((InstructionEntry x, InstructionEntry y) => { return x.InstructionAddress.CompareTo(y.InstructionAddress); } );
                    break;
                }
            }
        }

        private List<InstructionEntry> _instructions;
        private Dictionary<ISourcePosition, List<InstructionEntry>> _htPositionInstruction;

        private List<InstructionEntry> _prolog;
        private List<InstructionEntry> _epilog;

        internal List<InstructionEntry> Instructions
        {
            get { return _instructions; }
        }

        internal Dictionary<ISourcePosition, List<InstructionEntry>> PositionInstruction
        {
            get { return _htPositionInstruction; }
        }      

        internal List<InstructionEntry> Prolog
        {
            get { return _prolog; }
            set { _prolog = value; }
        }
        internal List<InstructionEntry> Epilog
        {
            get { return _epilog; }
            set { _epilog = value; }
        }
    }

    /// <summary>
    /// Pairs an instruction address with the code lines that render it; both are fixed at
    /// construction.
    /// </summary>
    internal class InstructionEntry
    {
        private uint _uiInstructionAddress;
        private List<STCodeLine> _codeLines;

        internal InstructionEntry(uint uiInstructionAddress, List<STCodeLine> stCodeLine)
        {
            _uiInstructionAddress = uiInstructionAddress;
            _codeLines = stCodeLine;
        }

        internal uint InstructionAddress
        {
            get { return _uiInstructionAddress; }
        }

        internal List<STCodeLine> Disassembly
        {
            get { return _codeLines; }
        }
    }   
}
