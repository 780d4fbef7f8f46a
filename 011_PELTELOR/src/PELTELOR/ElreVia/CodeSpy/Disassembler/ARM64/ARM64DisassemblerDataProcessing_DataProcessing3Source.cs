/*
 * Decodes the three-source multiply group: madd and msub, the widening smaddl, smsubl, umaddl and
 * umsubl, and smulh and umulh. When Ra is 31, the accumulate forms print as mul, mneg, smull,
 * smnegl, umull or umnegl, with Ra dropped.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleDataprocessing3Source(uint uiInstruction)
        {
            string sASM = "???";

            uint f = GetBits(uiInstruction, 29, 3);
            uint o = GetBits(uiInstruction, 21, 3);
            bool b = GetBit(uiInstruction, 15);

            // The key holds the 3-bit field read at 29 in bits 4 to 6, the 3-bit field read at 21
            // in bits 1 to 3, and bit 15 in bit 0. Example: fields 0b100 and 0b101 with bit 15 set
            // give 64 + 10 + 1 = 75 (0b1001011), the umsubl/umnegl case.
            uint op = f << 4;
            op = op | (o << 1);
            if (b) op = op | 0b0001;

            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);
            string sRa = GetRa(uiInstruction, false, false);
            // The raw Ra number is compared with 31 to choose the short alias.
            uint RaReg = GetRa(uiInstruction);


            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);
            string sRm64 = GetRm(uiInstruction, true, false);
            string sRa64 = GetRa(uiInstruction, true, false);


            switch (op)
            {
                // Keys 0 and 1 are the only 32-bit cases, so the widening and high-half forms are
                // matched only with the 64-bit key.
                case 0:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "mul", sRd, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "madd", sRd, sRn, sRm, sRa);
                    }
                    break;
                case 0b00001:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "mneg", sRd, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "msub", sRd, sRn, sRm, sRa);
                    }
                    break;
                case 0b1000000:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "mul", sRd64, sRn64, sRm64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "madd", sRd64, sRn64, sRm64, sRa64);
                    }
                    break;
                case 0b1000001:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "mneg", sRd64, sRn64, sRm64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "msub", sRd64, sRn64, sRm64, sRa64);
                    }
                    break;
                // The widening forms print Rd and Ra with the 64-bit names but Rn and Rm with the
                // 32-bit names, since two 32-bit sources are multiplied into a 64-bit result.
                case 0b1000010:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "smull", sRd64, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "smaddl", sRd64, sRn, sRm, sRa64);
                    }
                    break;
                case 0b1000011:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "smnegl", sRd64, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "smsubl", sRd64, sRn, sRm, sRa64);
                    }
                    break;
                // smulh and umulh have no Ra alias test; they print three 64-bit registers
                // whatever the Ra field holds.
                case 0b1000100:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "smulh", sRd64, sRn64, sRm64);
                    break;
                case 0b1001010:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "umull", sRd64, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "umaddl", sRd64, sRn, sRm, sRa64);
                    }
                    break;
                case 0b1001011:
                    if (RaReg == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "umnegl", sRd64, sRn, sRm);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "umsubl", sRd64, sRn, sRm, sRa64);
                    }
                    break;
                case 0b1001100:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}", "umulh", sRd64, sRn64, sRm64);
                    break;
                // Any key not listed, including any with bit 29 set, keeps "???".
                default:
                    break;

            }


            return sASM;
        }
    }
}
