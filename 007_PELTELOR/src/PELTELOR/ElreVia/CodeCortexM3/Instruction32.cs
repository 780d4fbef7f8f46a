/////////////////////////////////////////////////////////////////////////
//
// Description: 
// Generates RiscStruct for Cortex-M3 
// 32 Bit instruction only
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
    /// One 32-bit instruction entry, optionally preceded by a 16-bit NOP so the instruction itself
    /// starts aligned; BranchInstruction32 derives from it.
    /// </summary>
    public class Instruction32 : ICortexCompiledCodeEntry
    {
        public static readonly uint INSTR32_CODESIZE = 4;

        protected UInt32 _uiInstruction;  
        
		ConstantTableEntry _cte = null;
        /// <summary>
        /// When true, CodeSize, WriteCode and Disassemble all include the two-byte padding.
        /// </summary>
        bool m_bAlign;

        /// <summary>
        /// Without the second argument no padding is added.
        /// </summary>
        public Instruction32(UInt32 uiInstruction, bool bAlign = false)
        {
            _uiInstruction = uiInstruction;
            m_bAlign = bAlign;
        }

        // ICortexCompiledCodeEntry
        public uint CodeSize
        {
            get
            {
                // code, alignment as nop16 in order to have a
                // aligned for this instruction 32
                if (m_bAlign)
                    return INSTR32_CODESIZE + 2;
                
                // Without padding the entry takes four bytes.
                return INSTR32_CODESIZE;
            }
        }
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            // If m_bAlign==true, we have added  code align as nop16 in order to have a
            // aligned instruction 32
            if (m_bAlign)
            { 
                bw.Write(CodeCortexM3.NOP16);
            }
            
            // The high half is written first, each half little-endian: 0x12345678 becomes the
            // bytes 34 12 78 56.
            UInt16 usWrite1 = (UInt16) (_uiInstruction >> 16);
            UInt16 usWrite2 = (UInt16) _uiInstruction;

            // ARM expects all 32 Bit instructions be stored as from high-order half.
            bw.Write(usWrite1);
            bw.Write(usWrite2);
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
        /// The next instruction starts after CodeSize, which includes any padding.
        /// </summary>
        public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            // The padding gets its own line at the start address, then the address moves on by 2
            // so the instruction line shows where the instruction really is.
            if (m_bAlign)
            {
                sb.AppendFormat("{0:X8}    {1:X4}:\t", uiStartAddress, CodeCortexM3.NOP16);
                Disassembler16.DisassembleInstruction(CodeCortexM3.NOP16, uiStartAddress, sb);
                sb.Append("\r\n");
                uiStartAddress += 2;
            }

            string stLabel = "  ";
            if (Breakpoint != null)
            {
                stLabel = "BP";
            }

			// Reassemble to original order, by concatentating low half-word and high half-word.
			UInt32 uiWordToPrint = (_uiInstruction >> 16);
			// Swaps the two halves for printing: 0x12345678 prints as 56781234.
			uiWordToPrint |= (_uiInstruction << 16);
            sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stLabel, uiWordToPrint);
        
            // The decoder gets the unswapped encoding and the address past any padding, and its
            // result is returned.
            return Disassembler32.DisassembleInstruction(_uiInstruction, uiStartAddress, sb);
        }

        public string ErrorMessage
        {
            get { return null; }
        }

        public UInt32 Instruction { get { return _uiInstruction; } set { _uiInstruction = value; } }
		
		public ConstantTableEntry cte
        {
            set { _cte = value; }
            get { return _cte; }
        }
        
        public virtual InstructionType InstrType
        {
           get { return InstructionType.NORMALINSTRUCTION32; }
        }
        /// <summary>
        /// Always true for this class.
        /// </summary>
        public bool UpToDate
        {
            get { return true; }
        }
        /// <summary>
        /// Changing Align after offsets were computed changes CodeSize by two bytes, so those
        /// offsets no longer match the written code.
        /// </summary>
        public bool Align
        {
            get { return m_bAlign; }
            set { m_bAlign = value; }
        }
    }
}
