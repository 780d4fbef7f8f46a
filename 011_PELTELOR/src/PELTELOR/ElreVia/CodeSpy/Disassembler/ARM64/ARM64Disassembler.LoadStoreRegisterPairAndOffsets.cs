/*
 * Turns a 32-bit ARM64 instruction word from the load/store register-pair and single-register
 * groups into assembly text. Each decoder reads a few bit fields and packs them into a small case
 * number. It then builds every register spelling any of its cases might need, and formats the
 * operands of the matching case with the mnemonic left-aligned in an eight-character column. The
 * pair decoder also takes the caller's addressing class to choose offset, post-indexed or
 * pre-indexed syntax. The register-offset decoder asks GetIndexShift for the extend and shift
 * suffix. When no case matches, the result is the text "???".
 */
using System.Windows.Forms;
using SharpDisasm;
using SharpDisasm.Udis86;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    /// <summary>
    /// Class that is used for the ARM64 disassembler.
    /// </summary>
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {

        /// <summary>
        /// Disassemble a load/store register pair.
        /// <see address="ARMv8A Architecture Reference Manual - ARM DDI 0487A.k - C3.3.8 page 187"/> 
        /// </summary>
        /// <param name="uiInstruction"></param>
        /// <param name="lsClass"></param>
        /// <returns></returns>
        private static string DisassembleLoadStoreRegisterPair(uint uiInstruction, LoadStoreClass lsClass)
        {
            // Stays "???" when iCase hits no case, or when lsClass is none of the three classes
            // tested in each case. The missing case numbers are 0x4 and 0xc through 0xf.
            string instruction = "???"; 
            // Get basic instruction parameters that are used with many variants of this instruction.
            uint opc1_opc0 = GetBits(uiInstruction, 30, 2);
            // bV and bL each add one bit to the case number, so both are read before the register
            // names are built.
            bool bV = GetBit(uiInstruction, (uint)BitPos.B26);
            bool bL = GetBit(uiInstruction, (uint)BitPos.B22);
            // The case number puts the two-bit field from position 30 into bits 3..2, V into bit 1
            // and L into bit 0. For example, field 2 with V set and L clear gives 8 | 2 = 0xa,
            // which prints a Q-register stp.
            uint iCase = (opc1_opc0 << 2);
            if (bV)
                iCase |= 0x2;
            if (bL)
                iCase |= 0x1;
            // All register spellings are computed before the switch, so each case only chooses
            // which pair to print. The bool argument selects between the two spellings GetRt and
            // GetRt2 can produce.
            string Rt     = GetRt(uiInstruction, false);
            string Rt2    = GetRt2(uiInstruction, false);
            string Rt_32    = GetRt(uiInstruction, true);
            string Rt2_32   = GetRt2(uiInstruction, true);
            string S_Rt     = GetFPURt(uiInstruction, FPUSize.S);
            string S_Rt2    = GetFPURt2(uiInstruction, FPUSize.S);
            string D_Rt     = GetFPURt(uiInstruction, FPUSize.D);
            string D_Rt2    = GetFPURt2(uiInstruction, FPUSize.D);
            string Q_Rt     = GetFPURt(uiInstruction, FPUSize.Q);
            string Q_Rt2    = GetFPURt2(uiInstruction, FPUSize.Q);
            string Rn     = GetRn(uiInstruction, true);
            // Each case multiplies this value by 4, 8 or 16 before printing, so the printed offset
            // is in bytes. For example, a value of -2 in case 0x7 prints #-16, and 3 in case 0xa
            // prints #48.
            int simm7    = GetImm7(uiInstruction);

            // switch on the instruction ss VL
            // Covers all laod/store register pair instructions.
            switch (iCase)
            {
                // Case 0x0 (field 0, V clear, L clear) and case 0x1 (L set) use the Rt/Rt2
                // spellings and scale the offset by 4.
                case (0x0):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        // Signed-offset syntax keeps the immediate inside the brackets and has no
                        // trailing "!".
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        // Post-indexed syntax puts the immediate after the closing bracket instead
                        // of inside it.
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "stp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        // Pre-indexed syntax keeps the immediate inside the brackets and adds "!"
                        // after them.
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "stp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    break;
                case (0x1):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "ldp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "ldp", Rt, Rt2, Rn, simm7 * 4);
                    }
                    break;
                // With V set and field 0, cases 0x2 and 0x3 use the S-sized names from GetFPURt
                // and GetFPURt2, and the offset is still scaled by 4.
                case (0x2):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}, #{4}]", "stp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}], #{4}", "stp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}, #{4}]!", "stp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    break;
                case (0x3):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}, #{4}]", "ldp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}], #{4}", "ldp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}S{1}, {2}, [{3}, #{4}]!", "ldp", S_Rt, S_Rt2, Rn, simm7 * 4);
                    }
                    break;
                // Field 1 with V clear and L set prints ldpsw with the Rt_32 pair and scale 4. Its
                // L-clear partner, case 0x4, has no branch and returns "???".
                case (0x5):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldpsw", Rt_32, Rt2_32, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "ldpsw", Rt_32, Rt2_32, Rn, simm7 * 4);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "ldpsw", Rt_32, Rt2_32, Rn, simm7 * 4);
                    }
                    break;
                // Field 1 with V set uses D-sized names and scales by 8, so a value of 3 prints
                // #24.
                case (0x6):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "stp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "stp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    break;
                case (0x7):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "ldp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "ldp", D_Rt, D_Rt2, Rn, simm7 * 8);
                    }
                    break;
                // Field 2 with V clear uses the Rt_32/Rt2_32 pair and scales by 8, so a value of
                // -1 prints #-8.
                case (0x8):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "stp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "stp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    break;
                case (0x9):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}], #{4}", "ldp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]!", "ldp", Rt_32, Rt2_32, Rn, simm7 * 8);
                    }
                    break;
                // Field 2 with V set uses Q-sized names and scales by 16. Field 3 would give case
                // numbers 0xc to 0xf, which have no branch.
                case (0xa):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}, #{4}]", "stp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}], #{4}", "stp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}, #{4}]!", "stp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    break;
                case (0xb):
                    if (lsClass == LoadStoreClass.UnsignedOffset)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}, #{4}]", "ldp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    else if (lsClass == LoadStoreClass.PostIndexed)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}], #{4}", "ldp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    else if (lsClass == LoadStoreClass.PreIndexed)
                    {
                        instruction = string.Format("{0,-8}Q{1}, {2}, [{3}, #{4}]!", "ldp", Q_Rt, Q_Rt2, Rn, simm7 * 16);
                    }
                    break;
            }

            return instruction;
        }

        /// <summary>
        /// Disassemble a load/store register unscaled immediate.
        /// <see address="ARMv8A Architecture Reference Manual - ARM DDI 0487A.k - C3.3.10 page 191"/> 
        /// </summary>
        /// <param name="uiInstruction"></param>
        /// <returns></returns>
        private static string DisassembleLoadStoreRegisterUnscaledImmediate(uint uiInstruction)
        {
            // Stays "???" for case numbers with no branch: 0xe, 0xf, 0x13, 0x16, 0x17, 0x1b, 0x1e
            // and 0x1f.
            string instruction = "???";
            
            uint size             = GetBits(uiInstruction, 30, 2);
            bool bV               = GetBit(uiInstruction, (uint)BitPos.B26);
            uint opc              = GetBits(uiInstruction, 22, 2);
            // The case number puts the size field into bits 4..3, V into bit 2 and opc into bits
            // 1..0. For example, size 3 with V clear and opc 2 gives 24 | 2 = 0x1a, which prints
            // prfum.
            uint uiCase           = (size << 3);
            if (bV)
                uiCase |= 0x4;
            // opc is OR-ed in directly because its two bits sit below the V bit and do not overlap
            // the other fields.
            uiCase |= opc;
            // Every case prints imm9 as it is. Unlike the pair decoder, no case multiplies the
            // offset.
            int imm9              = GetImm9(uiInstruction);
            string Rt             = GetRt(uiInstruction, false);
            string Rt_64          = GetRt(uiInstruction, true);
            string B_Rt           = GetFPURt(uiInstruction, FPUSize.B);
            string H_Rt           = GetFPURt(uiInstruction, FPUSize.H);
            string S_Rt           = GetFPURt(uiInstruction, FPUSize.S);
            string D_Rt           = GetFPURt(uiInstruction, FPUSize.D);
            string Q_Rt           = GetFPURt(uiInstruction, FPUSize.Q);
            string Rn             = GetRn(uiInstruction, true);

            switch (uiCase)
            {
                // Size 0 covers byte accesses. ldursb prints Rt_64 at opc 2 and Rt at opc 3. With
                // V set, opc 0 and 1 use B names and opc 2 and 3 use Q names.
                case (0x0):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "sturb", Rt, Rn, imm9);
                    break;
                case (0x1):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldurb", Rt, Rn, imm9);
                    break;
                case (0x2):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldursb", Rt_64, Rn, imm9);
                    break;
                case (0x3):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldursb", Rt, Rn, imm9);
                    break;
                case (0x4):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", B_Rt, Rn, imm9);
                    break;
                case (0x5):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", B_Rt, Rn, imm9);
                    break;
                case (0x6):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", Q_Rt, Rn, imm9);
                    break;
                case (0x7):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", Q_Rt, Rn, imm9);
                    break;
                // Size 1 repeats the byte pattern for halfwords, with H names when V is set. 0xe
                // and 0xf have no branch.
                case (0x8):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "sturh", Rt, Rn, imm9);
                    break;
                case (0x9):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldurh", Rt, Rn, imm9);
                    break;
                case (0xa):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldursh", Rt_64, Rn, imm9);
                    break;
                case (0xb):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldursh", Rt, Rn, imm9);
                    break;
                case (0xc):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", H_Rt, Rn, imm9);
                    break;
                case (0xd):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", H_Rt, Rn, imm9);
                    break;
                // Size 2 prints Rt for stur and ldur, Rt_64 for ldursw, and S names when V is set.
                case (0x10):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", Rt, Rn, imm9);
                    break;
                case (0x11):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", Rt, Rn, imm9);
                    break;
                case (0x12):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldursw", Rt_64, Rn, imm9);
                    break;
                case (0x14):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", S_Rt, Rn, imm9);
                    break;
                case (0x15):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", S_Rt, Rn, imm9);
                    break;
                // Size 3 prints Rt_64 for the integer forms and D names when V is set.
                case (0x18):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", Rt_64, Rn, imm9);
                    break;
                case (0x19):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", Rt_64, Rn, imm9);
                    break;
                case (0x1a):
                    // The text from GetPrefetch, built from the same instruction word, takes the
                    // place of the register operand.
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "prfum", GetPrefetch(uiInstruction), Rn, imm9);
                    break;
                case (0x1c):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "stur", D_Rt, Rn, imm9);
                    break;
                case (0x1d):
                    instruction = string.Format("{0,-8}{1}, [{2}, #{3}]", "ldur", D_Rt, Rn, imm9);
                    break;
            }
            return instruction;
        }

        /// <summary>
        /// Builds the extend suffix for a register-offset address. Bit 12 decides whether " #"
        /// followed by uiScale is appended. The three-bit field from position 13 chooses the
        /// operator: uxtw for 2, lsl for 3, sxtw for 6 and sxtx for 7. For option 3 with bit 12 set
        /// and uiScale 3, the result is ", lsl #3". With bit 12 clear it is ", lsl", and with
        /// uiScale 0 and bit 12 set it is ", lsl #0". Any other option value returns "???", and the
        /// caller places that text inside its brackets unchanged.
        /// </summary>
        private static string GetIndexShift(uint uiInstruction, uint uiScale)
        {
            string           instruction = "???";
            bool             bShiftPerformed = GetBit(uiInstruction, (uint)BitPos.B12);
            string           sShift = string.Empty;
            if (bShiftPerformed)
                sShift = " #" + uiScale.ToString();
            // The shift text is built first so that each operator branch only needs to append it.
            uint             uiOption = GetBits(uiInstruction, 13, 3);
            if (uiOption == 0x2)
                instruction = ", uxtw" + sShift;
            else if (uiOption == 0x3)
                instruction = ", lsl" + sShift;
            else if (uiOption == 0x6)
                instruction = ", sxtw" + sShift;
            else if (uiOption == 0x7)
                instruction = ", sxtx" + sShift;
            return instruction;
        }

        /// <summary>
        /// Disassemble a load/store register (register offset)
        /// <see address="ARMv8A Architecture Reference Supplement - ARM DDI 0593A.a - C6.2.82"</see>
        /// </summary>
        /// <param name="uiInstruction"></param>
        private static string DisassembleLoadStoreRegisterRegisterOffset(uint uiInstruction)
        {
            // Stays "???" for the same case numbers that have no branch in the unscaled-immediate
            // decoder.
            string instruction = "???"; 

            uint size     = GetBits(uiInstruction, 30, 2);
            bool bV       = GetBit(uiInstruction, (uint)BitPos.B26);
            uint opc      = GetBits(uiInstruction, 22, 2);
            // Uses the same packing as the unscaled-immediate decoder: size in bits 4..3, V in bit
            // 2, opc in bits 1..0. The same case number therefore picks the matching access width
            // here.
            uint uiCase   = (size << 3);
            if (bV)
                uiCase |= 0x4;
            uiCase |= opc;
            string Rt     = GetRt(uiInstruction, false);
            string Rt_64  = GetRt(uiInstruction, true);
            string B_Rt   = GetFPURt(uiInstruction, FPUSize.B);
            string H_Rt   = GetFPURt(uiInstruction, FPUSize.H);
            string S_Rt   = GetFPURt(uiInstruction, FPUSize.S);
            string D_Rt   = GetFPURt(uiInstruction, FPUSize.D);
            string Q_Rt   = GetFPURt(uiInstruction, FPUSize.Q);
            string Rn     = GetRn(uiInstruction, true);
            // Rm is kept as a number so its index can be printed with either a w or an x prefix
            // below.
            uint Rm     = GetRm(uiInstruction);
            string sRm    = "???";
            // Index 31 prints as "ZR" with no prefix, before the option bits are read.
            if(Rm == 0x1f)
                sRm = "ZR";
            else
            {
                // Only option values 2 and 3 produce a name. Any other value leaves sRm as "???".
                // For example, Rm 5 with option 2 gives "w5", and with option 3 gives "x5".
                uint option = GetBits(uiInstruction, (uint)BitPos.B13, 2);
                if (option == 0x2)
                    sRm = "w" + Rm.ToString();
                else if (option == 0x3)
                    sRm = "x" + Rm.ToString();
            }
            // Every case overwrites this before formatting, so the initial value never reaches the
            // output.
            string indexShift = "???";

            switch (uiCase)
            {
                // The scale passed to GetIndexShift follows the access size: 0 for bytes and B
                // names, 1 for halfwords and H, 2 for words and S, 3 for doublewords and D, and 4
                // for Q. So case 0x19 with bit 12 set and option 3 ends in ", lsl #3]", while case
                // 0x6 with the same bits ends in ", lsl #4]".
                case (0x0):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    // indexShift is appended directly after the index register, so its leading
                    // comma separates the index register from the extend operator inside the
                    // brackets.
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "strb", Rt, Rn, sRm, indexShift);
                    break;
                case (0x1):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrb", Rt, Rn, sRm, indexShift);
                    break;
                case (0x2):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrsb", Rt_64, Rn, sRm, indexShift);
                    break;
                case (0x3):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrsb", Rt, Rn, sRm, indexShift);
                    break;
                case (0x4):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", B_Rt, Rn, sRm, indexShift);
                    break;
                case (0x5):
                    indexShift = GetIndexShift(uiInstruction, 0);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", B_Rt, Rn, sRm, indexShift);
                    break;
                case (0x6):
                    // Q registers use scale 4, even though they share the size-0 case range with
                    // the byte forms.
                    indexShift = GetIndexShift(uiInstruction, 4);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", Q_Rt, Rn, sRm, indexShift);
                    break;
                case (0x7):
                    indexShift = GetIndexShift(uiInstruction, 4);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", Q_Rt, Rn, sRm, indexShift);
                    break;
                case (0x8):
                    // Halfword cases 0x8 through 0xd all pass scale 1, whether the register is Rt,
                    // Rt_64 or H-sized.
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "strh", Rt, Rn, sRm, indexShift);
                    break;
                case (0x9):
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrh", Rt, Rn, sRm, indexShift);
                    break;
                case (0xa):
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrsh", Rt_64, Rn, sRm, indexShift);
                    break;
                case (0xb):
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrsh", Rt, Rn, sRm, indexShift);
                    break;
                case (0xc):
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", H_Rt, Rn, sRm, indexShift);
                    break;
                case (0xd):
                    indexShift = GetIndexShift(uiInstruction, 1);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", H_Rt, Rn, sRm, indexShift);
                    break;
                case (0x10):
                    // Word cases 0x10 through 0x15 pass scale 2, including ldrsw with its Rt_64
                    // destination.
                    indexShift = GetIndexShift(uiInstruction, 2);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", Rt, Rn, sRm, indexShift);
                    break;
                case (0x11):
                    indexShift = GetIndexShift(uiInstruction, 2);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", Rt, Rn, sRm, indexShift);
                    break;
                case (0x12):
                    indexShift = GetIndexShift(uiInstruction, 2);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldrsw", Rt_64, Rn, sRm, indexShift);
                    break;
                case (0x14):
                    indexShift = GetIndexShift(uiInstruction, 2);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", S_Rt, Rn, sRm, indexShift);
                    break;
                case (0x15):
                    indexShift = GetIndexShift(uiInstruction, 2);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", S_Rt, Rn, sRm, indexShift);
                    break;
                case (0x18):
                    indexShift = GetIndexShift(uiInstruction, 3);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", Rt_64, Rn, sRm, indexShift);
                    break;
                case (0x19):
                    indexShift = GetIndexShift(uiInstruction, 3);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", Rt_64, Rn, sRm, indexShift);
                    break;
                case (0x1a):
                    indexShift = GetIndexShift(uiInstruction, 3);
                    // prfm uses the same index and shift suffix with scale 3, but the text from
                    // GetPrefetch takes the place of the destination register.
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "prfm", GetPrefetch(uiInstruction), Rn, sRm, indexShift);
                    break;
                case (0x1c):
                    indexShift = GetIndexShift(uiInstruction, 3);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "str", D_Rt, Rn, sRm, indexShift);
                    break;
                case (0x1d):
                    indexShift = GetIndexShift(uiInstruction, 3);
                    instruction = string.Format("{0,-8}{1}, [{2}, {3}{4}]", "ldr", D_Rt, Rn, sRm, indexShift);
                    break;
            }
            // The result is one line of text, with no address or raw-byte prefix added here.
            return instruction;
        }
    }
}
