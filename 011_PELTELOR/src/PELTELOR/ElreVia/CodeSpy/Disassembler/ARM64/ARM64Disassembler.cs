/*
 * Decodes one little-endian 32-bit ARM64 instruction word into a line of text. Disassemble reads
 * the word from the context's reader and byte-swaps it when Motorola order is set. It writes the
 * address, a breakpoint marker and the raw hex word, then hands the word to
 * DisassembleInstruction. That method classifies the word by its top-level opcode bits and passes
 * it to a chain of static group decoders, each of which picks fields with GetBits/GetBit and
 * returns a mnemonic string. Undecoded parts are written as "???", and that placeholder is what
 * marks a result as failed. The result text and success flag are kept in fields, so Result and
 * Successful only describe the most recent Disassemble call, and MotorolaByteOrder must be set
 * before that call.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler : ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Text of the last decoded line, including the address/marker/hex prefix; it stays null
        /// until Disassemble has run once.
        /// </summary>
        private string _stDisassembleResult;
        /// <summary>
        /// True when the last decoded text contained no '?' character; DisassembleInstruction
        /// computes it.
        /// </summary>
        private bool _bDisassembleSuccessful;

        /// <summary>
        /// Read on every Disassemble call, so changing it affects only words read after the change.
        /// </summary>
        private bool _bMotorolaByteOrder;

        /// <summary>
        /// Builds the prefix and the mnemonic in one StringBuilder. For example, offset 0x1000, no
        /// breakpoint and word 0xD503201F give "00001000", two spaces, "D503201F:" and a tab, then
        /// "nop".
        /// </summary>
        public void Disassemble( DisassemblyContext disassemblyContext )
        {
            StringBuilder sb = new StringBuilder();

            // Only marks the line; the breakpoint flag does not change how the word is decoded.
            bool breakpoint = disassemblyContext.IsBreakpoint;
            uint globalOffset = disassemblyContext.Offset;
            // ReadUInt32 consumes exactly four bytes from the shared reader and interprets them
            // little-endian, so the reader is left at the next instruction.
            uint instruction = disassemblyContext.BinaryReader.ReadUInt32();

			// Big-endian targets store the word in reverse order, so the bytes are swapped back
			// before any field is extracted; without this every bit field would be misread.
			if ( this._bMotorolaByteOrder )
				BitHelper.Swap( ref instruction );

            // Two spaces keep the columns aligned with the two-character "BP" marker.
            String stBreakPoint = "  ";
            if ( breakpoint )
                stBreakPoint = "BP";

            // Offset and raw word are both printed as eight hex digits, followed by a tab before
            // the mnemonic.
            sb.AppendFormat( "{0:X8} {1} {2:X8}:\t", globalOffset, stBreakPoint, instruction );

            // The static decoder appends to the same builder, after the prefix, and reports
            // success from the text it produced.
            _bDisassembleSuccessful = DisassembleInstruction( instruction, globalOffset, sb );

            _stDisassembleResult = sb.ToString();
        }

        /// <summary>
		/// Sets the IDisassembler's target device's byte order to Motorola or Intel.
		/// </summary>
		public bool MotorolaByteOrder
        {
            set { _bMotorolaByteOrder = value; }
        }

        public bool Isx86_64
        {
            set { }
        }

        /// <summary>
        /// Returns true, if the Instruction was Disassembled successful; otherwise false.
        /// </summary>
        public bool Successful
        {
            // Reflects only the latest Disassemble call; the value is false before any call.
            get { return _bDisassembleSuccessful; }
        }

        /// <summary>
        /// Returns the result of the Disassemble process.
        /// </summary>
        public string Result
        {
            get
            {
                // Null until Disassemble has been called.
                return _stDisassembleResult;
            }
        }

        public uint Offset
        {
            get { return _uiNextOffset; }
        }
        
        /// <summary>
        /// Top-level classification on bits 28..25 of the word. The tests run in order and the
        /// first match wins, so their order decides which group an ambiguous pattern goes to.
        /// Afterwards the register names r31 and r30 are renamed textually in the whole string. The
        /// method returns false whenever the final text contains any '?', so a partly decoded
        /// instruction counts as a failure.
        /// </summary>
        public static bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb)
        {
            // Stays "???" when no group test matches, for example for an unclassified pattern
            // whose bits 28..25 are 0001.
            string result = "???";

            // Bits 28..26 equal to 100 select data processing with an immediate; bit 25 is not
            // tested here.
            if (GetBits(uiInstruction, 26, 3) == 4)
            {
                result = DisassembleDataProcessingImmediate(uiInstruction, uiInstructionAddress);
            }
            else if (GetBits(uiInstruction, 26, 3) == 5)
            {
                // Bits 28..26 equal to 101 select branches, exception generation and system
                // instructions; 0xD503201F has 101 there and is routed this way.
                result = DisassembleBranchExceptionSystem(uiInstruction, uiInstructionAddress);
            }
            else if (!GetBit(uiInstruction, 25) && GetBit(uiInstruction, 27))
            {
                // Bit 25 clear with bit 27 set selects loads and stores; this is tested before the
                // register group, which would otherwise not overlap but is checked only
                // afterwards.
                result = DisassembleLoadAndStores(uiInstruction, uiInstructionAddress);
            }
            else if (GetBits(uiInstruction, 25, 3) == 5)
            {
                // Bits 27..25 equal to 101 select register data processing, whatever bit 28 is.
                result = DisassembleDataProcessingRegister(uiInstruction);
            }
            else if (GetBits(uiInstruction, 25, 4) == 7 || GetBits(uiInstruction, 25, 4) == 15)
            {
                // Bits 28..25 equal to 0111 or 1111 select SIMD and floating-point instructions.
                result = DisassembleDataProcessingSIMDAndFloatingPoint(uiInstruction);
            }
            else if (GetBits(uiInstruction, 27, 2) == 0)
            {
                // Bits 28..27 equal to 00 have no decoder and are reported as "???".
                result = "???";
            }

            // r31 means either XZR or SP, depending on context. Reduce confusion:
            result = result.Replace( "r31", "SP" );
            // The replacement runs on the whole output string, so it renames every occurrence
            // produced by any sub-decoder, operands included.
            result = result.Replace( "r30", "LR" );

            sb.Append( result );

            // The success test depends only on text, so any "???" operand left by a decoder, even
            // after a known mnemonic, makes the call return false.
            if ( result.IndexOf( '?' ) >= 0 )
                return false;
            return true;
        }

        // C3.4
        private static string DisassembleBranchExceptionSystem(uint uiInstruction, uint uiInstructionAddress)
        {
            // Picks the sub-class by comparing ever wider high bit fields in order. Bits 30..26 =
            // 00101 give b/bl, bits 30..25 = 011010 give cbz/cbnz and 011011 give tbz/tbnz. Bits
            // 31..25 = 0101010 give b.cond, 0xD4 in bits 31..24 gives exception generation, 852 in
            // bits 31..22 gives system, and 1101011 in bits 31..25 gives branch-to-register.
            string result = "???";

            if (GetBits(uiInstruction, 26, 5) == 5)
            {
                // Bit 31 selects the linking form.
                string opc = GetBit(uiInstruction, 31) ? "bl" : "b";
                // The 26-bit word offset is multiplied by 4 to get a byte offset. The target is
                // shown as the address plus that offset, cast to int and printed in hex: offset -2
                // at 0x1000 gives -8 and target 00000FF8.
                int imm = GetImm26(uiInstruction) * 4;

                result = $"{opc,-8}#{imm}    (@{(int)(uiInstructionAddress + imm):X8})";
            }
            else if (GetBits(uiInstruction, 25, 6) == 26)
            {
                // Bit 24 chooses the non-zero test; bit 31 chooses the register width that is
                // passed to GetRt.
                string opc = GetBit(uiInstruction, 24) ? "cbnz" : "cbz";
                int imm = GetImm19(uiInstruction) * 4;
                string xt = GetRt(uiInstruction, GetBit(uiInstruction, 31));

                result = $"{opc,-8}{xt}, #{imm}    (@{(int)(uiInstructionAddress + imm):X8})";
            }
            else if (GetBits(uiInstruction, 25, 6) == 27)
            {
                // Bit 24 chooses the non-zero test.
                string opc = GetBit(uiInstruction, 24) ? "tbnz" : "tbz";
                string xt = GetRt(uiInstruction, GetBit(uiInstruction, 31), true);
                int imm = GetImm14(uiInstruction) * 4;
                // The tested bit number is split over the word: bit 31 is its high bit and bits
                // 23..19 are the low five. For example, b5 = 1 and b40 = 3 print as #35.
                uint b5 = GetBits(uiInstruction, 31, 1);
                uint b40 = GetBits(uiInstruction, 19, 5);

                result = $"{opc,-8}{xt}, #{(b5 << 5) | b40}, #{imm}    (@{(int)(uiInstructionAddress + imm):X8})";
            }
            else if (GetBits(uiInstruction, 25, 7) == 42)
            {
                // Only bit 24 = 0 and bit 4 = 0 give a conditional branch; any other combination
                // leaves the result "???".
                if (!GetBit(uiInstruction, 24) && !GetBit(uiInstruction, 4))
                {
                    int imm = GetImm19(uiInstruction) * 4;
                    string cond = GetCondition(uiInstruction, 0);

                    // "b." and the condition name are padded together to eight characters so the
                    // operand lines up with other mnemonics.
                    result = $"{"b." + cond,-8}#{imm}    (@{(int)(uiInstructionAddress + imm):X8})";
                }
            }
            else if (GetBits(uiInstruction, 24, 8) == 212)
            {
                result = DisassembleExceptionGeneration(uiInstruction);
            }
            else if (GetBits(uiInstruction, 22, 10) == 852)
            {
                result = DisassembleSystem(uiInstruction);
            }
            else if (GetBits(uiInstruction, 25, 7) == 107)
            {
                result = DisassembleUnconditionalBranchRegister(uiInstruction);
            }

            return result;
        }

        private static string DisassembleUnconditionalBranchRegister(uint uiInstruction)
        {
            // Decodes register branches only when op2 (bits 20..16) is all ones and op3 (bits
            // 15..10) and op4 (bits 4..0) are zero. opc in bits 24..21 then selects br, blr and
            // ret (0, 1, 2), or eret and drps (4, 5), which also need Rn = 31. For example,
            // 0xD65F03C0 has opc 2 and Rn 30, so it decodes as ret. Every other combination stays
            // "???".
            string result = "???";

            uint opc =  GetBits(uiInstruction, 21, 4);
            uint op2 = GetBits(uiInstruction, 16, 5);
            uint op3 = GetBits(uiInstruction, 10, 6);
            uint rn =  GetBits(uiInstruction, 5, 5);
            string stRn =  GetRn(uiInstruction, true);
            uint op4 = GetBits(uiInstruction, 0, 5);

            if (op2 == 31 && op3 == 0 && op4 == 0)
            {
                if (opc == 0)
                {
                    result = $"{"br",-8}{stRn}";
                }
                else if (opc == 1)
                {
                    result = $"{"blr",-8}{stRn}";
                }
                else if (opc == 2)
                {
                    result = $"{"ret",-8}{stRn}";
                }
                else if (opc == 4 && rn == 31)
                {
                    result = "eret";
                }
                else if (opc == 5 && rn == 31)
                {
                    result = $"drps";
                }
            }

            return result;
        }

        private static string DisassembleSystem(uint uiInstruction)
        {
            // Splits out L (bit 21), op0 (bits 20..19), op1 (bits 18..16), CRn (bits 15..12), op2
            // (bits 7..5) and Rt (bits 4..0), then tests them in order. Only nop and dmb are
            // decoded completely; every other recognised form prints "???" as its operand, so
            // DisassembleInstruction reports it as unsuccessful. For 0xD503201F: L = 0, op0 = 0,
            // op1 = 3, CRn = 2, CRm = 0, op2 = 0 and Rt = 31, which gives nop.
            string result = "???";

            bool bL = GetBit(uiInstruction, 21);
            uint op0 = GetBits(uiInstruction, 19, 2);
            uint op1 = GetBits(uiInstruction, 16, 3);
            uint crn = GetBits(uiInstruction, 12, 4);
            uint op2 = GetBits(uiInstruction, 5, 3);
            uint rt = GetBits(uiInstruction, 0, 5);

            if (!bL && op0 == 0 && crn == 4 && rt == 31)
            {
                // This first test does not look at op1, so any op1 with CRn = 4 lands here.
                result = $"{"msr(immediate)",-8}{"???"}";
            }
            else if (!bL && op0 == 0 && op1 == 3 && crn == 2 && rt == 31)
            {
                // With CRn = 2, only CRm (bits 11..8) = 0 and op2 = 0 is printed as nop; every
                // other value falls to the generic hint text.
                if (GetBits(uiInstruction, 8, 4) == 0 && op2 == 0)
                {
                    result = "nop";
                }
                else
                {
                    result = $"{"hint",-8}{"???"}";
                }
            }
            else if (!bL && op0 == 0 && op1 == 3 && crn == 3 && op2 == 2 && rt == 31)
            {
                result = $"{"clrex",-8}{"???"}";
            }
            else if (!bL && op0 == 0 && op1 == 3 && crn == 3 && op2 == 4 && rt == 31)
            {
                result = $"{"dsb",-8}{"???"}";
            }
            else if (!bL && op0 == 0 && op1 == 3 && crn == 3 && op2 == 5 && rt == 31)
            {
                uint crm = GetBits(uiInstruction, 8, 4);
                // The barrier option is CRm (bits 11..8), printed as one hex digit.
                result = $"{"dmb",-8}0x{crm:X1}";
            }
            else if (!bL && op0 == 0 && op1 == 3 && crn == 3 && op2 == 6 && rt == 31)
            {
                result = $"{"isb",-8}{"???"}";
            }
            else if (!bL && op0 == 1)
            {
                result = $"{"sys",-8}{"???"}";
            }
            else if ( (!bL && (op0 == 2 || op0 == 3))  )
            {
                result = $"{"msr(register)",-8}{"???"}";
            }
            else if (bL && op0 == 1)
            {
                result = $"{"sysl",-8}{"???"}";
            }
            else if (bL && (op0 == 2 || op0 == 3))
            {
                result = $"{"mrs",-8}{"???"}";
            }


            return result;
        }

        private static string DisassembleExceptionGeneration(uint uiInstruction)
        {
            // Packs opc (bits 23..21), op2 (bits 4..2) and LL (bits 1..0) into one key, opc << 5 |
            // op2 << 2 | LL, and switches on it. For example, 0xD4000001 has opc 0, op2 0 and LL
            // 1, giving key 1, so it prints "svc" followed by #0x0000.
            uint opc = GetBits(uiInstruction, 21, 3);
            uint op2 = GetBits(uiInstruction, 2, 3);
            uint ll = GetBits(uiInstruction, 0, 2);
            uint u32 = opc << 5;
            u32 |= op2 << 2;
            u32 |= ll;

            string result = "???";
            switch (u32)
            {
                case 1:
                    result = "svc";
                    break;
                case 2:
                    result = "hvc";
                    break;
                case 3:
                    result = "smc";
                    break;
                case 32:
                    result = "brk";
                    break;
                case 48:
                    result = "hlt";
                    break;
                case 177:
                    result = "dcps1";
                    break;
                case 178:
                    result = "dcps2";
                    break;
                case 179:
                    result = "dcps3";
                    break;
                default:
                    result = "???";
                    break;
            }

            // The 16-bit immediate in bits 20..5 is appended even when the mnemonic is "???", so
            // the output always has an operand.
            uint imm = GetBits(uiInstruction, 5, 16);

            return $"{result,-8}#0x{imm:X4}";
		}


        // C3.5 DataProcessingImmediate
        private static string DisassembleDataProcessingImmediate(uint uiInstruction, uint uiInstructionAddress)
        {
            // The caller has already checked that bits 28..26 are 100. The 5-bit field (bits
            // 28..24) separates PC-relative (10000, bit 23 ignored) from add/sub immediate
            // (10001). The 6-bit field (bits 28..23) picks logical, move-wide, bitfield and
            // extract for 100100 through 100111.
            string result = "???";

            uint op0_op1 = GetBits(uiInstruction, 24, 5);
            uint op0 = GetBits(uiInstruction, 23, 6);

            if (op0_op1 == 16) // 10000
            {
                result = DisassemblePCRelAddressing(uiInstruction, uiInstructionAddress);
            }
            else if (op0_op1 == 17) // 10001
            {
                result = DisassembleAddSubImmediate(uiInstruction);
            }
            else if (op0 == 36) // 100100
            {
                result = DisassembleLocicalImmediate(uiInstruction);
            }
            else if (op0 == 37) // 100101
            {
                result = DisassembleMoveWideImmediate(uiInstruction);
            }
            else if (op0 == 38) // 100110
            {
                result = DisassembleBitfield(uiInstruction);
            }
            else if (op0 == 39) // 100111
            {
                result = DisassembleExtract(uiInstruction);
            }

            return result;
        }

        private static string DisassemblePCRelAddressing(uint uiInstruction, uint uiInstructionAddress)
        {
            string result = "???";

            // Bit 31 separates adr from adrp. The immediate joins immhi (bits 23..5) with immlo
            // (bits 30..29) below it, and SignExtend turns it into a signed offset.
            string xd = GetRd(uiInstruction, true);
            uint immhi = GetBits(uiInstruction, 5, 19);
            uint immlo = GetBits(uiInstruction, 29, 2);
            int imm = SignExtend((immhi << 2) | immlo, 20);

            if (!GetBit(uiInstruction, 31))
            {
                result = $"{"adr",-8}{xd}, {imm}    (@{(int)(uiInstructionAddress + imm):X8}";
            }
            else
            {
                // adrp counts in 4 KB pages and adds them to the address with its low 12 bits
                // cleared. Immediate 1 at 0x1234 gives base 0x1000 plus 4096, so it prints
                // 00002000.
                imm *= 4096;
                result = $"{"adrp",-8}{xd}, {imm}    (@{(int)((uiInstructionAddress & ~0xFFFu) + imm):X8}";
            }

            return result;
        }

        private static string DisassembleAddSubImmediate(uint uiInstruction)
        {
            // sh (bits 23..22) scales the 12-bit immediate. The switch on bits 31..29 (size, op
            // and flag-setting) picks the 32-bit or 64-bit add, adds, sub or subs. The mov, cmn
            // and cmp aliases replace the plain forms in the register-31 cases.
            string result = "???";
            uint sh = GetBits(uiInstruction, 22, 2);
            string wnStSP = GetRn(uiInstruction, false);
            string xnStSP = GetRn(uiInstruction, true);
            string wdStSP = GetRd(uiInstruction, false);
            string xdStSP = GetRd(uiInstruction, true);
            uint rd = GetRd(uiInstruction);
            uint rn = GetRn(uiInstruction);

            uint imm12 = GetUImm12(uiInstruction);

            // sh = 1 shifts the immediate left 12 bits, so imm12 = 1 prints as #4096.
            if (sh == 1)
            {
                imm12 <<= 12;
            }
            else if (sh != 0)
            {
                // sh values 2 and 3 return "???" at once, before the switch.
                return "???";
            }

            switch (GetBits(uiInstruction, 29, 3))
            {
                case 0: // 32-bit general add
                    // mov is printed only with a zero immediate and no shift, and only when either
                    // register is 31; any other immediate keeps the add form.
                    if (rd == 31 || rn == 31)
                    {
                        if (sh == 0 && imm12 == 0)
                        {
                            if (rd == 31)
                            {
                                result = $"{"mov",-8}{"sp"}, {wnStSP}";
                            }
                            else
                            {
                                result = $"{"mov",-8}{wnStSP}, {"sp"}";
                            }
                        }
                        else
                        {
                            result = $"{"add",-8}{wdStSP}, {wnStSP}, #{imm12}";
                        }
                    }
                    else
                    {
                        result = $"{"add",-8}{wdStSP}, {wnStSP}, #{imm12}";
                    }
                    break;
                case 1: // 32-bit general flag setting add
                    // A flag-setting add whose destination is 31 discards its result, so it is
                    // printed as cmn with just the source and immediate.
                    if (rd == 31)
                    {
                        result = $"{"cmn",-8}{wnStSP}, #{imm12}";
                    }
                    else
                    {
                        result = $"{"adds",-8}{wdStSP}, {wnStSP}, #{imm12}";
                    }
                    break;
                case 2: // 32-bit general sub
                    result = $"{"sub",-8}{wdStSP}, {wnStSP}, #{imm12}";
                    break;
                case 3: // 32-bit general flag setting subtract
                    if (rd == 31)
                    {
                        result = $"{"cmp",-8}{wnStSP}, #{imm12}";
                    }
                    else
                    {
                        result = $"{"subs",-8}{wdStSP}, {wnStSP}, #{imm12}";
                    }
                    break;
                case 4: // 64-bit general add
                    if (rd == 31 || rn == 31)
                    {
                        if (imm12 == 0 && sh == 0)
                        {
                            if (rd == 31)
                            {
                                result = $"{"mov",-8}{"sp"}, {xnStSP}";
                            }
                            else
                            {
                                result = $"{"mov",-8}{xdStSP}, {"sp"}";
                            }
                        }
                        else
                        {
                            result = $"{"add",-8}{xdStSP}, {xnStSP}, #{imm12}";
                        }
                    }
                    else
                    {
                        result = $"{"add",-8}{xdStSP}, {xnStSP}, #{imm12}";
                    }
                    break;
                case 5: // 64-bit general flag setting add
                    if (rd == 31)
                    {
                        result = $"{"cmn",-8}{xnStSP}, #{imm12}";
                    }
                    else
                    {
                        result = $"{"adds",-8}{xdStSP}, {xnStSP}, #{imm12}";
                    }
                    break;
                case 6: // 64-bit general sub
                    result = $"{"sub",-8}{xdStSP}, {xnStSP}, #{imm12}";
                    break;
                case 7: // 64-bit general flag setting subtract
                    if (rd == 31)
                    {
                        result = $"{"cmp",-8}{xnStSP}, #{imm12}";
                    }
                    else
                    {
                        result = $"{"subs",-8}{xdStSP}, {xnStSP}, #{imm12}";
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns false early in two cases: a 64-bit form with N clear, or a 32-bit form with a
        /// non-zero N:imms&lt;5&gt; value. Otherwise it compares the rotation against the element
        /// size. With S &lt; 16 it tests the negated rotation modulo 16; with larger S it needs S ≥
        /// width - 15 and R mod 16 ≤ S - (width - 15). For example, 64-bit, S = 50 and R = 1 give 1
        /// ≤ 1, so it returns true.
        /// </summary>
        private static bool MoveWidePreferred(bool sf, bool immN, uint imms, uint immr)
        {
            //sf = 1, N = 1, else 0;
            uint S = imms;
            uint R = immr;
            int width = sf ? 64 : 32;
            // MOVE (wide immediate) is defined when sf = 1 and N = 0 or when sf = 0 and N2 = 0, otherwise it is UNDEFINED.
            if (sf && !immN)
                return false;

            // Two-bit value N:imms<5>. N adds 2 and bit 5 of imms adds 1, so N = 1 with imms =
            // 0b100000 gives 3.
            int N_imms_67 = 0; //'2'b00
            if (immN) //'1'b1
                N_imms_67 += 2;
            if (GetBit(imms, 5))// imms[5]
                N_imms_67++;

            // MOV (bitmask immediate) has a zero in N1 when sf = 0 and N2 = 0, in which case it is UNDEFINED.
            if (!sf && N_imms_67 != 0)
                return false;

            if (S < 16)
            {
                return ((-R % 16) <= (15-S));
            }

            return (S >= width - 15) && (R % 16) <= (S - (width - 15));
        }

        private static string DisassembleLocicalImmediate(uint uiInstruction)
        {
            // Bits 31..29 select the operation and width, with the mov and tst aliases. The
            // printed immediate is not the expanded bitmask: it packs the raw fields as N << 12 |
            // immr << 6 | imms, where immr here takes bits 15..10 and imms takes bits 21..16. N =
            // 1, immr = 0 and imms = 7 print as #0x1007.
            string result = "???";

            bool sf = GetBit(uiInstruction, 31);
            uint opc = GetBits(uiInstruction, 29, 3);
            bool n = GetBit(uiInstruction, 22);
            uint rd = GetRd(uiInstruction);
            string wdStSP  = GetRd(uiInstruction, false);
            string wnStSP  = GetRn(uiInstruction, false);
            string xdStSP  = GetRd(uiInstruction, true);
            string xnStSP  = GetRn(uiInstruction, true);
            uint immr = GetBits(uiInstruction, 10, 6);
            uint imms = GetBits(uiInstruction, 16, 6);
            uint imm = n
                ? 0x1000u :
                0u;
            imm += immr << 6;
            imm += imms;

            // The 32-bit forms require N clear; a 32-bit word with N set matches no branch and
            // stays "???".
            if (opc == 0 && !n)
            {
                result = $"{"and",-8}{wdStSP}, {wnStSP}, #0x{imm:X4}";
            }
            else if (opc /* 001 */ == 1 && !n)
            {
                // A false answer from MoveWidePreferred prints the mov alias and a true answer
                // prints orr; note that immr and imms are passed in the opposite order to the
                // parameter names.
                if (!MoveWidePreferred(sf, n, immr, imms))
                {
                    result = $"{"mov",-8}{wdStSP}, #0x{imm:X4}";
                }
                else
                {
                    result = $"{"orr",-8}{wdStSP}, {wnStSP}, #0x{imm:X4}";
                }
            }
            else if (opc /* 010 */ == 2 && !n)
            {
                result = $"{"eor",-8}{wdStSP}, {wnStSP}, #0x{imm:X4}";
            }
            else if (opc /* 011 */ == 3 && !n)
            {
                // ands with destination 31 discards its result and is shown as tst.
                if (rd == 31)
                {
                    result = $"{"tst",-8}{wnStSP}, #0x{imm:X4}";
                }
                else
                {
                    result = $"{"ands",-8}{wdStSP}, {wnStSP}, #0x{imm:X4}";
                }
            }
            else if (opc == 4 /* 100 */)
            {
                result = $"{"and",-8}{xdStSP}, {xnStSP}, #0x{imm:X4}";
            }
            else if (opc == 5 /* 101 */)
            {
                if (!MoveWidePreferred(sf, n, immr, imms))
                {
                    result = $"{"mov",-8}{xdStSP}, #0x{imm:X4}";
                }
                else
                {
                    result = $"{"orr",-8}{xdStSP}, {xnStSP}, #0x{imm:X4}";
                }
            }
            else if (opc == 6 /* 110 */)
            {
                result = $"{"eor",-8}{xdStSP}, {xnStSP}, #0x{imm:X4}";
            }
            else if (opc == 7 /* 111 */)
            {
                if (rd == 31)
                {
                    result = $"{"tst",-8}{xnStSP}, #0x{imm:X4}";
                }
                else
                {
                    result = $"{"ands",-8}{xdStSP}, {xnStSP}, #0x{imm:X4}";
                }
            }

            return result;
        }

        /// <summary>
        /// Shifts the 16-bit value into position and inverts all 32 bits for Negate. 0x1234 shifted
        /// by 16 and negated gives 0xEDCBFFFF; Zero and Keep return the shifted value unchanged. C#
        /// masks a uint shift count to its low five bits, so a shift of 32 acts as 0 and 48 acts as
        /// 16.
        /// </summary>
        private static uint CalculateImmediate32(ushort usImm, uint uiShift, MOV movType)
        {
            uint imm = (uint)usImm << (int)uiShift;
            if (movType == MOV.Negate)
            {
                imm = ~imm;
            }

            return imm;
        }
        /// <summary>
        /// The 64-bit counterpart: the shift count is masked to six bits, so 0 to 48 all apply
        /// fully. Negate inverts all 64 bits, so value 0 with shift 0 becomes 0xFFFFFFFFFFFFFFFF.
        /// </summary>
        private static ulong CalculateImmediate64(ushort usImm, uint uiShift, MOV movType)
        {
            ulong imm = (ulong)usImm << (int)uiShift;
            if (movType == MOV.Negate)
            {
                imm = ~imm;
            }

            return imm;
        }

        /// <summary>
        /// imm16 (bits 20..5) and hw (bits 22..21) give a shift of 0, 16, 32 or 48. The switch on
        /// bits 31..29 (width and opc) leaves values 1 and 5 as "???". movn and movz print the
        /// final register value, for example movz with imm16 = 1 and hw = 1 prints #0x10000. movk
        /// prints the raw 16-bit value and shift, because it keeps the register's other bits.
        /// </summary>
        private static string DisassembleMoveWideImmediate(uint uiInstruction)
        {
            string result = "???";

            string wdStSP = GetRd(uiInstruction, false);
            string xdStSP = GetRd(uiInstruction, true);
            uint imm16 = GetBits(uiInstruction, 5, 16);
            uint shift = GetBits(uiInstruction, 21, 2) * 16;
            uint imm32 = 0;
            ulong imm64 = 0;

            switch (GetBits(uiInstruction, 29, 3))  // opc < uiInstruction<30:29 >
            {
                case 0:
                    imm32 = CalculateImmediate32((ushort)imm16, shift, MOV.Negate);
                    result = $"{"movn",-8}{wdStSP}, #0x{imm32:X}";
                    break;
                case 2:
                    imm32 = CalculateImmediate32((ushort)imm16, shift, MOV.Zero);
                    result = $"{"movz",-8}{wdStSP}, #0x{imm32:X}";
                    break;
                case 3:
                    imm32 = CalculateImmediate32((ushort)imm16, shift, MOV.Keep);
                    result = $"{"movk",-8}{wdStSP}, #0x{imm16:X4} << {shift}";
                    break;
                case 4:
                    imm64 = CalculateImmediate64((ushort)imm16, shift, MOV.Negate);
                    result = $"{"movn",-8}{xdStSP}, #0x{imm64:X}";
                    break;
                case 6:
                    imm64 = CalculateImmediate64((ushort)imm16, shift, MOV.Zero);
                    result = $"{"movz",-8}{xdStSP}, #0x{imm64:X}";
                    break;
                case 7:
                    imm64 = CalculateImmediate64((ushort)imm16, shift, MOV.Keep);
                    result = $"{"movk",-8}{xdStSP}, #0x{imm16:X4} << {shift}";
                    break;
            }

            return result;
        }

        // C3.5.11
        private static bool BFXPreferred(bool sf, bool uns, uint imms, uint immr)
        {
            // This pseudocode applies only to UBFM, SBFM and BFM. It is called only from #pseudocode_basic_instructions.
            if (imms < immr)
                return false;

            // Reached only when imms ≥ immr. temp copies imms with bit 5 set from sf, and a result
            // of 31, or imms at the width's top bit, rules out the extract form. With immr = 0,
            // the byte, halfword and (for signed 64-bit) word lengths also return false, so the
            // caller can choose sxtb/uxtb-style aliases; sf = 0, immr = 0 and imms = 7 returns
            // false.
            uint temp = imms;
            BitHelper.SetBit(ref temp, 5, sf);

            if (temp == 31
             || imms == (sf ? (uint)63 : 31))
                return false;

            //UBFX
            if (immr == 0)
            {
                if (!sf /*'0'*/ && (imms == 7 || imms == 15))
                    return false;
                if (sf /*'1'*/ && !uns /*'0'*/ && (imms == 7 || imms == 15 || imms == 31))
                    return false;
            }

            return true;
        }

        private static string DisassembleBitfield(uint uiInstruction)
        {
            // Builds a key from opc (bits 31..29) shifted left once, with N (bit 22) in bit 0.
            // SBFM, BFM and UBFM are 0, 2 and 4 in 32-bit form and 9, 11 and 13 in 64-bit form;
            // for example 110 with N = 1 gives 13. Any other key stays "???". Within each case the
            // alias tests run from most specific to general, so their order decides which alias is
            // printed.
            string result = "???";

            uint opc = GetBits(uiInstruction, 29, 3);
            bool ns = GetBit(uiInstruction, 22);
            uint opc_N = opc << 1;
            if (ns)
            {
                opc_N |= 1;
            }

            bool sf = GetBit(uiInstruction, 31);
            bool uns = GetBit(uiInstruction, 30);
            uint immr = GetBits(uiInstruction, 16, 6);
            uint imms = GetBits(uiInstruction, 10, 6);
            string wnStSP = GetRn(uiInstruction, false);
            string wdStSP = GetRd(uiInstruction, false);
            string xnStSP = GetRn(uiInstruction, true);
            string xdStSP = GetRd(uiInstruction, true);

            switch (opc_N)
            {
                case 0: //SBFM 32-bit version

                    // C6.2.247 ASR (immediate)
                    if (imms == 31) // C3.5.11 alias ASR (32-bit)
                    {
                        // imms = 31 means the field reaches the top bit of a W register, which is
                        // an arithmetic right shift by immr.
                        result = $"{"asr",-8}{wdStSP}, {wnStSP}, #{immr}";
                    }
                    // C6.2.249 SBFIZ
                    else if (imms < immr)
                    {
                        result = $"{"sbfiz",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.251 SBFX
                    else if (BFXPreferred(sf, uns, imms, immr))
                    {
                        result = $"{"sbfx",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.391 SXTB C3.5.11 alias (32-bit)
                    else if (immr == 0 && imms == 7)
                    {
                        result = $"{"sxtb",-8}{wdStSP}, {wnStSP}";
                    }
                    // C6.2.392 SXTH C3.5.11 alias (32-bit)
                    else if (immr == 0 && imms == 15)
                    {
                        result = $"{"sxth",-8}{wdStSP}, {wnStSP}";
                    }
                    // C6.2.389 SBFM
                    else
                    {
                        result = $"{"sbfm",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 2: // BFM 32-bit version
                    // C3.5.11 alias BFC (32-bit)
                    if (imms < immr)
                    {
                        // C6.2.32 BFI (32 - bit)
                        immr = GetBits(uiInstruction, 16, 5);
                        // The bfi lsb is the low five bits of the negated, sign-extended immr, and
                        // the width printed is imms + 1.
                        uint GetBitsImmr = (uint)-SignExtend(immr, 5);
                        uint lsb = GetBits(GetBitsImmr, 0, 5);

                        imms++;
                        result = $"{"bfi",-8}{wdStSP}, {wnStSP}, #{lsb}, #{imms}";
                    }
                    // C6.2.33 BFXIL (32 - bit)
                    else if (imms >= immr)
                    {
                        result = $"{"bfxil",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.31 BFM
                    else
                    {
                        result = $"{"bfm",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 4: // UBFM 32-bit version
                    // C6.2.384 LSL (immediate) C3.5.11 alias (32-bit)
                    if ((imms != 31 && (imms + 1) == immr))
                    {
                        uint shift = (uint)31 - imms;
                        result = $"{"lsl",-8}{wdStSP}, {wnStSP}, #{shift}";
                    }
                    // C6.2.385 LSR (immediate) C3.5.11 alias (32-bit)
                    else if (imms == 31)
                    {
                        result = $"{"lsr",-8}{wdStSP}, {wnStSP}, #{immr}";
                    }
                    // C6.2.403 UBFIZ C3.5.11 alias (32-bit)
                    else if (imms < immr)
                    {
                        result = $"{"ubfiz",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.404 UBFX C3.5.11 alias (32-bit)
                    else if (BFXPreferred(sf, uns, imms, immr))
                    {
                        // The printed width is imms - immr + 1, kept to five bits; immr = 4 and
                        // imms = 11 print #4, #8.
                        uint Sient1 = GetBits(imms - immr + 1, 0, 5);
                        result = $"{"ubfx",-8}{wdStSP}, {wnStSP}, #{immr}, #{Sient1}";
                    }
                    // C6.2.405 UXTB C3.5.11 alias (32-bit)
                    else if (immr == 0 && imms == 7)
                    {
                        result = $"{"uxtb",-8}{wdStSP}, {wnStSP}";
                    }
                    // C6.2.406 UXTH C3.5.11 alias (32-bit)
                    else if (immr == 0 && imms == 15)
                    {
                        result = $"{"uxth",-8}{wdStSP}, {wnStSP}";
                    }
                    // C6.2.402 UBFM
                    else
                    {
                        result = $"{"ubfm",-8}{wdStSP}, {wnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 9: // SBFM 64-bit version

                    //C6.2.247 ASR(immediate) C3.5.11 alias(64-bit)
                    // see the pdf page 577, no need for a second check of imms == 63
                    if (imms == 63)
                    {
                        result = $"{"asr",-8}{xdStSP}, {xnStSP}, #{immr}";
                    }
                    // see the pdf page 579, no need to check for immr == 63
                    // C6.2.248 SBFIZ C3.5.11 alias(64-bit)
                    else if (imms < immr)
                    {
                        result = $"{"sbfiz",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.250 SBFX C3.5.11 alias(64-bit)
                    else if (BFXPreferred(sf, uns, imms, immr))
                    {
                        result = $"{"sbfx",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.391 SXTB C3.5.11 alias(64-bit)
                    else if (immr == 0 && imms == 7)
                    {
                        result = $"{"sxtb",-8}{xdStSP}, {xnStSP}";
                    }
                    // C6.2.392 SXTH C3.5.11 alias(64-bit)
                    else if (immr == 0 && imms == 15)
                    {
                        result = $"{"sxth",-8}{xdStSP}, {xnStSP}";
                    }
                    // C6.2.393 SXTW C3.5.11 alias(64-bit)
                    else if (immr == 0 && imms == 31)
                    {
                        // sxtw reads a 32-bit source, so it uses the W name of Rn even though the
                        // destination is an X register.
                        result = $"{"sxtw",-8}{xdStSP}, {wnStSP}";
                    }
                    // C6.2.389 SBFM
                    else
                    {
                        result = $"{"sbfm",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 11: // BFM 64-bit version
                    // C6.2.30 BFC C3.5.11 alias (64-bit)
                    if (imms < immr)
                    {
                        // C6.2.31  (64-bit) BFI
                        immr = GetBits(uiInstruction, 16, 6);
                        // The 64-bit lsb is the negated, sign-extended immr kept to six bits, and
                        // the printed width is imms + 1.
                        uint uiImmr = GetBits((uint)-SignExtend(immr, 6) /*imm7 / imm6*/, 0, 6);
                        uint lsb = GetBits(uiImmr, 0, 6);
                        imms++;
                        result = $"{"bfi",-8}{xdStSP}, {xnStSP}, #{lsb}, #{imms}";
                    }
                    // C6.2.32 BFXIL (64-bit)
                    else if (imms >= immr)
                    {
                        result = $"{"bfxil",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    else
                    {
                        result = $"{"bfm",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 13: // UBFM 64-bit version
                    // C6.2.384 LSL (immediate) C3.5.11 alias (64-bit)
                    if (imms != 63 && (imms + 1) == immr)
                    {
                        int asds = 63 - (int)imms;
                        result = $"{"lsl",-8}{xdStSP}, {xnStSP}, #{asds}";
                    }
                    // C6.2.385 LSR (immediate) C3.5.11 alias (64-bit)
                    else if (imms == 63)
                    {
                        result = $"{"lsr",-8}{xdStSP}, {xnStSP}, #{immr}";
                    }
                    // C6.2.403 UBFIZ C3.5.11 alias (64-bit)
                    else if (imms < immr)
                    {
                        result = $"{"ubfiz",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    // C6.2.404 UBFX C3.5.11 alias (64-bit)
                    // This check should be done after the check for "64-bit UBFIZ", see page 1208
                    else if (BFXPreferred(sf, uns, imms, immr))
                    {
                        // The printed width is imms - immr + 1 kept to six bits, so immr = 0 and
                        // imms = 31 would print #32.
                        uint wdn = GetBits(imms - immr + 1, 0, 6);
                        result = $"{"ubfx",-8}{xdStSP}, {xnStSP}, #{immr}, #{wdn}";
                    }
                    // C6.2.405 UXTB C3.5.11 alias (64-bit) 
                    else if (immr == 0 && imms == 7)
                    {
                        result = $"{"uxtb",-8}{xdStSP}, {xnStSP}";
                    }
                    // C6.2.406 UXTH C3.5.11 alias (64-bit)
                    else if (immr == 0 && imms == 15)
                    {
                        result = $"{"uxth",-8}{xdStSP}, {xnStSP}";
                    }
                    // C6.2.402 UBFM
                    else
                    {
                        result = $"{"ubfm",-8}{xdStSP}, {xnStSP}, #{immr}, #{imms}";
                    }
                    break;
                case 1:
                    break;
                case 3:
                    break;
                case 10:
                    break;
                case 12:
                    break;
                default:
                    break;
            }

            return result;
        }

        private static string DisassembleExtract(uint uiInstruction)
        {
            // The 32-bit form needs bits 31..29 = 000, N and o0 clear, and bit 15 (the top bit of
            // imms) clear, which keeps the lsb below 32. The 64-bit form needs bits 31..29 = 100
            // with N set. When Rn equals Rm the word is a rotate and prints as ror; for example,
            // Rn = Rm and imms = 8 print "ror" with shift #8.
            string result = "???";

            uint op0 = GetBits(uiInstruction, 29, 3);
            bool n = GetBit(uiInstruction, 22);
            bool o0 = GetBit(uiInstruction, 21);
            uint imms = GetBits(uiInstruction, 10, 6);
            bool o = GetBit(uiInstruction, 15);
            uint rm = GetRm(uiInstruction);
            uint rn = GetRn(uiInstruction);

            if (op0 == 0 && !n && !o0 && !o)
            {
                if (rn == rm)
                {
                    string wdStSP  = GetRd(uiInstruction, false);
                    string wnStSP  = GetRn(uiInstruction, false);
                    // C6.2.242 ROR (immediate), C3.4.5. ALIAS
                    result = $"{"ror",-8}{wdStSP}, {wnStSP}, #{imms}";
                }
                else
                {
                    string wdStSP  = GetRd(uiInstruction, false);
                    string wnStSP  = GetRn(uiInstruction, false);
                    string wmStSP  = GetRm(uiInstruction, false);
                    result = $"{"extr",-8}{wdStSP}, {wnStSP}, {wmStSP}, #{imms}";
                }
            }
            else if (op0 == 4 && n && !o0)
            {
                if (rn == rm)
                {
                    string xdStSP = GetRd(uiInstruction, true);
                    string xnStSP  = GetRn(uiInstruction, true);
                    result = $"{"ror",-8}{xdStSP}, {xnStSP}, #{imms}";
                }
                else
                {
                    string xdStSP  = GetRd(uiInstruction, true);
                    string xnStSP  = GetRn(uiInstruction, true);
                    string xmStSP  = GetRm(uiInstruction, true);
                    result = $"{"extr",-8}{xdStSP}, {xnStSP}, {xmStSP}, #{imms}";
                }
            }

            return result;
        }

        // C3.4
        private static string DisassembleLoadAndStores(uint uiInstruction, uint uiInstructionAddress)
        {
            // Sub-class tests run in order on bits 29..23 and bit 21/bits 11..10. 001000 in bits
            // 29..24 is exclusive access. 011 with 00 in bits 25..24 is a literal load. 101 with
            // bits 25..23 = 000, 001, 010 or 011 is a no-allocate pair, or a pair with post-index,
            // offset or pre-index. 111 covers single-register forms. The SIMD structure classes
            // follow, with bit 31 clear.
            string result = "???";

            if (GetBits(uiInstruction, 24, 6) == 8) // 001000
            {
                result = DisassembleLoadStoreExclusive(uiInstruction);
            }
            else if (GetBits(uiInstruction, 27, 3) == 3 && GetBits(uiInstruction, 24, 2) == 0) // 011 && 00
            {
                result = DisassembleLoadRegisterLiteral(uiInstruction, uiInstructionAddress);
            }
            // LoadStorePair
            else if (GetBits(uiInstruction, 27, 3) == 5 && GetBits(uiInstruction, 23, 3) == 0) // 101 && 000
            {
                result = DisassembleLoadStoreNoAllocatePairOffset(uiInstruction);
            }
            else if (GetBits(uiInstruction, 27, 3) == 5 && GetBits(uiInstruction, 23, 3) == 1) // 101 && 001
            {
                result = DisassembleLoadStoreRegisterPair(uiInstruction, LoadStoreClass.PostIndexed);
            }
            else if (GetBits(uiInstruction, 27, 3) == 5 && GetBits(uiInstruction, 23, 3) == 2) // 101 && 010
            {
                result = DisassembleLoadStoreRegisterPair(uiInstruction, LoadStoreClass.Offset);
            }
            else if (GetBits(uiInstruction, 27, 3) == 5 && GetBits(uiInstruction, 23, 3) == 3) // 101 && 011
            {
                result = DisassembleLoadStoreRegisterPair(uiInstruction, LoadStoreClass.PreIndexed);
            }
            // LoadStoreRegImmediate
            else if (GetBits(uiInstruction, 27, 3) == 7
                && GetBits(uiInstruction, 24, 2) == 0
                && !GetBit(uiInstruction, 21))
            {
                // Bits 11..10 pick the addressing form: 00 unscaled, 01 post-indexed, 11
                // pre-indexed; 10 is not decoded and stays "???".
                if (GetBits(uiInstruction, 10, 2) == 0)
                {
                    result = DisassembleLoadStoreRegisterUnscaledImmediate(uiInstruction);
                }
                else if (GetBits(uiInstruction, 10, 2) == 1)
                {
                    result = DisassembleLoadStoreRegisterImmediate(uiInstruction, LoadStoreClass.PostIndexed);
                }
                else if (GetBits(uiInstruction, 10, 2) == 2)
                {
                    result = "???";
                }
                else if (GetBits(uiInstruction, 10, 2) == 3)
                {
                    result = DisassembleLoadStoreRegisterImmediate(uiInstruction, LoadStoreClass.PreIndexed);
                }
            }
            // LoadStoreRegRegisterOffset
            else if (GetBits(uiInstruction, 27, 3) == 7
                && GetBits(uiInstruction, 24, 2) == 0
                && GetBit(uiInstruction, 21)
                && GetBits(uiInstruction, 10, 2) == 2)
            {
                // Register-offset addressing needs bit 21 set and bits 11..10 = 10; the same
                // opcode bits with bit 21 clear were handled by the branch above.
                result = DisassembleLoadStoreRegisterRegisterOffset(uiInstruction);
            }
            // LoadStoreRegUnsignedOffset
            else if (GetBits(uiInstruction, 27, 3) == 7 && GetBits(uiInstruction, 24, 2) == 1) // 111 && 01
            {
                // Bits 25..24 = 01 mean an unsigned scaled offset, whatever bit 21 and bits 11..10
                // hold.
                result = DisassembleLoadStoreRegisterImmediate(uiInstruction, LoadStoreClass.UnsignedOffset);
            }
            // AdvSIMDLoadStoreMultipleStructures
            else if (!GetBit(uiInstruction, 31)
                 && GetBits(uiInstruction, 23, 7) == 24 // 0011000
                 && GetBits(uiInstruction, 16, 6) == 0) // 000000
            {
                // The non-post-indexed SIMD forms also need their Rm/opcode field to be zero (bits
                // 21..16 for multiple, bits 20..16 for single structures).
                result = DisassembleAdvSIMDLoadStoreMultipleStructures(uiInstruction);
            }
            // AdvSIMDLoadStoreMultipleStructuresPostIndexed
            else if (!GetBit(uiInstruction, 31)
                 && GetBits(uiInstruction, 23, 7) == 25 // 0011001
                 && !GetBit(uiInstruction, 21))         // 0
            {
                result = DisassembleAdvSIMDLoadStoreMultipleStructuresPostIndexed(uiInstruction);
            }
            //  AdvSIMDLoadStoreSingleStructure
            else if (!GetBit(uiInstruction, 31)
                 && GetBits(uiInstruction, 23, 7) == 26 // 0011010
                 && GetBits(uiInstruction, 16, 5) == 0) // 00000
            {
                result = DisassembleAdvSIMDLoadStoreSingleStructure(uiInstruction);
            }
             //  AdvSIMDLoadStoreSingleStructurePostIndexed
             else if (!GetBit(uiInstruction, 31)
                 && GetBits(uiInstruction, 23, 7) == 27) // 0011011
            {
                result = DisassembleAdvSIMDLoadStoreSingleStructurePostIndexed(uiInstruction);
            }
            // Stays "???" when no sub-class matches, which DisassembleInstruction reports as
            // unsuccessful.
            return result;
        }
    }
}
