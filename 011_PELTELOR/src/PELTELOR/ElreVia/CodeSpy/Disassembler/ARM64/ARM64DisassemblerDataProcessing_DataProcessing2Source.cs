/*
 * Decodes the two-source data-processing instructions: udiv and sdiv, the register-amount shifts
 * lsl, lsr, asr and ror, and the crc32 and crc32c checksums. The key puts the top bit at bit 7,
 * bit 29 at bit 6, and the 6-bit opcode read at 10 in bits 0 to 5. No listed case has key bit 6
 * set, so bit 29 set yields "???".
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleDataprocessing2Source(uint uiInstruction)
        {
            string sASM = "???";

            bool b64Bit = GetBit(uiInstruction, 31);
            bool s29IsOne = GetBit(uiInstruction, 29);
            uint opcode2 = GetBits(uiInstruction, 10, 6);

            // Example: top bit clear with opcode 0b000011 gives 0b000011, printed as sdiv with the
            // 32-bit names. Top bit set with opcode 0b001000 gives 0b10001000, printed as lsl with
            // the 64-bit names.
            uint op = 0;
            if (b64Bit) op = 0b10000000;
            if (s29IsOne) op = op | 0b01000000;
            op = op | opcode2;

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            switch (op)
            {
                case 0b000010:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "udiv", sRd, sRn, sRm);
                    break;
                case 0b000011:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "sdiv", sRd, sRn, sRm);
                    break;
                case 0b001000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "lsl", sRd, sRn, sRm);
                    break;
                case 0b001001:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "lsr", sRd, sRn, sRm);
                    break;
                case 0b001010:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "asr", sRd, sRn, sRm);
                    break;
                case 0b001011:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "ror", sRd, sRn, sRm);
                    break;
                // Opcodes 0b010000 to 0b010010 are the crc32 byte, halfword and word sizes, and
                // 0b010100 to 0b010110 are the crc32c ones; they match only with the top bit
                // clear.
                case 0b010000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32b", sRd, sRn, sRm);
                    break;
                case 0b010001:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32h", sRd, sRn, sRm);
                    break;
                case 0b010010:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32w", sRd, sRn, sRm);
                    break;
                case 0b010100:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32cb", sRd, sRn, sRm);
                    break;
                case 0b010101:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32ch", sRd, sRn, sRm);
                    break;
                case 0b010110:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32cw", sRd, sRn, sRm);
                    break;

                //64 bit
                case 0b10000010:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "udiv", sRd64, sRn64, sRm64);
                    break;
                case 0b10000011:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "sdiv", sRd64, sRn64, sRm64);
                    break;
                case 0b10001000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "lsl", sRd64, sRn64, sRm64);
                    break;
                case 0b10001001:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "lsr", sRd64, sRn64, sRm64);
                    break;
                case 0b10001010:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "asr", sRd64, sRn64, sRm64);
                    break;
                case 0b10001011:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "ror", sRd64, sRn64, sRm64);
                    break;
                //64 bit
                case 0b10010011:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32x", sRd, sRn, sRm);
                    break;
                case 0b10010111:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "crc32cx", sRd, sRn, sRm);
                    break;
            }


            return sASM;
        }
    }
}
