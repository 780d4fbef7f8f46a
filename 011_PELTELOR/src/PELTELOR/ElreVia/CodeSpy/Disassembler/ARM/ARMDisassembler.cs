/*
 * Turns one 32-bit ARM instruction word into a text line of address, breakpoint marker, raw word,
 * and mnemonic with operands. Disassemble reads the word from the context's reader and byte-swaps
 * it when MotorolaByteOrder was set. It writes the prefix, then hands off to
 * DisassembleInstruction. That method turns the condition field into a suffix and picks a decoder
 * from bits 25-27 and further bit tests; most decoders return their text through a ref string that
 * is appended at the end. A line counts as decoded unless its text holds a '?', and the text and
 * that outcome are stored for Result and Successful until the next call.
 */
using System;
using System.Linq;
using System.Resources;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM
{
    /// <summary>
    /// Holds only per-call state: every Disassemble call overwrites the stored text and success
    /// flag, so Result and Successful describe only the latest word.
    /// </summary>
    internal class ARMDisassembler : ICodeBytesOnlyDisassembler
    {
		/// <summary>
		/// Bytes consumed per decoded word, reported through Offset; it matches the single
		/// four-byte read in Disassemble.
		/// </summary>
		uint _uiNextOffset = 4;
		/// <summary>
		/// Full text of the latest line, prefix included, kept even when decoding failed.
		/// </summary>
		string _stDisassembleResult;
		/// <summary>
		/// False when the decoded text contains a '?', or when DisassembleInstruction otherwise
		/// rejected the word.
		/// </summary>
		bool _bDisassembleSuccessful;
		/// <summary>
		/// When true, each word read is passed through BitHelper.Swap before any field is
		/// extracted, so it must be set before Disassemble is called.
		/// </summary>
		bool _bMotorolaByteOrder;

		/// <summary>
		/// Advances the context's reader by one four-byte word and leaves the outcome in the fields
		/// instead of returning it.
		/// </summary>
		public void Disassemble(DisassemblyContext disassemblyContext)
		{
			StringBuilder sb = new StringBuilder();
			bool bBreakpointAtOffset = disassemblyContext.IsBreakpoint;
			uint uiInstructionAddress = disassemblyContext.Offset;
			// The address printed is the context's Offset taken before this read, so it names the
			// first byte of the word.
			uint uiInstruction = disassemblyContext.BinaryReader.ReadUInt32();
			if (_bMotorolaByteOrder)
			{
				BitHelper.Swap(ref uiInstruction);
			}
			// Two spaces keep the column as wide as the "BP" marker, so lines with and without a
			// breakpoint align.
			string stBreakpoint = "  ";
			if (bBreakpointAtOffset)
				stBreakpoint = "BP";
			// Example: address 0x1000, breakpoint set, word 0xE3A00001 gives "00001000 BP
			// E3A00001:" followed by a tab, then the mnemonic text.
			sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiInstructionAddress, stBreakpoint, uiInstruction);
			// The prefix is already in sb, so the decoder only appends the instruction text after
			// it.
			_bDisassembleSuccessful = DisassembleInstruction(uiInstruction,uiInstructionAddress, sb);
			_stDisassembleResult = sb.ToString();
		}

		public bool MotorolaByteOrder { set { _bMotorolaByteOrder = value; } }
		/// <summary>
		/// The value is discarded; decoding here depends only on the 32-bit word.
		/// </summary>
		public bool Isx86_64 { set { /* nothing to do */ } }
		public bool Successful { get { return _bDisassembleSuccessful; } }
		public string Result { get { return _stDisassembleResult; } }
		public uint Offset { get { return _uiNextOffset; } }

		/// <summary>
		/// Appends the decoded text to sb. Returns false when that text contains a '?', which every
		/// decoder uses to mark an unknown or partly unknown encoding.
		/// </summary>
		bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb)
		{
			// The top four bits are the condition. Example: 0xE3A00001 >> 28 = 14, which
			// ConditionString turns into an empty suffix.
			byte byCondition = (byte)(uiInstruction >> 28);
			// Shifting left by 4 drops the condition and the unsigned shift right by 29 keeps bits
			// 25-27, giving 0-7. Example: 0xE3A00001 << 4 = 0x3A000010, and >> 29 gives 1, the
			// immediate data-processing case.
			byte byOpcode = (byte)(uiInstruction << 4 >> 29);

			// stUnused1 receives the condition suffix and is passed to every decoder below as its
			// stCondition argument.
			string stUnused1 = string.Empty;
			string st = string.Empty;

			ConditionString(byCondition, ref stUnused1);

			// Exclusive loads and stores share bits 4-7 = 1001 with the multiply and swap words
			// handled in case 0, so they are tried first. Their text goes straight into sb without
			// a condition suffix, and the '?' check below is skipped.
			if (DisassembleLoadStoreExclusive(uiInstruction, sb))
			{
				return true;
			}

			switch (byOpcode)
			{
				// Bits 25-27 all clear: register-operand data processing, multiplies, swaps,
				// status-register moves, BX, and halfword or signed-byte transfers, told apart by
				// the nested bit tests below.
				case 0:
					byte byHighSection1;
					byte byHighSection2;
					byte byLowSection1;
					ushort usLowSectionMiddle;
					uint uiSectionFlags;
					// With bit 20 clear, bits 4-7 equal to 13 or 15 are printed as a doubleword
					// transfer showing only the destination register from bits 12-15 and the base
					// from bits 16-19. No offset is printed.
					if (BitHelper.GetBit(uiInstruction, 20) == 0)
					{
						uint uiSection = BitHelper.GetBits(uiInstruction, 4, 4); // Bits 4-7
						if (uiSection == 13)
						{
							byte byMiddle = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
							byte byLow = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
							st = string.Format("LDRD\tR{0:D}, R{1:D}", byLow, byMiddle);
							// break leaves the whole opcode switch with st already set, so none of
							// the later tests in this case run.
							break;
						}
						if (uiSection == 15)
						{
							byte byMiddle = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
							byte byLow = (byte)BitHelper.GetBits(uiInstruction, 12, 4);
							st = string.Format("STRD\tR{0:D}, R{1:D}", byLow, byMiddle);
							break;
						}
					}

					// Both byHighSection1 and byLowSection1 start as bit 4; they are reassigned to
					// other fields further down.
					byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 4, 1); // Bit 4
					byHighSection2 = (byte)BitHelper.GetBits(uiInstruction, 7, 1); // Bit 7
					byLowSection1 = (byte)BitHelper.GetBits(uiInstruction, 4, 1); // Bit 4
					// Bit 4 clear means the shift amount is an immediate; bit 4 set with bit 7
					// clear means it is held in a register. Bits 23-24 == 10 with bit 20 clear are
					// no data processing (compares always set bit 20): they, and bit 4 and bit 7
					// both set, go on to the multiply, swap, status, BX and halfword tests below.
					bool bMiscellaneous = BitHelper.GetBits(uiInstruction, 23, 2) == 2 && BitHelper.GetBit(uiInstruction, 20) == 0;
					// Example: 0xE1A00001 has bit 4 clear and bits 23-24 = 11, so it is decoded
					// here as MOV R0, R1.
					if (byHighSection1 == 0 && !bMiscellaneous)
					{
						DataProcessingImmediateShift(uiInstruction, ref st, ref stUnused1);
					}
					else if (byHighSection2 == 0 && byLowSection1 == 1 && !bMiscellaneous)
					{
						DataProcessingRegisterShift(uiInstruction, ref st, ref stUnused1);
					}
					else
					{
						// Bits 4-7 = 1001 mark the multiply and swap group. Words that match none
						// of the three tests inside fall through to the status, BX and halfword
						// tests that follow.
						uiSectionFlags = BitHelper.GetBits(uiInstruction, 4, 4);			// Bits 4-7
						if (uiSectionFlags == 9)
						{
							byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 22, 3);	// Bits 22-24
							// Bits 22-24 all zero select the 32-bit MUL or MLA. Bits 23-24 = 01
							// select the long multiplies, and bits 23-24 = 10 with bits 20-21 = 00
							// select SWP.
							if (byHighSection1 == 0)
							{
								Multiply(uiInstruction, ref st, ref stUnused1);
								break;
							}
							byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 23, 2);	// Bits 23-24
							if (byHighSection1 == 1)
							{
								MultiplyLong(uiInstruction, ref st, ref stUnused1);
								break;
							}
							byHighSection2 = (byte)BitHelper.GetBits(uiInstruction, 20, 2);	// Bits 20-21
							if (byHighSection1 == 2 && byHighSection2 == 0)
							{
								SwapByte(uiInstruction, ref st, ref stUnused1);
								break;
							}
						}
						byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 23, 2);		// Bits 23-24
						byHighSection2 = (byte)BitHelper.GetBits(uiInstruction, 20, 2);		// Bits 20-21
						usLowSectionMiddle = (ushort)BitHelper.GetBits(uiInstruction, 0, 12); // Bits 0-11
						// MRS form: bits 23-24 = 10, bits 20-21 = 00 and the low 12 bits all zero.
						if (byHighSection1 == 2 && byHighSection2 == 0 && usLowSectionMiddle == 0)
						{
							MoveFromStatusRegister(uiInstruction, ref st, ref stUnused1);
						}
						else
						{
							byLowSection1 = (byte)BitHelper.GetBits(uiInstruction, 4, 1);	// Bit 4
							// MSR register form: bits 23-24 = 10, bits 20-21 = 10 and bit 4 clear.
							if (byHighSection1 == 2 && byHighSection2 == 2 && byLowSection1 == 0)
							{
								MoveRegisterToStatusRegister(uiInstruction, ref st, ref stUnused1);
							}
							else
							{
								byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 20, 5);	// Bits 20-24
								byHighSection2 = (byte)BitHelper.GetBits(uiInstruction, 4, 4); // Bits 4-7
								// Bits 20-24 equal to 18 (binary 10010) with bits 4-7 equal to 1
								// is the BX pattern.
								if (byHighSection1 == 18 && byHighSection2 == 1)
								{
									BranchInstructionSet(uiInstruction, ref st, ref stUnused1);
								}
								else
								{
									byHighSection1 = (byte)BitHelper.GetBits(uiInstruction, 22, 1); // Bit 22
									byHighSection2 = (byte)BitHelper.GetBits(uiInstruction, 7, 1); // Bit 7
									byLowSection1 = (byte)BitHelper.GetBits(uiInstruction, 4, 1); // Bit 4
									// Bits 7 and 4 both set mark the halfword and signed
									// transfers. Bit 22 then chooses an 8-bit immediate offset
									// over a register offset.
									if (byHighSection2 == 1 && byLowSection1 == 1)
									{
										if (byHighSection1 == 1)
										{
											LSHalfwordByteImm(uiInstruction, ref st, ref stUnused1);
										}
										else
										{
											LSHalfwordByteReg(uiInstruction, ref st, ref stUnused1);
										}
									}
									else
									{
										// The "???" makes DisassembleInstruction return false for
										// this word.
										st = "???";
									}
								}


							}
						}
					}
					break;

				// Bits 25-27 = 001: an 8-bit rotated immediate operand. Bits 23-24 = 10 with bits
				// 20-21 = 10 mark the immediate MSR; everything else is data processing.
				case 1:
					byte byFirstSection = (byte)BitHelper.GetBits(uiInstruction, 23, 2); // Bits 23-24
					byte bySecondSection = (byte)BitHelper.GetBits(uiInstruction, 20, 2); // Bits 20-21
					if (byFirstSection == 2 && bySecondSection == 2)
					{
						MoveImmediateToStatusRegister(uiInstruction, ref st, ref stUnused1);
					}
					else
					{
						DataProcessingImmediate(uiInstruction, ref st, ref stUnused1);
					}
					break;

				case 2:
					// Only this exact word, condition field included, prints as DMB. Any other
					// word in this group goes to LSImmediateOffset.
					if (uiInstruction == 0xf57ff05f)
					{
						st = "DMB";
					}
					else
					{
						LSImmediateOffset(uiInstruction, uiInstructionAddress, ref st, ref stUnused1);
					}
					break;

				case 3:
					// Bits 25-27 = 011 with bit 4 clear is a register-offset load or store. With
					// bit 4 set, only the two divide patterns below give text; anything else
					// prints "???".
					if ((byte)BitHelper.GetBits(uiInstruction, 4, 1) == 0) // Bit 4
					{
						LSRegisterOffset(uiInstruction, ref st, ref stUnused1);
					}
					else
					{
						byte bit_section_0_11 = (byte)BitHelper.GetBits(uiInstruction, 20, 8); // Bits 20-27
						byte bit_section_12_15 = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
						byte bit_section_0_3 = (byte)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
						byte bit_section_16_19 = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
						byte bit_section_8_11 = (byte)BitHelper.GetBits(uiInstruction, 8, 4); // Bits 8-11
						if (bit_section_0_11 == 0x73 && bit_section_12_15 == 15)
						{
							// Note, this is not part of the ARM specification. The ARM7TDMI and
							// ARM946E-S processors used in PLC controls do not have the divide
							// instruction. These instructions are believed to only be valid on ARMv7-A
							// and ARMv7-M architectures and should not be displayed for standard
							// targets.
							st += string.Format("UDIV\tR{0:D}, R{1:D}, R{2:D}", bit_section_16_19, bit_section_0_3, bit_section_8_11);
						}
						else if (bit_section_0_11 == 0x71 && bit_section_12_15 == 15)
						{
							// Note, this is not part of the ARM specification. The ARM7TDMI and
							// ARM946E-S processors used in PLC controls do not have the divide
							// instruction. These instructions are believed to only be valid on ARMv7-A
							// and ARMv7-M architectures and should not be displayed for standard
							// targets.
							st += string.Format("SDIV\tR{0:D}, R{1:D}, R{2:D}", bit_section_16_19, bit_section_0_3, bit_section_8_11);
						}
						else
						{
							st = "???";
						}
					}
					break;

				case 4:
					// Bits 25-27 = 100: block load or store of a register list.
					LSMultiple(uiInstruction, ref st, ref stUnused1);
					break;
				case 5:
					// Bits 25-27 = 101: branch, with bit 24 as the link bit and a 24-bit word
					// offset.
					BranchAndBranchWithLink(uiInstruction, ref st, ref stUnused1, uiInstructionAddress);
					break;

				case 6:
					// Bits 25-27 = 110: coprocessor load or store; coprocessor numbers 10 and 11
					// are routed to the FPU decoder.
					CoprocessorLoadAndStore(uiInstruction, uiInstructionAddress, ref st, ref stUnused1);
					break;

				case 7:
					// Bits 25-27 = 111 with bit 24 set is a software interrupt. With bit 24 clear,
					// bit 4 separates coprocessor data operations (clear) from register transfers
					// (set).
					if ((byte)BitHelper.GetBits(uiInstruction, 24, 1) == 0) // Bit 24
					{
						if ((byte)BitHelper.GetBits(uiInstruction, 4, 1) == 0) // Bit 4
						{
							CoprocessorDataProcessing(uiInstruction, ref st, ref stUnused1);
						}
						else
						{
							CoprocessorRegisterTransfer(uiInstruction, ref st, ref stUnused1);
						}
					}
					else
					{
						SoftwareInterrupt(uiInstruction, ref st, ref stUnused1);
					}
					break;

				default:
					st += "???";
					break;
			}

			// The decoder's text goes after the prefix Disassemble already wrote, so Result always
			// starts with the address column.
			sb.Append(st);

			// Any '?' counts as failure: "???", "??", "Fr??" and "Sr??" all contain one. The
			// partial text is still kept in Result.
			if (0 <= st.IndexOf('?'))
				return false;

			return true;
		}

		/// <summary>
		/// Returns true only after appending a complete LDREX or STREX line. On false, nothing has
		/// been written to sb and DisassembleInstruction goes on to its switch.
		/// </summary>
		private static bool DisassembleLoadStoreExclusive(uint uiInstruction, StringBuilder sb)
		{
			// Bits 4-7 in the section must be equal to '1001'
			uint uiSection = BitHelper.GetBits(uiInstruction, 4, 4); // Bits 4-7
			if (uiSection != 9)
			{
				return false;
			}

			string stExclusive = string.Empty;
			byte byMiddleSection = (byte)BitHelper.GetBits(uiInstruction, 20, 8); // Bits 20-27
			// Bits 20-27 choose the size: 0x18/0x19 word, 0x1e/0x1f halfword (H), 0x1c/0x1d byte
			// (B). Each pair differs only in bit 20, the load bit, so both directions of each size
			// pass this switch.
			switch (byMiddleSection)
			{
				case 0x18:
				case 0x19:
					stExclusive = "";
					break;

				case 0x1e:
				case 0x1f:
					stExclusive = "H";
					break;

				case 0x1c:
				case 0x1d:
					stExclusive = "B";
					break;

				default:
					return false;
			}
			// Bits 0-3 are read into byCondition. The load form requires them to be 15, and the
			// store form prints them as the second register.
			byte byCondition = (byte)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 8, 4); // Bits 8-11
			string stDisassembly = string.Empty;
			// Load form: bit 20 set with bits 0-3 and 8-11 both equal to 15, printed as
			// LDREX{size} Rt, [Rn] with Rt from bits 12-15 and Rn from bits 16-19.
			if (BitHelper.GetBit(uiInstruction, 20) == 1 && byCondition == 15 && byRd == 15)
			{
				byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
				byte byRt = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
				string stInstruction = "LDREX" + stExclusive;
				stDisassembly = string.Format("{0}\tR{1:D}, [R{2:D}]", stInstruction, byRt, byRn);
				sb.Append(stDisassembly);
				return true;
			}
			else if (BitHelper.GetBit(uiInstruction, 20) == 0 && byRd == 15)
			{
				byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
				byte byRt = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
				string stInstruction = "STREX" + stExclusive;
				stDisassembly = string.Format("{0}\tR{1:D}, R{2:D} [R{3:D}]", stInstruction, byRt, byCondition, byRn);
				sb.Append(stDisassembly);
				return true;
			}
			// Words whose bits 0-3 or 8-11 do not match either form fall back to the normal
			// decoders, even though their bits 20-27 matched.
			return false;
		}

		/// <summary>
		/// Maps the 4-bit condition field to its suffix. Value 14 gives an empty string, so
		/// unconditional instructions carry no suffix.
		/// </summary>
		private static void ConditionString(byte byCondition, ref string st)
		{
			switch (byCondition)
			{
				case 0: st = "EQ"; break;
				case 1: st = "NE"; break;
				case 2: st = "CS"; break;
				case 3: st = "CC"; break;
				case 4: st = "MI"; break;
				case 5: st = "PL"; break;
				case 6: st = "VS"; break;
				case 7: st = "VC"; break;
				case 8: st = "HI"; break;
				case 9: st = "LS"; break;
				case 10: st = "GE"; break;
				case 11: st = "LT"; break;
				case 12: st = "GT"; break;
				case 13: st = "LE"; break;
				case 14: st = ""; break;
				case 15: st = "NV"; break;
				default: st = "???"; break;
			}
		}

		/// <summary>
		/// Maps the 4-bit data-processing opcode from bits 21-24 to its mnemonic. Values 8-11 are
		/// the compare and test group.
		/// </summary>
		private static void GetOpcodeString(byte byOpcode, ref string st)
		{
			switch (byOpcode)
			{
				case 0: st = "AND"; break;
				case 1: st = "EOR"; break;
				case 2: st = "SUB"; break;
				case 3: st = "RSB"; break;
				case 4: st = "ADD"; break;
				case 5: st = "ADC"; break;
				case 6: st = "SBC"; break;
				case 7: st = "RSC"; break;
				case 8: st = "TST"; break;
				case 9: st = "TEQ"; break;
				case 10: st = "CMP"; break;
				case 11: st = "CMN"; break;
				case 12: st = "ORR"; break;
				case 13: st = "MOV"; break;
				case 14: st = "BIC"; break;
				case 15: st = "MVN"; break;
				default: st = "???"; break;
			}
		}

		/// <summary>
		/// MOV (13) and MVN (15) take no first operand, so they print Rd and the second operand
		/// only.
		/// </summary>
		private static bool OpcodeUsesOnlyDRegister(byte byOpcode)
		{
			return (byOpcode == 13 || byOpcode == 15);
		}

		/// <summary>
		/// CMP (10) and CMN (11) write no destination, so they print Rn and the second operand
		/// only.
		/// </summary>
		private static bool OpcodeUsesOnlyNRegister(byte byOpcode)
		{
			return (byOpcode == 10 || byOpcode == 11);
		}

		/// <summary>
		/// Maps the 2-bit shift type from bits 5-6; all four values have a name.
		/// </summary>
		private static void GetShiftString(byte byShift, ref string st)
		{
			switch (byShift)
			{
				case 0: st = "LSL"; break;
				case 1: st = "LSR"; break;
				case 2: st = "ASR"; break;
				case 3: st = "ROR"; break;
				default: st = "???"; break;
			}
		}

		/// <summary>
		/// Builds opcode, condition, optional S, then operands, choosing the two- or three-register
		/// form from the opcode. The shift text is added only for a non-zero amount.
		/// </summary>
		private static void DataProcessingImmediateShift(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byInstruction = (byte)BitHelper.GetBits(uiInstruction, 21, 4);  // Bits 21-24
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);  // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);  // Bits 12-15
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);  // Bits 0-3
			// The five-bit amount ranges over 0-31 and is printed in decimal after the shift name.
			byte byShiftImm = (byte)BitHelper.GetBits(uiInstruction, 7, 5);  // Bits 7-11
			byte byS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);  // Bit 20
			byte byShift = (byte)BitHelper.GetBits(uiInstruction, 5, 2);  // Bits 5-6

			string stOpcode = string.Empty;
			GetOpcodeString(byInstruction, ref stOpcode);

			bool bDOnly = OpcodeUsesOnlyDRegister(byInstruction);
			bool bNOnly = OpcodeUsesOnlyNRegister(byInstruction);

			st = stOpcode;

			// The condition comes before the S suffix, so an ADD with condition EQ and bit 20 set
			// prints as ADDEQS.
			if (stCondition.Length > 0)
			{
				st += stCondition;
			}

			if (byS == 1)
			{
				st += "S";
			}

			// "<Opcode>{<cond>}{S} Rd, Rn, Rm, <shift> #imm_shift_amt"
			// "<Opcode>{<cond>}{S} Rd, Rm, <shift> #imm_shift_amt"
			// "<Opcode>{<cond>}{S} Rn, Rm, <shift> #imm_shift_amt"
			string stOperands = string.Empty;
			string stShift = string.Empty;
			GetShiftString(byShift, ref stShift);
			// A zero amount drops the shift text whatever its type. Example: 0xE1A00001 prints as
			// MOV R0, R1 rather than MOV R0, R1, LSL #0.
			if (byShiftImm > 0)
			{
				if (bDOnly)
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}, {2} #{3:D}", byRd, byRm, stShift, byShiftImm);
				}
				else if (bNOnly)
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}, {2} #{3:D}", byRn, byRm, stShift, byShiftImm);
				}
				else
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}, {3} #{4:D}", byRd, byRn, byRm, stShift, byShiftImm);
				}
			}
			else
			{
				if (bDOnly)
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}", byRd, byRm);
				}
				else if (bNOnly)
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}", byRn, byRm);
				}
				else
				{
					stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}", byRd, byRn, byRm);
				}
			}
			st += stOperands;
		}

		/// <summary>
		/// Same layout as DataProcessingImmediateShift, but the shift amount is the register in
		/// bits 8-11, so the shift text is always printed.
		/// </summary>
		private static void DataProcessingRegisterShift(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byInstruction = (byte)BitHelper.GetBits(uiInstruction, 21, 4);  // Bits 21-24
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4);  // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4);  // Bits 12-15
			byte byRs = (byte)BitHelper.GetBits(uiInstruction, 8, 4);  // Bits 8-11
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4);  // Bits 0-3
			byte byS = (byte)BitHelper.GetBits(uiInstruction, 20, 1);  // Bit 20
			byte byShiftType = (byte)BitHelper.GetBits(uiInstruction, 5, 2);  // Bits 5-6

			string stOpcode = string.Empty;
			GetOpcodeString(byInstruction, ref stOpcode);

			bool bDOnly = OpcodeUsesOnlyDRegister(byInstruction);
			bool bNOnly = OpcodeUsesOnlyNRegister(byInstruction);

			st = stOpcode;

			if (stCondition.Length > 0)
			{
				st += stCondition;
			}

			if (byS == 1)
			{
				st += "S";
			}

			// "<Opcode>{<cond>}{S} Rd, Rn, Rm, <shift> R<s>"
			// "<Opcode>{<cond>}{S} Rd, Rm, <shift> R<s>"
			// "<Opcode>{<cond>}{S} Rn, Rm, <shift> R<s>"
			string stOperands = string.Empty;
			string stShift = string.Empty;
			GetShiftString(byShiftType, ref stShift);
			if (bDOnly)
			{
				stOperands = string.Format("\tR{0:D}, R{1:D}, {2} R{3:D}", byRd, byRm, stShift, byRs);
			}
			else if (bNOnly)
			{
				stOperands = string.Format("\tR{0:D}, R{1:D}, {2} R{3:D}", byRn, byRm, stShift, byRs);
			}
			else
			{
				stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}, {3} R{4:D}", byRd, byRn, byRm, stShift, byRs);
			}
			st += stOperands;
		}

		/// <summary>
		/// Rd is taken from bits 16-19 and the accumulate register from bits 12-15, the reverse of
		/// the data-processing layout. Bit 21 chooses MLA, which prints the accumulate register
		/// last.
		/// </summary>
		private static void Multiply(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRd = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			byte byRn = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15
			byte byRs = ((byte)BitHelper.GetBits(uiInstruction, 8, 4)); // Bits 8-11
			byte byRm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			byte byS = ((byte)BitHelper.GetBits(uiInstruction, 20, 1)); // Bit 20
			byte byA = ((byte)BitHelper.GetBits(uiInstruction, 21, 1)); // Bit 21

			if (byA == 1)
			{
				st = "MLA";
			}
			else
			{
				st = "MUL";
			}

			if (stCondition.Length > 0)
			{
				st += stCondition;
			}

			if (byS == 1)
			{
				st += "S";
			}

			string stOperands = string.Empty;
			if (byA == 1)
			{
				// Example: Rd 1, Rm 2, Rs 3, accumulate 4 prints as MLA R1, R2, R3, R4.
				stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}, R{3:D}", byRd, byRm, byRs, byRn);
			}
			else
			{
				stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}", byRd, byRm, byRs);
			}
			st += stOperands;
		}

		/// <summary>
		/// Bits 21-22 pick unsigned or signed and plain or accumulating. The low destination (bits
		/// 12-15) is printed before the high one (bits 16-19).
		/// </summary>
		private static void MultiplyLong(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRdHi = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			byte byRdLo = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15
			byte byRs = ((byte)BitHelper.GetBits(uiInstruction, 8, 4)); // Bits 8-11
			byte byRm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			byte byS = ((byte)BitHelper.GetBits(uiInstruction, 20, 1)); // Bit 20
			byte bySubFunction = ((byte)BitHelper.GetBits(uiInstruction, 21, 2)); // Bits 21-22
			switch (bySubFunction)
			{
				case 0:
					st = "UMULL";
					break;
				case 1:
					st = "UMLAL";
					break;
				case 2:
					st = "SMULL";
					break;
				case 3:
					st = "SMLAL";
					break;
				default:
					st = "???";
					break;
			}

			if (stCondition.Length > 0)
			{
				st += stCondition;
			}

			if (byS == 1)
			{
				st += "S";
			}

			string stOperands = string.Empty;
			stOperands = string.Format("\tR{0:D}, R{1:D}, R{2:D}, R{3:D}", byRdLo, byRdHi, byRm, byRs);
			st += stOperands;
		}

		/// <summary>
		/// Bit 22 selects the byte form. The condition is inserted before the B, so a byte swap
		/// with condition NE prints as SWPNEB.
		/// </summary>
		private static void SwapByte(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			byte byRd = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15
			byte byRm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			byte byByte = ((byte)BitHelper.GetBits(uiInstruction, 22, 1)); // Bit 22
			if (byByte == 1)
			{
				st = string.Format("SWP{0}B\tR{1:D}, R{2:D}, [R{3:D}]", stCondition, byRd, byRm, byRn);
			}
			else
			{
				st = string.Format("SWP{0}\tR{1:D}, R{2:D}, [R{3:D}]", stCondition, byRd, byRm, byRn);
			}
		}

		/// <summary>
		/// Bit 22 chooses SPSR over CPSR. Only the destination register is read from the word.
		/// </summary>
		private static void MoveFromStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRd = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15

			byte bySpsr = ((byte)BitHelper.GetBits(uiInstruction, 22, 1)); // Bit 22
			if (bySpsr == 1)
			{
				st = string.Format("MRS{0}\tR{1:D}, SPSR", stCondition, byRd);
			}
			else
			{
				st = string.Format("MRS{0}\tR{1:D}, CPSR", stCondition, byRd);
			}
		}

		private static void MoveRegisterToStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte bySpsr = ((byte)BitHelper.GetBits(uiInstruction, 22, 1)); // Bit 22
			byte byRm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3

			byte byOpcode = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			// Each bit of the field mask names one field: bit 16 c, 17 x, 18 s, 19 f. They are
			// written in the order f, s, x, c, so mask 9 gives _fc. An empty mask prints "???".
			string stFields = string.Empty;
			if ((byOpcode & 8) != 0)
			{
				stFields += "f";
			}
			if ((byOpcode & 4) != 0)
			{
				stFields += "s";
			}
			if ((byOpcode & 2) != 0)
			{
				stFields += "x";
			}
			if ((byOpcode & 1) != 0)
			{
				stFields += "c";
			}
			if (stFields.Length == 0)
			{
				st = "???";
			}
			else if (bySpsr == 1)
			{
				// The text has a tab followed by a space before the register operand; the same
				// spacing is used for the CPSR form.
				st = string.Format("MSR{0}\t SPSR_{1}, R{2:D}", stCondition, stFields, byRm);
			}
			else
			{
				st = string.Format("MSR{0}\t CPSR_{1}, R{2:D}", stCondition, stFields, byRm);
			}
		}

		/// <summary>
		/// Only Rm from bits 0-3 is printed; the other bits were checked by the caller.
		/// </summary>
		private static void BranchInstructionSet(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			st = string.Format("BX{0}\t R{1:D}", stCondition, byRm);
		}

		private static void LSHalfwordByteImm(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			byte byRd = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15
			byte byImm1 = ((byte)BitHelper.GetBits(uiInstruction, 8, 4)); // Bits 8-11
			byte byImm2 = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			// The 8-bit offset is split into two nibbles. Example: bits 8-11 = 1 and bits 0-3 = 4
			// give (1 << 4) | 4 = 0x14, printed in decimal as 20.
			byte byOffset = (byte)((byImm1 << 4) | byImm2);
			bool bP = (((byte)BitHelper.GetBits(uiInstruction, 24, 1)) == 1); // Bit 24
			bool bU = (((byte)BitHelper.GetBits(uiInstruction, 23, 1)) == 1); // Bit 23
			bool bW = (((byte)BitHelper.GetBits(uiInstruction, 21, 1)) == 1); // Bit 21
			bool bL = (((byte)BitHelper.GetBits(uiInstruction, 20, 1)) == 1); // Bit 20

			// Bits 5-6 give the size and sign: 1 halfword, 2 signed byte, 3 signed halfword.
			// Stores accept only 1, and any other value prints "???".
			byte byS = ((byte)BitHelper.GetBits(uiInstruction, 5, 2)); // Bits 5-6
			if (bL)
			{
				switch (byS)
				{
					case 1:
						st = string.Format("LDR{0}H", stCondition);
						break;
					case 2:
						st = string.Format("LDR{0}SB", stCondition);
						break;
					case 3:
						st = string.Format("LDR{0}SH", stCondition);
						break;
					default:
						st = "???";
						break;
				}
			}
			else
			{
				if (byS == 1)
				{
					st = string.Format("STR{0}H", stCondition);
				}
				else
				{
					st = "???";
				}
			}

			string stU = string.Empty;
			if (bU)
			{
				stU = "+";
			}
			else
			{
				stU = "-";
			}

			string stOperands = string.Empty;

			// P and W both set print a pre-indexed form with "!". P alone prints a plain offset. P
			// clear prints the post-indexed form with the offset outside the brackets.
			if (bP && bW)
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}, #{2}{3:D}]!", byRd, byRn, stU, byOffset);
			}
			else if (bP && !bW)
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}, #{2}{3:D}]", byRd, byRn, stU, byOffset);
			}
			else
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}], #{2}{3:D}", byRd, byRn, stU, byOffset);
			}
			st = st + stOperands;
		}

		/// <summary>
		/// Same decoding as LSHalfwordByteImm, but the offset is the register in bits 0-3, printed
		/// after the sign as in #+R3.
		/// </summary>
		private static void LSHalfwordByteReg(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = ((byte)BitHelper.GetBits(uiInstruction, 16, 4)); // Bits 16-19
			byte byRd = ((byte)BitHelper.GetBits(uiInstruction, 12, 4)); // Bits 12-15
			byte byMm = ((byte)BitHelper.GetBits(uiInstruction, 0, 4)); // Bits 0-3
			bool bP = (((byte)BitHelper.GetBits(uiInstruction, 24, 1)) == 1); // Bit 24
			bool bU = (((byte)BitHelper.GetBits(uiInstruction, 23, 1)) == 1); // Bit 23
			bool bW = (((byte)BitHelper.GetBits(uiInstruction, 21, 1)) == 1); // Bit 21
			bool bL = (((byte)BitHelper.GetBits(uiInstruction, 20, 1)) == 1); // Bit 20

			byte byS = ((byte)BitHelper.GetBits(uiInstruction, 5, 2)); // Bits 5-6
			if (bL)
			{
				switch (byS)
				{
					case 1:
						st = string.Format("LDR{0}H", stCondition);
						break;
					case 2:
						st = string.Format("LDR{0}SB", stCondition);
						break;
					case 3:
						st = string.Format("LDR{0}SH", stCondition);
						break;
					default:
						st = "???";
						break;
				}
			}
			else
			{
				if (byS == 1)
				{
					st = string.Format("STR{0}H", stCondition);
				}
				else
				{
					st = "???";
				}
			}

			string stU = string.Empty;
			if (bU)
			{
				stU = "+";
			}
			else
			{
				stU = "-";
			}

			string stOperands = string.Empty;
			if (bP && bW)
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}, #{2}R{3:D}]!", byRd, byRn, stU, byMm);
			}
			else if (bP && !bW)
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}, #{2}R{3:D}]", byRd, byRn, stU, byMm);
			}
			else
			{
				stOperands = string.Format("\tR{0:D}, [R{1:D}], #{2}R{3:D}", byRd, byRn, stU, byMm);
			}
			st = st + stOperands;
		}

		private static void MoveImmediateToStatusRegister(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte bySpsr = ((byte)BitHelper.GetBits(uiInstruction, 22, 1)); // Bit 22

			// The rotate field counts in steps of two bits, so field values 0-15 give right
			// rotations of 0-30.
			byte byRotate = ((byte)(BitHelper.GetBits(uiInstruction, 8, 4) * 2)); // Bits 8-11
			uint uiImmediateValue = (uint)((byte)(uiInstruction << 24 >> 24));
			// C# masks a 32-bit shift count to five bits, so with rotate 0 the left shift by 32
			// becomes a shift by 0 and the OR returns the value itself. Example: 0xFF rotated by 8
			// gives 0xFF000000.
			uiImmediateValue = (uiImmediateValue >> byRotate) | (uiImmediateValue << (32 - byRotate));
			if (bySpsr == 1)
			{
				st = string.Format("MSR{0}\t SPSR_f, #0x{1:X8}", stCondition, uiImmediateValue);
			}
			else
			{
				st = string.Format("MSR{0}\t CPSR_f, #0x{1:X8}", stCondition, uiImmediateValue);
			}
		}

		/// <summary>
		/// Decodes the rotated 8-bit immediate as MoveImmediateToStatusRegister does and prints it
		/// as eight hex digits. Example: 0xE3A00001 prints as MOV R0, #0x00000001.
		/// </summary>
		private static void DataProcessingImmediate(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byInstruction = (byte)BitHelper.GetBits(uiInstruction, 21, 4); // Bits 21-24
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			byte byRotate = (byte)(BitHelper.GetBits(uiInstruction, 8, 4) * 2); // Bits 8-11
			uint uiImmediateValue = (byte)(uiInstruction << 24 >> 24); // Bits 0-7
			// The same five-bit masking of the shift count keeps a zero rotation from clearing the
			// value.
			uiImmediateValue = (uiImmediateValue >> byRotate) | (uiImmediateValue << (32 - byRotate));
			byte byS = (byte)BitHelper.GetBits(uiInstruction, 20, 1); // Bit 20

			string stOpcode = string.Empty;
			GetOpcodeString(byInstruction, ref stOpcode);

			bool bDOnly = OpcodeUsesOnlyDRegister(byInstruction);
			bool bNOnly = OpcodeUsesOnlyNRegister(byInstruction);

			// "<Opcode>{<cond>}{S} Rd, <Operand2>"
			// "<Opcode>{<cond>}{S} Rn, <Operand2>"
			// "<Opcode>{<cond>}{S} Rd, Rn, <Operand2>"
			st = stOpcode;

			if (stCondition.Length > 0)
			{
				st += stCondition;
			}

			if (byS == 1)
			{
				st += "S";
			}

			string stOperands = string.Empty;
			if (bDOnly)
			{
				stOperands = string.Format("\tR{0:D}, #0x{1:X8}", byRd, uiImmediateValue);
			}
			else if (bNOnly)
			{
				stOperands = string.Format("\tR{0:D}, #0x{1:X8}", byRn, uiImmediateValue);
			}
			else
			{
				stOperands = string.Format("\tR{0:D}, R{1:D}, #0x{2:X8}", byRd, byRn, uiImmediateValue);
			}
			st += stOperands;
		}

		/// <summary>
		/// Builds LDR or STR, then condition, then B for bit 22, then T when P is clear and W is
		/// set. The register offset keeps its U sign, and a shift is added only for a non-zero
		/// amount.
		/// </summary>
		private static void LSRegisterOffset(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			byte byRm = (byte)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
			bool bP = ((byte)BitHelper.GetBits(uiInstruction, 24, 1) == 1); // Bit 24 (Note: Bit 24 is the P flag)
			bool bU = ((byte)BitHelper.GetBits(uiInstruction, 23, 1) == 1); // Bit 23
			bool bB = ((byte)BitHelper.GetBits(uiInstruction, 22, 1) == 1); // Bit 22
			bool bW = ((byte)BitHelper.GetBits(uiInstruction, 21, 1) == 1); // Bit 21 (Note: Bit 21 is the W flag)
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 20, 1) == 1); // Bit 20

			byte byShift = (byte)BitHelper.GetBits(uiInstruction, 5, 2); // Bits 5-6
			byte byShiftImm = (byte)BitHelper.GetBits(uiInstruction, 7, 5); // Bits 7-11

			string stB = string.Empty; // "B" for Byte writes
			if (bB)
			{
				stB = "B";
			}

			string stT = string.Empty; // "T"
			// W only means T when P is clear. With P set it means write-back and prints "!"
			// instead.
			if (!bP && bW)
			{
				stT = "T";
			}

			string stL = string.Empty; // "LDR" for loads
			if (bL)
			{
				stL = "LDR";
			}
			else
			{
				stL = "STR";
			}

			string stU = string.Empty;
			if (bU)
			{
				stU = "+";
			}
			else
			{
				stU = "-";
			}

			string stShift = string.Empty;
			GetShiftString(byShift, ref stShift);

			// ROR with a zero shift amount encodes RRX.
			if (byShift == 3 && byShiftImm == 0)
			{
				stShift = "RRX";
			}

			// With a zero amount the shift text is left out, so the operand prints as the signed
			// register alone.
			if (byShiftImm == 0)
			{
				if (bP && bW)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}]!", stL, stCondition, stB, stT, byRd, byRn, stU, byRm);
				}
				else if (bP && !bW)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}]", stL, stCondition, stB, stT, byRd, byRn, stU, byRm);
				}
				else
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], {6}R{7:D}", stL, stCondition, stB, stT, byRd, byRn, stU, byRm);
				}
			}
			else
			{
				// The shift amount is printed as four hex digits here. Example: LSL by 2 prints as
				// "LSL #0x0002".
				if (bP && bW)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}, {8} #0x{9:X4}]!", stL, stCondition, stB, stT, byRd, byRn, stU, byRm, stShift, byShiftImm);
				}
				else if (bP && !bW)
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, {6}R{7:D}, {8} #0x{9:X4}]", stL, stCondition, stB, stT, byRd, byRn, stU, byRm, stShift, byShiftImm);
				}
				else
				{
					st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], {6}R{7:D}, {8} #0x{9:X4}", stL, stCondition, stB, stT, byRd, byRn, stU, byRm, stShift, byShiftImm);
				}
			}
		}

		private static void LSImmediateOffset(uint uiInstruction, uint uiInstructionAddress, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			// The left then right shift keeps bits 0-11, so the offset ranges over 0-4095 and is
			// printed as four hex digits.
			uint uiOffset = ((uiInstruction << 20) >> 20);	// Bits 0-11
			bool bP = ((byte)BitHelper.GetBits(uiInstruction, 24, 1) == 1); // Bit 24 (Note: Bit 24 is the P flag)
			bool bU = ((byte)BitHelper.GetBits(uiInstruction, 23, 1) == 1); // Bit 23
			bool bB = ((byte)BitHelper.GetBits(uiInstruction, 22, 1) == 1); // Bit 22
			bool bW = ((byte)BitHelper.GetBits(uiInstruction, 21, 1) == 1); // Bit 21 (Note: Bit 21 is the W flag)
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 20, 1) == 1); // Bit 20

			string stB = string.Empty; // "B" for Byte writes
			if (bB)
			{
				stB = "B";
			}

			string stT = string.Empty; // "T"
			if (!bP && bW)
			{
				stT = "T";
			}

			string stL = string.Empty; // "LDR" for loads
			if (bL)
			{
				stL = "LDR";
			}
			else
			{
				stL = "STR";
			}

			string stU = string.Empty;
			if (bU)
			{
				stU = "+";
			}
			else
			{
				stU = "-";
			}

			if (bP && bW)
			{
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, #{6}0x{7:X4}]!", stL, stCondition, stB, stT, byRd, byRn, stU, uiOffset);
			}
			else if (bP && !bW)
			{
				string stAdditional = string.Empty;
				// The PC reads as the instruction address plus 8. Example: a PC-based load at
				// 0x1000 with offset 0x10 shows (@0x00001018).
				if (bL && byRn == 15) // Show the call address for PC loads
				{
					stAdditional = string.Format("(@0x{0:X8})", uiInstructionAddress + uiOffset + 8);
				}
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}, #{6}0x{7:X4}]  {8}", stL, stCondition, stB, stT, byRd, byRn, stU, uiOffset, stAdditional);
			}
			else
			{
				st = string.Format("{0}{1}{2}{3}\tR{4:D}, [R{5:D}], #{6}0x{7:X4}", stL, stCondition, stB, stT, byRd, byRn, stU, uiOffset);
			}
		}

		private static void LSMultiple(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			bool bW = ((byte)BitHelper.GetBits(uiInstruction, 21, 1) == 1); // Bit 21
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 20, 1) == 1); // Bit 20
			// The low 16 bits form the register mask; bit n set means Rn is in the list.
			ushort usRegList = (ushort)((uiInstruction << 16) >> 16); // Bits 0-15
			string stMode = string.Empty;

			// Bits 23-24 are P and U: 0 decrement after, 1 increment after, 2 decrement before.
			// The value 3 falls to the default, and its "??" makes the whole line count as failed.
			switch ((byte)BitHelper.GetBits(uiInstruction, 23, 2)) // Bits 23-24
			{
				// Note the P and U flags are used to constitute this switch.
				case 0: stMode = "DA"; break; // -PU
				case 1: stMode = "IA"; break; // -PU
				case 2: stMode = "DB"; break; // -PU
				default: stMode = "??"; break;
			}

			string stUpdate = string.Empty;
			if (bW)
			{
				stUpdate = "!";
			}

			string stUpdateRegister = string.Empty;
			// Bit 22 adds "^" after the mask.
			if (BitHelper.GetBit(uiInstruction, 22) == 1)
			{
				stUpdateRegister = "^";
			}

			// Build a string containing all the registers that will be pushed/popped.
			string stRegisterList = "{";
			bool bFirst = true;
			// Registers are listed in ascending order. Example: mask 0x4011 gives {R0,R4,R14}.
			for (int i = 0; i < 16; ++i)
			{
				if (BitHelper.GetBit(usRegList, i) == 1)
				{
					if (bFirst)
					{
						stRegisterList += string.Format("R{0}", i);
						bFirst = false;
					}
					else
					{
						stRegisterList += string.Format(",R{0}", i);
					}
				}
			}
			stRegisterList += "}";

			if (bL)
			{
				// Both the raw mask and the expanded list are printed. Example: LDMIA R13!, 0x4011
				// {R0,R4,R14}.
				st = string.Format("LDM{0}{1}\tR{2:D}{3}, 0x{4:X4}{5} {6}", stCondition, stMode, byRn, stUpdate, usRegList, stUpdateRegister, stRegisterList);
			}
			else
			{
				st = string.Format("STM{0}{1}\tR{2:D}{3}, 0x{4:X4}{5} {6}", stCondition, stMode, byRn, stUpdate, usRegList, stUpdateRegister, stRegisterList);
			}
		}

		private static void BranchAndBranchWithLink(uint uiInstruction, ref string st, ref string stCondition, uint uiInstructionAddress)
		{
			// Set the top 8 bits to 0, ie. 0x00ffffff.  Then convert to signed integer.
			// Shift left by 8 bits to simulate the sign-extend, then shift right by 6.
			// Hence SHR 8 / shl 2 = ASR 6.
			uint uiIntermediate1 = uiInstruction << 8;
			int iIntermediate2 = (int)uiIntermediate1;
			// Example: offset field 0xFFFFFE shifted left gives 0xFFFFFE00, which is -512 as an
			// int. The arithmetic shift by 6 gives -8 bytes, so the target equals the branch's own
			// address.
			iIntermediate2 >>= 6;
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 24, 1) == 1); // Bit 24 is the link bit.
			// The PC reads 8 bytes ahead, hence the + 8. uint plus int is computed as a long in C#
			// before the cast back to uint.
			uiIntermediate1 = (uint)(uiInstructionAddress + iIntermediate2 + 8);
			if (bL)
			{
				st = string.Format("BL{0}\t0x{1:X4}", stCondition, uiIntermediate1);
			}
			else
			{
				st = string.Format("B{0}\t0x{1:X4}", stCondition, uiIntermediate1);
			}
		}

		/// <summary>
		/// Coprocessor numbers 10 and 11 are FPU operations (10 means single precision). Any other
		/// number is printed generically with opcode 1 from bits 20-23 and opcode 2 from bits 5-7,
		/// both in hex.
		/// </summary>
		private static void CoprocessorDataProcessing(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byCoprocessorNumber = (byte)BitHelper.GetBits(uiInstruction, 8, 4); // Bits 8-11
			// Floating point unit instructions are handled differently to other coprocessors.
			if (byCoprocessorNumber == 10 || byCoprocessorNumber == 11)
			{
				FPUDataProcessing(uiInstruction, ref st, stCondition, (byCoprocessorNumber == 10));
				return;
			}
			byte byCN = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byCd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			byte byCM = (byte)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
			byte byOpcode1 = (byte)BitHelper.GetBits(uiInstruction, 20, 4); // Bits 20-23
			byte byOpcode2 = (byte)BitHelper.GetBits(uiInstruction, 5, 3); // Bits 5-7
			st = string.Format("CDP{0}\tp{1:D}, 0x{2:X4}, CR{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, byCoprocessorNumber, byOpcode1, byCd, byCN, byCM, byOpcode2);
		}

		/// <summary>
		/// Returns the register number for the chosen operand, or -1 for an unknown operand or a
		/// double register whose extra bit is set. FormatFPURegister turns -1 into "Fr??", which
		/// marks the line as failed.
		/// </summary>
		private static int GetFPURegister(FPURegister FReg, uint uiInstruction, bool bSinglePrecision)
		{
			int iReg4 = -1, iReg5 = -1;
			switch (FReg)
			{
				case FPURegister.Fd:
					iReg4 = (int)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
					iReg5 = (int)BitHelper.GetBit(uiInstruction, 22); // Bit 22
					break;

				case FPURegister.Fn:
					iReg4 = (int)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
					iReg5 = (int)BitHelper.GetBit(uiInstruction, 7); // Bit 7
					break;

				case FPURegister.Fm:
					iReg4 = (int)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
					iReg5 = (int)BitHelper.GetBit(uiInstruction, 5); // Bit 5
					break;

				default:
					return -1;
			}
			// Automatically handle the extra bit in single precision.
			if (bSinglePrecision)
			{
				// A single-precision number is the 4-bit field doubled plus the extra bit.
				// Example: Fd field 3 with bit 22 set gives S7.
				return ((iReg4 << 1) | iReg5);
			}
			else
			{
				if (iReg5 != 0) // Double registers can't have this bit, ignore.
				{
					return -1;
				}
				return iReg4;
			}
		}

		/// <summary>
		/// Vector operands print with brackets, as in S[8]; scalars print as S8 or D8.
		/// </summary>
		private static string FormatFPURegister(int nRegNum, bool bSinglePrecision, bool bVectorOperation)
		{
			if (nRegNum < 0)
			{
				return "Fr??";
			}
			char chR = 'S';
			if (!bSinglePrecision)
			{
				chR = 'D';
			}
			if (bVectorOperation)
			{
				return string.Format("{0}[{1:D}]", chR, nRegNum);
			}
			return string.Format("{0}{1:D}", chR, nRegNum);
		}

		private static void FPUDataProcessing(uint uiInstruction, ref string st, string stCondition, bool bSinglePrecision)
		{
			// st starts as "???" so any opcode or sub-opcode group that assigns nothing leaves a
			// failed line.
			st = "???";
			string stOpcode = "???", stDestReg = "??", stArg1Reg = "??", stArg2Reg = "??";
			int iSourceReg1Num, iSourceReg2Num, iDestRegNum;
			iDestRegNum = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
			iSourceReg1Num = GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision);
			iSourceReg2Num = GetFPURegister(FPURegister.Fm, uiInstruction, bSinglePrecision);
			char chP = 'S';
			if (!bSinglePrecision)
			{
				chP = 'D';
			}
			// Bits 23, 21, 20 and 6 form a 4-bit opcode in that order. Example: only bit 23 set
			// gives 8, which is FDIV.
			uint uiOpcode = (BitHelper.GetBit(uiInstruction, 23) << 3);
			uiOpcode |= (BitHelper.GetBit(uiInstruction, 21) << 2);
			uiOpcode |= (BitHelper.GetBit(uiInstruction, 20) << 1);
			uiOpcode |= (BitHelper.GetBit(uiInstruction, 6));
			switch (uiOpcode)
			{
				// The 9 opcodes from 0b0000 to 0b1000.
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
					{
						switch (uiOpcode)
						{
							case 0: stOpcode = "FMAC"; break;
							case 1: stOpcode = "FNMAC"; break;
							case 2: stOpcode = "FMSC"; break;
							case 3: stOpcode = "FNMSC"; break;
							case 4: stOpcode = "FMUL"; break;
							case 5: stOpcode = "FNMUL"; break;
							case 6: stOpcode = "FADD"; break;
							case 7: stOpcode = "FSUB"; break;
							case 8: stOpcode = "FDIV"; break;
						}
						// Determine whether or not this is a scalar or vector operation.
						int iVectorLength = 8;
						if (!bSinglePrecision)
						{
							iVectorLength = 4;
						}
						// If the length is too long, or the op is just on one D/S register,
						// don't format as a vector.
						if (iDestRegNum < iVectorLength)
						{
							stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, false);
							stArg1Reg = FormatFPURegister(iSourceReg1Num, bSinglePrecision, false);
							stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, false);
						}
						else
						{
							stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, true);
							stArg1Reg = FormatFPURegister(iSourceReg1Num, bSinglePrecision, true);
							// The second source argument can either be a vector or scalar.
							if (iSourceReg2Num < iVectorLength)
							{
								stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, false);
							}
							else
							{
								stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, true);
							}
						}
						// The precision letter follows the mnemonic and precedes the condition.
						// Example: single-precision add of S1 and S2 into S0 prints as FADDS S0,
						// S1, S2.
						st = string.Format("{0}{1}{2}\t{3}, {4}, {5}", stOpcode, chP, stCondition, stDestReg, stArg1Reg, stArg2Reg);
						break;
					}

				// These opcodes aren't specified in the reference manual, so return.
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
					break;

				// The extended value in the Fn register determines the instruction
				// to use in this final group.
				case 15:
					uint uiOp = BitHelper.GetBits(uiInstruction, 16, 4);
					// Bit 7 doubles the meaning of each Fn value, for example FCPY versus FABS and
					// FCMP versus FCMPE.
					bool bExtendedOp = (BitHelper.GetBit(uiInstruction, 7) == 1);
					switch (uiOp)
					{
						// Three operations are here. Use this boolean to determine
						// the correct one.
						case 0:
						case 1:
							if (uiOp == 0)
							{
								if (!bExtendedOp)
								{
									stOpcode = "FCPY";
								}
								else
								{
									stOpcode = "FABS";
								}
							}
							else
							{
								if (!bExtendedOp)
								{
									stOpcode = "FNEG";
								}
								else
								{
									stOpcode = "FSQRT";
								}
							}
							// Determine whether or not this is a scalar or vector.
							int iVectorLength = 8;
							if (!bSinglePrecision)
							{
								iVectorLength = 4;
							}
							// If the length is too long, or the op is just on one D/S register,
							// don't format as a vector.
							if (iDestRegNum < iVectorLength)
							{
								stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, false);
								stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, false);
							}
							else
							{
								stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, true);
								// The second source argument can either be a vector or scalar.
								if (iSourceReg2Num < iVectorLength)
								{
									stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, false);
								}
								else
								{
									stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, true);
								}
							}
							// These one-operand forms print only the destination and Fm; the Fn
							// field was used as the sub-opcode.
							st = string.Format("{0}{1}{2}\t{3}, {4}", stOpcode, chP, stCondition, stDestReg, stArg2Reg);
							break;

						case 4:
							stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, false);
							stArg2Reg = FormatFPURegister(iSourceReg2Num, bSinglePrecision, false);
							if (!bExtendedOp)
							{
								stOpcode = "FCMP";
							}
							else
							{
								stOpcode = "FCMPE";
							}
							st = string.Format("{0}{1}{2}\t{3}, {4}", stOpcode, chP, stCondition, stDestReg, stArg2Reg);
							break;

						case 5:
							stDestReg = FormatFPURegister(iDestRegNum, bSinglePrecision, false);
							if (!bExtendedOp)
							{
								stOpcode = "FCMPZ";
							}
							else
							{
								stOpcode = "FCMPEZ";
							}
							st = string.Format("{0}{1}{2}\t{3}", stOpcode, chP, stCondition, stDestReg);
							break;

						// Register to register conversion between single and double precision formats.
						case 7:
							if (!bExtendedOp)
							{
								break;
							}
							if (bSinglePrecision)
							{
								// The direction comes from the coprocessor number. Coprocessor 10
								// gives FCVTDS with a D destination and an S source; coprocessor
								// 11 gives the reverse.
								stDestReg = FormatFPURegister(iDestRegNum, false, false);
								stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
								stOpcode = "FCVTDS";
							}
							else
							{
								stDestReg = FormatFPURegister(iDestRegNum, true, false);
								stArg2Reg = FormatFPURegister(iSourceReg2Num, false, false);
								stOpcode = "FCVTSD";
							}
							// Conversion mnemonics already name both formats, so no precision
							// letter is added.
							st = string.Format("{0}{1}\t{2}, {3}", stOpcode, stCondition, stDestReg, stArg2Reg);
							break;

						// Conversions from integer data to floating point.
						case 8:
							if (!bExtendedOp)
							{
								if (bSinglePrecision)
								{
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FUITOS";
								}
								else
								{
									// The integer source always sits in a single register, so Fm
									// is printed as S even for a double destination.
									stDestReg = FormatFPURegister(iDestRegNum, false, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FUITOD";
								}
							}
							else
							{
								if (bSinglePrecision)
								{
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FSITOS";
								}
								else
								{
									stDestReg = FormatFPURegister(iDestRegNum, false, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FSITOD";
								}
							}
							st = string.Format("{0}{1}\t{2}, {3}", stOpcode, stCondition, stDestReg, stArg2Reg);
							break;

						// Conversions from floating point to integer.
						case 12:
							if (!bExtendedOp)
							{
								if (bSinglePrecision)
								{
									// The integer result is always a single register. Its number
									// is the destination value, and the precision flag is
									// forced to single.
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FTOUIS";
								}
								else
								{
									// For double sources the destination number was read as a
									// double index, so it is doubled and printed as single.
									// Example: field 3 prints as S6.
									stDestReg = FormatFPURegister(iDestRegNum * 2, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, false, false);
									stOpcode = "FTOUID";
								}
							}
							else
							{
								if (bSinglePrecision)
								{
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FTOUIZS";
								}
								else
								{
									stDestReg = FormatFPURegister(iDestRegNum * 2, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, false, false);
									stOpcode = "FTOUIZD";
								}
							}
							st = string.Format("{0}{1}\t{2}, {3}", stOpcode, stCondition, stDestReg, stArg2Reg);
							break;

						case 13:
							if (!bExtendedOp)
							{
								if (bSinglePrecision)
								{
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FTOSIS";
								}
								else
								{
									stDestReg = FormatFPURegister(iDestRegNum * 2, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, false, false);
									stOpcode = "FTOSID";
								}
							}
							else
							{
								if (bSinglePrecision)
								{
									stDestReg = FormatFPURegister(iDestRegNum, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, true, false);
									stOpcode = "FTOSIZS";
								}
								else
								{
									stDestReg = FormatFPURegister(iDestRegNum * 2, true, false);
									stArg2Reg = FormatFPURegister(iSourceReg2Num, false, false);
									stOpcode = "FTOSIZD";
								}
							}
							st = string.Format("{0}{1}\t{2}, {3}", stOpcode, stCondition, stDestReg, stArg2Reg);
							break;

						// These are unspecified ops, return.
						case 2:
						case 3:
						case 6:
						case 9:
						case 10:
						case 11:
						case 14:
						case 15:
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Coprocessor numbers 10 and 11 go to the FPU transfer decoder. Others print MCR when bit
		/// 20 is clear and MRC when it is set, with both opcodes in hex.
		/// </summary>
		private static void CoprocessorRegisterTransfer(uint uiInstruction, ref string st, ref string stCondition)
		{
			byte byCoprocessorNumber = (byte)BitHelper.GetBits(uiInstruction, 8, 4); // Bits 8-11
			// Floating point unit instructions are handled differently to other coprocessors.
			if (byCoprocessorNumber == 10 || byCoprocessorNumber == 11)
			{
				FPURegisterTransfer(uiInstruction, ref st, stCondition, (byCoprocessorNumber == 10));
				return;
			}
			byte byCN = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			byte byCM = (byte)BitHelper.GetBits(uiInstruction, 0, 4); // Bits 0-3
			byte byOpcode1 = (byte)BitHelper.GetBits(uiInstruction, 21, 3); // Bits 21-23
			byte byOpcode2 = (byte)BitHelper.GetBits(uiInstruction, 5, 3); // Bits 5-7
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 20, 1) == 1); // Bit 20
			if (!bL)
			{
				st = string.Format("MCR{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, byCoprocessorNumber, byOpcode1, byRd, byCN, byCM, byOpcode2);
			}
			else
			{
				st = string.Format("MRC{0}\tp{1:D}, 0x{2:X4}, R{3:D}, CR{4:D}, CR{5:D}, 0x{6:X4}", stCondition, byCoprocessorNumber, byOpcode1, byRd, byCN, byCM, byOpcode2);
			}
		}

		private static void FPURegisterTransfer(uint uiInstruction, ref string st, string stCondition, bool bSinglePrecision)
		{
			st = "???";
			int iOp = (int)BitHelper.GetBits(uiInstruction, 21, 3);  // Bits 21-23
			bool bMrc = (BitHelper.GetBit(uiInstruction, 20) == 1);  // Bit 20
			// The Fn register text is built before the switch, so for double precision with bit 7
			// set it is already "Fr??".
			string stArg2Reg = FormatFPURegister(GetFPURegister(FPURegister.Fn, uiInstruction, bSinglePrecision), bSinglePrecision, false);
			int iReg = (int)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			string stReg = string.Format("R{0:D}", iReg);
			// Bits 21-23 choose the transfer: 0 moves a single register or the low half of a
			// double, 1 the high half of a double, and 7 a system register.
			switch (iOp)
			{
				case 0:
					if (bSinglePrecision)
					{
						if (bMrc)
						{
							st = string.Format("FMRS{0}\t{1}, {2}", stCondition, stReg, stArg2Reg);
						}
						else
						{
							st = string.Format("FMSR{0}\t{1}, {2}", stCondition, stArg2Reg, stReg);
						}
					}
					else
					{
						if (bMrc)
						{
							st = string.Format("FMRDL{0}\t{1}, {2}", stCondition, stReg, stArg2Reg);
						}
						else
						{
							st = string.Format("FMDLR{0}\t{1}, {2}", stCondition, stArg2Reg, stReg);
						}
					}
					break;

				case 1:
					if (bSinglePrecision)
					{
						break;
					}
					if (bMrc)
					{
						st = string.Format("FMRDH{0}\t{1}, {2}", stCondition, stReg, stArg2Reg);
					}
					else
					{
						st = string.Format("FMDHR{0}\t{1}, {2}", stCondition, stArg2Reg, stReg);
					}
					break;

				// System-register transfers are accepted only on coprocessor 10 with bit 7 clear.
				// Other words leave st as "???".
				case 7:
					if (!bSinglePrecision ||
						BitHelper.GetBit(uiInstruction, 7) == 1)
					{
						break;
					}
					int iControlReg = (int)BitHelper.GetBits(uiInstruction, 16, 4);
					string stSpecialRegister = "Sr??";
					// Bits 16-19 select the system register: 0 FPSID, 1 FPSCR, 8 FPEXC. Any other
					// value keeps "Sr??" and fails the line.
					switch (iControlReg)
					{
						case 0:
							stSpecialRegister = "FPSID";
							break;

						case 1:
							stSpecialRegister = "FPSCR";
							break;

						case 8:
							stSpecialRegister = "FPEXC";
							break;
					}
					if (bMrc)
					{
						// A read into register 15 prints as FMSTAT with no operands.
						if (iReg == 15)
						{
							st = string.Format("FMSTAT{0}", stCondition);
						}
						else
						{
							st = string.Format("FMRX{0}\t{1}, {2}", stCondition, stReg, stSpecialRegister);
						}
					}
					else
					{
						st = string.Format("FMXR{0}\t{1}, {2}", stCondition, stSpecialRegister, stReg);
					}
					break;
			}
		}

		private static void CoprocessorLoadAndStore(uint uiInstruction, uint uiInstructionAddress, ref string st, ref string stCondition)
		{
			byte byCoprocessorNumber = (byte)BitHelper.GetBits(uiInstruction, 8, 4); // Bits 8-11
			// Floating point unit instructions are handled differently to other coprocessors.
			if (byCoprocessorNumber == 10 || byCoprocessorNumber == 11)
			{
				FPULoadAndStore(uiInstruction, uiInstructionAddress, ref st, stCondition, (byCoprocessorNumber == 10));
				return;
			}
			byte byRn = (byte)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			byte byCRd = (byte)BitHelper.GetBits(uiInstruction, 12, 4); // Bits 12-15
			// The low byte of the word is the offset in words. It is multiplied by 4 for printing,
			// so 0x10 becomes 0x0040.
			byte byOffset8 = BitHelper.LoByte(BitHelper.LoWord(uiInstruction));
			ushort usOffset = (ushort)(4 * byOffset8);
			bool bL = ((byte)BitHelper.GetBits(uiInstruction, 20, 1) == 1); // Bit 20
			bool bW = ((byte)BitHelper.GetBits(uiInstruction, 21, 1) == 1); // Bit 21
			bool bU = ((byte)BitHelper.GetBits(uiInstruction, 23, 1) == 1); // Bit 23
			bool bP = ((byte)BitHelper.GetBits(uiInstruction, 24, 1) == 1); // Bit 24

			if (bL)
			{
				st = string.Format("LDC{0}\tp{1:D}, CR{2:D}", stCondition, byCoprocessorNumber, byCRd);
			}
			else
			{
				st = string.Format("STC{0}\tp{1:D}, CR{2:D}", stCondition, byCoprocessorNumber, byCRd);
			}

			string stU = "-";
			if (bU)
			{
				stU = "+";
			}

			string stTrailer = string.Empty;
			// P and W pick pre-indexed with write-back, plain offset, or post-indexed, each
			// printing the scaled offset with its U sign.
			if (bP && bW)
			{
				stTrailer = string.Format(", [R{0:D}, #{1}0x{2:X4}]!", byRn, stU, usOffset);
			}
			else if (bP && !bW)
			{
				stTrailer = string.Format(", [R{0:D}, #{1}0x{2:X4}]", byRn, stU, usOffset);
			}
			else if (!bP && bW)
			{
				stTrailer = string.Format(", [R{0:D}], #{1}0x{2:X4}", byRn, stU, usOffset);
			}
			else if (bU) // Unindexed
			{
				stTrailer = string.Format(", [R{0:D}], <0x{1:X2}>", byRn, byOffset8);
			}
			else
			{
				stTrailer = "???";
			}

			st = st + stTrailer;
		}

		/// <summary>
		/// Decodes VFP loads and stores from the P, U and W bits. The values 2, 3 and 5 are
		/// multi-register forms; 4 and 6 are single-register forms with a subtracted or added
		/// offset. Any other combination leaves "???".
		/// </summary>
		private static void FPULoadAndStore(uint uiInstruction, uint uiInstructionAddress, ref string st, string stCondition, bool bSinglePrecision)
		{
			st = "???";
			uint uiOpcode = BitHelper.GetBit(uiInstruction, 24) << 2; // Bit 24 (P flag)
			uiOpcode |= (BitHelper.GetBit(uiInstruction, 23) << 1); // Bit 23 (U flag)
			uiOpcode |= (BitHelper.GetBit(uiInstruction, 21)); // Bit 21 (W flag)
			int iDestRegNum = GetFPURegister(FPURegister.Fd, uiInstruction, bSinglePrecision);
			// A double destination with bit 22 set has no valid number, so the method returns with
			// st still "???".
			if (iDestRegNum < 0)
			{
				return;
			}
			bool bL = (BitHelper.GetBit(uiInstruction, 20) == 1);  // Bit 20 (L bit)
			string stLoad = "ST";
			if (bL)
			{
				stLoad = "LD";
			}
			int iRn = (int)BitHelper.GetBits(uiInstruction, 16, 4); // Bits 16-19
			string stBaseReg = string.Format("R{0:D}", iRn);
			int iWord = (int)BitHelper.GetBits(uiInstruction, 0, 8); // Bits 0-7
			switch (uiOpcode)
			{
				// Multiple register transfers.
				case 2:
				case 3:
				case 5:
					// Register counts outside 1-33 leave st as "???".
					if (iWord <= 0 || iWord > 33)
					{
						break;
					}
					// An odd count on a double transfer selects the X form, whose word count
					// includes one extra word.
					bool bExtended = ((iWord & 1) == 1);
					char chOp = '?';
					string stRegList = "??";
					if (bSinglePrecision)
					{
						chOp = 'S';
						if (iWord > 1)
						{
							// Example: first register S4 with a count of 3 gives {S4-S6}.
							string stRange = string.Format("S{0:D}-S{1:D}", iDestRegNum, iDestRegNum + iWord - 1);
							stRegList = "{" + stRange + "}";
						}
						else
						{
							stRegList = string.Format("{{S{0:D}}}", iDestRegNum);
						}
					}
					else if (bExtended)
					{
						chOp = 'X';
						if (iWord > 3)
						{
							// The extra word is removed before halving. Example: count 5 from D0
							// gives (5-1)/2 = 2 registers, printed as {D0-D1}.
							stRegList = string.Format("{{D{0:D}-D{1:D}}}", iDestRegNum, iDestRegNum + ((iWord - 1) / 2) - 1);
						}
						else
						{
							stRegList = string.Format("{{D{0:D}}}", iDestRegNum);
						}
					}
					else
					{
						chOp = 'D';
						if (iWord > 2)
						{
							// Each double takes two words. Example: count 4 from D2 gives {D2-D3}.
							stRegList = string.Format("{{D{0:D}-D{1:D}}}", iDestRegNum, iDestRegNum + (iWord / 2) - 1);
						}
						else
						{
							stRegList = string.Format("{{D{0:D}}}", iDestRegNum);
						}
					}
					if (uiOpcode == 2)
					{
						st = string.Format("F{0}MIA{1}{2}\t{3}, {4}", stLoad, chOp, stCondition, stBaseReg, stRegList);
					}
					else if (uiOpcode == 3)
					{
						st = string.Format("F{0}MIA{1}{2}\t{3}!, {4}", stLoad, chOp, stCondition, stBaseReg, stRegList);
					}
					else if (uiOpcode == 5)
					{
						st = string.Format("F{0}MDB{1}{2}\t{3}!, {4}", stLoad, chOp, stCondition, stBaseReg, stRegList);
					}
					break;

				case 4:
				case 6:
					string stCurrentReg = FormatFPURegister(iDestRegNum, bSinglePrecision, false);
					char chData = 'S';
					if (!bSinglePrecision)
					{
						chData = 'D';
					}
					// The 8-bit offset counts words, so multiplying by 4 gives bytes. Example: 2
					// becomes 8, printed in decimal.
					iWord *= 4; // Cortex specification wants values in terms of double
								// precision registers.
					string stAdditional = string.Empty;
					if (iRn == 15) // Show the call address for PC loads
					{
						// The PC reads 8 bytes ahead. Example: offset 8 at address 0x2000 shows
						// (@0x00002010).
						stAdditional = string.Format("(@0x{0:X8})", uiInstructionAddress + iWord + 8);
					}
					if (uiOpcode == 4)
					{
						st = string.Format("F{0}{1}{2}\t{3}, [{4},#-{5:D}]  {6}", stLoad, chData, stCondition, stCurrentReg, stBaseReg, iWord, stAdditional);
					}
					else if (uiOpcode == 6)
					{
						st = string.Format("F{0}{1}{2}\t{3}, [{4},#+{5:D}]  {6}", stLoad, chData, stCondition, stCurrentReg, stBaseReg, iWord, stAdditional);
					}
					break;
			}
		}

		private static void SoftwareInterrupt(uint uiInstruction, ref string st, ref string stCondition)
		{
			// Shifting left then right by 8 keeps the 24-bit comment field. Example: 0xEF000011
			// prints as SWI 0x00000011.
			uint uiData = uiInstruction << 8; // Bits 0-23
			uiData >>= 8;

			st = string.Format("SWI{0}\t0x{1:X8}", stCondition, uiData);
		}
	}
}
