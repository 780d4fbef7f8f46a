/*
 * Turns one 32-bit Thumb instruction word, with its first halfword in the upper 16 bits, into a
 * line of assembler text. DisassembleInstruction first tries a small table of exclusive load/store
 * patterns keyed on bits 31..20. If none matches, it tests fixed bit fields to pick one group
 * decoder, which returns the whole text for the word. The decoders share no state: they read
 * fields through the GetBits/GetBit wrappers or BitHelper directly, and build operands with
 * GetRegister, the immediate helpers and DecodeImmShift. Any field that could not be decoded
 * leaves a '?' in the text, and the entry point reports failure for any '?' after still appending
 * the text to the caller's StringBuilder.
 */
using System;
using System.Text;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
   /// <summary>
   /// Holds only static members; being abstract it cannot be created directly, so callers reach
   /// DisassembleInstruction and GetConditionString through the type name.
   /// </summary>
   public abstract class Disassembler32
   {
      /// <summary>
      /// Disassembles the given instruction and appends its text to sb.
      /// Returns false if the instruction could not be fully decoded.
      /// </summary>
      public static bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb)
      {
         // Starts as "???" so a word that matches none of the group tests below is appended as
         // "???" and reported as not decoded.
         string strA = "???";

         // The exclusive table appends its own text and on a match the method returns at once, so
         // that text skips the SP/LR/PC renaming and the '?' check below. Words with bits 31..20
         // equal to 0xE8C or 0xE8D that the table rejects, such as a word with bits 7..4 zero,
         // continue into the group tests and end up in LoadStoreExclusiveByte as TBB or TBH.
         if (DisassembleLoadStoreExclusive(uiInstruction, sb))
            return true;

         // Only words with bits 31..29 all set are examined further; any other word keeps the
         // "???" default.
         if (GetBits(uiInstruction, 29, 3) == 7)
         {
            // Bits 27..26 both set select the coprocessor space, which includes the FPU encodings
            // decoded by Coprocessor and its helpers.
            if (GetBits(uiInstruction, 26, 2) == 3)
            {
               strA = Coprocessor(uiInstruction, uiInstructionAddress);
            }
            else
            {
               // Holds bits 28..27, read from position 27 with length 2; the value 2 marks both
               // the immediate data-processing group and the branch group, which bit 15 of the
               // second halfword then separates.
               uint uiBits2726 = GetBits(uiInstruction, 27, 2);
               bool bBit15 = (GetBit(uiInstruction, 15) == 1);
               // Bits 28..27 equal to 2 with bit 15 clear go to the immediate decoder; the same
               // value with bit 15 set is left for the branch test at the end of the chain, after
               // the load/store tests have failed.
               if ((uiBits2726 == 2) && (!bBit15))
                  strA = DataProcessingImmediate(uiInstruction);
               else if (GetBits(uiInstruction, 25, 3) == 5)
                  strA = DataProcessingNoImmediate(uiInstruction);
               else
               {
                  // Bits 28..25 choose the load/store decoders: 12 (binary 1100) goes to
                  // LoadStoreSingle, and 4 (binary 0100) goes to LoadStoreDouble when bit 22 is
                  // set and to LoadStoreMultiple when it is clear.
                  uint uiBits2522 = GetBits(uiInstruction, 25, 4);
                  bool bBit22 = (GetBit(uiInstruction, 22) == 1);

                  if (uiBits2522 == 12)
                     strA = LoadStoreSingle(uiInstruction, uiInstructionAddress);
                  else if ((uiBits2522 == 4) && bBit22)
                     strA = LoadStoreDouble(uiInstruction);
                  else if ((uiBits2522 == 4) && (!bBit22))
                     strA = LoadStoreMultiple(uiInstruction);
                  else if ((uiBits2726 == 2) && bBit15)
                     strA = BranchesAndMisc(uiInstruction, uiInstructionAddress);
               }
            }
         }

         // Decoders write registers 13, 14 and 15 as R13, R14 and R15, and one pass over the whole
         // text renames every occurrence in any operand position. For example "ADD     R13, R13,
         // #8" becomes "ADD     SP, SP, #8".
         strA = strA.Replace("R13", "SP");
         strA = strA.Replace("R14", "LR");
         strA = strA.Replace("R15", "PC");

         // The text is appended even when it is incomplete, so on this path the caller always
         // receives something to display alongside the false result.
         sb.Append(strA);

         // Decoders mark unknown or partly decoded fields with '?', as in "SSAT ???" or "Fr??". A
         // single '?' anywhere makes the result false even when all operands were printed.
         if (strA.IndexOf('?') >= 0)
            return false;

         return true;
      }

      /// <summary>
      /// Matches a few exclusive load/store encodings by the exact value of bits 31..20 and writes
      /// their text straight into sb. It returns true only when it appended text; false means
      /// nothing was written and the caller goes on with the general decoder. These strings put a
      /// tab after the mnemonic instead of the 8-column padding used elsewhere, and they are not
      /// renamed to SP/LR/PC.
      /// </summary>
      private static bool DisassembleLoadStoreExclusive(uint uiInstruction, StringBuilder sb)
      {
         string s = string.Empty;

         byte bSRc1Rd = 0, bReg1 = 0, bReg2 = 0;
         UInt16 wOffset = 0;
         // The cast keeps the 12-bit field of bits 31..20. For example the word 0xE8510F00 gives
         // 0xE85 and, with bits 11..8 all ones, prints "LDREX\tR0, [R1, #0]".
         switch ((UInt16)BitHelper.GetBits(uiInstruction, 20, 12))
         {
            // STREX reads its status register from bits 11..8, the base from bits 19..16 and the
            // source from bits 15..12. The 8-bit offset is scaled by 4, so imm8 5 prints #20.
            case 0xE84:
               {
                  bSRc1Rd = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
                  bReg1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
                  bReg2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                  wOffset = (UInt16)(BitHelper.GetBits(uiInstruction, 0, 8) << 2);
                  s = String.Format("STREX\tR{0:D}, R{1:D} [R{2:D}, #{3}]", bSRc1Rd, bReg2, bReg1, wOffset);
                  sb.Append(s);
                  return true;
               }
            case 0xE85:
               {
                  // LDREX is claimed only when bits 11..8 are all ones; any other value returns
                  // false and leaves the word to the group tests.
                  if ((byte)BitHelper.GetBits(uiInstruction, 8, 4) != 0xF) return false;
                  bSRc1Rd = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
                  bReg1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
                  bReg2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                  wOffset = (UInt16)(BitHelper.GetBits(uiInstruction, 0, 8) << 2);
                  if (bSRc1Rd != 0xF) return false;
                  s = String.Format("LDREX\tR{0:D}, [R{1:D}, #{2}]", bReg2, bReg1, wOffset);
                  sb.Append(s);
                  return true;
               }
            // Byte and halfword store-exclusive: bits 11..8 must be all ones, and the status
            // register comes from bits 3..0. Bits 7..4 equal to 4 or 5 choose the byte or halfword
            // form; any other value returns false.
            case 0xE8C:
               {
                  if ((byte)BitHelper.GetBits(uiInstruction, 8, 4) != 0xF) return false;
                  bSRc1Rd = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
                  bReg1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
                  bReg2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                  if ((byte)BitHelper.GetBits(uiInstruction, 4, 4) == 4)
                  {
                     s = String.Format("STREXB\tR{0:D}, R{1:D} [R{2:D}]", bSRc1Rd, bReg2, bReg1);
                     sb.Append(s);
                     return true;
                  }
                  if ((byte)BitHelper.GetBits(uiInstruction, 4, 4) == 5)
                  {
                     s = String.Format("STREXH\tR{0:D}, R{1:D} [R{2:D}]", bSRc1Rd, bReg2, bReg1);
                     sb.Append(s);
                     return true;
                  }
                  return false;
               }
            // Byte and halfword load-exclusive use the same tests on bits 11..8 and 7..4, with no
            // status register. For example, bits 7..4 equal to 0 return false here, and the
            // general path later prints the word as TBB.
            case 0xE8D:
               {
                  if ((byte)BitHelper.GetBits(uiInstruction, 8, 4) != 0xF) return false;
                  bReg1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
                  bReg2 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                  if ((byte)BitHelper.GetBits(uiInstruction, 4, 4) == 4)
                  {
                     s = String.Format("LDREXB\tR{0:D}, [R{1:D}]", bReg2, bReg1);
                     sb.Append(s);
                     return true;
                  }
                  if ((byte)BitHelper.GetBits(uiInstruction, 4, 4) == 5)
                  {
                     s = String.Format("LDREXH\tR{0:D}, [R{1:D}]", bReg2, bReg1);
                     sb.Append(s);
                     return true;
                  }
                  return false;
               }
            // Every other value of bits 31..20 is left to the group tests in
            // DisassembleInstruction.
            default:
               return false;
         }


      }

      /// <summary>
      /// Bit 25 clear selects the modified-immediate form. With bit 25 set, bits 25..24 equal to
      /// binary 10 select the plain binary immediates, and bit 22 splits them into the 12-bit and
      /// 16-bit forms.
      /// </summary>
      private static string DataProcessingImmediate(uint uiInstruction)
      {
         if (GetBit(uiInstruction, 25) == 0)
            return Modified12BitImmediate(uiInstruction);

         uint uiBits2524 = GetBits(uiInstruction, 24, 2);

         if (uiBits2524 == 2)
         {
            if (GetBit(uiInstruction, 22) == 0)
               return Plain12BitImmediate(uiInstruction);
            else
               return Plain16BitImmediate(uiInstruction);
         }

         // Bits 25..24 equal to 3 with bits 26, 20 and 5 clear go to the bit-field and saturate
         // decoder; any other combination returns "???".
         if ((uiBits2524 == 3) && (GetBit(uiInstruction, 20) == 0) && (GetBit(uiInstruction, 26) == 0) && (GetBit(uiInstruction, 5) == 0))
            return BitFieldOperations(uiInstruction);

         return "???";
      }

      /// <summary>
      /// Bits 24..21 choose the operation and bit 20 the S suffix. Compare, test and move aliases
      /// are recognised from register fields equal to 15.
      /// </summary>
      private static string Modified12BitImmediate(uint uiInstruction)
      {
         uint uiBits2521 = GetBits(uiInstruction, 21, 4);
         string strMnemonics = "???";
         string strSBit = (GetBit(uiInstruction, 20) == 1) ? "S" : "";
         // The immediate is assembled as i:imm3:imm8. A value above 255 means i or imm3 is
         // nonzero, and such words are reported as "???" rather than expanded. For example imm3 1
         // with imm8 0 gives 256 and is rejected, while imm8 200 with i and imm3 clear prints
         // #200.
         uint uiImmediate = GetImmmediate12(uiInstruction, true);
         if (uiImmediate > 255)
            return "???";

         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         // Raw register fields used to spot aliases. A destination field of 15 with S set turns
         // ADD, AND, SUB or EOR into CMN, TST, CMP or TEQ. A first-operand field of 15 turns ORR
         // or ORN into MOV or MVN.
         uint uiBits16_8 = GetBits(uiInstruction, 8, 4);
         uint uiBits16_16 = GetBits(uiInstruction, 16, 4);
         bool bBit20 = (GetBit(uiInstruction, 20) == 1);
         bool bTwoOperandsOnly = false;

         switch (uiBits2521)
         {
            case 10:
               strMnemonics = "ADC";
               break;
            case 8:
               if ((uiBits16_8 == 15) && bBit20)
               {
                  strMnemonics = "CMN";
                  bTwoOperandsOnly = true;
               }
               else
                  strMnemonics = "ADD";
               break;
            case 0:
               if ((uiBits16_8 == 15) && bBit20)
               {
                  strMnemonics = "TST";
                  bTwoOperandsOnly = true;
               }
               else
                  strMnemonics = "AND";
               break;
            case 1:
               strMnemonics = "BIC";
               break;
            case 13:
               if ((uiBits16_8 == 15) && bBit20)
               {
                  strMnemonics = "CMP";
                  bTwoOperandsOnly = true;
               }
               else
                  strMnemonics = "SUB";
               break;
            case 4:
               if ((uiBits16_8 == 15) && bBit20)
               {
                  strMnemonics = "TEQ";
                  bTwoOperandsOnly = true;
               }
               else
                  strMnemonics = "EOR";
               break;
            // For the move aliases strRn is replaced by the destination text, so the two-operand
            // output shows the destination, as in "MOV     R3, #7".
            case 2:
               if (uiBits16_16 == 15)
               {
                  strMnemonics = "MOV";
                  bTwoOperandsOnly = true;
                  strRn = strRd;
               }
               else
                  strMnemonics = "ORR";
               break;
            case 3:
               if (uiBits16_16 == 15)
               {
                  strMnemonics = "MVN";
                  bTwoOperandsOnly = true;
                  strRn = strRd;
               }
               else
                  strMnemonics = "ORN";
               break;
            case 14:
               strMnemonics = "RSB";
               break;
            case 11:
               strMnemonics = "SBC";
               break;
            default:
               strMnemonics = "???";
               break;
         }

         // The two-operand output prints the bare mnemonic without the S suffix, then one register
         // and the immediate. The three-operand output prints Rd before Rn. {0,-8} left-justifies
         // the mnemonic in 8 columns, as in "ADDS    R0, R1, #5".
         if (bTwoOperandsOnly)
            return String.Format("{0,-8}{1}, #{2}", strMnemonics, strRn, uiImmediate);
         else
            return String.Format("{0,-8}{1}, {2}, #{3}", strMnemonics + strSBit, strRd, strRn, uiImmediate);
      }

      /// <summary>
      /// Selects on bit 23 and bits 21..20. Bit 23 clear with 00 is ADD and bit 23 set with 10 is
      /// SUB, both without looking at Rn. With a first-operand field of 15, bit 23 clear with 10 or
      /// bit 23 set with 00 prints ADR with the raw immediate in hex, not an address.
      /// </summary>
      private static string Plain12BitImmediate(uint uiInstruction)
      {
         uint uiBit23 = GetBit(uiInstruction, 23);
         uint uiBits2120 = GetBits(uiInstruction, 20, 2);
         // The immediate is i:imm3:imm8, from 0 to 4095; for example i 1, imm3 0 and imm8 16 give
         // 2064.
         uint uiImmediate = GetImmmediate12(uiInstruction, false);
         uint uiBits1613 = GetBits(uiInstruction, 16, 4);
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);

         if ((uiBit23 == 0) && (uiBits2120 == 0))
            return String.Format("{0,-8}{1}, {2}, #{3}", "ADD", strRd, strRn, uiImmediate);

         if ((uiBit23 == 1) && (uiBits2120 == 2))
            return String.Format("{0,-8}{1}, {2}, #{3}", "SUB", strRd, strRn, uiImmediate);

         if ((uiBit23 == 0) && (uiBits2120 == 2) && (uiBits1613 == 15))
            return String.Format("{0,-8}{1}, #0x{2:X8}", "ADR", strRd, uiImmediate);

         if ((uiBit23 == 1) && (uiBits2120 == 0) && (uiBits1613 == 15))
            return String.Format("{0,-8}{1}, #0x{2:X8}", "ADR", strRd, uiImmediate);

         return "???";
      }

      /// <summary>
      /// Bit 23 set with bits 21..20 clear is MOVT, and bit 23 clear with them clear is MOV. Any
      /// other pattern keeps "???" as the mnemonic so the caller reports failure. The immediate
      /// prints in decimal: imm4 1, i 0, imm3 2 and imm8 0x34 give 0x1234, printed #4660.
      /// </summary>
      private static string Plain16BitImmediate(uint uiInstruction)
      {
         uint uiBit23 = GetBit(uiInstruction, 23);
         uint uiBits2120 = GetBits(uiInstruction, 20, 2);
         uint uiImmediate = GetImmmediate16(uiInstruction);
         string strRd = GetRegister(uiInstruction, 8);
         string strMnemonics = "???";

         if ((uiBit23 == 1) && (uiBits2120 == 0))
            strMnemonics = "MOVT";
         else if ((uiBit23 == 0) && (uiBits2120 == 0))
            strMnemonics = "MOV";

         return String.Format("{0,-8}{1}, #{2}", strMnemonics, strRd, uiImmediate);
      }

      /// <summary>
      /// Decodes the bit-field and saturate group from bits 23..21. The low bit position is
      /// imm3:imm2 from GetImmmediate5, and bits 4..0 hold the msb, width-minus-one or saturate
      /// field. The saturate cases keep "???" in their mnemonic, so DisassembleInstruction reports
      /// them as not fully decoded even though their operands are printed.
      /// </summary>
      private static string BitFieldOperations(uint uiInstruction)
      {
         uint uiOpcode = GetBits(uiInstruction, 21, 3);
         string strRd = GetRegister(uiInstruction, 8);
         string strRn = GetRegister(uiInstruction, 16);
         uint uiBits16_4 = GetBits(uiInstruction, 16, 4);
         uint uiImm5 = GetImmmediate5(uiInstruction);
         uint uiWidth;
         string strShiftRotate;
         uint uiSaturateToBit;

         switch (uiOpcode)
         {
            case 3:
               // BFC and BFI store the msb in bits 4..0, so the width is msb - lsb + 1; lsb 4 and
               // msb 7 give width 4. A first-operand field of 15 selects BFC, which prints no
               // source register.
               uiWidth = (GetBits(uiInstruction, 0, 5) - uiImm5) + 1;
               if (uiBits16_4 == 15)
                  return String.Format("{0,-8}{1}, #{2}, #{3}", "BFC", strRd, uiImm5, uiWidth);
               else
                  return String.Format("{0,-8}{1}, {2}, #{3}, #{4}", "BFI", strRd, strRn, uiImm5, uiWidth);

            case 2:
               // SBFX, like UBFX below, stores width-1 in bits 4..0, so 0 prints width 1 and 31
               // prints width 32.
               uiWidth = GetBits(uiInstruction, 0, 5) + 1;
               return String.Format("{0,-8}{1}, {2}, #{3}, #{4}", "SBFX", strRd, strRn, uiImm5, uiWidth);

            case 0:
            case 1:
               // Opcode 1 with a zero shift amount is rejected. Shifting the opcode left by one
               // maps 0 to shift type 0 (LSL) and 1 to type 2 (ASR), and the printed saturate
               // position is the stored field plus one.
               if ((uiOpcode == 1) && (uiImm5 == 0))
                  return "???";

               strShiftRotate = DecodeImmShift(uiOpcode << 1, uiImm5);
               uiSaturateToBit = GetBits(uiInstruction, 0, 5) + 1;
               return String.Format("{0,-8}{1}, #{2}, {3} {4}", "SSAT ???", strRd, uiSaturateToBit, strRn, strShiftRotate);

            case 6:
               uiWidth = GetBits(uiInstruction, 0, 5) + 1;
               return String.Format("{0,-8}{1}, {2}, #{3}, #{4}", "UBFX", strRd, strRn, uiImm5, uiWidth);

            case 4:
            case 5:
               // USAT uses the low opcode bit the same way, so 4 gives LSL and 5 gives ASR. Its
               // saturate position is printed as encoded, without adding one.
               if ((uiOpcode == 5) && (uiImm5 == 0))
                  return "???";

               strShiftRotate = DecodeImmShift((uiOpcode & 0x1) << 1, uiImm5);
               uiSaturateToBit = GetBits(uiInstruction, 0, 5);
               return String.Format("{0,-8}{1}, #{2}, {3} {4}", "USAT ???", strRd, uiSaturateToBit, strRn, strShiftRotate);

            default:
               return "???";
         }
      }

      /// <summary>
      /// Routes words with bits 27..25 equal to binary 101, as checked by the caller. With bits 28
      /// and 15 clear the word is a shifted-register operation. Otherwise bits 24..23 and bit 7
      /// choose among register-controlled shifts, extensions, SIMDAddSubtract, the remaining
      /// three-register operations and the 32- and 64-bit multiplies.
      /// </summary>
      private static string DataProcessingNoImmediate(uint uiInstruction)
      {
         uint uiBit28 = GetBit(uiInstruction, 28);
         uint uiBit15 = GetBit(uiInstruction, 15);
         uint uiBits2423 = GetBits(uiInstruction, 23, 2);
         bool bBit7 = (GetBit(uiInstruction, 7) == 1);

         if ((uiBit28 == 0) && (uiBit15 == 0))
            return DataProcessingConstantShift(uiInstruction);

         switch (uiBits2423)
         {
            case 0:
               if (!bBit7)
                  return RegisterControlledShift(uiInstruction);
               else
                  return SignOrZeroExtension(uiInstruction);

            case 1:
               if (!bBit7)
                  return SIMDAddSubtract(uiInstruction);
               else
                  return OtherThreeRegisterDataProcessing(uiInstruction);

            case 2:
               return Multiply32(uiInstruction);

            case 3:
               return Multiply64(uiInstruction);

            default:
               return "???";
         }
      }

      /// <summary>
      /// Bits 24..21 choose the operation. Bits 5..4 and imm3:imm2 give the shift of Rm, which
      /// DecodeImmShift renders with a leading comma and which follows Rm after a space. For
      /// example, type 0 with imm5 3 gives "ADD     R0, R1, R2 ,LSL #3", and a zero LSL leaves a
      /// trailing space after Rm.
      /// </summary>
      private static string DataProcessingConstantShift(uint uiInstruction)
      {
         uint uiBits2521 = GetBits(uiInstruction, 21, 4);
         bool bSBit = GetBit(uiInstruction, 20) == 1;
         string strSBit = (bSBit) ? "S" : "";
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         uint uiImm5 = GetImmmediate5(uiInstruction);
         string shiftAndRotate = DecodeImmShift(GetBits(uiInstruction, 4, 2), uiImm5);
         uint uiBits118 = GetBits(uiInstruction, 8, 4);
         uint uiBits1916 = GetBits(uiInstruction, 16, 4);
         string strMnemonic = "???";
         bool bTwoOperands;

         switch (uiBits2521)
         {
            case 1:                     // BIC, BIC{S}
            case 10:                    // ADC
            case 11:                    // SBC
            case 14:                    // RSB
               if (uiBits2521 == 10) strMnemonic = "ADC";
               else if (uiBits2521 == 14) strMnemonic = "RSB";
               else if (uiBits2521 == 11) strMnemonic = "SBC";
               else if (uiBits2521 == 1) strMnemonic = "BIC";
               return String.Format("{0,-8}{1}, {2}, {3} {4}", strMnemonic + strSBit, strRd, strRn, strRm, shiftAndRotate);

            case 0:                     // TST, TST {S}, TST, TST {S}, CMP, CMP, CMN, CMN {S}
            case 4:                     // TEQ, TEQ {S}
            case 8:
            case 13:
               // As in the immediate form, a destination field of 15 with S set selects the
               // compare and test aliases. These print Rn and the shifted Rm only, without the S
               // suffix.
               bTwoOperands = ((uiBits118 == 15) && bSBit);
               if (uiBits2521 == 8)
               {
                  if (bTwoOperands) strMnemonic = "CMN";
                  else strMnemonic = "ADD";
               }
               else if (uiBits2521 == 0)
                  if (bTwoOperands) strMnemonic = "TST";
                  else strMnemonic = "AND";
               else if (uiBits2521 == 13)
                  if (bTwoOperands) strMnemonic = "CMP";
                  else strMnemonic = "SUB";
               else if (uiBits2521 == 4)
                  if (bTwoOperands) strMnemonic = "TEQ";
                  else strMnemonic = "EOR";
               if (bTwoOperands)
                  return String.Format("{0,-8}{1}, {2} {3}", strMnemonic, strRn, strRm, shiftAndRotate);
               return String.Format("{0,-8}{1}, {2}, {3} {4}", strMnemonic + strSBit, strRd, strRn, strRm, shiftAndRotate);

            case 2:                     // ORR, ORR{S}, {ORR, ORR}{S}, MVN, MVN {S}, ORN, ORN {S}
            case 3:
               // A first-operand field of 15 makes ORR a move, handed to MoveAndImmediateShift so
               // the shift type becomes the mnemonic. It makes ORN a MVN, printed as Rd and the
               // shifted Rm with its S suffix.
               bTwoOperands = (uiBits1916 == 15);
               if (uiBits2521 == 2)
                  if (bTwoOperands) return MoveAndImmediateShift(uiInstruction);
                  else strMnemonic = "ORR";
               else if (uiBits2521 == 3)
                  if (bTwoOperands) strMnemonic = "MVN"; else strMnemonic = "ORN";
               if (bTwoOperands)
                  return String.Format("{0,-8}{1}, {2} {3}", strMnemonic + strSBit, strRd, strRm, shiftAndRotate);
               return String.Format("{0,-8}{1}, {2}, {3} {4}", strMnemonic + strSBit, strRd, strRn, strRm, shiftAndRotate);

            default:
               return "???";
         }
      }

      /// <summary>
      /// Prints the ORR-with-Rn-15 aliases, using the shift type in bits 5..4 as the mnemonic. A
      /// zero LSL becomes plain MOV and a zero ROR becomes RRX with no amount. LSR and ASR print
      /// imm5 as encoded, so 0 stays #0. For example type 0 with imm5 4 and bit 20 set gives "LSLS
      /// R1, R2, #4".
      /// </summary>
      private static string MoveAndImmediateShift(uint uiInstruction)
      {
         string strSBit = (GetBit(uiInstruction, 20) == 1) ? "S" : "";
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         uint uiImm5 = GetImmmediate5(uiInstruction);
         uint uiBits4 = GetBits(uiInstruction, 4, 2);
         switch (uiBits4)
         {
            case 0:
               if (uiImm5 == 0)
                  return String.Format("{0,-8}{1}, {2}", "MOV" + strSBit, strRd, strRm);
               else
                  return String.Format("{0,-8}{1}, {2}, #{3}", "LSL" + strSBit, strRd, strRm, uiImm5);
            case 1:
            case 2:
               string strMnemonic = "LSR";
               if (uiBits4 == 2)
                  strMnemonic = "ASR";
               return String.Format("{0,-8}{1}, {2}, #{3}", strMnemonic + strSBit, strRd, strRm, uiImm5);
            case 3:
               if (uiImm5 == 0)
                  return String.Format("{0,-8}{1}, {2}", "RRX" + strSBit, strRd, strRm);
               else
                  return String.Format("{0,-8}{1}, {2}, #{3}", "ROR" + strSBit, strRd, strRm, uiImm5);
            default:
               return "???";
         }
      }

      /// <summary>
      /// Bits 15..12 must be all ones and bits 6..4 zero, otherwise the result is "???". Bits
      /// 22..21 give the shift type. The output order is Rd, then Rn (bits 19..16) as the value
      /// shifted, then Rm (bits 3..0) as the amount.
      /// </summary>
      private static string RegisterControlledShift(uint uiInstruction)
      {
         if (GetBits(uiInstruction, 12, 4) != 15)
            return "???";
         if ((GetBits(uiInstruction, 4, 3) != 0))
            return "???";
         uint uiType = GetBits(uiInstruction, 21, 2);
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         string strSBit = (GetBit(uiInstruction, 20) == 1) ? "S" : "";
         string strMnemonic = "???";
         switch (uiType)
         {
            case 0:
               strMnemonic = "LSL";
               break;
            case 1:
               strMnemonic = "LSR";
               break;
            case 2:
               strMnemonic = "ASR";
               break;
            case 3:
               strMnemonic = "ROR";
               break;
            default:
               strMnemonic = "???";
               break;
         }

         return String.Format("{0,-8}{1}, {2}, {3}", strMnemonic + strSBit, strRd, strRn, strRm);
      }

      /// <summary>
      /// Bits 15..12 must be all ones and bit 6 clear. Bits 22..20 choose the mnemonic, and only
      /// the values 0, 1, 4 and 5 are named.
      /// </summary>
      private static string SignOrZeroExtension(uint uiInstruction)
      {
         if (GetBits(uiInstruction, 12, 4) != 15)
            return "???";
         if (GetBit(uiInstruction, 6) != 0)
            return "???";
         uint uiBits2320 = GetBits(uiInstruction, 20, 3);
         uint uiBits43 = GetBits(uiInstruction, 4, 2);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         string strRotate = string.Empty;
         // The rotation field in bits 5..4 counts bytes, so it is multiplied by 8. Field 2 yields
         // ", 16", printed after Rm and a space as "SXTB    R0, R1 , 16". A zero field leaves
         // strRotate empty, and the text then ends with a space.
         if (uiBits43 > 0)
         {
            strRotate = String.Format(", {0}", uiBits43 << 3);
         }
         string strMnemonic = "???";
         switch (uiBits2320)
         {
            case 4:
               strMnemonic = "SXTB";
               break;
            case 0:
               strMnemonic = "SXTH";
               break;
            case 5:
               strMnemonic = "UXTB";
               break;
            case 1:
               strMnemonic = "UXTH";
               break;
            default:
               strMnemonic = "???";
               break;
         }
         return String.Format("{0,-8}{1}, {2} {3}", strMnemonic, strRd, strRm, strRotate);
      }

      /// <summary>
      /// Recognises nothing: every word routed here comes back as "???".
      /// </summary>
      private static string SIMDAddSubtract(uint uiInstruction)
      {
         return "???";
      }

      /// <summary>
      /// Reads bits 22..20 and 6..4 under the names shown, and requires the first-operand field to
      /// equal bits 3..0, otherwise it returns "???". Only CLZ is printed without a marker; the
      /// reversal mnemonics carry "???", so the caller reports failure for them.
      /// </summary>
      private static string OtherThreeRegisterDataProcessing(uint uiInstruction)
      {
         uint uiBits2321 = GetBits(uiInstruction, 20, 3);
         uint uiBits76542 = GetBits(uiInstruction, 4, 3);
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         string strMnemonic = "???";

         if (strRm != strRn)
            return "???";

         if (uiBits2321 == 3)
         {
            if (uiBits76542 == 0)
               strMnemonic = "CLZ";
         }
         else if (uiBits2321 == 1)
         {
            switch (uiBits76542)
            {
               case 2:
                  strMnemonic = "RBIT ???";
                  break;
               case 0:
                  strMnemonic = "REV ???";
                  break;
               case 1:
                  strMnemonic = "REV16 ???";
                  break;
               case 3:
                  strMnemonic = "REVSH ???";
                  break;
               default:
                  strMnemonic = "???";
                  break;
            }
         }

         return String.Format("{0,-8}{1}, {2}", strMnemonic, strRd, strRm);
      }

      /// <summary>
      /// With bits 22..20 and 7..4 all zero, an accumulator field (bits 15..12) other than 15
      /// prints MLA Rd, Rn, Rm, Ra, and a field of 15 prints the plain MUL Rd, Rn, Rm. Every other
      /// pattern returns "???".
      /// </summary>
      private static string Multiply32(uint uiInstruction)
      {
         uint uiOperation = GetBits(uiInstruction, 20, 3);
         uint uiM = GetBits(uiInstruction, 4, 4);
         uint uiM2 = GetBits(uiInstruction, 12, 4);
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         string strRa = GetRegister(uiInstruction, 12);

         if ((uiOperation == 0) && (uiM == 0) && (uiM2 != 15))
         {
            string strMnemonic = "???";
            if (uiM == 0)
               strMnemonic = "MLA";
            else if (uiM == 1)
               strMnemonic = "MLS";

            return String.Format("{0,-8}{1}, {2}, {3}, {4}", strMnemonic, strRd, strRn, strRm, strRa);
         }

         if ((uiOperation == 0) && (uiM == 0) && (uiM2 == 15))
            return String.Format("{0,-8}{1}, {2}, {3}", "MUL", strRd, strRn, strRm);

         return "???";
      }

      /// <summary>
      /// Selects on bits 22..20 and 7..4. The four-operand forms print RdLo from bits 15..12 before
      /// RdHi from bits 11..8. The divides print Rd, Rn, Rm; for example operation 1 with bits 7..4
      /// equal to 15 gives "SDIV    R0, R1, R2". The accumulating forms keep a "???" marker, and
      /// unmatched patterns print "???" as the mnemonic, so both report failure.
      /// </summary>
      private static string Multiply64(uint uiInstruction)
      {
         uint uiOperation = GetBits(uiInstruction, 20, 3);
         uint uiBits70 = GetBits(uiInstruction, 4, 4);
         string strRn = GetRegister(uiInstruction, 16);
         string strRd = GetRegister(uiInstruction, 8);
         string strRm = GetRegister(uiInstruction, 0);
         string strRdLo = GetRegister(uiInstruction, 12);
         string strRdHi = strRd;
         string strMnemonic = "???";
         bool bFourOperands = false;

         if ((uiOperation == 0) && (uiBits70 == 0))
         {
            strMnemonic = "SMULL";
            bFourOperands = true;
         }
         else if ((uiOperation == 1) && (uiBits70 == 15))
            strMnemonic = "SDIV";
         else if ((uiOperation == 2) && (uiBits70 == 0))
         {
            strMnemonic = "UMULL";
            bFourOperands = true;
         }
         else if ((uiOperation == 3) && (uiBits70 == 15))
            strMnemonic = "UDIV";
         else if ((uiOperation == 4) && (uiBits70 == 0))
         {
            strMnemonic = "SMLAL ???";
            bFourOperands = true;
         }
         else if ((uiOperation == 6) && (uiBits70 == 0))
         {
            strMnemonic = "UMLAL ???";
            bFourOperands = true;
         }

         if (bFourOperands)
            return String.Format("{0,-8}{1}, {2}, {3}, {4}", strMnemonic, strRdLo, strRdHi, strRn, strRm);

         return String.Format("{0,-8}{1}, {2}, {3}", strMnemonic, strRd, strRn, strRm);
      }

      /// <summary>
      /// Bit 24 requests sign extension, bit 20 marks a load, and bits 22..21 give the size. The
      /// address mode is then tested in a fixed order: literal when Rn is 15, positive 12-bit
      /// offset when bit 23 is set, an 8-bit immediate form when bit 11 is set, and register offset
      /// otherwise. Each later test relies on the earlier ones having failed.
      /// </summary>
      private static string LoadStoreSingle(uint uiInstruction, uint uiInstructionAddress)
      {
         bool bBit24 = (GetBit(uiInstruction, 24) == 1);
         bool bBit20 = (GetBit(uiInstruction, 20) == 1);
         bool bBit23 = (GetBit(uiInstruction, 23) == 1);

         // Bit 24 is accepted only together with a load. A sign-extending store, or a
         // sign-extending access with Rt 15, returns a "???" text.
         if ((bBit20 == false) && bBit24)
            return "LDR/STR ???";

         string strRn = GetRegister(uiInstruction, 16);
         uint uiBits19164 = GetBits(uiInstruction, 16, 4);
         string strRt = GetRegister(uiInstruction, 12);
         uint uiBits1k124 = GetBits(uiInstruction, 12, 4);

         if (bBit24 && (uiBits1k124 == 15))
            return "LDR/STR ???";

         // Get type of access
         uint uiBits2221 = GetBits(uiInstruction, 21, 2);
         string strT = String.Empty;
         // Size 0 is byte, 1 halfword and 2 word, which has no suffix; size 3 is rejected.
         if (uiBits2221 == 0)
            strT = "B";
         else if (uiBits2221 == 1)
            strT = "H";
         else if (uiBits2221 == 2)
            strT = String.Empty;
         else
            return "LDR/STR ???";

         string strLoadStoreType = "LDR";
         if (bBit20 == false)
            strLoadStoreType = "STR";

         // The S appears only for sign-extending byte and halfword loads, so LDR + S + H gives
         // "LDRSH". Word accesses never take it.
         string strSignExtend = "S";
         if ((bBit24 == false) || (uiBits2221 == 2))
            strSignExtend = String.Empty;

         string strOpcode = strLoadStoreType + strSignExtend + strT;

         if (uiBits19164 == 15)                       // literal form
         {
            // Literal stores are rejected. With Rt 15, the byte forms print as preload hints (PLD
            // when bit 24 is clear, PLI when set) and the halfword form as "NOP ???", all carrying
            // a marker.
            if (bBit20 == false)
               return "LDR/STR ???";
            string strSign = "+";
            if (bBit23 == false)
               strSign = "-";

            uint uiImmediate = GetBits(uiInstruction, 0, 12);

            if ((bBit24 == false) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[PC, #{1}0x{2:X4}] ???", "PLD", strSign, uiImmediate);

            if ((bBit24 == true) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[PC, #{1}0x{2:X4}] ???", "PLI", strSign, uiImmediate);

            if ((uiBits2221 == 1) && (bBit20 == true) && (uiBits1k124 == 15))
               return "NOP ???";

            // The label is Align(address, 4) + 4 plus the signed offset, printed in hex after the
            // operands. For example, if Align leaves 0x1000 unchanged, address 0x1000 with U clear
            // and imm12 8 gives 0x1000 + 4 - 8 = 0x0FFC.
            int iOffset;
            iOffset = (int)uiImmediate;
            if (bBit23 == false)
               iOffset *= -1;
            int iLabel = (int)CodeCortexM3.Align(uiInstructionAddress, 4) + 4 + iOffset;

            return String.Format("{0,-8}{1}, [PC, #{2}0x{3:X4}] (0x{4:X8})", strOpcode, strRt, strSign, uiImmediate, iLabel);
         }

         if (bBit23 == true)                               // offset form
         {
            // Positive 12-bit offsets print as "[Rn, #+0x0010]" for imm12 16, after the same hint
            // checks for Rt 15.
            uint uiImmediate = GetBits(uiInstruction, 0, 12);

            if ((bBit24 == false) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[{1}, #+0x{2:X4}] ???", "PLD", strRn, uiImmediate);

            if ((bBit24 == true) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[{1}, #+0x{2:X4}] ???", "PLI", strRn, uiImmediate);

            if ((uiBits2221 == 1) && (bBit20 == true) && (uiBits1k124 == 15))
               return "NOP ???";

            return String.Format("{0,-8}{1}, [{2}, #+0x{3:X4}]", strOpcode, strRt, strRn, uiImmediate);
         }

         // With bit 23 clear and bit 11 set, bits 10..8 act as P, U and W over an 8-bit immediate;
         // with bit 11 clear the word is a register-offset access.
         if ((GetBits(uiInstruction, 8, 4) != 0) && (GetBit(uiInstruction, 11) == 1))            // pre-indexed or post-indexed or P:U:W == 100
         {
            bool bBit10 = (GetBit(uiInstruction, 10) == 1);
            bool bBit9 = (GetBit(uiInstruction, 9) == 1);
            bool bBit8 = (GetBit(uiInstruction, 8) == 1);
            uint uiImmediate = GetBits(uiInstruction, 0, 8);
            // Binary 100 is a negative offset without writeback.
            if (bBit10 && (bBit9 == false) && (bBit8 == false))
            {
               if ((bBit24 == false) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
                  return String.Format("{0,-8}[{1}, #-0x{2:X4}] ???", "PLD", strRn, uiImmediate);

               if ((bBit24 == true) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
                  return String.Format("{0,-8}[{1}, #-0x{2:X4}] ???", "PLI", strRn, uiImmediate);

               if ((uiBits2221 == 1) && (bBit20 == true) && (uiBits1k124 == 15))
                  return "NOP ???";

               return String.Format("{0,-8}{1}, [{2}, #-0x{3:X4}]", strOpcode, strRt, strRn, uiImmediate);
            }

            // Binary 110 is the unprivileged form: T is appended to the opcode, the offset prints
            // as positive, and Rt 15 is rejected.
            if (bBit10 && bBit9 && (bBit8 == false))
            {
               if (uiBits1k124 == 15)
                  return "LDR/STR ???";

               return String.Format("{0,-8}{1}, [{2}, #+0x{3:X4}]", strOpcode + "T", strRt, strRn, uiImmediate);
            }

            // P clear with W set is post-indexed, printed as "[R1], #-0x0004" with the sign from
            // bit 9. Byte and halfword loads into Rt 15 are rejected.
            if ((bBit10 == false) && bBit8)
            {
               if ((uiBits2221 < 2) && (bBit20 == true) && (uiBits1k124 == 15))
                  return "LDR/STR ???";

               string strSign = "+";
               if (bBit9 == false)
                  strSign = "-";

               return String.Format("{0,-8}{1}, [{2}], #{3}0x{4:X4}", strOpcode, strRt, strRn, strSign, uiImmediate);
            }

            // P and W both set is pre-indexed with writeback, printed with a trailing "!".
            if (bBit10 && bBit8)
            {
               if ((uiBits2221 < 2) && (bBit20 == true) && (uiBits1k124 == 15))
                  return "LDR/STR ???";

               string strSign = "+";
               if (bBit9 == false)
                  strSign = "-";

               return String.Format("{0,-8}{1}, [{2}, #{3}0x{4:X4}]!", strOpcode, strRt, strRn, strSign, uiImmediate);
            }
         }
         else
         {
            // Register offset: Rm from bits 3..0 is shifted left by imm2 from bits 5..4, as in
            // "LDR     R0, [R1,R2,LSL #2]".
            uint uiImm2 = GetBits(uiInstruction, 4, 2);
            string strRm = GetRegister(uiInstruction, 0);

            if ((bBit24 == false) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[{1}, {2},LSL #{3}]", "PLD", strRn, strRm, uiImm2);

            if ((bBit24 == true) && (uiBits2221 == 0) && (bBit20 == true) && (uiBits1k124 == 15))
               return String.Format("{0,-8}[{1}, {2},LSL #{3}]", "PLI", strRn, strRm, uiImm2);

            if ((uiBits2221 == 1) && (bBit20 == true) && (uiBits1k124 == 15))
               return "NOP ???";

            return String.Format("{0,-8}{1}, [{2},{3},LSL #{4}]", strOpcode, strRt, strRn, strRm, uiImm2);
         }

         // Reached when bit 11 is set but bits 10..8 match none of the four patterns, for example
         // binary 000 or 010.
         return "???";
      }

      /// <summary>
      /// Bits 24, 23, 21 and 20 are P, U, W and L. With P and W both clear the word is an exclusive
      /// or table-branch encoding and goes to LoadStoreExclusiveByte. The offset is imm8 scaled by
      /// 4 and printed with five hex digits, so imm8 0x10 prints #+0x00040.
      /// </summary>
      private static string LoadStoreDouble(uint uiInstruction)
      {
         bool bBit24 = (GetBit(uiInstruction, 24) == 1);
         bool bBit23 = (GetBit(uiInstruction, 23) == 1);
         bool bBit21 = (GetBit(uiInstruction, 21) == 1);
         bool bBit20 = (GetBit(uiInstruction, 20) == 1);

         if (bBit24 == false && bBit21 == false)
            return LoadStoreExclusiveByte(uiInstruction);

         uint uiBits19164 = GetBits(uiInstruction, 16, 4);
         string strRn = GetRegister(uiInstruction, 16);
         uint uiBits1k124 = GetBits(uiInstruction, 12, 4);
         string strRt = GetRegister(uiInstruction, 12);
         uint uiBits118 = GetBits(uiInstruction, 8, 4);
         string strRt2 = GetRegister(uiInstruction, 8);
         uint uiBits70 = GetBits(uiInstruction, 0, 8);

         // A load from Rn 15 with writeback, and a writeback store whose Rt or Rt2 equals Rn,
         // print a text with "???".
         if (bBit20 && bBit21 && (uiBits19164 == 15))
            return "LDRD ???";

         if (bBit20 == false && bBit21 == true)
            if ((uiBits1k124 == uiBits19164) || (uiBits118 == uiBits19164))
               return "STRD ???";

         string strLoadStoreType = "LDRD";
         if (bBit20 == false)
            strLoadStoreType = "STRD";

         string strSign = "+";
         if (bBit23 == false)
            strSign = "-";

         // The remaining address modes are P without W as a plain offset, P with W as pre-indexed
         // with "!", and W without P as post-indexed outside the brackets.
         if (bBit24 && (bBit21 == false))
            return String.Format("{0,-8}{1}, {2}, [{3}, #{4}0x{5:X5}]", strLoadStoreType, strRt, strRt2, strRn, strSign, uiBits70 << 2);

         if (bBit24 && bBit21)
            return String.Format("{0,-8}{1}, {2}, [{3}, #{4}0x{5:X5}]!", strLoadStoreType, strRt, strRt2, strRn, strSign, uiBits70 << 2);

         if (bBit24 == false && bBit21)
            return String.Format("{0,-8}{1}, {2}, [{3}],#{4}0x{5:X5}", strLoadStoreType, strRt, strRt2, strRn, strSign, uiBits70 << 2);

         return "???";
      }

      /// <summary>
      /// Matches whole field patterns: L (bit 20), bits 7..4, Rn, Rt, bits 11..8 and bits 3..0. The
      /// exclusive texts carry "???", so only TBB and TBH with Rn other than 13 decode without a
      /// marker; unmatched words return "???".
      /// </summary>
      private static string LoadStoreExclusiveByte(uint uiInstruction)
      {
         bool bBit20 = (GetBit(uiInstruction, 20) == 1);
         uint uiBits74 = GetBits(uiInstruction, 4, 4);
         uint uiBits19164 = GetBits(uiInstruction, 16, 4);
         string strRn = GetRegister(uiInstruction, 16);
         uint uiBits1m124 = GetBits(uiInstruction, 12, 4);
         string strRt = GetRegister(uiInstruction, 12);
         uint uiBits11b84 = GetBits(uiInstruction, 8, 4);
         uint uiBits118v = uiBits11b84;
         string strRvt2 = GetRegister(uiInstruction, 8);
         uint uiBits30 = GetBits(uiInstruction, 0, 4);
         string strRm = GetRegister(uiInstruction, 0);

         if ((bBit20) && (uiBits74 == 4) && (uiBits19164 != 15) && (uiBits1m124 != 15) && (uiBits11b84 == 15) && (uiBits30 == 15))
            return String.Format("{0,-8}{1}, [{2}] ???", "LDREXB", strRt, strRn);

         if ((bBit20) && (uiBits74 == 5) && (uiBits19164 != 15) && (uiBits1m124 != 15) && (uiBits11b84 == 15) && (uiBits30 == 15))
            return String.Format("{0,-8}{1}, [{2}] ???", "LDREXH", strRt, strRn);

         if ((bBit20 == false) && (uiBits74 == 4) && (uiBits19164 != 15) && (uiBits1m124 != 15) && (uiBits11b84 == 15) && (uiBits30 != 15))
         {
            if ((uiBits118v == uiBits19164) || (uiBits118v == uiBits1m124))
               return "STREXB ???";
            return String.Format("{0,-8}{1}, {2}, [{3}] ???", "STREXB", strRvt2, strRt, strRn);
         }

         if ((bBit20 == false) && (uiBits74 == 5) && (uiBits19164 != 15) && (uiBits1m124 != 15) && (uiBits11b84 == 15) && (uiBits30 != 15))
         {
            if ((uiBits118v == uiBits19164) || (uiBits118v == uiBits1m124))
               return "STREXH ???";
            return String.Format("{0,-8}{1}, {2}, [{3} ???]", "STREXH", strRvt2, strRt, strRn);
         }

         // Table branch byte needs a load, bits 7..4 zero, Rt field 15, bits 11..8 zero and Rm
         // other than 15. For example Rn 15 with Rm 1 gives "TBB     [R15, R1]", shown as "[PC,
         // R1]" after renaming.
         if ((bBit20) && (uiBits74 == 0) && (uiBits1m124 == 15) && (uiBits11b84 == 0) && (uiBits30 != 15))
         {
            if (uiBits19164 == 13)
               return "TBB ???";
            return String.Format("{0,-8}[{1}, {2}]", "TBB", strRn, strRm);
         }

         // The halfword form scales the index by two, printed as ",LSL #1".
         if ((bBit20) && (uiBits74 == 1) && (uiBits1m124 == 15) && (uiBits11b84 == 0) && (uiBits30 != 15))
         {
            if (uiBits19164 == 13)
               return "TBH ???";
            return String.Format("{0,-8}[{1}, {2},LSL #1]", "TBH", strRn, strRm);
         }

         return "???";
      }

      /// <summary>
      /// Bit 13 in the register list is rejected first. BuildRegisterList then supplies the list
      /// text and register count. With Rn 15 or fewer than two registers, either direction fails.
      /// </summary>
      private static string LoadStoreMultiple(uint uiInstruction)
      {
         if (GetBit(uiInstruction, 13) != 0)
            return "LDM/STM ???";

         bool bBit20 = (GetBit(uiInstruction, 20) == 1);
         bool bBit14 = (GetBit(uiInstruction, 14) == 1);
         bool bBit15 = (GetBit(uiInstruction, 15) == 1);
         bool bBit23 = (GetBit(uiInstruction, 23) == 1);
         bool bBit24 = (GetBit(uiInstruction, 24) == 1);
         bool bBit21 = (GetBit(uiInstruction, 21) == 1);
         uint uiBits1916 = GetBits(uiInstruction, 16, 4);
         string strRn = GetRegister(uiInstruction, 16);
         uint uiCount = 0;
         string strRegisterList = BuildRegisterList(uiInstruction, out uiCount);

         string strOpcode = "???";
         string strWB = string.Empty;

         // Loads also reject lists holding both PC and LR, and stores reject PC in the list; both
         // failures read "STM? ???".
         if (bBit20)
         {
            // Load
            if ((uiBits1916 == 15) || (uiCount < 2) || (bBit15 && bBit14))
               return "STM? ???";
         }
         else
         {
            // Store
            if (bBit15 || (uiBits1916 == 15) || (uiCount < 2))
               return "STM? ???";
         }

         if (bBit21)
            strWB = "!";

         // Bit 24 set with bit 23 clear is decrement-before, and a store with Rn 13 prints as PUSH
         // with the list alone, as in "PUSH    {R4,R5,LR}". Bit 24 clear with bit 23 set is
         // increment-after, where a load with Rn 13 prints as POP.
         if (bBit24 && (bBit23 == false))
         {
            if ((uiBits1916 == 13) && (bBit20 == false))
               return String.Format("{0,-8}{1}", "PUSH", strRegisterList);

            strOpcode = "LDMDB";
            if (bBit20 == false)
               strOpcode = "STMDB";
         }

         else if (bBit24 == false && bBit23)
         {
            if ((uiBits1916 == 13) && bBit20)
               return String.Format("{0,-8}{1}", "POP", strRegisterList);

            strOpcode = "LDMIA";
            if (bBit20 == false)
               strOpcode = "STMIA";
         }

         // Other P/U combinations keep "???" as the opcode. Writeback adds "!" after Rn, as in
         // "STMIA   R0!, {R1,R2}".
         return String.Format("{0,-8}{1}{2}, {3}", strOpcode, strRn, strWB, strRegisterList);
      }

      /// <summary>
      /// Walks bits 0 to 15 in ascending order and builds a brace-enclosed, comma-separated list
      /// with no spaces, counting registers in uiCount. Bits 14 and 15 are written directly as LR
      /// and PC. Bit 13 makes it return "???" at once, with uiCount holding the registers seen so
      /// far. Bits 0, 1 and 14 give "{R0,R1,LR}" with count 3; an empty mask gives "{}" with 0.
      /// </summary>
      private static string BuildRegisterList(uint uiInstruction, out uint uiCount)
      {
         uiCount = 0;
         string strRegisterList = "{";
         bool bOpeningBracket = true;
         for (int i = 0; i < 16; i++)
         {
            if (GetBit(uiInstruction, i) == 1)
            {
               string strRegister = string.Empty;
               switch (i)
               {
                  case 13:
                     return "???";
                  case 14:
                     strRegister = "LR";
                     break;
                  case 15:
                     strRegister = "PC";
                     break;
                  default:
                     strRegister = string.Format("R{0}", i);
                     break;
               }
               // The first register is written bare; every later one gets a comma inserted in
               // front.
               if (bOpeningBracket)
                  bOpeningBracket = false;
               else
                  strRegister = strRegister.Insert(0, ",");
               strRegisterList += strRegister;
               ++uiCount;
            }
         }
         strRegisterList += "}";
         return strRegisterList;
      }

      /// <summary>
      /// Bit 12 set selects the unconditional B or BL form. Otherwise, a condition below 14 in bits
      /// 25..22 with bits 12 and 14 clear is a conditional branch. Whatever remains is split by
      /// bits 22..20 into MSR, hints, barriers and MRS.
      /// </summary>
      private static string BranchesAndMisc(uint uiInstruction, uint uiInstructionAddress)
      {
         bool bBit12 = (GetBit(uiInstruction, 12) == 1);
         bool bLinkBit = (GetBit(uiInstruction, 14) == 1);

         if (bBit12)
         {
            uint uiBit13 = GetBit(uiInstruction, 13);
            uint uiTBit11 = GetBit(uiInstruction, 11);
            uint uiTBit26 = GetBit(uiInstruction, 26);

            uint uiImm10L = GetBits(uiInstruction, 16, 10);
            uint uiImm11H = GetBits(uiInstruction, 0, 11);
            // I1 and I2 are the inverted XOR of J1 (bit 13) and J2 (bit 11) with S (bit 26): equal
            // bits give 1, different bits give 0.
            uint uiI1 = uiBit13 ^ uiTBit26;
            if (uiI1 == 1)
               uiI1 = 0;
            else
               uiI1 = 1;

            uint uiI2 = uiTBit11 ^ uiTBit26;
            if (uiI2 == 1)
               uiI2 = 0;
            else
               uiI2 = 1;

            // The offset is S:I1:I2:imm10:imm11 shifted left by one, an even 25-bit value with S
            // at bit 24. When S is set, OR-ing in 0xFE000000 fills bits 31..25, so the uint reads
            // back as a negative int.
            uint uiSignedOffset = uiImm11H | (uiImm10L << 11) | (uiI2 << 21) | (uiI1 << 22) | (uiTBit26 << 23);
            uiSignedOffset <<= 1;
            if (uiTBit26 == 1)
               uiSignedOffset = ((uint)0xFE << 24) | uiSignedOffset;

            // Labels are relative to the instruction address plus 4. For example S 0, J1 and J2
            // both 1, imm10 0 and imm11 2 give I1 = I2 = 0 and offset 4. At address 0x1000 with
            // bit 14 set the text is "BL      4 (0x00001008)".
            int iLabel = (int)uiInstructionAddress + (int)uiSignedOffset + 4;

            string strBL = "B";
            if (bLinkBit)
               strBL = "BL";

            // The offset prints as a signed decimal, followed by the absolute label in hex.
            return String.Format("{0,-8}{1} (0x{2:X8})", strBL, (int)uiSignedOffset, iLabel);
         }
         else
         {
            // Encoding T3
            uint uiCondition = GetBits(uiInstruction, 22, 4);
            // Conditions 14 and 15 are excluded, so those encodings fall through to the opcode
            // tests below.
            if (uiCondition <= 13 && !bBit12 && !bLinkBit)
            {
               uint uiBit13 = GetBit(uiInstruction, 13);
               uint uiTBit11 = GetBit(uiInstruction, 11);
               uint uiTBit26 = GetBit(uiInstruction, 26);

               uint uiImm11L = GetBits(uiInstruction, 0, 11);
               uint uiImm6H = GetBits(uiInstruction, 16, 6);

               // Assembled from imm11, imm6, J1 at bit 18, J2 at bit 19 and S at bit 20, then
               // doubled; when S is set, bits 31..18 are forced to ones. Example with S clear:
               // condition 1, J1 and J2 0, imm6 0 and imm11 3 at address 0x2000 give offset 6 and
               // "BNE     6 (0x0000200A)".
               uint uiSignedOffset = uiImm11L | (uiImm6H << 11) | (uiBit13 << 18) | (uiTBit11 << 19) | (uiTBit26 << 20);
               uiSignedOffset <<= 1;
               if (uiTBit26 == 1)
                  uiSignedOffset = (uint)0xFFFC << 16 | uiSignedOffset;

               int iLabel = (int)uiInstructionAddress + (int)uiSignedOffset + 4;

               string strConditionString = GetConditionString(uiCondition);
               // With S set the offset is printed as a signed int, so it appears negative; with S
               // clear the uint prints as is.
               if (uiTBit26 == 1)
                  return String.Format("{0,-8}{1} (0x{2:X8})", "B" + strConditionString, (int)uiSignedOffset, iLabel);
               return String.Format("{0,-8}{1} (0x{2:X8})", "B" + strConditionString, uiSignedOffset, iLabel);
            }

            // Bits 22..20 choose the rest. 0 is MSR and 6 is MRS, both printing the raw SYSm byte
            // with a "???" marker. 2 goes to NoOperationHints and 3 to SpecialControlOperations.
            uint uiOpcode = GetBits(uiInstruction, 20, 3);
            if (uiOpcode == 0)
            {
               string strRn = GetRegister(uiInstruction, 16);
               uint uiSysM = GetBits(uiInstruction, 0, 8);
               return String.Format("{0,-8}{1}, {2} ???", "MSR", uiSysM, strRn);
            }
            if (uiOpcode == 2)
               return NoOperationHints(uiInstruction);
            if (uiOpcode == 3)
               return SpecialControlOperations(uiInstruction);
            if (uiOpcode == 6)
            {
               string strRd = GetRegister(uiInstruction, 8);
               uint uiSysM = GetBits(uiInstruction, 0, 8);
               return String.Format("{0,-8}{1}, {2} ???", "MRS", strRd, uiSysM);
            }
            return "???";
         }
      }


      /// <summary>
      /// Maps a 4-bit condition code to its suffix, giving both spellings for carry set and clear;
      /// 2 gives "CS/HS" and 14 gives "AL". Values above 14 give "???", which makes
      /// DisassembleInstruction report failure.
      /// </summary>
      public static string GetConditionString(uint uiCondition)
      {
         switch (uiCondition)
         {
            case 0:
               return "EQ";
            case 1:
               return "NE";
            case 2:
               return "CS/HS";
            case 3:
               return "CC/LO";
            case 4:
               return "MI";
            case 5:
               return "PL";
            case 6:
               return "VS";
            case 7:
               return "VC";
            case 8:
               return "HI";
            case 9:
               return "LS";
            case 10:
               return "GE";
            case 11:
               return "LT";
            case 12:
               return "GT";
            case 13:
               return "LE";
            case 14:
               return "AL";
            default:
               return "???";
         }
      }

      /// <summary>
      /// Reads the hint number from bits 7..0. 0 is NOP, 1 to 4 carry a "???" marker after the
      /// name, and every other value gives "???".
      /// </summary>
      private static string NoOperationHints(uint uiInstruction)
      {
         uint uiOpcode = GetBits(uiInstruction, 0, 8);
         if ((uiOpcode & 0xFF00) == 0xFF00)
            return String.Format("{0,-8}#{1}", "DBG", uiOpcode & 0xFF);
         switch (uiOpcode)
         {
            case 0:
               return "NOP";
            case 1:
               return "YIELD ???";
            case 2:
               return "WFE ???";
            case 3:
               return "WFI ???";
            case 4:
               return "SEV ???";
            default:
               return "???";
         }
      }

      /// <summary>
      /// Maps bits 7..4 to CLREX, DSB, DMB or ISB, printing the bare mnemonic with no option field;
      /// other values give "???".
      /// </summary>
      private static string SpecialControlOperations(uint uiInstruction)
      {
         uint uiBits4 = GetBits(uiInstruction, 4, 4);
         switch (uiBits4)
         {
            case 2:
               return "CLREX";
            case 4:
               return "DSB";
            case 5:
               return "DMB";
            case 6:
               return "ISB";
            default:
               return "???";
         }
      }

      /// <summary>
      /// Splits on the coprocessor number in bits 11..8. 10 and 11 are the FPU in single and double
      /// precision: bit 25 clear is a load or store, and with bit 25 set and bit 24 clear, bit 4
      /// separates data processing from register transfers. Other numbers with bit 4 set become MCR
      /// or MRC, and everything else prints "??? Coprocessor".
      /// </summary>
      private static string Coprocessor(uint uiInstruction, uint uiInstructionAddress)
      {
         byte bCPNum = (byte)BitHelper.GetBits(uiInstruction, 8, 4);
         if ((bCPNum == 0xA) || (bCPNum == 0xB))        // FPU
         {
            bool bSinglePrecision = (bCPNum == 0xA) ? true : false;
            if (BitHelper.GetBit(uiInstruction, 25) == 0)  // Load or Store Instruction Group
               return FPULoadAndStore(uiInstruction, uiInstructionAddress, bSinglePrecision);

            if (BitHelper.GetBits(uiInstruction, 24, 1) == 0) // Data Processing Instruction
            {
               if (BitHelper.GetBits(uiInstruction, 4, 1) == 0)
                  return FPUDataProcessing(uiInstruction, bSinglePrecision);
               else
                  return FPURegisterTransfer(uiInstruction, bSinglePrecision);
            }
         }
         else if (BitHelper.GetBits(uiInstruction, 4, 1) == 1)
         {
            // Printed in this order: coprocessor number, bits 23..21 in hex, Rt from bits 15..12,
            // bits 19..16 and 3..0 as CR registers, and bits 7..5 in hex. Bit 20 chooses MRC over
            // MCR, and the suffix string stays empty.
            byte bOpc1 = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
            byte bRt = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
            byte bRd = (byte)BitHelper.GetBits(uiInstruction, 0, 4);
            byte bOpc2 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
            byte bOpc3 = (byte)BitHelper.GetBits(uiInstruction, 5, 3);
            bool bLoad = ((byte)BitHelper.GetBits(uiInstruction, 20, 1)) == 1;
            string strMnemonics = "";
            if (!bLoad)
            {
               return String.Format("MCR{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", strMnemonics, bCPNum, bOpc2, bRt, bOpc1, bRd, bOpc3);
            }
            else
               return String.Format("MRC{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", strMnemonics, bCPNum, bOpc2, bRt, bOpc1, bRd, bOpc3);
         }
         return "??? Coprocessor";
      }

      /// <summary>
      /// P, U and W (bits 24, 23, 21) form a 3-bit value. 2, 3 and 5 are the multiple-register
      /// forms: increment-after, increment-after with writeback, and decrement-before with
      /// writeback. 4 and 6 are single-register transfers with negative and positive offsets, and
      /// other values give "???". A negative first register from GetFPURegister stops decoding.
      /// </summary>
      private static string FPULoadAndStore(uint uiInstruction, uint uiInstructionAddress, bool bSinglePrecision)
      {
         // For example P 0, U 1 and W 1 give binary 011 = 3, the increment-after form with
         // writeback.
         uint uiPUWOpcode = BitHelper.GetBit(uiInstruction, 24) << 2;
         uiPUWOpcode |= BitHelper.GetBit(uiInstruction, 23) << 1;
         uiPUWOpcode |= BitHelper.GetBit(uiInstruction, 21);

         // Get Fd
         int fd = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
         if (fd < 0)
            return "???";

         bool bLoad = (BitHelper.GetBit(uiInstruction, 20) == 1);
         string strOpcode = "ST";
         if (bLoad)
            strOpcode = "LD";

         int rn = (int)BitHelper.GetBits(uiInstruction, 16, 4);
         string strRn = String.Format("R{0:D}", rn);

         int imm8 = (int)BitHelper.GetBits(uiInstruction, 0, 8);

         if (uiPUWOpcode == 0x02 || uiPUWOpcode == 0x03 || uiPUWOpcode == 0x05)
         {
            // imm8 counts words; 0 and any value above 33 are rejected.
            if (imm8 <= 0 || imm8 > 33)
               return "???";

            bool bOddImm8 = ((imm8 & 0x1) == 1);

            char chPrec = '?';
            string strReglist = "??";
            // In single precision the list covers imm8 registers from fd, so fd 2 and imm8 4 give
            // "{S2-S5}".
            if (bSinglePrecision)
            {
               chPrec = 'S';
               if (imm8 > 1)
               {
                  string str = String.Format("S{0:D}-S{1:D}", fd, fd + imm8 - 1);
                  strReglist = "{" + str + "}";
               }
               else
                  strReglist = String.Format("{{S{0:D}}}", fd);
            }
            else
            {
               // In double precision imm8 counts two words per register. An odd count selects the
               // X form with (imm8-1)/2 registers, so fd 0 with imm8 5 gives "{D0-D1}". An even
               // count gives imm8/2 registers, so imm8 6 gives "{D0-D2}".
               if (bOddImm8)
               {
                  chPrec = 'X';
                  if (imm8 > 3)
                  {
                     strReglist = String.Format("{{D{0:D}-D{1:D}}}", fd, fd + (imm8 - 1) / 2 - 1);
                  }
                  else
                     strReglist = String.Format("{{D{0:D}}}", fd);
               }
               else
               {
                  chPrec = 'D';
                  if (imm8 > 2)
                  {
                     strReglist = String.Format("{{D{0:D}-D{1:D}}}", fd, fd + imm8 / 2 - 1);
                  }
                  else
                     strReglist = String.Format("{{D{0:D}}}", fd);
               }
            }

            // Mnemonics join F, LD or ST, MIA or MDB and the precision letter, as in "FLDMIAD R0!,
            // {D0-D1}"; the decrement-before form is decoded only with writeback.
            string strMnemonic = "???";
            if (uiPUWOpcode == 0x02)
            {
               strMnemonic = String.Format("F{0}MIA{1}", strOpcode, chPrec);
               return String.Format("{0,-8}{1}, {2}", strMnemonic, strRn, strReglist);
            }
            if (uiPUWOpcode == 0x03)
            {
               strMnemonic = String.Format("F{0}MIA{1}", strOpcode, chPrec);
               return String.Format("{0,-8}{1}!, {2}", strMnemonic, strRn, strReglist);
            }
            if (uiPUWOpcode == 0x05)
            {
               strMnemonic = String.Format("F{0}MDB{1}", strOpcode, chPrec);
               return String.Format("{0,-8}{1}!, {2}", strMnemonic, strRn, strReglist);
            }

            return "???";
         }

         else if (uiPUWOpcode == 0x04 || uiPUWOpcode == 0x06)
         {
            // Single-register transfers scale imm8 by 4 and print it in decimal with the sign
            // fixed by the form; imm8 3 in form 6 prints #+12.
            string strRdFormat = FormatFPURegister(fd, bSinglePrecision, false);
            char chPrec = 'S';
            if (!bSinglePrecision)
               chPrec = 'D';

            imm8 *= 4;
            string strLabelInstr = string.Empty;

            // With a PC base the text also shows a label computed as Align(address, 4) + 4 plus
            // the scaled offset.
            if (rn == 15)
            {
               int iLabel = (int)CodeCortexM3.Align(uiInstructionAddress, 4) + 4 + imm8;
               strLabelInstr = String.Format("(@0x{0:X8})", iLabel);
            }

            string strMnemonic = String.Format("F{0}{1}", strOpcode, chPrec);
            if (uiPUWOpcode == 0x04)
               return String.Format("{0,-8}{1}, [{2},#-{3:D}]  {4}", strMnemonic, strRdFormat, strRn, imm8, strLabelInstr);
            if (uiPUWOpcode == 0x06)
               return String.Format("{0,-8}{1}, [{2},#+{3:D}]  {4}", strMnemonic, strRdFormat, strRn, imm8, strLabelInstr);
            return "???";
         }
         return "???";
      }

      /// <summary>
      /// Bits 23, 21, 20 and 6 form a 4-bit selector. 0 to 8 are the three-operand arithmetic
      /// operations; 15 is the two-operand and conversion group, chosen by bits 19..16 with bit 7
      /// as a variant bit; 9 to 14 give "???". In double precision an operand whose extra bit is
      /// set gets -1 from GetFPURegister and prints as "Fr??", failing the caller's check.
      /// </summary>
      private static string FPUDataProcessing(uint uiInstruction, bool bSinglePrecision)
      {
         string strMnemonic = "???";
         string strFd = "??";
         string strFn = "??";
         string strFm = "??";

         int fd = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
         int fn = GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision);
         int fm = GetFPURegister(FPURegister.Fm, uiInstruction, bSinglePrecision);

         char chPrec = 'S';
         if (!bSinglePrecision)
            chPrec = 'D';

         // For example, bit 23 clear, bits 21 and 20 set and bit 6 clear give binary 0110 = 6,
         // FADD; all four bits set give 15.
         uint uiHighBits = BitHelper.GetBit(uiInstruction, 23) << 3;
         uiHighBits |= BitHelper.GetBit(uiInstruction, 21) << 2;
         uiHighBits |= BitHelper.GetBit(uiInstruction, 20) << 1;
         uiHighBits |= BitHelper.GetBit(uiInstruction, 6);

         switch (uiHighBits)
         {
            case 0x00:
            case 0x01:
            case 0x02:
            case 0x03:
            case 0x04:
            case 0x05:
            case 0x06:
            case 0x07:
            case 0x08:
               switch (uiHighBits)
               {
                  case 0x00:
                     strMnemonic = "FMAC";
                     break;
                  case 0x01:
                     strMnemonic = "FNMAC";
                     break;
                  case 0x02:
                     strMnemonic = "FMSC";
                     break;
                  case 0x03:
                     strMnemonic = "FNMSC";
                     break;

                  case 0x04:
                     strMnemonic = "FMUL";
                     break;
                  case 0x05:
                     strMnemonic = "FNMUL";
                     break;

                  case 0x06:
                     strMnemonic = "FADD";
                     break;
                  case 0x07:
                     strMnemonic = "FSUB";
                     break;
                  case 0x08:
                     strMnemonic = "FDIV";
                     break;
                  default:
                     break;
               }

               // Registers below 8 in single or 4 in double precision are passed to
               // FormatFPURegister as scalars and higher ones as vector operands. Fn follows the
               // choice made for Fd, while Fm is classified on its own.
               int iNumOfRegs = 8;
               if (!bSinglePrecision)
                  iNumOfRegs = 4;

               if (fd < iNumOfRegs)
               {
                  strFd = FormatFPURegister(fd, bSinglePrecision, false);
                  strFn = FormatFPURegister(fn, bSinglePrecision, false);
                  strFm = FormatFPURegister(fm, bSinglePrecision, false);
               }
               else
               {
                  strFd = FormatFPURegister(fd, bSinglePrecision, true);
                  strFn = FormatFPURegister(fn, bSinglePrecision, true);
                  if (fm < iNumOfRegs)
                     strFm = FormatFPURegister(fm, bSinglePrecision, false);
                  else
                     strFm = FormatFPURegister(fm, bSinglePrecision, true);
               }

               // The precision letter is appended to the mnemonic, as in "FADDS   S0, S1, S2".
               strMnemonic = strMnemonic + chPrec.ToString();
               return String.Format("{0,-8}{1}, {2}, {3}", strMnemonic, strFd, strFn, strFm);

            case 0x0F:
               // Bits 19..16 choose the operation, and bit 7 switches between paired mnemonics
               // such as FCMP and FCMPE, or FTOUI and its Z variant.
               uint uiActionBits15_12 = BitHelper.GetBits(uiInstruction, 16, 4);
               bool bEBit = (BitHelper.GetBit(uiInstruction, 7) == 1);

               switch (uiActionBits15_12)
               {
                  case 0x0:
                  case 0x1:
                     if (uiActionBits15_12 == 0)
                     {
                        if (!bEBit) strMnemonic = "FCPY";
                        else strMnemonic = "FABS";
                     }
                     else
                     {
                        if (!bEBit) strMnemonic = "FNEG";
                        else strMnemonic = "FSQRT";
                     }
                     int iNumOfScalarRegs = 8;
                     if (!bSinglePrecision)
                        iNumOfScalarRegs = 4;

                     if (fd < iNumOfScalarRegs)
                     {
                        strFd = FormatFPURegister(fd, bSinglePrecision, false);
                        strFm = FormatFPURegister(fm, bSinglePrecision, false);
                     }
                     else
                     {
                        strFd = FormatFPURegister(fd, bSinglePrecision, true);
                        if (fm < iNumOfScalarRegs)
                           strFm = FormatFPURegister(fm, bSinglePrecision, false);
                        else
                           strFm = FormatFPURegister(fm, bSinglePrecision, true);
                     }
                     strMnemonic = strMnemonic + chPrec.ToString();
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  case 0x4:
                     strFd = FormatFPURegister(fd, bSinglePrecision, false);
                     strFm = FormatFPURegister(fm, bSinglePrecision, false);

                     if (!bEBit) strMnemonic = "FCMP";
                     else strMnemonic = "FCMPE";
                     strMnemonic = strMnemonic + chPrec.ToString();
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  // Compare with zero prints only Fd.
                  case 0x5:
                     strFd = FormatFPURegister(fd, bSinglePrecision, false);

                     if (!bEBit) strMnemonic = "FCMPZ";
                     else strMnemonic = "FCMPEZ";
                     strMnemonic = strMnemonic + chPrec.ToString();
                     return String.Format("{0,-8}{1}", strMnemonic, strFd);

                  // Conversion between precisions requires bit 7 set. A single-precision word
                  // converts to double, printing a D destination and S source; a double-precision
                  // word prints an S destination and D source.
                  case 0x7:
                     if (!bEBit)
                        return "???";

                     if (bSinglePrecision)
                     {
                        strFd = FormatFPURegister(fd, false, false);
                        strFm = FormatFPURegister(fm, true, false);
                        strMnemonic = "FCVTDS";
                     }
                     else
                     {
                        strFd = FormatFPURegister(fd, true, false);
                        strFm = FormatFPURegister(fm, false, false);
                        strMnemonic = "FCVTSD";
                     }
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  // Integer-to-float conversions always print an S source; bit 7 picks the signed
                  // FSITO or the unsigned FUITO form.
                  case 0x8:
                     if (!bEBit)
                     {
                        if (bSinglePrecision)
                        {
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FUITOS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd, false, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FUITOD";
                        }
                     }
                     else
                     {
                        if (bSinglePrecision)
                        {
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FSITOS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd, false, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FSITOD";
                        }
                     }
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  // Float-to-integer results are printed as single registers. In double precision
                  // the destination index is doubled, so fd 3 prints S6, while the source prints
                  // as a D register.
                  case 0xC:
                     if (!bEBit)
                     {
                        if (bSinglePrecision)
                        {
                           // The integer result goes to a single register. fd already holds the
                           // single register index here.
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FTOUIS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd * 2, true, false);
                           strFm = FormatFPURegister(fm, false, false);
                           strMnemonic = "FTOUID";
                        }
                     }
                     else
                     {
                        if (bSinglePrecision)
                        {
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FTOUIZS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd * 2, true, false);
                           strFm = FormatFPURegister(fm, false, false);
                           strMnemonic = "FTOUIZD";
                        }
                     }
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  // Signed conversions mirror the unsigned ones above, with bit 7 again choosing
                  // the Z variant.
                  case 0xD:
                     if (!bEBit)
                     {
                        if (bSinglePrecision)
                        {
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FTOSIS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd * 2, true, false);
                           strFm = FormatFPURegister(fm, false, false);
                           strMnemonic = "FTOSID";
                        }
                     }
                     else
                     {
                        if (bSinglePrecision)
                        {
                           strFd = FormatFPURegister(fd, true, false);
                           strFm = FormatFPURegister(fm, true, false);
                           strMnemonic = "FTOSIZS";
                        }
                        else
                        {
                           strFd = FormatFPURegister(fd * 2, true, false);
                           strFm = FormatFPURegister(fm, false, false);
                           strMnemonic = "FTOSIZD";
                        }
                     }
                     return String.Format("{0,-8}{1}, {2}", strMnemonic, strFd, strFm);

                  default:
                     return "???";
               }

            default:
               return "???";
         }
      }

      /// <summary>
      /// Uses bits 23..21 as the opcode and bit 20 as the load bit. The FPU operand comes from the
      /// Fn field; Rt from bits 15..12 is printed as R0 to R15 and renamed later by the caller.
      /// Opcode 0 moves a single register or the low half of a double, 1 the high half (double
      /// only), and 7 a system register (single-precision space only).
      /// </summary>
      private static string FPURegisterTransfer(uint uiInstruction, bool bSinglePrecision)
      {
         int opcode = (int)BitHelper.GetBits(uiInstruction, 21, 3);
         bool bLoad = (BitHelper.GetBit(uiInstruction, 20) == 1);

         int FRegister = GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision);

         string FRegValue = FormatFPURegister(FRegister, bSinglePrecision, false);
         int rt = (int)BitHelper.GetBits(uiInstruction, 12, 4);
         string RRegValue = String.Format("R{0:D}", rt);

         switch (opcode)
         {
            case 0x0:
               if (bSinglePrecision)
               {
                  if (bLoad)
                     return String.Format("{0,-8}{1}, {2}", "FMRS", RRegValue, FRegValue);
                  return String.Format("{0,-8}{1}, {2}", "FMSR", FRegValue, RRegValue);
               }
               if (bLoad)
                  return String.Format("{0,-8}{1}, {2}", "FMRDL", RRegValue, FRegValue);
               return String.Format("{0,-8}{1}, {2}", "FMDLR", FRegValue, RRegValue);
            case 0x01:
               if (bSinglePrecision)
                  return "???";
               if (bLoad)
                  return String.Format("{0,-8}{1}, {2}", "FMRDH", RRegValue, FRegValue);
               return String.Format("{0,-8}{1}, {2}", "FMDHR", FRegValue, RRegValue);
            case 0x7:
               if (bSinglePrecision)
               {
                  if (BitHelper.GetBit(uiInstruction, 7) == 1)
                     return "???";
                  // Bits 19..16 name the system register: 0, 1 and 8 have names, and others print
                  // "Sr??", failing the caller's check. A read into Rt 15 prints FMSTAT.
                  int prec_reg = (int)BitHelper.GetBits(uiInstruction, 16, 4);

                  string strMnemonics = "Sr??";
                  if (prec_reg == 0)
                     strMnemonics = "FPSID";
                  else if (prec_reg == 0x1)
                     strMnemonics = "FPSCR";
                  else if (prec_reg == 0x8)
                     strMnemonics = "FPEXC";

                  if (bLoad)
                  {
                     if (rt == 15)
                        return "FMSTAT";
                     return String.Format("{0,-8}{1}, {2}", "FMRX", RRegValue, strMnemonics);
                  }
                  return String.Format("{0,-8}{1}, {2}", "FMXR", strMnemonics, RRegValue);
               }
               return "???";
            default:
               return "???";
         }
      }

      /// <summary>
      /// Builds a register number from a 4-bit field plus one extra bit: Fd uses bits 15..12 and
      /// 22, Fn bits 19..16 and 7, Fm bits 3..0 and 5. Single precision appends the extra bit as
      /// the low bit. Double precision uses the 4-bit field alone and returns -1 when the extra bit
      /// is set. Field 5 with extra bit 1 gives 11 in single precision and -1 in double.
      /// </summary>
      private static int GetFPURegister(FPURegister FReg, uint uiInstruction, bool bSinglePrecision)
      {
         int iRegNumUpper = -1;
         int iRegNumLower = -1;

         switch (FReg)
         {
            case FPURegister.Fd:
               iRegNumUpper = (int)BitHelper.GetBits(uiInstruction, 12, 4);
               iRegNumLower = (int)BitHelper.GetBit(uiInstruction, 22);
               break;
            case FPURegister.Fn:
               iRegNumUpper = (int)BitHelper.GetBits(uiInstruction, 16, 4);
               iRegNumLower = (int)BitHelper.GetBit(uiInstruction, 7);
               break;
            case FPURegister.Fm:
               iRegNumUpper = (int)BitHelper.GetBits(uiInstruction, 0, 4);
               iRegNumLower = (int)BitHelper.GetBit(uiInstruction, 5);
               break;
            default:
               return -1;
         }

         if (bSinglePrecision)
            return ((iRegNumUpper << 1) | iRegNumLower);
         else
         {
            if (iRegNumLower != 0)
               return -1;
            return iRegNumUpper;
         }
      }

      /// <summary>
      /// Prints S or D followed by the decimal number, so 11 in single precision gives "S11". A
      /// negative number, which GetFPURegister returns on failure, gives "Fr??".
      /// </summary>
      private static string FormatFPURegister(int nRegNum, bool bSinglePrecision, bool bVectorOperation)
      {
         // Create register name
         if (nRegNum < 0) return "Fr??";
         char ch = 'S';
         if (!bSinglePrecision) ch = 'D';
         return String.Format("{0}{1:D}", ch, nRegNum);
      }

      /// <summary>
      /// Joins imm3 (bits 14..12) and imm2 (bits 7..6) into a 5-bit shift amount or bit position;
      /// imm3 1 and imm2 3 give 7.
      /// </summary>
      private static uint GetImmmediate5(uint uiInstruction)
      {
         uint uiBits127 = GetBits(uiInstruction, 12, 3);
         uint uiBits76 = GetBits(uiInstruction, 6, 2);
         return (uiBits127 << 2) | uiBits76;
      }

      /// <summary>
      /// Joins i (bit 26), imm3 (bits 14..12) and imm8 (bits 7..0) as i:imm3:imm8, a value from 0
      /// to 4095; i 0, imm3 2 and imm8 5 give 517.
      /// </summary>
      private static uint GetImmmediate12(uint uiInstruction, bool bModified)
      {
         uint uiBits127 = GetBits(uiInstruction, 12, 3);
         uint uiBits70 = GetBits(uiInstruction, 0, 8);
         return (GetBit(uiInstruction, 26) << 11) | (uiBits127 << 8) | uiBits70;


      }

      /// <summary>
      /// Joins imm4 (bits 19..16), i (bit 26), imm3 and imm8 as imm4:i:imm3:imm8, a value from 0 to
      /// 65535.
      /// </summary>
      private static uint GetImmmediate16(uint uiInstruction)
      {
         uint uiBits127 = GetBits(uiInstruction, 12, 3);
         uint uiBits70 = GetBits(uiInstruction, 0, 8);
         uint uiBits1916 = GetBits(uiInstruction, 16, 4);
         uint uiBit26 = GetBit(uiInstruction, 26);
         return (uiBits1916 << 12) | (uiBit26 << 11) | (uiBits127 << 8) | uiBits70;
      }

      /// <summary>
      /// Formats the 4-bit field starting at nPosition as R0 to R15. Positions outside 0..31 give
      /// "???". DisassembleInstruction later renames registers 13 to 15.
      /// </summary>
      private static string GetRegister(uint uiInstruction, int nPosition)
      {
         if ((nPosition < 0) || (nPosition > 31))
            return "???";

         uint uiReg = GetBits(uiInstruction, nPosition, 4);
         return String.Format("R{0}", uiReg);
      }

      /// <summary>
      /// Renders an immediate shift as text starting with a comma, ready to follow a register. An
      /// amount of 0 means no shift for LSL (empty string), 32 for LSR and ASR, and RRX for ROR;
      /// type 1 with imm5 0 gives ",LSR #32". Amounts above 31 give "???".
      /// </summary>
      private static string DecodeImmShift(uint uiType, uint uiImm5)
      {
         if (uiImm5 > 31)
            return "???";
         switch (uiType)
         {
            case 0:
               if (uiImm5 == 0)
                  return String.Empty;
               return String.Format(",LSL #{0}", uiImm5);
            case 1:
               if (uiImm5 == 0)
                  uiImm5 = 32;
               return String.Format(",LSR #{0}", uiImm5);
            case 2:
               if (uiImm5 == 0)
                  uiImm5 = 32;
               return String.Format(",ASR #{0}", uiImm5);
            case 3:
               if (uiImm5 == 0)
                  return ",RRX #1";
               return String.Format(",ROR #{0}", uiImm5);
            default:
               return "???";
         }
      }

      /// <summary>
      /// Forwards to BitHelper.GetBits; throughout this class it reads the field of nLength bits
      /// starting at bit nPosition.
      /// </summary>
      private static uint GetBits(uint ui, int nPosition, int nLength)
      {
         return BitHelper.GetBits(ui, nPosition, nLength);
      }

      /// <summary>
      /// Forwards to BitHelper.GetBit; callers compare the result with 0 or 1.
      /// </summary>
      private static uint GetBit(uint ui, int nPosition)
      {
         return BitHelper.GetBit(ui, nPosition);
      }

   }

}
