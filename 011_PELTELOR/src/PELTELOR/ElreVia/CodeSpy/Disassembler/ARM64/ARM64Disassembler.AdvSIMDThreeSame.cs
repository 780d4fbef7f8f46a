/*
 * Turns one 32-bit Advanced SIMD "three same" instruction word into assembly text. It reads Q, U
 * and the size field from the word and folds them with the five-bit opcode into one key. A switch
 * on that key picks the mnemonic and the operand suffix: integer cases use spre, floating-point
 * cases use spFpe, and the logical cases use a byte arrangement chosen by Q alone. Nothing is
 * stored between calls, since every value comes from the argument and the static helpers of the
 * partial class. Any word can therefore be decoded in any order, and each call yields either one
 * formatted line or "???".
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Decodes one 32-bit vector instruction with three registers of the same element size into
        /// "mnemonic Vd.T, Vn.T, Vm.T" text. The mnemonic is left-aligned in an 8-character field.
        /// </summary>
        private static string DisassembleAdvSIMDThreeSame(uint uiInstruction)
        {
            // Returned unchanged when no case matches the key. Keys 0x03 and 0x97, and any value
            // above 0x9F that is not a logical key, end up here.
            string sRes = "???";
            // Q is bit 30. It is passed to GetT together with the element size, so it takes part
            // in every arrangement suffix.
            bool Q = GetBit(uiInstruction, 30);
            // U is bit 29. In the key it separates each signed operation from its unsigned
            // counterpart and the first logical group from the second.
            bool U = GetBit(uiInstruction, 29);
            // Bits 23..22 of the instruction word. For integer operations this is the element
            // size; for the logical group it is part of the opcode.
            uint size = GetBits(uiInstruction, 22, 2);
            // Packs the decode key as opcode (bits 15..11) in key bits 0-4, size in bits 5-6 and U
            // in bit 7. For example, opcode 0x03 with U set and size 2 gives 0x03 | 0x40 | 0x80 =
            // 0xC3, which is the "bit" case below.
            uint opcodeU = GetBits(uiInstruction, 11, 5) | (U ? (uint)1 << 7 : (uint)0) | (size << 5);

            // Integer operations use the full two-bit size, so their arrangement follows both size
            // bits together with Q.
            string spre = GetT(Q, size);
            // Floating-point lanes take their width from the low size bit alone. Adding 2 maps it
            // onto the size codes 2 and 3, which are the 32-bit and 64-bit element codes, the same
            // ones spre would get from an integer size of 2 or 3.
            string spFpe = GetT(Q, (size & 1) + 2);
            // The three register numbers are read once, before the switch, so every case formats
            // the same values. They are read even when the key later falls through to "???".
            uint Rn = GetRn(uiInstruction);
            uint Rm = GetRm(uiInstruction);
            uint Rd = GetRd(uiInstruction);

            // The size bits only select the mnemonic for the logical group (opcode 0x03). Every
            // other key has bits 5 and 6 masked out, leaving U<<7 | opcode, so one case covers all
            // four element sizes. For example, opcode 0x10 with U set and size 1 gives 0xB0, which
            // masks to 0x90 and decodes as "sub".
            switch (GetBits(uiInstruction, 11, 5) == 0x03 ? opcodeU : opcodeU & ~(uint)0x60)
            {
                // Worked example: U clear, opcode 0 and size 1 give a key of 0x20. The mask
                // reduces it to 0x00, so the text is shadd with the suffix GetT(Q, 1).
                case 0x00 /*00000*/:
                    // Every vector operand is printed with the same arrangement suffix, because
                    // all three registers share one element size.
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "shadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x01 /*00001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x02 /*00010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "srhadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x04 /*00100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "shsub", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x05 /*00101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqsub", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // The integer compare cases use the same three-operand layout as the arithmetic
                // ones. cmgt pairs with cmhi at 0x86, and cmge pairs with cmhs at 0x87.
                case 0x06 /*00110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmgt", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x07 /*00111*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmge", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // Keys 0x08 to 0x0B form the shift group. Each key has a U-set partner exactly
                // 0x80 higher: ushl, uqshl, urshl and uqrshl.
                case 0x08 /*01000*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x09 /*01001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x0A /*01010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "srshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x0B /*01011*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqrshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // Keys 0x0C to 0x0F map to one mnemonic each, whatever the element size, because
                // the size bits were masked out of the switch value.
                case 0x0C /*01100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smax", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x0D /*01101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smin", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // sabd and saba use the same layout as the other integer cases. Their U-set
                // partners, uabd and uaba, sit at 0x8E and 0x8F.
                case 0x0E /*01110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sabd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x0F /*01111*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "saba", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // The mask matters most here. With U clear, opcode 0x10 at sizes 0 to 3 gives keys
                // 0x10, 0x30, 0x50 and 0x70 before masking, and all four land on this label.
                case 0x10 /*10000*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "add", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x11 /*10001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmtst", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // mla pairs with mls at 0x92, and mul pairs with pmul at 0x93. Here the U bit, not
                // the size, separates the two mnemonics of each pair.
                case 0x12 /*10010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "mla", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x13 /*10011*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "mul", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // The pairwise forms still print three registers with one shared suffix. smaxp and
                // sminp pair with umaxp and uminp at 0x94 and 0x95.
                case 0x14 /*10100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "smaxp", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x15 /*10101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sminp", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // sqdmulh pairs with the U-set key 0x96, which prints sqrdmulh.
                case 0x16 /*10110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqdmulh", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x17 /*10111*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "addp", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x18 /*11000*/:
                    // Bit 6 of opcodeU is the high bit of the size field. In the floating-point
                    // cases it picks the second mnemonic of each pair. The low size bit has
                    // already been used for the lane width in spFpe, so it must not take part in
                    // this choice.
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmaxnm", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fminnm", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // The bit 6 test reads the unmasked opcodeU rather than the switch value. The
                // switch value has that bit cleared, but opcodeU still holds the size high bit, so
                // the pair choice stays possible.
                case 0x19 /*11001*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmla", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmls", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Worked example: opcode 0x1A, U clear and size 2 give opcodeU 0x5A. The switch
                // sees 0x1A and bit 6 is set, so the text is fsub with GetT(Q, 2). Size 3 gives
                // 0x7A, which is also fsub but with GetT(Q, 3).
                case 0x1A /*11010*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fadd", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fsub", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                case 0x1B /*11011*/:
                    // This case has no branch for bit 6 set, so with that bit set the text stays
                    // "???". The 0x1C and 0x9B cases behave the same way.
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmulx", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                case 0x1C /*11100*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fcmeq", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Sizes 0 and 1 print fmlal, and sizes 2 and 3 print fmlsl. The suffix comes from
                // the low size bit, so size 1 and size 3 both use GetT(Q, 3).
                case 0x1D /*11101*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmlal", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmlsl", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Example: size 1 leaves bit 6 clear and prints fmax with GetT(Q, 3). Size 3 sets
                // bit 6 and prints fmin with the same suffix.
                case 0x1E /*11110*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmax", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmin", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // This is the last U-clear floating-point key. The logical keys are listed next;
                // their place in the source does not matter, because every case label is a
                // distinct constant.
                case 0x1F /*11111*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "frecps", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "frsqrts", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // This is the only opcode whose key keeps the size bits. With U clear, sizes 0 to
                // 3 give and, bic, orr and orn as 0x03, 0x23, 0x43 and 0x63. The logical forms
                // print every register with the byte arrangement that Q selects.
                case 0x03 /*00011*/:
                    // The format string reuses argument 4 for all three suffixes, so only four
                    // values follow the mnemonic, and spre and spFpe go unused. GetT(Q, 0) ignores
                    // the size field, because the size bits were spent on choosing the mnemonic.
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "and", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                // Key 0x23 is U clear with size 1. For opcode 0x03 the switch value is opcodeU
                // unchanged, so the size bits reach these labels.
                case 0x23 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "bic", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                // Key 0x43 is size 2. All eight logical keys from 0x03 to 0xE3 have a case, so
                // opcode 0x03 never falls through to "???", whatever U and size hold.
                case 0x43 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "orr", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                case 0x63 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "orn", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                // Keys from 0x80 up have U set. Each one pairs with the case 0x80 lower, for
                // example uhadd with shadd and cmhi with cmgt.
                case 0x80 /*00000*/:
                    // Worked example: U set, opcode 0 and size 2 give 0x80 | 0x40 = 0xC0. The mask
                    // turns that into 0x80, so uhadd is printed with GetT(Q, 2).
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uhadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x81 /*00001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uqadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x82 /*00010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "urhadd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x84 /*00100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uhsub", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x85 /*00101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uqsub", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // cmhi and cmhs are the U-set partners of cmgt and cmge. Only the mnemonic
                // changes; the operand layout and spre stay the same.
                case 0x86 /*00110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmhi", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x87 /*00111*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmhs", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // The four U-set shift forms from 0x88 to 0x8B mirror 0x08 to 0x0B one for one.
                case 0x88 /*01000*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "ushl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x89 /*01001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uqshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x8A /*01010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "urshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x8B /*01011*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uqrshl", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // umax and umin mirror smax and smin at 0x0C and 0x0D, and they take their suffix
                // from the full size field through spre.
                case 0x8C /*01100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umax", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x8D /*01101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umin", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x8E /*01110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uabd", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x8F /*01111*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uaba", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // With U set, opcode 0x10 gives sub for every size. Keys 0x90, 0xB0, 0xD0 and 0xF0
                // all mask to this label.
                case 0x90 /*10000*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sub", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x91 /*10001*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "cmeq", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // mls is the U-set partner of mla at 0x12.
                case 0x92 /*10010*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "mls", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // pmul pairs with mul at 0x13. It uses spre like the other integer cases, so its
                // suffix follows the full size field.
                case 0x93 /*10011*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "pmul", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x94 /*10100*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "umaxp", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                case 0x95 /*10101*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "uminp", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // sqrdmulh is the U-set partner of sqdmulh at 0x16. No case follows at 0x97, so
                // the U-set integer range ends here.
                case 0x96 /*10110*/:
                    sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "sqrdmulh", GetFPURegName(Rd, FPUSize.None), spre, GetFPURegName(Rn, FPUSize.None), spre, GetFPURegName(Rm, FPUSize.None), spre);
                    break;
                // The floating-point keys with U set decode to pairwise, absolute or compare
                // forms. Bit 6 again picks the second mnemonic of each pair.
                case 0x98 /*11000*/:
                    // Worked example: opcode 0x18, U set and size 3 give opcodeU 0xF8. The switch
                    // sees 0x98 and bit 6 is set, so fminnmp is printed with GetT(Q, 3).
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmaxnmp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fminnmp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                case 0x99 /*11001*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmlal", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmlsl", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Size 0 or 1 prints faddp, and size 2 or 3 prints fabd. Both take their lane
                // width from the low size bit.
                case 0x9A /*11010*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "faddp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fabd", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                case 0x9B /*11011*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmul", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Example: size 2 sets bit 6 and prints fcmgt with GetT(Q, 2). Size 0 prints fcmge
                // with that same suffix, because (0 & 1) + 2 is 2.
                case 0x9C /*11100*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fcmge", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fcmgt", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // facge and facgt follow the same split as the pair above: the high size bit picks
                // the mnemonic, and the low size bit picks the lane width.
                case 0x9D /*11101*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "facge", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "facgt", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // Sizes 0 and 1 print fmaxp, and sizes 2 and 3 print fminp, each with spFpe.
                case 0x9E /*11110*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fmaxp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fminp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                case 0x9F /*11111*/:
                    if (!GetBit(opcodeU, 6))
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fdiv", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    else
                        sRes = string.Format("{0,-8}{1}.{2}, {3}.{4}, {5}.{6}", "fminp", GetFPURegName(Rd, FPUSize.None), spFpe, GetFPURegName(Rn, FPUSize.None), spFpe, GetFPURegName(Rm, FPUSize.None), spFpe);
                    break;
                // With U set, the logical opcode selects eor, bsl, bit and bif by size 0 to 3,
                // which gives keys 0x83, 0xA3, 0xC3 and 0xE3.
                case 0x83 /*00011*/:
                    // Like the U-clear logical keys, these print every register with GetT(Q, 0).
                    // For example, eor with Q set and eor with Q clear differ only in that suffix.
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "eor", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                // 0xA3 is 0x03 | 0x20 | 0x80, which is U set with size 1.
                case 0xA3 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "bsl", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                case 0xC3 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "bit", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
                // 0xE3 is the highest logical key, 0x03 | 0x60 | 0x80, which is U set with size 3.
                case 0xE3 /*00011*/:
                    sRes = string.Format("{0,-8}{1}.{4}, {2}.{4}, {3}.{4}", "bif", GetFPURegName(Rd, FPUSize.None), GetFPURegName(Rn, FPUSize.None), GetFPURegName(Rm, FPUSize.None), GetT(Q, 0));
                    break;
            }
            // The caller gets either one formatted line or the "???" marker. The switch itself
            // raises no exception, so a caller that must tell the two apart has to compare against
            // that string.
            return sRes;
        }
    }
}
