/*
 * Emits PowerPC and VLE machine words for computing addresses, loading values and storing values.
 * The public CodeLoadAddress, CodeLoad and CodeStore first reduce the addressing mode: an index is
 * scaled by a left shift, a constant offset is folded into the index register when both are
 * present, and an offset too large for a 16-bit displacement is moved into a temporary register
 * used as the index. They then choose the instruction by type size, FPU availability and the DAPU
 * flag. The private overloads encode either base plus displacement or base plus index words
 * through InsertBits, or short VLE forms for small offsets. The Append methods attach each word to
 * the current instruction entry or to the code list. Eight-byte integer values are split into two
 * word accesses on a register and its PartnerReg, ordered by MotorolaByteOrder.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
    public partial class PPC : IRiscBackEnd12, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo {

        #region Code generation

        /// <summary>
        /// Computes RegDest = RegBase + RegIndex * nScale + nOffset as a value, without reading
        /// memory. Example on the non-VLE path, with base r3, index r4, scale 4 and offset 8: it
        /// emits rlwinm tmp,r4,2,0,29, then add dest,r3,tmp, then addi dest,dest,8.
        /// </summary>
        public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = 1)
        {
            // RegTmp holds the scaled index on the non-VLE path and is reused further down for an
            // offset that needs a full constant load.
            IRegister RegTmp = null;
            UInt32 uiInstruction = 0;
 
            // Scales of 2, 4 and 8 map to shift counts 1, 2 and 3. A scale of 1 or less skips
            // scaling. Any other scale triggers the assert and leaves the shift at 0.
            if (nScale > 1) {
                Assert(RegIndex != null, "No index register");
                UInt32 uiScaleShifts = 0;
                switch(nScale) {
                    case 2:
                        uiScaleShifts = 1;
                        break;
                    case 4:
                        uiScaleShifts = 2;
                        break;
                    case 8:
                        uiScaleShifts = 3;
                        break;
                    default:
                        Assert(false, "Unknown scale");
                        break;
                }
                // On VLE the shift is delegated with RegIndex as both source and ref destination,
                // so no temporary is allocated and RegTmp stays null.
                if (VLE) {
                    VLE_CodeOperatorConst(Operator.shl, TypeClass.u32, RegIndex, uiScaleShifts, ref RegIndex);
                } else {
                    // The scaled copy goes into a fresh temporary, so the caller's index register
                    // keeps its value on this path.
                    RegTmp = AllocateRegister(TypeClass.i32);
                    // Encodes rlwinm (primary opcode 21): RS = index, RA = temporary, SH = shift
                    // count, MB = 0, ME = 31 - shift, which together act as a logical left shift.
                    uiInstruction = InsertBits(0, 21, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegTmp.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, uiScaleShifts, 16, 5);
                    uiInstruction = InsertBits(uiInstruction, 0, 21, 5);
                    // The mask end 31 - shift clears the low bits that the rotate brought around
                    // from the top. For example, shift 3 gives ME 28, so bits 29 to 31 become
                    // zero.
                    uiInstruction = InsertBits(uiInstruction, (31 - uiScaleShifts), 26, 5);
                    AppendPPCInstruction(uiInstruction);
                    // From here on the scaled temporary stands in for the index.
                    RegIndex = RegTmp;
                }
            }
            // When there is an index, the partial sum goes into RegDest, and RegBase is redirected
            // to it so the offset step below adds onto that sum.
            if (RegIndex != null) {
                CodeOperator(Operator.add, TypeClass.i32, RegBase, RegIndex, ref RegDest);
                RegBase = RegDest;
            }

            // The scaled index has already been added into RegDest, so its temporary can be
            // released before RegTmp is reused.
            if (RegTmp != null) {
                FreeRegister(RegTmp);
            }

            // Nothing is emitted only when the offset is 0 and the value already sits in RegDest.
            // With base r3, offset 0 and dest r4, an add-immediate of 0 still runs so that r4
            // receives the base.
            if (nOffset != 0 || RegBase != RegDest) {
                // An offset outside the 16-bit displacement range is loaded in full into a
                // temporary and added with a register add.
                if (!FitsInShort(nOffset)) {
                    RegTmp = AllocateRegister(TypeClass.i32);
                    CodeLoadConstant((UInt32)nOffset, RegTmp, false);
                    CodeOperator(Operator.add, TypeClass.i32, RegBase, RegTmp, ref RegDest);
                    FreeRegister(RegTmp);
                } else if (VLE) {
                    // VLE 32-bit add with a 16-bit immediate: primary opcode 7, destination, base
                    // and the low 16 bits of the offset.
                    uiInstruction = InsertBits(0, 7, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);
                    AppendVLE32Instruction(uiInstruction);
                } else {
                    // addi (primary opcode 14): destination, base and a signed 16-bit immediate. A
                    // negative offset keeps only its low 16 bits through InsertBits.
                    uiInstruction = InsertBits(0, 14, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);
                    AppendPPCInstruction(uiInstruction);
                }
            }
        }

        /// <summary>
        /// Loads a value of type tc from RegBase + RegIndex * nScale + nOffset into RegDest, which
        /// becomes a register pair for 8-byte integers. It picks a DAPU, floating-point or integer
        /// instruction and releases every temporary it allocated before each return.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, Int32 nOffset, IRegister RegDest, int nScale = 1)
        {
            // Two separate temporaries are kept because the scaled index and the folded offset can
            // both be live, and each is freed at the end.
            IRegister RegTmpScale = null;
            IRegister RegTmp = null;
            UInt32 uiInstruction = 0;
            bool bFitsShort;

            if (nScale > 1) {
                Assert(RegIndex != null, "No index register");
                UInt32 uiScaleShifts = 0;
                switch(nScale) {
                    case 2:
                        uiScaleShifts = 1;
                        break;
                    case 4:
                        uiScaleShifts = 2;
                        break;
                    case 8:
                        uiScaleShifts = 3;
                        break;
                    default:
                        Assert(false, "Unknown scale");
                        break;
                }
                if (VLE) {
                    VLE_CodeOperatorConst(Operator.shl, TypeClass.u32, RegIndex, uiScaleShifts, ref RegIndex);
                } else {
                    RegTmpScale = AllocateRegister(TypeClass.i32);
                    uiInstruction = InsertBits(0, 21, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegTmpScale.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, uiScaleShifts, 16, 5);
                    uiInstruction = InsertBits(uiInstruction, 0, 21, 5);
                    uiInstruction = InsertBits(uiInstruction, (31 - uiScaleShifts), 26, 5);
                    AppendPPCInstruction(uiInstruction);
                    RegIndex = RegTmpScale;
                }
            }

            // There is no base + index + displacement form, so with both an index and an offset,
            // the offset is loaded into a temporary and added to the index. The access then uses
            // the indexed form with offset 0.
            if (RegIndex != null && nOffset != 0) {
                RegTmp = AllocateRegister(TypeClass.i32);
                CodeLoadConstant((UInt32)nOffset, RegTmp, false);
                CodeOperator(Operator.add, TypeClass.i32, RegTmp, RegIndex, ref RegTmp);
                RegIndex = RegTmp;
                nOffset = 0;
            }

            // The check uses nOffset + 4 because an 8-byte value is read as two words at nOffset
            // and nOffset + 4, and both displacements must fit.
            bFitsShort = FitsInShort(nOffset + 4);
            // The DAPU immediate form holds offset / 8 in 5 unsigned bits. For example, offset 40
            // encodes as 5, while offset 12 is not a multiple of 8 and falls back to an indexed
            // access.
            if (DAPU && tc == TypeClass.real64) {     //check also for dapu, number has to be divisible by 8 byte
                bFitsShort = (nOffset % 8 == 0) && FitsInUIMM5(nOffset / 8);
            }

            // An offset that cannot be encoded, with no index present, is loaded into a temporary
            // that then serves as the index.
            if (!bFitsShort && RegIndex == null) {
                RegTmp = AllocateRegister(TypeClass.i32);
                CodeLoadConstant((UInt32)nOffset, RegTmp, false);
                RegIndex = RegTmp;
                nOffset = 0;
            }

            if (DAPU && tc == TypeClass.real64) {
                /*
                 * dapu -> doubleprecision array processing unit within vectorunit. only supported for specific cpus P4080
                 * OpCode opcode dest , base , index
                 *      0100 nnnn rrrr ---- rrr- 0011 00-- ----
                 *      nnn =  (dest reg)
                 *      rrrr = (base reg)
                 *      rrr =   (index reg)
                 * or
                 * OpCode opcode dest , uimm5 ( offset / 8 ) , base
                 *      0001 0--- 0001 1--- 000-  00nn nnnm mmmm
                 *      nnnnn = (dest reg)
                 *      mmmmm = (base reg)
                 *      --- = (uimm5 offset / 8)
                 */
                if (RegIndex == null) {
                    // Immediate DAPU form: opcode 4, destination, base, offset / 8 in the 5-bit
                    // field at bit 16, and extended code 0x0301 in the low 11 bits. Because the
                    // fields do not overlap, the order of the InsertBits calls does not matter.
                    uiInstruction = InsertBits(0, 4, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, (UInt32)(nOffset / 8), 16, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, 0x0301, 21, 11);
                    AppendPPCInstruction(uiInstruction);
                } else {
                    // Reaching the indexed form means any offset was already folded into RegIndex,
                    // so it must be 0 here.
                    Assert(nOffset == 0, "Invalid offset");
                    // In the indexed DAPU form, the index register goes in the field at bit 11 and
                    // the base in the field at bit 16, with extended code 0x0300.
                    uiInstruction = InsertBits(0, 4, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 16, 5);
                    uiInstruction = InsertBits(uiInstruction, 0x0300, 21, 11);
                    AppendPPCInstruction(uiInstruction);
                }
                if (RegTmpScale != null) {
                    FreeRegister(RegTmpScale);
                }
                if (RegTmp != null) {
                    FreeRegister(RegTmp);
                }
                // The DAPU path returns early, so the FPU type remapping and the integer paths
                // below never see a DAPU real64.
                return;
            }

            // Without any FPU, floats are moved as raw bits: real32 as one word and real64 as u64,
            // which is a word pair. With only the single-precision FPU, real64 likewise becomes
            // u64.
            if (!FPUAny) {
                if (tc == TypeClass.real32) {
                    tc = TypeClass.u32;
                }
                if (tc == TypeClass.real64) {
                    tc = TypeClass.u64;
                }
            } else if (FPU32 && tc == TypeClass.real64) {
                tc = TypeClass.u64;
            }

            CheckRegisterType(RegDest, tc);

            PPCLoadCommand command = PPCLoadCommand.none;
            UInt32 uiCommand = 0;

            // Floating-point registers hold the whole value, so real loads never split into two
            // words.
            if (Adapter.IsReal(tc)) {
                if (RegIndex == null) {
                    if (tc == TypeClass.real32) {
                        command = PPCLoadCommand.lfs;
                    } else {
                        command = PPCLoadCommand.lfd;
                    }

                    // The numeric value of PPCLoadCommand is written straight into the primary
                    // opcode field, so its members must equal the hardware opcodes.
                    uiInstruction = InsertBits(0, (UInt32)command, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);

                    AppendPPCInstruction(uiInstruction);
                } else {
                    // Indexed float loads use primary opcode 31 with extended opcode 535 (lfsx)
                    // for single precision or 599 (lfdx) for double precision.
                    uiInstruction = InsertBits(0, 31, 0, 6);
                    if (tc == TypeClass.real32) {
                        uiInstruction = InsertBits(uiInstruction, 535, 21, 10);
                    } else {
                        uiInstruction = InsertBits(uiInstruction, 599, 21, 10);
                    }
                    uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 16, 5);

                    AppendPPCInstruction(uiInstruction);
                }

                if (RegTmpScale != null) {
                    FreeRegister(RegTmpScale);
                }
                if (RegTmp != null) {
                    FreeRegister(RegTmp);
                }

                return;
            }

            int nTypeSize = Adapter.GetTypeSize(tc);
            bool bSigned = Adapter.IsSigned(tc);

            // Each size selects both a displacement command and the extended opcode of its indexed
            // twin. Size 0 is treated as a byte, and sizes 4 and 8 both use word loads, with 8
            // bytes taking two of them.
            switch (nTypeSize) {
                case 0:
                case 1:
                    command = PPCLoadCommand.lbz;
                    uiCommand = 87;
                    break;
                case 2:
                    if (Adapter.IsSigned(tc)) {
                        command = PPCLoadCommand.lha;
                        uiCommand = 343;
                    } else {
                        command = PPCLoadCommand.lhz;
                        uiCommand = 279;
                    }
                    break;
                case 4:
                case 8:
                    command = PPCLoadCommand.lwz;
                    uiCommand = 23;
                    break;
                default:
                    Assert(false, "Unknown type size");
                    break;
            }

            if (RegIndex == null) {
                if (nTypeSize == 8) {
                    // Under big-endian order the word at nOffset + 4 is the less significant half,
                    // so RegDest receives it and PartnerReg the word at nOffset. Under
                    // little-endian order the roles of the two addresses swap.
                    if (MotorolaByteOrder) {
                        CodeLoad(command, RegBase, nOffset + 4, RegDest);
                        CodeLoad(command, RegBase, nOffset, RegDest.PartnerReg);
                    } else {
                        CodeLoad(command, RegBase, nOffset, RegDest);
                        CodeLoad(command, RegBase, nOffset + 4, RegDest.PartnerReg);
                    }
                } else {
                    CodeLoad(command, RegBase, nOffset, RegDest);
                }
            } else {
                if (nTypeSize == 8) {
                    // The constant 4 is passed through Int64Union because CodeOperatorConst takes
                    // the long view of the value.
                    Int64Union val = Int64Union.Empty();
                    val.m_ulong = 4;

                    if (MotorolaByteOrder) {
                        // The indexed form has no displacement, so between the two word loads
                        // RegIndex itself is advanced by 4 in place.
                        CodeLoad(uiCommand, RegBase, RegIndex, RegDest.PartnerReg);
                        // add RegIndex, RegIndex, 4
                        CodeOperatorConst(Operator.add, TypeClass.i32, RegIndex, val.m_long, ref RegIndex, false);
                        CodeLoad(uiCommand, RegBase, RegIndex, RegDest);
                    } else {
                        CodeLoad(uiCommand, RegBase, RegIndex, RegDest);
                        // add RegIndex, RegIndex, 4
                        CodeOperatorConst(Operator.add, TypeClass.i32, RegIndex, val.m_long, ref RegIndex, false);
                        CodeLoad(uiCommand, RegBase, RegIndex, RegDest.PartnerReg);
                    }
                } else {
                    CodeLoad(uiCommand, RegBase, RegIndex, RegDest);
                }
            }

            // lbz zero-extends, so a signed byte is sign-extended afterwards. For example, the
            // stored byte 0xFF loads as 255 and becomes -1.
            if (tc == TypeClass.i8) {
                CodeSignExtend(RegDest, tc);
            }

            if (RegTmpScale != null) {
                FreeRegister(RegTmpScale);
            }
            if (RegTmp != null) {
                FreeRegister(RegTmp);
            }

            return;
        }

        /// <summary>
        /// Emits one base + displacement load for an already chosen command. On VLE, offsets 0 to
        /// 15 use a 16-bit short form and other offsets use a 32-bit D-form. Otherwise it emits a
        /// classic D-form word.
        /// </summary>
        private void CodeLoad(PPCLoadCommand command, IRegister RegBase, int nOffset, IRegister RegDest)
        {
            if (VLE) {
                switch (command) {
                    case PPCLoadCommand.lbz:
                        // The 16-bit byte-load form has a 4-bit opcode, a 4-bit unscaled offset
                        // and two 4-bit register fields. Register numbers are converted by
                        // GetVLERegNum to fit those fields.
                        if ((nOffset >= 0) && (nOffset < 16)) {
                            UInt16 usInstruction = InsertBitsShort(0, 8, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            // In these D-form encodings, register 0 in the base field reads as the
                            // value zero, so a base of r0 is rejected.
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");
                            UInt32 uiInstruction = InsertBits(0, 12, 0, 6);     //lbzd
                            uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    // The halfword-algebraic load has no short VLE form here, so it always uses
                    // the 32-bit encoding.
                    case PPCLoadCommand.lha:
                        Assert(FitsInSignedShort(nOffset), "Invalid offset");
                        Assert(RegBase.Num != 0, "Invalid register usage");
                        {
                            UInt32 uiInstruction = InsertBits(0, 14, 0, 6);     //lhad
                            uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    case PPCLoadCommand.lhz:
                        // The short halfword form stores the offset divided by 2. For example,
                        // offset 10 encodes as 5. Under bVersionGreaterEqualV35710 an odd offset
                        // is asserted.
                        if (nOffset >= 0 && nOffset < 16) {
                            if (bVersionGreaterEqualV35710) {
                                Assert(nOffset % 2 == 0, "Invalid offset");
                            }
                            UInt16 usInstruction = InsertBitsShort(0, 10, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset >> 1, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");

                            UInt32 uiInstruction = InsertBits(0, 22, 0, 6);     //lhzd
                            uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    case PPCLoadCommand.lwz:
                        // The short word form stores the offset divided by 4. For example, offset
                        // 12 encodes as 3. Under bVersionGreaterEqualV35710 a misaligned offset is
                        // asserted.
                        if (nOffset >= 0 && nOffset < 16) {
                            if (bVersionGreaterEqualV35710) {
                                Assert(nOffset % 4 == 0, "Invalid offset");
                            }
                            UInt16 usInstruction = InsertBitsShort(0, 12, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset >> 2, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");

                            UInt32 uiInstruction = InsertBits(0, 20, 0, 6);     //lwzd
                            uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    default:
                        Assert(false, "Invalid load command");
                        break;
                }
                return;
            }
            // Non-VLE D-form: the command value as opcode, the destination in bits 6 to 10, the
            // base in bits 11 to 15 and the 16-bit displacement in the low half.
            UInt32 _uiInstruction = InsertBits(0, (UInt32)command, 0, 6);
            _uiInstruction = InsertBits(_uiInstruction, RegDest.Num, 6, 5);
            _uiInstruction = InsertBits(_uiInstruction, (UInt32)nOffset, 16, 16);
            _uiInstruction = InsertBits(_uiInstruction, RegBase.Num, 11, 5);

            AppendPPCInstruction(_uiInstruction);
        }

        /// <summary>
        /// Emits an indexed load word: primary opcode 31, the extended opcode taken from uiCommand,
        /// the destination, RegBase as RA and RegIndex as RB. The effective address is base +
        /// index.
        /// </summary>
        private void CodeLoad(UInt32 uiCommand, IRegister RegBase, IRegister RegIndex, IRegister RegDest)
        {
            UInt32 uiInstruction = InsertBits(0, 31, 0, 6);
            uiInstruction = InsertBits(uiInstruction, uiCommand, 21, 10);
            uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
            uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 16, 5);

            AppendPPCInstruction(uiInstruction);
        }

        /// <summary>
        /// Stores RegSrc, or RegSrc and its PartnerReg, to RegBase + RegIndex * nScale + nOffset.
        /// The address reduction and DAPU handling mirror CodeLoad, with the register now acting as
        /// the source.
        /// </summary>
        public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale = 1)
        {
            UInt32 uiInstruction = 0;
            IRegister RegTmpScale = null;
            IRegister RegTmp = null;
            bool bFitsShort;

            if (nScale > 1) {
                Assert(RegIndex != null, "No index register");
                UInt32 uiScaleShifts = 0;
                switch (nScale) {
                    case 2:
                        uiScaleShifts = 1;
                        break;
                    case 4:
                        uiScaleShifts = 2;
                        break;
                    case 8:
                        uiScaleShifts = 3;
                        break;
                    default:
                        Assert(false, "Unknown scale");
                        break;
                }
                if (VLE) {
                    VLE_CodeOperatorConst(Operator.shl, TypeClass.u32, RegIndex, uiScaleShifts, ref RegIndex);
                } else {
                    RegTmpScale = AllocateRegister(TypeClass.i32);
                    uiInstruction = InsertBits(0, 21, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegTmpScale.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, uiScaleShifts, 16, 5);
                    uiInstruction = InsertBits(uiInstruction, 0, 21, 5);
                    uiInstruction = InsertBits(uiInstruction, (31 - uiScaleShifts), 26, 5);
                    AppendPPCInstruction(uiInstruction);
                    RegIndex = RegTmpScale;
                }
            }

            if (RegIndex != null && nOffset != 0) {
                RegTmp = AllocateRegister(TypeClass.i32);
                CodeLoadConstant((UInt32)nOffset, RegTmp, false);
                CodeOperator(Operator.add, TypeClass.i32, RegTmp, RegIndex, ref RegTmp);
                RegIndex = RegTmp;
                nOffset = 0;
            }

            // As with loads, both words of a possible 8-byte store at nOffset and nOffset + 4 must
            // fit the displacement.
            bFitsShort = FitsInShort(nOffset + 4);
            if (DAPU && tc == TypeClass.real64) {     //check also for dapu, number has to be divisible by 8 byte
                bFitsShort = (nOffset % 8 == 0) && FitsInUIMM5(nOffset / 8);
            }

            if (!bFitsShort && RegIndex == null) {
                RegTmp = AllocateRegister(TypeClass.i32);
                CodeLoadConstant((UInt32)nOffset, RegTmp, false);
                RegIndex = RegTmp;
                nOffset = 0;
            }

            if (DAPU && tc == TypeClass.real64) {
                /*
                 * dapu -> doubleprecision array processing unit within vectorunit. only supported for specific cpus P4080
                 * OpCode opcode src , base , index
                 *      0100 nnnn rrrr ---- rrr- 0011 01-- ----
                 *      nnn =  (src reg)
                 *      rrrr = (base reg)
                 *      rrr =   (index reg)
                 * or
                 * OpCode opcode src , uimm5 ( offset / 8 ) , base
                 *      0001 0--- 0001 1--- 000-  00nn nnnm mmmm
                 *      nnnnn = (src reg)
                 *      mmmmm = (base reg)
                 *      --- = (uimm5 offset / 8)
                 */
                uiInstruction = 0;
                if (RegIndex == null) {
                    uiInstruction = InsertBits(0, 4, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, (UInt32)(nOffset / 8), 16, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                    // The DAPU store uses extended code 0x0321 for the immediate form and 0x0320
                    // for the indexed form, laid out exactly like the loads.
                    uiInstruction = InsertBits(uiInstruction, 0x0321, 21, 11);
                    AppendPPCInstruction(uiInstruction);
                } else {
                    Assert(nOffset == 0, "Invalid offset");
                    uiInstruction = InsertBits(0, 4, 0, 6);
                    uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                    uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 11, 5);
                    uiInstruction = InsertBits(uiInstruction, RegBase.Num, 16, 5);
                    uiInstruction = InsertBits(uiInstruction, 0x0320, 21, 11);
                    AppendPPCInstruction(uiInstruction);
                }
                if (RegTmpScale != null) {
                    FreeRegister(RegTmpScale);
                }
                if (RegTmp != null) {
                    FreeRegister(RegTmp);
                }
                return;
            }

            if (!FPUAny) {
                if (tc == TypeClass.real32) {
                    tc = TypeClass.u32;
                }
                if (tc == TypeClass.real64) {
                    tc = TypeClass.u64;
                }
            } else if (FPU32 && tc == TypeClass.real64) {
                tc = TypeClass.u64;
            }

            CheckRegisterType(RegSrc, tc);

            int nTypeSize = Adapter.GetTypeSize(tc);
            PPCStoreCommand command = PPCStoreCommand.none;
            UInt32 uiCommand = 0;

            // Indexed twins are stbx (215), sthx (407), stfsx (663), stfdx (727) and stwx (151),
            // used when an index register is present.
            switch (nTypeSize) {
                case 0:
                case 1:
                    command = PPCStoreCommand.stb;
                    uiCommand = 215;
                    break;
                case 2:
                    command = PPCStoreCommand.sth;
                    uiCommand = 407;
                    break;
                case 4:
                case 8:
                    if (tc == TypeClass.real32) {
                        // Emits frsp (primary opcode 63, extended 12) with RegSrc as both target
                        // and source. The register is rounded to single precision in place before
                        // the single-precision store.
                        uiInstruction = InsertBits(0, 63, 0, 6);
                        uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                        uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 16, 5);
                        uiInstruction = InsertBits(uiInstruction, 12, 21, 10);
                        AppendPPCInstruction(uiInstruction);
                        command = PPCStoreCommand.stfs;
                        uiCommand = 663;
                    } else if (tc == TypeClass.real64) {
                        command = PPCStoreCommand.stfd;
                        uiCommand = 727;
                    } else {
                        command = PPCStoreCommand.stw;
                        uiCommand = 151;
                    }
                    break;
                default:
                    Assert(false, "Unknown type size");
                    break;
            }

            if (RegIndex == null) {
                // Needs2Regs decides the split for stores, while loads test for a type size of 8.
                // The word order for each byte order matches the one used by CodeLoad.
                if (Needs2Regs(tc)) {
                    if (MotorolaByteOrder) {
                        CodeStore(command, RegSrc, RegBase, nOffset + 4);
                        CodeStore(command, RegSrc.PartnerReg, RegBase, nOffset);
                    } else {
                        CodeStore(command, RegSrc, RegBase, nOffset);
                        CodeStore(command, RegSrc.PartnerReg, RegBase, nOffset + 4);
                    }
                } else {
                    CodeStore(command, RegSrc, RegBase, nOffset);
                }
            } else {
                if (Needs2Regs(tc)) {
                    Int64Union val = Int64Union.Empty();
                    val.m_ulong = 4;

                    if (MotorolaByteOrder) {
                        // As in CodeLoad, RegIndex is advanced by 4 in place between the two
                        // indexed word stores.
                        CodeStore(uiCommand, RegSrc.PartnerReg, RegBase, RegIndex);
                        // add RegIndex, RegIndex, 4
                        CodeOperatorConst(Operator.add, TypeClass.i32, RegIndex, val.m_long, ref RegIndex, false);
                        CodeStore(uiCommand, RegSrc, RegBase, RegIndex);
                    } else {
                        CodeStore(uiCommand, RegSrc, RegBase, RegIndex);
                        // add RegIndex, RegIndex, 4
                        CodeOperatorConst(Operator.add, TypeClass.i32, RegIndex, val.m_long, ref RegIndex, false);
                        CodeStore(uiCommand, RegSrc.PartnerReg, RegBase, RegIndex);
                    }
                } else {
                    CodeStore(uiCommand, RegSrc, RegBase, RegIndex);
                }
            }

            if (RegTmpScale != null) {
                FreeRegister(RegTmpScale);
            }
            if (RegTmp != null) {
                FreeRegister(RegTmp);
            }

            return;
        }

        /// <summary>
        /// Store counterpart of the private CodeLoad. On VLE, offsets 0 to 15 use 16-bit forms and
        /// other offsets use 32-bit D-forms that require a signed 16-bit offset and a base other
        /// than r0. Otherwise it emits a classic D-form.
        /// </summary>
        private void CodeStore(PPCStoreCommand command, IRegister RegSrc, IRegister RegBase, int nOffset)
        {
            if (VLE) {
                switch (command) {
                    case PPCStoreCommand.stb:
                        // The short byte store keeps the offset unscaled in its 4-bit field.
                        if (nOffset >= 0 && nOffset < 16) {
                            UInt16 usInstruction = InsertBitsShort(0, 9, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegSrc.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");
                            UInt32 uiInstruction = InsertBits(0, 13, 0, 6);     //stbd
                            uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    case PPCStoreCommand.sth:
                        // The short halfword store encodes the offset divided by 2. For example,
                        // offset 6 becomes 3.
                        if (nOffset >= 0 && nOffset < 16) {
                            if (bVersionGreaterEqualV35710) {
                                Assert(nOffset % 2 == 0, "Invalid offset");
                            }
                            UInt16 usInstruction = InsertBitsShort(0, 11, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset >> 1, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegSrc.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");
                            UInt32 uiInstruction = InsertBits(0, 23, 0, 6);     //sthd
                            uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    case PPCStoreCommand.stw:
                        // The short word store encodes the offset divided by 4. For example,
                        // offset 8 becomes 2.
                        if (nOffset >= 0 && nOffset < 16) {
                            if (bVersionGreaterEqualV35710) {
                                Assert(nOffset % 4 == 0, "Invalid offset");
                            }
                            UInt16 usInstruction = InsertBitsShort(0, 13, 0, 4);
                            usInstruction = InsertBitsShort(usInstruction, (UInt32)nOffset >> 2, 4, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegSrc.Num), 8, 4);
                            usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegBase.Num), 12, 4);

                            AppendVLE16Instruction(usInstruction);
                        } else {
                            Assert(FitsInSignedShort(nOffset), "Invalid offset");
                            Assert(RegBase.Num != 0, "Invalid register usage");
                            UInt32 uiInstruction = InsertBits(0, 21, 0, 6);     //stwd
                            uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
                            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
                            uiInstruction = InsertBits(uiInstruction, (UInt32)nOffset, 16, 16);

                            AppendVLE32Instruction(uiInstruction);
                        }
                        break;
                    default:
                        Assert(false, "Invalid store command");
                        break;
                }
                return;
            }

            // The PPCStoreCommand value is written directly as the primary opcode, so its members
            // must equal the hardware opcodes.
            UInt32 _uiInstruction = InsertBits(0, (UInt32)command, 0, 6);
            _uiInstruction = InsertBits(_uiInstruction, RegSrc.Num, 6, 5);
            _uiInstruction = InsertBits(_uiInstruction, RegBase.Num, 11, 5);
            _uiInstruction = InsertBits(_uiInstruction, (UInt32)nOffset, 16, 16);

            AppendPPCInstruction(_uiInstruction);
        }

        /// <summary>
        /// Indexed store word: primary opcode 31, the extended opcode from uiCommand, the source in
        /// bits 6 to 10, the base as RA and the index as RB.
        /// </summary>
        private void CodeStore(UInt32 uiCommand, IRegister RegSrc, IRegister RegBase, IRegister RegIndex)
        {
            UInt32 uiInstruction = InsertBits(0, 31, 0, 6);
            uiInstruction = InsertBits(uiInstruction, uiCommand, 21, 10);
            uiInstruction = InsertBits(uiInstruction, RegSrc.Num, 6, 5);
            uiInstruction = InsertBits(uiInstruction, RegBase.Num, 11, 5);
            uiInstruction = InsertBits(uiInstruction, RegIndex.Num, 16, 5);

            AppendPPCInstruction(uiInstruction);
        }

        public bool VectorUnit {
            get { return m_Options.VectorUnit; }
        }

        public bool FPU64 {
            get { return m_Options.FPU64; }
        }

        public bool FPU32 {
            get { return m_Options.FPU32; }
        }

        /// <summary>
        /// True when either floating-point option is set. CodeLoad and CodeStore use it to decide
        /// whether floats go through FPU registers or integer registers.
        /// </summary>
        public bool FPUAny {
            get { return FPU32 || FPU64; }
        }

        /// <summary>
        /// ORs the low nLength bits of uiToInsert into a field that starts nBitNrStart bits below
        /// the most significant bit, so bit 0 is the top bit. The left shift discards the higher
        /// bits: offset -8 (0xFFFFFFF8) with length 16 and start 16 yields 0x0000FFF8. Another
        /// example: InsertBits(0, 14, 0, 6) gives 0x38000000.
        /// </summary>
        public uint InsertBits(uint uiInput, uint uiToInsert, int nBitNrStart, int nLength)
        {
            return (((uiToInsert << (32 - nLength)) >> nBitNrStart) | uiInput);
        }

        /// <summary>
        /// Same numbering for a 16-bit word. The extra 16 in the right shift places bit 0 at the
        /// halfword's top bit. For example, InsertBitsShort(0, 8, 0, 4) gives 0x8000.
        /// </summary>
        public ushort InsertBitsShort(ushort usInput, uint uiToInsert, int nBitNrStart, int nLength)
        {
            return (ushort)(((uiToInsert << (32 - nLength)) >> (nBitNrStart + 16)) | usInput);
        }

        /// <summary>
        /// While m_CurrentInstructionEntry is set, new words are added into it instead of the code
        /// list. The created entry is returned to the caller.
        /// </summary>
        private PPCInstructionEntry AppendPPCInstruction(UInt32 uiInstruction)
        {
            PPCInstructionEntry entry;
            if (m_CurrentInstructionEntry != null) {
                entry = new PPCInstructionEntry(uiInstruction);
                m_CurrentInstructionEntry.Add(entry);
                return entry;
            }

            entry = new PPCInstructionEntry(uiInstruction);
            m_code.AppendEntry(entry);

            return entry;
        }

        /// <summary>
        /// VLE 32-bit counterpart of AppendPPCInstruction, with the same choice between the current
        /// entry and m_code.
        /// </summary>
        private VLE32InstructionEntry AppendVLE32Instruction(UInt32 uiInstruction)
        {
            VLE32InstructionEntry entry;
            if (m_CurrentInstructionEntry != null) {
                entry = new VLE32InstructionEntry(uiInstruction);
                m_CurrentInstructionEntry.Add(entry);
                return entry;
            }

            entry = new VLE32InstructionEntry(uiInstruction);
            m_code.AppendEntry(entry);

            return entry;
        }

        /// <summary>
        /// VLE 16-bit counterpart, used for the short load, store and shift encodings.
        /// </summary>
        private VLE16InstructionEntry AppendVLE16Instruction(UInt16 usInstruction)
        {
            VLE16InstructionEntry entry;
            if (m_CurrentInstructionEntry != null) {
                entry = new VLE16InstructionEntry(usInstruction);
                m_CurrentInstructionEntry.Add(entry);
                return entry;
            }

            entry = new VLE16InstructionEntry(usInstruction);
            m_code.AppendEntry(entry);

            return entry;
        }
        #endregion  //Code generation
    }
}
