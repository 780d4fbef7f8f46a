/*
 * Interleaves disassembly with generated source lines. It asks a DisassemblerController for the
 * instructions of a compiled unit and hands out code-line blocks for the prolog, each source
 * position and the epilog. DetermineDisassembly must run first, since every write method reads the
 * results it stores. Each write call starts a fresh STWriterHelper and returns only that call's
 * lines. The writer remembers which addresses and positions it has already emitted, so each
 * position's instructions appear once and instructions left out between positions are inserted in
 * address order before the next block.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.DetailViews;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
    internal class DisassemblerWriter
    {
        private STWriterHelper _stwriter = new STWriterHelper();
        /// <summary>
        /// When bShowDisassembly is false the write methods return empty lists, though
        /// DetermineDisassembly still runs the controller and sets DisassemblyExists.
        /// </summary>
        internal DisassemblerWriter(ICompiledPOU cpou, ICodeBytesOnlyDisassembler disassembler, bool bShowDisassembly)
        {
            _disassembler = disassembler;
            _bIncludeDisassembly = bShowDisassembly;
            _disassember_controller = new DisassemblerController(cpou, disassembler);
            _htDisassemblyPositionCombination = new Dictionary<long, List<InstructionEntry>>();
            _htDisassemblyPosition = new Dictionary<long, List<InstructionEntry>>();
            _htStatementsWithInstructionOffsets = new Dictionary<int, int>();
            _writtenPositionCombinations = new List<long>();
            _writtenPositions = new List<long>();
            _writtenInstructions = new List<uint>();
            _writtenMissedInstructions = new List<uint>();
        }
        /// <summary>
        /// Stops with DisassemblyExists false when no instructions were produced. Otherwise, with
        /// disassembly shown, it indexes each position's list both by PositionCombination and by
        /// Position, keeping the first list met for any key.
        /// </summary>
        internal void DetermineDisassembly()
        {
            if (_disassember_controller != null)
            {
                _disassemblerResults = _disassember_controller.Disassemble();
                Dictionary<ISourcePosition, List<InstructionEntry>> htPositionInstructions = _disassemblerResults.PositionInstruction;
                if (_disassemblerResults.Instructions == null || _disassemblerResults.Instructions.Count == 0)
                {
                    _bDisassemblyExists = false;
                    return;
                }
                _bDisassemblyExists = true;
                if (_bIncludeDisassembly)
                {
                    foreach (KeyValuePair<ISourcePosition, List<InstructionEntry>> entry in htPositionInstructions)
                    {
                        if (!_htDisassemblyPositionCombination.ContainsKey(entry.Key.PositionCombination))
                        {
                            _htDisassemblyPositionCombination.Add(entry.Key.PositionCombination, entry.Value);
                        }
                        if (!_htDisassemblyPosition.ContainsKey(entry.Key.Position))
                        {
                            _htDisassemblyPosition.Add(entry.Key.Position, entry.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks the position up by PositionCombination first and falls back to Position, emitting
        /// each key's instructions at most once. Gap instructions are written before the list's own
        /// entries, and the list is recorded as written only afterwards, because the gap routine
        /// uses the written count as an index. The list must hold at least one entry.
        /// </summary>
        internal List<STCodeLine> WriteFromPosition(ISourcePosition position, int iCurrentLineCount)
        {
            _stwriter = new STWriterHelper();
            if (_bIncludeDisassembly && position != null)
            {
                if (_htDisassemblyPositionCombination.ContainsKey(position.PositionCombination))
                {
                    if (!_writtenPositionCombinations.Contains(position.PositionCombination))
                    {
                        List<InstructionEntry> InstructionList = null;
                        if (_htDisassemblyPositionCombination.TryGetValue(position.PositionCombination, out InstructionList))
                        {
                            // Marks both keys as written so the fallback lookup cannot emit the
                            // same block again.
                            _writtenPositionCombinations.Add(position.PositionCombination);
                            _writtenPositions.Add(position.Position);
                            WriteDisassemblyMissedInstructions(InstructionList[0]);
                            AddToWrittenInstructions(InstructionList);
                            InstructionList = RemoveDuplicateInstructions(InstructionList);
                            foreach (InstructionEntry ie in InstructionList)
                            {
                                _stwriter.AppendCodeLines(ie.Disassembly);
                                // Maps each address to the current line count, so all instructions
                                // of a block map to the same line; Dictionary.Add throws if an
                                // address is mapped twice.
                                _htStatementsWithInstructionOffsets.Add((int)ie.InstructionAddress, iCurrentLineCount);
                            }
                        }
                    }
                }
                else if (_htDisassemblyPosition.ContainsKey(position.Position))
                {
                    if (!_writtenPositions.Contains(position.Position))
                    {
                        List<InstructionEntry> InstructionList = null;
                        if (_htDisassemblyPosition.TryGetValue(position.Position, out InstructionList))
                        {
                            _writtenPositionCombinations.Add(position.PositionCombination);
                            _writtenPositions.Add(position.Position);
                            WriteDisassemblyMissedInstructions(InstructionList[0]);
                            AddToWrittenInstructions(InstructionList);
                            InstructionList = RemoveDuplicateInstructions(InstructionList);
                            
                            // This fallback branch records no line offsets in
                            // StatementsInstructionOffsets.
                            foreach (InstructionEntry ie in InstructionList)
                            {
                                _stwriter.AppendCodeLines(ie.Disassembly);
                            }
                        }
                    }
                }
            }
            return _stwriter.CodeLines;
        }
        /// <summary>
        /// Writes any gap instructions, then the whole prolog followed by a blank line, and records
        /// the prolog as written. Nothing is written when the prolog is null.
        /// </summary>
        internal List<STCodeLine> WriteDisassemblyStart()
        {
            _stwriter = new STWriterHelper();
            if (_bIncludeDisassembly)
            {
                if (_disassemblerResults.Prolog != null)
                {
                    WriteDisassemblyMissedInstructions(_disassemblerResults.Prolog[0]);
                    InstructionEntries.ListInstructionEntryToListSTCodeLine(RemoveDuplicateInstructions(_disassemblerResults.Prolog));
                    List<STCodeLine> Prologcodelines = InstructionEntries.ListInstructionEntryToListSTCodeLine(_disassemblerResults.Prolog);
                    _stwriter.AppendCodeLines(Prologcodelines);
                    _stwriter.NewLine();
                    AddToWrittenInstructions(_disassemblerResults.Prolog);
                }
            }
            return _stwriter.CodeLines;
        }
        /// <summary>
        /// Writes gap instructions, then the epilog minus any addresses already emitted as gap
        /// instructions, and records the full epilog as written.
        /// </summary>
        internal List<STCodeLine> WriteDisassemblyEnd()
        {
            _stwriter = new STWriterHelper();
            if (_bIncludeDisassembly)
            {
                if (_disassemblerResults.Epilog != null)
                {
                    WriteDisassemblyMissedInstructions(_disassemblerResults.Epilog[0]);
                    List<STCodeLine> Epilogcodelines = InstructionEntries.ListInstructionEntryToListSTCodeLine(RemoveDuplicateInstructions(_disassemblerResults.Epilog));
                    _stwriter.AppendCodeLines(Epilogcodelines);
                    AddToWrittenInstructions(_disassemblerResults.Epilog);
                }
            }
            return _stwriter.CodeLines;
        }
        /// <summary>
        /// Writes every instruction in list order with no gap handling or duplicate removal, and
        /// records them all as written.
        /// </summary>
        internal List<STCodeLine> WriteDisassemblyWhole()
        {
            _stwriter = new STWriterHelper();
            if (_bIncludeDisassembly)
            {
                if (_disassemblerResults.Instructions != null)
                {
                    List<STCodeLine> Instructionscodelines = InstructionEntries.ListInstructionEntryToListSTCodeLine(_disassemblerResults.Instructions);
                    _stwriter.AppendCodeLines(Instructionscodelines);
                    AddToWrittenInstructions(_disassemblerResults.Instructions);
                }
            }
            return _stwriter.CodeLines;
        }
        internal bool DisassemblyExists
        {
            get { return _bDisassemblyExists; }
        }

        /// <summary>
        /// Emits instructions that no source position claimed. The number of recorded addresses is
        /// taken as the index of the next unwritten entry in Instructions, and entries are written
        /// while their address is below currentIE's. For example, with Instructions at 0x10, 0x14,
        /// 0x18, 0x1C, only 0x10 recorded and currentIE at 0x1C, it writes 0x14 and 0x18 and then
        /// stops at index 3. Nothing happens before anything is written or once the count reaches
        /// the list length.
        /// </summary>
        private void WriteDisassemblyMissedInstructions(InstructionEntry currentIE)
        {
            uint nextInstructionAddress = currentIE.InstructionAddress;
            if (_writtenInstructions.Count != 0)
            {
                if (_writtenInstructions.Count >= _disassemblerResults.Instructions.Count)
                {
                }
                else
                {
                    uint loopinstructionAddress = _disassemblerResults.Instructions[_writtenInstructions.Count].InstructionAddress;
                    while (loopinstructionAddress < currentIE.InstructionAddress)
                    {
                        InstructionEntry ie = _disassemblerResults.Instructions[_writtenInstructions.Count];
                        _stwriter.AppendCodeLines(ie.Disassembly);
                        AddToWrittenInstructions(ie);
                        // Kept separately so RemoveDuplicateInstructions can drop these addresses
                        // from later blocks.
                        _writtenMissedInstructions.Add(loopinstructionAddress);
                        loopinstructionAddress = _disassemblerResults.Instructions[_writtenInstructions.Count].InstructionAddress;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the input list itself when no gap instructions were written; otherwise it
        /// returns a new list without the addresses written as gap instructions.
        /// </summary>
        private List<InstructionEntry> RemoveDuplicateInstructions(List<InstructionEntry> instructions)
        {
            List<InstructionEntry> noduplicates = new List<InstructionEntry>();
            if (_writtenMissedInstructions.Count != 0)
            {
                foreach (InstructionEntry ie in instructions)
                {
                    if (!_writtenMissedInstructions.Contains(ie.InstructionAddress))
                    {
                        noduplicates.Add(ie);
                    }
                }
            }
            else
            {
                noduplicates = instructions;
            }
            return noduplicates;
        }
        /// <summary>
        /// Reports whether the address was written as a gap instruction.
        /// </summary>
        private bool IsPrintedAlready(InstructionEntry instruction)//not in use
        {
            bool bprinted = false;
            if (_writtenMissedInstructions.Contains(instruction.InstructionAddress))
            {
                bprinted = true;
            }
            return bprinted;
        }

        private void AddToWrittenInstructions(List<InstructionEntry> instructions)
        {
            foreach (InstructionEntry ie in instructions)
            {
                _writtenInstructions.Add(ie.InstructionAddress);
            }
        }

        private void AddToWrittenInstructions(InstructionEntry instruction)
        {
            _writtenInstructions.Add(instruction.InstructionAddress);
        }

        private InstructionEntries _disassemblerResults;
        private Dictionary<long, List<InstructionEntry>> _htDisassemblyPositionCombination;
        private List<long> _writtenPositionCombinations;
        private Dictionary<long, List<InstructionEntry>> _htDisassemblyPosition;
        /// <summary>
        /// Keyed by instruction address cast to int, with the line count passed to
        /// WriteFromPosition as the value.
        /// </summary>
        private Dictionary<int, int> _htStatementsWithInstructionOffsets;
        private List<long> _writtenPositions;
        private bool _bIncludeDisassembly;
        /// <summary>
        /// Every address recorded as written, in recording order; its Count drives
        /// WriteDisassemblyMissedInstructions.
        /// </summary>
        private List<uint> _writtenInstructions;
        private List<uint> _writtenMissedInstructions;
        private bool _bDisassemblyExists;
        private DisassemblerController _disassember_controller;
        private ICodeBytesOnlyDisassembler _disassembler;

        internal Dictionary<int, int> StatementsInstructionOffsets
        {
            get { return _htStatementsWithInstructionOffsets; }
        }
    }
}
