/*
 * Lowers arithmetic, logical, shift, rotate, comparison and atomic operators to Thumb-2 machine
 * words for a Cortex-M3 back end. CodeOperator works on two register operands and
 * CodeOperatorConst on a register and a constant. Each tries the more specific routes first: real
 * types go to the FPU routines, 64-bit register pairs go to separate handling, and the 16-bit
 * encoder m_16Bit gets a chance before the 32-bit encodings here. Atomic operators build
 * load-exclusive/store-exclusive retry loops from labels and temporary registers, and free those
 * registers after use. CodeOperatorConst returns false when no immediate form applies.
 */
#region Using Directives

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeCortexM3;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.CodeCortexM3
{
    #region class CodeCortexM3

    public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10,
        IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5,
        IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2,
        ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess,
        IAtomicLoadStore64BackEnd, ITryCatchBackEnd
    {
        #region IRiscBackEnd member

        /// <summary>
        /// Emits code for RegDest = Reg1 op Reg2 of type tc. Unsupported combinations go through
        /// Assert rather than a return value. Several cases re-enter CodeOperator or
        /// CodeOperatorConst to build larger sequences. RegDest is passed by ref so that those
        /// re-entrant calls and the LType path can hand on the destination register unchanged.
        /// </summary>
        public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // A memory barrier needs no operands, so it emits the single DMB word and returns
            // before any type checks.
            if (op == Operator.MEMORY_BARRIER)
            {
                AppendInstruction(0xF3BF8F5F, false);      //DMB
                return;
            }

            // This operator also bypasses the type dispatch. Under the newer version flag it is
            // only asserted as unsupported. Otherwise it emits one hand-assembled word.
            if (op == Operator.GET_ROM_MONITOR_LTICK)
            {
                if (bVersionGreaterEqualV351210)
                {
                    Assert(false, "__GetLTick not supported");  //see: BL9024: CM: Monitoring: ROM Timestamp in Advanced Timestamp (Compiler 3.5.8.0 does no longer support this instruction)
                }
                else
                {
                    // The word starts with the top condition nibble set. Each named field is then
                    // placed with BitHelper at its bit offset and width, and RegDest.Num goes into
                    // the destination field at bits 12..15.
                    uint code = 0xE0000000;    //CONDITION field

                    BitHelper.SetBits(ref code, 8, 4, 0xF);   //Opcode1
                    BitHelper.SetBits(ref code, 12, 4, RegDest.Num);   //DEST
                    BitHelper.SetBits(ref code, 16, 4, 9);   //Opcode2
                    BitHelper.SetBit(ref code, 20, true);   //L
                    BitHelper.SetBits(ref code, 24, 4, 0xE);   //Op1
                    BitHelper.SetBit(ref code, 4, true);   //Op2
                    BitHelper.SetBits(ref code, 0, 4, 0xD);   //RM

                    AppendInstruction(code, false);
                    // The emitted word fills only RegDest, so the partner register of the pair is
                    // cleared to give a 64-bit result whose high word is zero.
                    CodeLoadConstant(0, TypeClass.DWORD, RegDest.PartnerReg);
                }
                return;
            }

            // NEG on a real type is exempt from the FPU requirement. Every other operator on a
            // real type needs an FPU for tc.
            if (Adapter.IsReal(tc) && op != Operator.NEG && !bFPU(tc))
                Assert(bFPU(tc), "Operator needs FPU");

            // Real types are handled entirely by the FPU routine. LType (register pair) types take
            // their own path, and the remaining integer types fall through to the 16-bit attempt
            // and then the 32-bit switch below.
            if (Adapter.IsReal(tc))
            {
                CodeFPUOperator(op, tc, Reg1, Reg2, RegDest);
            }
            else
            {
                if (Adapter.IsLType(tc))
                {
                    CodeOperatorLType(op, tc, Reg1, Reg2, ref RegDest);
                    return;
                }

                // When m_16Bit can encode the operation with a short instruction, it emits it and
                // returns true, and no 32-bit form is produced.
                if (m_16Bit.CodeOperator(op, tc, Reg1, Reg2, RegDest))
                    return;

                switch (op)
                {
                    // Atomic test-and-set. Reg1 holds the address on entry and receives the old
                    // memory value on exit, which is why Reg1 must equal RegDest.
                    case Operator.TEST_AND_SET:
                        if (!bVersionGreaterEqualV351400)
                        {
                            Assert(false, "Operator TestAndSet not supported");
                        }
                        else
                        {
                            // The sequence depends on exclusive load/store support, and only DWORD
                            // is handled.
                            Assert(this._bLoadStoreRegisterExclusive, "Operator TEST_AND_SET needs external function call");
                            Assert(tc == TypeClass.DWORD, "DWORD type expected for operator Test_And_Set");
                            Assert(Reg1 == RegDest, "Invalid register usage");

                            // IRegLS first holds the value 1 to store and then the store-exclusive
                            // status. IRegLSLoad holds the value read from memory.
                            IRegister IRegLS = AllocateRegister(TypeClass.DWORD);
                            IRegister IRegLSLoad = AllocateRegister(TypeClass.DWORD);
                            string sLabel = Adapter.MakeUniqueLabel("__testandset__");
                            DefineLabel(sLabel);
                            // The label sits before the exclusive load, so a failed store repeats
                            // the whole read-write pair rather than only the store.
                            CodeLoadExclusive(TypeClass.DWORD, Reg1, IRegLSLoad, 0);
                            CodeLoadConstant(1, TypeClass.DWORD, IRegLS);
                            // The store-exclusive writes 1 to [Reg1] and replaces IRegLS with its
                            // status.
                            CodeStoreExclusive(TypeClass.DWORD, Reg1, ref IRegLS, 0);
                            // The jump on the status returns to the label while the exclusive
                            // store fails, so the code after it runs only after a successful
                            // store.
                            CodeJump(IRegLS, sLabel, false);
                            // After a successful store the status in IRegLS is 0, so OR-ing it
                            // with the loaded value leaves the old memory value in Reg1. For
                            // example, if memory held 0, Reg1 ends as 0 and memory now holds 1.
                            CodeOperator(Operator.LOG_OR, TypeClass.DWORD, IRegLS, IRegLSLoad, ref Reg1);
                            FreeRegister(IRegLSLoad);
                            FreeRegister(IRegLS);
                        }
                        break;

                    // Atomic compare-and-swap. Reg1 is the address, Reg2 the expected value, and
                    // RegDest the new value on entry and the result on exit. RegDest ends as 1
                    // when the swap happened and 0 when the memory value differed. Reg1 and Reg2
                    // must differ from RegDest because RegDest is overwritten with the result.
                    case Operator.COMPARE_AND_SWAP:
                        {
                            Assert(this._bLoadStoreRegisterExclusive, "Operator __COMPARE_AND_SWAP needs external function call");
                            Assert(tc == TypeClass.DWORD, "DWORD type expected for operator __COMPARE_AND_SWAP");
                            Assert(Reg1 != RegDest && Reg2 != RegDest, "Invalid register usage");

                            // The label names do not match their use below. sLabelEq marks the
                            // mismatch path and sLabelNe marks the common exit.
                            string sLabelEq = Adapter.MakeUniqueLabel("CAS_NE");
                            string sLabelNe = Adapter.MakeUniqueLabel("CAS_EQ");

                            // IRegLoad receives the current memory value. IRegStore receives a
                            // copy of the new value, which the store-exclusive then replaces with
                            // its status.
                            IRegister IRegLoad = AllocateRegister(TypeClass.DWORD);
                            IRegister IRegStore = AllocateRegister(TypeClass.DWORD);

                            string sLabel = Adapter.MakeUniqueLabel("__compareandswap__");
                            DefineLabel(sLabel);

                            CodeLoadExclusive(TypeClass.DWORD, Reg1, IRegLoad, 0);
                            // If the loaded value differs from the expected value in Reg2, control
                            // goes to the mismatch path without writing the new value.
                            CodeJump(Operator.NE, TypeClass.DWORD, Reg2, IRegLoad, sLabelEq);
                            // The store-exclusive replaces the copy of RegDest with its status, 0
                            // on success and 1 on failure.
                            CodeMove(RegDest, IRegStore);
                            CodeStoreExclusive(TypeClass.DWORD, Reg1, ref IRegStore, 0);

                            // A failed store-exclusive restarts at the exclusive load. On success
                            // the status is 0, and LOG_NOT on BOOL turns it into 1 in RegDest.
                            CodeJump(IRegStore, sLabel, false);
                            CodeOperator(Operator.LOG_NOT, TypeClass.BOOL, IRegStore, null, ref RegDest);
                            CodeJump(sLabelNe);

                            // On mismatch the loaded value itself is stored back exclusively, and
                            // that store is retried in the same way. RegDest is then set to 0.
                            DefineLabel(sLabelEq);
                            CodeStoreExclusive(TypeClass.DWORD, Reg1, ref IRegLoad, 0);

                            CodeJump(IRegLoad, sLabel, false);
                            CodeLoadConstant(0, TypeClass.DWORD, RegDest);
                            DefineLabel(sLabelNe);
                            // Both temporaries are released only after the exit label, so both
                            // paths share the release.
                            FreeRegister(IRegStore);
                            FreeRegister(IRegLoad);
                        }
                        break;

                    // Atomic exchange-add on DINT. Memory at [Reg1] is increased by Reg2, and
                    // RegDest receives the value memory held before the addition. For example,
                    // memory 5 and Reg2 3 give memory 8 and RegDest 5.
                    case Operator.__XADD:
                        {
                            Assert(this._bLoadStoreRegisterExclusive, "Operator __XADD needs external function call");
                            Assert(tc == TypeClass.DINT, "DINT type expected for operator __XADD");

                            string sLabel = Adapter.MakeUniqueLabel("__xadd__");
                            DefineLabel(sLabel);

                            IRegister IRegLoad = AllocateRegister(tc);
                            // IRegLoadOld keeps the pre-add value, because IRegLoad is overwritten
                            // first by the sum and then by the store-exclusive status.
                            IRegister IRegLoadOld = AllocateRegister(tc);
                            CodeLoadExclusive(TypeClass.DINT, Reg1, IRegLoad, 0);
                            CodeMove(IRegLoad, IRegLoadOld);
                            CodeOperator(Operator.PLUS, tc, Reg2, IRegLoad, ref IRegLoad);
                            CodeStoreExclusive(TypeClass.DINT, Reg1, ref IRegLoad, 0);
                            // A nonzero status sends control back to the exclusive load, so the
                            // sum is recomputed from a fresh read.
                            CodeJump(IRegLoad, sLabel, false);
                            // The old value is copied to RegDest only after the loop, so a retried
                            // iteration can refresh IRegLoadOld.
                            CodeMove(IRegLoadOld, RegDest);

                            FreeRegister(IRegLoad);
                            FreeRegister(IRegLoadOld);
                        }
                        break;

                    // The arithmetic and bitwise register forms share one 32-bit encoding pattern.
                    // Only the opcode mask differs, and the LOG_ and BIT_ variants use the same
                    // instruction.
                    case Operator.PLUS:
                    case Operator.MINUS:
                    case Operator.LOG_AND:
                    case Operator.BIT_AND:
                    case Operator.LOG_OR:
                    case Operator.BIT_OR:
                    case Operator.LOG_XOR:
                    case Operator.BIT_XOR:
                    case Operator.ADD:
                    case Operator.SUB:
                        {
                            uint imask = 0;

                            switch (op)
                            {
                                case Operator.PLUS:
                                case Operator.ADD:
                                    imask = 0xEB000000;     //ADD.W Rd,Rn,Rm
                                    break;

                                case Operator.MINUS:
                                case Operator.SUB:
                                    imask = 0xEBA00000;     //SUB.W Rd,Rn,Rm
                                    break;

                                case Operator.LOG_AND:
                                case Operator.BIT_AND:
                                    imask = 0xEA000000;     //AND.W Rd,Rn,Rm
                                    break;

                                case Operator.LOG_XOR:
                                case Operator.BIT_XOR:
                                    imask = 0xEA800000;     //EOR.W Rd,Rn,Rm
                                    break;

                                case Operator.LOG_OR:
                                case Operator.BIT_OR:
                                    imask = 0xEA400000;     //ORR.W Rd,Rn,Rm
                                    break;

                                default: Assert(false, "Unknown operator"); break;
                            }
                            // The three register numbers are merged into the opcode mask by the
                            // SetReg helpers. Reg1 is the first operand and Reg2 the second, which
                            // matters for SUB.
                            SetRegN(ref imask, Reg1);
                            SetRegM(ref imask, Reg2);
                            SetRegD(ref imask, RegDest);

                            AppendInstruction(imask, false);
                        }
                        break;

                    case Operator.LOG_NOT:
                        {
                            // For BOOL and BIT, XOR with 1 flips only the lowest bit, so 1 becomes
                            // 0 and 0 becomes 1 without touching the bits above it.
                            if (tc == TypeClass.BOOL || tc == TypeClass.BIT)
                            {
                                CodeOperatorConst(Operator.LOG_XOR, tc, Reg1, 1, ref RegDest, false);
                                //the general formula produces higher bits which are not correctly zero extended
                            }
                            else
                            {
                                // The other integer types take the bitwise complement of Reg1.
                                uint imask = 0xEA6F0000;  //MVN Rd,Rm        //A5.1.2 Data-processing (register) instructions         
                                SetRegD(ref imask, RegDest);
                                SetRegM(ref imask, Reg1);
                                AppendInstruction(imask, false);
                                // MVN sets the bits above the type width, so narrow types are
                                // extended to their type's width again.
                                CodeExtendRegister(tc, RegDest);
                            }
                        }
                        break;

                    case Operator.ABS:
                        {
                            // ABS compares Reg1 with 0. When the value is already non-negative,
                            // the negation is skipped.
                            string sLabel = Adapter.MakeUniqueLabel("__ABS_END__");
                            CodeJump(Operator.GE, tc, Reg1, 0, sLabel, false);
                            // With bOp1IsConst set, the constant is the left operand, so this
                            // computes RegDest = 0 - Reg1.
                            CodeOperatorConst(Operator.MINUS, tc, Reg1, 0, ref RegDest, true);
                            DefineLabel(sLabel, false);
                        }
                        break;

                    case Operator.ROR:
                        {
                            // For types narrower than 4 bytes, Reg1 is first masked to the type
                            // width into RegDest. That way the 32-bit rotate does not carry stray
                            // upper bits into the result. RegDest then serves as the source.
                            int n = Adapter.GetTypeSize(tc);

                            if (n < 4)
                            {
                                CodeMaskRegister(Reg1, RegDest, n);
                                Reg1 = RegDest;
                            }

                            // The rotate amount comes from Reg2.
                            uint imask = 0xFA60F000;  //ROR Rd,Rm,Rs    //A7.7.122 MOV, MOVS (register-shifted register)      
                            SetRegN(ref imask, Reg1);
                            SetRegD(ref imask, RegDest);
                            SetRegM(ref imask, Reg2);
                            AppendInstruction(imask, false);

                            // The rotate can leave arbitrary bits above a narrow type's width.
                            // Re-extending by signedness restores the register's representation of
                            // tc.
                            if (Adapter.IsSigned(tc))
                                CodeSignExtend(RegDest, RegDest, tc);
                            else
                                CodeZeroExtend(RegDest, RegDest, tc);
                        }
                        break;

                    // Reg2 is overwritten in place with 32 - Reg2, since the constant is the left
                    // operand. The caller's shift-count register is therefore modified. For
                    // example, a left rotate by 8 becomes ROR by 24.
                    case Operator.ROL:
                        //Rotate Left = Rotate Right with size - n (in this case 32 - n)
                        CodeOperatorConst(Operator.MINUS, TypeClass.DINT, Reg2, 32, ref Reg2, true);
                        CodeOperator(Operator.ROR, tc, Reg1, Reg2, ref RegDest);
                        break;

                    case Operator.SHL:
                    case Operator.SHR:
                        {
                            // Right shifts of signed types use ASR, which copies the sign bit
                            // down. Unsigned right shifts use LSR, which fills with zeros.
                            bool bSignedType = Adapter.IsSigned(tc);

                            uint imask = 0;
                            if (op == Operator.SHL)
                                imask = 0xFA00F000;  //LSL Rd,Rm,Rs    //A7.7.73 LSL (register), LSLS (register)
                            else if (bSignedType)
                                imask = 0xFA40F000;  //ASR Rd,Rm,Rs    //A7.7.9 ASR (register)
                            else
                                imask = 0xFA20F000;  //LSR Rd,Rm,Rs    //A7.7.76 LSR (register)

                            SetRegN(ref imask, Reg1);
                            SetRegD(ref imask, RegDest);
                            SetRegM(ref imask, Reg2);
                            AppendInstruction(imask, false);

                            // A left shift can move bits into or past a signed narrow type's sign
                            // position, so the result is sign-extended to tc again. Unsigned and
                            // right-shift results are left as produced.
                            if (bSignedType && op == Operator.SHL)
                                CodeSignExtend(RegDest, RegDest, tc);
                        }
                        break;

                    case Operator.MUL:
                    case Operator.MULT:
                        {
                            // MUL keeps only the low 32 bits of the product and uses the same
                            // encoding for signed and unsigned types.
                            uint imask = 0xFB00F000;  //MUL Rd,Rn,Rm
                            SetRegN(ref imask, Reg1);
                            SetRegM(ref imask, Reg2);
                            SetRegD(ref imask, RegDest);
                            AppendInstruction(imask, false);
                        }
                        break;

                    case Operator.DIV:
                    case Operator.DIVIDE:
                        // Hardware division is used only when _bDIV is set. SDIV or UDIV is chosen
                        // by the signedness of tc.
                        if (!_bDIV) Assert(false, "Can't divide");
                        else
                        {
                            uint imask = 0;

                            if (Adapter.IsSigned(tc))
                                imask = 0xFB90F0F0;    //SDIV Rd,Rn,Rm    //A7.7.160 SDIV
                            else
                                imask = 0xFBB0F0F0;    //UDIV Rd,Rn,Rm    //A7.7.186 UDIV

                            SetRegN(ref imask, Reg1);
                            SetRegM(ref imask, Reg2);
                            SetRegD(ref imask, RegDest);
                            AppendInstruction(imask, false);
                        }
                        break;

                    case Operator.EXPT:
                    // EXPT and MOD have no native encoding here and are asserted.
                    case Operator.MOD: Assert(false, "Operator not implemented native"); break;

                    case Operator.EQ:
                    case Operator.NE:
                    case Operator.GE:
                    case Operator.GT:
                    case Operator.LE:
                    case Operator.LT:
                    case Operator.ENUM_EQ:
                    case Operator.ENUM_NE:
                    case Operator.ENUM_GE:
                    case Operator.ENUM_GT:
                    case Operator.ENUM_LE:
                    case Operator.ENUM_LT:
                        {
                            // String operands are compared through the front end's string
                            // routines, which write RegDest themselves, so the register compare is
                            // skipped.
                            if (Adapter.IsString(tc))
                            {
                                //call specially implemented string compare routines
                                FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
                                break;
                            }
                            else
                            {
                                // Compare both registers
                                if (!m_16Bit.CodeCompareRegister(Reg1, Reg2))
                                {
                                    //CMP Rn,Rm
                                    uint imask = 0xEBB00F00;
                                    SetRegN(ref imask, Reg1);
                                    SetRegM(ref imask, Reg2);
                                    AppendInstruction(imask, false);
                                }
                                // The comparison operator is mapped to a flags condition.
                                // Signedness picks between signed and unsigned conditions, so
                                // that, for example, 0xFFFFFFFF counts as greater than 1 only for
                                // unsigned types.
                                Condition condition = TranslateCondition(op, Adapter.IsSigned(tc));

                                // Set the destination register on condition
                                CodeAssignCondition(condition, RegDest);
                            }
                        }
                        break;

                    case Operator.MIN_S:
                    case Operator.MAX_S:
                        {
                            // String MIN/MAX works in place on Reg1, which is why the destination
                            // must be Reg1.
                            if (Adapter.IsString(tc))
                            {
                                Assert(Reg1 == RegDest, "Wrong destination register");
                                //call specially implemented string min max routines
                                FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
                                break;
                            }
                            else
                            {
                                // Compare both registers
                                if (!m_16Bit.CodeCompareRegister(Reg1, Reg2))
                                {
                                    //CMP Rn,Rm
                                    uint imask = 0xEBB00F00;
                                    SetRegN(ref imask, Reg1);
                                    SetRegM(ref imask, Reg2);
                                    AppendInstruction(imask, false);
                                }

                                // After the CMP, MIN uses "lower" for unsigned and LT for signed
                                // types, and MAX uses HI or GT. CodeAssignCondition then places
                                // Reg1 or Reg2 into RegDest according to that condition.
                                Condition condition = Condition.AL;

                                if (op == Operator.MIN_S)
                                {
                                    if (!Adapter.IsSigned(tc))
                                        condition = Condition.CCLO;
                                    else
                                        condition = Condition.LT;
                                }
                                else
                                { // op == Operator.MAX_S
                                    if (!Adapter.IsSigned(tc))
                                        condition = Condition.HI;
                                    else
                                        condition = Condition.GT;
                                }

                                // Set the destination register on condition
                                CodeAssignCondition(condition, Reg1, Reg2, RegDest);
                            }
                        }
                        break;

                    // Reg1 holds an address. The DINT at that address is loaded into a temporary,
                    // Reg2 is added to it, and the sum is written back to the same address.
                    case Operator.BIT_SET:
                        {
                            // load value to change
                            IRegister tmp = AllocateRegister(TypeClass.DINT);
                            CodeLoad(TypeClass.DINT, Reg1, null, 0, tmp, -1);

                            // add value
                            CodeOperator(Operator.PLUS, TypeClass.DINT, tmp, Reg2, ref tmp);

                            // store back
                            CodeStore(TypeClass.DINT, Reg1, null, 0, tmp, -1);

                            FreeRegister(tmp);
                        }
                        break;
                    // Any operator not listed above is reported through Assert, and nothing is
                    // emitted.
                    default: Assert(false, "Operator not defined"); break;
                }
            }
            return;
        }

        /// <summary>
        /// Emits code for RegDest = Reg1 op l, or l op Reg1 when bOp1IsConst is set. It returns
        /// true when code was produced. It returns false when the type or the constant has no
        /// immediate form here; the early checks return before emitting anything. For LType values,
        /// Reg1 and RegDest are register pairs whose PartnerReg holds the high word.
        /// </summary>
        public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l,
                                      ref IRegister RegDest, bool bOp1IsConst = false)
        {
            // Non-scalar types, and real types without an FPU for tc, are rejected immediately.
            if (!Adapter.IsScalar(tc) || (Adapter.IsReal(tc) && !bFPU(tc)))
                return false;

            bool bLType = Adapter.IsLType(tc);

            if (Adapter.IsReal(tc))
            {
                // For real types, the 64-bit constant is placed in an Int64Union through its
                // m_long field and passed to the FPU immediate routine. That routine's result is
                // returned as is.
                Int64Union i = new Int64Union();
                i.m_long = l;

                if (CodeFPUOperatorConst(op, tc, Reg1, i, RegDest, bOp1IsConst))
                    return true;

                return false;
            }
            // The 16-bit encoder gets the first chance. If it succeeds, no 32-bit instruction is
            // emitted.
            if (m_16Bit.CodeOperatorConst(op, tc, Reg1, l, ref RegDest, bOp1IsConst))
                return true;

            // With the constant on the left, only commutative operators and subtraction can still
            // be encoded. Subtraction is handled below as a reverse subtract.
            if (bOp1IsConst && op != Operator.MINUS && op != Operator.SUB
                && !Adapter.IsCommutative(op))
                return false;

            switch (op)
            {
                case Operator.ADD:
                case Operator.SUB:
                case Operator.PLUS:
                case Operator.MINUS:
                    {
                        //LType
                        if (bLType)
                        {
                            // 64-bit add/sub accepts only a right-hand constant that passes the
                            // 8-bit immediate check.
                            if (bOp1IsConst || !FitsInImmediate8U(l))
                                return false;

                            // The low word is operated on with the immediate, setting the carry
                            // flag. The high word is then operated on with 0 plus the carry.
                            uint slu = ((uint)l) & 0xff;
                            // For example, adding 1 to a pair whose low word is 0xFFFFFFFF makes
                            // the low word 0 with carry out. The following ADC with 0 then
                            // increments the high word.
                            if (op == Operator.PLUS || op == Operator.ADD)
                            {
                                // ADD{S} <Rd>,<Rn>,#<imm12>     //A7.7.2 ADD
                                uint imask = 0xF1100000;       //T3 32 Bit instruction
                                SetRegN(ref imask, Reg1); SetImm12(ref imask, slu); SetRegD(ref imask, RegDest);
                                AppendInstruction(imask, false);
                                // ADC <Rd>,<Rn>,#<imask>        //A7.7.1 ADC                        
                                imask = 0xF1400000;
                                // ADC must directly follow the flag-setting add, so that the carry
                                // it consumes comes from the low word.
                                SetRegN(ref imask, Reg1.PartnerReg); SetImm12(ref imask, 0); SetRegD(ref imask, RegDest.PartnerReg);
                                AppendInstruction(imask, false);
                            }
                            else // op == Operator.MINUS || op == Operator.SUB
                            {                                
                                // SUBS <Rd>,<Rn>,#<imm8>        //A7.7.174 SUB (immediate)
                                uint imask = 0xF1B00000;       //T3 32 Bit instruction
                                // Subtraction mirrors the add case: SUBS on the low word sets the
                                // borrow, and SBC with 0 applies it to the high word.
                                SetRegN(ref imask, Reg1); SetImm12(ref imask, slu); SetRegD(ref imask, RegDest);
                                AppendInstruction(imask, false);
                                // SBC <Rd>,<Rn>,#<imm>
                                imask = 0xF1600000;
                                SetRegN(ref imask, Reg1.PartnerReg); SetImm12(ref imask, 0); SetRegD(ref imask, RegDest.PartnerReg);
                                AppendInstruction(imask, false);
                            }
                        }
                        else
                        {
                            // For 32-bit and narrower types, ADDW and SUBW take the full 12-bit
                            // immediate, which is why the value is masked with 0xfff.
                            if (!FitsInImmediate12U(l))
                                return false;

                            uint iopcode = 0;
                            uint imm8 = ((uint)l) & 0xfff;
                            switch (op)
                            {
                                case Operator.ADD:
                                case Operator.PLUS: iopcode = 0xF2000000; break;      //ADDW Rd,Rn,#<imm12>       //T4 32Bit instruction 
                                case Operator.SUB:
                                case Operator.MINUS:
                                    // A constant on the left needs a reverse subtract. That
                                    // encoding takes only an 8-bit immediate, so larger constants
                                    // return false.
                                    if (bOp1IsConst)
                                    {
                                        if (!FitsInImmediate8U(l))
                                            return false;
                                        imm8 = ((uint)l) & 0xff;
                                        // RSB computes imm8 - Reg1. For example, l = 10 with Reg1
                                        // = 3 gives RegDest = 7.
                                        iopcode = 0xF1C00000;                           //RSB Rd,Rn,Rm #<imm8>      //T2
                                    }
                                    else iopcode = 0xF2A00000;                        //SUBW Rd,Rn,Rm #<imm12>    //T4
                                    break;
                                default: Assert(false, "Unknown operator"); break;
                            }

                            SetRegN(ref iopcode, Reg1);
                            SetImm12(ref iopcode, imm8);
                            SetRegD(ref iopcode, RegDest);
                            AppendInstruction(iopcode, false);
                        }
                    }
                    break;

                case Operator.LOG_AND:
                case Operator.BIT_AND:
                case Operator.LOG_OR:
                case Operator.BIT_OR:
                case Operator.LOG_XOR:
                case Operator.BIT_XOR:
                    {
                        // The bitwise immediate forms are used only for values that pass the 8-bit
                        // check. Anything else returns false before emitting.
                        if (!FitsInImmediate8U(l))
                            return false;

                        uint iopcode = 0;

                        uint imm8 = ((uint)l) & 0xff;

                        switch (op)
                        {
                            case Operator.LOG_AND:
                            case Operator.BIT_AND: iopcode = 0xF0000000; break;          //LoadConstant: AND Rd,Rn,#<imm8>     //A7.7.7 AND (immediate), ANDS (immediate)                                            
                            case Operator.LOG_OR:
                            case Operator.BIT_OR: iopcode = 0xF0400000; break;           //LoadConstant: ORR Rd,Rn,#<imm8>     //A7.7.84 ORR (immediate) , ORRS (immediate)
                            case Operator.LOG_XOR:
                            case Operator.BIT_XOR:
                            iopcode = 0xF0800000; break;  //EOR Rd,Rn,#<imm8>
                            default: Assert(false, "Unknown operator"); break;
                        }
                        SetRegN(ref iopcode, Reg1);
                        SetImm8(ref iopcode, imm8);
                        SetRegD(ref iopcode, RegDest);

                        AppendInstruction(iopcode, false);

                        // For register pairs, the constant's high word is 0. The same operator is
                        // applied to the partner registers with 0: AND with 0 clears the high
                        // word, while OR and XOR with 0 copy it.
                        if (bLType)
                        {
                            IRegister regADC = RegDest.PartnerReg;
                            CodeOperatorConst(op, TypeClass.DWORD, Reg1.PartnerReg, 0, ref regADC, false);
                        }
                    }
                    break;

                case Operator.ROR:
                    {
                        // Constant rotates are only encoded for non-negative amounts on non-LType
                        // types.
                        if (bLType || l < 0)
                            return false;

                        // The amount is reduced modulo 32. For example, 40 becomes 8, and a
                        // multiple of 32 is only a register move.
                        uint _l = ((uint)l) % 32;

                        if (_l == 0) CodeMove(Reg1, RegDest);
                        else
                        {
                            // As in the register form, narrow types are masked to their width
                            // before the 32-bit rotate.
                            int n = Adapter.GetTypeSize(tc);

                            if (n < 4)
                            {
                                CodeMaskRegister(Reg1, RegDest, n);
                                Reg1 = RegDest;
                            }

                            uint imask = 0xEA4F0030;        //ROR Rd,Rm,#<imm5>
                            SetRegM(ref imask, Reg1);
                            SetRegD(ref imask, RegDest);
                            SetImm5(ref imask, _l);

                            AppendInstruction(imask, false);
                        }
                        // The result is re-extended to tc by signedness, including after the plain
                        // move for a zero amount.
                        if (Adapter.IsSigned(tc)) CodeSignExtend(RegDest, RegDest, tc);
                        else CodeZeroExtend(RegDest, RegDest, tc);
                    }
                    break;

                case Operator.ROL:
                    {
                        // Left rotates are rewritten as right rotates by 32 - (l % 32). For
                        // example, l = 8 gives ROR 24, and l = 32 gives 32, which the ROR case
                        // reduces to a move.
                        if (bLType || l < 0)
                            return false;

                        long _l = 32 - (l % 32);
                        return CodeOperatorConst(Operator.ROR, tc, Reg1, _l, ref RegDest, false);
                    }

                case Operator.SHL:
                case Operator.SHR:
                    {
                        // A zero shift is a plain move. This check comes before the LType check,
                        // so a zero shift of a register pair also takes this branch.
                        if (l == 0) CodeMove(Reg1, RegDest);
                        else
                        {
                            // Non-zero shifts of register pairs, and negative shift amounts,
                            // return false so the caller must use another route.
                            if (bLType || l < 0) return false;

                            bool bSignedType = Adapter.IsSigned(tc);

                            // The amount is reduced modulo 32 to fit the 5-bit immediate field.
                            uint _l = ((uint)l) % 32;

                            uint imask = 0;

                            if (op == Operator.SHL) imask = 0xEA4F0000;   //LSL Rd,Rm,#<imm5>      //A7.7.74 LSL (immediate)     
                            else if (bSignedType) imask = 0xEA4F0020;     //ASR Rd,Rm,#<imm5>      //A7.7.10 ASR (immediate)                    
                            else imask = 0xEA4F0010;                      //LSR Rd,Rm,#<imm5>      //A7.7.77 LSR (immediate)                               

                            SetRegM(ref imask, Reg1);
                            SetRegD(ref imask, RegDest);
                            SetImm5(ref imask, _l);

                            AppendInstruction(imask, false);

                            // As in the register form, only left shifts of signed types are
                            // sign-extended again to tc.
                            if (bSignedType && op == Operator.SHL)
                                CodeSignExtend(RegDest, RegDest, tc);
                        }
                    }
                    break;

                case Operator.EQ:
                case Operator.NE:
                case Operator.GE:
                case Operator.GT:
                case Operator.LE:
                case Operator.LT:
                case Operator.ENUM_EQ:
                case Operator.ENUM_NE:
                case Operator.ENUM_GE:
                case Operator.ENUM_GT:
                case Operator.ENUM_LE:
                case Operator.ENUM_LT:
                    {
                        // Comparisons with a constant are encoded only for non-LType types and
                        // constants that pass the 8-bit check.
                        if (bLType || !FitsInImmediate8U(l))
                            return false;

                        uint imm8 = ((uint)l) & 0xff;

                        // Compare register with immediate
                        if (!m_16Bit.CodeCompareImmediate(Reg1, (byte)l))
                        {
                            //CMP Rn,#<imm8>
                            uint imask = 0xF1B00F00;
                            SetRegN(ref imask, Reg1);
                            SetImm12(ref imask, imm8);
                            AppendInstruction(imask, false);
                        }
                        // As in the register form, the operator and signedness select the flags
                        // condition, and CodeAssignCondition sets RegDest from it.
                        Condition condition = TranslateCondition(op, Adapter.IsSigned(tc));

                        // Set the destination register on condition
                        CodeAssignCondition(condition, RegDest);
                    }
                    break;

                // Operators without an immediate form here return false without emitting anything.
                default: return false;
            }
            // Reached only by cases that emitted their code, including the plain moves for zero
            // shift and rotate amounts.
            return true;
        }
        #endregion
    }

    #endregion
}
