/////////////////////////////////////////////////////////////////////
//
// Description:
//
// Jump table are 'TypeClass' distinct by sizeInBits in this implementation.
// Only 4 byte jumps currently used.
//
/////////////////////////////////////////////////////////////////////
using System;

using System.Diagnostics;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.CodeCortexM3
{
	/// <summary>
	/// A table of 32-bit offsets with one slot per case value from Start to End inclusive; AddLabel
	/// ties a slot to a label and ResolveLabel fills every slot that uses that label.
	/// </summary>
	public class JumpTable : IRiscJumpTable, ICortexCompiledCodeEntry
    {
        long m_lStart;
        long m_lEnd;
        string[] m_arLabels;
        int[] m_arOffsets;
        TypeClass m_tc = TypeClass.None;
        
        public JumpTable(TypeClass tc, long lStart, long lEnd)
        {
            m_tc = tc;
            m_lStart = lStart;
            m_lEnd = lEnd;
            // Both arrays hold End - Start + 1 slots indexed by value - Start, e.g. 3..7 gives
            // five slots; a slot never given a label keeps a null label and offset 0.
            m_arLabels = new string[m_lEnd - m_lStart + 1];
            m_arOffsets = new int[m_lEnd - m_lStart + 1];
        }

        // ICortexCompiledCodeEntry
        public bool IsInstruction()
        {
            // Table data, not an instruction.
            return false;
        }
        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {

            for(int i = 0; i < m_arOffsets.Length; ++i)
            {
                  // Each offset is written as a four-byte little-endian Int32.
                  bw.Write(m_arOffsets[i]);

            }
        }
        public uint CodeSize
        {
            // Four bytes per slot: five slots take 20 bytes.
            get { return (uint)(Length * 4); }
        }

        public string ErrorMessage
        {
            get { return null ; }
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            return;
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(false, "No breakpoint position");
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
            set { Debug.Assert(false); }
        }

        /// <summary>
        /// Stores CodeSize + nDistance in every slot whose label matches, giving an offset from the
        /// start of the table, as Disassemble shows; e.g. a 20-byte table with distance -100 stores
        /// -80. Returns false when no slot uses the label.
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            UInt32 uiCodeSize = CodeSize;
            bool bFound = false;
            for (int i = 0; i < m_arLabels.Length; ++i)
            {
                // Every entry with this label gets the value, so a label shared by
                // several case values fills all of them.
                if (m_arLabels[i] == stLabel)
                {
                    m_arOffsets[i] = (int)((long)uiCodeSize + nDistance);

                   bFound = true;
                }
            }
            return bFound;
        }

        public void AddLabel(string stLabel, long lValue)
        {
            // The value must lie in Start..End; a second label for the same value overwrites the
            // first.
            Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
            int index = (int)(lValue - m_lStart);
            m_arLabels[index] = stLabel;            
        }

        public long Start
        {
            get
            {
                return m_lStart;
            }
        }

        public long End
        {
            get
            {
                return m_lEnd;
            }
        }

        public TypeClass TypeClass
        {
            get
            {
                return m_tc;
            }
        }

        /// <summary>
        /// Number of slots, End - Start + 1.
        /// </summary>
        public long Length
        {
            get { return m_lEnd - m_lStart + 1; }
        }

        /// <summary>
        /// Prints a header, one line per slot with its address, the raw offset and the target
        /// (table start plus offset), then a closing line; it always returns true.
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            string stHeader = string.Format(";Begin jumptable: {0} - {1}", Start, End);
            sb.Append(stHeader + Environment.NewLine);
            uint uiAddress = uiStartAddress;
            for (int i = 0; i < (int)(CodeSize / 4); ++i)
            {
                sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n",
                    uiAddress, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
                uiAddress += 4;
            }
            sb.Append(";End jumptable"+Environment.NewLine);
            return true;
        }


        /// <summary>
        /// Hands each slot's label to UseLabel, once per slot, so a label shared by several values
        /// is passed several times.
        /// </summary>
        public void UseLabels(IRiscCompiledCode cc)
        {
            for (int i = 0; i < m_arLabels.Length; ++i)
            {
                cc.UseLabel(m_arLabels[i]);
            }
        }


        public virtual InstructionType InstrType
        {
           get { return InstructionType.JUMPTABLE; }
        }
	}
}
