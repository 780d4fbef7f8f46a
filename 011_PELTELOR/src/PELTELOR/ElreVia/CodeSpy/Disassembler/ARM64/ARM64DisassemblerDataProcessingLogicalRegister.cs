/*
 * Renders the logical shifted-register instructions and, bic, orr, orn, eor, eon, ands and bics as
 * text, along with their mov, mvn and tst aliases. DisassembleLogicalShiftedRegister packs the
 * 3-bit field read at 29 and the N bit into one switch key. It fetches both the 32-bit and 64-bit
 * register names up front and picks one set per case. GetShift supplies the trailing shift suffix
 * and is shared with the add/subtract shifted-register decoder.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleLogicalShiftedRegister(uint uiInstruction)
        {
            string sASM = "???";

            uint opc = GetBits(uiInstruction, 29, 3);
            bool bN = GetBit(uiInstruction, 21);

            // The key is the 3-bit field shifted left once with N in bit 0, giving 0..15. Example:
            // field 0b101 with N clear gives 0b1010, the 64-bit orr/mov case, and field 0b011 with
            // N set gives 0b0111, the 32-bit bics case.
            uint op = (opc << 1);
            if (bN) op |= 0b00001;//set the "N" bit

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm64 = GetRm(uiInstruction, true, false);

            string sRmWithShift = GetRm(uiInstruction, true, true);
            string sRmWithShift32 = GetRm(uiInstruction, false, true);

            // Raw register numbers, not names, are kept for the alias tests below, where 31 in Rn
            // or Rd selects the shorter form.
            uint uiRn = GetRn(uiInstruction);
            uint uiRd = GetRd(uiInstruction);
            // The 6-bit shift amount also gates the mov alias, so an orr with Rn 31 and a nonzero
            // amount keeps its full three-operand form.
            uint uiSHiftValue = GetBits(uiInstruction, 10, 6);

            // Passing true lets shift type 3 print as ror.
            string sShift = GetShift(uiInstruction, true);

            /*
            C6.2.11 (p 453)
            opc N   Function           Immediate
            00       0000 AND--result/Rd in arm asm doc
            00       0001 BIC--result/Rd in arm asm doc
            01       0000 ORR--result/Rd in arm asm doc
            01       0001 ORN--result/Rd in arm asm doc
            10       0000 EOR--result/Rd in arm asm doc
            10       0001 EON--result/Rd in arm asm doc
            11       0000 ANDS(Rd Logical AND (shifted register), setting flags)--result/WZR/XZR in arm asm doc
            11       0001 BICS----result/WZR/XZR in arm asm doc
            */
            switch (op)
            {
                case 0b00000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "and", sRd, sRn, sRm, sShift);
                    break;
                case 0b00001:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "bic", sRd, sRn, sRm, sShift);
                    break;
                case 0b00010:
                    // mov needs both Rn 31 and a zero shift amount; its Rm text comes from GetRm
                    // with its last argument true, not from sRm.
                    if (uiRn == 31 && uiSHiftValue == 0)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "mov", sRd, sRmWithShift32);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "orr", sRd, sRn, sRm, sShift);
                    }
                    break;
                case 0b00011:
                    // mvn tests only Rn, so any shift stays in the output after Rm, for example ",
                    // lsl #3".
                    if (uiRn == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "mvn", sRd, sRm, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "orn", sRd, sRn, sRm, sShift);
                    }
                    break;
                case 0b00100:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "eor", sRd, sRn, sRm, sShift);
                    break;
                case 0b00101:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "eon", sRd, sRn, sRm, sShift);
                    break;
                case 0b00110:
                    // With Rd 31 the flag-setting ands is shown as tst with only Rn, Rm and the
                    // shift.
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "tst", sRn, sRm, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "ands", sRd, sRn, sRm, sShift);
                    }
                    break;
                case 0b00111:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "bics", sRd, sRn, sRm, sShift);
                    break;
                // Cases 0b01000 to 0b01111 repeat the 32-bit table with the 64-bit register names,
                // because key bit 3 carries the top bit of the field read at 29.
                case 0b01000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "and", sRd64, sRn64, sRm64, sShift);
                    break;
                case 0b01001:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "bic", sRd64, sRn64, sRm64, sShift);
                    break;
                case 0b01010:
                    if (uiRn == 31 && uiSHiftValue == 0)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}", "mov", sRd64, sRmWithShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "orr", sRd64, sRn64, sRm64, sShift);
                    }
                    break;
                case 0b01011:
                    if (uiRn == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "mvn", sRd64, sRm64, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "orn", sRd64, sRn64, sRm64, sShift);
                    }
                    break;
                case 0b01100:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "eor", sRd64, sRn64, sRm64, sShift);
                    break;
                case 0b01101:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "eon", sRd64, sRn64, sRm64, sShift);
                    break;
                case 0b01110:
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}{3}", "tst", sRn64, sRm64, sShift);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "ands", sRd64, sRn64, sRm64, sShift);
                    }
                    break;
                case 0b01111:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}{4}", "bics", sRd64, sRn64, sRm64, sShift);
                    break;
            }

            return sASM;
        }

        /// <summary>
        /// Builds the optional shift suffix from the amount in the 6-bit field read at 10 and the
        /// type in the 2-bit field read at 22. A zero amount returns an empty string whatever the
        /// type, so "lsl #0" never appears. Otherwise types 0, 1 and 2 give lsl, lsr and asr with
        /// the amount appended; for example, type 2 with amount 4 gives ", asr #4".
        /// </summary>
        private static string GetShift(uint uiInstruction, bool bWithROR)
        {
            uint uiShiftValue = GetBits(uiInstruction, 10, 6);
            if (uiShiftValue == 0)
            {
                return string.Empty;
            }

            string sShiftType = "???";

            uint uiType = GetBits(uiInstruction, 22, 2);
            if (uiType == 0)
            {
                sShiftType = ", lsl";
            }
            else if (uiType == 0b01)
            {
                sShiftType = ", lsr";
            }
            else if (uiType == 0b10)
            {
                sShiftType = ", asr";
            }
            else if (uiType == 0b11 && bWithROR)
            {
                sShiftType = ", ror";
            }

            sShiftType += " #" + uiShiftValue.ToString();

            return sShiftType;
        }

    }
}
