/*
 * Decodes the one-source data-processing instructions rbit, rev16, rev, rev32, clz and cls. The
 * key places the top bit at bit 12 (0x1000), bit 29 at bit 11, the 5-bit field read at 16 in bits
 * 6 to 10, and the 6-bit field read at 10 in bits 0 to 5. A case therefore matches only when bit
 * 29 and that 5-bit field are zero.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleDataprocessing1Source(uint uiInstruction)
        {
            string sASM = "???";

            bool b64Bit = GetBit(uiInstruction, 31);
            bool s29IsOne = GetBit(uiInstruction, 29);
            uint opcode2 = GetBits(uiInstruction, 16, 5);
            uint opcode = GetBits(uiInstruction, 10, 6);

            uint op = 0;
            if (b64Bit) op = 0x1000;
            if (s29IsOne) op = op | 0b100000000000;
            op = op | (opcode2 << 6);
            op = op | opcode;

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);


            switch (op)
            {
                // Opcode 2 is rev in the 32-bit form but rev32 in the 64-bit form, where rev moves
                // to opcode 3; other opcodes leave "???". Example: top bit set with opcode 3 gives
                // 0x1003, printed as rev with the 64-bit names.
                case 0b0000000000000:
                    sASM = String.Format("{0,-8}{1}, {2}", "rbit", sRd, sRn);
                    break;
                case 0b0000000000001:
                    sASM = String.Format("{0,-8}{1}, {2}", "rev16", sRd, sRn);
                    break;
                case 0b0000000000010:
                    sASM = String.Format("{0,-8}{1}, {2}", "rev", sRd, sRn);
                    break;
                case 0b0000000000100:
                    sASM = String.Format("{0,-8}{1}, {2}", "clz", sRd, sRn);
                    break;
                case 0b0000000000101:
                    sASM = String.Format("{0,-8}{1}, {2}", "cls", sRd, sRn);
                    break;
                //64 bit
                case 0b1000000000000:
                    sASM = String.Format("{0,-8}{1}, {2}", "rbit", sRd64, sRn64);
                    break;
                case 0b1000000000001:
                    sASM = String.Format("{0,-8}{1}, {2}", "rev16", sRd64, sRn64);
                    break;
                case 0b1000000000010:
                    sASM = String.Format("{0,-8}{1}, {2}", "rev32", sRd64, sRn64);
                    break;
                case 0b1000000000011:
                    sASM = String.Format("{0,-8}{1}, {2}", "rev", sRd64, sRn64);
                    break;
                case 0b1000000000100:
                    sASM = String.Format("{0,-8}{1}, {2}", "clz", sRd64, sRn64);
                    break;
                case 0b1000000000101:
                    sASM = String.Format("{0,-8}{1}, {2}", "cls", sRd64, sRn64);
                    break;
            }

            return sASM;
        }
    }
}
