/*
 * Decodes the conditional select group csel, csinc, csinv and csneg, and prints the aliases cinc,
 * cset, cinv, csetm and cneg when Rn equals Rm. The key is the 3-bit field read at 29 shifted left
 * by two, joined with the 2-bit field read at 10. Keys below 0b10000 use the 32-bit names and the
 * rest use the 64-bit ones. The condition text comes from GetCondition at bit 12.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleConditionalSelect(uint uiInstruction)
        {
            string sASM = "???";

            string sCond = GetCondition(uiInstruction, 12, true);

            string sRd = GetRd(uiInstruction, false, false);
            string sRd64 = GetRd(uiInstruction, true, false);

            string sRn = GetRn(uiInstruction, false, false);
            string sRn64 = GetRn(uiInstruction, true, false);

            string sRm = GetRm(uiInstruction, false, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            uint f, b;
            f = GetBits(uiInstruction, 29, 3);
            b = GetBits(uiInstruction, 10, 2);

            // Example: field 0b100 with 2-bit field 0b01 gives 0b10001, the 64-bit csinc group. No
            // case has key bit 2 set, so the bit at 29 must be clear for a match.
            uint op = (f << 2 | b);
            uint Rn_v = GetRn(uiInstruction);
            uint Rm_v = GetRm(uiInstruction);
            // Only the upper three bits of the 4-bit condition field are kept. A value of 0b111
            // means condition code 14 or 15; for those codes no alias is used and the full form is
            // printed.
            uint uiCond = GetBits(uiInstruction, 13, 3);

            switch (op)
            {
                case 0b00000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csel", sRd, sRn, sRm, sCond);
                    break;
                case 0b00001:
                    // Rn equal to Rm and not 31 gives cinc with one source, while both being 31
                    // gives cset with only Rd. For example, Rn = Rm = 31 with condition field 0
                    // prints cset.
                    if (Rn_v == Rm_v && Rn_v != 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cinc", sRd, sRn, sCond);
                    }
                    else if (Rn_v == Rm_v && Rn_v == 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "cset", sRd, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csinc", sRd, sRn, sRm, sCond);
                    }
                    break;
                case 0b01000:
                    if (Rn_v == Rm_v && Rn_v != 31 && uiCond != 0b111)
                    {
                        //recalculate with inverted condition
                        sCond = GetCondition(uiInstruction, 12, true);
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cinv", sRd, sRn, sCond);
                    }
                    else if (Rn_v == Rm_v && Rn_v == 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "csetm", sRd, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csinv", sRd, sRn, sRm, sCond);
                    }
                    break;
                case 0b01001:
                    // cneg needs only Rn equal to Rm and a condition below 14; register 31 gets no
                    // separate form here.
                    if (Rn_v == Rm_v && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cneg", sRd, sRn, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csneg", sRd, sRn, sRm, sCond);
                    }
                    break;
                //64 bit
                case 0b10000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csel", sRd64, sRn64, sRm64, sCond);
                    break;
                case 0b10001:
                    if (Rn_v == Rm_v && Rn_v != 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cinc", sRd64, sRn64, sCond);
                    }
                    else if (Rn_v == Rm_v && Rn_v == 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "cset", sRd64, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csinc", sRd64, sRn64, sRm64, sCond);
                    }
                    break;
                case 0b11000:
                    if (Rn_v == Rm_v && Rn_v != 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cinv", sRd64, sRn64, sCond);
                    }
                    else if (Rn_v == Rm_v && Rn_v == 31 && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "csetm", sRd64, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csinv", sRd64, sRn64, sRm64, sCond);
                    }
                    break;
                case 0b11001:
                    if (Rn_v == Rm_v && uiCond != 0b111)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cneg", sRd64, sRn64, sCond);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "csneg", sRd64, sRn64, sRm64, sCond);
                    }
                    break;
            }

            return sASM;
        }
    }
}
