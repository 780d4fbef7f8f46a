/*
 * Builds 32-bit Cortex-M3 instruction words by writing register numbers and immediates into fixed
 * opcode templates, then appending each word with AppendInstruction. The load, store and extend
 * helpers first offer the job to the 16-bit encoder in m_16Bit and only encode a 32-bit form when
 * it returns false. The relocation methods walk m_code.InstructionList and add up each entry's
 * CodeSize to get a running byte address. OptimizeRelocationLoadsAndAlign shrinks some literal
 * loads to 16 bits and records where each constant table starts, and ResolveRelocationLoads then
 * writes the final PC-relative offsets and checks those recorded starts against its own walk. The
 * bit-field setters and range checks at the end are shared by all of these.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
    public partial class CodeCortexM3 : IRiscBackEnd13,

        IRiscBackEnd12,
        IRiscBackEnd11,
        IRiscBackEnd10,
        IRiscBackEnd9,
        IRiscBackEnd8,
        IRiscBackEnd7,
        IRiscBackEnd6,
        IRiscBackEnd5,
        IRiscBackEnd4,
        IRiscBackEnd3,
        IRiscBackEnd2,
        IRiscBackEnd,

        IRiscBackEndDirectCall,
        ICodeRelocater2,
        ICodeRelocater,
        IRiscBackEndExceptionInfo,
        ICPPCompatibleBackEnd,
        IRiscBackEndMisalignedAccess,
        IAtomicLoadStore64BackEnd,
        ITryCatchBackEnd {


        #region Generate Instruction Encodings


        #region Data Movement Instructions
        /// <summary>
        /// Loads a value of type tc from RegBase + nOffset into RegDest, trying three encodings
        /// from cheapest to most general.
        /// </summary>
        void CodeLoadImmediate(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest) {


            // A true return means the 16-bit encoder has already appended its instruction, so
            // nothing more may be emitted.
            if (m_16Bit.CodeLoadImmediate(tc, RegBase, nOffset, RegDest))
                return;

            int nSize = Adapter.GetTypeSize(tc);
            bool bSigned = Adapter.IsSigned(tc);

            uint uiInstruction = 0;
            // Offsets 0..4095 use the 12-bit unsigned offset form. Size 0 is encoded the same way
            // as a 1-byte access, and signedness picks the sign-extending variant only for 1- and
            // 2-byte loads.
            if (FitsInOffset12U(nOffset)) {

                switch (nSize) {

                    case 0:
                    case 1:
                        if (!bSigned)
                            uiInstruction = 0xF8900000;
                        else
                            uiInstruction = 0xF9900000;
                        break;

                    case 2:
                        if (!bSigned)
                            uiInstruction = 0xF8B00000;
                        else
                            uiInstruction = 0xF9B00000;
                        break;

                    case 4:
                        uiInstruction = 0xF8D00000;
                        break;

                    default:
                        Assert(false, "Unknown type size");
                        break;
                }

                SetRegN(ref uiInstruction, RegBase);
                SetRegT(ref uiInstruction, RegDest);
                SetOffset12(ref uiInstruction, (uint)nOffset);
                AppendInstruction(uiInstruction, false);
            }
            else if (FitsInOffset8(nOffset)) {
                // Non-negative offsets up to 255 were already taken by the branch above, so only
                // -255..-1 arrive here. For example, -20 fails FitsInOffset12U because its sign
                // bits meet the -4096 mask, then passes FitsInOffset8.
                Assert(nOffset < 0, "Invalid Offset");
                switch (nSize) {

                    case 0:
                    case 1:
                        if (!bSigned)
                            uiInstruction = 0xF8100C00;
                        else
                            uiInstruction = 0xF9100C00;
                        break;

                    case 2:
                        if (!bSigned)
                            uiInstruction = 0xF8300C00;
                        else
                            uiInstruction = 0xF9300C00;
                        break;

                    case 4:
                        uiInstruction = 0xF8500C00;
                        break;

                    default:
                        Assert(false, "Unknown type size");
                        break;
                }

                SetRegN(ref uiInstruction, RegBase);
                SetRegT(ref uiInstruction, RegDest);
                // Only the magnitude goes into the 8-bit field, because this branch only handles
                // negative offsets; -20 is written as 20.
                SetOffset8(ref uiInstruction, (uint)Math.Abs(nOffset));
                AppendInstruction(uiInstruction, false);
            }

            else {
                // For offsets beyond both immediate ranges, such as 5000 or -300, the offset is
                // loaded into a scratch register and a register-offset load is used. The scratch
                // register is freed straight after the load.
                IRegister RegAddress = AllocateRegister(TypeClass.DINT);
                CodeLoadConstant(nOffset, TypeClass.DINT, RegAddress);
                CodeLoad(tc, RegBase, RegAddress, 0, RegDest, -1);
                FreeRegister(RegAddress);
            }
        }


        /// <summary>
        /// Mirrors CodeLoadImmediate for stores, with the same three-step fallback and offset
        /// ranges. Each size has a single encoding because signedness never selects the opcode
        /// here.
        /// </summary>
        void CodeStoreImmediate(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc) {

            if (m_16Bit.CodeStoreImmediate(tc, RegBase, nOffset, RegSrc))
                return;

            int nSize = Adapter.GetTypeSize(tc);
            bool bSigned = Adapter.IsSigned(tc);

            uint uiInstruction = 0;
            // For example, an offset of 100 lands here, while -8 skips to the negative 8-bit
            // branch.
            if (FitsInOffset12U(nOffset)) {

                switch (nSize) {

                    case 0:
                    case 1:
                        uiInstruction = 0xF8800000;
                        break;

                    case 2:
                        uiInstruction = 0xF8A00000;
                        break;

                    case 4:
                        uiInstruction = 0xF8C00000;
                        break;

                    default:
                        Assert(false, "Unknown type size");
                        break;
                }

                SetRegN(ref uiInstruction, RegBase);
                SetRegT(ref uiInstruction, RegSrc);
                SetOffset12(ref uiInstruction, (uint)nOffset);
                AppendInstruction(uiInstruction, false);
            }
            else if (FitsInOffset8(nOffset)) {
                // As for loads, this branch only ever sees offsets from -255 to -1.
                Assert(nOffset < 0, "Invalid Offset");
                switch (nSize) {

                    case 0:
                    case 1:
                        uiInstruction = 0xF8000C00;
                        break;

                    case 2:
                        uiInstruction = 0xF8200C00;
                        break;

                    case 4:
                        uiInstruction = 0xF8400C00;
                        break;

                    default:
                        Assert(false, "Unknown type size");
                        break;
                }

                SetRegN(ref uiInstruction, RegBase);
                SetRegT(ref uiInstruction, RegSrc);
                SetOffset8(ref uiInstruction, (uint)Math.Abs(nOffset));
                AppendInstruction(uiInstruction, false);
            }

            else {
                // The scratch register has to stay allocated until CodeStore has used it as the
                // offset operand.
                IRegister RegAddress = AllocateRegister(TypeClass.DINT);
                CodeLoadConstant(nOffset, TypeClass.DINT, RegAddress);
                CodeStore(tc, RegBase, RegAddress, 0, RegSrc, -1);
                FreeRegister(RegAddress);
            }

        }

        /// <summary>
        /// Loads both halves of a register pair from RegBase with one instruction. The register
        /// list is a bitmask in which bit n selects register n.
        /// </summary>
        void CodeLoadMultiple(IRegister RegBase, IRegister RegDest) {

            uint uiInstruction = 0xE8900000;
            SetRegN(ref uiInstruction, RegBase);
            // RegDest and its partner each set their own bit, so the pair can be any two
            // registers.
            SetBit(ref uiInstruction, RegDest.Num, true);
            SetBit(ref uiInstruction, RegDest.PartnerReg.Num, true);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Loads multiple registers from RegBase
        /// </summary>
        /// <param name="RegBase"></param>
        /// <param name="registers"></param>
        void CodeLoadMultipleRegisters(IRegister RegBase, params IRegister[] registers) {

            // Same list encoding as CodeLoadMultiple, but for any set of registers. Listing a
            // register twice just sets its bit again, and an empty array appends an instruction
            // with no list bits set.
            uint uiInstruction = 0xE8900000;
            SetRegN(ref uiInstruction, RegBase);
            foreach (IRegister reg in registers)
                SetBit(ref uiInstruction, reg.Num, true);

            AppendInstruction(uiInstruction, false);
        }


        /// <summary>
        /// The store counterpart of CodeLoadMultiple: RegSource and its PartnerReg both go into the
        /// register list written at RegBase.
        /// </summary>
        void CodeStoreMultiple(IRegister RegBase, IRegister RegSource) {

            uint uiInstruction = 0xE8800000;
            SetRegN(ref uiInstruction, RegBase);
            SetBit(ref uiInstruction, RegSource.Num, true);
            SetBit(ref uiInstruction, RegSource.PartnerReg.Num, true);

            AppendInstruction(uiInstruction, false);
        }

        #endregion

        #region Data Processing Instructions

        /// <summary>
        /// Carries out a 64-bit integer operation on register pairs. The register itself holds the
        /// low word and PartnerReg holds the high word, as the multiply case shows.
        /// </summary>
        void CodeOperatorLType(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest) {

            Assert(Adapter.IsLType(tc) && !Adapter.IsReal(tc), "LOperator not defined for type");

            switch (op) {

                // The low halves are encoded first so that the high-half instruction that follows
                // can take the carry the first one produces. Subtraction uses the same order for
                // the borrow.
                case Operator.ADD:
                case Operator.ADDPre:
                    uint uiInstruction = 0xEB100000;
                    SetRegN(ref uiInstruction, Reg1);
                    SetRegM(ref uiInstruction, Reg2);
                    SetRegD(ref uiInstruction, RegDest);
                    AppendInstruction(uiInstruction, false);

                    uiInstruction = 0xEB400000;
                    SetRegN(ref uiInstruction, Reg1.PartnerReg);
                    SetRegM(ref uiInstruction, Reg2.PartnerReg);
                    SetRegD(ref uiInstruction, RegDest.PartnerReg);
                    AppendInstruction(uiInstruction, false);
                    break;

                case Operator.SUB:
                case Operator.SUBPre:
                    uint uiInstruction2 = 0xEBB00000;
                    SetRegN(ref uiInstruction2, Reg1);
                    SetRegM(ref uiInstruction2, Reg2);
                    SetRegD(ref uiInstruction2, RegDest);
                    AppendInstruction(uiInstruction2, false);

                    uiInstruction2 = 0xEB600000;
                    SetRegN(ref uiInstruction2, Reg1.PartnerReg);
                    SetRegM(ref uiInstruction2, Reg2.PartnerReg);
                    SetRegD(ref uiInstruction2, RegDest.PartnerReg);
                    AppendInstruction(uiInstruction2, false);
                    break;

                // Builds a 64-bit product from 32-bit parts. The high word is a_lo*b_hi +
                // a_hi*b_lo + high(a_lo*b_lo), and the low word is low(a_lo*b_lo). For example,
                // a=2^32+3 and b=5 give cross terms 0 and 5, and 3*5=15 with high 0, so the result
                // has high word 5 and low word 15.
                case Operator.MUL:
                case Operator.MULPre:
                    // Two scratch words hold the cross terms. RegHigh is later reused for the high
                    // word of the low-by-low product, after its cross term has been added into
                    // RegCross.
                    IRegister RegCross = AllocateRegister(TypeClass.DWORD);
                    IRegister RegHigh = AllocateRegister(TypeClass.DWORD);

                    CodeOperator(op, TypeClass.DWORD, Reg1, Reg2.PartnerReg, ref RegCross);
                    CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2, ref RegHigh);
                    CodeOperator(Operator.ADD, TypeClass.DWORD, RegCross, RegHigh, ref RegCross);

                    // The low output of the long multiply is recomputed by the 32-bit multiply
                    // below, so it only needs somewhere to go. If RegDest is also an input,
                    // writing there would destroy an operand that multiply still reads, so the
                    // partner register, which is overwritten at the end anyway, takes the value
                    // instead.
                    IRegister RegLow = RegDest;
                    if (RegDest == Reg1 || RegDest == Reg2)
                        RegLow = RegDest.PartnerReg;

                    // Writes a low result to RegLow (T field) and a high result to RegHigh (D
                    // field). Only RegHigh is used afterwards, as the high word of a_lo*b_lo.
                    uint uiInstruction3 = 0xFBA00000;
                    SetRegN(ref uiInstruction3, Reg1);
                    SetRegT(ref uiInstruction3, RegLow);
                    SetRegD(ref uiInstruction3, RegHigh);
                    SetRegM(ref uiInstruction3, Reg2);
                    AppendInstruction(uiInstruction3, false);

                    // Produces the low word of the result directly in RegDest, and CodeOperator
                    // may replace the register it refers to.
                    CodeOperator(op, TypeClass.DWORD, Reg1, Reg2, ref RegDest);

                    // The partner is copied into a local so it can be passed by ref, then written
                    // back in case CodeOperator chose a different register.
                    IRegister R = RegDest.PartnerReg;
                    CodeOperator(Operator.ADD, TypeClass.DWORD, RegCross, RegHigh, ref R);
                    RegDest.PartnerReg = R;

                    FreeRegister(RegCross);
                    FreeRegister(RegHigh);

                    break;

                // NOT and the bitwise operators below have no carry between halves, so each half
                // is processed on its own with the same operator.
                case Operator.NOT:
                    CodeOperator(op, TypeClass.DWORD, Reg1, null, ref RegDest);

                    IRegister RegPartner = RegDest.PartnerReg;
                    CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, null, ref RegPartner);
                    RegDest.PartnerReg = RegPartner;
                    break;

                case Operator.AND:
                case Operator.ANDN:
                case Operator.OR:
                case Operator.ORN:
                case Operator.XOR:
                case Operator.XORN:
                    CodeOperator(op, TypeClass.DWORD, Reg1, Reg2, ref RegDest);

                    IRegister RegPartner2 = RegDest.PartnerReg;
                    CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref RegPartner2);
                    RegDest.PartnerReg = RegPartner2;
                    break;

                case Operator.EQ:
                case Operator.EQPre:
                case Operator.NE:
                case Operator.NEPre:
                case Operator.GE:
                case Operator.GEPre:
                case Operator.GT:
                case Operator.GTPre:
                case Operator.LE:
                case Operator.LEPre:
                case Operator.LT:
                case Operator.LTPre:
                    // Comparisons need the two words combined, so they are handed to the front end
                    // instead of being split here.
                    FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
                    break;

                case Operator.DIV:
                case Operator.MOD:
                default:
                    Assert(false, "LOperator not defined for type");
                    break;
            }
        }

        /// <summary>
        /// Extracts uiWidth bits starting at uiLSB. The field at bits 0-4 holds width-1, and the
        /// LSB is split by SetImm5. For example, uiLSB=4 and uiWidth=8 store 7 in bits 0-4 and 4 in
        /// the imm5 bits.
        /// </summary>
        void CodeBitFieldExtract(IRegister RegSrc, IRegister RegDest, uint uiLSB, uint uiWidth) {

            Assert(uiLSB + uiWidth - 1 < 32, "Invalid Bit width");
            uint uiInstruction = 0xF3C00000;

            SetRegN(ref uiInstruction, RegSrc);
            SetRegD(ref uiInstruction, RegDest);
            SetBits(ref uiInstruction, 0, 5, uiWidth - 1);
            SetImm5(ref uiInstruction, uiLSB);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Unlike extract, the field at bits 0-4 here holds the index of the highest bit, not the
        /// width. For example, uiLSB=4 and uiWidth=8 store 11.
        /// </summary>
        void CodeBitFieldInsert(IRegister RegSrc, IRegister RegDest, uint uiLSB, uint uiWidth) {

            Assert(uiLSB + uiWidth - 1 < 32, "Invalid Bit width");
            uint uiInstruction = 0xF3600000;

            SetRegN(ref uiInstruction, RegSrc);
            SetRegD(ref uiInstruction, RegDest);
            SetBits(ref uiInstruction, 0, 5, uiLSB + uiWidth - 1);
            SetImm5(ref uiInstruction, uiLSB);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Clears uiWidth bits of Reg in place. Only the D field receives a register, and the field
        /// at bits 0-4 holds the highest bit index, as in CodeBitFieldInsert.
        /// </summary>
        void CodeBitFieldClear(IRegister Reg, uint uiLSB, uint uiWidth) {

            Assert(uiLSB + uiWidth - 1 < 32, "Invalid Bit width");
            uint uiInstruction = 0xF36F0000;

            SetRegD(ref uiInstruction, Reg);
            SetBits(ref uiInstruction, 0, 5, uiLSB + uiWidth - 1);
            SetImm5(ref uiInstruction, uiLSB);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Tries the 16-bit form first. Otherwise it picks a byte or halfword encoding from the
        /// type size in bits, and emits nothing for 32-bit types.
        /// </summary>
        public void CodeZeroExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc) {

            if (m_16Bit.CodeZeroExtend(RegSrc, RegDest, tc))
                return;

            int nSize = Adapter.GetTypeSize(tc) * 8;
            uint uiInstruction = 0;

            // Any size other than 8, 16 or 32 bits is reported through Assert.
            if (nSize == 32)
                return;
            else if (nSize == 8)
                uiInstruction = 0xFA5FF080;
            else if (nSize == 16)
                uiInstruction = 0xFA1FF080;
            else
                Assert(false, "Invalid type for zero extension");

            SetRegD(ref uiInstruction, RegDest);
            SetRegM(ref uiInstruction, RegSrc);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Same selection as CodeZeroExtend, using the sign-extending templates.
        /// </summary>
        public void CodeSignExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc) {

            if (m_16Bit.CodeSignExtend(RegSrc, RegDest, tc))
                return;

            int nSize = Adapter.GetTypeSize(tc) * 8;
            uint uiInstruction = 0;

            if (nSize == 32)
                return;
            else if (nSize == 8)
                uiInstruction = 0xFA4FF080;
            else if (nSize == 16)
                uiInstruction = 0xFA0FF080;
            else
                Assert(false, "Invalid type for signed extension");

            SetRegD(ref uiInstruction, RegDest);
            SetRegM(ref uiInstruction, RegSrc);

            AppendInstruction(uiInstruction, false);
        }

        /// <summary>
        /// Counts leading zeros of RegSrc into RegDest.
        /// </summary>
        void CodeCountLeadingZeros(IRegister RegSrc, IRegister RegDest) {

            uint uiInstruction = 0xFAB0F080;
            SetRegD(ref uiInstruction, RegDest);
            SetRegM(ref uiInstruction, RegSrc);
            // The source register is written into both the M and N fields, so the encoding carries
            // it twice.
            SetRegN(ref uiInstruction, RegSrc);

            AppendInstruction(uiInstruction, false);
        }

        #endregion


        #endregion

        #region Optimizing Relocation to Load instructions

        //This function has to match OptimizeRelocationLoadsAndAlign() exactly
        void CorrectConstatTableOffsets() {

            // Addresses are byte offsets from the start of the instruction list. Every entry's
            // CodeSize is added after the entry has been looked at, so a table's StartAddress is
            // the sum of the sizes of all entries before it.
            uint uiAddress = 0;
            foreach (ICortexCompiledCodeEntry entry in m_code.InstructionList) {
                if (entry.InstrType == InstructionType.CONSTANTTABLE) {
                    ((ConstantTable)entry).StartAddress = uiAddress;
                }

                // Using the same accumulation as OptimizeRelocationLoadsAndAlign keeps the two
                // sets of start addresses identical.
                uiAddress += entry.CodeSize;
            }
        }

        //This function has to match CorrectConstatTableOffsets() exactly
        void OptimizeRelocationLoadsAndAlign() {


            // In a single walk, drops alignment requests that are already satisfied, shrinks
            // address literal loads that can reach their constant with a 16-bit encoding, and
            // records each constant table's start address and whether it needs alignment.
            uint uiAddress = 0;
            IList<IRiscCompiledCodeEntry> list = m_code.InstructionList;

            for (int i = 0; i < list.Count; i++) {

                ICortexCompiledCodeEntry entry = (ICortexCompiledCodeEntry)list[i];

                if (entry.InstrType == InstructionType.NORMALINSTRUCTION32) {

                    Instruction32 instr32 = (Instruction32)entry;

                    // An instruction that already starts on a 4-byte boundary needs no alignment,
                    // so the flag is cleared. This only happens when bVersionGreaterEqualV351000
                    // is set.
                    if (bVersionGreaterEqualV351000 && instr32.Align && uiAddress % 4 == 0) {
                        instr32.Align = false;
                    }

                    ConstantTableEntry cte = instr32.cte;

                    if (cte != null && (cte.ConstantType == ConstantType.Address || cte.ConstantType == ConstantType.SignatureAddress)) {

                        // The base address is rounded by Align to a multiple of 4 before the +4 PC
                        // offset is added, as the following line's comment notes.
                        uint uiAddressAligned = Align(uiAddress, 4);

                        int nRelativeOffset = (int)cte.Offset - (int)(uiAddressAligned + 4); //for Cortex Relative Offset starts at PC + 4

                        // The 16-bit form can only reach forward, and only up to 255 words. For
                        // example, at address 8 with cte.Offset 40 the offset is 40-12=28, and
                        // 28>>2=7 fits.
                        if (nRelativeOffset > 0 && FitsInImmediate8U(nRelativeOffset >> 2)) {

                            ushort usInstruction = 0;
                            uint uiInstruction = instr32.Instruction;
                            // Bits 12-15 of the 32-bit instruction hold the destination register
                            // (the T field set by SetRegT), and this is handed to the 16-bit
                            // builder.
                            uint uiRegNum = BitHelper.GetBits(uiInstruction, 12, 4);

                            // The replacement keeps the constant-table link and breakpoint, so
                            // later passes still patch and report it.
                            if (m_16Bit.MakeLoadLiteral(uiRegNum, nRelativeOffset, out usInstruction)) {

                                Instruction16 instr16 = new Instruction16(usInstruction);
                                instr16.cte = cte;
                                instr16.Breakpoint = entry.Breakpoint;

                                // The list slot is overwritten in place, so the loop index stays
                                // valid and later entries are not moved.
                                list[i] = instr16;

                                // entry is reassigned so the address below advances by the smaller
                                // size of the 16-bit replacement.
                                entry = instr16;
                            }
                        }

                    }
                }
                else if (entry.InstrType == InstructionType.CONSTANTTABLE) {
                    // Alignment is needed exactly when "address is a multiple of 4" equals
                    // WithBranch. Address 6 without a branch needs it, address 8 with a branch
                    // needs it, and address 8 without a branch does not.
                    ConstantTable ct = (ConstantTable)entry;

                    if (uiAddress % 4 != 0 && !ct.WithBranch || uiAddress % 4 == 0 && ct.WithBranch) {
                        ct.AlignmentNeeded = true;
                    }
                    else {
                        ct.AlignmentNeeded = false;
                    }

                    ct.StartAddress = uiAddress;
                }

                // Every entry, replaced or not, moves the address on by its own CodeSize.
                uiAddress += entry.CodeSize;
            }
        }

        /// <summary>
        /// Writes the final PC-relative offsets into literal loads and checks that constant-table
        /// addresses and alignment flags agree with this walk.
        /// </summary>
        void ResolveRelocationLoads() {

            // Any problem throws, and the catch turns it into an Assert. The walk stops at the
            // first failure, and the entries after it keep their unpatched offsets.
            try {
                uint uiAddress = 0;

                foreach (ICortexCompiledCodeEntry entry in m_code.InstructionList) {

                    switch (entry.InstrType) {
                        case InstructionType.NORMALINSTRUCTION32:
                            Instruction32 instr32 = (Instruction32)entry;
                            ConstantTableEntry cte = instr32.cte;
                            if (cte != null) {

                                // Uses the same address arithmetic as the optimization pass, so
                                // the offsets it computes match the ones that decided the 16-bit
                                // shrink.
                                uint uiAddressAligned = Align(uiAddress, 4);
                                int nRelativeOffset = (int)cte.Offset - (int)(uiAddressAligned + 4); //for Cortex Relative Offset starts at PC + 4

                                // The range checked here is the same for every constant type,
                                // because false selects MAX_PCOFFSET.
                                if (!FitsInPCOffset(nRelativeOffset, false)) {
                                    throw new Exception("Invalid PC relative offset");
                                }

                                if (cte.ConstantType == ConstantType.Address || cte.ConstantType == ConstantType.SignatureAddress) {

                                    uint uiInstruction = instr32.Instruction;

                                    // Bit 23 records the direction: set for a non-negative offset,
                                    // clear for a negative one. The field below holds only the
                                    // magnitude.
                                    if (nRelativeOffset >= 0)
                                        SetBit(ref uiInstruction, 23, true);
                                    else
                                        SetBit(ref uiInstruction, 23, false);

                                    // Address constants store the byte magnitude in 12 bits. For
                                    // example, -28 clears bit 23 and writes 28.
                                    SetBits(ref uiInstruction, 0, 12, (uint)Math.Abs(nRelativeOffset));

                                    instr32.Instruction = uiInstruction;
                                }
                                else if (cte.ConstantType == ConstantType.LReal || cte.ConstantType == ConstantType.Float) {

                                    uint uiInstruction = instr32.Instruction;

                                    if (nRelativeOffset >= 0)
                                        SetBit(ref uiInstruction, 23, true);
                                    else
                                        SetBit(ref uiInstruction, 23, false);

                                    // Float and LReal loads store a word count instead. For
                                    // example, an offset of 40 bytes is written as 10 in the 8-bit
                                    // field.
                                    SetBits(ref uiInstruction, 0, 8, (uint)Math.Abs(nRelativeOffset) / 4);                //Imm8 << 2

                                    instr32.Instruction = uiInstruction;
                                }
                                else {
                                    throw new Exception("Unknown constant type");
                                }
                            }
                            break;

                        case InstructionType.NORMALINSTRUCTION16:
                            Instruction16 instr16 = (Instruction16)entry;
                            ConstantTableEntry cte16 = instr16.cte;

                            // Only address constants can have a 16-bit load, since only those are
                            // shrunk by OptimizeRelocationLoadsAndAlign. Any other type throws.
                            if (cte16 != null) {
                                if (cte16.ConstantType == ConstantType.Address || cte16.ConstantType == ConstantType.SignatureAddress) {

                                    uint uiAddressAligned = Align(uiAddress, 4);
                                    // The 16-bit path subtracts 2 after aligning, not 4.
                                    int nRelativeOffset = (int)cte16.Offset - (int)(uiAddressAligned + 2);

                                    // The 16-bit field is unsigned and counts words, so negative
                                    // offsets and offsets of 1024 bytes or more throw.
                                    if (nRelativeOffset < 0 || !FitsInImmediate8U(nRelativeOffset >> 2)) {
                                        throw new Exception("Invalid PC relative offset");
                                    }

                                    ushort usInstruction = instr16.Instruction;

                                    // The offset is stored as a word count, for example 28 bytes
                                    // becomes 7.
                                    m_16Bit.SetImm8(ref usInstruction, (ushort)(nRelativeOffset >> 2));

                                    instr16.Instruction = usInstruction;

                                }
                                else {
                                    throw new Exception("Invalid constant type");
                                }
                            }
                            break;

                        case InstructionType.CONSTANTTABLE:
                            ConstantTable ct = (ConstantTable)entry;

                            // The start address recorded by the earlier walk must equal this
                            // walk's running address. A mismatch means the entry sizes changed
                            // between the passes.
                            if (uiAddress != ct.StartAddress) {
                                throw new Exception("Wrong constant table");
                            }

                            // Check start address
                            if (ct.StartAddress % 4 != 0 && !ct.WithBranch || ct.StartAddress % 4 == 0 && ct.WithBranch) {
                                // When the start address calls for alignment under the same rule
                                // as OptimizeRelocationLoadsAndAlign, the flag recorded there must
                                // be true.
                                if (!ct.AlignmentNeeded)
                                    throw new Exception("Invalid constant table offset");
                            }

                            break;
                    }

                    uiAddress += entry.CodeSize;
                }
            }
            catch (Exception ex) {
                // Exceptions are not rethrown; the message text is passed on through Assert.
                Assert(false, ex.ToString());
            }
        }

        #endregion

        #region Bit encoding related helpers

        /// <summary>
        /// The static helpers below write fields into a 32-bit instruction word in place through
        /// BitHelper. SetRegM, SetRegD, SetRegN and SetRegT place a 4-bit register number at bits
        /// 0, 8, 16 and 12.
        /// </summary>
        static void SetBits(ref uint ui, int nPosition, int nLength, uint uiValue) {
            BitHelper.SetBits(ref ui, nPosition, nLength, uiValue);
        }

        static void SetBit(ref uint ui, uint uiPosition, bool bValue) {
            BitHelper.SetBit(ref ui, (int)uiPosition, bValue);
        }

        static void SetRegM(ref uint ui, IRegister reg) {
            BitHelper.SetBits(ref ui, 0, 4, reg.Num);
        }

        static void SetRegD(ref uint ui, IRegister reg) {
            BitHelper.SetBits(ref ui, 8, 4, reg.Num);
        }

        static void SetRegN(ref uint ui, IRegister reg) {
            BitHelper.SetBits(ref ui, 16, 4, reg.Num);
        }

        static void SetRegT(ref uint ui, IRegister reg) {
            BitHelper.SetBits(ref ui, 12, 4, reg.Num);
        }

        /// <summary>
        /// Writes a raw 2-bit shift type into bits 4-5. Values of 4 or more are rejected by Assert.
        /// </summary>
        void SetShift(ref uint uiInstruction, uint uiShift) {
            Assert(uiShift < 4, "Invalid shift");
            BitHelper.SetBits(ref uiInstruction, 4, 2, uiShift);
        }

        /// <summary>
        /// Encodes the shift type in bits 4-5 and the amount through SetImm5. LSL allows 0..31; LSR
        /// and ASR allow 0..32, with 32 written as 0.
        /// </summary>
        void SetShift(ref uint uiInstruction, ShiftType st, int nShift) {

            switch (st) {

                case ShiftType.LSL:
                    Assert(nShift >= 0 && nShift < 32, "Invalid shift size");
                    BitHelper.SetBits(ref uiInstruction, 4, 2, 0);
                    break;

                case ShiftType.LSR:
                    Assert(nShift >= 0 && nShift <= 32, "Invalid shift size");
                    // A shift amount of 32 is written as 0 in the 5-bit field, so 32 itself is
                    // never stored.
                    if (nShift == 32)
                        nShift = 0;
                    BitHelper.SetBits(ref uiInstruction, 4, 2, 1);
                    break;

                case ShiftType.ASR:
                    Assert(nShift >= 0 && nShift <= 32, "Invalid shift size");
                    if (nShift == 32)
                        nShift = 0;
                    BitHelper.SetBits(ref uiInstruction, 4, 2, 2);
                    break;

                // RRX and ROR share type 3 and are told apart only by the amount: RRX must be 0,
                // and ROR must be 1..31.
                case ShiftType.RRX:
                    Assert(nShift == 0, "Invalid shift size");
                    BitHelper.SetBits(ref uiInstruction, 4, 2, 3);
                    break;

                case ShiftType.ROR:
                    Assert(nShift > 0 && nShift < 32, "Invalid shift size");
                    BitHelper.SetBits(ref uiInstruction, 4, 2, 3);
                    break;

                default:
                    Assert(false, "Invalid shift operator");
                    break;
            }

            // The amount goes into the split imm5 field for every shift type, including the 0 used
            // by RRX.
            SetImm5(ref uiInstruction, (uint)nShift);
        }

        /// <summary>
        /// Spreads a 12-bit immediate over three fields: bit 11 to bit 26, bits 8-10 to bits 12-14,
        /// and bits 0-7 stay in place. For example, 0x9AB sets bit 26, writes 1 to bits 12-14 and
        /// 0xAB to bits 0-7.
        /// </summary>
        static void SetImm12(ref uint ui, uint uiImmediate) {

            SetBit(ref ui, 26, BitHelper.GetBit(uiImmediate, 11) == 1);
            SetBits(ref ui, 12, 3, BitHelper.GetBits(uiImmediate, 8, 3));
            SetBits(ref ui, 0, 8, BitHelper.GetBits(uiImmediate, 0, 8));

        }

        static void SetImm8(ref uint ui, uint uiImmediate) {
            SetBits(ref ui, 0, 8, uiImmediate);
        }

        /// <summary>
        /// The top 4 bits go to bits 16-19 and SetImm12 places the rest. For example, 0x1234 writes
        /// 1 to bits 16-19, then 0x234 through SetImm12.
        /// </summary>
        static void SetImm16(ref uint ui, ushort usImmediate) {

            SetBits(ref ui, 16, 4, BitHelper.GetBits((uint)usImmediate, 12, 4));
            SetImm12(ref ui, usImmediate);
        }

        /// <summary>
        /// Bits 2-4 of the value go to bits 12-14 and bits 0-1 go to bits 6-7. For example, 13
        /// writes 3 to bits 12-14 and 1 to bits 6-7.
        /// </summary>
        static void SetImm5(ref uint ui, uint uiImmediate) {
            SetBits(ref ui, 12, 3, uiImmediate >> 2);
            SetBits(ref ui, 6, 2, uiImmediate & 0x3);
        }

        /// <summary>
        /// Asserts that the value is in 0..4095 before it is written to bits 0-11.
        /// </summary>
        void SetOffset12(ref uint ui, uint uiImmediate) {
            Assert(FitsInOffset12U((int)uiImmediate), "Invalid offset");
            BitHelper.SetBits(ref ui, 0, 12, uiImmediate);
        }

        /// <summary>
        /// Callers pass the magnitude of the offset, so in practice the value is 0..255.
        /// </summary>
        void SetOffset8(ref uint ui, uint uiImmediate) {
            Assert(FitsInOffset8((int)uiImmediate), "Invalid offset");
            BitHelper.SetBits(ref ui, 0, 8, uiImmediate);
        }
        #endregion

        #region General helpers

        /// <summary>
        /// Accepts -255..255. Callers reach it only after FitsInOffset12U has failed, so the values
        /// that pass here are negative.
        /// </summary>
        static bool FitsInOffset8(int nValue) {
            return nValue >= -255 && nValue <= 255;
        }

        /// <summary>
        /// True only for 0..4095: any negative value or any value of 4096 or more has a bit in the
        /// -4096 mask.
        /// </summary>
        static bool FitsInOffset12U(int nValue) {
            return (nValue & -4096) == 0;
        }

        /// <summary>
        /// With bVersionGreaterEqualV35000 the full long must be in 0..4095. Otherwise only its low
        /// 32 bits are tested, so 2^32+5 passes and -1 fails.
        /// </summary>
        bool FitsInImmediate12U(long lValue) {

            if (bVersionGreaterEqualV35000)
                return (lValue & -0x1000) == 0;
            else
                return ((uint)lValue & 0xFFFFFFFFFFFFF000) == 0;        //Only the lower 12 Bits may be set
        }

        /// <summary>
        /// Compares the magnitude, so positive and negative offsets have the same limit. The FPU
        /// flag chooses which maximum applies.
        /// </summary>
        public static bool FitsInPCOffset(int nValue, bool bFPU) {

            if (bFPU)
                return Math.Abs(nValue) <= MAX_PCFPUOFFSET;

            return Math.Abs(nValue) <= MAX_PCOFFSET;
        }

        /// <summary>
        /// The same two-version rule as FitsInImmediate12U, with range 0..255.
        /// </summary>
        bool FitsInImmediate8U(long lValue) {

            if (bVersionGreaterEqualV35000)
                return (lValue & -0x100) == 0;
            else
                return ((uint)lValue & 0xFFFFFF00) == 0;
        }
        /// <summary>
        /// True for 0..65535.
        /// </summary>
        static bool FitsInImmediate16U(uint uiValue) {
            return (uiValue & 0xFFFF0000) == 0;
        }

        /// <summary>
        /// FPU registers 16..31 count as callee-saved and other FPU numbers do not.
        /// </summary>
        bool IsCalleeSavedRegister(IRegister Reg) {
            if (Reg.Type == RegisterType.FPURegister) {
                if (Reg.Num >= 16 && Reg.Num <= 31)
                    return true;
                else
                    return false;
            }

            // For core registers, numbers 0-3 and 12 return false and every other number returns
            // true.
            if (Reg.Num > 3 && Reg.Num != 12)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Accepts only byte sizes 0, 1, 2, 4 and 8.
        /// </summary>
        static bool CheckTypeSize(int nSize) {
            return nSize == 0 || nSize == 1 || nSize == 2 || nSize == 4 || nSize == 8;
        }

        /// <summary>
        /// Maps a comparison operator, including its Pre variant, to a condition code. EQ and NE
        /// ignore signedness, while the ordering operators use the unsigned codes when bSigned is
        /// false. An unknown operator asserts and returns AL.
        /// </summary>
        Condition TranslateCondition(Operator op, bool bSigned) {

            Condition cond = Condition.AL;
            switch (op) {
                case Operator.EQ:
                case Operator.EQPre:
                    cond = Condition.EQ;
                    break;

                case Operator.NE:
                case Operator.NEPre:
                    cond = Condition.NE;
                    break;

                case Operator.GT:
                case Operator.GTPre:
                    if (!bSigned)
                        cond = Condition.HI;
                    else
                        cond = Condition.GT;
                    break;

                case Operator.GE:
                case Operator.GEPre:
                    if (!bSigned)
                        cond = Condition.CSHS;
                    else
                        cond = Condition.GE;
                    break;

                case Operator.LT:
                case Operator.LTPre:
                    if (!bSigned)
                        cond = Condition.CCLO;
                    else
                        cond = Condition.LT;
                    break;

                case Operator.LE:
                case Operator.LEPre:
                    if (!bSigned)
                        cond = Condition.LS;
                    else
                        cond = Condition.LE;
                    break;

                default:
                    Assert(false, "Unknown condition");
                    break;
            }
            return cond;
        }

        /// <summary>
        /// Returns the opposite condition for each pair, for example GT and LE, or HI and LS. Any
        /// condition not listed, AL included, returns AL.
        /// </summary>
        public static Condition NegateCondition(Condition cond) {

            switch (cond) {
                case Condition.EQ: return Condition.NE;
                case Condition.NE: return Condition.EQ;
                case Condition.HI: return Condition.LS;
                case Condition.GT: return Condition.LE;
                case Condition.CSHS: return Condition.CCLO;
                case Condition.GE: return Condition.LT;
                case Condition.CCLO: return Condition.CSHS;
                case Condition.LT: return Condition.GE;
                case Condition.LS: return Condition.HI;
                case Condition.LE: return Condition.GT;
                default: return Condition.AL;
            }
        }

        #endregion


    }
}
