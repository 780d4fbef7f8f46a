/*
 * Turns raw TriCore code bytes into one listing line per four-byte word. Disassemble reads a word
 * from the context's reader, may pass it through BitHelper.Swap, and writes an address,
 * breakpoint-marker and raw-word prefix into a StringBuilder. It then calls
 * DisassembleInstruction, which wraps DisassembleInstructionIntern and turns its returned width
 * into a boolean. The intern method picks a 32-bit or 16-bit table by bit 0 of the low byte,
 * switches on that byte and, for most groups, on a secondary field whose position and width vary
 * per group. Each leaf fills one Disassembly object, and PrintOut appends it to the same builder.
 * Every call overwrites Successful and Result.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using System.Text;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.TriCore
{
    /// <summary>
    /// Keeps two configuration switches and the outcome of the last call as instance properties.
    /// Disassemble writes Successful and Result on every call and the caller reads them afterwards,
    /// so another Disassemble call on the same instance in between would replace them before they
    /// are read. The two decoding methods below are static and keep nothing between words; all
    /// per-word state lives in locals and in the builder passed down.
    /// </summary>
    public class TriCoreDisassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Defaults to 4, which equals the number of bytes Disassemble reads per call.
        /// </summary>
        public uint Offset { get; set; } = 4;
        /// <summary>
        /// Set by the caller before Disassemble runs. BinaryReader.ReadUInt32 assembles its four
        /// bytes little-endian, so with this flag false the byte at the lowest address becomes the
        /// low byte of the word and therefore the main opcode byte. With it true, BitHelper.Swap is
        /// applied to the word before the prefix is formatted or any field is read.
        /// </summary>
        public bool MotorolaByteOrder { get; set; }
        public bool Isx86_64 { get; set; } // the class does have no meaning in this case but needs to be exist as property

        /// <summary>
        /// Written by every Disassemble call. It reflects the width the decoder reported, not
        /// whether the word was recognised. A word with bit 0 of its low byte set reports true even
        /// when it prints as Unknown. A word with that bit clear reports false, even when it
        /// decodes to a named 16-bit mnemonic.
        /// </summary>
        public bool Successful { get; set; }
        /// <summary>
        /// Replaced on each call with the full line: the fixed prefix followed by whatever PrintOut
        /// appended. Earlier lines are not kept here, so a caller building a listing has to copy
        /// each line out before the next call.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Decodes one instruction from the context's reader at the context's offset. It sets
        /// Successful and Result and advances the reader by four bytes.
        /// </summary>
        public void Disassemble(DisassemblyContext disassemblyContext)
        {
            // A new builder per call keeps each Result independent of the previous word. Both the
            // prefix and the decoded text go into this one instance, and the prefix is written
            // first.
            StringBuilder sb = new StringBuilder();

            bool bBP = disassemblyContext.IsBreakpoint;
            // The address comes from the context, not from the reader's stream position. It is
            // printed in the prefix and handed to DisassembleInstruction, which passes it on only
            // for the relative-branch forms.
            uint uiStartAddress = disassemblyContext.Offset;
            // Four bytes are always consumed per call, whatever width the decoded instruction
            // turns out to have.
            uint uiInstruction = disassemblyContext.BinaryReader.ReadUInt32();
            // The swap must come before the formatting and decoding below. Both the raw-word
            // column and every bit field are read from the swapped value, so moving the swap later
            // would show one order and decode another.
            if (MotorolaByteOrder)
                BitHelper.Swap(ref uiInstruction);

            // Two spaces stand in when there is no breakpoint, so the marker column stays the same
            // width either way.
            string BP = "  ";
            // This flag only chooses the marker text. It has no effect on decoding or on
            // Successful.
            if (bBP)
                BP = "BP";
            // Fixed-width prefix: 8 hex digits of address, the two-character marker, 8 hex digits
            // of the word, then a colon and a tab. Example: address 0x80000010 with a breakpoint
            // and word 0x0000003B gives "80000010 BP 0000003B:" followed by a tab.
            sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, BP, uiInstruction);
            // DisassembleInstruction appends the mnemonic and operands after the prefix already in
            // sb and returns whether the 32-bit path ran. Example: word 0x0000003B has bit 0 set,
            // prints MOV and sets Successful to true. Word 0x00000022 has bit 0 clear, prints
            // 16_ADDS and sets it to false.
            Successful = DisassembleInstruction(uiInstruction, uiStartAddress, sb);
            // Result holds whatever was built, even when Successful is false, so the text is never
            // left empty.
            Result = sb.ToString();
        }

        /// <summary>
        /// True only for a 32-bit instruction.
        /// </summary>
        private static bool DisassembleInstruction(UInt32 uiInstruction, UInt32 uiStartAddress, StringBuilder sb)
        {
            // Only the 32-bit path returns 4. A 16-bit opcode returns 2, so Successful is false
            // for it even though a line of text was still produced.
            if (DisassembleInstructionIntern(uiInstruction, uiStartAddress, sb) != 4)
                return false;
            // Reached for every word on the 32-bit path, including those printed as Unknown,
            // because the intern method returns 4 for that whole branch no matter which leaf was
            // taken.
            return true;
        }

        /// <summary>
        /// Decodes one word, appends the mnemonic and operands to sb and returns the width in
        /// bytes: 4 for the 32-bit path, 2 for the 16-bit path. The main opcode is the low byte;
        /// each group then reads its own secondary field, whose position and width vary by group.
        /// </summary>
        private static int DisassembleInstructionIntern(UInt32 uiInstruction, UInt32 uiStartAddress, StringBuilder sb)
        {
            // Opcode (main criteria we use for distinction)

            // Optional modifier 
            byte opc = (byte)BitHelper.GetBits(uiInstruction, 0, 8);
            // Holds the secondary selector for most groups. It is filled from different positions
            // and widths per group: bits 20..27, 21..27, 21..23, 21..22, 22..27, bit 31 alone,
            // 16..23 or 12..15. Its value only means something inside the case that just set it.
            // Being a byte, it can only carry fields of up to 8 bits.
            byte OPC2_9_8 = 0;
            // Used only by the absolute-address groups, which read the 2 bits at 26..27 into it,
            // so its value is always one of 0..3 when a switch reads it.
            byte OPC2_6_4 = 0;
            // A uint rather than a byte because the 0x73, 0x93 and 0xB3 groups read 12- or 10-bit
            // fields. A byte cast would keep only the low 8 bits of those, so under 0x73 a
            // selector of 0x10A would collapse onto 0x00A and print MUL.
            uint OPC2_3_0 = 0;

            // Every branch below calls Set before PrintOut, including each default. Without that,
            // this empty placeholder would be what gets printed.
            Disassembly disass = new Disassembly("", "", 0, 0);
            // Bit 0 of the opcode byte picks the width. If it is set, the whole 32-bit word is one
            // instruction; if it is clear, only the low 16 bits are decoded. Example: 0x3B has bit
            // 0 set and goes down the 32-bit path; 0x22 has it clear and goes to the 16-bit
            // switch.
            if ((opc & 0x01) == 1)
            {
                // The outer switch is keyed on the whole low byte, bit 0 included, and every label
                // in it is odd. A byte can therefore only reach a label on the path that its bit 0
                // already selected.
                switch (opc)
                {
                    // The three move-immediate opcodes need no secondary field: the opcode byte
                    // alone picks both the mnemonic and the operand template. MOV 0x3B and MOV.U
                    // 0xBB differ only in bit 7 of that byte.
                    case 0x3B:
                        disass.Set("MOV", "Dc, const16", uiInstruction); break;
                    case 0xBB:
                        disass.Set("MOV.U", "Dc, const16", uiInstruction); break;
                    case 0x7B:
                        disass.Set("MOVH", "Dc, const16", uiInstruction); break;
                    // Register-to-register data group. Almost every row prints Dc, Da, Db, and a
                    // few print fewer operands or an Ec destination.
                    case 0x0B:
                        // Secondary opcode for this group: the 8 bits starting at bit 20. The same
                        // value means different instructions in different opcode groups. 0x3B here
                        // is SH.GE, while 0x3B as the main opcode is MOV.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        // Worked example: word 0x0100000B has (0x0100000B >> 20) & 0xFF = 0x10 and
                        // prints EQ. Word 0x0900000B gives 0x90 and prints EQ.W.
                        switch (OPC2_9_8)
                        {
                            // The add family uses the low bits of the selector for its variants:
                            // 0x00 ADD, 0x02 ADDS, 0x03 ADDS.U, 0x04 ADDX, 0x05 ADDC. The subtract
                            // family repeats the same pattern 8 higher, 0x08 to 0x0D. Selectors
                            // 0x01, 0x06, 0x07 and 0x09 are not listed and print Unknown.
                            case 0x00:
                                disass.Set("ADD", "Dc, Da, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("ADDS", "Dc, Da, Db", uiInstruction); break;
                            case 0x03:
                                disass.Set("ADDS.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x04:
                                disass.Set("ADDX", "Dc, Da, Db", uiInstruction); break;
                            case 0x05:
                                disass.Set("ADDC", "Dc, Da, Db", uiInstruction); break;

                            case 0x08:
                                disass.Set("SUB", "Dc, Da, Db", uiInstruction); break;
                            case 0x0A:
                                disass.Set("SUBS", "Dc, Da, Db", uiInstruction); break;
                            case 0x0B:
                                disass.Set("SUBS.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x0C:
                                disass.Set("SUBX", "Dc, Da, Db", uiInstruction); break;
                            case 0x0D:
                                disass.Set("SUBC", "Dc, Da, Db", uiInstruction); break;

                            // These rows print only Dc and Db, so no Da operand appears in the
                            // line for MOV, ABS or ABSS even though the word still has bits at
                            // that position.
                            case 0x1F:
                                disass.Set("MOV", "Dc, Db", uiInstruction); break;
                            case 0x1C:
                                disass.Set("ABS", "Dc, Db", uiInstruction); break;
                            case 0x1D:
                                disass.Set("ABSS", "Dc, Db", uiInstruction); break;
                            case 0x0E:
                                disass.Set("ABSDIF", "Dc, Da, Db", uiInstruction); break;
                            case 0x0F:
                                disass.Set("ABSDIFS", "Dc, Da, Db", uiInstruction); break;

                            // The .B and .H forms sit 0x40 and 0x60 above the word form and keep
                            // its low bits: MIN 0x18, MIN.B 0x58, MIN.H 0x78. MIN.U 0x19 pairs
                            // with MIN.BU 0x59 and MIN.HU 0x79, and MAX follows the same layout
                            // from 0x1A.
                            case 0x18:
                                disass.Set("MIN", "Dc, Da, Db", uiInstruction); break;
                            case 0x19:
                                disass.Set("MIN.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x58:
                                disass.Set("MIN.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x78:
                                disass.Set("MIN.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x59:
                                disass.Set("MIN.BU", "Dc, Da, Db", uiInstruction); break;
                            case 0x79:
                                disass.Set("MIN.HU", "Dc, Da, Db", uiInstruction); break;

                            case 0x1A:
                                disass.Set("MAX", "Dc, Da, Db", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MAX.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x5A:
                                disass.Set("MAX.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x7A:
                                disass.Set("MAX.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x5B:
                                disass.Set("MAX.BU", "Dc, Da, Db", uiInstruction); break;
                            case 0x7B:
                                disass.Set("MAX.HU", "Dc, Da, Db", uiInstruction); break;

                            // Saturation keeps the same 0x40/0x60 split for byte and halfword.
                            // These templates list only Dc and Da, and no word-width SAT row is
                            // listed at 0x1E or 0x1F.
                            case 0x5E:
                                disass.Set("SAT.B", "Dc, Da", uiInstruction); break;
                            case 0x5F:
                                disass.Set("SAT.BU", "Dc, Da", uiInstruction); break;
                            case 0x7E:
                                disass.Set("SAT.H", "Dc, Da", uiInstruction); break;
                            case 0x7F:
                                disass.Set("SAT.HU", "Dc, Da", uiInstruction); break;

                            // Bit 7 of the selector, which is word bit 27, separates the .W rows
                            // from the plain ones: EQ 0x10 and EQ.W 0x90, LT 0x12 and LT.W 0x92,
                            // LT.U 0x13 and LT.WU 0x93.
                            case 0x10:
                                disass.Set("EQ", "Dc, Da, Db", uiInstruction); break;
                            case 0x90:
                                disass.Set("EQ.W", "Dc, Da, Db", uiInstruction); break;
                            case 0x11:
                                disass.Set("NE", "Dc, Da, Db", uiInstruction); break;

                            // The byte and halfword less-than rows again sit 0x40 and 0x60 above
                            // the word rows: LT.B 0x52, LT.H 0x72, LT.BU 0x53, LT.HU 0x73.
                            case 0x12:
                                disass.Set("LT", "Dc, Da, Db", uiInstruction); break;
                            case 0x13:
                                disass.Set("LT.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x92:
                                disass.Set("LT.W", "Dc, Da, Db", uiInstruction); break;
                            case 0x93:
                                disass.Set("LT.WU", "Dc, Da, Db", uiInstruction); break;
                            case 0x52:
                                disass.Set("LT.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x72:
                                disass.Set("LT.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x53:
                                disass.Set("LT.BU", "Dc, Da, Db", uiInstruction); break;
                            case 0x73:
                                disass.Set("LT.HU", "Dc, Da, Db", uiInstruction); break;

                            // GE has only the word pair 0x14 and 0x15. No .B, .H or .W rows are
                            // listed for it, so selectors 0x54, 0x74 and 0x94 print Unknown.
                            case 0x14:
                                disass.Set("GE", "Dc, Da, Db", uiInstruction); break;
                            case 0x15:
                                disass.Set("GE.U", "Dc, Da, Db", uiInstruction); break;

                            // The accumulating compare families share one internal order from
                            // different bases. EQ, NE, LT, LT.U, GE, GE.U run 0x20..0x25 for AND,
                            // 0x27..0x2C for OR, 0x2F..0x34 for XOR and 0x37..0x3C for SH. The
                            // gaps between families, such as 0x26, 0x2D, 0x2E, 0x35 and 0x36, are
                            // unlisted and print Unknown.
                            case 0x20:
                                disass.Set("AND.EQ", "Dc, Da, Db", uiInstruction); break;
                            case 0x21:
                                disass.Set("AND.NE", "Dc, Da, Db", uiInstruction); break;
                            case 0x22:
                                disass.Set("AND.LT", "Dc, Da, Db", uiInstruction); break;
                            case 0x23:
                                disass.Set("AND.LT.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x24:
                                disass.Set("AND.GE", "Dc, Da, Db", uiInstruction); break;
                            case 0x25:
                                disass.Set("AND.GE.U", "Dc, Da, Db", uiInstruction); break;

                            case 0x27:
                                disass.Set("OR.EQ", "Dc, Da, Db", uiInstruction); break;
                            case 0x28:
                                disass.Set("OR.NE", "Dc, Da, Db", uiInstruction); break;
                            case 0x29:
                                disass.Set("OR.LT", "Dc, Da, Db", uiInstruction); break;
                            case 0x2A:
                                disass.Set("OR.LT.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x2B:
                                disass.Set("OR.GE", "Dc, Da, Db", uiInstruction); break;
                            case 0x2C:
                                disass.Set("OR.GE.U", "Dc, Da, Db", uiInstruction); break;

                            case 0x2F:
                                disass.Set("XOR.EQ", "Dc, Da, Db", uiInstruction); break;
                            case 0x30:
                                disass.Set("XOR.NE", "Dc, Da, Db", uiInstruction); break;
                            case 0x31:
                                disass.Set("XOR.LT", "Dc, Da, Db", uiInstruction); break;
                            case 0x32:
                                disass.Set("XOR.LT.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x33:
                                disass.Set("XOR.GE", "Dc, Da, Db", uiInstruction); break;
                            case 0x34:
                                disass.Set("XOR.GE.U", "Dc, Da, Db", uiInstruction); break;

                            case 0x37:
                                disass.Set("SH.EQ", "Dc, Da, Db", uiInstruction); break;
                            case 0x38:
                                disass.Set("SH.NE", "Dc, Da, Db", uiInstruction); break;
                            case 0x39:
                                disass.Set("SH.LT", "Dc, Da, Db", uiInstruction); break;
                            case 0x3A:
                                disass.Set("SH.LT.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x3B:
                                disass.Set("SH.GE", "Dc, Da, Db", uiInstruction); break;
                            case 0x3C:
                                disass.Set("SH.GE.U", "Dc, Da, Db", uiInstruction); break;

                            // EQANY.B 0x56 and EQANY.H 0x76 keep the 0x40/0x60 spacing, but no
                            // word-width EQANY row is listed at 0x16.
                            case 0x56:
                                disass.Set("EQANY.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x76:
                                disass.Set("EQANY.H", "Dc, Da, Db", uiInstruction); break;

                            // Packed add and subtract use the same spacing as MIN and MAX: ADD.B
                            // 0x40 and ADD.H 0x60. SUB.B 0x48 and SUB.H 0x68 sit eight above their
                            // add counterparts, as SUB does above ADD.
                            case 0x40:
                                disass.Set("ADD.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x60:
                                disass.Set("ADD.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x62:
                                disass.Set("ADDS.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x63:
                                disass.Set("ADDS.HU", "Dc, Da, Db", uiInstruction); break;

                            case 0x48:
                                disass.Set("SUB.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x68:
                                disass.Set("SUB.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x6A:
                                disass.Set("SUBS.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x6B:
                                disass.Set("SUBS.HU", "Dc, Da, Db", uiInstruction); break;

                            // ABS.B 0x5C and ABS.H 0x7C come from ABS 0x1C, and ABSS.H 0x7D from
                            // ABSS 0x1D. No ABSS.B row is listed at 0x5D.
                            case 0x5C:
                                disass.Set("ABS.B", "Dc, Db", uiInstruction); break;
                            case 0x7C:
                                disass.Set("ABS.H", "Dc, Db", uiInstruction); break;
                            case 0x7D:
                                disass.Set("ABSS.H", "Dc, Db", uiInstruction); break;

                            // ABSDIF.B 0x4E and ABSDIF.H 0x6E sit 0x40 and 0x60 above ABSDIF 0x0E.
                            // ABSDIFS has only the halfword row 0x6F.
                            case 0x4E:
                                disass.Set("ABSDIF.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x6E:
                                disass.Set("ABSDIF.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x6F:
                                disass.Set("ABSDIFS.H", "Dc, Da, Db", uiInstruction); break;

                            // EQ.B 0x50 and EQ.H 0x70 follow the same spacing from EQ 0x10.
                            case 0x50:
                                disass.Set("EQ.B", "Dc, Da, Db", uiInstruction); break;
                            case 0x70:
                                disass.Set("EQ.H", "Dc, Da, Db", uiInstruction); break;

                            // These four rows print an Ec operand where the rest of the group
                            // prints Dc. The rows at 0x80 and 0x81 both print MOV and differ only
                            // in whether Da appears.
                            case 0x82:
                                disass.Set("XPOSE.H", "Ec, Da, Db", uiInstruction); break;
                            case 0x83:
                                disass.Set("XPOSE.B", "Ec, Da, Db", uiInstruction); break;
                            case 0x80:
                                disass.Set("MOV", "Ec, Db", uiInstruction); break;
                            case 0x81:
                                disass.Set("MOV", "Ec, Da, Db", uiInstruction); break;
                            // Reached for any 8-bit value not listed above. The method still
                            // returns 4 afterwards, so an unknown selector inside a 32-bit group
                            // leaves Successful true with the Unknown text.
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Immediate counterpart of the 0x0B group: each row puts const9 or const9u
                    // where that group puts Db.
                    case 0x8B:
                        // This group reads a 7-bit field from bit 21, not 8 bits from bit 20 as
                        // opcode 0x0B does. Bit 20 is not part of the selector here.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 7);
                        // Worked example: word 0x0100008B gives (0x0100008B >> 21) & 0x7F = 8, so
                        // RSUB is printed. Setting bit 20 as well, as in 0x0110008B, still gives
                        // 8.
                        switch (OPC2_9_8)
                        {
                            // Each unsigned row prints const9u where its signed sibling prints
                            // const9, for instance ADDS at 0x02 against ADDS.U at 0x03. For
                            // mnemonics this group shares with opcode 0x0B, the selector numbers
                            // are the same.
                            case 0x00:
                                disass.Set("ADD", "Dc, Da, const9", uiInstruction); break;
                            case 0x02:
                                disass.Set("ADDS", "Dc, Da, const9", uiInstruction); break;
                            case 0x03:
                                disass.Set("ADDS.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x04:
                                disass.Set("ADDX", "Dc, Da, const9", uiInstruction); break;
                            case 0x05:
                                disass.Set("ADDC", "Dc, Da, const9", uiInstruction); break;

                            case 0x08:
                                // At 0x08..0x0B this group prints RSUB rows where opcode 0x0B
                                // prints SUB rows at the same numbers. Selectors 0x0C and 0x0D,
                                // which are SUBX and SUBC there, are not listed here and print
                                // Unknown.
                                disass.Set("RSUB", "Dc, Da, const9", uiInstruction); break;
                            case 0x0A:
                                disass.Set("RSUBS", "Dc, Da, const9", uiInstruction); break;
                            case 0x0B:
                                disass.Set("RSUBS.U", "Dc, Da, const9u", uiInstruction); break;

                            case 0x0E:
                                disass.Set("ABSDIF", "Dc, Da, const9", uiInstruction); break;
                            case 0x0F:
                                disass.Set("ABSDIFS", "Dc, Da, const9", uiInstruction); break;

                            // MIN and MAX keep the numbers 0x18..0x1B from the register group. The
                            // byte and halfword rows at 0x58..0x7B have no immediate form here and
                            // print Unknown.
                            case 0x18:
                                disass.Set("MIN", "Dc, Da, const9", uiInstruction); break;
                            case 0x19:
                                disass.Set("MIN.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MAX", "Dc, Da, const9", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MAX.U", "Dc, Da, const9u", uiInstruction); break;

                            // EQ through GE.U keep 0x10..0x15. A .W row at 0x90 could not be
                            // reached here in any case, since a 7-bit field never exceeds 0x7F.
                            case 0x10:
                                disass.Set("EQ", "Dc, Da, const9", uiInstruction); break;
                            case 0x11:
                                disass.Set("NE", "Dc, Da, const9", uiInstruction); break;
                            case 0x12:
                                disass.Set("LT", "Dc, Da, const9", uiInstruction); break;
                            case 0x13:
                                disass.Set("LT.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x14:
                                disass.Set("GE", "Dc, Da, const9", uiInstruction); break;
                            case 0x15:
                                disass.Set("GE.U", "Dc, Da, const9u", uiInstruction); break;

                            // These rows use the same family bases as the register group: 0x20,
                            // 0x27, 0x2F and 0x37 start the AND, OR, XOR and SH compare runs. In
                            // each run the LT.U and GE.U rows print const9u.
                            case 0x20:
                                disass.Set("AND.EQ", "Dc, Da, const9", uiInstruction); break;
                            case 0x21:
                                disass.Set("AND.NE", "Dc, Da, const9", uiInstruction); break;
                            case 0x22:
                                disass.Set("AND.LT", "Dc, Da, const9", uiInstruction); break;
                            case 0x23:
                                disass.Set("AND.LT.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x24:
                                disass.Set("AND.GE", "Dc, Da, const9", uiInstruction); break;
                            case 0x25:
                                disass.Set("AND.GE.U", "Dc, Da, const9u", uiInstruction); break;

                            case 0x27:
                                disass.Set("OR.EQ", "Dc, Da, const9", uiInstruction); break;
                            case 0x28:
                                disass.Set("OR.NE", "Dc, Da, const9", uiInstruction); break;
                            case 0x29:
                                disass.Set("OR.LT", "Dc, Da, const9", uiInstruction); break;
                            case 0x2A:
                                disass.Set("OR.LT.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x2B:
                                disass.Set("OR.GE", "Dc, Da, const9", uiInstruction); break;
                            case 0x2C:
                                disass.Set("OR.GE.U", "Dc, Da, const9u", uiInstruction); break;

                            case 0x2F:
                                disass.Set("XOR.EQ", "Dc, Da, const9", uiInstruction); break;
                            case 0x30:
                                disass.Set("XOR.NE", "Dc, Da, const9", uiInstruction); break;
                            case 0x31:
                                disass.Set("XOR.LT", "Dc, Da, const9", uiInstruction); break;
                            case 0x32:
                                disass.Set("XOR.LT.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x33:
                                disass.Set("XOR.GE", "Dc, Da, const9", uiInstruction); break;
                            case 0x34:
                                disass.Set("XOR.GE.U", "Dc, Da, const9u", uiInstruction); break;

                            case 0x37:
                                disass.Set("SH.EQ", "Dc, Da, const9", uiInstruction); break;
                            case 0x38:
                                disass.Set("SH.NE", "Dc, Da, const9", uiInstruction); break;
                            case 0x39:
                                disass.Set("SH.LT", "Dc, Da, const9", uiInstruction); break;
                            case 0x3A:
                                disass.Set("SH.LT.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x3B:
                                disass.Set("SH.GE", "Dc, Da, const9", uiInstruction); break;
                            case 0x3C:
                                disass.Set("SH.GE.U", "Dc, Da, const9u", uiInstruction); break;

                            // EQANY.B 0x56 and EQANY.H 0x76 both print a signed const9 and use the
                            // same numbers as their register forms.
                            case 0x56:
                                disass.Set("EQANY.B", "Dc, Da, const9", uiInstruction); break;
                            case 0x76:
                                disass.Set("EQANY.H", "Dc, Da, const9", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x1B:
                        disass.Set("ADDI", "Dc, Da, const16", uiInstruction);
                        break;
                    case 0x9B:
                        disass.Set("ADDIH", "Dc, Da, const16", uiInstruction);
                        break;
                    case 0x2B:
                        // This selector is only 4 bits wide (bits 20..23), so values 0..15 are the
                        // whole range. Values 6..15 fall to Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 4);
                        switch (OPC2_9_8)
                        {
                            // The selectors pair a plain and an N form: CADD 0 and CADDN 1, CSUB 2
                            // and CSUBN 3, SEL 4 and SELN 5. All six print four D registers: Dc,
                            // Dd, Da and Db.
                            case 0x00:
                                disass.Set("CADD", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            case 0x01:
                                disass.Set("CADDN", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            case 0x02:
                                disass.Set("CSUB", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            case 0x03:
                                disass.Set("CSUBN", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            case 0x04:
                                disass.Set("SEL", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            case 0x05:
                                disass.Set("SELN", "Dc, Dd, Da, Db", uiInstruction);
                                break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xAB:
                        // A 3-bit field from bit 21 gives 0..7. Only 0, 1, 4 and 5 are named here.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        // Compared with opcode 0x2B, this field starts one bit higher and is 3
                        // bits wide. The CSUB values 2 and 3 have no immediate row, so they print
                        // Unknown along with 6 and 7.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("CADD", "Dc, Dd, Da, const9", uiInstruction);
                                break;
                            case 0x01:
                                disass.Set("CADDN", "Dc, Dd, Da, const9", uiInstruction);
                                break;
                            case 0x04:
                                disass.Set("SEL", "Dc, Dd, Da, const9", uiInstruction);
                                break;
                            case 0x05:
                                disass.Set("SELN", "Dc, Dd, Da, const9", uiInstruction);
                                break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x0F:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        // The logical operations fill 0x08..0x0F in pairs of an operation and its
                        // negated or inverted form. The shifts sit at 0x00..0x02 and 0x40..0x41.
                        // The count rows CLZ, CLO and CLS sit at 0x1B..0x1D, with their .H forms
                        // at 0x7C..0x7E in reverse order.
                        switch (OPC2_9_8)
                        {
                            case 0x08:
                                disass.Set("AND", "Dc, Da, Db", uiInstruction); break;
                            case 0x09:
                                disass.Set("NAND", "Dc, Da, Db", uiInstruction); break;
                            case 0x0A:
                                disass.Set("OR", "Dc, Da, Db", uiInstruction); break;
                            case 0x0B:
                                disass.Set("NOR", "Dc, Da, Db", uiInstruction); break;
                            case 0x0C:
                                disass.Set("XOR", "Dc, Da, Db", uiInstruction); break;
                            case 0x0D:
                                disass.Set("XNOR", "Dc, Da, Db", uiInstruction); break;
                            case 0x0E:
                                disass.Set("ANDN", "Dc, Da, Db", uiInstruction); break;
                            case 0x0F:
                                disass.Set("ORN", "Dc, Da, Db", uiInstruction); break;

                            // SH.H and SHA.H sit 0x40 above SH 0x00 and SHA 0x01. SHAS at 0x02 has
                            // no .H row.
                            case 0x40:
                                disass.Set("SH.H", "Dc, Da, Db", uiInstruction); break;
                            case 0x41:
                                disass.Set("SHA.H", "Dc, Da, Db", uiInstruction); break;

                            case 0x1B:
                                disass.Set("CLZ", "Dc, Da", uiInstruction); break;
                            case 0x1C:
                                disass.Set("CLO", "Dc, Da", uiInstruction); break;
                            case 0x1D:
                                disass.Set("CLS", "Dc, Da", uiInstruction); break;

                            case 0x7E:
                                disass.Set("CLS.H", "Dc, Da", uiInstruction); break;
                            case 0x7D:
                                disass.Set("CLO.H", "Dc, Da", uiInstruction); break;
                            case 0x7C:
                                disass.Set("CLZ.H", "Dc, Da", uiInstruction); break;

                            case 0x00:
                                disass.Set("SH", "Dc, Da, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("SHA", "Dc, Da, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("SHAS", "Dc, Da, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x8F:
                        // Uses the same selector numbers as opcode 0x0F, read from bits 21..27.
                        // The logical rows print const9u and the shift rows print const9. CLZ, CLO
                        // and CLS have no rows here and print Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 7);
                        switch (OPC2_9_8)
                        {
                            case 0x08:
                                disass.Set("AND", "Dc, Da, const9u", uiInstruction); break;
                            case 0x09:
                                disass.Set("NAND", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0A:
                                disass.Set("OR", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0B:
                                disass.Set("NOR", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0C:
                                disass.Set("XOR", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0D:
                                disass.Set("XNOR", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0E:
                                disass.Set("ANDN", "Dc, Da, const9u", uiInstruction); break;
                            case 0x0F:
                                disass.Set("ORN", "Dc, Da, const9u", uiInstruction); break;

                            // SH.H and SHA.H keep 0x40 and 0x41, which fit because a 7-bit field
                            // reaches 0x7F.
                            case 0x40:
                                disass.Set("SH.H", "Dc, Da, const9", uiInstruction); break;
                            case 0x41:
                                disass.Set("SHA.H", "Dc, Da, const9", uiInstruction); break;

                            case 0x00:
                                disass.Set("SH", "Dc, Da, const9", uiInstruction); break;
                            case 0x01:
                                disass.Set("SHA", "Dc, Da, const9", uiInstruction); break;
                            case 0x02:
                                disass.Set("SHAS", "Dc, Da, const9", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;

                    case 0x87:
                        // A 2-bit field from bit 21 can only be 0..3, and all four values are
                        // listed.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                // The template pairs bit position p1 with Da and p2 with Db, so
                                // each of these rows prints five operands.
                                disass.Set("AND.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x01:
                                disass.Set("OR.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x02:
                                disass.Set("NOR.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x03:
                                disass.Set("ANDN.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x07:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        // The labels are written out of numeric order (0, 3, 2, 1). A C# switch
                        // matches by value, so the order of the labels does not change which row
                        // is chosen.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("NAND.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x03:
                                disass.Set("XOR.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x02:
                                disass.Set("XNOR.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x01:
                                disass.Set("ORN.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x47:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        // The accumulating bit rows under 0x47, 0xC7, 0x27 and 0xA7 print only one
                        // bit position, p1, after Da, and their templates have no p2.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("AND.AND.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("AND.OR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("AND.NOR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x03:
                                disass.Set("AND.ANDN.T", "Dc, Da, p1, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xC7:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            // Repeats the 0x47 order (0 AND, 1 OR, 2 NOR, 3 ANDN) with OR as the
                            // outer operation.
                            case 0x00:
                                disass.Set("OR.AND.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("OR.OR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("OR.NOR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x03:
                                disass.Set("OR.ANDN.T", "Dc, Da, p1, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x27:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            // Same order as 0x47 and 0xC7, with SH as the outer operation.
                            case 0x00:
                                disass.Set("SH.AND.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("SH.OR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("SH.NOR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x03:
                                disass.Set("SH.ANDN.T", "Dc, Da, p1, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xA7:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            // Uses opcode 0x07's order: 0 NAND, 1 ORN, 2 XNOR, 3 XOR, again
                            // written out of numeric order.
                            case 0x00:
                                disass.Set("SH.NAND.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x03:
                                disass.Set("SH.XOR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x02:
                                disass.Set("SH.XNOR.T", "Dc, Da, p1, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("SH.ORN.T", "Dc, Da, p1, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x67:
                        // Only values 0 and 1 of the 2-bit field are named, so 2 and 3 print
                        // Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("INS.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            case 0x01:
                                disass.Set("INSN.T", "Dc, Da, p1, Db, p2", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x17:
                        // Three related groups differ in how the width operand is printed. 0x17
                        // uses the register pair Ed, 0x57 prints Dd and w, and 0x37 prints p and w
                        // with only a 2-bit selector. Here values 1, 5, 6 and 7 print Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        switch (OPC2_9_8)
                        {
                            case 0x02:
                                disass.Set("EXTR", "Dc, Da, Ed", uiInstruction); break;
                            case 0x03:
                                disass.Set("EXTR.U", "Dc, Da, Ed", uiInstruction); break;
                            // INSERT is value 0 in all three of these groups, and EXTR and EXTR.U
                            // are 2 and 3 in each.
                            case 0x00:
                                disass.Set("INSERT", "Dc, Da, Db, Ed", uiInstruction); break;
                            case 0x04:
                                disass.Set("DEXTR", "Dc, Da, Db, Dd", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x57:
                        // Here value 1 is IMASK with an Ec destination. Value 4 is not listed, so
                        // 4 to 7 print Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        switch (OPC2_9_8)
                        {
                            case 0x02:
                                disass.Set("EXTR", "Dc, Da, Dd, w", uiInstruction); break;
                            case 0x03:
                                disass.Set("EXTR.U", "Dc, Da, Dd, w", uiInstruction); break;
                            case 0x00:
                                disass.Set("INSERT", "Dc, Da, Db, Dd, w", uiInstruction); break;
                            case 0x01:
                                disass.Set("IMASK", "Ec, Db, Dd, w", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x37:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            // This field is only 2 bits wide, so all four values are named, unlike
                            // the 3-bit fields under 0x17 and 0x57.
                            case 0x02:
                                disass.Set("EXTR", "Dc, Da, p, w", uiInstruction); break;
                            case 0x03:
                                disass.Set("EXTR.U", "Dc, Da, p, w", uiInstruction); break;
                            case 0x00:
                                disass.Set("INSERT", "Dc, Da, Db, p, w", uiInstruction); break;
                            case 0x01:
                                disass.Set("IMASK", "Ec, Db, p, w", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // No selector is read, so every word with this opcode byte prints the same
                    // INSERT template.
                    case 0x97:
                        disass.Set("INSERT", "Dc, Da, const4, Ed", uiInstruction);
                        break;
                    case 0xD7:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        switch (OPC2_9_8)
                        {
                            // The constant-operand INSERT and IMASK keep the numbers 0 and 1 from
                            // the register versions under 0x57. The other six values print
                            // Unknown.
                            case 0x00:
                                disass.Set("INSERT", "Dc, Da, const4u, Dd, w", uiInstruction); break;
                            case 0x01:
                                disass.Set("IMASK", "Ec, const4u, Dd, w", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xB7:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 2);
                        switch (OPC2_9_8)
                        {
                            // Constant-operand counterparts of the 0x37 rows INSERT 0 and IMASK 1.
                            // No EXTR rows are listed here, so 2 and 3 print Unknown.
                            case 0x00:
                                disass.Set("INSERT", "Dc, Da, const4u, p, w", uiInstruction); break;
                            case 0x01:
                                disass.Set("IMASK", "Ec, const4u, p, w", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // The opcode alone selects this DEXTR with a p position. The register-position
                    // DEXTR is value 4 under opcode 0x17.
                    case 0x77:
                        disass.Set("DEXTR", "Dc, Da, Db,  p", uiInstruction);
                        break;
                    // Address-register counterpart of MOVH under 0x7B: the opcode alone selects
                    // it, and the template names Ac.
                    case 0x91:
                        disass.Set("MOVH.A", "Ac, const16", uiInstruction);
                        break;
                    case 0x01:
                        // Address-register arithmetic, moves and compares, selected by bits
                        // 20..27. Example: word 0x00100001 gives 0x01 and prints ADD.A, and
                        // 0x04800001 gives 0x48 and prints EQZ.A.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        switch (OPC2_9_8)
                        {
                            // ADD.A is 0x01 and SUB.A is 0x02. Value 0x00 is MOV.AA, further down.
                            case 0x01:
                                disass.Set("ADD.A", "Ac, Aa, Ab", uiInstruction); break;
                            case 0x02:
                                disass.Set("SUB.A", "Ac, Aa, Ab", uiInstruction); break;

                            // ADDSC.A prints an extra n operand that ADDSC.AT does not.
                            case 0x62:
                                disass.Set("ADDSC.AT", "Ac, Ab, Da", uiInstruction); break;
                            case 0x60:
                                disass.Set("ADDSC.A", "Ac, Ab, Da, n", uiInstruction); break;

                            // Moves between the register files: MOV.A 0x63 prints an A destination
                            // with a D source, MOV.D 0x4C the reverse, and MOV.AA 0x00 stays
                            // within A registers.
                            case 0x63:
                                disass.Set("MOV.A", "Ac, Db", uiInstruction); break;
                            case 0x4C:
                                disass.Set("MOV.D", "Dc, Ab", uiInstruction); break;
                            case 0x00:
                                disass.Set("MOV.AA", "Ac, Ab", uiInstruction); break;

                            // These compares print a D destination from A sources. EQZ.A 0x48 and
                            // NEZ.A 0x49 take a single source.
                            case 0x40:
                                disass.Set("EQ.A", "Dc, Aa, Ab", uiInstruction); break;
                            case 0x41:
                                disass.Set("NE.A", "Dc, Aa, Ab", uiInstruction); break;

                            case 0x42:
                                disass.Set("LT.A", "Dc, Aa, Ab", uiInstruction); break;
                            case 0x43:
                                disass.Set("GE.A", "Dc, Aa, Ab", uiInstruction); break;

                            case 0x48:
                                disass.Set("EQZ.A", "Dc, Aa", uiInstruction); break;
                            case 0x49:
                                disass.Set("NEZ.A", "Dc, Aa", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;

                    // Like ADDIH under 0x9B, but printed with A registers. No secondary field is
                    // read.
                    case 0x11:
                        disass.Set("ADDIH.A", "Ac, Aa, const16", uiInstruction);
                        break;
                    case 0x5F:
                        // Bit 31 alone splits each branch opcode into a pair, such as JEQ for 0
                        // and JNE for 1. A 1-bit field has no other values.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                // The start address is passed along with the word so the relative
                                // disp15 target can be shown. The absolute forms below (JA, JLA,
                                // CALLA) are called without it.
                                disass.Set("JEQ", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNE", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Immediate version of the 0x5F pair: the second operand is const4 instead of
                    // Db, and bit 31 again splits JEQ from JNE.
                    case 0xDF:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JEQ", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNE", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x3F:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JLT", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JLT.U", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // For the unsigned member, chosen when bit 31 is set, the constant is printed
                    // as const4u rather than const4. Opcode 0xFF follows the same rule for JGE.U.
                    case 0xBF:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JLT", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JLT.U", "Da, const4u, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x7F:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JGE", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JGE.U", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xFF:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JGE", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JGE.U", "Da, const4u, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Address-register version of the JEQ/JNE pair, with Aa and Ab in place of Da
                    // and Db.
                    case 0x7D:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JEQ.A", "Aa, Ab, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNE.A", "Aa, Ab, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Single-register address branches: bit 31 clear prints JZ.A, set prints
                    // JNZ.A.
                    case 0xBD:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JZ.A", "Aa, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNZ.A", "Aa, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;

                    // JNEI and JNED share the layout of the 0x5F pair, and bit 31 picks between
                    // them.
                    case 0x1F:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JNEI", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNED", "Da, Db, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x9F:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JNEI", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNED", "Da, const4, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // LOOP prints Ab and disp15, while LOOPU prints only disp15. Both receive the
                    // start address, as the other disp15 rows do.
                    case 0xFD:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("LOOP", "Ab, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("LOOPU", "disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // 0x6F and 0xEF differ only in opcode bit 7, and both get the same decoding
                    // and operand text.
                    case 0x6F:
                    case 0xEF:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 31, 1);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("JZ.T", "Da, brn_n, disp15", uiInstruction, uiStartAddress); break;
                            case 0x01:
                                disass.Set("JNZ.T", "Da, brn_n, disp15", uiInstruction, uiStartAddress); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x1D:
                        // disp24 is relative, so the current address is needed to resolve the
                        // target.
                        disass.Set("J", "disp24", uiInstruction, uiStartAddress);
                        break;
                    case 0x9D:
                        // disp24abs is absolute and needs no start address.
                        disass.Set("JA", "disp24abs", uiInstruction);
                        break;
                    // JL is the relative form and JLA under 0xDD the absolute one. disp24 is
                    // passed with the start address and disp24abs without it, as for J and JA.
                    case 0x5D:
                        disass.Set("JL", "disp24", uiInstruction, uiStartAddress);
                        break;
                    case 0xDD:
                        disass.Set("JLA", "disp24abs", uiInstruction);
                        break;
                    case 0x2D:
                        // The indirect jump and call rows name only an address register, so no
                        // start address is passed. The values are 0 CALLI, 1 FCALLI, 2 JLI and 3
                        // JI, and any other value of the 8-bit field prints Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        switch (OPC2_9_8)
                        {
                            case 0x03:
                                disass.Set("JI", "Aa", uiInstruction); break;
                            case 0x02:
                                disass.Set("JLI", "Aa", uiInstruction); break;
                            case 0x00:
                                disass.Set("CALLI", "Aa", uiInstruction); break;
                            case 0x01:
                                disass.Set("FCALLI", "Aa", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // CALL and CALLA under 0xED mirror J and JA: disp24 with the start address,
                    // disp24abs without.
                    case 0x6D:
                        disass.Set("CALL", "disp24", uiInstruction, uiStartAddress);
                        break;
                    case 0xED:
                        disass.Set("CALLA", "disp24abs", uiInstruction);
                        break;
                    case 0x0D:
                        // A 6-bit field from bit 22 (bits 22..27). It is also used by the
                        // load/store groups below.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        switch (OPC2_9_8)
                        {
                            // Example: RET has selector 6, so word 0x0180000D (6 shifted left by
                            // 22, plus the opcode) prints RET. A word with all of bits 22..27
                            // clear, such as 0x0000000D, prints NOP.
                            case 0x06:
                                disass.Set("RET", ""); break;
                            case 0x05:
                                // Several rows here put a descriptive word such as
                                // return_from_module in the operand column instead of an operand
                                // template, and they pass no instruction word.
                                disass.Set("RFM", "return_from_module"); break;
                            case 0x07:
                                disass.Set("RFE", "return_from_exception"); break;
                            case 0x0C:
                                disass.Set("ENABLE", "enable_interrupts"); break;
                            case 0x0D:
                                disass.Set("DISABLE", "disable_interrupts"); break;

                            case 0x00:
                                disass.Set("NOP", ""); break;

                            case 0x08:
                                disass.Set("SVLCX", "save_lower_context"); break;
                            case 0x09:
                                disass.Set("RSLCX", "restore_lower_context"); break;

                            // The trap and sync rows print an empty operand column, as RET, NOP
                            // and DEBUG do.
                            case 0x14:
                                disass.Set("TRAPV", ""); break;
                            case 0x15:
                                disass.Set("TRAPSV", ""); break;
                            case 0x12:
                                disass.Set("DSYNC", ""); break;
                            case 0x13:
                                disass.Set("ISYNC", ""); break;

                            case 0x04:
                                disass.Set("DEBUG", ""); break;

                            case 0x0F:
                                disass.Set("DISABLE", ""); break;
                            case 0x0E:
                                // RESTORE is the only row in this group that passes the
                                // instruction word, and it names a Da operand.
                                disass.Set("RESTORE", "Da", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x29:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // The low nibble of the selector picks the access size, and the bits above
                        // it pick the addressing form shown. LD.W is 0x04 with [Ab/Ab+1+r], 0x14
                        // with [Ab/Ab+1+c] and off10, and 0x24 with [Ab/Ab+1+i]. In each block, B,
                        // BU, H, HU, W, D, A and DA sit at 0..7 and Q at 8.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                // Block 0x0_: the templates show [Ab/Ab+1+r] and no offset.
                                disass.Set("LD.B", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x01:
                                disass.Set("LD.BU", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x02:
                                disass.Set("LD.H", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x03:
                                disass.Set("LD.HU", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x04:
                                disass.Set("LD.W", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x05:
                                // Doubleword loads print an Ea destination, and the DA rows print
                                // the register pair [Aa/Aa+1].
                                disass.Set("LD.D", "Ea, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x08:
                                disass.Set("LD.Q", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x06:
                                disass.Set("LD.A", "Aa, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x07:
                                disass.Set("LD.DA", "[Aa/Aa+1], [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x10:
                                // Block 0x1_: the templates add off10 after [Ab/Ab+1+c].
                                disass.Set("LD.B", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x11:
                                disass.Set("LD.BU", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x12:
                                disass.Set("LD.H", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x13:
                                disass.Set("LD.HU", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x14:
                                disass.Set("LD.W", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x15:
                                disass.Set("LD.D", "Ea, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x18:
                                disass.Set("LD.Q", "Da, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x16:
                                disass.Set("LD.A", "Aa, [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x17:
                                disass.Set("LD.DA", "[Aa/Aa+1], [Ab/Ab+1+c], off10", uiInstruction); break;
                            case 0x20:
                                // Block 0x2_: the templates show [Ab/Ab+1+i] and no offset.
                                disass.Set("LD.B", "Da, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x21:
                                disass.Set("LD.BU", "Da, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x22:
                                disass.Set("LD.H", "Da, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x23:
                                disass.Set("LD.HU", "Da, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x24:
                                disass.Set("LD.W", "Da, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x25:
                                disass.Set("LD.D", "Ea, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x26:
                                disass.Set("LD.A", "Aa, [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x27:
                                disass.Set("LD.DA", "[Aa/Aa+1], [Ab/Ab+1+i]", uiInstruction); break;
                            case 0x28:
                                disass.Set("LD.Q", "Da, [Ab/Ab+1+i]", uiInstruction); break;

                            case 0x29:
                                // These LD.DD rows pass no instruction word, so no operand fields
                                // are filled in. Only the fixed text is printed.
                                disass.Set("LD.DD", ", UNKNOWN COMB. of QUAD DATA and s1/d; ([A+i])"); break;
                            case 0x09:
                                disass.Set("LD.DD", ", UNKNOWN COMB. of QUAD DATA and s1/d; ([A+r])"); break;
                            case 0x19:
                                disass.Set("LD.DD", ", UNKNOWN COMB. of QUAD DATA and s1/d; ([A+c]n)"); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x69:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // Same block layout as opcode 0x29. The low nibble picks the operation (0
                        // SWAP.W, 1 LDMST, 2 SWAPMSK), and the high bits pick the addressing form
                        // (0x0_ r, 0x1_ c with off10, 0x2_ i).
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("SWAP.W", "Da, [Ab/Ab+1+r]", uiInstruction); break;
                            case 0x10:
                                disass.Set("SWAP.W", "Da, [Ab/Ab+1+c], off10, ", uiInstruction); break;

                            case 0x01:
                                disass.Set("LDMST", "[Ab/Ab+1+r], Ea", uiInstruction); break;
                            case 0x11:
                                disass.Set("LDMST", "[Ab/Ab+1+c], off10, Ea", uiInstruction); break;

                            case 0x20:
                                disass.Set("SWAP.W", "Da, [Ab/Ab+1+i]", uiInstruction); break;

                            case 0x21:
                                disass.Set("LDMST", "[Ab/Ab+1+i], Ea", uiInstruction); break;

                            case 0x12:
                                disass.Set("SWAPMSK", "Ea, [Ab/Ab+1+c], off10, TOCHECK", uiInstruction); break;
                            case 0x02:
                                disass.Set("SWAPMSK", "Ea, [Ab/Ab+1+r], TOCHECK", uiInstruction); break;
                            case 0x22:
                                disass.Set("SWAPMSK", "Ea, [Ab/Ab+1+i], TOCHECK", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xA9:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // Stores reuse the load numbering of opcode 0x29 for the sizes they have:
                        // ST.W is 0x04, 0x14 and 0x24 in the three blocks. The BU and HU values 1
                        // and 3, and their block copies, are not listed. The CACHEA rows take 0x_C
                        // to 0x_E in each block.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                // In stores the address operand comes first and the source
                                // register last, the reverse of the load templates.
                                disass.Set("ST.B", "[Ab/Ab+1+r], Da", uiInstruction); break;
                            case 0x02:
                                disass.Set("ST.H", "[Ab/Ab+1+r], Da", uiInstruction); break;
                            case 0x04:
                                disass.Set("ST.W", "[Ab/Ab+1+r], Da", uiInstruction); break;
                            case 0x05:
                                disass.Set("ST.D", "[Ab/Ab+1+r], Ea", uiInstruction); break;
                            case 0x08:
                                disass.Set("ST.Q", "[Ab/Ab+1+r], Da", uiInstruction); break;
                            case 0x06:
                                disass.Set("ST.A", "[Ab/Ab+1+r], Aa", uiInstruction); break;
                            case 0x07:
                                disass.Set("ST.DA", "[Ab/Ab+1+r], [Aa/Aa+1]", uiInstruction); break;

                            case 0x10:
                                disass.Set("ST.B", "[Ab/Ab+1+c], off10, Da", uiInstruction); break;
                            case 0x12:
                                disass.Set("ST.H", "[Ab/Ab+1+c], off10, Da", uiInstruction); break;
                            case 0x14:
                                disass.Set("ST.W", "[Ab/Ab+1+c], off10, Da", uiInstruction); break;
                            case 0x15:
                                disass.Set("ST.D", "[Ab/Ab+1+c], off10), Ea", uiInstruction); break;
                            case 0x18:
                                disass.Set("ST.Q", "[Ab/Ab+1+c], off10, Da", uiInstruction); break;
                            case 0x16:
                                disass.Set("ST.A", "[Ab/Ab+1+c], off10, Aa", uiInstruction); break;
                            case 0x17:
                                disass.Set("ST.DA", "[Ab/Ab+1+c], off10, [Aa/Aa+1]", uiInstruction); break;

                            case 0x0C:
                                disass.Set("CACHEA.W", "[Ab/Ab+1+r]", uiInstruction); break;
                            case 0x1C:
                                disass.Set("CACHEA.W", "[Ab/Ab+1+c], off10", uiInstruction); break;

                            case 0x0D:
                                disass.Set("CACHEA.WI", "[Ab/Ab+1+r]", uiInstruction); break;
                            case 0x1D:
                                disass.Set("CACHEA.WI", "[Ab/Ab+1+c], off10", uiInstruction); break;

                            case 0x0E:
                                disass.Set("CACHEA.I", "[Ab/Ab+1+r]", uiInstruction); break;
                            case 0x1E:
                                disass.Set("CACHEA.I", "[Ab/Ab+1+c], off10", uiInstruction); break;

                            case 0x2C:
                                disass.Set("CACHEA.W", "[Ab/Ab+1+i]", uiInstruction); break;
                            case 0x2D:
                                disass.Set("CACHEA.WI", "[Ab/Ab+1+i]", uiInstruction); break;
                            case 0x2E:
                                disass.Set("CACHEA.I", "[Ab/Ab+1+i]", uiInstruction); break;

                            case 0x20:
                                disass.Set("ST.B", "[Ab/Ab+1+i], Da", uiInstruction); break;
                            case 0x22:
                                disass.Set("ST.H", "[Ab/Ab+1+i], Da", uiInstruction); break;
                            case 0x24:
                                disass.Set("ST.W", "[Ab/Ab+1+i], Da", uiInstruction); break;
                            case 0x25:
                                disass.Set("ST.D", "[Ab/Ab+1+i], Ea", uiInstruction); break;
                            case 0x26:
                                disass.Set("ST.A", "[Ab/Ab+1+i], Aa", uiInstruction); break;
                            case 0x27:
                                disass.Set("ST.DA", "[Ab/Ab+1+i], [Aa/Aa+1]", uiInstruction); break;
                            case 0x28:
                                disass.Set("ST.Q", "[Ab/Ab+1+i], Da", uiInstruction); break;
                            // ST.DD uses the 0x_9 slot in each block, where opcode 0x29 puts
                            // LD.DD. Unlike those load rows, these pass the instruction word.
                            case 0x29:
                                disass.Set("ST.DD", "[Ab/Ab+1+i], QUAD DATA s1/d", uiInstruction); break;
                            case 0x09:
                                disass.Set("ST.DD", "[Ab/Ab+1+r], QUAD DATA s1/d", uiInstruction); break;
                            case 0x19:
                                disass.Set("ST.DD", "[Ab/Ab+1+c], off10, QUAD DATA s1/d", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x09:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // Here the blocks pick the increment form shown: 0x1_ prints [+Ab], 0x0_
                        // prints [Ab+] and 0x2_ prints [Ab], and every row carries off10. Sizes
                        // use the same low-nibble numbers as opcode 0x29, so LD.W is 0x14, 0x04 or
                        // 0x24.
                        switch (OPC2_9_8)
                        {
                            case 0x10:
                                disass.Set("LD.B", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x11:
                                disass.Set("LD.BU", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x12:
                                disass.Set("LD.H", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x13:
                                disass.Set("LD.HU", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x14:
                                disass.Set("LD.W", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x15:
                                disass.Set("LD.D", "Ea, [+Ab], off10", uiInstruction); break;
                            case 0x18:
                                disass.Set("LD.Q", "Da, [+Ab], off10", uiInstruction); break;
                            case 0x16:
                                disass.Set("LD.A", "Aa, [+Ab], off10", uiInstruction); break;
                            case 0x17:
                                disass.Set("LD.DA", "[Aa/Aa+1], [+Ab], off10", uiInstruction); break;

                            case 0x00:
                                disass.Set("LD.B", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x01:
                                disass.Set("LD.BU", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x02:
                                disass.Set("LD.H", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x03:
                                disass.Set("LD.HU", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x04:
                                disass.Set("LD.W", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x05:
                                disass.Set("LD.D", "Ea, [Ab+], off10", uiInstruction); break;
                            case 0x08:
                                disass.Set("LD.Q", "Da, [Ab+], off10", uiInstruction); break;
                            case 0x06:
                                disass.Set("LD.A", "Aa, [Ab+], off10", uiInstruction); break;
                            case 0x07:
                                disass.Set("LD.DA", "[Aa/Aa+1], [Ab+], off10", uiInstruction); break;

                            case 0x20:
                                disass.Set("LD.B", "Da, [Ab], off10", uiInstruction); break;
                            case 0x21:
                                disass.Set("LD.BU", "Da, [Ab], off10", uiInstruction); break;
                            case 0x22:
                                disass.Set("LD.H", "Da, [Ab], off10", uiInstruction); break;
                            case 0x23:
                                disass.Set("LD.HU", "Da, [Ab], off10", uiInstruction); break;
                            case 0x24:
                                disass.Set("LD.W", "Da, [Ab], off10", uiInstruction); break;
                            case 0x25:
                                disass.Set("LD.D", "Ea, [Ab], off10", uiInstruction); break;
                            case 0x28:
                                disass.Set("LD.Q", "Da, [Ab], off10", uiInstruction); break;
                            case 0x26:
                                disass.Set("LD.A", "Aa, [Ab], off10", uiInstruction); break;
                            case 0x27:
                                disass.Set("LD.DA", "[Aa/Aa+1], [Ab], off10", uiInstruction); break;

                            case 0x19:
                                disass.Set("LD.DD", ", QUAD DATA s1/d, [+Ab], off10", uiInstruction); break;
                            case 0x09:
                                disass.Set("LD.DD", ", QUAD DATA s1/d, [Ab+], off10", uiInstruction); break;
                            case 0x29:
                                disass.Set("LD.DD", ", QUAD DATA s1/d, [Ab], off10", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x49:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // SWAP.W, LDMST and SWAPMSK follow the 0x1_/0x0_/0x2_ increment blocks of
                        // opcode 0x09. The context rows LDLCX 0x24, LDUCX 0x25, STLCX 0x26, STUCX
                        // 0x27 and LEA 0x28 appear only in the plain [Ab] block.
                        switch (OPC2_9_8)
                        {
                            case 0x10:
                                disass.Set("SWAP.W", "Da, [+Ab], off10, ", uiInstruction); break;
                            case 0x00:
                                disass.Set("SWAP.W", "Da, [Ab+], off10, ", uiInstruction); break;

                            case 0x28:
                                disass.Set("LEA", "Aa, [Ab], off10", uiInstruction); break;

                            case 0x20:
                                disass.Set("SWAP.W", "Da, [Ab], off10, ", uiInstruction); break;
                            case 0x24:
                                disass.Set("LDLCX", "[Ab], off10", uiInstruction); break;
                            case 0x26:
                                disass.Set("STLCX", "[Ab], off10", uiInstruction); break;
                            case 0x25:
                                disass.Set("LDUCX", "[Ab], off10", uiInstruction); break;
                            case 0x27:
                                disass.Set("STUCX", "[Ab], off10", uiInstruction); break;

                            // LDMST sits at 0x11, 0x01 and 0x21, one above SWAP.W in each
                            // increment block.
                            case 0x11:
                                disass.Set("LDMST", "[+Ab], off10, Ea", uiInstruction); break;
                            case 0x01:
                                disass.Set("LDMST", "[Ab+], off10, Ea", uiInstruction); break;
                            case 0x21:
                                disass.Set("LDMST", "[Ab], off10, Ea", uiInstruction); break;

                            case 0x22:
                                disass.Set("SWAPMSK", "Ea, [Ab], off10; TOCHECK", uiInstruction); break;
                            case 0x02:
                                disass.Set("SWAPMSK", "Ea, [Ab+], off10; TOCHECK", uiInstruction); break;
                            case 0x12:
                                disass.Set("SWAPMSK", "Ea, [+Ab], off10; TOCHECK", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x89:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 22, 6);
                        // Store counterpart of opcode 0x09: same three increment blocks and size
                        // numbers, so ST.W is 0x14, 0x04 or 0x24. Besides the stores, it lists
                        // CACHEA at 0x_C to 0x_E, ST.DD at 0x_9, CACHEI.W at 0x_B and CACHEI.WI at
                        // 0x_F.
                        switch (OPC2_9_8)
                        {
                            case 0x10:
                                disass.Set("ST.B", "[+Ab], off10, Da", uiInstruction); break;
                            case 0x12:
                                disass.Set("ST.H", "[+Ab], off10, Da", uiInstruction); break;
                            case 0x14:
                                disass.Set("ST.W", "[+Ab], off10, Da", uiInstruction); break;
                            case 0x15:
                                disass.Set("ST.D", "[+Ab], off10, Ea", uiInstruction); break;
                            case 0x18:
                                disass.Set("ST.Q", "[+Ab], off10, Da", uiInstruction); break;
                            case 0x16:
                                disass.Set("ST.A", "[+Ab], off10, Aa", uiInstruction); break;
                            case 0x17:
                                disass.Set("ST.DA", "[+Ab], off10, [Aa/Aa+1]", uiInstruction); break;

                            case 0x00:
                                disass.Set("ST.B", "[Ab+], off10, Da", uiInstruction); break;
                            case 0x02:
                                disass.Set("ST.H", "[Ab+], off10, Da", uiInstruction); break;
                            case 0x04:
                                disass.Set("ST.W", "[Ab+], off10, Da", uiInstruction); break;
                            case 0x05:
                                disass.Set("ST.D", "[Ab+], off10, Ea", uiInstruction); break;
                            case 0x08:
                                disass.Set("ST.Q", "[Ab+], off10, Da", uiInstruction); break;
                            case 0x06:
                                disass.Set("ST.A", "[Ab+], off10, Aa", uiInstruction); break;
                            case 0x07:
                                disass.Set("ST.DA", "[Ab+], off10, [Aa/Aa+1]", uiInstruction); break;

                            case 0x20:
                                disass.Set("ST.B", "[Ab], off10, Da", uiInstruction); break;
                            case 0x22:
                                disass.Set("ST.H", "[Ab], off10, Da", uiInstruction); break;
                            case 0x24:
                                disass.Set("ST.W", "[Ab], off10, Da", uiInstruction); break;
                            case 0x25:
                                disass.Set("ST.D", "[Ab], off10, Ea", uiInstruction); break;
                            case 0x28:
                                disass.Set("ST.Q", "[Ab], off10, Da", uiInstruction); break;
                            case 0x26:
                                disass.Set("ST.A", "[Ab], off10, Aa", uiInstruction); break;
                            case 0x27:
                                disass.Set("ST.DA", "[Ab], off10, [Aa/Aa+1]", uiInstruction); break;

                            // The CACHEA rows use 0x_C, 0x_D and 0x_E in each increment block, the
                            // same slots as in the 0xA9 index group.
                            case 0x1C:
                                disass.Set("CACHEA.W", "[+Ab], off10", uiInstruction); break;
                            case 0x0C:
                                disass.Set("CACHEA.W", "[Ab+], off10", uiInstruction); break;
                            case 0x2C:
                                disass.Set("CACHEA.W", "[Ab], off10", uiInstruction); break;

                            case 0x1D:
                                disass.Set("CACHEA.WI", "[+Ab], off10", uiInstruction); break;
                            case 0x0D:
                                disass.Set("CACHEA.WI", "[Ab+], off10", uiInstruction); break;
                            case 0x2D:
                                disass.Set("CACHEA.WI", "[Ab], off10", uiInstruction); break;

                            case 0x1E:
                                disass.Set("CACHEA.I", "[+Ab], off10", uiInstruction); break;
                            case 0x0E:
                                disass.Set("CACHEA.I", "[Ab+], off10", uiInstruction); break;
                            case 0x2E:
                                disass.Set("CACHEA.I", "[Ab], off10", uiInstruction); break;

                            case 0x19:
                                disass.Set("ST.DD", "[+Ab], off10, QUAD DATA s1/d", uiInstruction); break;
                            case 0x09:
                                disass.Set("ST.DD", "[Ab+], off10, QUAD DATA s1/d", uiInstruction); break;
                            case 0x29:
                                disass.Set("ST.DD", "[Ab], off10, QUAD DATA s1/d", uiInstruction); break;

                            // CACHEI.W 0x_B and CACHEI.WI 0x_F appear only in this group; the 0xA9
                            // group lists no CACHEI rows.
                            case 0x1B:
                                disass.Set("CACHEI.W", "[+Ab], off10", uiInstruction); break;
                            case 0x0B:
                                disass.Set("CACHEI.W", "[Ab+], off10", uiInstruction); break;
                            case 0x2B:
                                disass.Set("CACHEI.W", "[Ab], off10", uiInstruction); break;

                            case 0x1F:
                                disass.Set("CACHEI.WI", "[+Ab], off10", uiInstruction); break;
                            case 0x0F:
                                disass.Set("CACHEI.WI", "[Ab+], off10", uiInstruction); break;
                            case 0x2F:
                                disass.Set("CACHEI.WI", "[Ab], off10", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // The off16 rows under 0xD9, 0x19, 0x99 and 0x59 read no secondary field: the
                    // opcode byte fixes both the operation and the [Ab], off16 addressing.
                    case 0xD9:
                        disass.Set("LEA", "Aa, [Ab], off16", uiInstruction);
                        break;
                    case 0x19:
                        disass.Set("LD.W", "Da, [Ab], off16", uiInstruction);
                        break;
                    case 0x99:
                        disass.Set("LD.A", "Aa, [Ab], off16", uiInstruction);
                        break;

                    case 0x59:
                        disass.Set("ST.W", "[Ab], off16, Da", uiInstruction);
                        break;
                    // LEA with an absolute off18 operand and no base register, selected by the
                    // opcode alone.
                    case 0xC5:
                        disass.Set("LEA", "Aa, off18", uiInstruction);
                        break;
                    case 0x05:
                        // For these absolute-address groups the selector is the 2 bits at 26..27.
                        // That gives exactly four possible values.
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Example: word 0x08000005 gives (0x08000005 >> 26) & 3 = 2 and prints
                        // LD.H.
                        switch (OPC2_6_4)
                        {
                            case 0x00:
                                disass.Set("LD.B", "Da, off18", uiInstruction); break;
                            case 0x01:
                                disass.Set("LD.BU", "Da, off18", uiInstruction); break;
                            case 0x02:
                                disass.Set("LD.H", "Da, off18", uiInstruction); break;
                            case 0x03:
                                disass.Set("LD.HU", "Da, off18", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x85:
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Every value 0..3 of the 2-bit field names a load here: W 0, D 1, A 2, DA
                        // 3.
                        switch (OPC2_6_4)
                        {
                            case 0x00:
                                disass.Set("LD.W", "Da, off18", uiInstruction); break;
                            case 0x01:
                                disass.Set("LD.D", "Ea, off18", uiInstruction); break;
                            case 0x02:
                                disass.Set("LD.A", "Aa, off18", uiInstruction); break;
                            case 0x03:
                                disass.Set("LD.DA", "[Aa/Aa+1], off18", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x45:
                        disass.Set("LD.Q", "Da, off18", uiInstruction);
                        break;
                    case 0xE5:
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Only 0 (SWAP.W) and 1 (LDMST) are named, so 2 and 3 print Unknown.
                        switch (OPC2_6_4)
                        {

                            case 0x00:
                                disass.Set("SWAP.W", "Da, off18, ", uiInstruction); break;
                            case 0x01:
                                disass.Set("LDMST", "off18, Ea", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x25:
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Only 0 (ST.B) and 2 (ST.H) are named, so 1 and 3 print Unknown.
                        switch (OPC2_6_4)
                        {
                            case 0x00:
                                disass.Set("ST.B", "off18, Da", uiInstruction); break;
                            case 0x02:
                                disass.Set("ST.H", "off18, Da", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xA5:
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Numbering matches the loads under 0x85, W 0, D 1, A 2, DA 3, with the
                        // address first and the source last.
                        switch (OPC2_6_4)
                        {
                            case 0x00:
                                disass.Set("ST.W", "off18, Da", uiInstruction); break;
                            case 0x01:
                                disass.Set("ST.D", "off18, Ea", uiInstruction); break;
                            case 0x02:
                                disass.Set("ST.A", "off18, Aa", uiInstruction); break;
                            case 0x03:
                                disass.Set("ST.DA", "off18, [Aa/Aa+1]", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // ST.Q here and LD.Q under 0x45 each have their own opcode and no selector.
                    case 0x65:
                        disass.Set("ST.Q", "off18, Da", uiInstruction);
                        break;
                    case 0xAD:
                        // A 7-bit field from bit 21 allows 0..127, but only 0 (BISR) and 4
                        // (SYSCALL) are named.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 7);
                        switch (OPC2_9_8)
                        {

                            case 0x00:
                                disass.Set("BISR", "const9u", uiInstruction); break;
                            case 0x04:
                                disass.Set("SYSCALL", "const9u", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // No selector and no instruction word: every word with this opcode byte prints
                    // RSTV with an empty operand column.
                    case 0x2F:
                        disass.Set("RSTV", "");
                        break;
                    case 0x15:
                        OPC2_6_4 = (byte)BitHelper.GetBits(uiInstruction, 26, 2);
                        // Context save and restore by absolute address: 0 STLCX, 1 STUCX, 2 LDLCX,
                        // 3 LDUCX, written out of numeric order.
                        switch (OPC2_6_4)
                        {
                            case 0x02:
                                disass.Set("LDLCX", "off18", uiInstruction); break;
                            case 0x00:
                                disass.Set("STLCX", "off18", uiInstruction); break;

                            case 0x03:
                                disass.Set("LDUCX", "off18", uiInstruction); break;
                            case 0x01:
                                disass.Set("STUCX", "off18", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;

                    // MFCR and MTCR under 0xCD mirror each other: Dc comes first in MFCR and Da
                    // last in MTCR, with const16 on the other side.
                    case 0x4D:
                        disass.Set("MFCR", "Dc, const16", uiInstruction);
                        break;
                    case 0xCD:
                        disass.Set("MTCR", "const16, Da", uiInstruction);
                        break;
                    // One fixed template; no secondary field is read.
                    case 0xD5:
                        disass.Set("ST.T", "off18, bpos3, bit", uiInstruction);
                        break;
                    case 0x73:
                        // A 12-bit selector from bit 16 (bits 16..27). Example: 0x06A selects the
                        // 64-bit MUL into Ec.
                        OPC2_3_0 = (uint)BitHelper.GetBits(uiInstruction, 16, 12);
                        // The listed values separate result width and signedness. 0x068 and 0x06A
                        // print an Ec result and the others a Dc result, and in each pair the
                        // value ending in 8 is the unsigned form. Example: word 0x006A0073 has
                        // (0x006A0073 >> 16) & 0xFFF = 0x06A and prints MUL with Ec.
                        switch (OPC2_3_0)
                        {
                            case 0x00A:
                                disass.Set("MUL", "Dc, Da, Db", uiInstruction); break;
                            case 0x068:
                                disass.Set("MUL.U", "Ec, Da, Db", uiInstruction); break;
                            case 0x06A:
                                disass.Set("MUL", "Ec, Da, Db", uiInstruction); break;
                            case 0x088:
                                disass.Set("MULS.U", "Dc, Da, Db", uiInstruction); break;
                            case 0x08A:
                                disass.Set("MULS", "Dc, Da, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x53:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 7);
                        // The immediate rows use small sequential values 1..5 in a 7-bit field at
                        // bit 21, not the 12-bit codes of opcode 0x73. The unsigned rows print
                        // const9u.
                        switch (OPC2_9_8)
                        {
                            case 0x01:
                                disass.Set("MUL", "Dc,  Da, const9", uiInstruction); break;
                            case 0x02:
                                disass.Set("MUL.U", "Ec, Da, const9u", uiInstruction); break;
                            case 0x03:
                                disass.Set("MUL", "Ec, Da, const9", uiInstruction); break;
                            case 0x04:
                                disass.Set("MULS.U", "Dc, Da, const9u", uiInstruction); break;
                            case 0x05:
                                disass.Set("MULS", "Dc,  Da, const9", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x03:
                        // This group reads 8 bits from bit 16. The case labels are written with
                        // three hex digits, but every listed value fits in a byte.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 16, 8);
                        switch (OPC2_9_8)
                        {
                            // Same codes as the 0x73 multiply group, with an added accumulator
                            // operand Dd or Ed. 0x0E8 and 0x0EA add the Ec forms of MADDS.U and
                            // MADDS.
                            case 0x00A:
                                disass.Set("MADD", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x068:
                                disass.Set("MADD.U", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x06A:
                                disass.Set("MADD", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x088:
                                disass.Set("MADDS.U", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x08A:
                                disass.Set("MADDS", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x0E8:
                                disass.Set("MADDS.U", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x0EA:
                                disass.Set("MADDS", "Ec, Ed, Da, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x13:
                        // Numbering follows opcode 0x53: 1 to 5 in the same order, with 6 and 7
                        // adding the Ec forms of MADDS.U and MADDS. Value 0 is the only one of the
                        // eight that prints Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        switch (OPC2_9_8)
                        {
                            case 0x01:
                                disass.Set("MADD", "Dc, Dd, Da, const9", uiInstruction); break;
                            case 0x02:
                                disass.Set("MADD.U", "Ec, Ed, Da, const9u", uiInstruction); break;
                            case 0x03:
                                disass.Set("MADD", "Ec, Ed, Da, const9", uiInstruction); break;
                            case 0x04:
                                disass.Set("MADDS.U", "Dc, Dd, Da, const9u", uiInstruction); break;
                            case 0x05:
                                disass.Set("MADDS", "Dc, Dd, Da, const9", uiInstruction); break;
                            case 0x06:
                                disass.Set("MADDS.U", "Ec, Ed, Da, const9u", uiInstruction); break;
                            case 0x07:
                                disass.Set("MADDS", "Ec, Ed, Da, const9", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Subtract counterpart of opcode 0x03: the same field at bits 16..23 and the
                    // same selector values, with MSUB in place of MADD.
                    case 0x23:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 16, 8);
                        switch (OPC2_9_8)
                        {
                            case 0x00A:
                                disass.Set("MSUB", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x068:
                                disass.Set("MSUB.U", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x06A:
                                disass.Set("MSUB", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x088:
                                disass.Set("MSUBS.U", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x08A:
                                disass.Set("MSUBS", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x0E8:
                                disass.Set("MSUBS.U", "Ec, Ed, Da, Db", uiInstruction); break;
                            case 0x0EA:
                                disass.Set("MSUBS", "Ec, Ed, Da, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Subtract counterpart of opcode 0x13: the same 3-bit field and numbering,
                    // with only value 0 left as Unknown.
                    case 0x33:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 21, 3);
                        switch (OPC2_9_8)
                        {
                            case 0x01:
                                disass.Set("MSUB", "Dc, Dd, Da, const9", uiInstruction); break;
                            case 0x02:
                                disass.Set("MSUB.U", "Ec, Ed, Da, const9u", uiInstruction); break;
                            case 0x03:
                                disass.Set("MSUB", "Ec, Ed, Da, const9", uiInstruction); break;
                            case 0x04:
                                disass.Set("MSUBS.U", "Dc, Dd, Da, const9u", uiInstruction); break;
                            case 0x05:
                                disass.Set("MSUBS", "Dc, Dd, Da, const9", uiInstruction); break;
                            case 0x06:
                                disass.Set("MSUBS.U", "Ec, Ed, Da, const9u", uiInstruction); break;
                            case 0x07:
                                disass.Set("MSUBS", "Ec, Ed, Da, const9", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x93:
                        // A 10-bit field from bit 18 (bits 18..27), so values up to 0x3FF are
                        // possible. Only the listed ones are named.
                        OPC2_3_0 = (uint)BitHelper.GetBits(uiInstruction, 18, 10);
                        // The low two bits of the selector choose which source halves the template
                        // shows. For a Dc result, 0x00 is DbU, 0x01 DbL and 0x02 the whole Db,
                        // while 0x04 and 0x05 show both sources as upper or lower halves. 0x18,
                        // 0x19 and 0x1B repeat the first three for an Ec result.
                        switch (OPC2_3_0)
                        {
                            case 0x00:
                                disass.Set("MUL.Q", "Dc, Da, DbU, n", uiInstruction); break;
                            case 0x01:
                                disass.Set("MUL.Q", "Dc, Da, DbL, n", uiInstruction); break;
                            case 0x02:
                                disass.Set("MUL.Q", "Dc, Da, Db, n", uiInstruction); break;

                            case 0x04:
                                disass.Set("MUL.Q", "Dc, DaU, DbU, n", uiInstruction); break;
                            case 0x05:
                                disass.Set("MUL.Q", "Dc, DaL, DbL, n", uiInstruction); break;

                            case 0x06:
                                disass.Set("MULR.Q", "Dc, DaU, DbU, n", uiInstruction); break;
                            case 0x07:
                                disass.Set("MULR.Q", "Dc, DaL, DbL, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MUL.Q", "Ec, Da, DbU, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MUL.Q", "Ec, Da, DbL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MUL.Q", "Ec, Da, Db, n", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x43:
                        // A 6-bit field from bit 18 (bits 18..23), giving 0..0x3F.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        // Extends the 0x93 layout: Dc rows at 0x00..0x07, Ec rows at 0x18..0x1D,
                        // and saturating versions exactly 0x20 higher. For example, MADD.Q 0x02
                        // pairs with MADDS.Q 0x22, and MADDR.Q 0x06 with MADDRS.Q 0x26.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("MADD.Q", "Dc, Dd, Da, DbU, n", uiInstruction); break;
                            case 0x01:
                                disass.Set("MADD.Q", "Dc, Dd, Da, DbL, n", uiInstruction); break;
                            case 0x02:
                                disass.Set("MADD.Q", "Dc, Dd, Da, Db, n", uiInstruction); break;

                            case 0x04:
                                disass.Set("MADD.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x05:
                                disass.Set("MADD.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x06:
                                disass.Set("MADDR.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x07:
                                disass.Set("MADDR.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MADD.Q", "Ec, Ed, Da, DbU, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MADD.Q", "Ec, Ed, Da, DbL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MADD.Q", "Ec, Ed, Da, Db, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MADD.Q", "Ec, Ed, DaU, DbU, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MADD.Q", "Ec, Ed, DaL, DbL, n", uiInstruction); break;

                            // MADDR.H is the only .H row in this group and prints Dc, Ed and DbUL.
                            // Its saturating partner MADDRS.H keeps the 0x20 offset at 0x3E.
                            case 0x1E:
                                disass.Set("MADDR.H", "Dc, Ed, Da, DbUL, n", uiInstruction); break;

                            case 0x20:
                                disass.Set("MADDS.Q", "Dc, Dd, Da, DbU, n", uiInstruction); break;
                            case 0x21:
                                disass.Set("MADDS.Q", "Dc, Dd, Da, DbL, n", uiInstruction); break;
                            case 0x22:
                                disass.Set("MADDS.Q", "Dc, Dd, Da, Db, n", uiInstruction); break;

                            case 0x24:
                                disass.Set("MADDS.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x25:
                                disass.Set("MADDS.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x26:
                                disass.Set("MADDRS.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x27:
                                disass.Set("MADDRS.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MADDS.Q", "Ec, Ed, Da, DbU, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MADDS.Q", "Ec, Ed, Da, DbL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MADDS.Q", "Ec, Ed, Da, Db, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MADDS.Q", "Ec, Ed, DaU, DbU, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MADDS.Q", "Ec, Ed, DaL, DbL, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MADDRS.H", "Dc, Ed, Da, DbUL, n", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x63:
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        // Mirror of the 0x43 layout with MSUB in place of MADD, including the 0x20
                        // offset for saturating rows and the .H rows at 0x1E and 0x3E.
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("MSUB.Q", "Dc, Dd, Da, DbU, n", uiInstruction); break;
                            case 0x01:
                                disass.Set("MSUB.Q", "Dc, Dd, Da, DbL, n", uiInstruction); break;
                            case 0x02:
                                disass.Set("MSUB.Q", "Dc, Dd, Da, Db, n", uiInstruction); break;

                            case 0x04:
                                disass.Set("MSUB.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x05:
                                disass.Set("MSUB.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x06:
                                disass.Set("MSUBR.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x07:
                                disass.Set("MSUBR.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MSUB.Q", "Ec, Ed, Da, DbU, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MSUB.Q", "Ec, Ed, Da, DbL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MSUB.Q", "Ec, Ed, Da, Db, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MSUB.Q", "Ec, Ed, DaU, DbU, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MSUB.Q", "Ec, Ed, DaL, DbL, n", uiInstruction); break;

                            case 0x1E:
                                disass.Set("MSUBR.H", "Dc, Ed, Da, DbUL, n", uiInstruction); break;

                            case 0x20:
                                disass.Set("MSUBS.Q", "Dc, Dd, Da, DbU, n", uiInstruction); break;
                            case 0x21:
                                disass.Set("MSUBS.Q", "Dc, Dd, Da, DbL, n", uiInstruction); break;
                            case 0x22:
                                disass.Set("MSUBS.Q", "Dc, Dd, Da, Db, n", uiInstruction); break;

                            case 0x24:
                                disass.Set("MSUBS.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x25:
                                disass.Set("MSUBS.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x26:
                                disass.Set("MSUBRS.Q", "Dc, Dd, DaU, DbU, n", uiInstruction); break;
                            case 0x27:
                                disass.Set("MSUBRS.Q", "Dc, Dd, DaL, DbL, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MSUBS.Q", "Ec, Ed, Da, DbU, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MSUBS.Q", "Ec, Ed, Da, DbL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MSUBS.Q", "Ec, Ed, Da, Db, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MSUBS.Q", "Ec, Ed, DaU, DbU, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MSUBS.Q", "Ec, Ed, DaL, DbL, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MSUBRS.H", "Dc, Ed, Da, DbUL, n", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xB3:
                        // A 10-bit field read like the 0x93 group, though every named value is
                        // below 0x40. In each run of four, the low two bits pick the halfword
                        // combination shown: 0 UL, 1 LU, 2 LL, 3 UU. Example: 0x1A prints MUL.H
                        // with DbLL.
                        OPC2_3_0 = (uint)BitHelper.GetBits(uiInstruction, 18, 10);
                        switch (OPC2_3_0)
                        {
                            case 0x0C:
                                disass.Set("MULR.H", "Dc, Da, DbUL, n", uiInstruction); break;
                            case 0x0D:
                                disass.Set("MULR.H", "Dc, Da, DbLU, n", uiInstruction); break;
                            case 0x0E:
                                disass.Set("MULR.H", "Dc, Da, DbLL, n", uiInstruction); break;
                            case 0x0F:
                                disass.Set("MULR.H", "Dc, Da, DbUU, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MUL.H", "Ec, Da, DbUL, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MUL.H", "Ec, Da, DbLU, n", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MUL.H", "Ec, Da, DbLL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MUL.H", "Ec, Da, DbUU, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MULM.H", "Ec, Da, DbUL, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MULM.H", "Ec, Da, DbLU, n", uiInstruction); break;
                            case 0x1E:
                                disass.Set("MULM.H", "Ec, Da, DbLL, n", uiInstruction); break;
                            case 0x1F:
                                disass.Set("MULM.H", "Ec, Da, DbUU, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MULMS.H", "Ec, Da, DbUL, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MULMS.H", "Ec, Da, DbLU, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MULMS.H", "Ec, Da, DbLL, n", uiInstruction); break;
                            case 0x3F:
                                disass.Set("MULMS.H", "Ec, Da, DbUU, n", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x83:
                        // Same run-of-four pattern as opcode 0xB3 (0 UL, 1 LU, 2 LL, 3 UU). The
                        // rounding rows at 0x0C and 0x2C print Dc and Dd, and the rest print Ec
                        // and Ed. Saturating rows sit 0x20 above the others, as MADD.H 0x18 does
                        // against MADDS.H 0x38.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        switch (OPC2_9_8)
                        {
                            case 0x0C:
                                disass.Set("MADDR.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x0D:
                                disass.Set("MADDR.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x0E:
                                disass.Set("MADDR.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x0F:
                                disass.Set("MADDR.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MADD.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MADD.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MADD.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MADD.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MADDM.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MADDM.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1E:
                                disass.Set("MADDM.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1F:
                                disass.Set("MADDM.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x2C:
                                disass.Set("MADDRS.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x2D:
                                disass.Set("MADDRS.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x2E:
                                disass.Set("MADDRS.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x2F:
                                disass.Set("MADDRS.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MADDS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MADDS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3A:
                                disass.Set("MADDS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MADDS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MADDMS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MADDMS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MADDMS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3F:
                                disass.Set("MADDMS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xA3:
                        // Subtract mirror of opcode 0x83, with the same selector values and
                        // operand templates.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        switch (OPC2_9_8)
                        {
                            case 0x0C:
                                disass.Set("MSUBR.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x0D:
                                disass.Set("MSUBR.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x0E:
                                disass.Set("MSUBR.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x0F:
                                disass.Set("MSUBR.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MSUB.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MSUB.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MSUB.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MSUB.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MSUBM.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MSUBM.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1E:
                                disass.Set("MSUBM.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1F:
                                disass.Set("MSUBM.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x2C:
                                disass.Set("MSUBRS.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x2D:
                                disass.Set("MSUBRS.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x2E:
                                disass.Set("MSUBRS.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x2F:
                                disass.Set("MSUBRS.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MSUBS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MSUBS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3A:
                                disass.Set("MSUBS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MSUBS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MSUBMS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MSUBMS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MSUBMS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3F:
                                disass.Set("MSUBMS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xC3:
                        // Same numbering as opcode 0x83 for the mixed add-subtract names, with the
                        // saturating rows again 0x20 above the others.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        switch (OPC2_9_8)
                        {
                            case 0x0C:
                                disass.Set("MADDSUR.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x0D:
                                disass.Set("MADDSUR.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x0E:
                                disass.Set("MADDSUR.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x0F:
                                disass.Set("MADDSUR.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MADDSU.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MADDSU.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MADDSU.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MADDSU.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MADDSUM.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MADDSUM.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1E:
                                disass.Set("MADDSUM.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1F:
                                disass.Set("MADDSUM.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x2C:
                                disass.Set("MADDSURS.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x2D:
                                disass.Set("MADDSURS.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x2E:
                                disass.Set("MADDSURS.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x2F:
                                disass.Set("MADDSURS.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MADDSUS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MADDSUS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3A:
                                disass.Set("MADDSUS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MADDSUS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MADDSUMS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MADDSUMS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MADDSUMS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3F:
                                disass.Set("MADDSUMS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0xE3:
                        // Same numbering once more, for the MSUBAD names: rounding rows at 0x0C
                        // and 0x2C print Dc and Dd, and the others print Ec and Ed.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 18, 6);
                        switch (OPC2_9_8)
                        {
                            case 0x0C:
                                disass.Set("MSUBADR.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x0D:
                                disass.Set("MSUBADR.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x0E:
                                disass.Set("MSUBADR.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x0F:
                                disass.Set("MSUBADR.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x18:
                                disass.Set("MSUBAD.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x19:
                                disass.Set("MSUBAD.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1A:
                                disass.Set("MSUBAD.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1B:
                                disass.Set("MSUBAD.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x1C:
                                disass.Set("MSUBADM.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x1D:
                                disass.Set("MSUBADM.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x1E:
                                disass.Set("MSUBADM.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x1F:
                                disass.Set("MSUBADM.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x2C:
                                disass.Set("MSUBADRS.H", "Dc, Dd, Da, DbUL, n", uiInstruction); break;
                            case 0x2D:
                                disass.Set("MSUBADRS.H", "Dc, Dd, Da, DbLU, n", uiInstruction); break;
                            case 0x2E:
                                disass.Set("MSUBADRS.H", "Dc, Dd, Da, DbLL, n", uiInstruction); break;
                            case 0x2F:
                                disass.Set("MSUBADRS.H", "Dc, Dd, Da, DbUU, n", uiInstruction); break;

                            case 0x38:
                                disass.Set("MSUBADS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x39:
                                disass.Set("MSUBADS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3A:
                                disass.Set("MSUBADS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3B:
                                disass.Set("MSUBADS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;

                            case 0x3C:
                                disass.Set("MSUBADMS.H", "Ec, Ed, Da, DbUL, n", uiInstruction); break;
                            case 0x3D:
                                disass.Set("MSUBADMS.H", "Ec, Ed, Da, DbLU, n", uiInstruction); break;
                            case 0x3E:
                                disass.Set("MSUBADMS.H", "Ec, Ed, Da, DbLL, n", uiInstruction); break;
                            case 0x3F:
                                disass.Set("MSUBADMS.H", "Ec, Ed, Da, DbUU, n", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // Prints MOV with an Ec destination and const16, where opcode 0x3B prints it
                    // with Dc.
                    case 0xFB:
                        disass.Set("MOV", "Ec, const16", uiInstruction);
                        break;
                    // FCALL takes a relative disp24 and FCALLA under 0xE1 an absolute disp24abs,
                    // matching CALL and CALLA in how the start address is passed.
                    case 0x61:
                        if (OPC2_9_8 == 0x00)
                            disass.Set("FCALL", "disp24", uiInstruction, uiStartAddress);
                        else
                            disass.Set("Unknown", "maybe_STRING_data");
                        break;
                    case 0xE1:
                        if (OPC2_9_8 == 0x00)
                            disass.Set("FCALLA", "disp24abs", uiInstruction);
                        else
                            disass.Set("Unknown", "maybe_STRING_data");
                        break;
                    case 0x75:
                        // Values 0x00, 0x08, 0x09 and 0x40 pass the instruction word and name a
                        // register. 0x04 and 0x05 print no operand and pass no word.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        switch (OPC2_9_8)
                        {
                            case 0x00:
                                disass.Set("TLBDEMAP", "Da", uiInstruction);
                                break;
                            case 0x08:
                                disass.Set("TLBPROBE.A", "Da", uiInstruction);
                                break;
                            case 0x09:
                                disass.Set("TLBPROBE.I", "Da", uiInstruction);
                                break;

                            case 0x04:
                                disass.Set("TLBFLUSH.A", "");
                                break;
                            case 0x05:
                                disass.Set("TLBFLUSH.B", "");
                                break;

                            case 0x40:
                                disass.Set("TLBMAP", "Ea", uiInstruction);
                                break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x4B:
                        // Packing, division setup and floating-point rows share one 8-bit field at
                        // bits 20..27. The DVINIT rows step by 0x10: DVINIT.U 0x0A, DVINIT 0x1A,
                        // DVINIT.HU 0x2A, DVINIT.H 0x3A, DVINIT.BU 0x4A, DVINIT.B 0x5A.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 8);
                        switch (OPC2_9_8)
                        {
                            // UNPACK 0x08 and BSPLIT 0x09 print an Ec destination, while BMERGE
                            // 0x01 and PARITY 0x02 print Dc.
                            case 0x08:
                                disass.Set("UNPACK", "Ec, Da", uiInstruction); break;

                            case 0x1A:
                                disass.Set("DVINIT", "Ec, Da, Db", uiInstruction); break;
                            case 0x0A:
                                disass.Set("DVINIT.U", "Ec, Da, Db", uiInstruction); break;
                            case 0x3A:
                                disass.Set("DVINIT.H", "Ec, Da, Db", uiInstruction); break;
                            case 0x2A:
                                disass.Set("DVINIT.HU", "Ec, Da, Db", uiInstruction); break;
                            case 0x5A:
                                disass.Set("DVINIT.B", "Ec, Da, Db", uiInstruction); break;
                            case 0x4A:
                                disass.Set("DVINIT.BU", "Ec, Da, Db", uiInstruction); break;
                            case 0x01:
                                disass.Set("BMERGE", "Dc, Da, Db", uiInstruction); break;
                            case 0x09:
                                disass.Set("BSPLIT", "Ec, Da", uiInstruction); break;
                            case 0x02:
                                disass.Set("PARITY", "Dc, Da", uiInstruction); break;

                            // MUL.F, CMP.F, DIV.F, FTOQ31 and Q31TOF print three D registers.
                            // FTOI, FTOU, ITOF, UTOF and QSEED.F print two, and UPDFL prints only
                            // Da.
                            case 0x04:
                                disass.Set("MUL.F", "Dc, Da, Db", uiInstruction); break;
                            case 0x00:
                                disass.Set("CMP.F", "Dc, Da, Db", uiInstruction); break;
                            case 0x05:
                                disass.Set("DIV.F", "Dc, Da, Db", uiInstruction); break;
                            case 0x11:
                                disass.Set("FTOQ31", "Dc, Da, Db", uiInstruction); break;
                            case 0x15:
                                disass.Set("Q31TOF", "Dc, Da, Db", uiInstruction); break;
                            case 0x10:
                                disass.Set("FTOI", "Dc, Da", uiInstruction); break;
                            case 0x12:
                                disass.Set("FTOU", "Dc, Da", uiInstruction); break;
                            case 0x14:
                                disass.Set("ITOF", "Dc, Da", uiInstruction); break;
                            case 0x16:
                                disass.Set("UTOF", "Dc, Da", uiInstruction); break;
                            case 0x19:
                                disass.Set("QSEED.F", "Dc, Da", uiInstruction); break;
                            case 0x0C:
                                disass.Set("UPDFL", "Da", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    case 0x6B:
                        // A 4-bit field from bit 20 gives 0..15. Twelve of these values are named,
                        // and 1, 4, 5 and 0x0C print Unknown.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 20, 4);
                        switch (OPC2_9_8)
                        {
                            // PACK at 0 prints Dc, Ed, Da. The division rows 0x0D to 0x0F and the
                            // index rows 0x08 to 0x0B print Ec, Ed, Db.
                            case 0x00:
                                disass.Set("PACK", "Dc, Ed, Da", uiInstruction); break;
                            case 0x0F:
                                disass.Set("DVSTEP", "Ec, Ed, Db", uiInstruction); break;
                            case 0x0E:
                                disass.Set("DVSTEP.U", "Ec, Ed, Db", uiInstruction); break;
                            case 0x0D:
                                disass.Set("DVADJ", "Ec, Ed, Db", uiInstruction); break;

                            case 0x08:
                                disass.Set("IXMIN", "Ec, Ed, Db", uiInstruction); break;
                            case 0x09:
                                disass.Set("IXMIN.U", "Ec, Ed, Db", uiInstruction); break;
                            case 0x0A:
                                disass.Set("IXMAX", "Ec, Ed, Db", uiInstruction); break;
                            case 0x0B:
                                disass.Set("IXMAX.U", "Ec, Ed, Db", uiInstruction); break;

                            // ADD.F and SUB.F sit at 2 and 3, and MADD.F and MSUB.F at 6 and 7,
                            // all with Dc and Dd first.
                            case 0x02:
                                disass.Set("ADD.F", "Dc, Dd, Da", uiInstruction); break;
                            case 0x03:
                                disass.Set("SUB.F", "Dc, Dd, Da", uiInstruction); break;

                            case 0x06:
                                disass.Set("MADD.F", "Dc, Dd, Da, Db", uiInstruction); break;
                            case 0x07:
                                disass.Set("MSUB.F", "Dc, Dd, Da, Db", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    default:
                        // An unlisted opcode is labelled as possible data rather than left blank,
                        // so constant tables that sit in code still get a line.
                        disass.Set("Unknown", "maybe_STRING_data"); break;
                }
                // PrintOut appends to the prefix that Disassemble already wrote into sb.
                disass.PrintOut(sb);
                // The return value is the instruction width in bytes. DisassembleInstruction
                // compares it against 4.
                return 4;
            }
            else
            {
                // Every label here is even, and every named mnemonic starts with 16_, so short
                // forms can be told apart in the listing. Most rows are picked by the opcode byte
                // alone, and only 0x32 and 0x00 read a secondary field.
                switch (opc)
                {
                    case 0x22:
                        disass.Set("16_ADDS", "Da, Db", uiInstruction); break;
                    case 0x62:
                        disass.Set("16_SUBS", "Da, Db", uiInstruction); break;
                    case 0x42:
                        disass.Set("16_ADD", "Da, Db", uiInstruction); break;
                    case 0xC2:
                        disass.Set("16_ADD", "Da, const4", uiInstruction); break;
                    // Each register form has a const4 twin 0x80 higher: 0x1A and 0x9A with D15
                    // first, 0x12 and 0x92 with D15 second, and 0x42 and 0xC2 with no fixed
                    // register.
                    case 0x1A:
                        disass.Set("16_ADD", "D15, Da, Db", uiInstruction); break;
                    case 0x9A:
                        disass.Set("16_ADD", "D15, Da, const4", uiInstruction); break;
                    case 0x12:
                        disass.Set("16_ADD", "Da, D15, Db", uiInstruction); break;
                    case 0x92:
                        disass.Set("16_ADD", "Da, D15, const4", uiInstruction); break;
                    case 0x32:
                        // For 16-bit forms the secondary field is bits 12..15 of the low halfword.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                        // Example: low halfword 0x5032 gives (0x5032 >> 12) & 0xF = 5 and prints
                        // 16_RSUB, while 0x0032 gives 0 and prints 16_SAT.B. Values 4 and 6 to 15
                        // print Unknown.
                        switch (OPC2_9_8)
                        {
                            case 0x05:
                                disass.Set("16_RSUB", "Da", uiInstruction); break;
                            case 0x0:
                                disass.Set("16_SAT.B", "Da", uiInstruction); break;
                            case 0x1:
                                disass.Set("16_SAT.BU", "Da", uiInstruction); break;
                            case 0x2:
                                disass.Set("16_SAT.H", "Da", uiInstruction); break;
                            case 0x3:
                                disass.Set("16_SAT.HU", "Da", uiInstruction); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // 16_NOR prints a single operand, Da.
                    case 0x46:
                        disass.Set("16_NOR", "Da", uiInstruction);
                        break;
                    case 0xC6:
                        disass.Set("16_XOR", "Da, Db", uiInstruction);
                        break;
                    // The three 16-bit SUB rows are 0xA2 with two registers, 0x52 with D15 second
                    // and 0x5A with D15 first. Each D15 row sits 0x40 above the ADD row with the
                    // same template, 0x12 and 0x1A.
                    case 0xA2:
                        disass.Set("16_SUB", "Da, Db", uiInstruction);
                        break;
                    case 0x52:
                        disass.Set("16_SUB", "Da, D15, Db", uiInstruction);
                        break;
                    case 0x5A:
                        disass.Set("16_SUB", "D15, Da, Db", uiInstruction);
                        break;
                    // 16_MOV rows: 0x02 copies a register, 0x82 prints a const4 and 0xDA prints
                    // D15 with an unsigned 8-bit constant.
                    case 0x02:
                        disass.Set("16_MOV", "Da, Db", uiInstruction);
                        break;
                    case 0x82:
                        disass.Set("16_MOV", "Da, const4", uiInstruction);
                        break;
                    case 0xDA:
                        disass.Set("16_MOV", "D15, const8u", uiInstruction);
                        break;

                    // The N variants sit 0x40 above their base opcode: CADD 0x8A and CADDN 0xCA,
                    // CMOV 0x2A and CMOVN 0x6A, CMOV 0xAA and CMOVN 0xEA. All of them name D15.
                    case 0x8A:
                        disass.Set("16_CADD", "Da, D15, const4", uiInstruction);
                        break;
                    case 0xCA:
                        disass.Set("16_CADDN", "Da, D15, const4", uiInstruction);
                        break;

                    case 0x2A:
                        disass.Set("16_CMOV", "Da, D15, Db", uiInstruction);
                        break;
                    case 0x6A:
                        disass.Set("16_CMOVN", "Da, D15, Db", uiInstruction);
                        break;
                    case 0xAA:
                        disass.Set("16_CMOV", "Da, D15, const4", uiInstruction);
                        break;
                    case 0xEA:
                        disass.Set("16_CMOVN", "Da, D15, const4", uiInstruction);
                        break;

                    // AND and OR each have a two-register row and a D15 with const8u row: AND at
                    // 0x26 and 0x16, OR at 0xA6 and 0x96.
                    case 0x26:
                        disass.Set("16_AND", "Da, Db", uiInstruction);
                        break;
                    case 0x16:
                        disass.Set("16_AND", "D15, const8u", uiInstruction);
                        break;

                    case 0xA6:
                        disass.Set("16_OR", "Da, Db", uiInstruction);
                        break;
                    case 0x96:
                        disass.Set("16_OR", "D15, const8u", uiInstruction);
                        break;

                    // Compare rows write D15 first, and the immediate rows sit 0x80 above the
                    // register ones: EQ 0x3A and 0xBA, LT 0x7A and 0xFA.
                    case 0x3A:
                        disass.Set("16_EQ", "D15, Da, Db", uiInstruction);
                        break;
                    case 0xBA:
                        disass.Set("16_EQ", "D15, Da, const4", uiInstruction);
                        break;

                    case 0x7A:
                        disass.Set("16_LT", "D15, Da, Db", uiInstruction);
                        break;
                    case 0xFA:
                        disass.Set("16_LT", "D15, Da, const4", uiInstruction);
                        break;

                    // Address-register rows: 0x30 adds two registers and 0xB0 a const4. 0x20
                    // prints A10 as a fixed register with an unsigned 8-bit constant.
                    case 0x30:
                        disass.Set("16_ADD.A", "Aa, Ab", uiInstruction);
                        break;
                    case 0xB0:
                        disass.Set("16_ADD.A", "Aa, const4", uiInstruction);
                        break;
                    case 0x20:
                        disass.Set("16_SUB.A", "A10, const8u", uiInstruction);
                        break;

                    // These four opcodes differ only in bits 6 and 7, and all of them map to the
                    // same ADDSC.A text.
                    case 0x10:
                    case 0x50:
                    case 0x90:
                    case 0xD0:
                        disass.Set("16_ADDSC.A", "Aa, Ab, D15, addsc_n", uiInstruction); break;

                    // Moves between register files: 0x60 and 0xA0 print an A destination, 0x80 a D
                    // destination from Ab, and 0x40 stays within A registers.
                    case 0x60:
                        disass.Set("16_MOV.A", "Aa, Db", uiInstruction);
                        break;
                    case 0xA0:
                        disass.Set("16_MOV.A", "Aa, const4", uiInstruction);
                        break;
                    case 0x80:
                        disass.Set("16_MOV.D", "Da, Ab", uiInstruction);
                        break;
                    case 0x40:
                        disass.Set("16_MOV.AA", "Aa, Ab", uiInstruction);
                        break;
                    // The short branches pass the start address, as the 32-bit branches do,
                    // because disp8 and disp4 are shown relative to it. 16_JI under 0xDC takes
                    // only a register and gets no address.
                    case 0x6E:
                        disass.Set("16_JZ", "D15, disp8", uiInstruction, uiStartAddress);
                        break;
                    case 0xEE:
                        disass.Set("16_JNZ", "D15, disp8", uiInstruction, uiStartAddress);
                        break;
                    case 0x3E:
                        disass.Set("16_JEQ", "D15, Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xBE:
                        disass.Set("16_JEQ", "D15, Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x1E:
                        disass.Set("16_JEQ", "D15, const4, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x9E:
                        // The opcode is kept in the mnemonic so this line can be told apart from
                        // the 16_JEQ decoded from 0x1E.
                        disass.Set("16_JEQ (0x9e)", "D15, const4, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x7E:
                        disass.Set("16_JNE", "D15, Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x5E:
                        disass.Set("16_JNE", "D15, const4, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xDE:
                        // The opcode is kept in the mnemonic so this line can be told apart from
                        // the 16_JNE decoded from 0x5E.
                        disass.Set("16_JNE (0xde)", "D15, const4, disp4", uiInstruction, uiStartAddress);
                        break;

                    // The compare-with-zero branches differ only in the opcode byte: JZ 0x76, JNZ
                    // 0xF6, JLTZ 0x0E, JLEZ 0x8E, JGTZ 0x4E and JGEZ 0xCE. Each prints Db and
                    // disp4.
                    case 0x76:
                        disass.Set("16_JZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xF6:
                        disass.Set("16_JNZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x0E:
                        disass.Set("16_JLTZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x8E:
                        disass.Set("16_JLEZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x4E:
                        disass.Set("16_JGTZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xCE:
                        disass.Set("16_JGEZ", "Db, disp4", uiInstruction, uiStartAddress);
                        break;
                    // Address-register branches and the short loop, 16_JZ.A 0xBC, 16_JNZ.A 0x7C
                    // and 16_LOOP 0xFC, each print Ab and disp4.
                    case 0xBC:
                        disass.Set("16_JZ.A", "Ab, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0x7C:
                        disass.Set("16_JNZ.A", "Ab, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xFC:
                        disass.Set("16_LOOP", "Ab, disp4", uiInstruction, uiStartAddress);
                        break;
                    // 16_JZ.T and 16_JNZ.T differ in bit 7 of the opcode (0x2E and 0xAE) and print
                    // D15 with a bit operand s.
                    case 0x2E:
                        disass.Set("16_JZ.T", "D15, s, disp4", uiInstruction, uiStartAddress);
                        break;
                    case 0xAE:
                        disass.Set("16_JNZ.T", "D15, s, disp4", uiInstruction, uiStartAddress);
                        break;
                    // The unconditional short jump and call both use disp8 with the start address:
                    // 16_J at 0x3C and 16_CALL at 0x5C.
                    case 0x3C:
                        disass.Set("16_J", "disp8", uiInstruction, uiStartAddress);
                        break;
                    case 0xDC:
                        disass.Set("16_JI", "Aa", uiInstruction);
                        break;
                    case 0x5C:
                        disass.Set("16_CALL", "disp8", uiInstruction, uiStartAddress);
                        break;
                    case 0x00:
                        // Same 4-bit field at bits 12..15 as opcode 0x32, read from the low
                        // halfword.
                        OPC2_9_8 = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
                        // Example: halfword 0x9000 gives field 9 and prints 16_RET, and 0x8000
                        // gives 8 and prints 16_RFE. 0x0000 prints 16_NOP and 0xA000 prints
                        // 16_DEBUG. The other twelve values print Unknown.
                        switch (OPC2_9_8)
                        {
                            case 0x09:
                                disass.Set("16_RET", ""); break;
                            case 0x08:
                                disass.Set("16_RFE", ""); break;
                            case 0x00:
                                disass.Set("16_NOP", ""); break;
                            case 0x0A:
                                disass.Set("16_DEBUG", ""); break;
                            default:
                                disass.Set("Unknown", "maybe_STRING_data"); break;
                        }
                        break;
                    // The top two bits of the opcode pick the size (0x00 BU, 0x80 H, 0x40 W, 0xC0
                    // A), and the low six bits pick the addressing form. So 16_LD.W is 0x54 for
                    // [Ab], 0x48 for [A15] off4, 0x4C for D15 with [Ab] off4 and 0x44 for [Ab+].
                    case 0x14:
                        disass.Set("16_LD.BU", "Da, [Ab]", uiInstruction);
                        break;
                    case 0x94:
                        disass.Set("16_LD.H", "Da, [Ab]", uiInstruction);
                        break;
                    case 0x54:
                        disass.Set("16_LD.W", "Da, [Ab]", uiInstruction);
                        break;
                    case 0xD4:
                        disass.Set("16_LD.A", "Aa, [Ab]", uiInstruction);
                        break;
                    case 0x08:
                        disass.Set("16_LD.BU", "Da, [A15] off4", uiInstruction);
                        break;
                    case 0x88:
                        disass.Set("16_LD.H", "Da, [A15] off4", uiInstruction);
                        break;
                    case 0x48:
                        disass.Set("16_LD.W", "Da, [A15] off4", uiInstruction);
                        break;
                    case 0xC8:
                        disass.Set("16_LD.A", "Aa, [A15] off4", uiInstruction);
                        break;
                    case 0x0C:
                        disass.Set("16_LD.BU", "D15, [Ab], off4", uiInstruction);
                        break;
                    case 0x8C:
                        disass.Set("16_LD.H", "D15, [Ab], off4", uiInstruction);
                        break;
                    case 0x4C:
                        disass.Set("16_LD.W", "D15, [Ab], off4", uiInstruction);
                        break;
                    case 0xCC:
                        disass.Set("16_LD.A", "A15, [Ab], off4", uiInstruction);
                        break;

                    case 0x04:
                        disass.Set("16_LD.BU", "Da, [Ab+]", uiInstruction);
                        break;
                    case 0x84:
                        disass.Set("16_LD.H", "Da, [Ab+]", uiInstruction);
                        break;
                    case 0x44:
                        disass.Set("16_LD.W", "Da, [Ab+]", uiInstruction);
                        break;
                    case 0xC4:
                        disass.Set("16_LD.A", "Aa, [Ab+]", uiInstruction);
                        break;

                    // Stores follow the same top-two-bit size split, with B in place of BU at
                    // 0x00. 16_ST.W is 0x74, 0x68, 0x6C or 0x64 for the four addressing forms.
                    case 0x34:
                        disass.Set("16_ST.B", "[Ab], Da", uiInstruction);
                        break;
                    case 0xB4:
                        disass.Set("16_ST.H", "[Ab], Da", uiInstruction);
                        break;
                    case 0x74:
                        disass.Set("16_ST.W", "[Ab], Da", uiInstruction);
                        break;
                    case 0xF4:
                        disass.Set("16_ST.A", "[Ab], Aa", uiInstruction);
                        break;

                    case 0x28:
                        disass.Set("16_ST.B", "[A15] off4, Da", uiInstruction);
                        break;
                    case 0xA8:
                        disass.Set("16_ST.H", "[A15] off4, Da", uiInstruction);
                        break;
                    case 0x68:
                        disass.Set("16_ST.W", "[A15] off4, Da", uiInstruction);
                        break;
                    case 0xE8:
                        disass.Set("16_ST.A", "[A15] off4, Aa", uiInstruction);
                        break;

                    case 0x2C:
                        disass.Set("16_ST.B", "[Ab], off4, D15", uiInstruction);
                        break;
                    case 0xAC:
                        disass.Set("16_ST.H", "[Ab], off4, D15", uiInstruction);
                        break;
                    case 0x6C:
                        disass.Set("16_ST.W", "[Ab], off4, D15", uiInstruction);
                        break;
                    case 0xEC:
                        disass.Set("16_ST.A", "[Ab], off4, A15", uiInstruction);
                        break;

                    case 0x24:
                        disass.Set("16_ST.B", "[Ab+], Da", uiInstruction);
                        break;
                    case 0xA4:
                        disass.Set("16_ST.H", "[Ab+], Da", uiInstruction);
                        break;
                    case 0x64:
                        disass.Set("16_ST.W", "[Ab+], Da", uiInstruction);
                        break;
                    case 0xE4:
                        disass.Set("16_ST.A", "[Ab+], Aa", uiInstruction);
                        break;

                    // The stack-relative rows always print D15 or A15 with [SP] and an unsigned
                    // 8-bit constant.
                    case 0x58:
                        disass.Set("16_LD.W", "D15, [SP], const8u", uiInstruction);
                        break;
                    case 0xD8:
                        disass.Set("16_LD.A", "A15, [SP], const8u", uiInstruction);
                        break;
                    case 0x78:
                        disass.Set("16_ST.W", "[SP], const8u, D15", uiInstruction);
                        break;
                    case 0xF8:
                        disass.Set("16_ST.A", "[SP], const8u, A15", uiInstruction);
                        break;
                    // 16_BISR prints an unsigned 8-bit constant, where the 32-bit BISR under 0xAD
                    // prints const9u.
                    case 0xE0:
                        disass.Set("16_BISR", "const8u", uiInstruction);
                        break;
                    // The shift rows print a register and a 4-bit constant: 0x06 prints 16_SH and
                    // 0x86 prints 16_SHA.
                    case 0x06:
                        disass.Set("16_SH", "Da, const4", uiInstruction);
                        break;
                    case 0x86:
                        disass.Set("16_SHA", "Da, const4", uiInstruction);
                        break;
                    // 16_MUL prints two registers, Da and Db.
                    case 0xE2:
                        disass.Set("16_MUL", "Da, Db", uiInstruction);
                        break;
                    case 0xD2:
                        disass.Set("16_MOV", "Ea, const4; DOUBLE_DATA?", uiInstruction);
                        break;
                    // Any even opcode byte not listed prints Unknown. The method still reports
                    // width 2, so Successful is false, as it is for every word on this path.
                    default:
                        disass.Set("Unknown", "maybe_STRING_data"); break;
                }
                // Same output step as the 32-bit path, so both widths produce the same line
                // layout.
                disass.PrintOut(sb);
                // A 16-bit form reports width 2. Disassemble still read a full 32-bit word for it,
                // and the raw column shows all four bytes.
                return 2;
            }
        }
    }
}
