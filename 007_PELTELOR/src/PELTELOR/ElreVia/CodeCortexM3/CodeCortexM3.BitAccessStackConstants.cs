/*
 * Emits Cortex-M3 Thumb and Thumb-2 machine words for several jobs: moving values into FPU
 * registers, accessing single bits in registers and in memory, adjusting the stack, conditional
 * assignment, and loading constants. Each encoding is appended through AppendInstruction. Bit
 * writes to memory use a retry loop of load-exclusive, bit insert and store-exclusive, built from
 * CodeLoadExclusive and CodeStoreExclusive, which are called in that order with the same base
 * register and offset. Constants that are not built inline go through the shared _constantTableOld
 * and _constantTableNew: a load first looks for a reusable entry in the old table, then in the new
 * one, and otherwise adds an entry or starts a fresh table. Flags such as
 * bVersionGreaterEqualV351500 and bVersionGreaterEqualV351600 decide whether extra scratch
 * registers are allocated in the exclusive-access paths.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CodegenInterfaces;
using PELTELOR.ElreVia.TargetSettingsPlugin;
using PELTELOR.ElreVia.CompilerPlugin;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd
    {
        /// <summary>
        /// Moves a general register into an FPU register by appending one 32-bit word per register.
        /// For a pair, the method calls itself on the partners, so both halves of the pair are
        /// transferred.
        /// </summary>
        private void CodeMoveGPR_to_FPR(IRegister RegGPR, IRegister RegFPU)
        {
            Assert(RegFPU.Type == RegisterType.REG&& RegGPR.Type == RegisterType.GP, "Incompatible register type");
            // The FPU register number is halved; the odd member of a pair uses the 0xEE000A90
            // encoding, the even one 0xEE000A10.
            if (RegFPU.Num % 2 == 0)
            {
                uint uiInstr = 0xEE000A10;
                // Example: FPU register 4 is even, so the 0xEE000A10 form gets 2 in bits 16..19,
                // and the GPR number goes into bits 12..15.
                BitHelper.SetBits(ref uiInstr, 16, 4, RegFPU.Num / 2);
                BitHelper.SetBits(ref uiInstr, 12, 4, RegGPR.Num);
                AppendInstruction(uiInstr);
            }
            else
            {
                uint uiInstr = 0xEE000A90;
                BitHelper.SetBits(ref uiInstr, 16, 4, RegFPU.Num / 2);
                BitHelper.SetBits(ref uiInstr, 12, 4, RegGPR.Num);
                AppendInstruction(uiInstr);
            }
            // A paired FPU register needs a paired GPR as its source; the assertion only records
            // an error, and the recursion still runs.
            if (RegFPU.PartnerReg != null)
            {
                Assert(RegGPR.PartnerReg != null, "Invalid register usage");
                CodeMoveGPR_to_FPR(RegGPR.PartnerReg, RegFPU.PartnerReg);
            }
        }

        /// <summary>
        /// Increments Reg in place: Reg is both the operand and the ref destination, and the count
        /// goes to CodeOperatorConst as the constant.
        /// </summary>
        public void CodeIncrement(IRegister Reg, byte byCount)
        {
            CodeOperatorConst(Operator.PRE_INCREMENT, TypeClass.BIT32, Reg, byCount, ref Reg, false);
        }

        /// <summary>
        /// Delegates the copy to the front end, which is cast to IRiscFrontEnd, so the front end
        /// object must implement that interface.
        /// </summary>
        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            ((IRiscFrontEnd)FrontEnd).CodeStringCopy(RegSrc, RegDest, uiSize, tc);
        }

        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
        {
            ((IRiscFrontEnd)FrontEnd).CodeMemcopy(RegSrc, RegDest, count);
        }

        /// <summary>
        /// The answer depends only on the target setting read in Setup; tc and access are ignored,
        /// so every type and access kind gets the same result.
        /// </summary>
        public bool HasDirectAccess(TypeClass tc, Access access)
        {
            if (_bLoadStoreRegisterExclusive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads or writes one bit of a register value. Bits 32..63 of a 64-bit value live in the
        /// partner register, so the register on the accessed side is swapped for its partner and
        /// the bit number is rebased.
        /// </summary>
        public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
        {
            Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
            // Example: nBitNr 40 on a READ uses RegSrc.PartnerReg and bit 8; on any write it uses
            // RegDest.PartnerReg and bit 8 instead.
            if (nBitNr > 31)
            {
                if (access == Access.READ)
                {
                    Assert(RegSrc.PartnerReg != null, "Register not allocated");
                    RegSrc = RegSrc.PartnerReg;
                }
                else
                {
                    Assert(RegDest.PartnerReg != null, "Register not allocated");
                    RegDest = RegDest.PartnerReg;
                }
                nBitNr = nBitNr - 32;
            }
            // Any Access value not listed here falls out of the switch without emitting code.
            switch (access)
            {
                case Access.READ:
                    CodeBitFieldExtract(RegSrc, RegDest, (uint)nBitNr, 1);
                    break;
                // Copies one bit from RegSrc into bit nBitNr of RegDest and keeps the other bits
                // of RegDest unchanged.
                case Access.WRITE_LEAVE_OTHER_BITS:
                    CodeBitFieldInsert(RegSrc, RegDest, (uint)nBitNr, 1);
                    break;
                case Access.WRITE:
                case Access.WRITE_INDIRECT:
                    {
                        // WRITE and WRITE_INDIRECT are conditional on RegSrc: the jump can skip
                        // over the insert. When it does not skip, WRITE stores a constant 1 and
                        // WRITE_INDIRECT stores a constant 0 into the bit.
                        string sLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
                        CodeJump(RegSrc, sLabel, true);
                        // This scratch register is allocated after the jump is emitted, but no
                        // code is generated by the allocation itself, so the skipped path stays
                        // consistent.
                        IRegister RegSetReset = AllocateRegister(TypeClass.BIT32);
                        if (access == Access.WRITE)
                        {
                            CodeLoadConstant(1, TypeClass.BIT32, RegSetReset);
                            CodeBitFieldInsert(RegSetReset, RegDest, (uint)nBitNr, 1);
                        }
                        else if (access == Access.WRITE_INDIRECT)
                        {
                            CodeLoadConstant(0, TypeClass.BIT32, RegSetReset);
                            CodeBitFieldInsert(RegSetReset, RegDest, (uint)nBitNr, 1);
                        }
                        else
                        {
                            Assert(false, "Invalid bit access");
                        }
                        DefineLabel(sLabel);
                        // The register is freed only after the label is defined, so the register
                        // manager's state matches both the skipped path and the path that falls
                        // through.
                        FreeRegister(RegSetReset);
                        break;
                    }
            }
        }

        /// <summary>
        /// Accesses one bit of a value in memory; RegDest supplies the address. The bit number
        /// decides which word is touched and which minimum type size is required.
        /// </summary>
        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
        {
            Assert(_bLoadStoreRegisterExclusive, "No direct memory access possible");
            int nOffset = 0;
            int nSize = Adapter.GetTypeSize(tc);
            // Bits 32..63 are only valid for 8-byte types. The access narrows to the 32-bit word
            // that holds the bit: offset 4 for little-endian and 0 for Motorola order. Example:
            // bit 45 of a little-endian LINT becomes bit 13 at offset 4.
            if (nBitNr > 63)
            {
                Assert(false, "Unexpected bit number!");
            }
            else if (nBitNr > 31)
            {
                Assert(nSize == 8, "Unexpected type for bit access!");
                nBitNr -= 32;
                tc = TypeClass.BIT32;
                // offset of MSB of 64bit
                nOffset = MotorolaByteOrder ? 0 : 4;
            }
            else if(nBitNr > 15)
            {
                // Bits 16..31 need at least a 4-byte type and bits 8..15 at least a 2-byte one;
                // bits 0..7 fit any size.
                Assert(nSize >= 4,"Unexpected type for bit access!");
            }
            else if(nBitNr > 7)
            {
                Assert(nSize >= 2, "Unexpected type for bit access!");
            }

            // v3.5.15.0 or higher: tc64, tc32 only allowed inside CodeLoadExclusive / CodeStoreExclusive
            if (Adapter.IsLInteger(tc)
                && bVersionGreaterEqualV351500)
            {
                // With this flag set, a 64-bit integer type is accessed as a 32-bit word at
                // nOffset.
                tc = TypeClass.BIT32;
            }

            switch (access)
            {
                case Access.READ:
                    {
                        // Reading needs no exclusive pair: one load at nOffset followed by a
                        // one-bit field extract.
                        CodeLoad(tc, RegDest, null, nOffset, RegDest, 0);
                        CodeBitFieldExtract(RegSrc, RegDest, (uint)nBitNr, 1);
                        break;
                    }
                case Access.WRITE_LEAVE_OTHER_BITS:
                case Access.WRITE:
                case Access.WRITE_INDIRECT:
                    {
                        // RegSetReset first receives the loaded word. After CodeStoreExclusive it
                        // refers to the register that holds the store status, because that call
                        // may replace it through ref.
                        IRegister RegSetReset = AllocateRegister(TypeClass.BIT32);

                        if (access == Access.WRITE_LEAVE_OTHER_BITS)
                        {
                            // The retry label sits before the exclusive load. If the exclusive
                            // store reports failure, the whole read-modify-write runs again on a
                            // freshly loaded word, so a concurrent change to the other bits is not
                            // overwritten.
                            string sLabel2 = Adapter.MakeUniqueLabel("__bitaccessRetryLabel__");
                            DefineLabel(sLabel2);
                            CodeLoadExclusive(tc, RegDest, RegSetReset, nOffset);
                            CodeBitFieldInsert(RegSrc, RegSetReset, (uint)nBitNr, 1);
                            CodeStoreExclusive(tc, RegDest, ref RegSetReset, nOffset);
                            CodeJump(RegSetReset, sLabel2, false);
                        }
                        else
                        {
                            string sLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
                            // The conditional jump on RegSrc happens before the exclusive loop, so
                            // a skipped write never touches memory.
                            CodeJump(RegSrc, sLabel, true);

                            string sLabel2 = Adapter.MakeUniqueLabel("__BitaccessRetryLabel__");

                            DefineLabel(sLabel2);
                            CodeLoadExclusive(tc, RegDest, RegSetReset, nOffset);

                            // Without the V351600 flag the constant 1 or 0 is written into RegSrc
                            // itself, which overwrites the caller's value.
                            IRegister RegValue = RegSrc;
                            // don't overwrite RegSrc, if it is required for next instruction
                            if (bVersionGreaterEqualV351600)
                            {
                                RegValue = AllocateRegister(TypeClass.BIT32);
                            }

                            if (access == Access.WRITE)
                            {
                                CodeLoadConstant(1, TypeClass.BIT32, RegValue);
                                CodeBitFieldInsert(RegValue, RegSetReset, (uint)nBitNr, 1);
                            }
                            else if (access == Access.WRITE_INDIRECT)
                            {
                                CodeLoadConstant(0, TypeClass.BIT32, RegValue);
                                CodeBitFieldInsert(RegValue, RegSetReset, (uint)nBitNr, 1);
                            }
                            else
                            {
                                Assert(false, "Invalid bit access");
                            }

                            if (bVersionGreaterEqualV351600)
                            {
                                FreeRegister(RegValue);
                            }

                            // The store may swap RegSetReset for a new status register. The jump
                            // and the FreeRegister below therefore act on the status register, not
                            // on the loaded word.
                            CodeStoreExclusive(tc, RegDest, ref RegSetReset, nOffset);
                            // if store issue, jump back
                            CodeJump(RegSetReset, sLabel2, false);
                            DefineLabel(sLabel);
                        }
                        // Freed once, on the common exit, after both write variants.
                        FreeRegister(RegSetReset);
                        break;
                    }
            }
        }

        /// <summary>
        /// Appends one exclusive load of 1, 2 or 4 bytes from RegBase into RegDest, chosen by the
        /// type size. Only the word form takes an offset.
        /// </summary>
        private void CodeLoadExclusive(TypeClass tc, IRegister RegBase, IRegister RegDest, int nOffset)
        {
            uint uiInstr = 0;
            switch (Adapter.GetTypeSize(tc))
            {
                case 4:
                    // ldrex Rt, [Rn, #imm8]: imm8:00 = offset
                    uiInstr = 0xE8500F00;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegDest);
                    // The word form encodes the offset in words; for example, offset 4 is stored
                    // as imm8 = 1. The offset should be a multiple of 4, because the low two bits
                    // are dropped.
                    SetImm8(ref uiInstr, (uint)(nOffset >> 2));
                    break;
                case 2:
                    // ldrexh Rt, [Rn] (zero extended)
                    uiInstr = 0xE8D00F50;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegDest);
                    Assert(nOffset == 0, "No offset for store exclusive");
                    break;
                case 1:
                    // ldrexb Rt, [Rn] (zero extended)
                    uiInstr = 0xE8D00F40;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegDest);
                    Assert(nOffset == 0, "No offset for store exclusive");
                    break;
                default:
                    Assert(false, "Invalid type size for load exclusive");
                    break;
            }

            AppendInstruction(uiInstr);
        }

        /// <summary>
        /// Appends one exclusive store of RegSrc to RegBase and yields the success status in RegSrc
        /// through ref. With the V351500 flag, a fresh register receives the status, the original
        /// value register is freed, and the ref parameter is redirected to the status register;
        /// otherwise the status overwrites the value register.
        /// </summary>
        private void CodeStoreExclusive(TypeClass tc, IRegister RegBase, ref IRegister RegSrc, int nOffset)
        {
            IRegister ret = RegSrc;
            if(bVersionGreaterEqualV351500)
            {
                ret = AllocateRegister(TypeClass.BIT32);
            }

            uint uiInstr = 0;
            switch (Adapter.GetTypeSize(tc))
            {
                // Word form: status in Rd, value in Rt, offset scaled to words as in
                // CodeLoadExclusive.
                case 4:
                    // strex Rd, Rt, [Rn, #imm8]: imm8:00 = offset
                    uiInstr = 0xE8400000;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegSrc);
                    SetRegD(ref uiInstr, ret);
                    SetImm8(ref uiInstr, (uint)(nOffset >> 2));
                    break;
                case 2:
                    // strexh Rd, Rt, [Rm] 
                    uiInstr = 0xE8C00000;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegSrc);
                    // returned value CAN be the value register! 
                    SetBits(ref uiInstr, 8, 4, 15);
                    // This field tells the halfword form (5) apart from the byte form (4); both
                    // put the status register into the Rm field.
                    SetBits(ref uiInstr, 4, 4, 5);
                    SetRegM(ref uiInstr, ret);
                    Assert(nOffset == 0, "No offset for store exclusive");
                    break;
                case 1:
                    // strexb Rd, Rt, [Rm] 
                    uiInstr = 0xE8C00000;
                    SetRegN(ref uiInstr, RegBase);
                    SetRegT(ref uiInstr, RegSrc);
                    // returned value CAN be the value register! 
                    SetBits(ref uiInstr, 8, 4, 15);
                    SetBits(ref uiInstr, 4, 4, 4);
                    SetRegM(ref uiInstr, ret);
                    Assert(nOffset == 0, "No offset for store exclusive");
                    break;
                default:
                    Assert(false, "Invalid type size for load exclusive");
                    break;
            }

            AppendInstruction(uiInstr);

            // The caller's register reference is replaced only after the instruction is appended,
            // because the encoding above still needs the original value register.
            if(bVersionGreaterEqualV351500)
            {
                FreeRegister(RegSrc);
                RegSrc = ret;
            }
        }

        /// <summary>
        /// The overload without a type class only reports an internal error and emits nothing;
        /// callers use the TypeClass overload.
        /// </summary>
        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
        {
            Assert(false, "Use of obsolete function CodeMemoryBitAccess");
        }

        /// <summary>
        /// Uses no caller register; a scratch register is allocated if the immediate form is not
        /// possible.
        /// </summary>
        public void CodeAllocateStack(int nSize)
        {
            CodeAllocateStack(nSize, null);
        }

        /// <summary>
        /// Lowers SP by nSize bytes. Zero is a no-op, and other sizes must be positive multiples of
        /// 4.
        /// </summary>
        public void CodeAllocateStack(int nSize, IRegister reg)
        {
            if (nSize == 0)
                return;
            Assert(nSize > 0 && (nSize % 4 == 0), "Invalid stack size");
            // Tries the constant form first; a true result means the subtraction was already
            // emitted.
            if (CodeOperatorConst(Operator.PRE_DECREMENT, TypeClass.BIT32, R_SP, nSize, ref R_SP, false))
                return;
            // Fallback: load the size into a register and subtract that register. A
            // caller-supplied reg is used as is and is not freed; only an internally allocated one
            // is released.
            IRegister RegSize = reg;
            if (reg == null)
            {
                RegSize = AllocateRegister(TypeClass.BIT32);
            }
            CodeLoadConstant((long)(uint)nSize, TypeClass.BIT32, RegSize);
            CodeOperator(Operator.PRE_DECREMENT, TypeClass.BIT32, R_SP, RegSize, ref R_SP);
            if (reg == null)
            {
                FreeRegister(RegSize);
            }
        }

        /// <summary>
        /// Builds, but does not append, an instruction that subtracts nSize from SP through a
        /// 12-bit immediate. The assertion limits nSize to 0..254.
        /// </summary>
        private uint MakeAllocateSmallStackInstruction(int nSize)
        {
            Assert(nSize >= 0 && nSize < 255, "cannot allocate stack");

            uint uiInstr = 0xF2A00000;
            //SUBW
            SetRegN(ref uiInstr, R_SP);
            SetImm12(ref uiInstr, (uint)nSize);
            SetRegD(ref uiInstr, R_SP);
            return uiInstr;
        }

        public void CodeFreeStack(int nSize)
        {
            CodeFreeStack(nSize, null);
        }

        /// <summary>
        /// Mirror of CodeAllocateStack: raises SP by nSize through an increment, with the same zero
        /// shortcut, multiple-of-4 rule and scratch-register handling.
        /// </summary>
        public void CodeFreeStack(int nSize, IRegister reg)
        {
            if (nSize == 0)
                return;
            Assert(nSize > 0 && (nSize % 4 == 0), "Invalid stack size");
            if (CodeOperatorConst(Operator.PRE_INCREMENT, TypeClass.BIT32, R_SP, nSize, ref R_SP, false))
                return;
            IRegister RegSize = reg;
            if (reg == null)
            {
                RegSize = AllocateRegister(TypeClass.BIT32);
            }
            CodeLoadConstant((long)(uint)nSize, TypeClass.BIT32, RegSize);
            CodeOperator(Operator.PRE_INCREMENT, TypeClass.BIT32, R_SP, RegSize, ref R_SP);
            if (reg == null)
            {
                FreeRegister(RegSize);
            }
        }

        /// <summary>
        /// Loads a 32-bit value in at most two instructions. The low half comes from a 16-bit Thumb
        /// form when Code16Bit can encode it, otherwise from a 32-bit form with a 16-bit immediate.
        /// </summary>
        private void CodeLoadConstant(uint ui, IRegister RegDest)
        {
            if (!m_16Bit.CodeLoadConstant((ushort)ui, RegDest))
            {
                uint uiInstr = 0xF2400000;
                SetRegD(ref uiInstr, RegDest);
                SetImm16(ref uiInstr, (ushort)ui);

                AppendInstruction(uiInstr);
            }
            // The upper half is written only when it is nonzero. Example: 0x00001234 takes one
            // instruction, while 0x12345678 adds a second one carrying 0x1234.
            ui >>= 16;
            if (ui != 0)
            {
                uint uiInstr = 0xF2C00000;
                SetRegD(ref uiInstr, RegDest);
                SetImm16(ref uiInstr, (ushort)ui);

                AppendInstruction(uiInstr);
            }
        }

        /// <summary>
        /// Sets RegDest = cond ? Reg1 : Reg2, using an IT block followed by 16-bit register moves;
        /// the move encoding splits RegDest into bits 0..2 plus bit 7 so that registers 8..15 can
        /// be reached.
        /// </summary>
        private void CodeAssignCondition(Condition cond, IRegister Reg1, IRegister Reg2, IRegister RegDest)
        {
            ushort uiInstr;

            // RegDest already holds Reg1, so only Reg2 is moved, under the negated condition; an
            // IT block with one conditional instruction suffices.
            if (Reg1 == RegDest)
            {
                CheckConstantTable(4); // one Thumb-2 instr + one Thumb instr

                // it cond// else
                uiInstr = 0xBF00;
                m_16Bit.SetBits(ref uiInstr, 4, 4, (uint)NegateCondition(cond));
                m_16Bit.SetBits(ref uiInstr, 0, 4, 8);
                AppendInstruction(new Instruction16(uiInstr));

                // Mov Reg2 to RegDest 
                uiInstr = 0x4600;
                m_16Bit.SetBits(ref uiInstr, 3, 4, Reg2.Num);
                m_16Bit.SetBits(ref uiInstr, 0, 3, RegDest.Num & 7);
                m_16Bit.SetBit(ref uiInstr, 7, (RegDest.Num & 8) != 0);
                AppendInstruction(new Instruction16(uiInstr));

                return;
            }
            else if (Reg2 == RegDest)
            {
                // RegDest already holds Reg2, so Reg1 is moved only when cond holds.
                CheckConstantTable(4); // one Thumb-2 instr + one Thumb instr

                // it cond// else
                uiInstr = 0xBF00;
                m_16Bit.SetBits(ref uiInstr, 4, 4, (uint)cond);
                m_16Bit.SetBits(ref uiInstr, 0, 4, 8);
                AppendInstruction(new Instruction16(uiInstr));

                // Mov Reg1 to RegDest
                uiInstr = 0x4600;
                m_16Bit.SetBits(ref uiInstr, 3, 4, Reg1.Num);
                m_16Bit.SetBits(ref uiInstr, 0, 3, RegDest.Num & 7);
                m_16Bit.SetBit(ref uiInstr, 7, (RegDest.Num & 8) != 0);
                AppendInstruction(new Instruction16(uiInstr));

                return;
            }

            // General case: an If-Then-Else block of two moves, the first under cond and the
            // second under its inverse.
            CheckConstantTable(6); // one Thumb-2 instr + two Thumb instr
            // else needed, if condition true, although ITE does not allow empty else block
            uiInstr = 0xBF00;
            m_16Bit.SetBits(ref uiInstr, 4, 4, (uint)cond);
            // 4: True cond; ff. Can also be 5 as SP/PC can't be used here (ambig.) 
            // 1100 +NE?0100:0000 => 1101  / 1110
            ushort uiFirst = 4;
            // Bit 3 of the mask is the inverse of the condition's low bit, which is what NE tests,
            // and it marks the second instruction as the else branch; bit 2 ends the block after
            // two instructions.
            bool bNegCond = ((cond & Condition.NE) == Condition.NE);
            m_16Bit.SetBit(ref uiFirst, 3, !bNegCond);
            m_16Bit.SetBits(ref uiInstr, 0, 4, uiFirst);
            AppendInstruction(new Instruction16(uiInstr));

            // Mov Reg1 to RegDest
            uiInstr = 0x4600;
            m_16Bit.SetBits(ref uiInstr, 3, 4, Reg1.Num);
            m_16Bit.SetBits(ref uiInstr, 0, 3, RegDest.Num & 7);
            m_16Bit.SetBit(ref uiInstr, 7, (RegDest.Num & 8) != 0);
            AppendInstruction(new Instruction16(uiInstr));

            // else
            // Mov Reg2 to RegDest 
            uiInstr = 0x4600;
            m_16Bit.SetBits(ref uiInstr, 3, 4, Reg2.Num);
            m_16Bit.SetBits(ref uiInstr, 0, 3, RegDest.Num & 7);
            m_16Bit.SetBit(ref uiInstr, 7, (RegDest.Num & 8) != 0);
            AppendInstruction(new Instruction16(uiInstr));
        }

        /// <summary>
        /// Emits the same two-instruction If-Then-Else header as the general case of
        /// CodeAssignCondition, without the moves; the caller must append exactly the then and else
        /// instructions.
        /// </summary>
        private void CodeIfThen(Condition cond)
        {
            ushort uiInstr = 0xBF00;
            m_16Bit.SetBits(ref uiInstr, 4, 4, (uint)cond);
            // see above "ITE"
            ushort uiFirst = 4;
            bool bNegCond = ((cond & Condition.NE) == Condition.NE);
            m_16Bit.SetBit(ref uiFirst, 3, !bNegCond);
            m_16Bit.SetBits(ref uiInstr, 0, 4, uiFirst);
            AppendInstruction(new Instruction16(uiInstr));
        }

        /// <summary>
        /// Sets RegDest to 1 when cond holds and to 0 otherwise: after the header, the first load
        /// is the then branch and the second the else branch.
        /// </summary>
        private void CodeAssignCondition(Condition cond, IRegister RegDest)
        {
            CheckConstantTable(10); // 4 Thumb instr 
            CodeIfThen(cond);

            // Each branch must be a single instruction to stay inside the IT block; the 32-bit
            // form is used only when the 16-bit load is not possible.
            if (!m_16Bit.CodeLoadConstant(1, RegDest))
            {
                uint uiInstr = 0xF2400000;
                SetRegD(ref uiInstr, RegDest);
                SetImm16(ref uiInstr, 1);
                AppendInstruction(uiInstr);
            }
            if (!m_16Bit.CodeLoadConstant(0, RegDest))
            {
                uint uiInstr = 0xF2400000;
                SetRegD(ref uiInstr, RegDest);
                SetImm16(ref uiInstr, 0);
                AppendInstruction(uiInstr);
            }
        }

        /// <summary>
        /// Integer and non-FPU constants are loaded inline. For a 64-bit type the upper 32 bits go
        /// to the partner register; for example, 0x100000002 puts 2 in RegDest and 1 in its
        /// partner.
        /// </summary>
        public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
        {
            Assert(Adapter.IsScalar(tc), "Unknown constant type");
            // With an FPU, a real constant arrives as its raw bit pattern in l and is placed in
            // the constant table unchanged.
            if (Adapter.IsReal(tc) && bFPU(tc))
            {
                Int64Union union = new Int64Union();
                union.m_long = l;
                CodeLoadFPUConstant(tc, union, RegDest);
            }
            else
            {
                ulong u = (ulong)l;
                CodeLoadConstant((uint)u, RegDest);
                if (Adapter.IsLType(tc))
                {
                    CodeLoadConstant((uint)(u >> 32), RegDest.PartnerReg);
                }
            }
        }

        /// <summary>
        /// Loads a REAL or LREAL through a PC-relative FPU load whose operand is a constant table
        /// entry; the instruction is appended first and linked to its entry through instr.cte.
        /// </summary>
        private void CodeLoadFPUConstant(TypeClass tc, Int64Union union, IRegister RegDest)
        {
            Assert(bFPU(tc), "No REAL constant");
            Assert(RegDest.Type == RegisterType.REG, "Invalid register type");
            int iSize = Adapter.GetTypeSize(tc);
            ConstantType type = ConstantType.Real;
            if (tc == TypeClass.LREAL)
            {
                type = ConstantType.LReal;
            }
            // If a branch over the grown table would no longer be short, CheckConstantTable is
            // called with uint.MaxValue before the normal reservation of instruction plus constant
            // size.
            if (_constantTableNew != null)
            {
                if (!BranchInstructionHelper.IsShortBranchPossible(Condition.AL, (int)_constantTableNew.CodeSize+iSize))
                {
                    CheckConstantTable(uint.MaxValue); 
                }
                CheckConstantTable((uint)(4 + iSize));
            }

            uint uiFPULoadInstr = GetFPULoadStore(true, tc, R_PC, 0, RegDest);
            Instruction32 instr = AppendInstruction(uiFPULoadInstr);

            // An identical constant in the previous table, found within reach of the current
            // offset, is reused and no new entry is added.
            if (_constantTableOld != null)
            {
                ConstantTableEntry pEntryOld = _constantTableOld.FindRealEntry(union.m_ulong, tc, m_code.CurrentOffset);
                if (pEntryOld != null)
                {
                    instr.cte = pEntryOld;
                    return;
                }
            }
            if (_constantTableNew != null)
            {
                ConstantTableEntry pEntry = _constantTableNew.FindRealEntry(union.m_ulong, tc, m_code.CurrentOffset);
                if (pEntry == null)
                {
                    // The first real in a table pulls the table's start address to within
                    // MAX_PCFPUOFFSET - 10 of this instruction, because the FPU load's PC range is
                    // used as the limit here; the start address can only move earlier.
                    if (!_constantTableNew.ContainsReal)
                    {
                        uint newStartAddress = m_code.CurrentOffset + MAX_PCFPUOFFSET - 10;
                        Assert(_constantTableNew.StartAddress > m_code.CurrentOffset+(uint)(iSize), "Invalid constant table");
                        if (_constantTableNew.StartAddress> newStartAddress)
                        {
                            _constantTableNew.StartAddress = newStartAddress;
                        }
                    }

                    pEntry = new ConstantTableEntry(union.m_ulong, -1, -1, type);
                    _constantTableNew.AddConstant(pEntry);
                }
                instr.cte = pEntry;
            }
            else
            {
                // Without a current table, the new one starts at this offset plus the PC range,
                // minus room for a 32-bit instruction.
                _constantTableOld = _constantTableNew;
                uint uiStartAddress = m_code.CurrentOffset + MAX_PCFPUOFFSET - 10/* max t2 instr */;
                _constantTableNew = new ConstantTable(uiStartAddress);
                ConstantTableEntry pEntry = new ConstantTableEntry(union.m_ulong, -1, -1, type);
                _constantTableNew.AddConstant(pEntry);
                instr.cte = pEntry;
            }
        }

        /// <summary>
        /// Loads a 32-bit address constant into RegDest through a PC-relative load, sharing entries
        /// the same way CodeLoadFPUConstant does. The entry is keyed either by a data area or by a
        /// signature relocation id, never both.
        /// </summary>
        private ConstantTableEntry CodeLoadAddressConstant(uint uiAddress, IRegister RegDest, int iArea, int nSignatureIdReloc, ref int nOffset)
        {

            // A signature relocation requires iArea == -1, and an area-based address requires a
            // valid area index.
            if (nSignatureIdReloc >= 0)
            {
                Assert(iArea == -1, "Invalid area");
            }
            else
            {
                Assert(iArea >= 0, "Invalid area");
            }

            // FindAddress can change nOffset through ref; the input value is kept so that a failed
            // lookup leaves the caller's offset untouched.
            int nOffsetIn = nOffset;
            if (_constantTableNew != null)
            {
                if (!BranchInstructionHelper.IsShortBranchPossible(Condition.AL, (int)(_constantTableNew.CodeSize + 4)))
                {
                    CheckConstantTable(uint.MaxValue);
                }
                CheckConstantTable(8);
            }

            uint uiLoadAddrInstr = 0xF85F0000; // pc relative load
            SetRegT(ref uiLoadAddrInstr, RegDest);

            Instruction32 instr = AppendInstruction(uiLoadAddrInstr);

            if (_constantTableOld != null)
            {
                ConstantTableEntry pEntryOld = _constantTableOld.FindAddress(uiAddress, iArea, nSignatureIdReloc, m_code.CurrentOffset, ref nOffset);
                if (pEntryOld != null)
                {
                    instr.cte = pEntryOld;
                    return pEntryOld;
                }
            }

            // reset nOffset
            nOffset = nOffsetIn;

            // A new entry is typed SignatureAddress for signature relocations and Address
            // otherwise; the entry is returned so that callers can read the constant actually
            // placed.
            if (_constantTableNew != null)
            {
                ConstantTableEntry pEntry = _constantTableNew.FindAddress(uiAddress, iArea, nSignatureIdReloc, m_code.CurrentOffset, ref nOffset);
                if (pEntry == null)
                {
                    if (nSignatureIdReloc >= 0)
                    {
                        pEntry = new ConstantTableEntry(uiAddress, iArea, nSignatureIdReloc, ConstantType.SignatureAddress);
                    }
                    else
                    {
                        pEntry = new ConstantTableEntry(uiAddress, iArea, nSignatureIdReloc, ConstantType.Address);
                    }

                    _constantTableNew.AddConstant(pEntry);
                }
                instr.cte = pEntry;
                return pEntry;
            }
            else
            {
                // reset nOffset
                nOffset = nOffsetIn;

                _constantTableOld = _constantTableNew;
                uint uiStartAddress = m_code.CurrentOffset + MAX_PCOFFSET - 10/* max t2 instr */;
                _constantTableNew = new ConstantTable(uiStartAddress);
                ConstantType type = ConstantType.Address;
                if (nSignatureIdReloc >= 0)
                {
                    type = ConstantType.SignatureAddress;
                }
                ConstantTableEntry pEntry = new ConstantTableEntry(uiAddress, iArea, nSignatureIdReloc, type);
                _constantTableNew.AddConstant(pEntry);
                instr.cte = pEntry;
                return pEntry;
            }
        }

        /// <summary>
        /// Loads an address that is resolved by a relocation on nSignatureId, with 1 as the
        /// placeholder address value, then sets _bDoDirectCall so that later call code can rely on
        /// this load.
        /// </summary>
        public void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId)
        {
            int nOffset = 0;
            CodeLoadAddressConstant(1, RegDest, -1, nSignatureId, ref nOffset);

            _bDoDirectCall = true;
        }

        /// <summary>
        /// Puts the string bytes inline in the code and jumps over them with a branch that is
        /// expected to leave its return address in LR. That LR value minus 1 gives RegDest the
        /// string's address, because Thumb return addresses have bit 0 set.
        /// </summary>
        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
        {
            IRegister RegAddr = AllocateRegister(TypeClass.BIT32);
            // LR is saved first, because the branch overwrites it; it is restored from RegAddr at
            // the end.
            CodeMove(R_LR, RegAddr);
            StringConstantEntry strEntry = null;

            if (tc == TypeClass.STRING)
            {
                // STRING uses the default single-byte encoding; every other type class is encoded
                // as UTF-16.
                strEntry = new StringConstantEntry(st, Encoding.Default);
            }
            else
            {
                strEntry = new StringConstantEntry(st, Encoding.Unicode);
            }

            // Reserves the string plus the branch up front, so that no constant table can be
            // placed between the branch and the string data.
            CheckConstantTable(strEntry.CodeSize + 16);//that's way to large as we need an additional instruction of max 10Bytes, but u can not predict if the branch will be large :(
            AppendInstruction(MakeBranchInstruction(Condition.AL, (int)strEntry.CodeSize, true));
            m_code.AppendEntry(strEntry);
            // Example: if LR holds the string address + 1, this decrement yields the string
            // address in RegDest.
            CodeOperatorConst(Operator.PRE_DECREMENT, TypeClass.DINT, R_LR, 1, ref RegDest, false);
            CodeMove(RegAddr, R_LR);
            FreeRegister(RegAddr);
        }
    }
}
