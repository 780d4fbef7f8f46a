/*
 * Turns 32-bit ARM64 load/store and Advanced SIMD copy/extract instruction words into assembly
 * text. Each Disassemble method reads fixed bit fields from the word with GetBits and GetBit. Most
 * of them pack chosen fields into a small switch key, and each one formats a mnemonic padded to
 * eight characters followed by its operands. A key or field value with no matching case leaves the
 * placeholder "???". The small GetT, GetTs, GetTa and GetTb helpers map size fields to the
 * arrangement or element suffixes that the SIMD methods print, UnsignedOffset drops a zero offset,
 * and GetPrefetch names prefetch operations. Every method is static and keeps no state, so calls
 * can come in any order.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Formats single-register loads and stores that use a signed 9-bit pre- or post-index or a
        /// scaled 12-bit unsigned offset. lsClass chooses the addressing syntax, and the packed key
        /// chooses the mnemonic and which register name to print. An lsClass other than
        /// PostIndexed, PreIndexed or UnsignedOffset matches no inner case, so "???" is returned
        /// even for a known key.
        /// </summary>
        private static string DisassembleLoadStoreRegisterImmediate(uint uiInstruction, LoadStoreClass lsClass)
        {
            string str = "???";
            uint uiBits = GetBits(uiInstruction, 30, 2);
            var b26 = GetBit(uiInstruction, 26);
            uint uiBits2 = GetBits(uiInstruction, 22, 2);

            // The key puts bits 30-31 into key bits 3-4, bit 26 into key bit 2 and bits 22-23 into
            // key bits 0-1. Example: bits 30-31 = 3, bit 26 set and bits 22-23 = 1 give 0x18 | 0x4
            // | 0x1 = 0x1D, the ldr case with FPU_D_Rt and an offset scaled by 8. Keys with no
            // case, such as 0x0E, 0x13 or 0x1A, keep "???".
            uint sw = ((uiBits << 3));
            if (b26) sw |= 0x4;
            sw |= uiBits2;

            // Both immediates are decoded for every word even though each case uses only one.
            // iImm9 is signed and printed unscaled in the indexed forms. uiImm12 is multiplied in
            // each case by the access size before printing.
            int iImm9 = GetImm9(uiInstruction);
            uint uiImm12 = GetUImm12(uiInstruction);

            // Every register view is built up front so that each case can pick the name that fits
            // its access size and register bank without decoding Rt again.
            string rt = GetRt(uiInstruction, false);
            string wRt = GetRt(uiInstruction, true);
            string FPU_B_Rt = GetFPURt(uiInstruction, FPUSize.B);
            string FPU_H_Rt = GetFPURt(uiInstruction, FPUSize.H);
            string FPU_S_Rt = GetFPURt(uiInstruction, FPUSize.S);
            string FPU_D_Rt = GetFPURt(uiInstruction, FPUSize.D);
            string FPU_Q_Rt = GetFPURt(uiInstruction, FPUSize.Q);
            string Rn = GetRn(uiInstruction, true);
            switch (sw)
            {
                case 0x00:	//	strb
                    switch (lsClass)
                    {
                        // Post-indexed forms print the offset after the closing bracket.
                        // Pre-indexed forms print it inside the brackets followed by "!". Both
                        // print the signed value as decoded, for example "#-16".
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "strb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "strb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            // Byte accesses use uiImm12 unscaled. UnsignedOffset returns an empty
                            // string for zero, so the operand prints as "[Rn]".
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "strb", rt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                case 0x01:	//	ldrb
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrb", rt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                // Keys 0x02 and 0x03 print the same mnemonic. They differ only in bit 22 and so
                // only in the register view: wRt comes from GetRt with its flag set to true, and
                // rt comes from GetRt with the flag set to false.
                case 0x02:	//	ldrsb
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrsb", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrsb", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrsb", wRt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                case 0x03:	//	ldrsb
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrsb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrsb", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrsb", rt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                // With bit 26 set, size 0 selects the FPU register bank. Bits 22-23 equal to 0 or
                // 1 print the B register, and 2 or 3 (keys 0x06 and 0x07) print the Q register
                // with the unsigned offset scaled by 16.
                case 0x04:	//	str
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", FPU_B_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", FPU_B_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", FPU_B_Rt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                case 0x05:	//	ldr
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", FPU_B_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", FPU_B_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", FPU_B_Rt, Rn, UnsignedOffset(uiImm12));
                            break;
                    }
                    break;
                case 0x06:	//	str
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", FPU_Q_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", FPU_Q_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            // Example of the 16-byte scaling: uiImm12 = 3 becomes 48, so the
                            // address prints as "[Rn, #48]".
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", FPU_Q_Rt, Rn, UnsignedOffset(uiImm12 * 16));
                            break;
                    }
                    break;
                case 0x07:	//	ldr
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", FPU_Q_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", FPU_Q_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", FPU_Q_Rt, Rn, UnsignedOffset(uiImm12 * 16));
                            break;
                    }
                    break;
                // Size 1 covers halfword accesses, so every unsigned-offset case from key 0x08 to
                // 0x0D scales uiImm12 by 2. For example, uiImm12 = 5 prints ", #10". The pre- and
                // post-indexed forms still print iImm9 unscaled.
                case 0x08: // strh
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "strh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "strh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "strh", rt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                case 0x09:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrh", rt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                case 0x0a:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrsh", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrsh", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrsh", wRt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                case 0x0b:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldrsh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldrsh", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldrsh", rt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                // Keys 0x0C and 0x0D are the FPU H-register store and load. They use the same
                // scaling by 2 as the general halfword cases above.
                case 0x0c:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", FPU_H_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", FPU_H_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", FPU_H_Rt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                case 0x0d:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", FPU_H_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", FPU_H_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", FPU_H_Rt, Rn, UnsignedOffset(uiImm12 * 2));
                            break;
                    }
                    break;
                // Size 2 cases scale the unsigned offset by 4. Key 0x12 differs from 0x11 only in
                // bit 23 and prints wRt instead of rt under the same "ldr" mnemonic.
                case 0x10:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", rt, Rn, UnsignedOffset(uiImm12 * 4));
                            break;
                    }
                    break;
                case 0x11:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", rt, Rn, UnsignedOffset(uiImm12 * 4));
                            break;
                    }
                    break;
                case 0x12:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", wRt, Rn, UnsignedOffset(uiImm12 * 4));
                            break;
                    }
                    break;
                case 0x14:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", FPU_S_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", FPU_S_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", FPU_S_Rt, Rn, UnsignedOffset(uiImm12 * 4));
                            break;
                    }
                    break;
                case 0x15:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", FPU_S_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", FPU_S_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", FPU_S_Rt, Rn, UnsignedOffset(uiImm12 * 4));
                            break;
                    }
                    break;
                // Size 3 cases scale by 8. For example, uiImm12 = 2 prints ", #16". Keys 0x18 and
                // 0x19 print wRt, and 0x1C and 0x1D print the FPU D register.
                case 0x18:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", wRt, Rn, UnsignedOffset(uiImm12 * 8));
                            break;
                    }
                    break;
                case 0x19:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", wRt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", wRt, Rn, UnsignedOffset(uiImm12 * 8));
                            break;
                    }
                    break;
                case 0x1c:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "str", FPU_D_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "str", FPU_D_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "str", FPU_D_Rt, Rn, UnsignedOffset(uiImm12 * 8));   
                            break;
                    }
                    break;
                case 0x1d:
                    switch (lsClass)
                    {
                        case LoadStoreClass.PostIndexed:
                            str = string.Format("{0,-8}{1}, [{2}], #{3}", "ldr", FPU_D_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.PreIndexed:
                            str = string.Format("{0,-8}{1}, [{2}, #{3}]!", "ldr", FPU_D_Rt, Rn, iImm9);
                            break;
                        case LoadStoreClass.UnsignedOffset:
                            str = string.Format("{0,-8}{1}, [{2}{3}]", "ldr", FPU_D_Rt, Rn, UnsignedOffset(uiImm12 * 8));
                            break;
                    }
                    break;
            }

            // str is either the formatted text of the single matching case or the initial "???".
            return str;
        }

        /// <summary>
        /// Callers pass an offset they have already scaled, so the zero check sees the scaled
        /// value, which is zero only when the encoded immediate is zero. A non-zero value returns
        /// ", #n", which callers place right after Rn inside the brackets.
        /// </summary>
        private static string UnsignedOffset(uint uiOffset)
        {
            if (uiOffset == 0) return string.Empty;
            return ", #" + uiOffset.ToString();
        }

        /// <summary>
        /// Formats the non-temporal pair load and store with a scaled signed 7-bit offset. The key
        /// is bits 30-31 shifted left by 2, plus bit 26 as 0x2 and bit 22 as 0x1. Example: bits
        /// 30-31 = 2 with both bits 26 and 22 set give 0x8 | 0x2 | 0x1 = 0x0B, which is ldnp on two
        /// Q registers with offset imm7 × 16.
        /// </summary>
        private static string DisassembleLoadStoreNoAllocatePairOffset(uint uiInstruction)
        {
            string str = "???";
            uint uiBits = GetBits(uiInstruction, 30, 2);
            bool b26 = GetBit(uiInstruction, 26);
            bool b22 = GetBit(uiInstruction, 22);

            uint sw = ((uiBits << 2));
            if (b26) sw |= 0x2;
            if (b22) sw |= 0x1;
            // The FPU names come from GetFPURegName applied to the raw Rt and Rt2 fields, while
            // the general names come from GetRt and GetRt2 with the flag set to false for rt and
            // rt2 and to true for wRt and wRt2.
            string rt = GetRt(uiInstruction, false);
            string rt2 = GetRt2(uiInstruction, false);
            string wRt = GetRt(uiInstruction, true);
            string wRt2 = GetRt2(uiInstruction, true);
            string FPU_S_Rt = GetFPURegName(GetRt(uiInstruction), FPUSize.S);
            string FPU_S_Rt2 = GetFPURegName(GetRt2(uiInstruction), FPUSize.S);
            string FPU_D_Rt = GetFPURegName(GetRt(uiInstruction), FPUSize.D);
            string FPU_D_Rt2 = GetFPURegName(GetRt2(uiInstruction), FPUSize.D);
            string FPU_Q_Rt = GetFPURegName(GetRt(uiInstruction), FPUSize.Q);
            string FPU_Q_Rt2 = GetFPURegName(GetRt2(uiInstruction), FPUSize.Q);
            string Rn = GetRn(uiInstruction, true);
            // The three offsets each grow by a factor of 2: imm7 times 4, 8 and 16. Example: imm7
            // = -2 gives -8, -16 and -32. Each case below picks one of them.
            int iImm7 = GetImm7(uiInstruction) * 4;
            int iImm7_a = iImm7 * 2;
            int iImm7_b = iImm7_a * 2;
            // Keys 0x04, 0x05 and 0x0C to 0x0F have no case and return "???". The 32-bit FPU and
            // rt cases use the ×4 offset, the D and wRt cases use ×8, and the Q cases use ×16.
            switch (sw)
            {
                case 0x00:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stnp", rt, rt2, Rn, iImm7);
                    break;
                case 0x01:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldnp", rt, rt2, Rn, iImm7);
                    break;
                case 0x02:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stnp", FPU_S_Rt, FPU_S_Rt2, Rn, iImm7);
                    break;
                case 0x03:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldnp", FPU_S_Rt, FPU_S_Rt2, Rn, iImm7);
                    break;
                case 0x06:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stnp", FPU_D_Rt, FPU_D_Rt2, Rn, iImm7_a);
                    break;
                case 0x07:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldnp", FPU_D_Rt, FPU_D_Rt2, Rn, iImm7_a);
                    break;
                case 0x08:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stnp", wRt, wRt2, Rn, iImm7_a);
                    break;
                case 0x09:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldnp", wRt, wRt2, Rn, iImm7_a);
                    break;
                case 0x0a:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "stnp", FPU_Q_Rt, FPU_Q_Rt2, Rn, iImm7_b);
                    break;
                case 0x0b:
                    str = string.Format("{0,-8}{1}, {2}, [{3}, #{4}]", "ldnp", FPU_Q_Rt, FPU_Q_Rt2, Rn, iImm7_b);
                    break;
            }

            return str;
        }

        /// <summary>
        /// Formats exclusive and acquire/release loads and stores with a base register only. The
        /// key is bits 30-31 shifted left by 4, then bit 23 as 0x8, bit 22 as 0x4, bit 21 as 0x2
        /// and bit 15 as 0x1. Example: bits 30-31 = 2 with bits 23, 22 and 15 set give 0x20 | 0x8 |
        /// 0x4 | 0x1 = 0x2D, which prints "ldar" with rt.
        /// </summary>
        private static string DisassembleLoadStoreExclusive(uint uiInstruction)
        {
            string str = "???";
            uint uiBits = GetBits(uiInstruction, 30, 2);
            bool b23 = GetBit(uiInstruction, 23);
            bool b22 = GetBit(uiInstruction, 22);
            bool b21 = GetBit(uiInstruction, 21);
            bool b15 = GetBit(uiInstruction, 15);

            uint sw = ((uiBits << 4));
            if (b23) sw |= 0x8;
            if (b22) sw |= 0x4;
            if (b21) sw |= 0x2;
            if (b15) sw |= 0x1;

            // Rs always comes from GetRs with its flag set to false, whatever the size field. Only
            // the store-exclusive forms print it, as the first operand before the data register.
            string Rs = GetRs(uiInstruction, false);
            string rt = GetRt(uiInstruction, false);
            string wRt = GetRt(uiInstruction, true);
            string rt2 = GetRt2(uiInstruction, false);
            string wRt2 = GetRt2(uiInstruction, true);
            string Rn = GetRn(uiInstruction, true);

            switch (sw)
            {
                case 0x00: //	stxrb
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stxrb", Rs, rt, Rn);
                    break;
                case 0x01: //	stlxrb
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stlxrb", Rs, rt, Rn);
                    break;
                case 0x04: //	ldxrb
                    str = string.Format("{0,-8}{1}, [{2}]", "ldxrb", rt, Rn);
                    break;
                case 0x05: //	ldaxrb
                    str = string.Format("{0,-8}{1}, [{2}]", "ldaxrb", rt, Rn);
                    break;
                // Keys with bit 23 set map only to stlr and ldar, and only when bit 15 is also
                // set. For example, 0x08 and 0x0C have no case and return "???".
                case 0x09: //	stlrb
                    str = string.Format("{0,-8}{1}, [{2}]", "stlrb", rt, Rn);
                    break;
                case 0x0d: //	ldarb
                    str = string.Format("{0,-8}{1}, [{2}]", "ldarb", rt, Rn);
                    break;
                // The halfword block repeats the byte block with 0x10 added for size 1. Both
                // blocks print rt, and neither has pair forms, so keys with bit 21 set under sizes
                // 0 and 1 return "???".
                case 0x10: //	stxrh
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stxrh", Rs, rt, Rn);
                    break;
                case 0x11: //	stlxrh
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stlxrh", Rs, rt, Rn);
                    break;
                case 0x14: //	ldxrh
                    str = string.Format("{0,-8}{1}, [{2}]", "ldxrh", rt, Rn);
                    break;
                case 0x15: //	ldaxrh
                    str = string.Format("{0,-8}{1}, [{2}]", "ldaxrh", rt, Rn);
                    break;
                case 0x19: //	stlrh
                    str = string.Format("{0,-8}{1}, [{2}]", "stlrh", rt, Rn);
                    break;
                case 0x1d: //	ldarh
                    str = string.Format("{0,-8}{1}, [{2}]", "ldarh", rt, Rn);
                    break;
                // Size 2 adds the pair forms 0x22 to 0x27, which print rt2 after rt. Store pairs
                // still lead with the status register Rs.
                case 0x20: //	stxr
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stxr", Rs, rt, Rn);
                    break;
                case 0x21: //	stlxr
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stlxr", Rs, rt, Rn);
                    break;
                case 0x22: //	stxp
                    str = string.Format("{0,-8}{1}, {2}, {3}, [{4}]", "stxp", Rs, rt, rt2, Rn);
                    break;
                case 0x23: //	stlxp
                    str = string.Format("{0,-8}{1}, {2}, {3}, [{4}]", "stlxp", Rs, rt, rt2, Rn);
                    break;
                case 0x24: //	ldxr
                    str = string.Format("{0,-8}{1}, [{2}]", "ldxr", rt, Rn);
                    break;
                case 0x25: //	ldaxr
                    str = string.Format("{0,-8}{1}, [{2}]", "ldaxr", rt, Rn);
                    break;
                case 0x26: //	ldxp
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "ldxp", rt, rt2, Rn);
                    break;
                case 0x27: //	ldaxp
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "ldaxp", rt, rt2, Rn);
                    break;
                case 0x29: //	stlr
                    str = string.Format("{0,-8}{1}, [{2}]", "stlr", rt, Rn);
                    break;
                case 0x2D: //	ldar
                    str = string.Format("{0,-8}{1}, [{2}]", "ldar", rt, Rn);
                    break;
                // The size 3 block mirrors the size 2 block key for key with 0x10 added. It prints
                // wRt and wRt2 in place of rt and rt2.
                case 0x30: //	stxr
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stxr", Rs, wRt, Rn);
                    break;
                case 0x31: //	stlxr
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "stlxr", Rs, wRt, Rn);
                    break;
                case 0x32: //	stxp
                    str = string.Format("{0,-8}{1}, {2}, {3}, [{4}]", "stxp", Rs, wRt, wRt2, Rn);
                    break;
                case 0x33: //	stlxp
                    str = string.Format("{0,-8}{1}, {2}, {3}, [{4}]", "stlxp", Rs, wRt, wRt2, Rn);
                    break;
                case 0x34: //	ldxr
                    str = string.Format("{0,-8}{1}, [{2}]", "ldxr", wRt, Rn);
                    break;
                case 0x35: //	ldaxr
                    str = string.Format("{0,-8}{1}, [{2}]", "ldaxr", wRt, Rn);
                    break;
                case 0x36: //	ldxp
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "ldxp", wRt, wRt2, Rn);
                    break;
                case 0x37: //	ldaxp
                    str = string.Format("{0,-8}{1}, {2}, [{3}]", "ldaxp", wRt, wRt2, Rn);
                    break;
                case 0x39: //	stlr
                    str = string.Format("{0,-8}{1}, [{2}]", "stlr", wRt, Rn);
                    break;
                case 0x3D: //	ldar
                    str = string.Format("{0,-8}{1}, [{2}]", "ldar", wRt, Rn);
                    break;
            }

            return str;
        }

        private static string DisassembleLoadRegisterLiteral(uint uiInstruction, uint uiInstructionAddress)
        {
            string str = "???";
            uint uiBits = GetBits(uiInstruction, 30, 2);
            bool b26 = GetBit(uiInstruction, 26);
            // Example: uiInstructionAddress = 0x1000 and imm19 = -4 give iNum = -16, so the target
            // is 0xFF0 and prints as "@0x00000FF0". In C#, adding uint and int is evaluated as
            // long, so the sum does not wrap as a uint does.
            int iNum = GetImm19(uiInstruction) * 4;
            // Bits 30-31 choose the case, and bit 26 chooses a general register or the FPU S, D or
            // Q register. With bit 26 clear, value 2 prints "ldrsw" with the flag-true Rt name.
            switch (uiBits)
            {
                case 0:
                    if (!b26)
                    {
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldr", GetRt(uiInstruction, false), uiInstructionAddress + iNum);
                    }
                    else
                    {
                        var rt = GetRt(uiInstruction);
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldr", GetFPURegName(rt, FPUSize.S), uiInstructionAddress + iNum);
                    }
                    break;
                case 1:
                    if (!b26)
                    {
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldr", GetRt(uiInstruction, true), uiInstructionAddress + iNum);
                    }
                    else
                    {
                        var rt = GetRt(uiInstruction);
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldr", GetFPURegName(rt, FPUSize.D), uiInstructionAddress + iNum);
                    }
                    break;
                case 2:
                    if (!b26)
                    {
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldrsw", GetRt(uiInstruction, true), uiInstructionAddress + iNum);
                    }
                    else
                    {
                        var rt = GetRt(uiInstruction);
                        str = string.Format("{0,-8}{1}, @0x{2:X8}", "ldr", GetFPURegName(rt, FPUSize.Q), uiInstructionAddress + iNum);
                    }
                    break;
                case 3:
                    // Case 3 ignores bit 26 and always prints "prfm". The operation name comes
                    // from the Rt field through GetPrefetch.
                    var option = GetPrefetch(uiInstruction);
                    str = string.Format("{0,-8}{1}, @0x{2:X8}", "prfm", option, uiInstructionAddress + iNum);
                    break;
            }

            return str;
        }

        /// <summary>
        /// Maps the 5-bit Rt field to a prefetch name. In the table, values 0x00-0x05 are pld,
        /// 0x08-0x0D are pli and 0x10-0x15 are pst. Within each group, bits 1-2 give level 1 to 3
        /// and bit 0 gives keep or strm. Example: 0x13 = 0b10011 gives pst, level bits 01 give l2
        /// and bit 0 set gives strm, so the result is "pstl2strm".
        /// </summary>
        private static string GetPrefetch(uint uiInstruction)
        {
            var value = GetRt(uiInstruction);
            switch (value)
            {
                case 0x00: return "pldl1keep";
                case 0x01: return "pldl1strm";
                case 0x02: return "pldl2keep";
                case 0x03: return "pldl2strm";
                case 0x04: return "pldl3keep";
                case 0x05: return "pldl3strm";
                case 0x08: return "plil1keep";
                case 0x09: return "plil1strm";
                case 0x0A: return "plil2keep";
                case 0x0B: return "plil2strm";
                case 0x0C: return "plil3keep";
                case 0x0D: return "plil3strm";
                case 0x10: return "pstl1keep";
                case 0x11: return "pstl1strm";
                case 0x12: return "pstl2keep";
                case 0x13: return "pstl2strm";
                case 0x14: return "pstl3keep";
                case 0x15: return "pstl3strm";
            }
            // Values with no name, such as 0x06, 0x0E or anything from 0x16 up, return the fixed
            // text "#uimm5" rather than the number itself.
            return "#uimm5";
        }

        /// <summary>
        /// Maps a size field and the Q bit to a vector arrangement. Size sets the lane width, and Q
        /// doubles the lane count, giving 64-bit or 128-bit totals. Example: size 1 with Q set
        /// gives "8H". Size 3 without Q, and any size above 3, give "???".
        /// </summary>
        private static string GetT(bool bQ, uint uiSize)
        {
            if (uiSize == 0x00)
            {
                if (!bQ) return "8B";
                return "16B";
            }
            if (uiSize == 0x01)
            {
                if (!bQ) return "4H";
                return "8H";
            }
            if (uiSize == 0x02)
            {
                if (!bQ) return "2S";
                return "4S";
            }
            if (uiSize == 0x03)
            {
                if (!bQ) return "???";
                return "2D";
            }
            return "???";
        }

        /// <summary>
        /// Returns only the element letter, B, H, S or D, for sizes 0 to 3. The SIMD copy forms
        /// print it after a register name and before a lane index. Any larger size gives "???".
        /// </summary>
        private static string GetT(uint uiSize)
        {
            if (uiSize == 0x00)
            {
                return "B";
            }
            if (uiSize == 0x01)
            {
                return "H";
            }
            if (uiSize == 0x02)
            {
                return "S";
            }
            if (uiSize == 0x03)
            {
                return "D";
            }
            return "???";
        }

        /// <summary>
        /// Maps a one-bit size to S (0) or D (1). Every other value gives "???".
        /// </summary>
        private static string GetTs(uint uiSize)
        {
            if (uiSize == 0x00)
            {
                return "S";
            }
            if (uiSize == 0x01)
            {
                return "D";
            }
            return "???";
        }

        /// <summary>
        /// Gives a fixed 128-bit arrangement: size 1 gives "4S" and size 2 gives "2D". Sizes 0 and
        /// 3 give "???".
        /// </summary>
        private static string GetTa(uint uiSize)
        {
            if (uiSize == 0x01)
            {
                return "4S";
            }
            if (uiSize == 0x02)
            {
                return "2D";
            }
            return "???";
        }

        /// <summary>
        /// Gives a halfword or word arrangement whose lane count doubles when bQ is set. Example:
        /// size 2 gives "4S" with bQ set and "2S" without. Sizes 0 and 3 give "???".
        /// </summary>
        private static string GetTb(bool bQ, uint uiSize)
        {
            if (uiSize == 0x01)
            {
                if (bQ) return "8H";
                return "4H";
            }
            if (uiSize == 0x02)
            {
                if (bQ) return "4S";
                return "2S";
            }
            return "???";
        }

        /// <summary>
        /// Formats the vector extract from the Q bit, the size field, the three register fields and
        /// the 4-bit byte index. Only size 0 produces text. Sizes 1 to 3 return "???".
        /// </summary>
        private static string DisassembleAdvSIMDExtract(uint uiInstruction)
        {
            bool bQ = GetBit(uiInstruction, 30);
            uint size = GetBits(uiInstruction, 22, 2);
            uint Rm = GetBits(uiInstruction, 16, 5);
            uint imm4 = GetBits(uiInstruction, 11, 4);
            uint Rn = GetBits(uiInstruction, 5, 5);
            uint Rd = GetBits(uiInstruction, 0, 5);

            // The arrangement always comes from GetT with size 0, so it is "8B" or "16B" depending
            // only on Q. All three operands share that suffix.
            string sT = GetT(bQ, 0);
            uint index;
            // With Q clear, only eight bytes are in range, so imm4 bit 3 must be clear and the
            // index is the low three bits (0-7). If bit 3 is set without Q, the method returns
            // "???".
            if ((!bQ && !GetBit(imm4, 3)))
            {
                index = GetBits(imm4, 0, 3);
            }
            else if (bQ)
            {
                // With Q set, all four bits are the index (0-15). Example: imm4 = 0xA prints
                // "#10".
                index = imm4;
            }
            else return "???";

            // 8bit
            if (size == 0x00) return string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}, #{7}", "ext", GetFPURegName(Rd), sT, GetFPURegName(Rn), sT, GetFPURegName(Rm), sT, index);
            // 16bit, 32bit, 64bit
            return "???";
        }


        /// <summary>
        /// Formats the vector copy group. The lowest set bit of imm5 fixes the element size, the
        /// bits above it give the lane index, and then Q, op and imm4 choose ins, dup, smov or
        /// umov.
        /// </summary>
        private static string DisassembleAdvSIMDCopy(uint uiInstruction)
        {
            bool bQ = GetBit(uiInstruction, 30);
            bool bOp = GetBit(uiInstruction, 29);
            uint imm5 = GetBits(uiInstruction, 16, 5);
            uint imm4 = GetBits(uiInstruction, 11, 4);
            uint Rn = GetBits(uiInstruction, 5, 5);
            uint Rd = GetBits(uiInstruction, 0, 5);

            // A lowest set bit of 0, 1, 2 or 3 selects a B, H, S or D element. A higher result
            // returns "???" before any formatting.
            int iLowestSetBit = (int)GetLowestSetBit(imm5);
            if (iLowestSetBit > 0x03) return "???";
            // The index is the imm5 bits above the lowest set bit. Example: imm5 = 0b10110 has its
            // lowest set bit at 1 (H), and bits 2-4 = 0b101 give index 5. A D element (bit 3)
            // leaves a one-bit index.
            uint uiIndex = GetBits(imm5, iLowestSetBit + 1, 5 - iLowestSetBit - 1);

            string str;
            // With Q and op both set, imm4 is not a selector. It carries the source lane of an
            // element-to-element ins.
            if (bQ && bOp)
            {
                // The source index uses imm4 bits from the same lowest-set-bit position up to bit
                // 3. Example: lowest set bit 1 and imm4 = 0b1100 give bits 1-3 = 0b110, so the
                // source lane is 6.
                uint uiIndex2 = GetBits(imm4, iLowestSetBit, 4 - iLowestSetBit);
                string br = GetT((uint)iLowestSetBit);
                return string.Format("{0,-8}{1}.{2}[{3}] {4}.{5}[{6}]", "ins", GetFPURegName(Rd), br, uiIndex, GetFPURegName(Rn), br, uiIndex2);
            }
            else
            {
                str = "???";
                // In every other Q and op combination, imm4 selects the form. Only 0, 1, 3, 5 and
                // 7 format anything, and all other values keep "???". Cases 0, 1 and 3 do not test
                // op.
                switch (imm4)
                {
                    case 0x00:
                        str = string.Format("{0,-8}{1} {2} {3}.{4}[{5}]", "dup", GetFPURegName(Rd), GetFPURegName(Rn), GetT((uint)iLowestSetBit), uiIndex);
                        break;
                    case 0x01:
                        // The general source register name gets a flag that is true only for a D
                        // element (lowest set bit 3). The destination arrangement comes from GetT
                        // with Q and the element size.
                        str = string.Format("{0,-8}{1} {2}.{3} {4}", "dup", GetFPURegName(Rd), GetT(bQ, (uint)iLowestSetBit), GetRegisterName(Rn, (iLowestSetBit >= 3), true));
                        break;
                    case 0x03:
                        // The element form of ins names the destination lane with the element
                        // letter and uiIndex, and takes its value from general register Rn, named
                        // with the same D-element flag used for dup.
                        str = string.Format("{0,-8}{1} {2}.{3}[{4}], {5}", "ins", GetFPURegName(Rd), GetT((uint)iLowestSetBit), uiIndex, GetRegisterName(Rn, (iLowestSetBit >= 3), true));
                        break;
                    case 0x05:	//	smov
                        // smov and umov produce text only with op clear. If op is set, str stays
                        // "???". The destination general register name depends on the Q bit, and
                        // the source is the indexed element of the FPU register Rn.
                        if (!bOp) str = string.Format("{0,-8}{1}, {2}.{3}[{4}]", "smov", GetRegisterName(Rd, bQ, false), GetFPURegName(Rn), GetT((uint)iLowestSetBit), uiIndex);
                        break;
                    case 0x07:	//	umov
                        if (!bOp) str = string.Format("{0,-8}{1}, {2}.{3}[{4}]", "umov", GetRegisterName(Rd, bQ, false), GetFPURegName(Rn), GetT((uint)iLowestSetBit), uiIndex);
                        break;
                }
            }
            return str;
        }
    }
}
