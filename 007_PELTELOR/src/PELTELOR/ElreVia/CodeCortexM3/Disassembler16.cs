/*
 * Turns one 16-bit Thumb instruction word into a line of assembler text and appends it to a
 * caller-supplied StringBuilder. DisassembleInstruction reads the top bits to pick an encoding
 * group, then hands the whole word to a private decoder for that group. Each decoder pulls its
 * fields through the GetBits and GetBit wrappers and formats mnemonic and operands with the
 * mnemonic left-aligned in an 8-character column. The instruction address is passed only to the
 * PC-relative decoders, which use it to print absolute targets. Every method is static and no
 * state is kept between calls. Any decoder that cannot place an encoding puts "???" in its text,
 * and that is what the boolean result reports.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	/// <summary>
	/// Disassembles Thumb instructions
	/// </summary>
	public abstract class Disassembler16
	{
		#region [....] Public Methods [....]

		/// <summary>
		/// Disassembles a 16 bit wide Thumb instruction
		/// </summary>
		public static bool DisassembleInstruction( ushort usInstruction, uint uiInstructionAddress, StringBuilder sb )
		{
			string strInstruction = "???";

			// The three bits from bit 13 upward split the encoding space into eight groups. Every
			// value from 0 to 7 has a branch below, so some decoder or literal always sets the
			// text.
			uint uiOpcode = GetBits( usInstruction, 13, 3 );

			if( uiOpcode == 0 )
			{
				// In group 0, bits 11-12 equal to 3 mark the add/subtract forms. That is why
				// ShiftByImmediateMoveRegister never sees shift type 3.
				if( GetBits( usInstruction, 11, 2 ) == 3 )
				{
					if( GetBit( usInstruction, 10 ) == 1 )
					{
						// Add/subtract - immediate
						strInstruction = AddSubstractImmediate( usInstruction );
					}
					else
					{
						// Add/subtract - register
						strInstruction = AddSubstractRegister( usInstruction );
					}
				}
				else
				{
					// Shift (by immediate)/move register
					strInstruction = ShiftByImmediateMoveRegister( usInstruction );
				}
			}
			else if( uiOpcode == 1 )
			{
				// Add/subtract/compare/move - immediate
				strInstruction = AddSubCompMoveImmediate( usInstruction );
			}
			else if( uiOpcode == 2 )
			{
				// Category two of instructions
				if( GetBit( usInstruction, 12 ) == 1 )
				{
					// Load/store - register offset
					strInstruction = LoadStoreRegisterOffset( usInstruction );
				}
				else
				{
					// Bit 12 is already known to be 0 here, so this field can only be 0 to 3.
					// Values 2 and 3 both fall through to the literal-pool load.
					uint uiSubOpcode = GetBits( usInstruction, 10, 3 );
					if( uiSubOpcode == 0 )
					{
						// Data processing - register
						strInstruction = DataProcessingRegister( usInstruction );
					}
					else if( uiSubOpcode == 1 )
					{
						// Special Data processing/branch and exchange
						if( GetBits( usInstruction, 8, 2 ) == 3 )
						{
							// Branch and exchange
							strInstruction = BranchExchange( usInstruction );
						}
						else
						{
							// Bits 8-9 can only be 0, 1 or 2 on this path, because 3 was taken as
							// branch-and-exchange just above.
							strInstruction = SpecialDataProcessing( usInstruction );
						}
					}
					else
					{
						// Load from literal pool
						strInstruction = LoadFromLiteralPool( usInstruction, uiInstructionAddress );
					}
				}
			}
			else if( uiOpcode == 3 )
			{
				// Load/store - immediate offset
				strInstruction = LoadStoreImmediateOffset( usInstruction );
			}
			else if( uiOpcode == 4 )
			{
				// Category four of instructions (???)
				if( GetBit( usInstruction, 12 ) == 1 )
				{
					// Load/store stack
					strInstruction = LoadStoreStack( usInstruction );
				}
				else
				{
					// Group 4 with bit 12 clear is the halfword immediate-offset form.
					strInstruction = LoadStoreHalfwordImmediateOffset( usInstruction );
				}
			}
			else if( uiOpcode == 5 )
			{
				// Category five of instructions (???)
				if( GetBit( usInstruction, 12 ) == 1 )
				{
					// Miscellaneous
					strInstruction = Miscellaneous( usInstruction );
				}
				else
				{
					// Add to SP or PC
					strInstruction = AddToSPOrPc( usInstruction );
				}
			}
			else if( uiOpcode == 6 )
			{
				// Category six of instructions
				if( GetBit( usInstruction, 12 ) == 1 )
				{
					// Conditional branch, UDF or SVC
					uint uiCond = GetBits( usInstruction, 8, 4 );
					// Condition 14 gets no decoder here and is reported as unknown, which makes
					// the method return false.
					if( uiCond == 14 )
					{
						strInstruction = "???";
					}
					else if( uiCond == 15 )
					{
						// System call
						strInstruction = SystemCall( usInstruction );
					}
					else
					{
						strInstruction = ConditionalBranch( usInstruction, uiInstructionAddress );
					}
				}
				else
				{
					// Load/store multiple
					strInstruction = LoadStoreMultiple( usInstruction );
				}
			}
			else if( uiOpcode == 7 )
			{
				// Category seven of instructions
				if( GetBits( usInstruction, 11, 2 ) == 0 )
				{
					// Unconditional branch
					strInstruction = UnconditionalBranch( usInstruction, uiInstructionAddress );
				}
				else
				{
					// Thumb-2
					strInstruction = "???";
				}
			}

			// replace stack frame register
			strInstruction = strInstruction.Replace( "R13", "SP" );

			// replace link register
			strInstruction = strInstruction.Replace( "R14", "LR" );

			// replace program counter
			strInstruction = strInstruction.Replace( "R15", "PC" );

			// string in StringBuilder uebertragen
			sb.Append( strInstruction );
			// The check covers the whole text, so a "???" produced anywhere counts as unknown.
			// This includes a placeholder register list or register name. The text is appended to
			// sb before this test, so the caller gets it even when false is returned.
			if (strInstruction.IndexOf('?') >= 0)		// es wurde irgendwann ein unbekannter Opcode gefunden
				return false;
			return true;
		}

		#endregion

		#region [....] Private Methods [....]
		/// <summary>
		/// Decodes the immediate shift forms with Rd in bits 0-2, Rm in bits 3-5 and the shift
		/// amount in bits 6-10. The shift amount is printed exactly as encoded, for example "LSR
		/// R1, R2, #4".
		/// </summary>
		private static string ShiftByImmediateMoveRegister( ushort usInstruction )
		{
			string strRd = GetRegister( usInstruction, 0 );
			string strRm = GetRegister( usInstruction, 3 );
			uint uiImmediate5 = GetBits( usInstruction, 6, 5 );
			uint uiOpcode = GetBits( usInstruction, 11, 2 );

			string strOpcode = "???";
			if( uiOpcode == 0 )
			{
				// A logical left shift by zero is shown as a plain register move without an
				// immediate.
				if( uiImmediate5 == 0 )
				{
					return string.Format( "{0,-8}{1}, {2}", "MOV", strRd, strRm );
				}
				else
				{
					strOpcode = "LSL";
				}
			}
			else if( uiOpcode == 1 )
			{
				strOpcode = "LSR";
			}
			else if( uiOpcode == 2 )
			{
				strOpcode = "ASR";
			}

			return string.Format( "{0,-8}{1}, {2}, #{3}", strOpcode, strRd, strRm, uiImmediate5 );
		}
		/// <summary>
		/// Bit 9 picks ADD or SUB, with three low registers at bits 0, 3 and 6. For example, 0x1888
		/// gives Rd=0, Rn=1 and Rm=2, so the text is "ADD     R0, R1, R2".
		/// </summary>
		private static string AddSubstractRegister( ushort usInstruction )
		{
			uint uiOpcode = GetBit( usInstruction, 9 );
			string strRd = GetRegister( usInstruction, 0 );
			string strRn = GetRegister( usInstruction, 3 );
			string strRm = GetRegister( usInstruction, 6 );

			string strOpcode = "???";
			if( uiOpcode == 0 )
			{
				strOpcode = "ADD";
			}
			else
			{
				strOpcode = "SUB";
			}

			return string.Format( "{0,-8}{1}, {2}, {3}", strOpcode, strRd, strRn, strRm );
		}
		/// <summary>
		/// Same layout as the register form, but bits 6-8 hold a 3-bit unsigned immediate in the
		/// range 0 to 7.
		/// </summary>
		private static string AddSubstractImmediate( ushort usInstruction )
		{
			uint uiOpcode = GetBit( usInstruction, 9 );
			string strRd = GetRegister( usInstruction, 0 );
			string strRn = GetRegister( usInstruction, 3 );
			uint uiImmediate3 = GetBits( usInstruction, 6, 3 );

			string strOpcode = "???";
			if( uiOpcode == 0 )
			{
				strOpcode = "ADD";
			}
			else
			{
				strOpcode = "SUB";
			}

			return string.Format( "{0,-8}{1}, {2}, #{3}", strOpcode, strRd, strRn, uiImmediate3 );
		}
		/// <summary>
		/// The register sits in bits 8-10 and serves as both destination and source. Bits 0-7 hold
		/// an unsigned immediate from 0 to 255, printed in decimal.
		/// </summary>
		private static string AddSubCompMoveImmediate( ushort usInstruction )
		{
			uint uiOpcode = GetBits( usInstruction, 11, 2 );
			string strRdn = GetRegister( usInstruction, 8 );
			uint uiImmediate8 = GetBits( usInstruction, 0, 8 );

			string strOpcode = "???";
			if( uiOpcode == 0 )
			{
				strOpcode = "MOV";
			}
			else if( uiOpcode == 1 )
			{
				strOpcode = "CMP";
			}
			else if( uiOpcode == 2 )
			{
				strOpcode = "ADD";
			}
			else if( uiOpcode == 3 )
			{
				strOpcode = "SUB";
			}

			return string.Format( "{0,-8}{1}, #{2}", strOpcode, strRdn, uiImmediate8 );
		}
		/// <summary>
		/// The 4-bit opcode in bits 6-9 has a case for each of its 16 values, so the "???" default
		/// is always replaced.
		/// </summary>
		private static string DataProcessingRegister( ushort usInstruction )
		{
			uint uiOpcode = GetBits( usInstruction, 6, 4 );
			string strRdn = GetRegister( usInstruction, 0 );
			string strRm = GetRegister( usInstruction, 3 );

			string strOpcode = "???";
			switch( uiOpcode )
			{
				case 0x0:
					strOpcode = "AND";
					break;

				case 0x1:
					strOpcode = "EOR";
					break;

				case 0x2:
					strOpcode = "LSL";
					break;

				case 0x3:
					strOpcode = "LSR";
					break;

				case 0x4:
					strOpcode = "ASR";
					break;

				case 0x5:
					strOpcode = "ADC";
					break;

				case 0x6:
					strOpcode = "SBC";
					break;

				case 0x7:
					strOpcode = "ROR";
					break;

				case 0x8:
					strOpcode = "TST";
					break;

				case 0x9:
					strOpcode = "RSB";
					break;

				case 0xA:
					strOpcode = "CMP";
					break;

				case 0xB:
					strOpcode = "CMN";
					break;

				case 0xC:
					strOpcode = "ORR";
					break;

				case 0xD:
					strOpcode = "MUL";
					break;

				case 0xE:
					strOpcode = "BIC";
					break;

				case 0xF:
					strOpcode = "MVN";
					break;
			}

			return string.Format( "{0,-8}{1}, {2}", strOpcode, strRdn, strRm );
		}
		/// <summary>
		/// These forms can reach R8-R15. Register 2 takes all four bits 3-6. Register 1 takes bits
		/// 0-2 with bit 7 as its top bit.
		/// </summary>
		private static string SpecialDataProcessing( ushort usInstruction )
		{
			string strOpcode = "???";
			uint uiOpcode = GetBits( usInstruction, 8, 2 );
			uint uiRegister2 = GetBits( usInstruction, 3, 4 );
			string strRegister2 = string.Format( "R{0}", uiRegister2 );

			uint uiRegister1 = GetBits( usInstruction, 0, 3 );
			// Example: 0x46EC has opcode 2, bits 3-6 equal to 13 and bits 0-2 equal to 4 with bit
			// 7 set. That gives "MOV     R12, R13", which the caller rewrites to "MOV     R12,
			// SP".
			uiRegister1 = ( GetBit( usInstruction, 7 ) << 3 ) | uiRegister1;
			string strRegister1 = string.Format( "R{0}", uiRegister1 );

			if( uiOpcode == 0 )
			{
				strOpcode = "ADD";
			}
			else if( uiOpcode == 1 )
			{
				strOpcode = "CMP";
			}
			else if( uiOpcode == 2 )
			{
				strOpcode = "MOV";
			}

			return string.Format( "{0,-8}{1}, {2}", strOpcode, strRegister1, strRegister2 );
		}
		/// <summary>
		/// Bit 7 selects the linking form. The target register is the 4-bit field in bits 3-6, so
		/// any of R0-R15 can appear.
		/// </summary>
		private static string BranchExchange( ushort usInstruction )
		{
			bool bIsLinked = GetBit( usInstruction, 7 ) == 1;
			uint uiRegister = GetBits( usInstruction, 3, 4 );
			string strRegister = string.Format( "R{0}", uiRegister );

			string strOpcode = "???";
			if( !bIsLinked )
			{
				strOpcode = "BX";
			}
			else
			{
				strOpcode = "BLX";
			}

			return string.Format( "{0,-8}{1}", strOpcode, strRegister );
		}
		/// <summary>
		/// Bits 9-11 pick one of eight load/store variants, and each value has a case. Base and
		/// index registers are printed inside brackets.
		/// </summary>
		private static string LoadStoreRegisterOffset( ushort usInstruction )
		{
			uint uiOpcode = GetBits( usInstruction, 9, 3 );
			string strRd = GetRegister( usInstruction, 0 );
			string strRn = GetRegister( usInstruction, 3 );
			string strRm = GetRegister( usInstruction, 6 );

			string strOpcode = "???";
			switch( uiOpcode )
			{
				case 0:
					strOpcode = "STR";
					break;

				case 1:
					strOpcode = "STRH";
					break;

				case 2:
					strOpcode = "STRB";
					break;

				case 3:
					strOpcode = "LDRSB";
					break;

				case 4:
					strOpcode = "LDR";
					break;

				case 5:
					strOpcode = "LDRH";
					break;

				case 6:
					strOpcode = "LDRB";
					break;

				case 7:
					strOpcode = "LDRSH";
					break;
			}

			return string.Format( "{0,-8}{1}, [{2}, {3}]", strOpcode, strRd, strRn, strRm );
		}
		/// <summary>
		/// The word forms store the offset in units of 4 and the byte forms in units of 1. So a
		/// field value of 3 prints as #12 for STR and LDR, and as #3 for STRB and LDRB.
		/// </summary>
		private static string LoadStoreImmediateOffset( ushort usInstruction )
		{
			uint uiOpcode = GetBits( usInstruction, 11, 2 );
			string strRd = GetRegister( usInstruction, 0 );
			string strRn = GetRegister( usInstruction, 3 );
			uint uiImmediate5 = GetBits( usInstruction, 6, 5 );

			string strOpcode = "???";
			switch( uiOpcode )
			{
				case 0:
					uiImmediate5 <<= 2;
					strOpcode = "STR";
					break;

				case 1:
					uiImmediate5 <<= 2;
					strOpcode = "LDR";
					break;

				case 2:
					strOpcode = "STRB";
					break;

				case 3:
					strOpcode = "LDRB";
					break;
			}

			return string.Format( "{0,-8}{1}, [{2}, #{3}]", strOpcode, strRd, strRn, uiImmediate5 );
		}
		private static string LoadStoreHalfwordImmediateOffset( ushort usInstruction )
		{
			bool bIsLoad = GetBit( usInstruction, 11 ) == 1;
			string strRd = GetRegister( usInstruction, 0 );
			string strRn = GetRegister( usInstruction, 3 );
			// Halfword offsets are stored in units of 2, so the printed offset runs from 0 to 62.
			uint uiImmediate = GetBits( usInstruction, 6, 5 ) << 1;
			string strOpcode = "???";
			if( bIsLoad )
			{
				strOpcode = "LDRH";
			}
			else
			{
				strOpcode = "STRH";
			}

			return string.Format( "{0,-8}{1}, [{2}, #{3}]", strOpcode, strRd, strRn, uiImmediate );
		}
		private static string LoadStoreStack( ushort usInstruction )
		{
			bool bIsLoad = GetBit( usInstruction, 11 ) == 1;
			string strRd = GetRegister( usInstruction, 8 );

			// The 8-bit field is scaled by 4, giving SP-relative offsets from 0 to 1020.
			uint uiImmediate = GetBits( usInstruction, 0, 8 ) << 2;
			string strOpcode = "???";
			if( bIsLoad )
			{
				strOpcode = "LDR";
			}
			else
			{
				strOpcode = "STR";
			}

			return string.Format( "{0,-8}{1}, [SP, #{2}]", strOpcode, strRd, uiImmediate );
		}
		/// <summary>
		/// Bit 11 chooses the SP-based form. Both forms use an 8-bit field scaled by 4 and a
		/// destination in bits 8-10. The ADR text shows only the offset, not a computed address.
		/// </summary>
		private static string AddToSPOrPc( ushort usInstruction )
		{
			bool bIsSpBased = GetBit( usInstruction, 11 ) == 1;

			uint uiImmediate = GetBits( usInstruction, 0, 8 ) << 2;
			string strRd = GetRegister( usInstruction, 8 );

			if( bIsSpBased )
			{
				return string.Format( "{0,-8}{1}, [SP, #{2}]", "ADD", strRd, uiImmediate );
			}
			else
			{
				return string.Format( "{0,-8}{1}, #{2}", "ADR", strRd, uiImmediate );
			}
		}		
		private static string LoadStoreMultiple( ushort usInstruction )
		{
			bool bIsLoad = GetBit( usInstruction, 11 ) == 1;
			string strRn = GetRegister( usInstruction, 8 );

			uint uiRegCount = 0;
			string strRegisterList = BuildRegisterList( usInstruction, out uiRegCount );
			// An empty register list is printed as "???", so the caller reports the instruction as
			// unknown.
			if( uiRegCount == 0 )
			{
				strRegisterList = "???";
			}
			string strOpcode = "???";
			if( bIsLoad )
			{
				strOpcode = "LDMIA";
			}
			else
			{
				strOpcode = "STMIA";
			}

			return string.Format( "{0,-8}{1}, {2}", strOpcode, strRn, strRegisterList );
		}
		/// <summary>
		/// The checks run in order and the first match wins. The tests on bits 8-11 and the flags
		/// in bits 8-10 are arranged so that CPS, BKPT and IT words, which have bits 9 and 10 set,
		/// skip the push/pop branch.
		/// </summary>
		private static string Miscellaneous( ushort usInstruction )
		{
			// On the only call path, bit 12 is set inside group 5, so this 4-bit value is always
			// 0xB.
			uint uiOpcode = GetBits( usInstruction, 12, 4 );
			uint uiOpcode2 = GetBits( usInstruction, 8, 4 );
			// This covers bits 5-11 and is compared against one 7-bit pattern for the
			// processor-state form.
			uint uiOpcode3 = GetBits( usInstruction, 5, 7 );

			bool bIsPopPush = GetBit( usInstruction, 10 ) == 1;
			bool bIsPcLr = GetBit( usInstruction, 8 ) == 1;
			bool bIsPop = GetBit( usInstruction, 9 ) == 1;

			if( uiOpcode == 0xB && uiOpcode2 == 0x0 )
			{
				// Adjust stack pointer
				uint uiOpcode4 = GetBit( usInstruction, 7 );
				// The 7-bit field is scaled by 4, so SP moves by 0 to 508 bytes.
				uint uiImmediate7 = GetBits( usInstruction, 0, 7 ) << 2;
				string strOpcode = "???";
				if( uiOpcode4 == 0 )
				{
					strOpcode = "ADD";
				}
				else if( uiOpcode4 == 1 )
				{
					strOpcode = "SUB";
				}
				return string.Format( "{0,-8}SP, SP, #{1}", strOpcode, uiImmediate7 );
			}
			else if( uiOpcode == 0xB && uiOpcode2 == 0x2 )
			{
				// extend
				uint uiOpcode4 = GetBits( usInstruction, 6, 2 );
				string strRegister0 = GetRegister( usInstruction, 0 );
				string strRegister3 = GetRegister( usInstruction, 3 );
				string strOpcode = "???";
				// Bits 6-7 pick one of the four extend forms, on low registers from bits 0 and 3.
				switch( uiOpcode4 )
				{
					case 0:
						strOpcode = "SXTH";
						break;

					case 1:
						strOpcode = "SXTB";
						break;

					case 2:
						strOpcode = "UXTH";
						break;

					case 3:
						strOpcode = "UXTB";
						break;
				}
				return string.Format( "{0,-8}{1}, {2}", strOpcode, strRegister0, strRegister3 );
			}
			else if( uiOpcode == 0xB && !bIsPopPush && bIsPcLr )
			{
				// Compare and branch on zero
				bool bIsNotZero = GetBit( usInstruction, 11 ) == 1;
				string strRn = GetRegister( usInstruction, 0 );
				uint uiImmediate5 = GetBits( usInstruction, 3, 5 );
				// Bit 9 becomes bit 5 of the offset, above the five bits from 3-7. The result is
				// then doubled, so it ranges from 0 to 126. Example: bit 9 set with a field of 2
				// gives (32|2)<<1 = 68.
				uint uiImmediateCombined = ( GetBit( usInstruction, 9 ) << 5 ) | uiImmediate5;
				uiImmediateCombined <<= 1;

				string strOpcode = "???";
				if( bIsNotZero )
				{
					strOpcode = "CBNZ";
				}
				else
				{
					strOpcode = "CBZ";
				}
				return string.Format( "{0,-8}{1}, #{2}", strOpcode, strRn, uiImmediateCombined );
			}
			else if( uiOpcode == 0xB && bIsPopPush && !bIsPop )
			{
				// Push/pop
				bool bIsPop2 = GetBit( usInstruction, 11 ) == 1;

				uint uiRegCount = 0;
				// Bits 0-7 give the low registers. Bit 8, read earlier into bIsPcLr, adds PC to a
				// pop or LR to a push.
				string strRegisterList = BuildRegisterList( usInstruction, out uiRegCount );

				// incorporate lr/pc
				string strAdditionalRegister = string.Empty;
				string strOpcode = "???";
				if( bIsPop2 )
				{
					strOpcode = "POP";
					if( bIsPcLr )
					{
						strAdditionalRegister = "PC";
					}
				}
				else
				{
					strOpcode = "PUSH";
					if( bIsPcLr )
					{
						strAdditionalRegister = "LR";
					}
				}

				if( strAdditionalRegister != string.Empty )
				{
					// The count is raised before the comma test, so a comma is inserted only when
					// at least one low register is already listed. Example: R4 and R5 plus bit 8
					// on a push give "{R4,R5,LR}".
					uiRegCount++;

					int iIndex = strRegisterList.IndexOf( "}" );
					if( iIndex < 0 )
						return "???";

					if( uiRegCount > 1 )
					{
						strAdditionalRegister = strAdditionalRegister.Insert( 0, "," );
					}

					strRegisterList = strRegisterList.Insert( iIndex, strAdditionalRegister );
				}

				// A list with no registers at all, including PC or LR, becomes "???".
				if( uiRegCount < 1 )
				{
					strRegisterList = "???";
				}

				return string.Format( "{0,-8}{1}", strOpcode, strRegisterList );
			}
			else if( uiOpcode == 0xB && uiOpcode3 == 0x33 )
			{
				// Change processor status
				uint uiOpcode4 = GetBits( usInstruction, 2, 2 );
				// Only words with bits 2-3 clear are accepted. The mnemonic is printed without
				// operands.
				if( uiOpcode4 != 0 )
				{
					return "???";
				}

				return string.Format( "{0,-8}", "CPS" );
			}
			else if( uiOpcode == 0xB && uiOpcode2 == 0xA )
			{
				// Byte-reverse
				uint uiOpcode5 = GetBits( usInstruction, 6, 2 );
				string strRd = GetRegister( usInstruction, 0 );
				string strRn = GetRegister( usInstruction, 3 );

				string strOpcode = "???";
				switch( uiOpcode5 )
				{
					case 0:
						strOpcode = "REV";
						break;

					case 1:
						strOpcode = "REV16";
						break;

					case 2:
						// Bits 6-7 equal to 2 are treated as unknown instead of being given a
						// mnemonic.
						return "???";

					case 3:
						strOpcode = "REVSH";
						break;
				}
				return string.Format( "{0,-8}{1}, {2}", strOpcode, strRd, strRn );
			}
			else if( uiOpcode == 0xB && uiOpcode2 == 0xE )
			{
				// Breakpoint
				uint uiImmediate8 = GetBits( usInstruction, 0, 8 );
				// The breakpoint number is the 8-bit field, printed in decimal.
				return string.Format( "{0,-8}#{1}", "BKPT", uiImmediate8 );
			}
			else if( uiOpcode == 0xB && uiOpcode2 == 0xF )
			{
				// If-Then
				uint uiMask = GetBits( usInstruction, 0, 4 );
				// A nonzero mask in bits 0-3 means IT. The condition in bits 4-7 is named by
				// Disassembler32.GetConditionString, and the mask is printed as one hex digit.
				if( uiMask != 0 )
				{
					string strFirstCond = Disassembler32.GetConditionString( GetBits( usInstruction, 4, 4 ) );
					return string.Format( "{0,-8}#0x{1:X1}, {2}", "IT", uiMask, strFirstCond );
				}
				else
				{
					// NOP-compatible hints
					uint uiMod = GetBits( usInstruction, 4, 4 );
					string strMod = string.Empty;
					// With a zero mask, bits 4-7 select a hint. Value 0 prints "NOP" with only the
					// column padding after it, values 1-4 append the hint name, and anything else
					// appends "???".
					switch( uiMod )
					{
						case 0x0:
							strMod = string.Empty;
							break;

						case 0x1:
							strMod = "YIELD";
							break;

						case 0x2:
							strMod = "WFE";
							break;

						case 0x3:
							strMod = "WFI";
							break;

						case 0x4:
							strMod = "SEV";
							break;

						default:
							strMod = "???";
							break;
					}
					return string.Format( "{0,-8}{1}", "NOP", strMod );
				}
			}

			// Reached when none of the patterns above match.
			return "???";
		}
		private static string LoadFromLiteralPool( ushort usInstruction, uint uiInstructionAddress )
		{
			string strRd = GetRegister( usInstruction, 8 );
			uint uiImmediate = GetBits( usInstruction, 0, 8 ) << 2;
			// The target is CodeCortexM3.Align applied to the instruction address with 4, plus 4,
			// plus the scaled offset. Example: if Align returns 0x1000 and the field is 3, the
			// offset is 12 and the printed address is 0x00001010.
			int iAbsoluteAddress = (int)CodeCortexM3.Align( uiInstructionAddress, 4 ) + 4 + (int)uiImmediate;
			return string.Format( "{0,-8}{1}, [PC, #{2}] (0x{3:X8})", "LDR", strRd, uiImmediate, iAbsoluteAddress );
		}
		private static string SystemCall( ushort usInstruction )
		{
			uint uiImmediate = GetBits( usInstruction, 0, 8 );
			// The 8-bit call number is printed in decimal and, unlike most immediates here, has no
			// '#' prefix.
			return string.Format( "{0,-8}{1}", "SVC", uiImmediate );
		}
		private static string ConditionalBranch( ushort usInstruction, uint uiInstructionAddress )
		{
			uint uiCond = GetBits( usInstruction, 8, 4 );
			string strOpcode = Disassembler32.GetConditionString( uiCond );
			string strCond = "B" + strOpcode;
			// Casting to sbyte sign-extends the 8-bit field before it is doubled, so offsets run
			// from -256 to 254.
			int iImmediate = ( (sbyte)GetBits( usInstruction, 0, 8 ) ) << 1;
			// Example: at address 0x100, a field of 0xFE becomes -2 and then -4. The target is
			// 0x100 - 4 + 4 = 0x00000100.
			int iAbsoluteAddress = (int)uiInstructionAddress + iImmediate + 4;
			return string.Format( "{0,-8}{1} (0x{2:X8})", strCond, iImmediate, iAbsoluteAddress );
		}
		private static string UnconditionalBranch( ushort usInstruction, uint uiInstructionAddress )
		{
			uint uiImmediate11 = GetBits( usInstruction, 0, 11 );
			if( BitHelper.GetBit( uiImmediate11, 10 ) == 1 )
			{
				// Bit 10 is the sign of the 11-bit field, so setting every bit above it makes the
				// value negative when cast to int. Doubled, the offset runs from -2048 to 2046.
				uiImmediate11 |= 0xFFFFF800;
			}
			int iImmediate = (int)uiImmediate11 << 1;
			// Example: a field of 0x7FF becomes -1 and then -2, so at address 0x200 the target is
			// 0x200 - 2 + 4 = 0x202.
			int iAbsoluteAddress = (int)uiInstructionAddress + iImmediate + 4;
			return string.Format( "{0,-8}{1} (0x{2:X8})", "B", iImmediate, iAbsoluteAddress );
		}

		/// <summary>
		/// Reads a 3-bit field, so only R0-R7 come out of here. Positions outside 0-15 give "???".
		/// </summary>
		private static string GetRegister( ushort usInstruction, int nPosition )
		{
			if(nPosition < 0 || nPosition > 15)
			{
				return "???";
			}

			uint uiRegister = GetBits( usInstruction, nPosition, 3 );
			return string.Format( "R{0}", uiRegister );
		}

		/// <summary>
		/// Walks bits 0-7 from low to high and builds a braced list with commas but no spaces, such
		/// as "{R0,R3}". With no bits set it returns "{}" and a count of 0.
		/// </summary>
		private static string BuildRegisterList( ushort usInstruction, out uint uiCount )
		{
			uiCount = 0;
			string strRegisterList = "{";

			bool bFirst = true;
			for( int iIndex = 0; iIndex < 8; iIndex++ )
			{
				if( GetBit( usInstruction, iIndex ) == 1 )
				{
					string strRegister = string.Format( "R{0}", iIndex );
					if( bFirst )
						bFirst = false;
					else
						strRegister = strRegister.Insert( 0, "," );

					strRegisterList = strRegisterList + strRegister;
					uiCount++;
				}
			}

			strRegisterList += "}";

			return strRegisterList;
		}

		/// <summary>
		/// Thin wrapper that lets every decoder read fields straight from the ushort through
		/// BitHelper.
		/// </summary>
		private static uint GetBits( ushort us, int nPosition, int nLength )
		{
			return BitHelper.GetBits( us, nPosition, nLength );
		}

		private static uint GetBit( ushort us, int nPosition )
		{
			return BitHelper.GetBit( us, nPosition );
		}
		#endregion
	}
}
