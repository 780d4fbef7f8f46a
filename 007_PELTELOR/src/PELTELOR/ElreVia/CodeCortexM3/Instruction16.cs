/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
// 16 Bit instruction only
//
/////////////////////////////////////////////////////////////////////////

using System;
using System.Diagnostics;
using System.Text;
using System.IO;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    /// <summary>
    /// One 16-bit instruction entry; BranchInstruction16 derives from it and overrides
    /// ResolveLabel, AddBreakpointSuccessors and InstrType.
    /// </summary>
    public class Instruction16 : ICortexCompiledCodeEntry
    {
        /// <summary>
        /// Size in bytes of every entry of this class.
        /// </summary>
        public static readonly uint INSTR16_CODESIZE = 2;

        /// <summary>
        /// Protected so a subclass can replace the encoding once a label distance is known.
        /// </summary>
        protected UInt16 _usInstruction;  
        
		ConstantTableEntry _cte = null;

        public Instruction16(UInt16 usInstruction)
        {
            _usInstruction = usInstruction;
        }

        // ICortexCompiledCodeEntry
        public uint CodeSize
        {
            get { return INSTR16_CODESIZE; }
        }
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            // BinaryWriter writes the UInt16 little-endian, low byte first.
            bw.Write(_usInstruction);
        }
        public bool IsInstruction()
        {
            return true;
        }

        IBreakpoint m_Breakpoint = null;
        public PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint Breakpoint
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
        /// <summary>
        /// A plain instruction refers to no label, so resolution reports false.
        /// </summary>
        public virtual bool ResolveLabel(int nDistance, string stLabel, PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd BackEnd)
        {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            return;
        }

        /// <summary>
        /// By default the only successor is the next instruction; with no breakpoint set, release
        /// builds throw NullReferenceException here.
        /// </summary>
        public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

        /// <summary>
        /// Writes the address as eight hex digits, BP when a breakpoint is attached (two spaces
        /// otherwise) and the encoding as four hex digits, then appends the decoder text and
        /// returns the decoder's result.
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            string stLabel = "  ";
            if (Breakpoint != null)
            {
                stLabel = "BP";
            }
            sb.AppendFormat("{0:X8} {1} {2:X4}:    \t", uiStartAddress, stLabel, _usInstruction);
                        
            return Disassembler16.DisassembleInstruction(_usInstruction, uiStartAddress, sb);
        }

        public string ErrorMessage
        {
            // null means this entry has no error to report.
            get { return null; }
        }

        public UInt16 Instruction { get { return _usInstruction; } set { _usInstruction = value; } }
		
        public virtual InstructionType InstrType
        {
           get { return InstructionType.NORMALINSTRUCTION16; }
        }
		
		/// <summary>
		/// Only stored and returned; nothing else here reads it.
		/// </summary>
		public ConstantTableEntry cte
        {
            set { _cte = value; }
            get { return _cte; }
        }
    }
}
