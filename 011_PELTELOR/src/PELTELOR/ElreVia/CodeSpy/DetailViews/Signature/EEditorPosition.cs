using System;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Enumeration of sub-positions to which errors or (in)valid object states can relate.
    /// </summary>
    [Flags()]

    public enum EEditorPosition
    {
        /// <summary>Value for "undefined"</summary>
        Undefined                   = 0,

        /// <summary>
        /// Flag values that can be combined. Each member is a distinct bit, for example
        /// STDetailSize | STDetailCRC equals 48, so one value can mark several sections.
        /// </summary>
        LanguageModel               = 1,
        VirtualFunctionTable        = 2,
        VirtualFunctionTableLocation= 4,
        Breakpoints                 = 8,
        STDetailSize                = 16,
        STDetailCRC                 = 32,
        STDetailLocation            = 64,
        STDetailID                  = 128,
        STDetailLibrary             = 256,
        STDetailDisassembly         = 512,
        ControlFlowGraph            = 1024
    }
}
