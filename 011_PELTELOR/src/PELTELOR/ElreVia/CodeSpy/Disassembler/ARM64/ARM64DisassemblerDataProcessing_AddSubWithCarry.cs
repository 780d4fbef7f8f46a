/*
 * Decodes the add/subtract-with-carry instructions adc, adcs, sbc and sbcs, and shows sbc and sbcs
 * as ngc and ngcs when Rn is register 31. The switch key joins the 3-bit field read at 29 with the
 * 6-bit field read at 10. As a result, the table below matches only when that 6-bit field is zero,
 * and any other value leaves "???".
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {

        private static string DisassembleAddSubWithCarry(uint uiInstruction)
        {
            string sASM = "???";

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            // The raw Rn number is used only for the ngc/ngcs alias test.
            uint RnReg = GetRn(uiInstruction);

            //sf   op   S   (C6.2.6) Sub opcode   Function   Condition for     Alias    Specialized         Alias condition
            //0        00 op=0-->Addition
            //0        01 op=1-->Subtraction
            //0    0   1                            Sets the flags
            //   0     0                            does not set the flags
            //1       00
            //1       01
            //1       1

            uint opc = GetBits(uiInstruction, 29, 3);
            uint imm = GetBits(uiInstruction, 10, 6);

            // The 3-bit field goes above the six low bits. Example: field 0b110 with a zero 6-bit
            // field gives 0b110000000, the 64-bit sbc case, which prints ngc when Rn is 31 and sbc
            // otherwise.
            uint op = opc << 6;
            op = op | imm;

            switch (op)
            {
                case 0:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "adc", sRd, sRn, sRm);
                    break;
                case 0b01000000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "adcs", sRd, sRn, sRm);
                    break;
                case 0b10000000:
                    // With Rn 31 the first source is dropped, leaving only Rd and Rm.
                    if (RnReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "ngc", sRd, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "sbc", sRd, sRn, sRm);
                    }
                    break;
                case 0b11000000:
                    if (RnReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "ngcs", sRd, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "sbcs", sRd, sRn, sRm);
                    }
                    break;
                //64 bit
                case 0b100000000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "adc", sRd64, sRn64, sRm64);
                    break;
                case 0b101000000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "adcs", sRd64, sRn64, sRm64);
                    break;
                case 0b110000000:
                    if (RnReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "ngc", sRd64, sRm64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "sbc", sRd64, sRn64, sRm64);
                    }
                    break;
                case 0b111000000:
                    if (RnReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "ngcs", sRd64, sRm64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "sbcs", sRd64, sRn64, sRm64);
                    }
                    break;
            }

            return sASM;
        }

    }
}
