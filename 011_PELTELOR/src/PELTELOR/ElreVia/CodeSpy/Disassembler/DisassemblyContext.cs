/*
 * Carries the inputs for decoding one instruction: the reader whose stream holds the code, the
 * byte offset to decode at, whether a breakpoint is set there, and the breakpoint list. Values are
 * fixed at construction. Code386Disassembler seeks to Offset and prefixes breakpoint lines with
 * "BP".
 */
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
    public class DisassemblyContext
    {
        public DisassemblyContext(BinaryReader binreader, uint uiOffset, bool bIsBreakpoint, IBreakpointList2 bplist)
        {
            _binreader = binreader;
            _uiOffset = uiOffset;
            _bIsBreakpoint = bIsBreakpoint;
            _bplist = bplist;
        }

        public BinaryReader BinaryReader { 
            get { return _binreader; }
        }

        public uint Offset
        {
            get { return _uiOffset; }
        }

        public bool IsBreakpoint
        {
            get { return _bIsBreakpoint; }
        }

        public IBreakpointList2 BreakpointList
        {
            get { return _bplist; }
        }
        BinaryReader _binreader;
        uint _uiOffset;
        bool _bIsBreakpoint;
        IBreakpointList2 _bplist;
    }
}
