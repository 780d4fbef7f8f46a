/*
 * Builds literal pools of 32-bit and 64-bit constants that sit inline in Cortex-M3 code. A table
 * is laid out as an optional 2-byte branch over the pool, an optional 2-byte zero pad, and then
 * the entries. Constants are added at the front, and the start address moves down so the table's
 * end stays fixed. After each change, UpdateOffsets gives every entry its absolute address. Code
 * generation reuses existing entries through FindAddress and FindRealEntry, which accept an entry
 * only if a PC-relative load from the current code offset can reach it. WriteCode must run before
 * Disassemble when a branch is present, because only WriteCode creates the branch instruction.
 */
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.CodeCortexM3
{
    public class ConstantTable : ICortexCompiledCodeEntry
    {
        /// <summary>
        /// Start of the whole table, header included; AddConstant moves it down by each added
        /// entry's size.
        /// </summary>
        private uint _uiStartAddress = 0;
        /// <summary>
        /// Sum of entry sizes only, without the branch and pad halfwords.
        /// </summary>
        private uint _uiSize = 0;
        private bool _bContainsReal = false;
        private bool _bWithBranch = true;
        private bool _bAlign = true;
        /// <summary>
        /// Set only by WriteCode; Disassemble reads it for the branch line.
        /// </summary>
        private Instruction16 _ieBranch = null;
        private List<ConstantTableEntry> _alCte = new List<ConstantTableEntry>();
        /// <summary>
        /// Shared scratch union that Disassemble overwrites for each entry to view one constant as
        /// integer, float or double.
        /// </summary>
        private Int64Union _union = new Int64Union();

        public ConstantTable(uint uiStartAddress = 0)
        {
            _uiStartAddress = uiStartAddress;
        }
        
        #region IRiscCompiledCodeEntry Members

        /// <summary>
        /// Header plus entries, for example two Real entries with branch and pad give 8 + 2 + 2 =
        /// 12 bytes.
        /// </summary>
        public uint CodeSize
        {
            get
            {
                uint uiSize = _uiSize;
                if (_bWithBranch)
                {
                    uiSize += 2;
                }
                if (_bAlign)
                {
                    uiSize += 2;
                }
                return uiSize;
            }
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            CodeCortexM3 code = BackEnd as CodeCortexM3;
            if (_bWithBranch)
            {
                // The branch distance is CodeSize - 2, so with a 12-byte table the argument is 10,
                // which is how far execution must jump to skip the pool.
                ushort iBranch = code.m_16Bit.MakeBranchInstruction(Condition.AL, (int)CodeSize - 2);
                _ieBranch = new Instruction16(iBranch);
                bw.Write(iBranch);
            }
            if (_bAlign)
            {
                //Ensure alignment of 4 bytes
                bw.Write((ushort)0);
            }
            foreach (ConstantTableEntry cte in _alCte)
            {
                cte.WriteCode(bw, BackEnd);
            }
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get { return null; }
            set { Debug.Assert(false, "No breakpoint position"); }
        }

        /// <summary>
        /// A table holds no label references, so reaching this call is reported through the backend
        /// assertion.
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            BackEnd.Assert(false, "Can't resolve label");
            return true;
        }

        //Add relocations to table
        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            //Offset to current code position
            if (_bWithBranch)
            {
                // Relocation offsets must skip the header halfwords so that they point at the
                // first entry.
                nCurrentOffset += 2;
            }
            if (_bAlign)
            {
                nCurrentOffset += 2;
            }

            // Only Address and SignatureAddress entries get relocations, and the offset advances
            // by each entry's size. For example, a table at offset 100 with branch and pad puts
            // its first 4-byte Address entry at 104 and the next one at 108.
            for (int i = 0; i < _alCte.Count; i++)
            {
                ConstantTableEntry cte = _alCte[i];
                if (cte.ConstantType == ConstantType.Address)
                {
                    rl.AddRelocation(cte.Area, nCurrentOffset);
                }
                else if (cte.ConstantType == ConstantType.SignatureAddress)
                {
                    (rl as IRiscRelocationList2).AddCallRelocation(nCurrentOffset, cte.SignatureIdReloc);
                }

                nCurrentOffset += (int)cte.Size;
            }
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(";Begin constant table:\r\n");
            bool bRet = true;

            if (_bWithBranch)
            {
                // Relies on _ieBranch having been built by an earlier WriteCode call.
                bRet = _ieBranch.Disassemble(uiStartAddress, sb, BackEnd);
                uiStartAddress += _ieBranch.CodeSize;
                sb.Append("\r\n");
            }
            if (_bAlign)
            {
                //Alignment
                sb.AppendFormat("{0:X8}    0x{1:X4}\r\n", uiStartAddress, 0);
                uiStartAddress += 2;
            }

            foreach (ConstantTableEntry cte in _alCte)
            {
                // Each entry's raw 64-bit constant is loaded into the union, and the case picks
                // the view that is printed: 32-bit hex for addresses, hex plus float for Real,
                // 64-bit hex plus double for LReal.
                _union.m_ulong = cte.Constant;
                switch (cte.ConstantType)
                {
                    case ConstantType.Address:
                    case ConstantType.SignatureAddress:
                        sb.AppendFormat("{0:X8}    0x{1:X8}\r\n", uiStartAddress, _union.m_uint0);
                        break;
                    case ConstantType.Real:
                        sb.AppendFormat("{0:X8}    0x{1:X8}: {2}\r\n", uiStartAddress, _union.m_uint0, _union.m_float.ToString());
                        break;
                    case ConstantType.LReal:
                        sb.AppendFormat("{0:X8}    0x{1:X16}: {2}\r\n", uiStartAddress, _union.m_ulong, _union.m_double.ToString());
                        break;
                    default:
                        bRet = false;
                        break;
                }
                uiStartAddress += cte.Size;
            }
            sb.Append(";End constant table");
            return bRet;
        }

        public string ErrorMessage
        {
            get { return null; }
        }

        public uint StartAddress
        {
            get { return _uiStartAddress; }
            set
            {
                _uiStartAddress = value;
                UpdateOffsets();
            }
        }
        #endregion

        public bool WithBranch
        {
            get { return _bWithBranch; }
            set
            {
                _bWithBranch = value;
                UpdateOffsets();
            }
        }

        public void AddConstant(ConstantTableEntry cte)
        {
            if (cte.ConstantType == ConstantType.Real || cte.ConstantType == ConstantType.LReal)
            {
                _bContainsReal = true;
            }
            // Inserting at index 0 while lowering the start address grows the table toward lower
            // addresses with its end fixed. For example, start 0x200 plus a 4-byte Real gives
            // 0x1FC, and then an 8-byte LReal gives 0x1F4 with the LReal listed first.
            _alCte.Insert(0, cte);
            _uiSize += cte.Size;
            _uiStartAddress -= cte.Size;
            UpdateOffsets();
        }

        /// <summary>
        /// Scans entries in list order, newest first, and returns the first one that is reachable,
        /// or null with nOffset left unchanged.
        /// </summary>
        public ConstantTableEntry FindAddress(uint uiAddress, int iArea, int nSignatureIdReloc, uint uiCurrentCodeOffset, ref int nOffset)
        {
            uint uiStartConstant = _uiStartAddress;
            foreach (ConstantTableEntry cte in _alCte)
            {
                if (cte.ConstantType == ConstantType.Address && cte.Area == iArea)
                {
                    // An Address entry in the same area can stand in for a nearby address: the
                    // difference is folded into the ref offset. For example, entry 0x100, request
                    // 0x110 and nOffset 0 give 16.
                    int nOff = nOffset + ((int)uiAddress - (int)cte.Constant);

                    //If an LDR instruction is used, the current instruction points 4 bytes on
                    int iPCOffset = (int)(uiCurrentCodeOffset - uiStartConstant) + 4;
                    // Both ranges must fit: the residual offset for the global access and the
                    // PC-relative distance for the load.
                    if (CodeCortexM3.FitsInGlobalOffset(nOff) && CodeCortexM3.FitsInPCOffset(iPCOffset, false))
                    {
                        nOffset = nOff;
                        return cte;
                    }
                }
                else if (cte.ConstantType == ConstantType.SignatureAddress && cte.SignatureIdReloc == nSignatureIdReloc)
                {
                    // A signature entry is matched by its exact relocation id, so no residual
                    // offset remains and nOffset is reset to 0.
                    int iPCOffset = (int)(uiCurrentCodeOffset - uiStartConstant) + 4;
                    if (CodeCortexM3.FitsInPCOffset(iPCOffset, false))
                    {
                        nOffset = 0;
                        return cte;
                    }
                }
                uiStartConstant += cte.Size;
            }
            return null;
        }

        /// <summary>
        /// Matches the exact 64-bit pattern and requires the entry type to agree with the requested
        /// type class, so a Real and an LReal with equal bits are never exchanged.
        /// </summary>
        public ConstantTableEntry FindRealEntry(ulong ulConstant, TypeClass tc, uint uiCurrentCodeOffset)
        {
            uint uiStartConstant = _uiStartAddress;
            foreach (ConstantTableEntry cte in _alCte)
            {
                if (ulConstant == cte.Constant)
                {
                    if (cte.ConstantType == ConstantType.Real && tc == TypeClass.Real ||
                        cte.ConstantType == ConstantType.LReal && tc == TypeClass.LReal)
                    {
                        uint uiPCOffset = uiCurrentCodeOffset - uiStartConstant + 4;
                        // Inside this branch the type is always Real or LReal, so the range check
                        // is done with the float variant.
                        bool bFloat = cte.ConstantType == ConstantType.Real || cte.ConstantType == ConstantType.LReal;
                        if (CodeCortexM3.FitsInPCOffset((int)uiPCOffset, bFloat))
                        {
                            return cte;
                        }
                    }
                }
                uiStartConstant += cte.Size;
            }
            return null;
        }

        public InstructionType InstrType
        {
            get { return InstructionType.CONSTANTTABLE; }
        }

        public bool AlignmentNeeded
        {
            get { return _bAlign; }
            set { _bAlign = value; }
        }

        public bool ContainsReal
        {
            get { return _bContainsReal; }
        }

        /// <summary>
        /// Writes each entry's absolute address after the header. For example, start 0x1F4 with
        /// branch and pad puts the first 8-byte entry at 0x1F8 and the next one at 0x200.
        /// </summary>
        private void UpdateOffsets()
        {
            uint ba = _uiStartAddress;
            if (_bWithBranch)
            {
                ba += 2;
            }
            if (_bAlign)
            {
                ba += 2;
            }
            foreach (ConstantTableEntry cte in _alCte)
            {
                cte.Offset = ba;
                ba += cte.Size;
            }
        }

    }
    /// <summary>
    /// One pool slot, with a type, a raw constant, and an area or signature id where the type needs
    /// one.
    /// </summary>
    public class ConstantTableEntry
    {
        private uint _uiOffset = 0;
        private ulong _ulConstant = 0xFFFFFFFFFFFFFFFF;
        private ConstantType _ctType = ConstantType.Address;
        private int _iArea = -1;
        private int _nSignatureIdReloc = -1;

        /// <summary>
        /// The asserts enforce the pairing. Address needs an area of 0 or more and a non-negative
        /// low word. SignatureAddress needs area -1, an id of 0 or more and a constant of 1. Real
        /// and LReal must carry neither an area nor an id.
        /// </summary>
        public ConstantTableEntry(ulong ulConstant, int iArea, int nSignatureIdReloc, ConstantType ctType)
        {
            if (ctType == ConstantType.Address)
            {
                Debug.Assert(iArea >= 0, "Invalid global address");
                Debug.Assert((int)ulConstant >= 0, "Invalid global address");
            }
            else if (ctType == ConstantType.SignatureAddress)
            {
                Debug.Assert(iArea == -1 && nSignatureIdReloc >= 0, "Invalid signature address");
                Debug.Assert((int)ulConstant == 1, "Invalid signature address");
            }
            else
            {
                Debug.Assert(iArea < 0, "Invalid global address");
                Debug.Assert(nSignatureIdReloc < 0, "Invalid signature address");
            }

            _ulConstant = ulConstant;
            _iArea = iArea;
            _nSignatureIdReloc = nSignatureIdReloc;
            _ctType = ctType;
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            switch (_ctType)
            {
                case ConstantType.Real:
                case ConstantType.Address:
                case ConstantType.SignatureAddress:
                    // Types of 4 bytes write only the low 32 bits of the stored value,
                    // byte-swapped when Motorola byte order is selected.
                    uint uiConstant32 = (uint)_ulConstant;
                    if (BackEnd.Options.MotorolaByteOrder)
                    {
                        bw.Write(BitHelper.Swap(uiConstant32));
                    }
                    else
                    {
                        bw.Write(uiConstant32);
                    }
                    break;
                case ConstantType.LReal:
                    if (BackEnd.Options.MotorolaByteOrder)
                    {
                        bw.Write(BitHelper.Swap(_ulConstant));
                    }
                    else
                    {
                        bw.Write(_ulConstant);
                    }
                    break;
                default:
                    BackEnd.Assert(false, "Invalid constant");
                    break;
            }
        }

        public uint Size
        {
            get
            {
                switch (_ctType)
                {
                    case ConstantType.Real:
                    case ConstantType.Address:
                    case ConstantType.SignatureAddress:
                        return 4;
                    case ConstantType.LReal:
                        return 8;
                    default:
                        // An unknown type yields 0xffffffff rather than a usable size.
                        return 0xffffffff;
                }
            }
        }

        public int Area
        {
            get { return _iArea; }
        }

        public int SignatureIdReloc
        {
            get { return _nSignatureIdReloc; }
        }

        public ulong Constant
        {
            get { return _ulConstant; }
        }

        public uint Offset
        {
            get { return _uiOffset; }
            set { _uiOffset = value; }
        }

        public ConstantType ConstantType
        {
            get { return _ctType; }
        }
    }
}
