/*
 * Decodes add, adds, sub and subs with a shifted second register, switching directly on the 3-bit
 * field read at 29. Values 0 to 3 use the 32-bit names and 4 to 7 the 64-bit ones. Flag-setting
 * forms with Rd 31 print as cmn or cmp, and subs with Rn 31 prints as negs. GetShift supplies the
 * shift suffix.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleAddSubShiftedRegister(uint uiInstruction)
        {
            string sASM = "???";

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            // Raw register numbers for the alias tests; 31 in Rd selects cmn or cmp, and 31 in Rn
            // selects negs.
            uint RdRrn = GetRd(uiInstruction);
            uint RnReg = GetRn(uiInstruction);

            // Passing false keeps shift type 3 from being printed as ror; a zero amount still
            // gives an empty suffix.
            string sShift = GetShift(uiInstruction, false);
            switch (GetBits(uiInstruction, 29, 3))
            {
                case 0:
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "add", sRd, sRn, sRm, sShift);
                        break;
                    }
                case 1:
                    {
                        if (RdRrn == 31)
                        {
                            sASM = String.Format("{0,-8}{1}, {2}{3}", "cmn", sRn, sRm, sShift);
                        }
                        else
                        {
                            sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "adds", sRd, sRn, sRm, sShift);
                        }

                        break;
                    }
                case 2:
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "sub", sRd, sRn, sRm, sShift);
                        break;
                    }
                case 3:
                    // The Rd test comes first, so when Rd and Rn are both 31 the result is cmp,
                    // not negs.
                    if (RdRrn == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "cmp", sRn, sRm, sShift);
                    }
                    else if (RnReg == 31)
                    {
                        // negs drops the Rn operand and keeps Rd, Rm and the shift suffix.
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "negs", sRd, sRm, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "subs", sRd, sRn, sRm, sShift);
                    }
                    break;
                // Example: top bit set with the other two bits clear gives 4, the 64-bit add.
                case 4:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "add", sRd64, sRn64, sRm64, sShift);
                    break;
                case 5:
                    if (RdRrn == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "cmn", sRn64, sRm64, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "adds", sRd64, sRn64, sRm64, sShift);
                    }
                    break;
                case 6:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "sub", sRd64, sRn64, sRm64, sShift);
                    break;
                case 7:
                    if (RdRrn == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "cmp", sRn64, sRm64, sShift);
                    }
                    else if (RnReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "negs", sRd64, sRm64, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "subs", sRd64, sRn64, sRm64, sShift);
                    }
                    break;
            }

            return sASM;
        }
    }
}
