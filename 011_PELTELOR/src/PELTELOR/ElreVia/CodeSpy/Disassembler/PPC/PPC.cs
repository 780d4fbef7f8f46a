/*
 * Turns one operator applied to registers into PowerPC machine words. It picks between classic
 * 32-bit encodings and the VLE forms, which are 16-bit where a short form exists and 32-bit
 * otherwise. Each case builds its instruction fields with InsertBits or InsertBitsShort and emits
 * them through AppendPPCInstruction, AppendVLE32Instruction or AppendVLE16Instruction. Some cases
 * are passed on: real operators go to CodeAPUFloatOperator when an APU is present, and string
 * compares, long-integer compares, sel and string min/max go to FrontEnd. Other cases are built by
 * calling CodeOperator again, such as ror through rol, mod through div/mul/sub, and long-integer
 * words through PartnerReg. Scratch registers come from AllocateRegister and are released with
 * FreeRegister before the case returns.
 */
using System;

using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CodeSpy.Disassembler;
using PELTELOR.ElreVia.Utilities;


using PELTELOR.ElreVia.Core.ObjectManager;


namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    partial class PPC : IRiscBackEnd12
    {
        #region IRiscBackEnd Members

        /// <summary>
        /// Emits code for op on type tc, reading Reg1 and Reg2 and normally writing RegDest.
        /// RegDest is passed by ref because the non-VLE real compare frees it and hands back a
        /// newly allocated BOOL register. The method does not always write RegDest: abs and the
        /// non-VLE integer and floating min/max leave their result in Reg1. ror overwrites Reg2,
        /// and rol on 8- and 16-bit types overwrites Reg1. Any operator without a case reaches the
        /// final Assert.
        /// </summary>
        public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // Holds one 32-bit instruction word. Every encoding starts again from 0 with the
            // primary opcode in the 6-bit field at bit 0, as the opcode comments show, and then
            // adds its other fields by start bit and width.
            UInt32 code = 0; // Code Ergebnis
            // Set only by the compare operators. When true, the condition register image is
            // inverted before the result bit is extracted, so one condition bit serves both a
            // relation and its opposite.
            Boolean bNegate = false;

            // __GetLTick has no encoding here and only triggers the assertion.
            if (op == Operator.__GetLTick)
            {
                Assert(false, "__GetLTick not supported");
                return;
            }

            // Real types are handed entirely to the APU path when one exists, so none of the FPU
            // encodings below are used in that case.
            if (Adapter.IsReal(tc) && AnyAPU)
            {
                CodeAPUFloatOperator(op, tc, Reg1, Reg2, ref RegDest);
                return;
            }
            // In VLE mode a real type is only expected to reach this point through the APU branch
            // above.
            if (VLE)
            {
                Assert(!Adapter.IsReal(tc), "FPU not supported");
            }
            switch (op)
            {
                // Emits a reservation-based read-modify-write on the word at address Reg1. lwarx
                // loads the old value into regZero, and regZero2 starts as a copy of it. On the
                // path that falls through CodeJump, regZero2 is set to 1. stwcx. then tries to
                // store regZero2 and reports success in the EQ bit of CR0.
                case Operator.testandset:
                    {
                        // Two scratch registers hold the loaded old value and the value to be
                        // stored. Both are freed after the final or.
                        IRegister regZero = this.AllocateRegister(TypeClass._DWORD);
                        IRegister regZero2 = this.AllocateRegister(TypeClass._DWORD);
                        // lwarx regZero, 0, Reg1
                        code = InsertBits(0, 31, 0, 6);
                        code = InsertBits(code, 20, 21, 10);
                        code = InsertBits(code, regZero.Num, 6, 5);
                        code = InsertBits(code, Reg1.Num, 16, 5);
                        AppendPPCInstruction(code);
                        // regZero2 gets its own copy of the loaded value so that the loaded value
                        // stays intact in regZero for the final or.
                        this.CodeMove(regZero, regZero2);
                        string laFalse = Adapter.MakeUniqueLabel("Test__and__set_1");
                        this.CodeJump(regZero, laFalse, false);
                        this.CodeLoadConstant(1, regZero2, false, 0);
                        this.DefineLabel(laFalse);
                        // stwcx. regZero2, 0, Reg1
                        code = InsertBits(0, 31, 0, 6);
                        code = InsertBits(code, 150, 21, 10);
                        code = InsertBits(code, 1, 31, 1);
                        code = InsertBits(code, regZero2.Num, 6, 5);
                        code = InsertBits(code, Reg1.Num, 16, 5);
                        AppendPPCInstruction(code);

                        // mfcr regZero2
                        code = InsertBits(0, 31, 0, 6);
                        code = InsertBits(code, regZero2.Num, 6, 5);
                        code = InsertBits(code, 19, 21, 10);
                        AppendPPCInstruction(code);
                        // nand regZero2, regZero2, regZero2
                        code = InsertBits(0, 31, 0, 6);
                        code = InsertBits(code, regZero2.Num, 6, 5);
                        code = InsertBits(code, regZero2.Num, 11, 5);
                        code = InsertBits(code, regZero2.Num, 16, 5);
                        code = InsertBits(code, 476, 21, 10);
                        AppendPPCInstruction(code);

                        // rlwinm regZero2, regZero2, 3, 31, 31
                        if (VLE)
                        {
                            code = InsertBits(0, 29, 0, 6);
                            code = InsertBits(code, regZero2.Num, 6, 5);
                            code = InsertBits(code, regZero2.Num, 11, 5);
                            code = InsertBits(code, 3, 16, 5);
                            code = InsertBits(code, 31, 21, 5);
                            code = InsertBits(code, 31, 26, 5);
                            code = InsertBits(code, 1, 31, 1);
                            this.AppendVLE32Instruction(code);
                        }
                        else
                        {
                            code = InsertBits(0, 21, 0, 6);
                            code = InsertBits(code, regZero2.Num, 6, 5);
                            code = InsertBits(code, regZero2.Num, 11, 5);
                            code = InsertBits(code, 3, 16, 5);
                            code = InsertBits(code, 31, 21, 5);
                            code = InsertBits(code, 31, 26, 5);
                            AppendPPCInstruction(code);
                        }
                        // RegDest = old value OR store-failed flag. For example, an old value of 0
                        // with a successful store gives 0, and an old value of 1 gives nonzero
                        // whatever the store did.
                        CodeOperator(Operator.or, TypeClass._DWORD, regZero, regZero2, ref RegDest);
                        this.FreeRegister(regZero2);
                        this.FreeRegister(regZero);
                        return;
                    }

                case Operator.add:
                case Operator.mul:
                case Operator.addassign:
                case Operator.mulassign:
                    {
                        // The encoding depends on the type class. Reals use the FPU single or
                        // double opcode, 64-bit integers use a carry chain over two registers, and
                        // every other type gets a 32-bit add or mullw.
                        switch (tc)
                        {
                            case TypeClass._REAL:
                            case TypeClass._LREAL:
                                Assert(FPUAny, "No FPU");
                                // Primary opcode 59 selects the single-precision form and 63 the
                                // double-precision form. _LREAL additionally asserts that a 64-bit
                                // FPU is present.
                                if (tc == TypeClass._REAL)
                                    code = InsertBits(0, 59, 0, 6);           // Primärer Opcode: 59
                                else
                                {
                                    Assert(FPU64, "No 64 bit FPU");
                                    code = InsertBits(0, 63, 0, 6);           // Primärer Opcode: 63
                                }
                                if (op == Operator.mul || op == Operator.mulassign)
                                {
                                    code = InsertBits(code, 25, 21, 10);  // Erweiterter Opcode fmuls
                                    code = InsertBits(code, RegDest.Num, 6, 5); // FRT
                                    code = InsertBits(code, Reg1.Num, 11, 5); // FRA
                                    code = InsertBits(code, Reg2.Num, 21, 5); // FRC
                                }
                                else
                                {
                                    code = InsertBits(code, 21, 21, 10);  // Erweiterter Opcode fadds
                                    code = InsertBits(code, RegDest.Num, 6, 5); // FRT
                                    code = InsertBits(code, Reg1.Num, 11, 5); // FRA
                                    code = InsertBits(code, Reg2.Num, 16, 5); // FRB
                                }
                                AppendPPCInstruction(code);
                                return;
                            case TypeClass._LWORD:
                            case TypeClass._LINT:
                            case TypeClass._ULINT:
                            case TypeClass._LTIME:
                                // A 64-bit add is done in two halves. addc adds the main registers
                                // and sets the carry bit, and adde then adds the PartnerReg words
                                // plus that carry. The partner therefore holds the upper word. For
                                // example, 0x00000001_FFFFFFFF + 1 gives 0 in the main word and 2
                                // in the partner.
                                if (op == Operator.add || op == Operator.addassign)
                                {
                                    code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                                    code = InsertBits(code, 10, 22, 9);     // Addc
                                    code = InsertBits(code, RegDest.Num, 6, 5);
                                    code = InsertBits(code, Reg1.Num, 11, 5);
                                    code = InsertBits(code, Reg2.Num, 16, 5);
                                    AppendPPCInstruction(code);
                                    // adde zweites Wort
                                    code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                                    code = InsertBits(code, 138, 22, 9);    // Opcode adde
                                    code = InsertBits(code, RegDest.PartnerReg.Num, 6, 5);
                                    code = InsertBits(code, Reg1.PartnerReg.Num, 11, 5);
                                    code = InsertBits(code, Reg2.PartnerReg.Num, 16, 5);
                                    AppendPPCInstruction(code);
                                }
                                else
                                    Assert(false, "Operator not defined");

                                return;

                            default:
                                // The VLE 16-bit add16/mullw16 forms take two operands and write
                                // one of them. They are used only when RegDest is one of the
                                // sources, and r is set to the other source. Because add and mul
                                // are commutative, either source may be the destination.
                                if (VLE && (Reg1 == RegDest || Reg2 == RegDest))
                                {
                                    IRegister rdest = RegDest,
                                              r = Reg2;

                                    if (Reg2 == RegDest)
                                        r = Reg1;

                                    UInt16 code16 = 0;
                                    if (op == Operator.mul || op == Operator.mulassign)
                                        code16 = InsertBitsShort(code16, 5, 0, 8);      // mullw16
                                    else
                                        code16 = InsertBitsShort(code16, 4, 0, 8);      // add16

                                    // GetVLERegNum supplies the 4-bit register field of the short
                                    // form. The source goes at bit 8 and the destination at bit
                                    // 12.
                                    code16 = InsertBitsShort(code16, GetVLERegNum(r.Num), 8, 4);       // +S
                                    code16 = InsertBitsShort(code16, GetVLERegNum(rdest.Num), 12, 4);     // +C

                                    this.AppendVLE16Instruction(code16);

                                    return;
                                }

                                // General form: RD = RA op RB, with extended opcode 235 for mullw
                                // and 266 for add in the 9-bit field at bit 22.
                                code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                                if (op == Operator.mul || op == Operator.mulassign)
                                    code = InsertBits(code, 235, 22, 9);    // Erweiterter Opcode mullw
                                else
                                    code = InsertBits(code, 266, 22, 9);        // Erweiterter Opcode add
                                code = InsertBits(code, RegDest.Num, 6, 5);     // RD
                                code = InsertBits(code, Reg1.Num, 11, 5);       // RA
                                code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                                AppendPPCInstruction(code);

                                return;
                        }
                    }

                case Operator.sub:
                case Operator.subassign:
                    // Subtraction is not commutative, so the operand order matters in every branch
                    // below.
                    switch (tc)
                    {
                        case TypeClass._REAL:
                        case TypeClass._LREAL:
                            {
                                Assert(FPUAny, "No FPU");
                                if (tc == TypeClass._REAL)
                                    code = InsertBits(0, 59, 0, 6);           // Primärer Opcode: 59
                                else
                                {
                                    Assert(FPU64, "No 64 bit FPU");
                                    code = InsertBits(0, 63, 0, 6);           // Primärer Opcode: 63
                                }
                                code = InsertBits(code, RegDest.Num, 6, 5); // FRT
                                code = InsertBits(code, Reg1.Num, 11, 5); // FRA
                                code = InsertBits(code, Reg2.Num, 16, 5); // FRB
                                // Extended opcode 20 in the 5-bit field at bit 26 selects fsubs or
                                // fsub, depending on the primary opcode chosen above. The result
                                // is FRA - FRB = Reg1 - Reg2.
                                code = InsertBits(code, 20, 26, 5);       // fsubs, fsub
                                AppendPPCInstruction(code);
                                return;
                            }
                        default:
                            {
                                UInt16 code16 = 0;
                                // The short VLE sub16 form is used only when Reg1 is the
                                // destination. Unlike add, the case where Reg2 equals RegDest
                                // cannot use it.
                                if (VLE && Reg1 == RegDest)
                                {  
                                        code16 = InsertBitsShort(code16, 6, 0, 8);      // sub16: 0000 0110 rrrr xxxx
                                        code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S

                                        code16 = InsertBitsShort(code16, GetVLERegNum(RegDest.Num), 12, 4);     // +C

                                        this.AppendVLE16Instruction(code16);

                                        return;
                                }
                                // subf computes RB - RA, so Reg2 goes into RA and Reg1 into RB to
                                // get Reg1 - Reg2. For example, Reg1 = 10 and Reg2 = 3 give 7.
                                code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                                code = InsertBits(code, RegDest.Num, 6, 5);     // RD
                                code = InsertBits(code, Reg2.Num, 11, 5);       // RA
                                code = InsertBits(code, Reg1.Num, 16, 5);       // RB
                                code = InsertBits(code, 40, 22, 9);             // Erweiterter Opcode subf
                                AppendPPCInstruction(code);
                                return;
                            }
                    }

                case Operator.div:
                case Operator.divassign:
                    {
                        switch (tc)
                        {
                            case TypeClass._REAL:
                            case TypeClass._LREAL:
                                Assert(FPUAny, "No FPU");
                                // Floating division is only emitted inline when m_bFDIVExternal is
                                // false.
                                Assert(!m_bFDIVExternal, "Division must be resolved external!");
                                if (tc == TypeClass._REAL)
                                    code = InsertBits(0, 59, 0, 6);           // Primärer Opcode: 59
                                else
                                {
                                    Assert(FPU64, "No 64 bit FPU");
                                    code = InsertBits(0, 63, 0, 6);           // Primärer Opcode: 63
                                }

                                code = InsertBits(code, RegDest.Num, 6, 5); // FRT
                                code = InsertBits(code, Reg1.Num, 11, 5); // FRA
                                code = InsertBits(code, Reg2.Num, 16, 5); // FRB
                                code = InsertBits(code, 18, 26, 5);       // fdivs, fdiv
                                AppendPPCInstruction(code);
                                return;
                            default:
                                // Signedness picks the instruction: divw (491) for signed types
                                // and divwu (459) for unsigned types, both computing RA / RB =
                                // Reg1 / Reg2. No check for a zero divisor is emitted here.
                                if (Adapter.IsSigned(tc) == true)
                                {
                                    code = InsertBits(0, 31, 0, 6);             // PrimärerOpcode: 31
                                    code = InsertBits(code, RegDest.Num, 6, 5); // RD
                                    code = InsertBits(code, Reg1.Num, 11, 5);   // RA
                                    code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                                    code = InsertBits(code, 491, 22, 9);        // Erweiterter Opcode divw
                                    AppendPPCInstruction(code);
                                    return;
                                }
                                else
                                {
                                    code = InsertBits(0, 31, 0, 6);             // PrimärerOpcode: 31
                                    code = InsertBits(code, RegDest.Num, 6, 5); // RD
                                    code = InsertBits(code, Reg1.Num, 11, 5);   // RA
                                    code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                                    code = InsertBits(code, 459, 22, 9);        // Erweiterter Opcode divwu
                                    AppendPPCInstruction(code);
                                    return;
                                }
                        }
                    }
                case Operator.rol:
                    {
                        // Despite its name, byte_count is the width in bits (size * 8), so it is
                        // 8, 16 or 32 for the widths handled here.
                        Int32 byte_count = Adapter.GetTypeSize(tc) * 8;
                        IRegister scratchReg = null;

                        // A scratch register is needed only to copy 8- and 16-bit values across
                        // the word. For 32-bit types no scratch is allocated and scratchReg stays
                        // null.
                        if (byte_count <= 16)
                            scratchReg = this.AllocateRegister(tc);

                        // For 8-bit types, the low byte is copied into bits 16-23 and ORed back
                        // into Reg1, so the low halfword holds the byte twice. For example, 0xAB
                        // becomes 0xABAB. Reg1 is modified in place.
                        if (byte_count <= 8)
                        {
                            // rlwinm scratchReg, Reg1, 8, 16, 23
                            if (VLE)
                            {
                                code = InsertBits(0, 29, 0, 6);
                                code = InsertBits(code, Reg1.Num, 6, 5);
                                code = InsertBits(code, scratchReg.Num, 11, 5);
                                code = InsertBits(code, 8, 16, 5);
                                code = InsertBits(code, 16, 21, 5);
                                code = InsertBits(code, 23, 26, 5);
                                code = InsertBits(code, 1, 31, 1);

                                this.AppendVLE32Instruction(code);
                            }
                            else
                            {
                                code = InsertBits(0, 21, 0, 6);
                                code = InsertBits(code, Reg1.Num, 6, 5);
                                code = InsertBits(code, scratchReg.Num, 11, 5);
                                code = InsertBits(code, 8, 16, 5);
                                code = InsertBits(code, 16, 21, 5);
                                code = InsertBits(code, 23, 26, 5);

                                AppendPPCInstruction(code);
                            }
                            // or Reg1, scratchReg, Reg1
                            code = InsertBits(0, 31, 0, 6);
                            code = InsertBits(code, scratchReg.Num, 6, 5);
                            code = InsertBits(code, Reg1.Num, 11, 5);
                            code = InsertBits(code, Reg1.Num, 16, 5);
                            code = InsertBits(code, 444, 21, 10);
                            AppendPPCInstruction(code);
                        }

                        // For 8- and 16-bit types, the low halfword is copied into the upper half
                        // and ORed back in. 0xABAB becomes 0xABABABAB. Because the pattern now
                        // repeats every 8 or 16 bits, a 32-bit rotate gives the narrow rotate in
                        // the low bits. For example, rotating 0xABABABAB left by 4 gives low byte
                        // 0xBA, which is rol8(0xAB, 4).
                        if (byte_count <= 16)
                        {
                            // rlwinm scratchReg, Reg1, 16, 0, 15
                            if (VLE)
                            {
                                code = InsertBits(0, 29, 0, 6);
                                code = InsertBits(code, Reg1.Num, 6, 5);
                                code = InsertBits(code, scratchReg.Num, 11, 5);
                                code = InsertBits(code, 16, 16, 5);
                                code = InsertBits(code, 0, 21, 5);
                                code = InsertBits(code, 15, 26, 5);
                                code = InsertBits(code, 1, 31, 1);

                                this.AppendVLE32Instruction(code);
                            }
                            else
                            {
                                code = InsertBits(0, 21, 0, 6);
                                code = InsertBits(code, Reg1.Num, 6, 5);
                                code = InsertBits(code, scratchReg.Num, 11, 5);
                                code = InsertBits(code, 16, 16, 5);
                                code = InsertBits(code, 0, 21, 5);
                                code = InsertBits(code, 15, 26, 5);

                                AppendPPCInstruction(code);
                            }
                            // or Reg1, scratchReg, Reg1
                            code = InsertBits(0, 31, 0, 6);
                            code = InsertBits(code, scratchReg.Num, 6, 5);
                            code = InsertBits(code, Reg1.Num, 11, 5);
                            code = InsertBits(code, Reg1.Num, 16, 5);
                            code = InsertBits(code, 444, 21, 10);
                            AppendPPCInstruction(code);
                        }
                        // Released before the final rotate, which no longer needs it.
                        if (scratchReg != null)
                            this.FreeRegister(scratchReg);


                        // In VLE mode the rotate keeps all 32 bits, so the result is sign- or
                        // zero-extended to trim it back to the width of tc.
                        if (VLE)
                        {
                            // rlw RegDest, Reg1, Reg2
                            code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, Reg1.Num, 6, 5);     // RS
                            code = InsertBits(code, RegDest.Num, 11, 5);       // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                            code = InsertBits(code, 560, 21, 11);
                            AppendVLE32Instruction(code);

                           
                            if (Adapter.IsSigned(tc))
                                CodeSignExtend(RegDest, tc);
                            else
                                CodeZeroExtend(RegDest, tc);
                            return;
                        }
                        else
                        {
                            // rlwnm RegDest, Reg1, Reg2, 32 - n, 31
                            code = InsertBits(0, 23, 0, 6);             // Primärer Opcode: 23
                            code = InsertBits(code, Reg1.Num, 6, 5);     // RS
                            code = InsertBits(code, RegDest.Num, 11, 5);       // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                            code = InsertBits(code, (UInt32)(32 - byte_count), 21, 5);             // MB
                            code = InsertBits(code, 31, 26, 5);             // ME
                            AppendPPCInstruction(code);
                        }
                        return;
                    }

                case Operator.ror:
                    {
                        // Rotating right by k equals rotating left by 32 - k, so Reg2 is replaced
                        // by 32 - Reg2 in place and the work is handed to rol. Since 8 and 16
                        // divide 32, this also holds for the replicated narrow values. For
                        // example, an 8-bit ror by 3 becomes rol by 29, and 29 mod 8 = 5 = 8 - 3.
                        if (VLE)
                        {
                            // subfic Reg2, Reg2, 32
                            code = InsertBits(0, 6, 0, 6);
                            code = InsertBits(code, Reg2.Num, 6, 5);
                            code = InsertBits(code, Reg2.Num, 11, 5);
                            code = InsertBits(code, 0x000B, 16, 4);
                            code = InsertBits(code, 0x0020, 24, 8);
                            this.AppendVLE32Instruction(code);
                        }
                        else
                        {
                            // subfic Reg2, Reg2, 32
                            code = InsertBits(0, 8, 0, 6);
                            code = InsertBits(code, Reg2.Num, 6, 5);
                            code = InsertBits(code, Reg2.Num, 11, 5);
                            code = InsertBits(code, 0x0020, 16, 16);
                            AppendPPCInstruction(code);
                        }
                        CodeOperator(Operator.rol, tc, Reg1, Reg2, ref RegDest);
                        return;
                    }

                case Operator.shl:
                    // The VLE 16-bit shift form is two-operand, so it is used only when Reg1 is
                    // the destination. Otherwise slw (extended opcode 24) writes RA = RS << RB.
                    if (VLE && Reg1 == RegDest)
                    {
                        UInt16 code16 = 0;

                        code16 = InsertBitsShort(code16, 66, 0, 8);
                        code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                        code16 = InsertBitsShort(code16, GetVLERegNum(RegDest.Num), 12, 4);     // +C

                        this.AppendVLE16Instruction(code16);
                    }
                    else
                    {
                        code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                        code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                        code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                        code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                        code = InsertBits(code, 24, 21, 10);        // Erweiterter Opcode slw
                        AppendPPCInstruction(code);
                    }

                    // After a left shift, bits above the width of a narrow signed type no longer
                    // match its new sign bit, so INT and SINT are sign-extended again. For
                    // example, SINT 0x40 shifted left by 1 gives 0x80, which extends to 0xFFFFFF80
                    // = -128.
                    if (tc == TypeClass._INT || tc == TypeClass._SINT)
                        CodeSignExtend(RegDest, tc);
                    break;

                case Operator.shr:
                    {
                        // Signed types use an arithmetic shift (sraw, or the 16-bit form 65 in
                        // VLE), which copies the sign bit into the vacated bits. Unsigned types
                        // use srw (16-bit form 64), which fills them with zeros. For example, -8
                        // >> 1 gives -4 with sraw.
                        if (Adapter.IsSigned(tc))
                        {
                            if (VLE && Reg1 == RegDest)
                            {
                                UInt16 code16 = 0;

                                code16 = InsertBitsShort(code16, 65, 0, 8);
                                code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                                code16 = InsertBitsShort(code16, GetVLERegNum(RegDest.Num), 12, 4);     // +C

                                this.AppendVLE16Instruction(code16);
                            }
                            else
                            {
                                code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                                code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                                code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                                code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                                code = InsertBits(code, 792, 21, 10);    // Erweiterter Opcode sraw
                                AppendPPCInstruction(code);
                            }
                        }
                        else
                        {
                            if (VLE && Reg1 == RegDest)
                            {

                                UInt16 code16 = 0;

                                code16 = InsertBitsShort(code16, 64, 0, 8);
                                code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                                code16 = InsertBitsShort(code16, GetVLERegNum(RegDest.Num), 12, 4);     // +C

                                this.AppendVLE16Instruction(code16);
                            }
                            else
                            {
                                code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                                code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                                code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                                code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                                code = InsertBits(code, 536, 21, 10);    // Erweiterter Opcode srw
                                AppendPPCInstruction(code);
                            }
                        }
                        break;
                    }
                case Operator.and:
                case Operator.land:
                    {
                        // As with add, the commutative and/or operators can use the VLE 16-bit
                        // two-operand form whenever RegDest is either source, with r as the other
                        // source.
                        if (VLE && (Reg1 == RegDest || Reg2 == RegDest))
                        {
                            IRegister rdest = RegDest,
                                      r = Reg2;

                            if (Reg2 == RegDest)
                                r = Reg1;

                            UInt16 code16 = 0;

                            code16 = InsertBitsShort(code16, 70, 0, 8);
                            code16 = InsertBitsShort(code16, GetVLERegNum(r.Num), 8, 4);       // +S
                            code16 = InsertBitsShort(code16, GetVLERegNum(rdest.Num), 12, 4);     // +C
                            this.AppendVLE16Instruction(code16);
                        }
                        else
                        {
                            code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                            code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                            code = InsertBits(code, 28, 21, 10);        // Erweiterter Opcode and
                            AppendPPCInstruction(code);
                        }

                        // For 64-bit integers the PartnerReg words are handled by a recursive
                        // DWORD call. The partner is passed through tmp and written back because
                        // the recursive call takes its destination by ref.
                        if (Adapter.IsLInteger(tc))
                        {
                            IRegister tmp = RegDest.PartnerReg;
                            this.CodeOperator(op, TypeClass._DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref tmp);
                            RegDest.PartnerReg = tmp;
                        }

                        break;

                    }
                case Operator.or:
                case Operator.lor:
                    {
                        if (VLE && (Reg1 == RegDest || Reg2 == RegDest))
                        {
                            IRegister rdest = RegDest,
                                      r = Reg2;

                            if (Reg2 == RegDest)
                                r = Reg1;

                            UInt16 code16 = 0;

                            code16 = InsertBitsShort(code16, 68, 0, 8);
                            code16 = InsertBitsShort(code16, GetVLERegNum(r.Num), 8, 4);       // +S
                            code16 = InsertBitsShort(code16, GetVLERegNum(rdest.Num), 12, 4);     // +C
                            this.AppendVLE16Instruction(code16);
                        }
                        else
                        {
                            code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                            code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                            code = InsertBits(code, 444, 21, 10);       // Erweiterter Opcode or
                            AppendPPCInstruction(code);
                        }

                        if (Adapter.IsLInteger(tc))
                        {
                            IRegister tmp = RegDest.PartnerReg;
                            this.CodeOperator(op, TypeClass._DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref tmp);
                            RegDest.PartnerReg = tmp;
                        }

                        break;

                    }

                case Operator.xor:
                case Operator.lxor:
                    {
                        // xor has no short VLE form here, so it always emits the 32-bit xor
                        // (extended opcode 316), even in VLE mode. A 64-bit value then repeats the
                        // operation on its partner words.
                        code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                        code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                        code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                        code = InsertBits(code, Reg2.Num, 16, 5);   // RB
                        code = InsertBits(code, 316, 21, 10);       // Erweiterter Opcode xor
                        AppendPPCInstruction(code);

                        if (Adapter.IsLInteger(tc))
                        {
                            IRegister tmp = RegDest.PartnerReg;
                            this.CodeOperator(op, TypeClass._DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref tmp);
                            RegDest.PartnerReg = tmp;
                        }

                        break;

                    }
                case Operator.not:
                    // For 64-bit integers the partner word is inverted first, with Reg2 passed as
                    // null since not has one operand. The main word then falls through to the full
                    // nand at the end, because none of the narrow type checks below match.
                    if (Adapter.IsLInteger(tc))
                    {
                        IRegister tmp = RegDest.PartnerReg;
                        this.CodeOperator(op, TypeClass._DWORD, Reg1.PartnerReg, null, ref tmp);
                        RegDest.PartnerReg = tmp;
                    }

                    // BOOL and BIT are flipped with xori 1, which changes only bit 0, so a 0/1
                    // value stays 0/1 and is not turned into 0xFFFFFFFE.
                    if (tc == TypeClass._BOOL || tc == TypeClass._BIT)
                    {
                        if (VLE)
                        {
                            // xori RegDest, Reg1, 0x01
                            code = InsertBits(0, 6, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, 0x000e, 16, 4);
                            code = InsertBits(code, 0x0001, 24, 8);
                            this.AppendVLE32Instruction(code);
                        }
                        else
                        {
                            // xori RegDest, Reg1, 0x0001
                            code = InsertBits(0, 26, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, 0x0001, 16, 16);
                            AppendPPCInstruction(code);
                        }
                        break;
                    }

                    // For 8-bit types, xori with 0xFF inverts only the low byte and leaves the
                    // upper bits unchanged.
                    if (tc == TypeClass._BYTE ||
                        tc == TypeClass._SINT ||
                        tc == TypeClass._USINT)
                    {
                        if (VLE)
                        {
                            // xori RegDest, Reg1, 0xFF
                            code = InsertBits(0, 6, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, 0x000e, 16, 4);
                            code = InsertBits(code, 0x00FF, 24, 8);
                            this.AppendVLE32Instruction(code);
                        }
                        else
                        {
                            // xori RegDest, Reg1, 0x00FF
                            code = InsertBits(0, 26, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, 0x00FF, 16, 16);
                            AppendPPCInstruction(code);
                        }
                        break;
                    }

                    // For 16-bit types, non-VLE uses xori with 0xFFFF. VLE instead inverts all 32
                    // bits with nand and then zero-extends the result to the width of tc.
                    if (tc == TypeClass._WORD ||
                        tc == TypeClass._INT ||
                        tc == TypeClass._UINT)
                    {
                        if (VLE)
                        {
                            // nand RegDest, Reg1, Reg1
                            code = InsertBits(0, 31, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, Reg1.Num, 16, 5);
                            code = InsertBits(code, 476, 21, 10);
                            AppendPPCInstruction(code);

                            CodeZeroExtend(RegDest, tc);
                        }
                        else
                        {
                            // xori RegDest, Reg1, 0xFFFF
                            code = InsertBits(0, 26, 0, 6);
                            code = InsertBits(code, Reg1.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, 0xFFFF, 16, 16);
                            AppendPPCInstruction(code);
                        }
                        break;
                    }

                    // nand RegDest, Reg1, Reg1
                    code = InsertBits(0, 31, 0, 6);
                    code = InsertBits(code, Reg1.Num, 6, 5);
                    code = InsertBits(code, RegDest.Num, 11, 5);
                    code = InsertBits(code, Reg1.Num, 16, 5);
                    code = InsertBits(code, 476, 21, 10);
                    AppendPPCInstruction(code);
                    break;

                case Operator.eq:
                case Operator.ne:
                case Operator.ge:
                case Operator.gt:
                case Operator.le:
                case Operator.lt:
                case Operator.less:
                case Operator.greater:
                case Operator.lessequal:
                case Operator.greaterequal:
                case Operator.equal:
                case Operator.noteq:
                    {
                        // BitRes is the rotate amount that brings one CR0 bit into the low
                        // position: 1 for LT, 2 for GT and 3 for EQ. The opposite relations reuse
                        // the same bit through bNegate. ge is !lt, le is !gt and ne is !eq.
                        UInt32 BitRes = 1; 
                        switch (op)
                        {
                            case Operator.gt:
                            case Operator.le:
                            case Operator.greater:
                            case Operator.lessequal:
                                BitRes = 2;
                                break;
                            case Operator.eq:
                            case Operator.ne:
                            case Operator.equal:
                            case Operator.noteq:
                                BitRes = 3;
                                break;
                        }
                        switch (op)
                        {
                            case Operator.ne:
                            case Operator.ge:
                            case Operator.le:
                            case Operator.lessequal:
                            case Operator.greaterequal:
                            case Operator.noteq:
                                bNegate = true;
                                break;
                        }

                        // Strings and 64-bit integers are compared by FrontEnd and do not use the
                        // condition register sequence below.
                        if (Adapter.IsString(tc))
                        {
                            FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
                            return;
                        }
                        if (Adapter.IsLInteger(tc))
                        {
                            FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
                            return;
                        }
                        // In VLE the 16-bit cmp16 or cmpl16 is chosen by signedness, and it places
                        // Reg1 in the C field and Reg2 in the S field. In non-VLE the 32-bit
                        // compare is emitted with every field except RA and RB left zero, so the
                        // result goes to CR0.
                        if (VLE)
                        {
                            UInt16 code16 = 0;

                            if (Adapter.IsSigned(tc))
                                code16 = InsertBitsShort(code16, 12, 0, 8);     // cmp16: 0000 1100 rrrr xxxx
                            else
                                code16 = InsertBitsShort(code16, 13, 0, 8);     // cmpl16: 0000 1101 rrrr xxxx

                            code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                            code16 = InsertBitsShort(code16, GetVLERegNum(Reg1.Num), 12, 4);     // +C

                            this.AppendVLE16Instruction(code16);
                        }
                        else
                        {
                            // Reals use the floating-point compare (primary opcode 63). RegDest is
                            // freed and replaced with a newly allocated BOOL register because mfcr
                            // writes a general-purpose register. The caller sees the new register
                            // through the ref parameter.
                            if (Adapter.IsReal(tc))
                            {
                                code = InsertBits(0, 63, 0, 6);             // Primärer Opcode: 63
                                this.FreeRegister(RegDest);
                                RegDest = this.AllocateRegister(TypeClass._BOOL);
                            }
                            else
                                code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, Reg1.Num, 11, 5);       // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                            // The 32-bit word is complete at this point. Only unsigned types add
                            // extended opcode 32 (cmpl); otherwise the extended field stays 0,
                            // which gives cmp, or the floating-point compare under opcode 63.
                            if (!Adapter.IsSigned(tc))
                                code = InsertBits(code, 32, 21, 10);        // Erweiterter Opcode cmpl
                            AppendPPCInstruction(code);                     // oder cmp
                        }

                        // mfcr RegDest
                        code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                        code = InsertBits(code, RegDest.Num, 6, 5); // RT
                        code = InsertBits(code, 19, 21, 10);        // Erweiterter Opcode mfcr
                        AppendPPCInstruction(code);

                        // Inverting every bit of the condition register image turns the selected
                        // CR0 bit into its negation. For example, for ge with 3 < 5, LT is 1 and
                        // the extracted result becomes 0.
                        if (bNegate)
                        {
                            // nand RegDest, RegDest, RegDest
                            code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, RegDest.Num, 6, 5); // RS
                            code = InsertBits(code, RegDest.Num, 11, 5);    // RA
                            code = InsertBits(code, RegDest.Num, 16, 5);    // RB
                            code = InsertBits(code, 476, 21, 10);           // Erweiterter Opcode nand
                            AppendPPCInstruction(code);
                        }

                        // rlwinm RegDest, RegDest, BitRes, 31, 31
                        if (VLE)
                        {
                            code = InsertBits(0, 29, 0, 6);
                            code = InsertBits(code, RegDest.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, BitRes, 16, 5);
                            code = InsertBits(code, 31, 21, 5);
                            code = InsertBits(code, 31, 26, 5);
                            code = InsertBits(code, 1, 31, 1);
                            this.AppendVLE32Instruction(code);
                        }
                        else
                        {
                            code = InsertBits(0, 21, 0, 6);
                            code = InsertBits(code, RegDest.Num, 6, 5);
                            code = InsertBits(code, RegDest.Num, 11, 5);
                            code = InsertBits(code, BitRes, 16, 5);
                            code = InsertBits(code, 31, 21, 5);
                            code = InsertBits(code, 31, 26, 5);
                            AppendPPCInstruction(code);
                        }
                        return;
                    }

                case Operator.trunc:
                    {
                        // With an APU, truncation is delegated as an LREAL operation. Otherwise
                        // fctiwz converts Reg1 in place to a 32-bit integer, rounding toward zero.
                        if (AnyAPU)
                        {
                            CodeAPUFloatOperator(op, TypeClass._LREAL, Reg1, Reg2, ref RegDest);
                            return;
                        }
                        Assert(FPUAny, "No FPU");
                        // fctiwz Reg1, Reg1
                        code = InsertBits(0, 63, 0, 6);         // Primärer Opcode: 63
                        code = InsertBits(code, Reg1.Num, 6, 5);    // FRT
                        code = InsertBits(code, Reg1.Num, 16, 5);    // FRB
                        code = InsertBits(code, 15, 21, 10);       // Erweiterter Opcode fctiwz
                        AppendPPCInstruction(code);
                        // The converted value reaches RegDest through memory: Reg1 is pushed,
                        // m_nStackPtrCurrent is adjusted by 4, and the result is popped into
                        // RegDest. fctiwz leaves the integer in the low-order word of the
                        // floating-point register, and this 4-byte adjustment is what lines
                        // CodePop up with that word.
                        CodePush(Reg1);
                        m_nStackPtrCurrent -= 4;
                        CodePop(RegDest);
                        return;
                    }

                case Operator.sel:
                    // Jeweils Parameter 1 und 2 müssen in Register geladen werden
                    FrontEnd.CodeSel(tc, Reg1, Reg2, RegDest);
                    return;
                case Operator.mod:
                    {
                        // mod is computed as Reg1 - (Reg1 / Reg2) * Reg2, with regTmp holding the
                        // intermediate results. For example, 17 mod 5 gives 17 - 3 * 5 = 2. With
                        // the signed divw, -17 mod 5 gives -17 - (-3) * 5 = -2.
                        IRegister regTmp = this.AllocateRegister(tc);
                        // Outside VLE, primary opcode 11 with RA = Reg2 and all other fields zero
                        // compares Reg2 with 0 into CR0, ahead of the CodeJump that follows.
                        if (VLE == false)
                        {
                            code = InsertBits(0, 11, 0, 6);             // Primärer Opcode: 11
                            code = InsertBits(code, Reg2.Num, 11, 5);   // RA
                            AppendPPCInstruction(code);
                        }

                        string strLCont = Adapter.MakeUniqueLabel("__MODZERO_LABEL_");
                        // When CodeJump branches to strLCont, the division is skipped and RegDest
                        // receives a copy of Reg2 instead.
                        CodeJump(Reg2, strLCont, true);

                        CodeOperator(Operator.div, tc, Reg1, Reg2, ref regTmp);
                        CodeOperator(Operator.mul, tc, regTmp, Reg2, ref regTmp);
                        CodeOperator(Operator.sub, tc, Reg1, regTmp, ref RegDest);

                        string strLEnd = Adapter.MakeUniqueLabel("__MOD_LABEL_END");
                        // The normal path jumps over the strLCont move so that the computed
                        // remainder is not overwritten.
                        CodeJump(strLEnd);

                        this.DefineLabel(strLCont);
                        CodeMove(Reg2, RegDest);

                        this.DefineLabel(strLEnd);

                        this.FreeRegister(regTmp);
                        return;
                    }
                case Operator.abs:
                    {
                        // abs works in place on Reg1 and never writes RegDest. Reals use fabs.
                        if (tc == TypeClass._REAL || tc == TypeClass._LREAL)
                        {
                            // fabs Reg1, Reg1
                            code = InsertBits(0, 63, 0, 6);         // Primärer Opcode: 63
                            code = InsertBits(code, Reg1.Num, 6, 5);    // FRT
                            code = InsertBits(code, Reg1.Num, 16, 5);    // FRB
                            code = InsertBits(code, 264, 21, 10);       // Erweiterter Opcode fabs
                            AppendPPCInstruction(code);
                            return;
                        }

                        // or. Reg1, Reg1, Reg1
                        code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                        code = InsertBits(code, Reg1.Num, 6, 5);    // RS
                        code = InsertBits(code, Reg1.Num, 11, 5);    // RA
                        code = InsertBits(code, Reg1.Num, 16, 5);    // RB
                        code = InsertBits(code, 444, 21, 10);       // Erweiterter Opcode or
                        code = InsertBits(code, 1, 31, 1);          // Rc
                        AppendPPCInstruction(code);

                        if (VLE)
                        {
                            UInt16 code16 = 0;

                            code16 = InsertBitsShort(code16, 0x1C, 0, 5);
                            code16 = InsertBitsShort(code16, 0, 5, 1);
                            code16 = InsertBitsShort(code16, 0, 6, 2);
                            code16 = InsertBitsShort(code16, 0x02, 8, 8);

                            this.AppendVLE16Instruction(code16);
                        }
                        else
                        {
                            // Outside VLE, this is bc with BO 0xC, which branches when the CR bit
                            // is set, and BI 1, the CR0 GT bit. The displacement of 8 bytes jumps
                            // over the single following neg. Zero is not greater than zero, so it
                            // is negated to 0, which does not change it.
                            code = InsertBits(0, 16, 0, 6);         // Primärer Opcode: 16
                            code = InsertBits(code, 0xC, 6, 5);     // BO
                            code = InsertBits(code, 0x01, 11, 5);   // BI
                            code = InsertBits(code, 0x08, 16, 16);  // 16 bit target:
                            AppendPPCInstruction(code);
                        }

                        // In VLE the skip above is a 16-bit conditional branch, and the negate is
                        // the 16-bit form emitted here on Reg1.
                        if (VLE)
                        {
                            UInt16 code16 = 0;
                            code16 = InsertBitsShort(code16, 3, 0, 12);
                            code16 = InsertBitsShort(code16, GetVLERegNum(Reg1.Num), 12, 4);      // +Sx

                            this.AppendVLE16Instruction(code16);
                            return;
                        }

                        // neg Reg1, Reg1
                        code = InsertBits(0, 31, 0, 6);         // Primärer Opcode: 31
                        code = InsertBits(code, Reg1.Num, 6, 5);    // RT
                        code = InsertBits(code, Reg1.Num, 11, 5);    // RA
                        code = InsertBits(code, 104, 22, 9);        // Erweiterter Opcode neg
                        AppendPPCInstruction(code);
                        return;

                    }
                case Operator.min:
                case Operator.max:
                    // Floating min/max: fcmpo compares Reg1 with Reg2 into CR0, and bc with BO 0xC
                    // skips the following fmr when the CR0 bit selected by BI is set. BI 1 (GT) is
                    // used for max and BI 0 (LT) for min. Otherwise Reg1 = Reg2. For example,
                    // max(2, 7) is not GT, so fmr leaves 7 in Reg1.
                    if (tc == TypeClass._REAL || tc == TypeClass._LREAL)
                    {
                        // fcmpo Reg1, Reg2
                        code = InsertBits(0, 63, 0, 6);         // Primärer Opcode: 63
                        code = InsertBits(code, Reg1.Num, 11, 5);   // FRA
                        code = InsertBits(code, Reg2.Num, 16, 5);   // FRB
                        code = InsertBits(code, 32, 21, 10);        // Erweiterter Opcode fcmpo
                        AppendPPCInstruction(code);

                        code = InsertBits(0, 16, 0, 6);         // Primärer Opcode: 16
                        code = InsertBits(code, 0x0C, 6, 5);    // BO

                        if (op == Operator.max)
                            code = InsertBits(code, 0x01, 11, 5);   // BI
                        else
                            code = InsertBits(code, 0x00, 11, 5);   // BI

                        code = InsertBits(code, 0x08, 16, 16);  // 16 bit target:

                        AppendPPCInstruction(code);

                        // fmr Reg1, Reg2
                        code = InsertBits(0, 63, 0, 6);         // Primärer Opcode: 63
                        code = InsertBits(code, Reg1.Num, 6, 5);    // FRT
                        code = InsertBits(code, Reg2.Num, 16, 5);    // FRB
                        code = InsertBits(code, 72, 21, 10);       // Erweiterter Opcode fmr
                        AppendPPCInstruction(code);
                        return;
                    }

                    // String min/max is done by FrontEnd and requires Reg1 to already be the
                    // destination.
                    if (tc == TypeClass._STRING || tc == TypeClass._WSTRING)
                    {
                        Assert(Reg1 == RegDest, "Wrong destination register");
                        FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
                        return;
                    }

                    // The integer compare is chosen by signedness: cmp for signed types, cmpl for
                    // unsigned types. In VLE the 16-bit forms are used. Either way CR0 is set for
                    // the branch that follows.
                    if (Adapter.IsSigned(tc))
                    {
                        if (VLE)
                        {
                            UInt16 code16 = 0;
                            code16 = InsertBitsShort(code16, 12, 0, 8);     // cmp16
                            code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                            code16 = InsertBitsShort(code16, GetVLERegNum(Reg1.Num), 12, 4);     // +C
                            this.AppendVLE16Instruction(code16);
                        }
                        else
                        {
                            // cmp Reg1, Reg2
                            code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                            code = InsertBits(code, Reg1.Num, 11, 5);       // RA
                            code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                            AppendPPCInstruction(code);
                        }
                    }
                    else if (VLE)
                    {
                        UInt16 code16 = 0;
                        code16 = InsertBitsShort(code16, 13, 0, 8);     // cmpl16
                        code16 = InsertBitsShort(code16, GetVLERegNum(Reg2.Num), 8, 4);       // +S
                        code16 = InsertBitsShort(code16, GetVLERegNum(Reg1.Num), 12, 4);     // +C
                        this.AppendVLE16Instruction(code16);
                    }
                    else
                    {
                        // cmpl Reg1, Reg2
                        code = InsertBits(0, 31, 0, 6);             // Primärer Opcode: 31
                        code = InsertBits(code, Reg1.Num, 11, 5);       // RA
                        code = InsertBits(code, Reg2.Num, 16, 5);       // RB
                        code = InsertBits(code, 32, 21, 10);        // Erweiterter Opcode cmpl
                        AppendPPCInstruction(code);
                    }

                    // This branch mirrors the floating case and skips the move when the kept
                    // operand already wins. Bit 6 of the VLE short branch and BI of the 32-bit bc
                    // are 1 for max (GT) and 0 for min (LT).
                    if (VLE)
                    {
                        UInt16 code16 = 0;
                        code16 = InsertBitsShort(code16, 0x1C, 0, 5);
                        code16 = InsertBitsShort(code16, 1, 5, 1);
                        if (op == Operator.max)
                            code16 = InsertBitsShort(code16, 1, 6, 2);
                        else
                            code16 = InsertBitsShort(code16, 0, 6, 2);
                        code16 = InsertBitsShort(code16, 0x02, 8, 8);
                        this.AppendVLE16Instruction(code16);
                    }
                    else
                    {
                        code = InsertBits(0, 16, 0, 6);         // Primärer Opcode: 16
                        code = InsertBits(code, 0x0C, 6, 5);    // BO

                        if (op == Operator.max)
                            code = InsertBits(code, 0x01, 11, 5);   // BI
                        else
                            code = InsertBits(code, 0x00, 11, 5);   // BI

                        code = InsertBits(code, 0x08, 16, 16);  // 16 bit target:

                        AppendPPCInstruction(code);
                    }

                    // When the branch is not taken, the VLE path copies Reg2 into RegDest. The
                    // non-VLE path instead writes Reg2 into Reg1 with or Reg1, Reg2, Reg2.
                    if (VLE)
                    {
                        CodeMove(Reg2, RegDest);
                        return;
                    }

                    // or Reg1, Reg2, Reg2
                    code = InsertBits(0, 31, 0, 6);           // Primärer Opcode: 31
                    code = InsertBits(code, Reg2.Num, 6, 5);    // RS
                    code = InsertBits(code, Reg1.Num, 11, 5);    // RA
                    code = InsertBits(code, Reg2.Num, 16, 5);    // RB
                    code = InsertBits(code, 444, 21, 10);           // Erweiterter Opcode or
                    AppendPPCInstruction(code);
                    return;

                case Operator.sqrt:
                    // sqrt produces no inline code and only triggers the assertion.
                    Assert(false, "Operator SQRT needs external function call");
                    return;

                case Operator.reloc:
                    {
                        if (VLE)
                        {
                            Assert(false, "RELOC operator not implemented");
                            IRegister regAddr = this.AllocateRegister(TypeClass._DINT);
                            IRegister regTmp = this.AllocateRegister(TypeClass._DINT);
                            IRegister regWord = this.AllocateRegister(TypeClass._DINT);

                            CodeLoad(TypeClass._DWORD, Reg1, null, 0, regAddr, -1);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regAddr, 11, ref regAddr, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regAddr, 27, ref regAddr, false);
                            CodeLoad(TypeClass._DWORD, Reg1, null, 0, regTmp, -1);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 11, ref regTmp, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regTmp, 16, ref regTmp, false);
                            CodeOperator(Operator.or, TypeClass._DWORD, regAddr, regTmp, ref regAddr);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regAddr, 16, ref regAddr, false);

                            CodeLoad(TypeClass._DWORD, Reg1, null, 4, regTmp, -1);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 11, ref regTmp, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regTmp, 27, ref regTmp, false);
                            CodeLoad(TypeClass._DWORD, Reg1, null, 4, regWord, -1);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regWord, 11, ref regWord, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regWord, 16, ref regWord, false);
                            CodeOperator(Operator.or, TypeClass._DWORD, regTmp, regWord, ref regTmp);
                            CodeOperator(Operator.or, TypeClass._DWORD, regAddr, regTmp, ref regAddr);

                            CodeOperator(Operator.add, TypeClass._DINT, regAddr, Reg2, ref regAddr);

                            CodeMove(regAddr, regTmp);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 11, ref regTmp, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regTmp, 27, ref regTmp, false);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 16, ref regTmp, false);
                            CodeLoad(TypeClass._DWORD, Reg1, null, 0, regWord, -1);
                            CodeOperator(Operator.or, TypeClass._DWORD, regWord, regTmp, ref regWord);
                            CodeMove(regAddr, regTmp);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 21, ref regTmp, false);
                            CodeOperator(Operator.or, TypeClass._DWORD, regWord, regTmp, ref regWord);
                            CodeStore(TypeClass._DWORD, Reg1, null, 0, regWord, -1);

                            CodeMove(regAddr, regTmp);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 11, ref regTmp, false);
                            CodeOperatorConst(Operator.shr, TypeClass._DWORD, regTmp, 27, ref regTmp, false);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 16, ref regTmp, false);
                            CodeLoad(TypeClass._DWORD, Reg1, null, 4, regWord, -1);
                            CodeOperator(Operator.or, TypeClass._DWORD, regWord, regTmp, ref regWord);
                            CodeMove(regAddr, regTmp);
                            CodeOperatorConst(Operator.shl, TypeClass._DWORD, regTmp, 21, ref regTmp, false);
                            CodeOperator(Operator.or, TypeClass._DWORD, regWord, regTmp, ref regWord);
                            CodeStore(TypeClass._DWORD, Reg1, null, 4, regWord, -1);

                            this.FreeRegister(regAddr);
                            this.FreeRegister(regTmp);
                            this.FreeRegister(regWord);
                            return;
                        }

                        // Outside VLE, the halfwords at offsets 2 and 6, which are the low halves
                        // of the big-endian words at Reg1 and Reg1 + 4, are joined into one 32-bit
                        // value: (half at 2 << 16) | half at 6. Reg2 is added to that value, and
                        // it is split back into the same two halfwords. For example, 0x1234 and
                        // 0xFFFF plus 1 give 0x12350000, so 0x0000 is stored at 6 and 0x1235 at 2.
                        IRegister regHigh = this.AllocateRegister(TypeClass._DINT);
                        IRegister regLow = this.AllocateRegister(TypeClass._DINT);
                        CodeLoad(TypeClass._WORD, Reg1, null, 2, regHigh, -1);
                        // The shift count 16 is passed through Int64Union because
                        // CodeOperatorConst takes the constant as m_long. The same value is reused
                        // for the right shift below.
                        Int64Union shift = Int64Union.Empty();
                        shift.m_ulong = 16;
                        CodeOperatorConst(Operator.shl, TypeClass._DWORD, regHigh, shift.m_long, ref regHigh, false);
                        CodeLoad(TypeClass._WORD, Reg1, null, 6, regLow, -1);
                        CodeOperator(Operator.or, TypeClass._DWORD, regHigh, regLow, ref regHigh);
                        CodeOperator(Operator.add, TypeClass._DINT, Reg2, regHigh, ref regHigh);
                        // The low half is stored first, because the shift that follows destroys it
                        // in regHigh.
                        CodeStore(TypeClass._WORD, Reg1, null, 6, regHigh, -1);
                        CodeOperatorConst(Operator.shr, TypeClass._DWORD, regHigh, shift.m_long, ref regHigh, false);
                        CodeStore(TypeClass._WORD, Reg1, null, 2, regHigh, -1);
                        this.FreeRegister(regHigh);
                        this.FreeRegister(regLow);
                        return;
                    }

                default:
                    // Any operator not listed above ends here. It produces no code and only
                    // triggers the assertion.
                    this.Assert(false, "Operator not defined");
                    break;
            }
        }
        #endregion
    }
}
