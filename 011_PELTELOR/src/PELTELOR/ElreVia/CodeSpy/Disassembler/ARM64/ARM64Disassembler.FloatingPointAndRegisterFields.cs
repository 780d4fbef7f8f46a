/*
 * Turns one 32-bit ARM64 instruction word from the floating-point and SIMD data-processing space
 * into a line of assembly text, and reads general-register fields and spells their names. A
 * dispatcher tests field values in a fixed else-if order and hands the word to the first matching
 * decoder. Each scalar floating-point decoder packs chosen fields into one integer selector and
 * switches on it, printing the mnemonic left-aligned in 8 characters followed by register
 * operands. Register names come from helpers that take the word and a size, so a decoder builds
 * every name it might need before picking a case. Every method is static and reads only the word
 * passed in, so there is no shared state and no required call order; words or selectors this code
 * does not decode come back as "???".
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Picks the decoder for one instruction word by testing fixed field values in a set order.
        /// The first branch whose test holds wins, so a word matching two tests is decoded by the
        /// earlier one, and moving a branch can change results. Floating-point branches need bit 30
        /// clear, vector SIMD branches need bit 31 clear, scalar SIMD branches need bit 30 set and
        /// bit 31 clear, and the crypto branches test bits 24..31 as one byte. Branches that assign
        /// "???" directly, and words matching no branch, return "???".
        /// </summary>
        private static string DisassembleDataProcessingSIMDAndFloatingPoint(UInt32 uiInstruction)
        {
            // Stays "???" when no branch matches; the floating-point decoders below also start
            // from "???" and keep it for selectors without a case.
            string strDisasm = "???";
            // Bits 30 and 31 are read separately because the floating-point tests need only bit 30
            // clear, while the vector SIMD tests need only bit 31 clear.
            var bOp0_Bit31 = GetBit(uiInstruction, 31);
            var bOp0_Bit30 = GetBit(uiInstruction, 30);
            var bOp2_Bit10 = GetBit(uiInstruction, 10);
            // Bit 15 (0xF) must be clear for the copy, table lookup, permute, extract, scalar copy
            // and three-reg SHA tests.
            var bExtractLoBitSet = GetBit(uiInstruction, 0xF);
            // Three fields start at bit 24 with widths 5 (bits 24..28), 6 (bits 24..29) and 8
            // (bits 24..31); comparing a wider one also pins bit 29, or bits 29..31. Example: 30
            // is binary 11110, so bits 24..28 equal to 30 means bit 24 clear and bits 25..28 set,
            // and 31 means all five set.
            var iOpEncoding_30_5Bit = GetBits(uiInstruction, 24, 5);
            var iOpEncoding_30_34_6Bit = GetBits(uiInstruction, 24, 6);
            var iOpEncoding_30_31_8Bit = GetBits(uiInstruction, 24, 8);
            // Starts one bit lower, covering bits 23..28; it is used only by the two
            // shift-by-immediate tests.
            var iOpEncoding_29_34_6Bit = GetBits(uiInstruction, 23, 6);
            // Bits 21..28 as one 8-bit value, compared with 112 and 224 in the two copy tests, so
            // one comparison pins bits 21..23 together with bits 24..28.
            var uiOpEncodingScalarShiftImm4_8_8Bit = GetBits(uiInstruction, 21, 8);
            // Bits 19..28 (10 bits) and bits 19..22 (4 bits): the modified-immediate test needs
            // the whole 10-bit value equal to 480, while the vector shift test needs the 4-bit
            // part non-zero.
            var uiOpEncodingVectorShiftImm4_2_10Bit = GetBits(uiInstruction, 19, 10);
            var uiOpEncodingVectorShiftImm4_2_4Bit = GetBits(uiInstruction, 19, 4);
            // Bit 21 is clear in the first floating-point branch and set in the other bit-10
            // floating-point tests; in vector SIMD it is set for three same and three different
            // and clear for table lookup, permute and extract.
            var bOpEncoding_21 = GetBit(uiInstruction, 21);
            var uiOpEncoding_17_5Bit = GetBits(uiInstruction, 17, 5);
            // These fields all start at bit 10 and cover bits 10..11, 10..12, 10..13, 10..14 and
            // 10..15; the floating-point chain tests the short ones first, so a value with low
            // zero bits falls through to the longer tests below.
            var uiOpEncoding_11_2Bit = GetBits(uiInstruction, 10, 2);
            var uiOpEncoding_11_3Bit = GetBits(uiInstruction, 10, 3);
            var uiOpEncoding_11_4Bit = GetBits(uiInstruction, 10, 4);
            var uiOpEncoding_11_5Bit = GetBits(uiInstruction, 10, 5);
            var uiOpEncoding_11_6Bit = GetBits(uiInstruction, 10, 6);
            // Bits 30..31 as one value; 1 means bit 30 set and bit 31 clear, the condition shared
            // by all scalar SIMD branches.
            var uiOpEncoding_31_2Bit = GetBits(uiInstruction, 30, 2);


            // ******** Floating point instructions ********
            // ***** Conditional compare *****
            if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && !bOpEncoding_21)
            {
                // With bits 24..28 equal to 30 and bit 21 clear the result is "???"; since the
                // chain stops at the first match, no later branch is tried for such a word,
                // whatever bit 31 holds.
                strDisasm = "???";
            }
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_2Bit == 1))
            {
                // Bits 10..11 choose conditional compare (1), two-source (2) or conditional select
                // (3). Value 0 matches none of these three and falls to the longer bit-10 tests
                // below, all of whose patterns have zeros in bits 10..11.
                strDisasm = DisassembleFloatingpointConditionalCompare(uiInstruction);
            }
            // ****** Floating point data-processing (2 source) *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = DisassembleFloatingpointDataprocessing2Source(uiInstruction);
            }
            // ***** Floating point conditional select *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_2Bit == 3))
            {
                strDisasm = DisassembleFloatingpointConditionalSelect(uiInstruction);
            }
            // ***** Floating point immediate *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_3Bit == 4))
            {
                // Bits 10..12 equal to 4 is binary 100; its low two bits are 0, so none of the
                // three bits 10..11 tests above could have claimed it.
                strDisasm = DisassembleFloatingpointImmediate(uiInstruction);
            }
            // ***** Floating point compare *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_4Bit == 8))
            {
                // Bits 10..13 equal to 8 (binary 1000) reach this test only because bits 10..12
                // are 000, which failed the immediate test.
                strDisasm = DisassembleFloatingpointCompare(uiInstruction);
            }
            // ***** Floating point data processing 1-source *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_5Bit == 16))
            {
                // Bits 10..14 equal to 16 (binary 10000): the four low bits are zero, so every
                // shorter test above failed first.
                strDisasm = DisassembleFloatingpointDataprocessing1Source(uiInstruction);
            }
            // ***** Floating point <-> Integer conversions *****
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_6Bit == 0))
            {
                // Bits 10..15 all zero; this is the last bit-10 floating-point test, so other bits
                // 10..15 patterns with bits 24..28 equal to 30 and bit 21 set pass every
                // floating-point test.
                strDisasm = DisassembleFloatingpointIntegerConversions(uiInstruction);
            }
            // ***** Floating point data-processing (3 source) ********
            else if ((!bOp0_Bit30) && (iOpEncoding_30_5Bit == 31))
            {
                // Bits 24..28 equal to 31 picks three-source without looking at bit 21 or bits
                // 10..15; in that decoder bit 21 and bit 15 are opcode bits.
                strDisasm = DisassembleFloatingpointDataprocessing3Source(uiInstruction);
            }
            // ******** SIMD instructions ********
            // ***** Advanced SIMD three same *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_5Bit == 14) && bOpEncoding_21 && bOp2_Bit10)
            {
                // Vector SIMD with bits 24..28 equal to 14 (binary 01110) and bit 21 set: bit 10
                // set picks three same, and the next test takes bits 10..11 both clear.
                strDisasm = DisassembleAdvSIMDThreeSame(uiInstruction);
            }
            // ***** Advanced SIMD three different *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_5Bit == 14) && bOpEncoding_21 && (uiOpEncoding_11_2Bit == 0))
            {
                // Needs bits 10..11 both clear, so with bit 10 clear it cannot overlap the
                // three-same test above.
                strDisasm = DisassembleAdvSIMDThreeDifferent(uiInstruction);
            }
            // ***** Advanced SIMD two-reg misc *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_5Bit == 14) && (uiOpEncoding_17_5Bit == 16) && (uiOpEncoding_11_2Bit == 2))
            {
                // Bits 17..21 equal to 16 means bit 21 set and bits 17..20 clear; bits 10..11
                // equal to 2 means bit 11 set and bit 10 clear. Across lanes below differs only in
                // bits 17..21 being 24.
                strDisasm = DisassembleAdvSIMDTwoRegMisc(uiInstruction);
            }
            // ***** Advanced SIMD across lanes *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_5Bit == 14) && (uiOpEncoding_17_5Bit == 24) && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = DisassembleAdvSIMDAcrossLanes(uiInstruction);
            }
            // ***** Advanced SIMD copy *****
            else if ((!bOp0_Bit31) && (uiOpEncodingScalarShiftImm4_8_8Bit == 112) && !bExtractLoBitSet && bOp2_Bit10)
            {
                // 112 is 14 shifted left by 3, so bits 24..28 equal 14 as in the branches above
                // while bits 21..23 are all clear; bit 15 must be clear and bit 10 set.
                strDisasm = DisassembleAdvSIMDCopy(uiInstruction);
            }
            // ***** Advanced SIMD vector x indexed element *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_5Bit == 0xF) && !bOp2_Bit10)
            {
                // Bits 24..28 equal to 15 (binary 01111) with bit 10 clear; with bit 10 set the
                // same bits 24..28 can reach the modified-immediate test below instead.
                strDisasm = DisassembleAdvSIMDVectorXIndexedElement(uiInstruction);
            }
            // ***** Advanced SIMD modified immediate *****
            else if ((!bOp0_Bit31) && (uiOpEncodingVectorShiftImm4_2_10Bit == 480) && bOp2_Bit10)
            {
                // 480 is 15 shifted left by 5, so bits 24..28 equal 15 and bits 19..23 are all
                // clear; bit 10 must be set.
                strDisasm = DisassembleAdvSIMDModImm(uiInstruction);
            }
            // ***** Advanced SIMD shift by immediate *****
            else if ((!bOp0_Bit31) && (iOpEncoding_29_34_6Bit == 46) && (uiOpEncodingVectorShiftImm4_2_4Bit != 0) && bOp2_Bit10)
            {
                // Bits 23..28 equal to 46 with bits 19..22 not all zero and bit 10 set; this
                // branch prints "???" without decoding the word.
                strDisasm = "???";
            }


            // ***** Advanced SIMD table lookup *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_34_6Bit == 14) && !bOpEncoding_21 && !bExtractLoBitSet && (uiOpEncoding_11_2Bit == 0))
            {
                // Bits 24..29 equal to 14 means bit 29 clear and bits 24..28 equal to 14. With
                // bits 21 and 15 clear, bits 10..11 equal to 0 land here and equal to 2 land in
                // the permute branch, and both print "???".
                strDisasm = "???";
            }
            // ***** Advanced SIMD permute *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_34_6Bit == 14) && !bOpEncoding_21 && !bExtractLoBitSet && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = "???";
            }

            // ***** Advanced SIMD extract *****
            else if ((!bOp0_Bit31) && (iOpEncoding_30_34_6Bit == 46) && !bOpEncoding_21 && !bExtractLoBitSet && !bOp2_Bit10)
            {
                // 46 in bits 24..29 is 14 plus 32, so bits 24..28 equal 14 and bit 29 is set; bits
                // 21, 15 and 10 must all be clear.
                strDisasm = DisassembleAdvSIMDExtract(uiInstruction);
            }
            // ***** Advanced SIMD scalar three same *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && bOp2_Bit10)
            {
                // The scalar branches need bit 30 set and bit 31 clear and use 30 or 31 in bits
                // 24..28; the floating-point tests above need bit 30 clear, so they never claim
                // these words. Each scalar branch prints "???".
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar three different *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_30_5Bit == 30) && bOpEncoding_21 && (uiOpEncoding_11_2Bit == 0))
            {
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar two-reg misc *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_30_5Bit == 30) && (uiOpEncoding_17_5Bit == 16) && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar pairwise *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_30_5Bit == 30) && (uiOpEncoding_17_5Bit == 24) && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar copy *****
            else if ((uiOpEncoding_31_2Bit == 1) && (uiOpEncodingScalarShiftImm4_8_8Bit == 224) && !bExtractLoBitSet && bOp2_Bit10)
            {
                // 224 is 28 shifted left by 3, so bits 24..28 equal 28 and bits 21..23 are clear,
                // with bit 15 clear and bit 10 set.
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar x indexed element *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_30_5Bit == 31) && !bOp2_Bit10)
            {
                strDisasm = "???";
            }
            // ***** Advanced SIMD scalar shift by immediate *****
            else if ((uiOpEncoding_31_2Bit == 1) && (iOpEncoding_29_34_6Bit == 62) && bOp2_Bit10)
            {
                // 62 in bits 23..28 means bit 23 clear and bits 24..28 all set.
                strDisasm = "???";
            }

            // ***** Crypto AES *****
            else if ((iOpEncoding_30_31_8Bit == 78) && (uiOpEncoding_17_5Bit == 20) && (uiOpEncoding_11_2Bit == 2))
            {
                // The crypto tests compare bits 24..31 as one byte. 78 is 64 plus 14, giving bits
                // 24..28 equal to 14, bit 29 clear, bit 30 set and bit 31 clear; 94 is 64 plus 30
                // with the same upper bits. Each crypto branch prints "???".
                strDisasm = "???";
            }
            // ***** Crypto three-reg SHA *****
            else if ((iOpEncoding_30_31_8Bit == 94) && !bOpEncoding_21 && !bExtractLoBitSet && (uiOpEncoding_11_2Bit == 0))
            {
                strDisasm = "???";
            }
            // ***** Crypto two-reg SHA *****
            else if ((iOpEncoding_30_31_8Bit == 94) && (uiOpEncoding_17_5Bit == 20) && (uiOpEncoding_11_2Bit == 2))
            {
                strDisasm = "???";
            }
            return strDisasm;
        }

        // ****************************************** Floating point instructions ****************************************** 

        // C3.6.23 Floating-point conditional compare
        private static string DisassembleFloatingpointConditionalCompare(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            // Bits 31 and 29 go into the selector above the type bits; every case value has them
            // clear, so a word with either bit set prints "???".
            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            var bOp_4 = GetBit(uiInstruction, 4);

            // Selector layout: bit 31 at 0x10, bit 29 at 0x8, type (bits 22..23) at bits 1..2 and
            // bit 4 at bit 0. Example: type 1 with bit 4 set gives (1 << 1) | 1 = 3, printed as
            // fccmpe with D registers.
            uint uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp |= 0x10;
            if (bS_29)
                uiOp |= 0x8;
            uiOp |= (ui_type_23_22 << 1);
            if (bOp_4)
                uiOp |= 0x1;

            //  Instruction   | sf | op | S | (0x1e2 << 21) | Rm | cond | (1 << 10) | Rn | op | nzcv | (uiSize << 22)

            var strSreg_size_9_8Rn             = GetFPURn(uiInstruction, FPUSize.S);
            // S and D names for Rn and Rm are all built before the selector is examined; only the
            // pair for the chosen case is printed.
            var strSreg_size_20_16             = GetFPURm(uiInstruction, FPUSize.S);
            var strDreg_size_9_8Rn             = GetFPURn(uiInstruction, FPUSize.D);
            var strDreg_size_20_16             = GetFPURm(uiInstruction, FPUSize.D);
            // The condition is read from the field starting at bit 12. The nzcv value below is
            // printed as a plain decimal number, so bits 0..3 equal to binary 0100 print as #4.
            var strCondition12_15              = GetCondition(uiInstruction, 12, false);
            var uiNzcv0_3                      = GetBits(uiInstruction, 0, 4);

            // Only selectors 0..3 have cases: type 0 gives S registers, type 1 gives D registers,
            // and the low bit picks fccmp or fccmpe. Types 2 and 3 give 4..7 and print "???".
            switch (uiOp)
            {
                case 0:
                    // Operand order is Rn, Rm, then the nzcv value from bits 0..3 behind a '#',
                    // then the condition from bits 12..15.
                    strDisasm = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "fccmp", strSreg_size_9_8Rn, strSreg_size_20_16, uiNzcv0_3, strCondition12_15);
                    break;

                case 1:
                    strDisasm = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "fccmpe", strSreg_size_9_8Rn, strSreg_size_20_16, uiNzcv0_3, strCondition12_15);
                    break;

                case 2:
                    strDisasm = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "fccmp", strDreg_size_9_8Rn, strDreg_size_20_16, uiNzcv0_3, strCondition12_15);
                    break;

                case 3:
                    strDisasm = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "fccmpe", strDreg_size_9_8Rn, strDreg_size_20_16, uiNzcv0_3, strCondition12_15);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.24 Floating-point data-processing (2 source)
        private static string DisassembleFloatingpointDataprocessing2Source(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            var ui_opcode_15_12 = GetBits(uiInstruction, 12, 4);

            // Selector layout: bit 31 at 0x80, bit 29 at 0x40, type at bits 4..5 and the 4-bit
            // opcode from bits 12..15 at bits 0..3. Example: type 1 with opcode 1 gives 16 + 1 =
            // 17, printed as fdiv on D registers. Opcodes 9..15, and types 2 and 3, have no case
            // and print "???".
            uint uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp = 0x80;
            if (bS_29)
                uiOp |= 0x40;
            // Type sits just above the 4-bit opcode, so type 1 adds 16 and the D cases start
            // there.
            uiOp |= (ui_type_23_22 << 4);
            uiOp |= ui_opcode_15_12;

            //  Instruction   | sf | op | S | (0x1e2 << 21) | Rm | (2 << 10) | Rn | Rd | size

            var strSreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.S);
            var strSreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.S);
            var strSreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.S);
            var strDreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.D);
            var strDreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.D);
            var strDreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.D);

            switch (uiOp)
            {
                case 0:
                    // Operands print as Rd, Rn, Rm, which is not the order the names are fetched
                    // above; cases 16..24 repeat cases 0..8 with D registers.
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmul", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 1:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fdiv", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 2:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fadd", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 3:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fsub", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 4:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmax", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 5:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmin", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 6:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmaxnm", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 7:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fminnm", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 8:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fnmul", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 16:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmul", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 17:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fdiv", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 18:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fadd", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 19:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fsub", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 20:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmax", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 21:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmin", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 22:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fmaxnm", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 23:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fminnm", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 24:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}", "fnmul", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.25 Floating-point conditional select
        private static string DisassembleFloatingpointConditionalSelect(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            // All six register names are built before the type is known; only the three for the
            // matching size are used.
            var strSreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.S);
            var strSreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.S);
            var strSreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.S);
            var strDreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.D);
            var strDreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.D);
            var strDreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.D);
            var strCondition       = GetCondition(uiInstruction, 12, false);
            var uiType_23_22       = GetBits(uiInstruction, 22, 2);

            // Only type 0 (S) and type 1 (D) are printed; types 2 and 3 keep "???". Operands print
            // as Rd, Rn, Rm, then the condition from the field starting at bit 12.
            if (uiType_23_22 == 0)
            {
                //      Instruction   | sf| op | S | (0x1e2 << 21) | Rm | cond|  3 << 10 | Rn | Rd | (00 << 22)
                strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fcsel", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16, strCondition);
            }
            else if (uiType_23_22 == 1)
            {
                //      Instruction   | sf| op | S | (0x1e2 << 21) | Rm | cond|     3 << 10 | Rn | Rd | (01 << 22)
                strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fcsel", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16, strCondition);
            }

            return strDisasm;
        }

        // C3.6.26 Floating-point immediate
        private static string DisassembleFloatingpointImmediate(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            // This reads 5 bits starting at bit 5, that is bits 5..9, and ORs them into the low
            // bits of the selector, so case 0 or 32 is reached only when bits 5..9 are all zero.
            var ui_imm8_12_5 = GetBits(uiInstruction, 5, 5);

            // Selector layout: bit 31 at 0x100, bit 29 at 0x80, type at bits 5..6 and the bits
            // 5..9 value at bits 0..4. Example: type 1 with bits 5..9 zero gives 1 << 5 = 32,
            // printed with a D register; any other combination prints "???".
            uint uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp = 0x100;
            if (bS_29)
                uiOp |= 0x80;
            uiOp |= (ui_type_23_22 << 5);
            uiOp |= ui_imm8_12_5;

            var strSreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.S);
            var strDreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.D);

            // Bits 13..20 (8 bits) are printed as eight hex digits with no conversion to a
            // floating-point value; a field of 0x70 prints as #0x00000070.
            UInt32 uiImm8_12_5     = GetBits(uiInstruction, 0xD, 8);

            //    Instruction   | sf | op | S | (0x1e2 << 21) |         imm < 12 : 5 >             |  (4 << 10) | Rd
            switch (uiOp)
            {
                // Case 0 is type 0 with an S register and case 32 is type 1 with a D register;
                // both print the same raw field and differ only in register size.
                case 0:
                    //          | S000 type op |(0x1e2 << 21) |imm8 | 100 00000000 Rd| (00 << 22)
                    strDisasm = String.Format("{0,-8}{1}, #0x{2:X8}", "fmov", strSreg_size_4_0Rd, uiImm8_12_5);
                    break;

                case 32:
                    //          | S000 type op |(0x1e2 << 21) |imm8 | 100 00000000 Rd| (01 << 22)
                    strDisasm = String.Format("{0,-8}{1}, #0x{2:X8}", "fmov", strDreg_size_4_0Rd, uiImm8_12_5);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.27 Floating-point compare
        private static string DisassembleFloatingpointCompare(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            // Bits 14..15 and bits 0..4 also go into the selector; every case has bits 14..15
            // clear and bits 0..2 clear, so any other value in those bits prints "???".
            var ui_op_15_14 = GetBits(uiInstruction, 14, 2);
            var ui_opcode2_4_0 = GetBits(uiInstruction, 0, 5);

            // Selector layout: bit 31 at 0x400, bit 29 at 0x200, type at bits 7..8, bits 14..15 at
            // bits 5..6 and bits 0..4 at bits 0..4. Example: type 1 with bits 0..4 equal to 8
            // gives 128 + 8 = 136, printed as fcmp with a D register and #0.0.
            uint uiOp = 0;

            // m1 S000 type op _    op opcode2
            if (bM_31)
                uiOp = 0x0400;
            if (bS_29)
                uiOp |= 0x200;
            uiOp |= (ui_type_23_22 << 7);
            uiOp |= (ui_op_15_14 << 5);
            uiOp |= ui_opcode2_4_0;


            // Compare forms print no destination, so only Rn and Rm names are fetched.
            var strSreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.S);
            var strSreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.S);
            var strDreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.D);
            var strDreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.D);

            switch (uiOp)
            {
                case 0:
                    // Bit 3 of the low field picks the #0.0 form, which prints only Rn; bit 4
                    // picks fcmpe over fcmp.
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcmp", strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 8:
                    strDisasm = String.Format("{0,-8}{1}, #0.0", "fcmp", strSreg_size_9_8Rn);
                    break;

                case 16:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcmpe", strSreg_size_9_8Rn, strSreg_size_20_16);
                    break;

                case 24:
                    strDisasm = String.Format("{0,-8}{1}, #0.0", "fcmpe", strSreg_size_9_8Rn);
                    break;

                // Cases 128..152 repeat 0..24 for type 1, using D registers.
                case 128:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcmp", strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 136:
                    strDisasm = String.Format("{0,-8}{1}, #0.0", "fcmp", strDreg_size_9_8Rn);
                    break;

                case 144:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcmpe", strDreg_size_9_8Rn, strDreg_size_20_16);
                    break;

                case 152:
                    strDisasm = String.Format("{0,-8}{1}, #0.0", "fcmpe", strDreg_size_9_8Rn);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.28 Floating-point data-processing (1 source)
        private static string DisassembleFloatingpointDataprocessing1Source(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            var ui_opcode_20_15 = GetBits(uiInstruction, 15, 6);

            // Selector layout: bit 31 at 0x200, bit 29 at 0x100, type at bits 6..7, and opcode
            // bits 15..20 in bits 0..5. Type 0 uses cases 0..15, type 1 uses 64..79 and type 3
            // uses 192 upward. Example: type 3 with opcode 5 is 192 + 5 = 197, printed as fcvt
            // with a D destination and an H source. Opcodes without a case, and type 2, print
            // "???".
            UInt32 uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp = 0x200;
            if (bS_29)
                uiOp |= 0x100;
            uiOp |= (ui_type_23_22 << 6);
            uiOp |= ui_opcode_20_15;


            //  Instruction  | sf | op | S | (0x1e2 << 21) | (opcode << 15) | (1 << 14) Rn | Rd | size
            var strHreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.H);
            // H, S and D names for both Rd and Rn are built up front because the fcvt cases print
            // Rd in the target size and Rn in the source size.
            var strHreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.H);
            var strSreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.S);
            var strSreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.S);
            var strDreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.D);
            var strDreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.D);

            // Bit 31 or bit 29 set pushes the selector to 256 or more, above every case, so such
            // words print "???".
            switch (uiOp)
            {
                case 0:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 1:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fabs", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 2:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fneg", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 3:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fsqrt", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                // Within type 0 (S source), opcode 5 gives a D destination and opcode 7 an H
                // destination; 68 and 71 are the same two conversions out of D.
                case 5:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strDreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 7:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strHreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                // Opcodes 8..15 are the rounding forms except 13, which has no case and prints
                // "???"; 72..79 repeat them for D, with 77 likewise absent.
                case 8:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintn", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 9:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintp", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 10:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintm", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 11:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintz", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 12:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frinta", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 14:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintx", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                case 15:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frinti", strSreg_size_4_0Rd, strSreg_size_9_8Rn);
                    break;

                // Type 1 starts at 64 (1 << 6); cases 64..79 repeat the S list with D registers.
                case 64:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 65:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fabs", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 66:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fneg", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 67:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fsqrt", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 68:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strSreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 71:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strHreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 72:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintn", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 73:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintp", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 74:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintm", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 75:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintz", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 76:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frinta", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 78:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frintx", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 79:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "frinti", strDreg_size_4_0Rd, strDreg_size_9_8Rn);
                    break;

                case 196:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strSreg_size_4_0Rd, strHreg_size_9_8Rn);
                    break;

                case 197:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvt", strDreg_size_4_0Rd, strHreg_size_9_8Rn);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.29 Floating-point <-> fixed-point conversions
        // C3.6.30 Floating-point <-> integer conversions
        private static string DisassembleFloatingpointIntegerConversions(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            // rmode (bits 19..20) and opcode (bits 16..18) form the low 5 bits of the selector.
            // Within one type, rmode 0 holds the ns/nu, scvtf/ucvtf, as/au and fmov cases, rmode 1
            // the ps/pu cases, rmode 2 the ms/mu cases and rmode 3 the zs/zu cases.
            var ui_rmode_20_19 = GetBits(uiInstruction, 19, 2);
            var ui_opcode_18_16 = GetBits(uiInstruction, 16, 3);

            // Selector layout: bit 31 at 0x100, bit 29 at 0x80, type at bits 5..6, rmode at bits
            // 3..4 and opcode at bits 0..2. Example: bit 31 set, type 1, rmode 0, opcode 7 gives
            // 256 + 32 + 7 = 295, printed as fmov with a D destination and an X source.
            uint uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp = 0x100;
            if (bS_29)
                uiOp |= 0x80;
            uiOp |= (ui_type_23_22 << 5);
            uiOp |= (ui_rmode_20_19 << 3);
            uiOp |= ui_opcode_18_16;

            //  Instruction  | sf | op | S | (0x1e2 << 21) | (rmode << 19) | (opcode << 16) | Rn | Rd |

            var strWreg_size_64Bit_0 = GetRd(uiInstruction, false, false); // fcvt[nums] Wd,
            // This is the 64-bit name of Rd because b64Bit is true; the "_0"
            // variant is the 32-bit name. bZeroReg is false for all four general-register names
            // here, so register 31 prints as "sp" or "wsp".
            var strXreg_size_64Bit_1 = GetRd(uiInstruction, true,  false); // fcvt[nums] Xd,

            var strSreg_size_64Bit_0 = GetFPURd(uiInstruction, FPUSize.S); // scvt|ucvt|fmov Sd,
            var strDreg_size_64Bit_0 = GetFPURd(uiInstruction, FPUSize.D); // scvt|ucvt|fmov Dd,

            // Rn as a general register, printed as the source by the scvtf, ucvtf and fmov-into-FP
            // cases; like the Rd names above, bZeroReg is false.
            var strWreg_size_64Bit_2 = GetRn(uiInstruction, false, false); // scvt|ucvt|fmov Wn
            var strXreg_size_64Bit_2 = GetRn(uiInstruction, true,  false); // scvt|ucvt|fmov Xn

            var strSreg_size_64Bit_2 = GetFPURn(uiInstruction, FPUSize.S); // fcvt[nums|ms|mu|as|au|ps|pu|mz|zs|zu] Wd, Sn; fmov Wn, Sn
            var strDreg_size_64Bit_2 = GetFPURn(uiInstruction, FPUSize.D); // fcvt[nums|ms|mu|as|au|ps|pu|mz|zs|zu] Wd, Dn; fmov Wn, Dn

            // Selectors below 256 use W general-register names and those from 256 use X names; the
            // floating-point side is S for type 0 and D for type 1. Selector values without a case
            // print "???".
            switch (uiOp)
            {
                // Selectors 0..25 are type 0, pairing a W register with an S register; in each
                // pair the even value is the signed form and the odd value the unsigned one,
                // except 6 and 7, which are fmov in each direction.
                case 0:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtns", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 1:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtnu", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 2:
                    // For scvtf and ucvtf the floating-point register is the destination, so the
                    // operand order flips: Rd in S or D form first, then Rn as a general register.
                    strDisasm = String.Format("{0,-8}{1}, {2}", "scvtf", strSreg_size_64Bit_0, strWreg_size_64Bit_2);
                    break;

                case 3:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "ucvtf", strSreg_size_64Bit_0, strWreg_size_64Bit_2);
                    break;

                case 4:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtas", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 5:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtau", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 6:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 7:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strSreg_size_64Bit_0, strWreg_size_64Bit_2);
                    break;

                case 8:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtps", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 9:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtpu", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 16:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtms", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 17:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtmu", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 24:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzs", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 25:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzu", strWreg_size_64Bit_0, strSreg_size_64Bit_2);
                    break;

                case 32:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtns", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 33:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtnu", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 34:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "scvtf", strDreg_size_64Bit_0, strWreg_size_64Bit_2);
                    break;

                case 35:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "ucvtf", strDreg_size_64Bit_0, strWreg_size_64Bit_2);
                    break;

                case 36:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtas", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 37:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtau", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 40:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtps", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 41:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtpu", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 48:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtms", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 49:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtmu", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 56:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzs", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                case 57:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzu", strWreg_size_64Bit_0, strDreg_size_64Bit_2);
                    break;

                // Bit 31 set adds 256 and switches the general-register operand to its X name: Rd
                // for the float-to-integer forms, Rn for scvtf, ucvtf and fmov into a
                // floating-point register.
                case 256:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtns", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 257:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtnu", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 258:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "scvtf", strSreg_size_64Bit_0, strXreg_size_64Bit_2);
                    break;

                case 259:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "ucvtf", strSreg_size_64Bit_0, strXreg_size_64Bit_2);
                    break;

                case 260:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtas", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 261:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtau", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 264:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtps", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 265:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtpu", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 272:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtms", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 273:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtmu", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 280:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzs", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 281:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzu", strXreg_size_64Bit_1, strSreg_size_64Bit_2);
                    break;

                case 288:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtns", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 289:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtnu", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 290:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "scvtf", strDreg_size_64Bit_0, strXreg_size_64Bit_2);
                    break;

                case 291:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "ucvtf", strDreg_size_64Bit_0, strXreg_size_64Bit_2);
                    break;

                case 292:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtas", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 293:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtau", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                // 294 and 295 are bit 31 set, type 1 and opcodes 6 and 7: fmov between an X
                // register and a D register, one in each direction.
                case 294:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 295:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fmov", strDreg_size_64Bit_0, strXreg_size_64Bit_2);
                    break;

                case 296:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtps", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 297:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtpu", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 304:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtms", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 305:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtmu", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 312:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzs", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                case 313:
                    strDisasm = String.Format("{0,-8}{1}, {2}", "fcvtzu", strXreg_size_64Bit_1, strDreg_size_64Bit_2);
                    break;

                // 334 is 256 + (2 << 5) + (1 << 3) + 6, meaning bit 31 set, type 2, rmode 1 and
                // opcode 6. The vector register name is fetched with FPUSize.None and printed with
                // a .D[1] suffix; 335 (opcode 7) is the same move in the other direction.
                case 334:
                    strDisasm = String.Format("{0,-8}{1}, {2}.D[1]", "fmov", strXreg_size_64Bit_1, GetFPURn(uiInstruction, FPUSize.None));
                    break;

                case 335:
                    strDisasm = String.Format("{0,-8}{1}.D[1], {2}", "fmov", GetFPURd(uiInstruction, FPUSize.None), strXreg_size_64Bit_2);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // C3.6.31 Floating-point data-processing (3 source)
        private static string DisassembleFloatingpointDataprocessing3Source(UInt32 uiInstruction)
        {
            string strDisasm = "???";

            // Bits 21 and 15 become the two low selector bits and choose among fmadd (0), fmsub
            // (1), fnmadd (2) and fnmsub (3).
            var bM_31 = GetBit(uiInstruction, 31);
            var bS_29 = GetBit(uiInstruction, 29);
            var ui_type_23_22 = GetBits(uiInstruction, 22, 2);
            var bO1_21 = GetBit(uiInstruction, 21);
            var bO0_15 = GetBit(uiInstruction, 15);

            // Selector layout: bit 31 at 0x20, bit 29 at 0x10, type at bits 2..3, bit 21 at bit 1
            // and bit 15 at bit 0. Example: type 1 with bits 21 and 15 both set gives 4 + 2 + 1 =
            // 7, printed as fnmsub on D registers.
            uint uiOp = 0;

            // m1 S000 type op _
            if (bM_31)
                uiOp = 0x20;
            if (bS_29)
                uiOp |= 0x10;
            uiOp |= ui_type_23_22 << 2;
            if (bO1_21)
                uiOp |= 0x2;
            if (bO0_15)
                uiOp |= 0x1;

            // Four names per size are built, including the GetFPURa one, before the selector picks
            // S or D.
            var strSreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.S);
            var strSreg_size_14_10 = GetFPURa(uiInstruction, FPUSize.S);
            var strSreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.S);
            var strSreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.S);
            var strDreg_size_20_16 = GetFPURm(uiInstruction, FPUSize.D);
            var strDreg_size_14_10 = GetFPURa(uiInstruction, FPUSize.D);
            var strDreg_size_9_8Rn = GetFPURn(uiInstruction, FPUSize.D);
            var strDreg_size_4_0Rd = GetFPURd(uiInstruction, FPUSize.D);

            // Types 2 and 3, or bit 31 or bit 29 set, give selectors above 7 and print "???".
            switch (uiOp)
            {
                // Operands print as Rd, Rn, Rm, then the GetFPURa name last.
                case 0:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fmadd", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16, strSreg_size_14_10);
                    break;

                case 1:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fmsub", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16, strSreg_size_14_10);
                    break;

                case 2:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fnmadd", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16, strSreg_size_14_10);
                    break;

                case 3:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fnmsub", strSreg_size_4_0Rd, strSreg_size_9_8Rn, strSreg_size_20_16, strSreg_size_14_10);
                    break;

                // Cases 4..7 are type 1, one step of 1 << 2 above the S cases, and use D
                // registers.
                case 4:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fmadd", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16, strDreg_size_14_10);
                    break;

                case 5:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fmsub", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16, strDreg_size_14_10);
                    break;

                case 6:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fnmadd", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16, strDreg_size_14_10);
                    break;

                case 7:
                    strDisasm = String.Format("{0,-8}{1}, {2}, {3}, {4}", "fnmsub", strDreg_size_4_0Rd, strDreg_size_9_8Rn, strDreg_size_20_16, strDreg_size_14_10);
                    break;

                default:
                    break;
            }

            return strDisasm;
        }

        // ****************************************** General register operations ****************************************
       
        private static UInt32 GetRt(uint uiInstruction)
        {
            // Each numeric reader returns a raw register number 0..31 from a 5-bit field. Rt and
            // Rd share bits 0..4, Rs and Rm share bits 16..20, Rt2 and Ra share bits 10..14, and
            // Rn is bits 5..9, so each pair returns the same number for a given word.
            return GetBits(uiInstruction, 0, 5);
        }

        private static UInt32 GetRt2(uint uiInstruction)
        {
            // Bits 10..14, the same field GetRa reads.
            return GetBits(uiInstruction, 10, 5);
        }

        private static UInt32 GetRs(uint uiInstruction)
        {
            // Bits 16..20, the same field GetRm reads.
            return GetBits(uiInstruction, 16, 5);
        }

        private static UInt32 GetRm(uint uiInstruction)
        {
            return GetBits(uiInstruction, 16, 5);
        }

        private static UInt32 GetRd(uint uiInstruction)
        {
            return GetBits(uiInstruction, 0, 5);
        }

        private static UInt32 GetRn(uint uiInstruction)
        {
            // Bits 5..9; the floating-point decoders above take their Rn names from GetFPURn
            // rather than from this reader.
            return GetBits(uiInstruction, 5, 5);
        }

        private static UInt32 GetRa(uint uiInstruction)
        {
            return GetBits(uiInstruction, 10, 5);
        }

        /// <summary>
        /// These overloads differ only in which field they pass on. b64Bit picks x or w names, and
        /// bZeroReg decides how register 31 is spelled; left out, it is sp or wsp.
        /// </summary>
        private static string GetRt(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            // Each string overload reads the numeric field through the same-named overload above
            // and passes it to GetRegisterName, so all spelling rules are applied in that one
            // method.
            return GetRegisterName(GetRt(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRt2(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRt2(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRs(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRs(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRn(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRn(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRm(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRm(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRd(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRd(uiInstruction), b64Bit, bZeroReg);
        }

        private static string GetRa(UInt32 uiInstruction, bool b64Bit, bool bZeroReg = false)
        {
            return GetRegisterName(GetRa(uiInstruction), b64Bit, bZeroReg);
        }

        /// <summary>
        /// Tests run in this order: 30 gives "lr" and 29 gives "fp" before b64Bit is looked at, so
        /// either width gets those names; then 31 gives the zero-register name when bZeroReg is set
        /// and the stack-pointer name otherwise; every other number gets an x or w prefix. Example:
        /// register 5 with b64Bit false gives "w5", and register 29 with b64Bit false gives "fp".
        /// </summary>
        private static string GetRegisterName(UInt32 uiRegNumber, bool b64Bit, bool bZeroReg)
        {
            if (uiRegNumber == 30)
                return "lr";
            else
                if (uiRegNumber == 29)
                return "fp";
            else
                if (b64Bit) // x-register
                {
                // Register 31 has no numbered name; bZeroReg chooses "xzr" over "sp".
                if (uiRegNumber == 31) // X31
                    if (bZeroReg)
                        return "xzr";
                    else
                        return "sp";
                else if (uiRegNumber == 30) // LR
                    return "lr";
                else // x-registers R0...R30
                    return "x" + uiRegNumber.ToString();
            }
            else // w-registers
            {
                // Same rule for 32-bit names: 31 becomes "wzr" or "wsp", and numbers 0..28 print
                // as w followed by the decimal number.
                if (uiRegNumber == 31) // W31
                    if (bZeroReg)
                        return "wzr";
                    else
                        return "wsp";
                else // w-registers R0...R30
                    return "w" + uiRegNumber.ToString();
            }
        }
    }
}
