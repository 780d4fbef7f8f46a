/*
 * Code-list entries that carry text or raw string bytes instead of instructions. StringEntry adds
 * no bytes to the image: it only contributes its text to the disassembly listing and, for the
 * Error type, reports that text as the error message. StringConstantEntry holds an encoded string
 * padded with zero bytes for a terminator and to an even length. It writes those bytes as they are
 * and lists them as hex, four bytes per line.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.IO;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    /// <summary>
    /// Has zero code size and writes nothing, so it never moves code offsets.
    /// </summary>
    class StringEntry : ICortexCompiledCodeEntry
    {
        StringEntryType _type;
        string _stText = string.Empty;

        public StringEntry(StringEntryType type, string st)
        {
            _type = type;
            _stText = st;
        }
        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                return 0;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw,IRiscBackEnd BackEnd)
        {
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
            set { Debug.Assert(false); }
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        //Add relocations to table
        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
        }

        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(_stText);
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                // Only the Error type exposes its text; any other type returns null.
                if (_type == StringEntryType.Error)
                {
                    return _stText;
                }
                return null;
            }
        }
        public virtual InstructionType InstrType
        {
            get { return InstructionType.TEXT; }
        }
        #endregion
    }
    /// <summary>
    /// Emits a string's bytes into the image with no relocations.
    /// </summary>
    class StringConstantEntry : ICortexCompiledCodeEntry
    {
        byte[] _byConstant;
        string _st;
        public StringConstantEntry(string st, Encoding encoding)
        {
            _st = st;
            Byte[] byConstant = encoding.GetBytes(st);
            int nLen = byConstant.Length;
            // Leaves room for a terminator of 1 byte under Encoding.Default and 2 bytes under any
            // other encoding. The new array is zero-filled, so the extra bytes are zeros.
            if (encoding == Encoding.Default)
            {
                nLen += 1;
            }
            else
            {
                nLen += 2;
            }
            // Rounds up to an even length. For example, "AB" in Encoding.Default gives 2 + 1 = 3
            // and then 4 bytes, while a 2-byte-per-char encoding gives 4 + 2 = 6 bytes, which is
            // already even.
            if (nLen % 2 != 0)
            {
                nLen = nLen + 2 - nLen % 2;
            }
            _byConstant = new byte[nLen];
            byConstant.CopyTo(_byConstant, 0);
        }
        /// <summary>
        /// Takes the supplied bytes as they are, with no terminator or padding added.
        /// </summary>
        public StringConstantEntry(string st, byte[] bytes)
        {
            _st = st;
            _byConstant = bytes;
        }
        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                return (uint)_byConstant.Length;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            bw.Write(_byConstant);
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
            set { Debug.Assert(false); }
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        //Add relocations to table
        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
        }

        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb,IRiscBackEnd BackEnd)
        {
            int nLineOffset = 0;
            string stLine;

            sb.Append(";Begin constant:\r\n");
            sb.Append(";" + _st + "\r\n");

            uint uiAddress = uiStartAddress;
            string constantFigures = string.Empty;
            int nFigures = 0;
            // Prints four bytes per line and advances the address by 4 after each full line. For
            // example, 6 bytes give one 4-byte line at the start address and one 2-byte line at
            // start + 4.
            for (int i = 0; i < _byConstant.Length; i++)
            {
                constantFigures += string.Format("{0:X2}", _byConstant[i]);
                nFigures++;

                //Disassemble only 4 byte per line
                if (nFigures == 4)
                {
                    stLine = string.Format("{0:X8}\t{1}\r\n", uiAddress, constantFigures);
                    sb.Append(stLine);
                    constantFigures = string.Empty;

                    //the next address
                    uiAddress += 4;

                    //Reset the counter
                    nFigures = 0;
                }
            }
            // Flushes a last line that is shorter than four bytes.
            if (constantFigures.Length > 0)
            {
                stLine = string.Format("{0:X8}\t{1}\r\n",uiAddress, constantFigures);
                sb.Append(stLine);
            }
            sb.Append(";End constant");
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }

        public virtual InstructionType InstrType
        {
            get { return InstructionType.STRINGCONSTANT; }
        }
        #endregion
    }
}
