/*
 * Turns one 32-bit ARM64 Advanced SIMD "three different" instruction word into a text line for the
 * disassembler. Fields are decoded in a fixed order: flag bits, then size and opcode, then
 * arrangement strings, then register numbers. The U bit and the four opcode bits are merged into
 * one key, and a switch on that key picks a mnemonic. Every matched case uses the same operand
 * layout. Any key the switch does not list returns the "???" placeholder.
 */
using System;
using PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64;
using PELTELOR.ElreVia.CodeSpy.M2MCommObject;
using PELTELOR.ElreVia.Utilities;
using SharpDisasm;
using SharpDisasm.Udis86;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Returns the assembly text for one instruction word, or "???" when the merged opcode key
        /// matches no case. The method is static and keeps no state, so it can be called for each
        /// word in any order.
        /// </summary>
        private static String DisassembleAdvSIMDThreeDifferent(uint uiInstruction)
        {
            // This placeholder is returned unchanged whenever no switch case matches, for example
            // opcode key 0x0F, 0x19, 0x1B or 0x1D.
            String sDis = "???";
            // Q (bit 30) picks between the plain mnemonic and its "2" form below, and it is also
            // passed to GetTb to choose the source arrangement.
            bool Q = GetBit(uiInstruction, 30);
            bool U = GetBit(uiInstruction, 29);
            // The two-bit size field is the only input to GetTa, and together with Q the only
            // input to GetTb.
            uint size = GetBits(uiInstruction, 22, 2);
            // U is moved up to bit 4 above the four opcode bits, so signed and unsigned forms get
            // separate keys. For example, U=1 with bits 15..12 = 0b1000 gives 0x10 | 0x08 = 0x18,
            // which is umlal, while U=0 with the same bits gives 0x08, which is smlal.
            uint opcode = GetBits(uiInstruction, 12, 4) | (U ? (uint)1 << 4 : 0x00);
            // The arrangement from GetTa(size) is applied only to the destination register in
            // every case below.
            String arrangement = GetTa(size);
            // The arrangement from GetTb(Q, size) is applied to both source registers, Rn and Rm,
            // in every case below.
            String arrangement_long = GetTb(Q, size);
            GetT(Q, (size & 1) + 2);
            // Register numbers are read before the switch and are shared by all cases; only the
            // mnemonic text differs from case to case.
            uint Rn = GetRn(uiInstruction);
            uint Rm = GetRm(uiInstruction);
            uint Rd = GetRd(uiInstruction);
            // With Q set, the ARM64 "2" suffix marks the form that reads the upper halves of the
            // source vectors. For example, Q=1 on key 0x0C gives "smull2", and Q=0 gives "smull".
            String dir = Q ? "2" : "";
            // Keys 0x00 to 0x0E are the U=0 forms and 0x10 to 0x1C are the U=1 forms. Unsigned
            // keys are listed only where the switch has a case, so gaps such as 0x19 and 0x1B fall
            // through to "???".
            switch (opcode)
            {
                case 0x00:
                    // The mnemonic plus suffix is left-aligned in an 8-character field, so
                    // operands start in the same column for mnemonics of up to seven characters.
                    // Each register name is followed by "." and its arrangement string.
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "saddl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x01:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "saddw" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x02:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "ssubl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x03:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "ssubw" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x04:
                    // The narrowing high-half forms addhn, subhn, raddhn and rsubhn use the same
                    // Rd-with-arrangement, Rn and Rm-with-arrangement_long layout as the widening
                    // forms.
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "addhn" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x05:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sabal" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x06:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "subhn" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x07:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sabdl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x08:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smlal" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x09:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqdmlal" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x0A:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smlsl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x0B:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqdmlsl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x0C:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smull" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x0D:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqdmull" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x0E:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "pmull" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                // Starting here, U=1 sets bit 4 of the key, so each unsigned mnemonic sits 0x10
                // above its signed counterpart. For example, saddl at 0x00 pairs with uaddl at
                // 0x10.
                case 0x10:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uaddl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x11:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uaddw" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x12:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "usubl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x13:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "usubw" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x14:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "raddhn" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x15:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uabal" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x16:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "rsubhn" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x17:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uabdl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                case 0x18:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umlal" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                // Key 0x1A is listed, but 0x19 (the U=1 partner of sqdmlal) is not, so that key
                // returns "???".
                case 0x1A:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umlsl" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
                // Key 0x1C is the last listed case. Keys 0x1D, 0x1E and 0x1F, like 0x0F, return
                // the placeholder.
                case 0x1C:
                    sDis = String.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umull" + dir, GetFPURegName(Rd, FPUSize.None), arrangement, GetFPURegName(Rn, FPUSize.None), arrangement_long, GetFPURegName(Rm, FPUSize.None), arrangement_long);
                    break;
            }
            // The result is either the formatted instruction or "???", and never null, because
            // sDis starts from a non-null literal.
            return sDis;
        }
    }
}
