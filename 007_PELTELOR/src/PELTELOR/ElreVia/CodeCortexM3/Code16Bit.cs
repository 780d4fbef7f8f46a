/*
 * Encodes 16-bit Thumb instructions for the Cortex-M3 generator and appends them to the owning
 * CodeCortexM3, wrapped as Instruction16. Most Code methods return false, having appended nothing,
 * when the operands don't fit a 16-bit form: registers above R7, immediates out of range, or an
 * unsupported type or size. That lets the caller try another encoding. Make methods return the
 * encoding without appending it. Each encoding starts from a fixed opcode constant, and its fields
 * are filled in by SetReg, SetImm* and SetBits, which widen to 32 bits for BitHelper and truncate
 * back. Type size and signedness come from _cpu.Adapter, and some paths call back into _cpu for
 * masking and extension.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
    public class Code16Bit
    {
        /// <summary>
        /// Owning generator: the target of all appended instructions and the source of assertions,
        /// adapter queries and the unaligned-access flag.
        /// </summary>
        private CodeCortexM3 _cpu;

        /// <summary>
        /// Read from _cpu on each use; when true, a misaligned halfword or word offset in the
        /// immediate load and store methods returns false instead of reaching the assertion.
        /// </summary>
        private bool UnalignedMemoryAccess
        {
            get { return _cpu.UnalignedMemoryAccess; }
        }

        #region public methods

        public Code16Bit(CodeCortexM3 cpu)
        {
            _cpu = cpu;
        }

        /// <summary>
        /// Builds the PUSH register-list encoding without appending it. Bit n stands for Rn
        /// (R0–R7), and LR goes to bit 8. Any other high register returns false and leaves
        /// usInstruction at 0. Example: R4 and LR set bits 4 and 8, giving 0xB400 | 0x110 = 0xB510.
        /// A register listed twice sets the same bit twice, so duplicates collapse.
        /// </summary>
        public bool MakePush(out ushort usInstruction, params IRegister[] regs)
        {
            usInstruction = 0;

            // At least 1 reg?
            _cpu.Assert(regs.Length >= 1, "Invalid push");

            // Construct register bit pattern for the first uint
            UInt32 upperR4_7 = 0;

            foreach (IRegister reg in regs)
            {
                // The 16-bit list holds only R0–R7 plus one extra bit, so LR (number 14) is mapped
                // to bit 8 rather than bit 14.
                if (reg.Num == 14u)			// LR?! --> R14
                    SetBit(ref upperR4_7, 8, true);
                else
                {
                    if (!Is16BitReg(reg))
                        return false;

                    SetBit(ref upperR4_7, reg.Num, true);
                }
            }

            usInstruction = (ushort)(0xB400 | (ushort)upperR4_7);	// PUSH
            return true;
        }

        /// <summary>
        /// Appends only when MakePush succeeded; on false nothing is emitted.
        /// </summary>
        public bool CodePush(params IRegister[] regs)
        {
            UInt16 usInstruction = 0;
            if (MakePush(out usInstruction, regs))
            {
                AppendInstruction(usInstruction);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Mirrors push, but bit 8 stands for PC instead of LR. The mask is local, so a rejected
        /// high register returns false before anything is appended.
        /// </summary>
        public bool CodePop(params IRegister[] regs)
        {
            // At least 1 reg?
            _cpu.Assert(regs.Length >= 1, "Invalid pop");


            // Construct register bit pattern for the first uint
            UInt32 mask = 0;

            foreach (IRegister reg in regs)
            {
                if (reg.Num == 15u)		// PC?
                    SetBit(ref mask, 8, true);
                else
                {
                    if (!Is16BitReg(reg))
                        return false;

                    SetBit(ref mask, reg.Num, true);
                }
            }

            // Example: R0 and PC set bits 0 and 8, giving 0xBC00 | 0x101 = 0xBD01.
            UInt16 us = (UInt16)(0xBC00 | (ushort)mask);	// POP

            AppendInstruction(us);
            return true;
        }

        /// <summary>
        /// Uses the high-register MOV form, so any of R0–R15 fits and the method always appends.
        /// The source goes to bits 3–6 as 4 bits. The destination is split: its low 3 bits go to
        /// bits 0–2 and its bit 3 to bit 7. Example: R9 to R10 gives 0x4600 | 0x48 | 0x80 | 2 =
        /// 0x46CA.
        /// </summary>
        public void CodeMove(IRegister RegSource, IRegister RegDest)
        {
            UInt16 usInstruction = 0x4600;	// MOV (register)

            SetBits(ref usInstruction, 3, 4, RegSource.Num);

            SetBits(ref usInstruction, 0, 3, RegDest.Num & 7u);
            SetBit(ref usInstruction, 7, ((RegDest.Num & 8u) != 0u));

            AppendInstruction(usInstruction);
        }

        /// <summary>
        /// Returns false only for a high register. The register goes to bits 8–10, and the byte is
        /// ORed into the clear low 8 bits of 0x2800.
        /// </summary>
        public bool CodeCompareImmediate(IRegister RegCond, byte by)
        {
            if (!Is16BitReg(RegCond))
                return false;

            UInt16 ui = 0x2800;	// CMP (immediate)

            SetReg(ref ui, RegCond, 8);
            SetImmediate8us(ref ui, by);

            AppendInstruction(ui);
            return true;

        }

        /// <summary>
        /// Uses the low-register form when both registers are below 8. Otherwise it uses the
        /// high-register form, with Reg1 split across bits 0–2 and bit 7 as in CodeMove. Either way
        /// it appends and returns true.
        /// </summary>
        public bool CodeCompareRegister(IRegister Reg1, IRegister Reg2)
        {
            // Both regs 3 bit?

            if (Reg1.Num < 8 && Reg2.Num < 8)
            {
                UInt16 us = 0x4280;	// CMP (register)

                SetReg(ref us, Reg1, 0);
                SetReg(ref us, Reg2, 3);

                AppendInstruction(us);
                return true;
            }

            UInt16 usNot3Bit = 0x4500;	// CMP (high register)

            SetBits(ref usNot3Bit, 0, 3, Reg1.Num & 7u);
            SetBit(ref usNot3Bit, 7, (Reg1.Num & 8u) >> 3 == 1u);

            SetBits(ref usNot3Bit, 3, 4, Reg2.Num);
            AppendInstruction(usNot3Bit);
            return true;
        }

        /// <summary>
        /// Returns the encoding only; the caller decides where it goes. The offset field is
        /// (nDistance - 2) shifted right once. Example: nDistance 10 gives 4, so an unconditional
        /// branch is 0xE004.
        /// </summary>
        public UInt16 MakeBranchInstruction(Condition cond, int nDistance)
        {
            _cpu.Assert(nDistance % 2 == 0, "Branch distance not even");

            UInt16 usInstruction = 0;

            UInt32 uiDest = (UInt32)(nDistance - 2) >> 1;	// see manual


            if (cond == Condition.AL)
            {
                _cpu.Assert(nDistance >= -2048 && nDistance <= 2048, "Branch distance too long");

                usInstruction = 0xE000;	// B
                SetBits(ref usInstruction, 0, 11, uiDest);
            }
            else
            {
                _cpu.Assert(nDistance >= -256 && nDistance <= 256, "Branch distance too long");

                usInstruction = 0xD000;	// B<cond>
                // The numeric value of the Condition enum is placed directly into bits 8–11 as the
                // condition field.
                SetBits(ref usInstruction, 8, 4, (UInt32)cond);
                SetBits(ref usInstruction, 0, 8, uiDest);
            }
            return usInstruction;
        }

        /// <summary>
        /// Only values 0..255 into R0–R7 succeed. Anything larger, or a high register, returns
        /// false so the constant must be loaded another way.
        /// </summary>
        public bool CodeLoadConstant(ushort us, IRegister RegDest)
        {
            if (!Is16BitReg(RegDest))
                return false;

            if (!FitsInImmediate8U(us))
                return false;

            UInt16 usInstruction = 0x2000;	// MOV (immediate)
            SetBits(ref usInstruction, 0, 8, us);
            SetReg(ref usInstruction, RegDest, 8);

            AppendInstruction(usInstruction);
            return true;
        }

        /// <summary>
        /// The offset is shifted right by 2 into an 8-bit word count, so it must lie in 0..1020.
        /// Example: R1 with offset 12 gives count 3 and 0x4903. Negative offsets shift to a
        /// negative count and return false, as does offset 1024 (count 256).
        /// </summary>
        public bool MakeLoadLiteral(UInt32 uiReg, int nPCRelativeOffset, out UInt16 usInstruction)
        {
            _cpu.Assert(nPCRelativeOffset % 2 == 0, "Odd offset");

            usInstruction = 0;

            if (uiReg > 7u)
                return false;

            int i = (nPCRelativeOffset >> 2);

            if (i < 0 || i > 255)
                return false;

            usInstruction = 0x4800;	// LDR (literal)
            SetBits(ref usInstruction, 8, 3, uiReg);

            SetImm8(ref usInstruction, (UInt16)i);
            return true;
        }

        /// <summary>
        /// Real and L types are rejected up front. Each case then enforces the operand shape its
        /// 16-bit encoding allows. Every false return happens before anything is appended.
        /// </summary>
        public bool CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
        {
            if (_cpu.Adapter.IsReal(tc) || _cpu.Adapter.IsLType(tc))
                return false;

            switch (op)
            {
                // ADD
                case Operator.Plus:
                case Operator.PlusAsm:

                    // When Reg1 is also the destination, the high-register ADD form adds Reg2 into
                    // Reg1 in place. This form accepts R0–R15, so no low-register check is made.
                    // Reg2 takes bits 3–6, and Reg1 is split across bits 0–2 and bit 7.
                    if (Reg1 == RegDest)
                    {
                        UInt16 us1 = 0x4400;	// ADD (high register)

                        SetBits(ref us1, 3, 4, Reg2.Num);
                        SetBits(ref us1, 0, 3, Reg1.Num & 7u);
                        SetBit(ref us1, 7, ((Reg1.Num & 8u) != 0u));

                        AppendInstruction(us1);
                        return true;
                    }


                    if (!Is16BitReg(Reg1) || !Is16BitReg(Reg2) || !Is16BitReg(RegDest))
                        return false;

                    // Three-register form: Reg1 goes to bits 3–5, Reg2 to 6–8 and RegDest to 0–2.
                    // Example: R1 + R2 into R3 gives 0x1800 | 0x08 | 0x80 | 3 = 0x188B.
                    UInt16 us = 0x1800;	// ADD (register)

                    SetReg(ref us, Reg1, 3);
                    SetReg(ref us, Reg2, 6);
                    SetReg(ref us, RegDest, 0);

                    AppendInstruction(us);
                    return true;

                // AND / XOR
                case Operator.And:
                case Operator.BitAnd:
                case Operator.Xor:
                case Operator.BitXor:
                    {
                        // AND and EOR are two-operand here: RegDest is both the first source and
                        // the result, so Reg1 must be the same register.
                        if (Reg1 != RegDest)
                            return false;

                        if (!Is16BitReg(Reg1) || !Is16BitReg(Reg2))
                            return false;

                        UInt16 us2 = 0;

                        switch (op)
                        {
                            case Operator.And:
                            case Operator.BitAnd:
                                us2 = 0x4000;	// AND
                                break;
                            case Operator.Xor:
                            case Operator.BitXor:
                                us2 = 0x4040;	// EOR
                                break;


                            case Operator.Or:
                            case Operator.BitOr:
                                us2 = 0x4300;	// ORR
                                break;

                            default:
                                _cpu.Assert(false, "Unknown operator");
                                return false;
                        }

                        SetReg(ref us2, RegDest, 0);
                        SetReg(ref us2, Reg2, 3);

                        AppendInstruction(us2);
                        return true;
                    }


                // SUB
                case Operator.Minus:
                case Operator.MinusAsm:
                    {
                        if (!Is16BitReg(Reg1) || !Is16BitReg(Reg2) || !Is16BitReg(RegDest))
                            return false;

                        // The result is Reg1 minus Reg2, with Reg1 in bits 3–5 and Reg2 in bits
                        // 6–8; unlike ADD, there is no in-place high-register variant.
                        UInt16 us1 = 0x1A00;	// SUB (register)

                        SetReg(ref us1, Reg1, 3);
                        SetReg(ref us1, Reg2, 6);
                        SetReg(ref us1, RegDest, 0);

                        AppendInstruction(us1);
                        return true;
                    }


                // NOT
                case Operator.Not:
                    {
                        // Bool and Bit types get false here, so their negation has to be coded by
                        // the caller some other way.
                        if (tc == TypeClass.Bool || tc == TypeClass.Bit)
                            return false;

                        if (!Is16BitReg(Reg1) || !Is16BitReg(RegDest))
                            return false;

                        UInt16 usInstruction = 0x43C0;	// MVN

                        SetReg(ref usInstruction, RegDest, 0);
                        SetReg(ref usInstruction, Reg1, 3);
                        AppendInstruction(usInstruction);
                        // MVN sets the upper bits too, so narrower types are extended to their
                        // type's width again afterwards.
                        _cpu.CodeExtendRegister(tc, RegDest);
                        return true;
                    }


                // ROR
                case Operator.Ror:
                    {
                        // Two-operand like AND. For types under 4 bytes, the register first goes
                        // through _cpu.CodeMaskRegister with the byte size before the rotate.
                        // Afterwards the result is sign- or zero-extended back to the type,
                        // depending on Adapter.IsSigned.
                        if (Reg1 != RegDest)
                            return false;

                        if (!Is16BitReg(Reg1) || !Is16BitReg(Reg2))
                            return false;

                        int nSize = _cpu.Adapter.GetTypeSize(tc);
                        if (nSize < 4)
                            _cpu.CodeMaskRegister(Reg1, RegDest, nSize);

                        UInt16 usInstruction = 0x41C0;	// ROR (register)

                        SetReg(ref usInstruction, RegDest, 0);
                        SetReg(ref usInstruction, Reg2, 3);
                        AppendInstruction(usInstruction);


                        if (_cpu.Adapter.IsSigned(tc))
                            _cpu.CodeSignExtend(RegDest, RegDest, tc);
                        else
                            _cpu.CodeZeroExtend(RegDest, RegDest, tc);

                        return true;
                    }


                // SHL / SHR
                case Operator.Shl:
                case Operator.Shr:
                    {
                        if (Reg1 != RegDest)
                            return false;

                        if (!Is16BitReg(Reg1) || !Is16BitReg(Reg2))
                            return false;

                        // Shr picks ASR for signed types and LSR for unsigned ones. Only a signed
                        // left shift is followed by sign extension; unsigned shifts and right
                        // shifts are left as the instruction produced them.
                        bool bSigned = _cpu.Adapter.IsSigned(tc);

                        UInt16 us8 = 0;

                        if (op == Operator.Shl)
                            us8 = 0x4080;	// LSL (register)
                        else if (bSigned)
                            us8 = 0x4100;	// ASR (register)
                        else
                            us8 = 0x40C0;	// LSR (register)


                        SetReg(ref us8, RegDest, 0);
                        SetReg(ref us8, Reg2, 3);

                        AppendInstruction(us8);

                        if (bSigned && op == Operator.Shl)
                            _cpu.CodeSignExtend(RegDest, RegDest, tc);

                        return true;
                    }


                // MUL
                case Operator.Mul:
                case Operator.MulAsm:
                    {
                        // The 16-bit MUL writes its result into the register in bits 0–2, which is
                        // also a source. So Reg2 must already be RegDest, and Reg1 goes into bits
                        // 3–5.
                        if (Reg2 != RegDest)
                            return false;
                        if (!Is16BitReg(Reg2) || !Is16BitReg(Reg1))
                            return false;
                        UInt16 us7 = 0x4340;	// MUL
                        SetReg(ref us7, RegDest, 0);
                        SetReg(ref us7, Reg1, 3);

                        AppendInstruction(us7);
                        return true;
                    }

                default:
                    return false;
            }
        }

        /// <summary>
        /// Codes an operator with constant l as second operand. When bOp1IsConst says the constant
        /// was really the first operand, it is accepted only for operators the adapter reports as
        /// commutative. Non-scalar, real and L types return false.
        /// </summary>
        public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
        {

            if (_cpu.Adapter.IsReal(tc) || _cpu.Adapter.IsLType(tc) || !_cpu.Adapter.IsScalar(tc))
                return false;


            if (bOp1IsConst && !_cpu.Adapter.IsCommutative(op))
                return false;

            switch (op)
            {
                // shifts
                case Operator.Shl:
                case Operator.Shr:
                    {
                        if (!Is16BitReg(Reg1) || !Is16BitReg(RegDest))
                            return false;

                        // A negative count returns false. A zero count is coded as a plain move,
                        // which avoids the imm5 = 0 encoding that means a shift by 32 for LSR and
                        // ASR.
                        if (l < 0)
                            return false;

                        if (l == 0)
                        {
                            CodeMove(Reg1, RegDest);
                            return true;
                        }

                        bool bSigned = _cpu.Adapter.IsSigned(tc);
                        // Counts are reduced modulo 32 before encoding, e.g. 35 becomes 3.
                        UInt16 ui = (UInt16)(l % 32);

                        UInt16 usInstruction = 0;

                        if (op == Operator.Shl)
                            usInstruction = 0x0000;	// LSL (immediate)
                        else if (bSigned)
                            usInstruction = 0x1000;	// ASR (immediate)
                        else
                            usInstruction = 0x0800;	// LSR (immediate)

                        // RegDest goes to bits 0–2, Reg1 to 3–5, and the count to the 5-bit field
                        // at bits 6–10.
                        SetReg(ref usInstruction, RegDest, 0);
                        SetReg(ref usInstruction, Reg1, 3);
                        SetImm5(ref usInstruction, ui);

                        AppendInstruction(usInstruction);

                        if (bSigned && op == Operator.Shl)
                            _cpu.CodeSignExtend(RegDest, RegDest, tc);

                        return true;
                    }

                // ADD/ SUB
                case Operator.PlusAsm:
                case Operator.Plus:
                case Operator.MinusAsm:
                case Operator.Minus:
                    {
                        // We don't have 3 bit registers; can't compute destination!
                        if (!Is16BitReg(Reg1) || !Is16BitReg(RegDest))
                            return false;

                        UInt16 usInstruction = 0;

                        // In place (Reg1 == RegDest), the 8-bit immediate form allows 0..255.
                        // Example: R2 + 200 gives 0x3000 | 0x200 | 0xC8 = 0x32C8. Otherwise the
                        // 3-bit form allows only 0..7. Example: R0 + 5 into R1 gives 0x1C00 |
                        // 0x140 | 1 = 0x1D41. Negative constants fail both range checks.
                        if (Reg1 == RegDest)
                        {
                            if (!FitsInImmediate8U(l))
                                return false;

                            if (op == Operator.PlusAsm || op == Operator.Plus)
                                usInstruction = 0x3000;	// ADD (immediate 8)
                            else
                                usInstruction = 0x3800;	// SUB (immediate 8)

                            SetReg(ref usInstruction, Reg1, 8);
                            SetImm8(ref usInstruction, (UInt16)l);
                        }
                        else
                        {
                            if (!FitsInImmediate3U(l))
                                return false;

                            if (op == Operator.PlusAsm || op == Operator.Plus)
                                usInstruction = 0x1C00;	// ADD (immediate 3)
                            else
                                usInstruction = 0x1E00;	// SUB (immediate 3)

                            SetReg(ref usInstruction, Reg1, 3);
                            SetReg(ref usInstruction, RegDest, 0);
                            SetImm3(ref usInstruction, (UInt16)l);
                        }

                        AppendInstruction(usInstruction);
                        return true;
                    }
            }

            // Operators not handled above, and the non-commutative case rejected earlier, leave
            // nothing appended.
            return false;
        }

        /// <summary>
        /// Any nonzero uiShift returns false, since the 16-bit register-offset loads carry no
        /// shift. Size 0 is treated like a byte. The opcode depends on size and signedness. RegBase
        /// goes to bits 3–5, RegOffset to 6–8 and RegDest to 0–2.
        /// </summary>
        public bool CodeLoadRegisterRegister(TypeClass tc, IRegister RegBase, IRegister RegOffset, IRegister RegDest, UInt32 uiShift)
        {
            if (uiShift > 0u || !Is16BitReg(RegBase) || !Is16BitReg(RegOffset) || !Is16BitReg(RegDest))
                return false;

            int nSize = _cpu.Adapter.GetTypeSize(tc);
            bool bSigned = _cpu.Adapter.IsSigned(tc);

            UInt16 us = 0;

            switch (nSize)
            {
                case 0:
                case 1:
                    if (!bSigned)
                        us = 0x5C00;				// unsigned byte
                    else
                        us = 0x5600;				// signed byte
                    break;

                case 2:
                    if (!bSigned)
                        us = 0x5A00;	// unsigned halfword
                    else
                        us = 0x5E00;	// signed halfword
                    break;

                case 4:
                    us = 0x5800;	// word
                    break;

                default:
                    _cpu.Assert(false, "Unknown type size");
                    return false;
            }

            SetReg(ref us, RegBase, 3);
            SetReg(ref us, RegOffset, 6);
            SetReg(ref us, RegDest, 0);


            AppendInstruction(us);

            return true;
        }

        /// <summary>
        /// Stores don't depend on signedness, so each size has a single opcode. The register layout
        /// matches CodeLoadRegisterRegister, with RegSrc in bits 0–2.
        /// </summary>
        public bool CodeStoreRegisterRegister(TypeClass tc, IRegister RegBase, IRegister RegOffset, IRegister RegSrc, UInt32 uiShift)
        {
            if (uiShift > 0u || !Is16BitReg(RegBase) || !Is16BitReg(RegOffset) || !Is16BitReg(RegSrc))
                return false;

            int nSize = _cpu.Adapter.GetTypeSize(tc);
            UInt16 us = 0;

            switch (nSize)
            {
                case 0:
                case 1:
                    us = 0x5400;				// unsigned byte
                    break;

                case 2:
                    us = 0x5200;	// unsigned halfword
                    break;

                case 4:
                    us = 0x5000;	// word
                    break;

                default:
                    _cpu.Assert(false, "Unknown type size");
                    return false;
            }

            SetReg(ref us, RegSrc, 0);
            SetReg(ref us, RegBase, 3);
            SetReg(ref us, RegOffset, 6);

            AppendInstruction(us);
            return true;
        }

        /// <summary>
        /// The byte offset is scaled by the access size and must then fit 5 bits. That gives bytes
        /// 0..31, halfwords at even offsets 0..62, and words at multiples of 4 from 0..124.
        /// Example: word offset 20 scales to 5 and is accepted; 128 scales to 32 and returns false.
        /// </summary>
        public bool CodeLoadImmediate(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
        {
            bool bSigned = _cpu.Adapter.IsSigned(tc);
            int nSize = _cpu.Adapter.GetTypeSize(tc);

            // Signed type smaller than 32 bit --> no 16 bit instr. exists
            if (bSigned && nSize < 4)
                return false;

            if (!Is16BitReg(RegBase) || !Is16BitReg(RegDest))
                return false;

            UInt16 us = 0;

            switch (nSize)
            {
                case 0:
                case 1:
                    us = 0x7800;				// unsigned byte
                    break;

                case 2:
                    // With UnalignedMemoryAccess set, an odd halfword offset returns false so the
                    // caller can use another encoding. Without it, the offset is asserted to be
                    // even.
                    if (UnalignedMemoryAccess && nOffset % 2 != 0)
                        return false;
                    _cpu.Assert((nOffset) % 2 == 0, "Odd offset");
                    nOffset = nOffset >> 1;
                    us = 0x8800;	// unsigned halfword
                    break;

                case 4:
                    if (UnalignedMemoryAccess && nOffset % 4 != 0)
                        return false;
                    _cpu.Assert((nOffset) % 4 == 0, "Odd offset");
                    nOffset = nOffset >> 2;
                    us = 0x6800;	// word
                    break;

                default:
                    _cpu.Assert(false, "Unknown type size");
                    return false;
            }

            // The check masks out bits 0–4 and requires the rest to be zero. Negative offsets keep
            // their high bits through the arithmetic shift, so they fail here too.
            if (!FitsInImmediate5U(nOffset))
                return false;

            SetReg(ref us, RegBase, 3);
            SetReg(ref us, RegDest, 0);
            SetImm5(ref us, (ushort)nOffset);

            AppendInstruction(us);

            return true;

        }

        /// <summary>
        /// Same offset scaling and 5-bit limit as CodeLoadImmediate, but with no signedness
        /// restriction, since a store writes only the low bytes.
        /// </summary>
        public bool CodeStoreImmediate(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
        {
            if (!Is16BitReg(RegBase) || !Is16BitReg(RegSrc))
                return false;

            int nSize = _cpu.Adapter.GetTypeSize(tc);
            UInt16 us = 0;

            switch (nSize)
            {
                case 0:
                case 1:
                    us = 0x7000;			// unsigned byte
                    break;

                case 2:
                    if (UnalignedMemoryAccess && nOffset % 2 != 0)
                        return false;
                    _cpu.Assert((nOffset) % 2 == 0, "Odd offset");
                    nOffset = nOffset >> 1;
                    us = 0x8000;	// unsigned halfword
                    break;

                case 4:
                    if (UnalignedMemoryAccess && nOffset % 4 != 0)
                        return false;
                    _cpu.Assert((nOffset) % 4 == 0, "Odd offset");
                    nOffset = nOffset >> 2;
                    us = 0x6000;				// word
                    break;

                default:
                    _cpu.Assert(false, "Unknown type size");
                    return false;
            }

            if (!FitsInImmediate5U(nOffset))
                return false;

            SetReg(ref us, RegBase, 3);
            SetReg(ref us, RegSrc, 0);
            SetImm5(ref us, (ushort)nOffset);

            AppendInstruction(us);
            return true;
        }

        /// <summary>
        /// A 32-bit type needs no extension and returns true without emitting anything. Sizes other
        /// than 1, 2 or 4 bytes, including 0, return false.
        /// </summary>
        public bool CodeZeroExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
        {
            if (!Is16BitReg(RegSrc) || !Is16BitReg(RegDest))
                return false;

            int nSizeBit = _cpu.Adapter.GetTypeSize(tc) * 8;
            UInt16 us = 0;

            if (nSizeBit == 32)
                return true;

            if (nSizeBit == 8)
                us = 0xB2C0;	// UXTB
            else if (nSizeBit == 16)
                us = 0xB280;	// UXTH
            else
                return false;

            SetReg(ref us, RegSrc, 3);
            SetReg(ref us, RegDest, 0);

            AppendInstruction(us);
            return true;
        }

        /// <summary>
        /// Same size handling as CodeZeroExtend, but emits SXTB or SXTH.
        /// </summary>
        public bool CodeSignExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
        {
            if (!Is16BitReg(RegSrc) || !Is16BitReg(RegDest))
                return false;


            int nSizeBit = _cpu.Adapter.GetTypeSize(tc) * 8;

            UInt16 us = 0;

            if (nSizeBit == 32)
                return true;

            if (nSizeBit == 8)
                us = 0xB240;	// SXTB
            else if (nSizeBit == 16)
                us = 0xB200;	// SXTH
            else
                return false;


            SetReg(ref us, RegSrc, 3);
            SetReg(ref us, RegDest, 0);

            AppendInstruction(us);
            return true;
        }

        #endregion
        #region private Methods

        /// <summary>
        /// True for 0..255; the ushort overload serves CodeLoadConstant.
        /// </summary>
        private bool FitsInImmediate8U(ushort us)
        {
            if (us >= 0 && us <= 255)
                return true;

            return false;
        }

        /// <summary>
        /// Signed variant used for operator constants, so negative values are rejected.
        /// </summary>
        private bool FitsInImmediate8U(long l)
        {
            if (l >= 0 && l <= 255)
                return true;

            return false;
        }


        private bool FitsInImmediate5U(int nOffset)
        {
            if ((nOffset & ~31) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// True only for 0..7; any negative value keeps bits above bit 2 and fails.
        /// </summary>
        private bool FitsInImmediate3U(long l)
        {
            if ((l & (~7)) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// The only place this class emits code: each halfword is wrapped in an Instruction16 and
        /// handed to the generator.
        /// </summary>
        private void AppendInstruction(UInt16 usInstruction)
        {
            _cpu.AppendInstruction(new Instruction16(usInstruction));
        }

        /// <summary>
        /// Plain OR without clearing, so the low 8 bits of the target must already be zero, as they
        /// are in the CMP opcode constant.
        /// </summary>
        private void SetImmediate8us(ref UInt16 usInstruction, byte by)
        {
            usInstruction = (UInt16)(usInstruction | by);
        }

        /// <summary>
        /// Writes the register number into a 3-bit field at nPos. Callers check Is16BitReg first
        /// where a high register could appear.
        /// </summary>
        private void SetReg(ref UInt16 us, IRegister reg, int nPos)
        {
            SetBits(ref us, nPos, 3, reg.Num);
        }

        /// <summary>
        /// True for R0–R7, the registers most 16-bit encodings can name in a 3-bit field.
        /// </summary>
        private bool Is16BitReg(IRegister reg)
        {
            if (reg.Num > 7u)
                return false;

            return true;
        }

        public void SetImm8(ref UInt16 us, UInt16 usImm8)
        {
            SetBits(ref us, 0, 8, usImm8);
        }

        /// <summary>
        /// The 3-bit immediate field occupies bits 6–8, as used by ADD and SUB (immediate 3).
        /// </summary>
        public void SetImm3(ref UInt16 us, UInt16 usImm3)
        {
            SetBits(ref us, 6, 3, usImm3);
        }

        /// <summary>
        /// The 5-bit field at bits 6–10 holds shift counts and scaled load/store offsets.
        /// </summary>
        public void SetImm5(ref UInt16 us, ushort usImm5)
        {
            SetBits(ref us, 6, 5, usImm5);
        }

        /// <summary>
        /// Widens to 32 bits for BitHelper and truncates back, so a position above 15 is lost in
        /// the truncation.
        /// </summary>
        public void SetBit(ref UInt16 us, int nPos, bool bSet)
        {
            UInt32 ui = us;
            BitHelper.SetBit(ref ui, nPos, bSet);
            us = (ushort)ui;
        }

        /// <summary>
        /// Used for the PUSH and POP masks, where the register number is used directly as the bit
        /// position.
        /// </summary>
        public void SetBit(ref UInt32 ui, UInt32 uiPos, bool bSet)
        {
            BitHelper.SetBit(ref ui, (int)uiPos, bSet);
        }

        /// <summary>
        /// Same widen-and-truncate approach as SetBit, for a field of nLen bits starting at nPos.
        /// </summary>
        public void SetBits(ref UInt16 us, int nPos, int nLen, UInt32 uiValue)
        {
            UInt32 ui = us;
            BitHelper.SetBits(ref ui, nPos, nLen, uiValue);
            us = (ushort)ui;
        }

        #endregion
    }
}
