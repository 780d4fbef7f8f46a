/*
 * Decodes the conditional compare instructions ccmn and ccmp in register and immediate form. Each
 * method builds a key from the 3-bit field read at 29, shifted left by two, with two flag bits
 * below it. It prints Rn and the second operand, then the GetCondition strings read at bit 0 and
 * bit 12, the first of them prefixed with "#".
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {

        private static string DisassembleConditionalCompareRegister(uint uiInstruction)
        {
            string sASM = "???";

            string sCond = GetCondition(uiInstruction, 0, false);
            string sCondInv = GetCondition(uiInstruction, 12, false);

            string sRn = GetRn(uiInstruction, false, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm = GetRm(uiInstruction, false, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            uint opc = GetBits(uiInstruction, 29, 3);
            bool o2 = GetBit(uiInstruction, 10);
            bool o0 = GetBit(uiInstruction, 4);

            // Only keys with both low bits clear match a case. Example: field 0b011 gives 0b01100,
            // the 32-bit ccmp, and field 0b101 gives 0b10100, the 64-bit ccmn.
            uint op = opc << 2;
            if (o2) op = op | 0b10;
            if (o2) op = op | 0b01;

            switch (op)
            {
                case 0b00100:
                    sASM = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "ccmn", sRn, sRm, sCond, sCondInv);
                    break;
                case 0b01100:
                    sASM = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "ccmp", sRn, sRm, sCond, sCondInv);
                    break;
                //64 bit
                case 0b10100:
                    sASM = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "ccmn", sRn64, sRm64, sCond, sCondInv);
                    break;
                case 0b11100:
                    sASM = String.Format("{0,-8}{1}, {2}, #{3}, {4}", "ccmp", sRn64, sRm64, sCond, sCondInv);
                    break;
            }

            return sASM;
        }

        private static string DisassembleConditionalCompareImmediate(uint uiInstruction)
        {
            string sASM = "???";

            string Rn;
            string Rn64;

            Rn = GetRn(uiInstruction, false, false);
            Rn64 = GetRn(uiInstruction, true, false);

            // The 5-bit immediate read at 16 takes the place of Rm and is printed as a decimal
            // number after "#".
            uint uiIimm5 = GetBits(uiInstruction, 16, 5);

            string sCond = GetCondition(uiInstruction, 0, false);
            string sCondInv = GetCondition(uiInstruction, 12, false);



            uint opc = GetBits(uiInstruction, 29, 3);
            bool o2 = GetBit(uiInstruction, 10);
            bool o0 = GetBit(uiInstruction, 4);

            uint op = opc << 2;
            if (o2) op = op | 0b10;
            // Bit 10 sets key bit 1 and bit 4 sets key bit 0, so either bit set leaves "???".
            if (o0) op = op | 0b01;

            switch (op)
            {
                case 0b00100:
                    sASM = String.Format("{0,-8}{1}, #{2}, #{3}, {4}", "ccmn", Rn, uiIimm5, sCond, sCondInv);
                    break;
                case 0b01100:
                    sASM = String.Format("{0,-8}{1}, #{2}, #{3}, {4}", "ccmp", Rn, uiIimm5, sCond, sCondInv);
                    break;
                //64 bit
                case 0b10100:
                    sASM = String.Format("{0,-8}{1}, #{2}, #{3}, {4}", "ccmn", Rn64, uiIimm5, sCond, sCondInv);
                    break;
                case 0b11100:
                    sASM = String.Format("{0,-8}{1}, #{2}, #{3}, {4}", "ccmp", Rn64, uiIimm5, sCond, sCondInv);
                    break;
            }

            return sASM;
        }
    }
}
