/*
 * Turns a 32-bit ARM64 Advanced SIMD instruction word into assembly text for two encoding groups:
 * the two-register miscellaneous operations and the across-lanes reductions. Both private static
 * helpers of the partial ARM64Disassembler class read the same fields: Q (bit 30), U (bit 29),
 * size (bits 22–23) and a 5-bit opcode (bits 12–16). Each folds U into the opcode so that one
 * switch covers both the U=0 and the U=1 variants. Each case checks which size/Q combinations it
 * accepts, then formats the mnemonic, Rd and Rn with arrangement text from the shared GetT, GetTa
 * and GetTb helpers. Any combination a switch does not accept yields the placeholder "???".
 */
using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Decodes the two-register miscellaneous group. The switch key is the 5-bit opcode with U
        /// placed at bit 7, so U=0 forms fall in 0–31 and U=1 forms in 128–159. Each case then
        /// narrows by size and Q before formatting. Integer forms use strT, widening and narrowing
        /// forms pair strTa with strTb, and floating-point forms use strTfp, which depends only on
        /// Q and the low size bit.
        /// </summary>
        private static string DisassembleAdvSIMDTwoRegMisc(UInt32 uiInstruction)
        {
            // Returned unchanged for every opcode without a case, for the empty cases, and
            // whenever a case's size/Q test fails.
            string strDisasm = "???";

            // Q picks the arrangement in GetT and GetTb. In the narrowing and widening cases
            // below, it also selects the mnemonic ending in "2".
            bool bQ = (ARM64Disassembler.GetBit(uiInstruction, 30));
            bool bU = (ARM64Disassembler.GetBit(uiInstruction, 29));
            // Two-bit size field. Several cases test only its high bit (size & 2) to choose
            // between two mnemonics that share an opcode, and leave the low bit to choose
            // precision.
            UInt32 uiSize = ARM64Disassembler.GetBits(uiInstruction, 22, 2);
            // Bits 5 and 6 of the key stay zero, so U=1 adds exactly 128. Example: U=1 with bits
            // 16–12 equal to 00101 gives 5 | 128 = 133, the NOT case; U=0 with 01011 gives 11, the
            // ABS case.
            UInt32 uiOpcode = ARM64Disassembler.GetBits(uiInstruction, 12, 5) | (UInt32)((bU ? 1 : 0) << 7);

            // Same-width arrangement used by the integer cases; GetT takes Q and the full size
            // field.
            string strT = GetT(bQ, uiSize);
            // GetTa depends only on size, while GetTb also uses Q. The pairwise-long, SHLL and
            // FCVTL cases put Ta on Rd and Tb on Rn, and the narrowing cases use the reverse
            // order.
            string strTa = GetTa(uiSize);
            string strTb = GetTb(bQ, uiSize);
            // Maps the low size bit to 2 or 3 before calling GetT, so the floating-point cases
            // share the lookup used for 32- and 64-bit integer lanes. Example: size 3 gives (3 &
            // 1) + 2 = 3, and size 2 gives 2, exactly as sizes 1 and 0 do.
            string strTfp = GetT(bQ, (uiSize & 1) + 2);

            // Both register numbers go to GetFPURegName with FPUSize.None, and every format string
            // then adds the arrangement after a dot.
            UInt32 uiRn = ARM64Disassembler.GetRn(uiInstruction);
            UInt32 uiRd = ARM64Disassembler.GetRd(uiInstruction);

            switch (uiOpcode)
            {
                // Each format string left-aligns the mnemonic in an 8-character column via {0,-8},
                // then prints Rd and Rn with their arrangements. REV64 accepts sizes 0–2 only.
                case 0:
                    // REV64
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "rev64",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // REV16 prints only for size 0; any other size leaves "???".
                case 1:
                    // REV16
                    if (uiSize == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "rev16",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // Pairwise long add puts Ta on the destination and Tb on the source, the reverse
                // of the narrowing cases 18, 20 and 146.
                case 2:
                    // SADDLP
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "saddlp",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb);
                    break;
                // Size 3 is accepted here only when Q is set, so size 3 with Q clear stays "???".
                // The same (size != 3 || Q) test guards SQABS, the integer compares with zero,
                // ABS, and their U=1 counterparts.
                case 3:
                    // SUQADD
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "suqadd",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // CLS rejects size 3 whatever Q is.
                case 4:
                    // CLS
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "cls",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // CNT prints only for size 0.
                case 5:
                    // CNT
                    if (uiSize == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "cnt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // Accumulating counterpart of case 2, with the same Ta/Tb operand order.
                case 6:
                    // SADALP
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "sadalp",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb);
                    break;
                case 7:
                    // SQABS
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "sqabs",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // The integer compare-with-zero cases append a literal "#0" as a third operand.
                // CMGT, CMEQ and CMLT differ only in mnemonic.
                case 8:
                    // CMGT (zero)
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "cmgt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                case 9:
                    // CMEQ (zero)
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "cmeq",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                case 10:
                    // CMLT (zero)
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "cmlt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // ABS uses the plain two-operand layout with the same size/Q rule as the compares
                // above.
                case 11:
                    // ABS
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "abs",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // Narrowing case: Rd takes Tb, which follows Q, and Rn takes Ta, which follows
                // size alone.
                case 18:
                    // XTN, XTN2
                    if (uiSize != 3)
                    {
                        // Q set selects the "2" mnemonic; the operands are formatted the same way
                        // either way.
                        String s = bQ ? "xtn2" : "xtn";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                // Signed saturating narrow, with the same layout and Q rule as XTN.
                case 20:
                    // SQXTN, SQXTN2
                    if (uiSize != 3)
                    {
                        String s = bQ ? "sqxtn2" : "sqxtn";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                // Only sizes 0 and 1 pass (high bit clear). The full size value still reaches
                // strTb and strTa, so the low bit changes the printed arrangements.
                case 22:
                    // FCVTN
                    if ((uiSize & 2) == 0)
                    {
                        // Widening direction: Ta is on Rd and Tb on Rn, and Q set prints fcvtl2.
                        String s = bQ ? "fcvtn2" : "fcvtn";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                case 23:
                    // FCVTL
                    if ((uiSize & 2) == 0)
                    {
                        String s = bQ ? "fcvtl2" : "fcvtl";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb);
                    }
                    break;
                // The high size bit chooses between the two mnemonics sharing this opcode, and the
                // low bit chooses precision through strTfp. Example: size 3 has bit 1 set, so it
                // prints frintp with GetT(bQ, 3); size 0 prints frintn with GetT(bQ, 2).
                case 24:
                    // FRINTN, FRINTP
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "frintn",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "frintp",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // Same split as case 24: high size bit clear gives frintm, set gives frintz.
                case 25:
                    // FRINTM, FRINTZ
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "frintm",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "frintz",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // Same split: fcvtns when the high size bit is clear, fcvtps when it is set.
                case 26:
                    // FCVTNS, FCVTPS
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fcvtns",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fcvtps",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // Same split: fcvtms when the high size bit is clear, fcvtzs when it is set.
                case 27:
                    // FCVTMS, FCVTZS
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fcvtms",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fcvtzs",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // High size bit clear gives fcvtas with strTfp. When it is set, urecpe prints with
                // an arrangement taken only from Q, so sizes 2 and 3 both produce 4S or 2S.
                case 28:
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fcvtas",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                    {
                        string sT = bQ ? "4S" : "2S";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "urecpe",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), sT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), sT);

                    }
                    break;
                // High size bit clear prints scvtf, set prints frecpe, and both use strTfp.
                case 29:
                    if ((uiSize & 2) == 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "scvtf",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    else
                    {
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "frecpe",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // The U=0 floating-point compares with zero and FABS print only when the high size
                // bit is set; sizes 0 and 1 return "???".
                case 12:
                    // FCMGT (zero)
                    if ((uiSize & 2) != 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "fcmgt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // FCMEQ against zero, with the same high-bit test as case 12.
                case 13:
                    if ((uiSize & 2) != 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "fcmeq",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                case 14:
                    if ((uiSize & 2) != 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "fcmlt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // FABS follows the same high-bit rule but has no immediate operand.
                case 15:
                    if ((uiSize & 2) != 0)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fabs",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                // REV32 rejects only size 3; sizes 0, 1 and 2 all print.
                case 128:
                    // REV32
                    if (uiSize <= 2)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "rev32",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // U=1 counterpart of case 2 (130 = 2 + 128), with the same Ta/Tb order.
                case 130:
                    // UADDLP
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "uaddlp",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb);
                    break;
                // USQADD uses the same rule as SUQADD: size 3 requires Q.
                case 131:
                    // USQADD
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                           "usqadd",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // CLZ, like CLS, rejects size 3 whatever Q is.
                case 132:
                    // CLZ
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "clz",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // Shared by NOT (high size bit clear) and frsqrte (high size bit set). Only size 0
                // prints not, with an arrangement picked from Q alone. Sizes 1 and 2 return "???",
                // and size 3 is the only upper value that prints.
                case 133:
                    if ((uiSize & 2) == 0)
                    {
                        //NOT
                        if (uiSize == 0)
                        {
                            string sT = bQ ? "16B" : "8B";
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "not",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), sT,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), sT);
                        }
                    }
                    else
                    {
                        // Keeps only the low bit for the test below. The change to uiSize stays
                        // within this case, which breaks right after.
                        uiSize &= 1;
                        if (uiSize == 1)
                        {
                            string sT = bQ ? "16B" : "8B";
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "frsqrte",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), sT,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), sT);
                        }
                    }
                    break;
                // U=1 accumulating pairwise long, with the same Ta/Tb order as UADDLP.
                case 134:
                    // UADALP
                    if (uiSize != 3)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "uadalp",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb);
                    break;
                // SQNEG uses the rule that size 3 requires Q.
                case 135:
                    // SQNEG
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                           "sqneg",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // The U=1 compares with zero, CMGE and CMLE, print "#0" like the U=0 compares.
                case 136:
                    // CMGE (zero)
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "cmge",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                case 137:
                    // CMLE (zero)
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0",
                            "cmle",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // Empty cases such as this one, 142, 144, 145, 149 and 151 leave the "???" result.
                case 138:
                    break;
                // NEG uses the same size/Q rule as ABS.
                case 139:
                    // NEG
                    if ((uiSize != 3) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "neg",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strT,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strT);
                    break;
                // FCMGE and FCMLE against zero print "#0.0" as the immediate, whereas cases 12–14
                // print "#0".
                case 140:
                    // FCMGE (zero)
                    if ((uiSize & 2) != 1 || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0.0",
                            "fcmge",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                        break;
                case 141:
                    // FCMLE (zero)
                    if (((uiSize & 2) != 1) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #0.0",
                            "fcmle",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
                case 142:
                    break;
                case 143:
                    // FNEG
                    uiSize &= 2;
                    if ((uiSize != 1) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fneg",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                   break;
                case 144:
                    break;
                case 145:
                    break;
                // Signed-to-unsigned saturating narrow; its operand order matches XTN, with Tb on
                // Rd and Ta on Rn.
                case 146:
                    // SQXTUN, SQXTUN2
                    if (uiSize != 3)
                    {
                        String s = bQ ? "sqxtun2" : "sqxtun";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                // Widening shift: Ta goes on Rd and Tb on Rn, and the shift amount is printed as a
                // trailing immediate.
                case 147:
                    // SHLL, SHLL2
                    if (uiSize != 3)
                    {
                        String s = bQ ? "shll2" : "shll";
                        String strShift = null;
                        // The shift text follows size: size 0 gives 8, size 1 gives 16 and size 2
                        // gives 32. The default keeps "???" as the shift text.
                        switch (uiSize)
                        {
                            case 2:
                                strShift = "32";
                                break;
                            case 1:
                                strShift = "16";
                                break;
                            case 0:
                                strShift = "8";
                                break;
                            default:
                                strShift = "???";
                                break;
                        }
                        // Example: size 1 with Q set prints shll2 with Ta, Tb and #16.
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}, #{5}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTa,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTb,
                            strShift);
                    }
                    break;
                // Unsigned saturating narrow, with the same layout and Q rule as SQXTN.
                case 148:
                    // UQXTN, UQXTN2
                    if (uiSize != 3)
                    {
                        String s = bQ ? "uqxtn2" : "uqxtn";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                case 149:
                    break;
                // Unlike the other narrowing cases, this one rejects size 0 instead of size 3; Q
                // still picks the "2" mnemonic.
                case 150:
                    // FCTXN, FCTXN2
                    if (uiSize != 0)
                    {
                        String s = bQ ? "fctxn2" : "fctxn";
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}", s,
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTb,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTa);
                    }
                    break;
                case 151:
                    break;
                // Prints only when the high size bit is clear. Size 1 additionally needs Q, while
                // size 0 prints for either Q.
                case 152:
                    // FRINTA
                    if ((uiSize & 2) == 0)
                    {
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "frinta",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // High size bit clear prints frintx and set prints frinti. Within each half, a set
                // low size bit requires Q.
                case 153:
                    if ((uiSize & 2) == 0)
                    {
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "frintx",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    else
                    {
                        // Keeps only the low bit, so size 3 becomes 1 and needs Q, while size 2
                        // becomes 0 and always prints. Example: size 3 with Q clear leaves "???".
                        uiSize &= 1;
                        if (uiSize != 1 || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "frinti",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // fcvtnu or fcvtpu, with the same per-half low-bit/Q rule as case 153.
                case 154:
                    if ((uiSize & 2) == 0)
                    {
                        if (uiSize != 1 || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                    "fcvtnu",
                                    ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                    ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    else
                    {
                        uiSize &= 1;
                        if (uiSize != 1 || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                    "fcvtpu",
                                    ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                    ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // fcvtmu or fcvtzu, with the same per-half low-bit/Q rule as case 153.
                case 155:
                    if ((uiSize & 2) == 0)
                    {
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                    "fcvtmu",
                                    ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                    ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    else
                    {
                        uiSize &= 1;
                        if ((uiSize != 1) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "fcvtzu",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // High size bit clear gives fcvtau. When it is set, ursqrte prints only for size 2
                // and takes 4S or 2S from Q, so size 3 returns "???".
                case 156:
                    if ((uiSize & 2) == 0)
                    {
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "fcvtau",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    else
                    {
                        uiSize &= 1;
                        string sT = bQ ? "4S" : "2S";
                        if (uiSize != 1)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "ursqrte",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), sT,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), sT);
                    }
                    break;
                // ucvtf or frsqrte, with the same per-half low-bit/Q rule as case 153.
                case 157:
                    if ((uiSize & 2) == 0)
                    {
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "ucvtf",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    else
                    {
                        uiSize &= 1;
                        if ((uiSize != 1) || bQ)
                            strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                                "frsqrte",
                                ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    }
                    break;
                // FSQRT prints with strTfp, so its arrangement depends only on Q and the low size
                // bit.
                case 159:
                    // FSQRT
                    uiSize &= 2;
                    if ((uiSize != 1) || bQ)
                        strDisasm = String.Format("{0,-8}{1}.{2}, {3}.{4}",
                            "fsqrt",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.None), strTfp,
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), strTfp);
                    break;
            }

            // Opcodes with no case, such as 158, and rejected size/Q combinations reach this point
            // with "???".
            return strDisasm;
        }

        /// <summary>
        /// Decodes the across-lanes reductions, which print a scalar destination and a vector
        /// source. The switch key is the 5-bit opcode with U placed at bit 5, so each U=1 case is
        /// 32 above its U=0 partner; for example, SADDLV is 3 and UADDLV is 35. The destination
        /// width comes from fsWide or fsElement, or is fixed at H for the half-precision cases.
        /// </summary>
        private static string DisassembleAdvSIMDAcrossLanes(UInt32 uiInstruction)
        {
            // Returned when no case matches or a case's size/Q test fails.
            string strDisasm = "???";

            bool bQ = ARM64Disassembler.GetBit(uiInstruction, 30);
            bool bU = ARM64Disassembler.GetBit(uiInstruction, 29);
            UInt32 uiSize = ARM64Disassembler.GetBits(uiInstruction, 22, 2);

            // Scalar width one step wider than the lane, read by the long sums and the U=1
            // floating-point cases. Size 0 gives H, 1 gives S, 2 gives D, and 3 gives
            // FPUSize.None.
            FPUSize fsWide;
            switch (uiSize)
            {
                case 2:
                    fsWide = FPUSize.D;
                    break;
                case 1:
                    fsWide = FPUSize.S;
                    break;
                case 0:
                    fsWide = FPUSize.H;
                    break;
                default:
                    fsWide = FPUSize.None;
                    break;
            }

            // Scalar width equal to the lane width, used by the max, min and plain add reductions.
            // Size 0 gives B, 1 gives H, 2 gives S, and 3 gives FPUSize.None.
            FPUSize fsElement;
            switch (uiSize)
            {
                case 2:
                    fsElement = FPUSize.S;
                    break;
                case 1:
                    fsElement = FPUSize.H;
                    break;
                case 0:
                    fsElement = FPUSize.B;
                    break;
                default:
                    fsElement = FPUSize.None;
                    break;
            }

            UInt32 uiOpcode = ARM64Disassembler.GetBits(uiInstruction, 12, 5);
            UInt32 uiRn = ARM64Disassembler.GetRn(uiInstruction);
            UInt32 uiRd = ARM64Disassembler.GetRd(uiInstruction);

            // Example: U=1 with opcode 01010 gives 32 | 10 = 42, UMAXV; U=0 with 11011 gives 27,
            // ADDV.
            switch ((UInt32)((bU ? 1 : 0) << 5) | uiOpcode)
            {
                // Accepts sizes 0–2, but size 2 also needs Q, so size 2 with Q clear (two 32-bit
                // lanes) stays "???". The destination is the wider fsWide scalar.
                case 3:
                    // SADDLV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "saddlv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                // SMAXV, and the SMINV, ADDV, UMAXV and UMINV cases below, apply the same size/Q
                // rule but write a scalar one lane wide. Example: size 0 with Q set prints smaxv
                // with a B-sized register and GetT(bQ, 0).
                case 10:
                    // SMAXV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "smaxv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsElement),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                case 26:
                    // SMINV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "sminv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsElement),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                case 27:
                    // ADDV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "addv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsElement),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                // U=0 half-precision forms: size 0 prints the max mnemonic and size 2 the min.
                // Both use an H destination and the size-1 arrangement from GetT(bQ, 1), while
                // sizes 1 and 3 give "???".
                case 12:
                    // FMAXNMV, FMINNMV (half precision)
                    if (uiSize == 0)
                        strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                            "fmaxnmv",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.H),
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, 1));
                    else if (uiSize == 2)
                        strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                            "fminnmv",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.H),
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, 1));
                    break;
                // Same size mapping as case 12, printing fmaxv for size 0 and fminv for size 2.
                case 15:
                    // FMAXV, FMINV (half precision)
                    if (uiSize == 0)
                        strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                            "fmaxv",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.H),
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, 1));
                    else if (uiSize == 2)
                        strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                            "fminv",
                            ARM64Disassembler.GetFPURegName(uiRd, FPUSize.H),
                            ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, 1));
                    break;
                // Unsigned long sum, with the same size/Q rule and fsWide destination as SADDLV.
                case 35:
                    // UADDLV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "uaddlv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                case 42:
                    // UMAXV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "umaxv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsElement),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                case 58:
                    // UMINV
                    if (uiSize != 3)
                    {
                        if (uiSize != 2 || bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "uminv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsElement),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), GetT(bQ, uiSize));
                    }
                    break;
                // U=1 forms print only with Q set, using a fixed "4S" source and an fsWide
                // destination. Size 0 gives fmaxnmv, size 1 gives nothing, and sizes 2 and 3 both
                // reach the fminnmv branch.
                case 44:
                    // FMAXNMV, FMINNMV
                    if (uiSize < 2)
                    {
                        if (uiSize != 1)
                        {
                            if (bQ)
                                strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                    "fmaxnmv",
                                    ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                    ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), "4S");
                        }
                    }
                    else if (uiSize != 1)
                    {
                        if (bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "fminnmv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), "4S");
                    }
                    break;
                // Same structure as case 44, printing fmaxv for size 0 and fminv for sizes 2 and
                // 3, each only when Q is set.
                case 47:
                    // FMAXV, FMINV
                    if (uiSize < 2)
                    {
                        if (uiSize != 1)
                        {
                            if (bQ)
                                strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                    "fmaxv",
                                    ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                    ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), "4S");
                        }
                    }
                    else if (uiSize != 1)
                    {
                        if (bQ)
                            strDisasm = String.Format("{0,-8}{1}, {2}.{3}",
                                "fminv",
                                ARM64Disassembler.GetFPURegName(uiRd, fsWide),
                                ARM64Disassembler.GetFPURegName(uiRn, FPUSize.None), "4S");
                    }
                    break;
            }

            // Every path ends here, returning either the formatted text or "???".
            return strDisasm;
        }
    }
}
