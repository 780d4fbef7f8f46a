/*
 * Decodes the add/subtract extended-register instructions add, adds, sub and subs, plus the cmn
 * and cmp aliases when Rd is 31. GetExtend turns the 3-bit option field and the 3-bit amount into
 * text such as "uxtb #2" or "lsl". GetSecondSourceRegister names Rm with a w or x prefix chosen by
 * the same option field. DisassembleAddSubExtendedRegister builds both extend strings once, then
 * uses the one made with true in the 32-bit cases and the one made with false in the 64-bit cases.
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        /// <summary>
        /// The flag changes only option values 0b010 and 0b011. With true, 0b010 prints as lsl when
        /// Rd or Rn is 31 and as uxtw otherwise, while 0b011 is always uxtx. With false, 0b010 is
        /// always uxtw, while 0b011 prints as lsl under the same register test and as uxtx
        /// otherwise. The amount from the field read at 10 is appended only when nonzero, so option
        /// 0b000 with amount 2 gives "uxtb #2".
        /// </summary>
        private static string GetExtend(uint uiInstruction, bool b32Bit)
        {
            string sExtendType = "???";

            uint uiExtendValue = GetBits(uiInstruction, 10, 3);


            //c.f. p114
            switch (GetBits(uiInstruction, 13, 3))
            {
                case 0b000:
                    sExtendType = "uxtb";
                    break;
                case 0b001:
                    sExtendType = "uxth";
                    break;
                case 0b010:
                    if (b32Bit)
                    {
                        if (GetRd(uiInstruction) == 31 || GetRn(uiInstruction) == 31)
                        {
                            sExtendType = "lsl";
                        }
                        else
                        {
                            sExtendType = "uxtw";
                        }
                    }
                    else
                    {
                        sExtendType = "uxtw";
                    }
                    break;
                case 0b011:
                    if (b32Bit)
                    {
                        sExtendType = "uxtx";
                    }
                    else if (GetRd(uiInstruction) == 31 || GetRn(uiInstruction) == 31)
                    {
                        sExtendType = "lsl";
                    }
                    else
                    {
                        sExtendType = "uxtx";
                    }
                    break;
                case 0b100:
                    sExtendType = "sxtb";
                    break;
                case 0b101:
                    sExtendType = "sxth";
                    break;
                case 0b110:
                    sExtendType = "sxtw";
                    break;
                case 0b111:
                    sExtendType = "sxtx";
                    break;
            }

            if (uiExtendValue != 0)
            {
                sExtendType += " #" + uiExtendValue.ToString();
            }
            return sExtendType;
        }

        /// <summary>
        /// Option values 0b011 and 0b111 give an x prefix and the other six give w. Register 31
        /// becomes the zero register, so 31 with option 0b011 gives "xzr" and 5 with option 0b010
        /// gives "w5".
        /// </summary>
        private static string GetSecondSourceRegister(uint uiRegNum, uint uiOption)
        {
            string sReg = "???";
            string sBase = "???";
            switch (uiOption)
            {
                case 0b000:
                    sBase = "w";
                    break;
                case 0b001:
                    sBase = "w";
                    break;
                case 0b010:
                    sBase = "w";
                    break;
                case 0b011:
                    sBase = "x";
                    break;
                case 0b100:
                    sBase = "w";
                    break;
                case 0b101:
                    sBase = "w";
                    break;
                case 0b110:
                    sBase = "w";
                    break;
                case 0b111:
                    sBase = "x";
                    break;
            }

            if (uiRegNum == 31)
            {
                sReg = sBase + "zr";
            }
            else
            {
                sReg = sBase + uiRegNum.ToString();
            }

            return sReg;
        }

        private static string DisassembleAddSubExtendedRegister(uint uiInstruction)
        {
            //c.f. p 114
            string sASM = "???";

            uint opc = GetBits(uiInstruction, 29, 3);
            uint shift = GetBits(uiInstruction, 22, 2);


            string sRd = GetRd(uiInstruction, false, false);
            string sRn = GetRn(uiInstruction, false, false);
            string sRm = GetRm(uiInstruction, false, false);

            string sRd64 = GetRd(uiInstruction, true, false);
            string sRn64 = GetRn(uiInstruction, true, false);

            uint uiRd = GetRd(uiInstruction);

            uint option = GetBits(uiInstruction, 13, 3);

            string extSx64 = GetExtend(uiInstruction, true);
            string extSx32 = GetExtend(uiInstruction, false);

            // Shift binds tighter than |, so this is (opc << 2) | shift, where shift is the 2-bit
            // field read at 22 and only zero there reaches a case. Example: field at 29 = 0b111
            // and shift 0 give 0b11100, the 64-bit subs/cmp case.
            uint op = opc << 2 | shift;


            switch (op)
            {
                //32 bit
                case 0b00000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "add", sRd, sRn, sRm, extSx64);
                    break;
                case 0b00100:
                    // Rd 31 drops the destination and shows the flag-setting form as cmn; cmp
                    // plays the same role for subs below.
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cmn", sRn, sRm, extSx64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "adds", sRd, sRn, sRm, extSx64);
                    }
                    break;
                case 0b01000:
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "sub", sRd, sRn, sRm, extSx64);
                    break;
                case 0b01100:
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cmp", sRn, sRm, extSx64);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "subs", sRd, sRn, sRm, extSx64);
                    }
                    break;
                //64 bit
                case 0b10000:
                    string sRegExt = GetSecondSourceRegister(GetRm(uiInstruction), option);
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "add", sRd64, sRn64, sRegExt, extSx32);
                    break;
                case 0b10100:
                    string sReg = GetSecondSourceRegister(GetRm(uiInstruction), option);
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cmn", sRn64, sReg, extSx32);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "adds", sRd64, sRn64, sReg, extSx32);
                    }
                    break;
                case 0b11000:
                    string sReg2 = GetSecondSourceRegister(GetRm(uiInstruction), option);
                    sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "sub", sRd64, sRn64, sReg2, extSx32);
                    break;
                case 0b11100:
                    string sReg3 = GetSecondSourceRegister(GetRm(uiInstruction), option);
                    if (uiRd == 31)
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}", "cmp", sRn64, sReg3, extSx32);
                    }
                    else
                    {
                        sASM = String.Format("{0,-8}{1}, {2}, {3}, {4}", "subs", sRd64, sRn64, sReg3, extSx32);
                    }
                    break;
            }
            return sASM;
        }
    }
}
