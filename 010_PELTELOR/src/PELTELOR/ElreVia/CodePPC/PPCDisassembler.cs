/*
 * Turns single machine words into assembler text. 32-bit PowerPC words go through
 * DisassemblePPCInstruction, which appends to a caller's StringBuilder and returns whether the
 * word was decoded. 16- and 32-bit VLE words go through DisassembleVLEInstruction16 and
 * DisassembleVLEInstruction32, which return the text and fall back to "??? Illegal Instruction".
 * Each entry point slices fields out of the word with ExtractBitsPPC or ExtractBitsVLE, where bit
 * 0 is the most significant bit, then narrows the opcode through nested switches from the primary
 * opcode down to extended codes. The class has no fields, so calls share no state and may come in
 * any order.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
	/// <summary>
	/// Disassembler für PPC Instruktionen
	/// </summary>
	public abstract class PPCDisassembler
	{
		/// <summary>
		/// Extrahiert <code>nBitLength</code> Bits aus dem Wert <code>uiInstruction</code>, beginnend mit Bit Nummer <code>nBitNrStart</code>,
		/// wobei der PPC Konvention entsprechend das höchstwertigste Bit die Nummer 0 hat.
		/// </summary>
		/// <param name="uiInstruction">Der Wert.</param>
		/// <param name="nBitNrStart">Das erste Bit.</param>	
		/// <param name="nBitLength">Die Anzahl der gewünschten Bits.</param>
		/// <returns>Die entsprechenden Bits</returns>
		private static uint ExtractBitsPPC(uint uiInstruction, int nBitNrStart, int nBitLength)
		{
			// The offset passed to BitHelper.GetBits is 32 - (start + length), the field's
			// distance from the least significant end: for the primary opcode, bits 0-5, that is
			// 26, and for the single bit 31 it is 0.
			return BitHelper.GetBits(uiInstruction, 32 - (nBitNrStart + nBitLength), nBitLength);
		}

		/// <summary>
		/// Extrahiert <code>nBitLength</code> Bits aus dem Wert <code>uiInstruction</code>, beginnend mit Bit Nummer <code>nBitNrStart</code>,
		/// wobei der PPC Konvention entsprechend das höchstwertigste Bit die Nummer 0 hat.
		/// </summary>
		/// <param name="usInstruction">Der Wert.</param>
		/// <param name="nBitNrStart">Das erste Bit.</param>	
		/// <param name="nBitLength">Die Anzahl der gewünschten Bits.</param>
		/// <returns>Die entsprechenden Bits</returns>
		private static uint ExtractBitsVLE(ushort usInstruction, int nBitNrStart, int nBitLength)
		{
			// The same conversion for 16-bit VLE halfwords uses 16 instead of 32, so the top
			// nibble, bits 0-3, is requested at offset 12 and the low nibble, bits 12-15, at
			// offset 0.
			return BitHelper.GetBits(usInstruction, 16 - (nBitNrStart + nBitLength), nBitLength);
		}

		/// <summary>
		/// Ermittelt die Textrepräsentation zu einer Bedingungsbit-Belegung.
		/// </summary>
		/// <param name="by">Die Belegung.</param>
		/// <param name="st">Die Textrepräsentation.</param>
		static void GetCondition( byte by, ref string st )
		{
			// Maps a two-bit condition index within a CR field to its name: 0 is LT, 1 GT, 2 EQ, 3
			// SO. Any other value leaves st exactly as the caller set it, so callers must
			// initialise it first.
			switch (by)
			{
				case 0:
					st = "LT";
					break;
				case 1:
					st = "GT";
					break;
				case 2:
					st = "EQ";
					break;
				case 3:
					st = "SO";
					break;
			}
		}

		/// <summary>
		/// Disassembliert eine PPC-Instruktion
		/// </summary>
		/// <param name="uiInstruction">Die PPC Instruktion als uint</param>
		/// <param name="uiInstructionAddress">Die Adresse dieser Instruktion</param>
		/// <param name="sb">Der Stringbuilder für den Disassemblertext</param>
		/// <param name="codeGen">Der PPC Codegenerator</param>
		/// <returns>true, wenn disassemblierbar</returns>
		public static bool DisassemblePPCInstruction(uint uiInstruction, uint uiInstructionAddress, StringBuilder sb, PPC codeGen)
		{
			// Every field is decoded up front for every word, whatever its format, and each case
			// picks the fields it needs. Text is only appended to sb, never cleared. Unknown
			// primary opcodes, unknown vector codes, and codes matched by no table in opcodes 31,
			// 59 and 63 append an error text and return false. Otherwise the result is true,
			// except for the VLE-mode check at the end.
			byte primaryOpcode = (byte)ExtractBitsPPC(uiInstruction, 0, 6);
			byte rD = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
			// rA reads bits 16-20 and rS below reads bits 11-15, so in the format strings rS is
			// the first source register and rA the second; rB is bits 21-25.
			byte rA = (byte)ExtractBitsPPC(uiInstruction, 16, 5);
			byte rB = (byte)ExtractBitsPPC(uiInstruction, 21, 5);
			// mb holds bits 26-30. The rotate cases print it as the mask end, and opcodes 59 and
			// 63 switch on it as the five-bit A-form extended code.
			byte mb = (byte)ExtractBitsPPC(uiInstruction, 26, 5);
			// crfD and crfS are the three-bit fields at bits 6-8 and 11-13, the CR field numbers
			// used by compare and CR-move forms.
			byte crfD = (byte)ExtractBitsPPC(uiInstruction, 6, 3);
			byte crfS = (byte)ExtractBitsPPC(uiInstruction, 11, 3);
			string crF = string.Empty;
			GetCondition(crfD, ref crF);
			byte rS = (byte)ExtractBitsPPC(uiInstruction, 11, 5);
			// Shifting left and then right by 16 on a uint keeps only the low half. For 0x3860FFFF
			// this gives 0xFFFF, which simm below reads as -1.
			ushort uiImmediateUnsigned = (ushort)((uiInstruction << 16) >> 16);
			// Shifting right by 18 also drops bits 30 and 31, leaving the 14-bit branch
			// displacement from bits 16-29. For 0x4082FFF8 this is 0x3FFE.
			ushort uiImmediateUnsigned2 = (ushort)((uiInstruction << 16) >> 18);
			// Keeps bits 21-30, the ten-bit X-form extended code without the Rc bit; opcodes 19,
			// 31 and 63 switch on it.
			ushort extendedOpcode = (ushort)((uiInstruction << 21) >> 22);
			// Keeps the eleven low bits 21-31, including bit 31. Only the vector table of opcode 4
			// uses this value, so its case numbers include that last bit.
			ushort extendedOpcodeXO = (ushort)((uiInstruction << 21) >> 21);
			short simm = (short)uiImmediateUnsigned;
			// AA (bit 30) selects absolute branch targets and LK (bit 31) linking. Non-branch
			// cases reuse LK as the Rc record bit that adds a dot.
			bool AA = (ExtractBitsPPC(uiInstruction, 30, 1) == 1);
			bool LK = (ExtractBitsPPC(uiInstruction, 31, 1) == 1);
			// The suffix is built l first, then a, so a branch with both bits set prints as bla or
			// bcla.
			string strAL = string.Empty;
			if (LK)
			{
				strAL += "l";
			}

			if (AA)
			{
				strAL += "a";
			}

			// When the code generator runs in VLE mode, only primary opcodes 4 and 31 count as
			// valid. The check is applied after the text has already been written.
			bool vle = ((primaryOpcode == 31) || (primaryOpcode == 4));

			switch (primaryOpcode)
			{
				case 3:	// twi
					// The TO field in bits 6-10 is printed in hex, followed by the bits 11-15
					// register and the signed immediate.
					sb.AppendFormat("twi \t0x{0:X}, R{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 4:
					{
						// cr is used only by the compare and test forms, where it names the target
						// CR field from bits 6-8.
						string cr = "cr" + crfD.ToString();
						// In this table the ev, efs and efd forms of one operation lie 64 and then
						// 32 apart, e.g. evfsadd 640, efsadd 704 and efdadd 736.
						switch (extendedOpcodeXO)
						{
							case 535:	// evor
								sb.AppendFormat("evor\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 644:	// evfsabs
								sb.AppendFormat("evfsabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 740:	// efdabs
								sb.AppendFormat("efdabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 708:	// efsabs
								sb.AppendFormat("efsabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 640:	// evfsadd
								sb.AppendFormat("evfsadd\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 736:	// efdadd
								sb.AppendFormat("efdadd\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 704:	// efsadd
								sb.AppendFormat("efsadd\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 659:	// evfscfsf
								sb.AppendFormat("evfscfsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 755:	// efdcfsf
								sb.AppendFormat("efdcfsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 723:	// efscfsf
								sb.AppendFormat("efscfsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 751:	// efdcfs
								sb.AppendFormat("efdcfs\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 657:	// evfscfsi
								sb.AppendFormat("evfscfsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 753:	// efdcfsi
								sb.AppendFormat("efdcfsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 721:	// efscfsi
								sb.AppendFormat("efscfsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 658:	// evfscfuf
								sb.AppendFormat("evfscfuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 754:	// efdcfuf
								sb.AppendFormat("efdcfuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 722:	// efscfuf
								sb.AppendFormat("efscfuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 656:	// evfscfui
								sb.AppendFormat("evfscfui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 752:	// efdcfui
								sb.AppendFormat("efdcfui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 720:	// efscfui
								sb.AppendFormat("efscfui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 654:	// evfscmpeq
								sb.AppendFormat("evfscmpeq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 750:	// efdcmpeq
								sb.AppendFormat("efdcmpeq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 718:	// efscmpeq
								sb.AppendFormat("efscmpeq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 652:	// evfscmpgt
								sb.AppendFormat("evfscmpgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 748:	// efdcmpgt
								sb.AppendFormat("efdcmpgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 716:	// efscmpgt
								sb.AppendFormat("efscmpgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 653:	// evfscmplt
								sb.AppendFormat("evfscmplt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 749:	// efdcmplt
								sb.AppendFormat("efdcmplt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 717:	// efscmplt
								sb.AppendFormat("efscmplt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 663:	// evfsctsf
								sb.AppendFormat("evfsctsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 759:	// efdctsf
								sb.AppendFormat("efdctsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 727:	// efsctsf
								sb.AppendFormat("efsctsf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 661:	// evfsctsi
								sb.AppendFormat("evfsctsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 757:	// efdctsi
								sb.AppendFormat("efdctsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 725:	// efsctsi
								sb.AppendFormat("efsctsi\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 666:	// evfsctsiz
								sb.AppendFormat("evfsctsiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 762:	// efdctsiz
								sb.AppendFormat("efdctsiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 730:	// efsctsiz
								sb.AppendFormat("efsctsiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 662:	// evfsctuf
								sb.AppendFormat("evfsctuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 758:	// efdctuf
								sb.AppendFormat("efdctuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 726:	// efsctuf
								sb.AppendFormat("efsctuf\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 660:	// evfsctui
								sb.AppendFormat("evfsctui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 756:	// efdctui
								sb.AppendFormat("efdctui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 724:	// efsctui
								sb.AppendFormat("efsctui\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 664:	// evfsctuiz
								sb.AppendFormat("evfsctuiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 760:	// efdctuiz
								sb.AppendFormat("efdctuiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 728:	// efsctuiz
								sb.AppendFormat("efsctuiz\tR{0:D}, R{1:D}", rD, rA);
								break;
							case 649:	// evfsdiv
								sb.AppendFormat("evfsdiv\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 745:	// efddiv
								sb.AppendFormat("efddiv\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 713:	// efsdiv
								sb.AppendFormat("efsdiv\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 648:	// evfsmul
								sb.AppendFormat("evfsmul\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 744:	// efdmul
								sb.AppendFormat("efdmul\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 712:	// efsmul
								sb.AppendFormat("efsmul\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 645:	// evfsnabs
								sb.AppendFormat("evfsnabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 741:	// efnabs
								sb.AppendFormat("efnabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 709:	// efsnabs
								sb.AppendFormat("efsnabs\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 646:	// evfsneg
								sb.AppendFormat("evfsneg\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 742:	// efdneg
								sb.AppendFormat("efdneg\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 710:	// efsnet
								sb.AppendFormat("efsnet\tR{0:D}, R{1:D}", rD, rS);
								break;
							case 641:	// evfssub
								sb.AppendFormat("evfssub\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 737:	// efdsub
								sb.AppendFormat("efdsub\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 705:	// efssub
								sb.AppendFormat("efssub\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 670:	// evfststeq
								sb.AppendFormat("evfststeq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 766:	// efdtsteq
								sb.AppendFormat("efdtsteq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 734:	// efststeq
								sb.AppendFormat("efststeq\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 668:	// evfststgt
								sb.AppendFormat("evfststgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 764:	// efdtstgt
								sb.AppendFormat("efdtstgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 732:	// efststgt
								sb.AppendFormat("efststgt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 669:	// evfststlt
								sb.AppendFormat("evfststlt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 765:	// efdtstlt
								sb.AppendFormat("efdtstlt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 733:	// efststlt
								sb.AppendFormat("efststlt\t{0}, R{1:D}, R{2:D}", cr, rS, rA);
								break;
							case 769:	// evldd
								// The displacement is the five-bit field in bits 16-20 scaled by
								// 8, so a field of 3 prints 0x18. The base register comes from
								// bits 11-15.
								sb.AppendFormat("evldd\tR{0:D}, 0x{1:X}(R{2:D})", rD, (rA * 8), rS);
								break;
							case 768:	// evlddx
								sb.AppendFormat("evlddx\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							case 801:	// evstdd
								sb.AppendFormat("evstdd\tR{0:D}, 0x{1:X}(R{2:D})", rD, (rA * 8), rS);
								break;
							case 800:	// evstddx
								sb.AppendFormat("evstddx\tR{0:D}, R{1:D}, R{2:D}", rD, rS, rA);
								break;
							default:
								// An unknown vector code returns false here, before the VLE-mode
								// check at the end is reached.
								sb.AppendFormat("ERROR: vector unit instruction not disassembled ???");
								return false;
						}
					}
					break;
				case 7:	// mulli
					// Arithmetic immediates print simm, the sign-extended low half, so 0xFFFF
					// shows as -1.
					sb.AppendFormat("mulli\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 8: // subfic
					sb.AppendFormat("subfic\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 10: // cmpli
					// cmpli prints the immediate unsigned, while cmpi below prints it signed. The
					// first operand is the whole bits 6-10 field printed as a number, not as a CR
					// name.
					sb.AppendFormat("cmpli\t{0:D}, r{1:D}, #{2:D}", rD, rS, uiImmediateUnsigned);
					break;
				case 11: // cmpi
					sb.AppendFormat("cmpi\t{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 12: // addic
					sb.AppendFormat("addic\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 13: // addic.
					sb.AppendFormat("addic.\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 14: // addi
					sb.AppendFormat("addi\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 15: // addis
					// addis prints the immediate as it is stored: signed and not shifted.
					sb.AppendFormat("addis\tr{0:D}, r{1:D}, #{2:D}", rD, rS, simm);
					break;
				case 16:
					#region bc
					// The 14-bit field shifted left by 2 fills 16 bits, and the short cast
					// sign-extends from its top bit. Field 0x3FFE becomes 0xFFF8, i.e. -8.
					short bd = (short)(uiImmediateUnsigned2 << 2);
					uint target;
					if (!AA)
					{
						// The uint address plus the short widens to long, and the uint cast wraps
						// the sum back to 32 bits. Address 0x1000 with -8 gives 0xFF8.
						target = (uint)(uiInstructionAddress + bd);
					}
					else
					{
						// With AA set, the displacement itself is the target, and a negative value
						// wraps: -8 becomes 0xFFFFFFF8.
						target = (uint)(bd);
					}

					// BO is the bits 6-10 field and BI the bits 11-15 field; both are printed in
					// hex before the target.
					sb.AppendFormat("bc{0}\t0x{1:X}, 0x{2:X}, 0x{3:X}", strAL, rD, rS, target);
					#endregion
					break;
				case 17:
					#region sc
					sb.Append("sc");
					#endregion
					break;
				case 18:
					#region b
					// (uiInstruction >> 2) << 8 is computed in 32 bits, so the six opcode bits
					// fall off the top and the 24-bit LI field fills the upper 24 bits. The later
					// shift right by 6 leaves LI multiplied by 4 in l1, e.g. LI 0x10 gives 0x40.
					ulong l1 = (uiInstruction >> 2) << 8;
					l1 >>= 6;
					uint target2;
					if (!AA)
					{
						// The uint address plus the ulong is formed as a ulong, and the cast
						// truncates it back to 32 bits.
						target2 = (uint)(uiInstructionAddress + l1);
					}
					else
					{
						target2 = (uint)(l1);
					}

					sb.AppendFormat("b{0}\t0x{1:X}", strAL, target2);
					#endregion
					break;
				case 19:
					// Opcode 19 switches on the ten-bit extended code from bits 21-30.
					switch (extendedOpcode)
					{
						case 0: // mcrf
							sb.AppendFormat("mcrf\t{0:D}, {1:D}", crfD, crfS);
							break;
						case 16:
							#region bclr
							// bclr and bcctr print BO and BI as decimals after the l/a suffix. No
							// target address is computed, since the target is taken from a
							// register.
							sb.AppendFormat("bclr{0}\t{1:D}, {2:D}", strAL, rD, rS);
							#endregion
							break;
						case 33: // crnor
							sb.AppendFormat("crnor\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 50:
							#region rfi
							sb.Append("rfi");
							#endregion
							break;
						case 129: // crandc
							sb.AppendFormat("crandc\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 150:
							#region isync
							sb.Append("isync");
							#endregion
							break;
						case 193: // crxor
							sb.AppendFormat("crxor\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 225: // crnand
							sb.AppendFormat("crnand\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 257: // crand
							sb.AppendFormat("crand\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 289: // creqv
							sb.AppendFormat("creqv\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 417: // crorc
							sb.AppendFormat("crorc\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 449: // cror
							sb.AppendFormat("cror\t{0:D}, {1:D}, {2:D}", crfD, crfS, rA);
							break;
						case 528:
							#region bcctr
							sb.AppendFormat("bcctr{0}\t{1:D}, {2:D}", strAL, rD, rS);
							#endregion
							break;
						default:
							sb.Append("Illegal Instruction");
							break;
					}
					break;
				case 20:
					#region rlwimi
					// The rotate forms reuse LK, bit 31, as the record bit and append a dot.
					// Operands print the bits 11-15 register first, then bits 6-10, then shift
					// (16-20), mask begin (21-25) and mask end (26-30).
					if (LK)
					{
						sb.AppendFormat("rlwimi.\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					else
					{
						sb.AppendFormat("rlwimi\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					#endregion
					break;
				case 21:
					#region rlwinm
					if (LK)
					{
						sb.AppendFormat("rlwinm.\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					else
					{
						sb.AppendFormat("rlwinm\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					#endregion
					break;
				case 23:
					#region rlwnm
					if (LK)
					{
						sb.AppendFormat("rlwnm.\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					else
					{
						sb.AppendFormat("rlwnm\tr{0:D}, r{1:D}, {2:D}, {3:D}, {4:D}", rS, rD, rA, rB, mb);
					}
					#endregion
					break;
				case 24:
					#region ori
					// ori r0, r0, 0 (the word 0x60000000) is the canonical no-op encoding and is
					// printed as nop.
					if ((rS == 0) && (rD == 0) && (uiImmediateUnsigned == 0))
					{
						sb.Append("nop");
					}
					else
					{
						// Logical immediates print the bits 11-15 register as destination, ahead
						// of the bits 6-10 source, with the unsigned immediate in hex.
						sb.AppendFormat("ori\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					}
					#endregion
					break;
				case 25:
					#region oris
					sb.AppendFormat("oris\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					#endregion
					break;
				case 26:
					#region xori
					sb.AppendFormat("xori\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					#endregion
					break;
				case 27:
					#region xoris
					sb.AppendFormat("xoris\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					#endregion
					break;
				case 28:
					#region andi
					// andi. and andis. always record into CR0, so their mnemonics carry the dot
					// regardless of bit 31.
					sb.AppendFormat("andi.\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					#endregion
					break;
				case 29:
					#region andis
					sb.AppendFormat("andis.\tr{0:D}, r{1:D}, 0x{2:X}", rS, rD, uiImmediateUnsigned);
					#endregion
					break;
				case 31:
					// Shifting by 22 and then 23 keeps bits 22-30, the nine-bit XO-form code
					// without the OE bit 21, so add and addo share code 266.
					ushort extendedOpcodeOther = (ushort)((uiInstruction << 22) >> 23);
					bool fRc = LK;
					string strRc = string.Empty;
					if (fRc)
					{
						strRc = (".");
					}

					// OE, bit 21, adds the o suffix before the dot. With both bits set, code 266
					// prints as addo.
					bool fOv = (ExtractBitsPPC(uiInstruction, 21, 1) == 1);
					string strOv = string.Empty;
					if (fOv)
					{
						strOv = ("o");
					}

					// otherInstruction records a miss in the XO table. The X-form table below then
					// gets its chance, and only a miss in both makes the word illegal.
					bool otherInstruction = false;
					// Checked case by case: for every code in this table, neither the code nor the
					// code plus 512 appears in the X-form table below. A word therefore matches at
					// most one of the two tables, and text is appended only once.
					switch (extendedOpcodeOther)
					{
						case 8:	// subfc
							sb.AppendFormat("subfc{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 10:	// addc
							sb.AppendFormat("addc{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 11:	// mulhwu
							sb.AppendFormat("mulhwu{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rD, rS, rA);
							break;
						case 40:	// subf
							sb.AppendFormat("subf{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 75:	// mulhw
							sb.AppendFormat("mulhw{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rD, rS, rA);
							break;
						case 104:	// neg
							sb.AppendFormat("neg{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 136: // subfe
							sb.AppendFormat("subfe{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 138: // adde
							sb.AppendFormat("adde{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 200:	 // subfze
							sb.AppendFormat("subfze{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 202:	 // addze
							sb.AppendFormat("addze{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 232:	// subfme
							sb.AppendFormat("subfme{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 234:	// addme
							sb.AppendFormat("addme{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 235:	// mullw
							sb.AppendFormat("mullw{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 266:	// add
							sb.AppendFormat("add{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 459:	// divwu
							sb.AppendFormat("divwu{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						case 491:	// divw
							sb.AppendFormat("divw{0}{1}\tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, rD, rS, rA);
							break;
						default:
							otherInstruction = true;
							break;
					}

					// These fields serve the X-form table: BF_L is bit 31, FXM bits 12-19 for
					// mtcrf, and spr the ten bits 11-20 taken as one number.
					byte BF_L = (byte)ExtractBitsPPC(uiInstruction, 31, 1);
					byte FXM = (byte)ExtractBitsPPC(uiInstruction, 12, 8);
					ushort spr = (ushort)((uiInstruction << 11) >> 22);

					// This switch runs even after the XO table has appended text. Its default then
					// does nothing, because otherInstruction is false.
					switch (extendedOpcode)
					{
						case 0:	// cmp
							#region cmp
							sb.AppendFormat("cmp \t{0:D}, {1:D}, r{2:D}, r{3:D}", crfD, BF_L, rS, rA);
							#endregion
							break;
						case 4:	// tw
							sb.AppendFormat("tw  \t{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 19:	// mfcr
							sb.AppendFormat("mfcr\tr{0:D}", rD);
							break;
						case 20: //lwarx
							sb.AppendFormat("lwarx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 23:	// lwzx
							sb.AppendFormat("lwzx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 24: // slw
							sb.AppendFormat("slw{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							break;
						case 26:
							sb.AppendFormat("ctlzw{0}\tr{1:D}, r{2:D}", strRc, rS, rD);
							break;
						case 28: //and
							sb.AppendFormat("and{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							break;
						case 32: // cmpl
							sb.AppendFormat("cmpl\t{0:D}, {1:D}, r{2:D}, r{3:D}", crfD, BF_L, rS, rA);
							break;
						case 54:	// dcbst
							sb.AppendFormat("dcbst\tr{0:D}, r{1:D}", rS, rA);
							break;
						case 55:	// lwzux
							sb.AppendFormat("lwzux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 60:	// andc
							sb.AppendFormat("andc{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							break;
						case 83:	// mfmsr
							sb.AppendFormat("mfmsr\tr{0:D}", rD);
							break;
						case 86:	// dcbf
							sb.AppendFormat("dcbf\tr{0:D}, r{1:D}", rS, rA);
							break;
						case 87:	// lbzx
							sb.AppendFormat("lbzx\tr{0:D}, r{1:D}, {2:D}", rD, rS, rA);
							break;
						case 119:	// lbzux
							sb.AppendFormat("lbzux\tr{0:D}, r{1:D}, {2:D}", rD, rS, rA);
							break;
						case 124:
							#region nor
							sb.AppendFormat("nor{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 144:
							#region mtcrf
							sb.AppendFormat("mtcrf\t{0:D}, r{1:D}", FXM, rD);
							#endregion
							break;
						case 146:	// mtmsr
							sb.AppendFormat("mtmsr\t{0:D}", rD);
							break;
						case 150: // stwcx.
							sb.AppendFormat("stwcx.\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 151:
							#region stwx
							sb.AppendFormat("stwx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 183:
							#region stwux
							sb.AppendFormat("stwux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 210:
							#region mtsr
							sb.AppendFormat("mtsr\t{0:D}, r{1:D}", rS, rD);
							#endregion
							break;
						case 215:
							#region stbx
							sb.AppendFormat("stbx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 242:
							#region mtsrin
							sb.AppendFormat("mtsrin\tr{0:D}, r{1:D}", rD, rA);
							#endregion
							break;
						case 246: //dcbtst
							sb.AppendFormat("dcbtst\tr{0:D}, r{1:D}", rS, rA);
							break;
						case 247:
							#region stbux
							sb.AppendFormat("stbux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 278://dcbt
							sb.AppendFormat("dcbt\tr{0:D}, r{1:D}", rS, rA);
							break;
						case 279://lhzx
							sb.AppendFormat("lhzx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 284://eqv
							sb.AppendFormat("eqv{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							break;
						case 306://tlbie
							sb.AppendFormat("tlbie\t{0:D}", rA);
							break;
						case 310://eciwx
							sb.AppendFormat("eciwx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 311://lhzux
							sb.AppendFormat("lhzux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 316:
							#region xor
							sb.AppendFormat("xor{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 339:
							#region mfspr
							// GetSpecialPurposeRegister names only XER, LR and CTR; any other
							// number prints as ???.
							string strSPR = GetSpecialPurposeRegister(spr);
							sb.AppendFormat("mfspr\tr{0:D}, {1}", rD, strSPR);
							#endregion
							break;
						case 343://lhax
							sb.AppendFormat("lhax\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 370://tlbia
							sb.Append("tlbia");
							break;
						case 371://mftb
							// Bit 20 selects the mftbu or mftbl spelling, and the spr field is
							// printed as a raw number rather than a name.
							if (ExtractBitsPPC(uiInstruction, 20, 1) == 1)
							{
								sb.AppendFormat("mftbu\tr{0:D}, {1:D}", rD, spr);//mftbu
							}
							else
							{
								sb.AppendFormat("mftbl\tr{0:D}, {1:D}", rD, spr);	//mftbl
							}

							break;
						case 375:
							sb.AppendFormat("lhaux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							break;
						case 407:
							#region sthx
							sb.AppendFormat("sthx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 412:
							#region orc
							sb.AppendFormat("orc{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 438:
							#region ecowx
							sb.AppendFormat("ecowx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 439:
							#region sthux
							sb.AppendFormat("sthux\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 444:
							#region or
							sb.AppendFormat("or{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 467:
							#region mtspr
							string strSPR2 = GetSpecialPurposeRegister(spr);
							sb.AppendFormat("mtspr\t{0}, r{1:D}", strSPR2, rD);
							#endregion
							break;
						case 470:
							#region dcbi
							sb.AppendFormat("dcbi\tr{0:D}, r{1:D}", rS, rA);
							#endregion
							break;
						case 476:
							#region nand
							sb.AppendFormat("nand{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 512:
							#region mcrxr
							sb.AppendFormat("mcrxr\t{0:D}", crfD);
							#endregion
							break;
						case 533:
							#region lswx
							sb.AppendFormat("lswx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 534:
							#region lwbrx
							sb.AppendFormat("lwbrx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 535:
							#region lfsx
							sb.AppendFormat("lfsx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 536:
							#region srw
							sb.AppendFormat("srw{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							#endregion
							break;
						case 566:
							#region tlbsync
							sb.Append("tlbsync");
							#endregion
							break;
						case 567:
							#region lfsx
							sb.AppendFormat("lfsx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 595:
							#region mfsr
							sb.AppendFormat("mfsr\tr{0:D}, {1:D}", rD, rS);
							#endregion
							break;
						case 597:
							#region lfsux
							sb.AppendFormat("lfsux\tfr{0:D}, r{1:D}, {2:D}", rD, rS, rA);
							#endregion
							break;
						case 598:
							#region sync
							sb.Append("sync");
							#endregion
							break;
						case 599:
							#region lfdx
							sb.AppendFormat("lfdx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 631:
							#region lfdux
							sb.AppendFormat("lfdux\tfr{0:D}, r{1:D}, {2:D}", rD, rS, rA);
							#endregion
							break;
						case 659:
							#region mfsrin
							sb.AppendFormat("mfsrin\tr{0:D}, r{1:D}", rD, rA);
							#endregion
							break;
						case 661:
							#region stswx
							sb.AppendFormat("stswx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 662:
							#region stwbrx
							sb.AppendFormat("stwbrx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 663:
							#region stfsx
							sb.AppendFormat("stfsx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 695:
							#region stfsux
							sb.AppendFormat("stfsux\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 725:
							#region stswi
							sb.AppendFormat("stswi\tr{0:D}, r{1:D}, {2:D}", rD, rS, rA);
							#endregion
							break;
						case 727:
							#region stfdx
							sb.AppendFormat("stfdx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 758:
							#region dcba
							sb.AppendFormat("dcba\tr{0:D}, r{1:D}", rS, rA);
							#endregion
							break;
						case 759:
							#region stfdux
							sb.AppendFormat("stfdux\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 790:
							#region lhbrx
							sb.AppendFormat("lhbrx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 792://sraw
							sb.AppendFormat("sraw{0}\tr{1:D}, r{2:D}, r{3:D}", strRc, rS, rD, rA);
							break;
						case 824:	// srawi
							sb.AppendFormat("srawi{0}\tr{1:D}, r{2:D}, {3:D}", strRc, rS, rD, rA);
							break;
						case 854:
							#region eieio
							sb.Append("eieio");
							#endregion
							break;
						case 918:
							#region sthbrx
							sb.AppendFormat("sthbrx\tr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 922:
							#region extsh
							sb.AppendFormat("extsh{0}\tr{1:D}, r{2:D}", strRc, rS, rD);
							#endregion
							break;
						case 954:
							#region extsb
							sb.AppendFormat("extsb{0}\tr{1:D}, r{2:D}", strRc, rS, rD);
							#endregion
							break;
						case 982:
							#region icbi
							sb.AppendFormat("icbi\tr{0:D}, r{1:D}", rS, rA);
							#endregion
							break;
						case 983:
							#region stfiwx
							sb.AppendFormat("stfiwx\tfr{0:D}, r{1:D}, r{2:D}", rD, rS, rA);
							#endregion
							break;
						case 1014:
							#region dcbz
							sb.AppendFormat("dcbz\tr{0:D}, r{1:D}", rS, rA);
							#endregion
							break;
						default:
							#region general
							// The default is reached both when the XO table matched, with nothing
							// left to do, and when neither table matched, which yields illegal and
							// false.
							if (otherInstruction)
							{
								sb.Append("Illegal Instruction");
								return false;
							}
							#endregion
							break;
					}

					break;
				case 32:
					#region lwz
					// D-form loads and stores print the low half, sign-extended through Int16,
					// then the bits 11-15 base. For example, 0x8061FFFC prints lwz r3, -4(r1).
					sb.AppendFormat("lwz \tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 33:
					#region lwzu
					sb.AppendFormat("lwzu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 34:
					#region lbz
					sb.AppendFormat("lbz \tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 35:
					#region lbzu
					sb.AppendFormat("lbzu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 36:
					#region stw
					sb.AppendFormat("stw \tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 37:
					#region stwu
					sb.AppendFormat("stwu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 38:
					#region stb
					sb.AppendFormat("stb \tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 39:
					#region stbu
					sb.AppendFormat("stbu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 40:
					#region lhz
					sb.AppendFormat("lhz \tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 41:
					#region lhzu
					sb.AppendFormat("lhzu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 42:
					#region lha
					sb.AppendFormat("lha\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 43:
					#region lhau
					sb.AppendFormat("lhau\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 44:
					#region sth
					sb.AppendFormat("sth\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 45:
					#region sthu
					sb.AppendFormat("sthu\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 46:
					#region lmw
					sb.AppendFormat("lmw\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 47:
					#region stmw
					sb.AppendFormat("stmw\tr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 48:
					#region lfs
					// Floating-point loads and stores print the data register with the fr prefix;
					// the base stays a general register.
					sb.AppendFormat("lfs\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 49:
					#region lfsu
					sb.AppendFormat("lfsu\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 50:
					#region lfd
					sb.AppendFormat("lfd \tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 51:
					#region lfdu
					sb.AppendFormat("lfdu\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 52:
					#region stfs
					sb.AppendFormat("stfs\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 53:
					#region stfsu
					sb.AppendFormat("stfsu\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 54:
					#region stfd
					sb.AppendFormat("stfd\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 55:
					#region stfdu
					sb.AppendFormat("stfdu\tfr{0:D}, {1:D}(r{2:D})", rD, (Int32)((Int16)uiImmediateUnsigned), rS);
					#endregion
					break;
				case 59:
					// Opcode 59 is identified by the A-form code in bits 26-30, with bit 31 adding
					// the dot.
					string strRc2 = string.Empty;
					if (LK)
					{
						strRc2 = ".";
					}

					switch (mb)
					{
						case 18://fdivs
							sb.AppendFormat("fdivs{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc2, rD, rS, rA);
							break;
						case 20://fsubs
							sb.AppendFormat("fsubs{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc2, rD, rS, rA);
							break;
						case 21://fadds
							sb.AppendFormat("fadds{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc2, rD, rS, rA);
							break;
						case 22://fsqrts
							sb.AppendFormat("fsqrts{0}\tfr{1:D}, fr{2:D}", strRc2, rD, rA);
							break;
						case 24://fres
							sb.AppendFormat("fres{0}\tfr{1:D}, fr{2:D}", strRc2, rD, rA);
							break;
						case 25://fmuls
							// Multiply takes its second operand from bits 21-25, so rB is printed
							// instead of rA. The fused forms print bits 6-10, 11-15, 21-25 and
							// then 16-20.
							sb.AppendFormat("fmuls{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc2, rD, rS, rB);
							break;
						case 28://fmsubs
							sb.AppendFormat("fmsubs{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc2, rD, rS, rB, rA);
							break;
						case 29://fmadds
							sb.AppendFormat("fmadds{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc2, rD, rS, rB, rA);
							break;
						case 30://fnmsubs
							sb.AppendFormat("fnmsubs{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc2, rD, rS, rB, rA);
							break;
						case 31://fnmadds
							sb.AppendFormat("fnmadds{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc2, rD, rS, rB, rA);
							break;
						default:
							sb.Append("Illegal Instruction");
							return false;
					}

					break;
				case 63:
					string strRc3 = string.Empty;
					if (LK)
					{
						strRc3 = (".");
					}

					// Opcode 63 mixes A-form and X-form instructions. The five-bit switch runs
					// first and the ten-bit switch second, and this flag decides whether a miss in
					// both is illegal.
					bool fOtherFloatinPointInstruction = false;
					switch (mb)
					{
						case 18://fdiv
							sb.AppendFormat("fdiv{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc3, rD, rS, rA);
							break;
						case 20://fsub					
							sb.AppendFormat("fsub{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc3, rD, rS, rA);
							break;
						case 21://fadd
							sb.AppendFormat("fadd{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc3, rD, rS, rA);
							break;
						case 22://fsqrt
							sb.AppendFormat("fsqrt{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							break;
						case 23://fsel
							sb.AppendFormat("fsel{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc3, rD, rS, rB, rA);
							break;
						case 25://fmul
							sb.AppendFormat("fmul{0}\tfr{1:D}, fr{2:D}, fr{3:D}", strRc3, rD, rS, rB);
							break;
						case 28://fmsub
							sb.AppendFormat("fmsub{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc3, rD, rS, rB, rA);
							break;
						case 29://fmadd
							sb.AppendFormat("fmadd{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc3, rD, rS, rB, rA);
							break;
						case 30://fnmsub
							sb.AppendFormat("fnmsub{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc3, rD, rS, rB, rA);
							break;
						case 31: // fnmadd
							sb.AppendFormat("fnmadd{0}\tfr{1:D}, fr{2:D}, fr{3:D}, fr{4:D}", strRc3, rD, rS, rB, rA);
							break;
						default:
							fOtherFloatinPointInstruction = true;
							break;
					}

					// Checked case by case: the low five bits of every code here differ from all
					// the A-form codes above, so at most one of the two switches appends text for
					// any word.
					switch (extendedOpcode)
					{
						case 0:	// fcmpu
							sb.AppendFormat("fcmpu\t{0:D}, fr{1:D}, fr{2:D}", crfD, rS, rA);
							break;
						case 12:
							sb.AppendFormat("frsp{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							break;
						case 14:
							sb.AppendFormat("fctiw{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							break;
						case 15:
							sb.AppendFormat("fctiwz{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							break;
						case 32://fcmpo
							sb.AppendFormat("fcmpo\t{0:D}, fr{1:D}, fr{2:D}", crfD, rS, rA);
							break;
						case 38:
							#region mtfsb1
							sb.AppendFormat("mtfsb1{0}\tcrb{1:D}", strRc3, rD);
							#endregion
							break;
						case 40:
							#region fneg
							sb.AppendFormat("fneg{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							#endregion
							break;
						case 64:
							#region mcrfs
							sb.AppendFormat("mcrfs\t{0:D}, {1:D}", crfD, crfS);
							#endregion
							break;
						case 70:
							#region mtfsb0
							sb.AppendFormat("mtfsb0{0}\tcrb{1:D}", strRc3, rD);
							#endregion
							break;
						case 72:
							#region fmr
							sb.AppendFormat("fmr{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							#endregion
							break;
						case 134:
							#region mtfsfi
							// mtfsfi reads its four-bit immediate from bits 16-19, and the target
							// field comes from bits 6-8.
							byte IMM = (byte)ExtractBitsPPC(uiInstruction, 16, 4);
							sb.AppendFormat("mtfsfi{0}\tcrf{1:D}, {2:D}", strRc3, crfD, IMM);
							#endregion
							break;
						case 136:
							#region fnabs
							sb.AppendFormat("fnabs{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							#endregion
							break;
						case 264:
							#region fabs
							sb.AppendFormat("fabs{0}\tfr{1:D}, fr{2:D}", strRc3, rD, rA);
							#endregion
							break;
						case 583:
							#region mffs
							sb.AppendFormat("mffs{0}\tfr{1:D}", strRc3, rD);
							#endregion
							break;
						case 711:
							#region mtfsf
							// mtfsf reads its eight-bit field mask from bits 7-14, and the source
							// register comes from bits 16-20.
							byte FLM = (byte)ExtractBitsPPC(uiInstruction, 7, 8);
							sb.AppendFormat("mtfsf{0}\t{1:D}, fr{2:D}", strRc3, FLM, rA);
							#endregion
							break;
						default:
							if (fOtherFloatinPointInstruction)
							{
								sb.Append("Illegal Instruction");
								return false;
							}

							break;
					}

					break;
				default:
					// A primary opcode with no case here, such as 0, 1, 2, 5 or 6, appends Illegal
					// Instruction and returns false.
					sb.Append("Illegal Instruction");
					return false;
			}

			// In VLE mode, every opcode other than 4 and 31 returns false here even though its
			// text is already in sb. A caller that looks only at sb cannot tell the difference.
			if (codeGen.VLE)
			{
				if (!vle)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Disassembliert eine 16-bit VLE-Instruktion
		/// </summary>
		/// <param name="usInstruction">Die PPC Instruktion als ushort</param>
		/// <param name="uiInstructionAddress">Die Adresse dieser Instruktion</param>
		/// <returns>Der Disassemblertext</returns>
		public static string DisassembleVLEInstruction16(ushort usInstruction, uint uiInstructionAddress)
		{
			// Nine exact encodings without operands are matched first. Everything else goes
			// through a cascade that tests ever shorter opcode prefixes from the top (12, 8, 7, 5
			// and 4 bits) and returns at the first match, so a longer opcode always wins over a
			// shorter one with the same leading bits.
			switch (usInstruction)
			{
				case 0x0000:
					{
						return "se_illegal";
					}

				case 0x0001:
					{
						return "se_isync";
					}

				case 0x0002:
					{
						return "se_sc";
					}

				case 0x0004:
					{
						return "se_blr";
					}

				case 0x0005:
					{
						return "se_blrl";
					}

				case 0x0006:
					{
						return "se_bctr";
					}

				case 0x0007:
					{
						return "se_bctrl";
					}

				case 0x0008:
					{
						return "se_rfi";
					}

				case 0x0009:
					{
						return "se_rfci";
					}

				default:
					// The four-bit register fields name r0-r7 for values 0-7 and r24-r31 for
					// values 8-15, so field 0xA becomes 26.
					byte rA_se = (byte)ExtractBitsVLE(usInstruction, 12, 4);
					if (rA_se > 7)
					{
						rA_se += 16;
					}

					// rY_se comes from bits 8-11 with the same mapping. It is the second register
					// in two-register forms and the data register in the short loads and stores.
					byte rY_se = (byte)ExtractBitsVLE(usInstruction, 8, 4);
					if (rY_se > 7)
					{
						rY_se += 16;
					}

					// The top twelve bits identify the single-register forms, whose register is
					// the low nibble.
					switch ((ushort)ExtractBitsVLE(usInstruction, 0, 12))
					{
						case 0x002:
							return string.Format("se_not   \tr{0:D}", rA_se);
						case 0x003:
							return string.Format("se_neg   \tr{0:D}", rA_se);
						case 0x008:
							return string.Format("se_mflr  \tr{0:D}", rA_se);
						case 0x009:
							return string.Format("se_mtlr  \tr{0:D}", rA_se);
						case 0x00A:
							return string.Format("se_mfctr \tr{0:D}", rA_se);
						case 0x00B:
							return string.Format("se_mtctr \tr{0:D}", rA_se);
						case 0x00D:
							return string.Format("se_extsb \tr{0:D}", rA_se);
						case 0x00F:
							return string.Format("se_extsh \tr{0:D}", rA_se);
						case 0x00C:
							return string.Format("se_extzb \tr{0:D}", rA_se);
						case 0x00E:
							return string.Format("se_extzh \tr{0:D}", rA_se);
					}

					// op4bit holds the top eight bits, which identify the two-register forms;
					// their operands are the two low nibbles.
					byte op4bit = (byte)ExtractBitsVLE(usInstruction, 0, 8);
					switch (op4bit)
					{
						case 0x1:
							return string.Format("se_mr    \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x2:
							return string.Format("se_mr    \tar{0:D}, r{1:D}", rA_se, rY_se);
						case 0x3:
							return string.Format("se_mfar  \tr{0:D}, ar{1:D}", rA_se, rY_se);
						case 0x4:
							return string.Format("se_add   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x5:
							return string.Format("se_mullw \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x6:
							return string.Format("se_sub   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x07:
							return string.Format("se_subf   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x40:
							return string.Format("se_srw   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x41:
							return string.Format("se_sraw  \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x42:
							return string.Format("se_slw   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x44:
							return string.Format("se_or    \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x46:
							return string.Format("se_and   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x47:
							return string.Format("se_and.  \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x45:
							return string.Format("se_andc  \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x0C:
							return string.Format("se_cmp   \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x0E:
							return string.Format("se_cmph  \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x0F:
							return string.Format("se_cmphl \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0x0D:
							return string.Format("se_cmpl  \tr{0:D}, r{1:D}", rA_se, rY_se);
						case 0xE8:
							// The 8-bit displacement is sign-extended through the sbyte cast and
							// then doubled. For example, field 0x7F becomes 254 and field 0xFF
							// becomes -2.
							int i8_se_branch = (sbyte)ExtractBitsVLE(usInstruction, 8, 8) << 1;
							uint iAddress = (uint)(uiInstructionAddress + i8_se_branch);
							return string.Format("se_b    \t{0:D}    (0x{1:X8})", i8_se_branch, iAddress);
						case 0xE9:
							// se_bl uses the same doubled, sign-extended displacement as se_b;
							// only the mnemonic differs.
							int i8_se_branch_ = (sbyte)ExtractBitsVLE(usInstruction, 8, 8) << 1;
							uint iAddress_ = (uint)(uiInstructionAddress + i8_se_branch_);
							return string.Format("se_bl   \t{0:D}    (0x{1:X8})", i8_se_branch_, iAddress_);
					}

					// Seven-bit opcodes carry a five-bit immediate in bits 7-11. Add, subtract and
					// compare-logical print it plus one, so field 0 means 1 and field 31 means 32;
					// the other forms print it unchanged.
					byte li16_se = (byte)ExtractBitsVLE(usInstruction, 7, 5);
					byte op7bit = (byte)ExtractBitsVLE(usInstruction, 0, 7);
					switch (op7bit)
					{
						case 0x10:
							return string.Format("se_addi   \tr{0:D}, #{1:D}", rA_se, li16_se + 1);
						case 0x12:
							return string.Format("se_subi   \tr{0:D}, #{1:D}", rA_se, li16_se + 1);
						case 0x13:
							return string.Format("se_subi.  \tr{0:D}, #{1:D}", rA_se, li16_se + 1);
						case 0x17:
							return string.Format("se_andi   \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x30:
							return string.Format("se_bclri  \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x31:
							return string.Format("se_bgeni  \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x16:
							return string.Format("se_bmaski \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x32:
							return string.Format("se_bseti  \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x33:
							return string.Format("se_btsti  \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x34:
							return string.Format("se_srwi   \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x35:
							return string.Format("se_srawi  \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x36:
							return string.Format("se_slwi   \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x15:
							return string.Format("se_cmpi   \tr{0:D}, #{1:D}", rA_se, li16_se);
						case 0x11:
							return string.Format("se_cmpli  \tr{0:D}, #{1:D}", rA_se, li16_se + 1);
					}

					// Five-bit opcodes: 9 is se_li, with an unsigned seven-bit immediate in bits
					// 5-11 (0-127), and 28 is se_bc.
					byte op5bit = (byte)ExtractBitsVLE(usInstruction, 0, 5);
					if (op5bit == 9)
					{
						byte li_se = (byte)ExtractBitsVLE(usInstruction, 5, 7);
						return string.Format("se_li    \tr{0:D}, #{1:D}", rA_se, li_se);
					}

					if (op5bit == 28)
					{
						int i8_se_branch = (sbyte)ExtractBitsVLE(usInstruction, 8, 8) << 1;
						uint iAddress = (uint)(uiInstructionAddress + i8_se_branch);
						// se_bc takes BO from bit 5 and BI from bits 6-7, with the displacement
						// decoded as for se_b.
						byte bo_se_branch = (byte)ExtractBitsVLE(usInstruction, 5, 1);
						byte bi_se_branch = (byte)ExtractBitsVLE(usInstruction, 6, 2);
						return string.Format("se_bc    \t0x{0},{1},{2:D}    (0x{3:X8})", bo_se_branch, bi_se_branch, i8_se_branch, iAddress);
					}

					// Four-bit opcodes are the short loads and stores, with an unsigned 0-15
					// displacement nibble in bits 4-7. lbz and stb print it unchanged, lhz doubles
					// it, and lwz and stw multiply it by four. For example, 0xC312 prints se_lwz
					// r1, 12(r2).
					byte op4_se = (byte)ExtractBitsVLE(usInstruction, 0, 4);
					sbyte d4_se = (sbyte)ExtractBitsVLE(usInstruction, 4, 4);
					byte rz_se = rY_se;
					switch (op4_se)
					{
						case 0x8:
							return string.Format("se_lbz   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se, rA_se);
						case 0x9:
							return string.Format("se_stb   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se, rA_se);
						case 0xa:
							return string.Format("se_lhz   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se << 1, rA_se);
						case 0xb:
							return string.Format("se_sth   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se << 2, rA_se);
						case 0xc:
							return string.Format("se_lwz   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se << 2, rA_se);
						case 0xd:
							return string.Format("se_stw   \tr{0:D}, {1:D}(r{2:D})", rz_se, d4_se << 2, rA_se);
					}
					// Words that match no prefix leave the switch here and get the illegal text
					// below.
					break;
			}
			return string.Format("??? Illegal Instruction");
		}

		/// <summary>
		/// Disassembliert eine 32-bit VLE-Instruktion
		/// </summary>
		/// <param name="uiInstruction">Die PPC Instruktion als uint</param>
		/// <param name="uiInstructionAddress">Die Adresse dieser Instruktion</param>
		/// <returns>Der Disassemblertext</returns>
		public static string DisassembleVLEInstruction32(uint uiInstruction, uint uiInstructionAddress)
		{
			#region e_b u e_bl
			// Top seven bits equal to 60 select e_b or e_bl. Because this test runs before the
			// opcode switch, case 30 below only ever sees words whose bit 6 is set.
			if ((byte)ExtractBitsPPC(uiInstruction, 0, 7) == 60)
			{
				bool LK = (ExtractBitsPPC(uiInstruction, 31, 1) == 1);
				// Bits 7-30 hold a 24-bit count; doubling gives 25 bits, and the shift pair
				// sign-extends from the top one. Field 0xFFFFFF becomes -2 and field 0x000010
				// becomes 32.
				int bd = (int)ExtractBitsPPC(uiInstruction, 7, 24) << 1;
				bd = bd << 7 >> 7;
				// The uint address plus the int widens to long, and the uint cast wraps the sum
				// into 32 bits.
				uint target = (uint)(uiInstructionAddress + bd);
				string strEbx = "e_b";
				if (LK)
				{
					strEbx = "e_bl";
				}

				return string.Format("{0}    \t{1:D}    ({2:X8})", strEbx, bd, target);
			}
			#endregion

			#region primary e_add16i, e_lwz, e_stw, e_lhz, e_sth, e_lbz, e_stb
			byte primaryOpCode = (byte)ExtractBitsPPC(uiInstruction, 0, 6);
			// The field names differ from DisassemblePPCInstruction: here rA is bits 6-10, rS bits
			// 11-15 and rD bits 16-20.
			byte rD = (byte)ExtractBitsPPC(uiInstruction, 16, 5);
			byte rA = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
			byte rS = (byte)ExtractBitsPPC(uiInstruction, 11, 5);
			switch (primaryOpCode)
			{
				case 6:
					// imm1 is the eight-bit value in bits 24-31 and imm0 the two bits 22-23. Bit
					// 20 is the record bit, and bit 21 is shown as 'F' when set or as a blank when
					// clear.
					byte imm0 = (byte)ExtractBitsPPC(uiInstruction, 22, 2);
					byte imm1 = (byte)ExtractBitsPPC(uiInstruction, 24, 8);
					bool RC = ExtractBitsPPC(uiInstruction, 20, 1) == 1;
					char f = ' ';
					if (ExtractBitsPPC(uiInstruction, 21, 1) == 1)
					{
						f = 'F';
					}

					// Bits 16-19 equal to 0xB or 0xE pick e_subfic or e_xori before the byte-wide
					// decode below.
					if (ExtractBitsPPC(uiInstruction, 16, 4) == 0x0b)
					{
						string strRc = "e_subfic";
						if (RC)
						{
							strRc = "e_subfic.";
						}

						// These forms print the two registers, the F flag, imm0 and imm1
						// separately rather than as one combined constant.
						return string.Format("{0}   \tr{1:D},r{2:D},{3},{4},#{5} )", strRc, rA, rS, f, imm0, imm1);
					}

					if (ExtractBitsPPC(uiInstruction, 16, 4) == 0x0e)
					{
						string strRc = "e_xori";
						if (RC)
						{
							strRc = "e_xori.";
						}

						return string.Format("{0}    \tr{1:D},r{2:D},{3},{4},#{5} )", strRc, rA, rS, f, imm0, imm1);
					}

					// For the update loads and stores, bits 16-23 act as an eight-bit sub-opcode
					// and bits 24-31 as a signed displacement, so 0xF0 prints -16.
					byte op = (byte)ExtractBitsPPC(uiInstruction, 16, 8);
					sbyte d8 = (sbyte)ExtractBitsPPC(uiInstruction, 24, 8);
					switch (op)
					{
						case 0x0:
							// Update forms need a base register (bits 11-15) that is not 0 and,
							// for these loads, not the destination. Otherwise control breaks to
							// the immediate-form switch below, where bits 16-19 are 0 and match
							// nothing, so the word ends as illegal.
							if (rS != 0 && rS != rA)
							{
								return string.Format("e_lbzu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x3:
							if (rS != 0 && rS != rA)
							{
								return string.Format("e_lhau   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x1:
							if (rS != 0 && rS != rA)
							{
								return string.Format("e_lhzu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x02:
							if (rS != 0 && rS != rA)
							{
								return string.Format("e_lwzu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x08:
							if (rS != 0)
							{
								return string.Format("e_lmw   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x04:
							if (rS != 0)
							{
								return string.Format("e_stbu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x05:
							if (rS != 0)
							{
								return string.Format("e_sthu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
						case 0x09:
							// e_stmw is decoded without the base-register check the neighbouring
							// cases make.
							return string.Format("e_stmw   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
						case 0x06:
							if (rS != 0)
							{
								return string.Format("e_stwu   \tr{0:D}, {1:D}(r{2:D})", rA, d8, rS);
							}
							else
								break;
					}

					// The immediate forms are chosen by bits 16-19, and bit 20 adds the dot.
					byte FL = (byte)ExtractBitsPPC(uiInstruction, 16, 4);
					byte RC_A = (byte)ExtractBitsPPC(uiInstruction, 20, 1);
					byte SCL_D = (byte)ExtractBitsPPC(uiInstruction, 22, 1);
					switch (FL)
					{
						case 0x08:
							string strAddx = "e_addi";
							if (RC_A == 1)
							{
								strAddx = "e_addi.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, F{3:D}, SCL{4:D}, #{5:D}", strAddx, rA, rS, SCL_D, imm0, imm1);

						case 0x09:
							string strAddcx = "e_addic";
							if (RC_A == 1)
							{
								strAddcx = "e_addic.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, F{3:D}, SCL{4:D}, #{5:D}", strAddcx, rA, rS, SCL_D, imm0, imm1);

						case 0x0a:
							// For 0xA, bit 20 together with bits 6-8 selects compare (0) or
							// compare logical (1), while bit 20 clear means e_mulli. The CR field
							// number comes from bits 9-10.
							byte crfD = (byte)ExtractBitsPPC(uiInstruction, 9, 2);
							if (RC_A == 1 && ExtractBitsPPC(uiInstruction, 6, 3) == 0)
							{
								return string.Format("e_cmpi   \t{0:D}, r{1:D}, F{2:D}, SCL{3:D}, #{4:D}", crfD, rS, SCL_D, imm0, imm1);
							}
							else if (RC_A == 1 && ExtractBitsPPC(uiInstruction, 6, 3) == 1)
							{
								return string.Format("e_cmpli   \t{0:D}, r{1:D}, F{2:D}, SCL{3:D}, #{4:D}", crfD, rS, SCL_D, imm0, imm1);
							}
							else if (RC_A == 0)
							{
								return string.Format("e_mulli   \tr{0:D}, r{1:D}, F{2:D}, SCL{3:D}, #{4:D}", rA, rS, SCL_D, imm0, imm1);
							}
							else
								break;
						case 0x0c:
							string strAndix = "e_andi";
							if (RC_A == 1)
							{
								strAndix = "e_andi.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, F{3:D}, SCL{4:D}, #{5:D}", strAndix, rA, rS, SCL_D, imm0, imm1);

						case 0x0d:
							string strorix = "e_ori";
							if (RC_A == 1)
							{
								strorix = "e_ori.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, F{3:D}, SCL{4:D}, #{5:D}", strorix, rA, rS, SCL_D, imm0, imm1);

					}

					break;
				case 7:
					// e_add16i and the D-form loads and stores below take a signed 16-bit value
					// from bits 16-31, so 0xFFF0 prints -16.
					short si_add16i = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_add16i   \tr{0:D}, r{1:D}, #{2:D}", rA, rS, si_add16i);

				case 20:
					short d_lwz = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_lwz   \tr{0:D}, {1:D}(r{2:D})", rA, d_lwz, rS);

				case 21:
					// rS_stw reads the same bits 6-10 as rA; stores print it as the source
					// register.
					byte rS_stw = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					short d_stw = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_stw   \tr{0:D}, {1:D}(r{2:D})", rS_stw, d_stw, rS);

				case 22:
					short d_lhz = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_lhz   \tr{0:D}, {1:D}(r{2:D})", rA, d_lhz, rS);

				case 23:
					byte rS_sth = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					short d_sth = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_sth   \tr{0:D}, {1:D}(r{2:D})", rS_sth, d_sth, rS);

				case 12:
					short d_lbz = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_lbz   \tr{0:D}, {1:D}(r{2:D})", rA, d_lbz, rS);

				case 13:
					byte rS_stb = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					short d_stb = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_stb   \tr{0:D}, {1:D}(r{2:D})", rS_stb, d_stb, rS);

					#endregion

					#region primary e_li, e_lis, e_and2is., e_cmph16i, e_cmpl16i, e_cmph16i, e_cmphl16i, e_cmp16i, e_mull2i, e_add2i., e_add2is., e_or2i, e_and2i., e_or2is, e_lis, e_and2is.

				case 28:
					uint im0;
					short offset, imm, imm_;
					// Bit 16 splits opcode 28: clear means e_li, and set means a family chosen by
					// bits 16-20.
					if (ExtractBitsPPC(uiInstruction, 16, 1) == 0)
					{
						uint si1 = ExtractBitsPPC(uiInstruction, 11, 5);
						uint si0 = ExtractBitsPPC(uiInstruction, 17, 4);
						// e_li assembles a 20-bit value from bits 17-20 (top), 11-15 and 21-31
						// (bottom), and the shift pair sign-extends from its bit 19. Top bits 0x8
						// with the rest zero give -524288.
						int si16 = (int)ExtractBitsPPC(uiInstruction, 21, 11) | (int)(si1 << 11) | (int)(si0 << 16);
						si16 = si16 << 12 >> 12;
						return string.Format("e_li   \tr{0:D}, {1:D}", rA, si16);
					}
					else
					{
						uint ui0_cmph16i = ExtractBitsPPC(uiInstruction, 6, 5);
						uint ui_addx = ExtractBitsPPC(uiInstruction, 11, 5);
						im0 = ExtractBitsPPC(uiInstruction, 21, 11);
						// Both immediates are 16 bits: offset joins bits 11-15 above bits 21-31,
						// and imm joins bits 6-10 above bits 21-31. The short cast makes e_add2i
						// print 0xFFFF as -1, and the hex forms cast back to ushort.
						offset = (short)((ui_addx << 11) | im0);
						imm = (short)((ui0_cmph16i << 11) | im0);
						imm_ = (short)((ui0_cmph16i << 11) | im0);
						// In this branch bit 16 is set, so rD (bits 16-20) lies between 0x10 and
						// 0x1F. Values without a case fall through to illegal.
						switch (rD)
						{
							case 0x11:
								return string.Format("e_add2i   \tr{0:D}, #{1:D}", rA, offset);
							case 0x12:
								return string.Format("e_add2is  \tr{0:D}, #{1:D}", rS, imm_);
							case 0x13:
								return string.Format("e_cmp16i  \tr{0:D}, #{1:D}", rS, (ushort)imm);
							case 0x14:
								return string.Format("e_mull2i  \tr{0:D}, #{1:D}", rS, imm);
							case 0x15:
								return string.Format("e_cmpl16i \tr{0:D}, #{1:D}", rS, (ushort)imm);
							case 0x16:
								return string.Format("e_cmph16i \tr{0:D}, #{1:D}", rS, (ushort)imm);
							case 0x17:
								return string.Format("e_cmphl16i\tr{0:D}, #{1:D}", rS, (ushort)imm);
							case 0x18:
								return string.Format("e_or2i    \tr{0:D}, 0x{1:X4}", rA, (ushort)offset);
							case 0x19:
								return string.Format("e_and2i   \tr{0:D}, 0x{1:X4}", rA, (ushort)offset);
							case 0x1A:
								return string.Format("e_or2is   \tr{0:D}, 0x{1:X4}", rA, (ushort)offset);
							case 0x1C:
								return string.Format("e_lis   \tr{0:D}, 0x{1:X4}", rA, (ushort)offset);
							case 0x1D:
								return string.Format("e_and2is  \tr{0:D}, 0x{1:X4}", rA, (ushort)offset);
						}
					}
					break;
					#endregion

					#region primary e_rlwimi, e_rlwinm, e_lha, e_bc, e_cr ops

				case 29:
					byte rS_ = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					byte sh_ = (byte)ExtractBitsPPC(uiInstruction, 16, 5);
					byte mb_ = (byte)ExtractBitsPPC(uiInstruction, 21, 5);
					byte me_ = (byte)ExtractBitsPPC(uiInstruction, 26, 5);
					// Bit 31 chooses e_rlwinm when set and e_rlwimi when clear. Shift, mask begin
					// and mask end come from bits 16-20, 21-25 and 26-30.
					if (ExtractBitsPPC(uiInstruction, 31, 1) == 0)
					{
						return string.Format("e_rlwimi  \tr{0:D}, r{1:D}, #{2:D}, {3:D}, {4:D}", rS, rS_, sh_, mb_, me_);
					}
					else
					{
						return string.Format("e_rlwinm  \tr{0:D}, r{1:D}, #{2:D}, {3:D}, {4:D}", rS, rS_, sh_, mb_, me_);
					}

				case 14:
					// e_lha sign-extends its 16-bit displacement into an int before printing.
					int d_lha = (short)ExtractBitsPPC(uiInstruction, 16, 16);
					return string.Format("e_lha    \tr{0:D}, {1:D}(r{2:D})", rA, d_lha, rS);

				case 30:
					{
						// Bits 6-9 equal to 0x8 mark e_bc; any other opcode 30 word breaks out and
						// ends as illegal.
						if ((byte)ExtractBitsPPC(uiInstruction, 6, 4) == 0x08)
						{
							byte BO = (byte)ExtractBitsPPC(uiInstruction, 10, 2);
							byte BI = (byte)ExtractBitsPPC(uiInstruction, 12, 4);
							bool LK = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
							// The 15-bit displacement in bits 16-30 is doubled to 16 bits and
							// sign-extended by the shift pair, so field 0x7FFF becomes -2.
							int bd = (int)ExtractBitsPPC(uiInstruction, 16, 15) << 1;
							bd = bd << 16 >> 16;
							uint target = (uint)(uiInstructionAddress + bd);

							string str_e_bc = "e_bc";
							if (LK)
							{
								str_e_bc = "e_bcl";
							}

							return string.Format("{0}    \t{1:D}, {2:D}, {3:D}     ({4:X8})", str_e_bc, BO, BI, bd, target);
						}
					}
					break;

					#endregion

					#region primary e_cmph, e_crand, e_mcrf, e_cmphi, e_crnor, e_crandc, e_creqv, e_crnand, e_rlw., e_rlwi, e_rlwi., e_slwi, e_slwi., e_srwi, e_srwi.

				case 31:
					// Opcode 31 is first tried against this VLE table, keyed on bits 21-30. A miss
					// breaks out of the switch and is retried by the PowerPC-style decoding that
					// follows.
					ushort xo11 = (ushort)ExtractBitsPPC(uiInstruction, 21, 10);
					byte rB = (byte)ExtractBitsPPC(uiInstruction, 16, 5);
					byte sh = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					byte BF = (byte)ExtractBitsPPC(uiInstruction, 6, 3);
					byte BFA = (byte)ExtractBitsPPC(uiInstruction, 11, 3);
					byte bt = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
					byte ba = (byte)ExtractBitsPPC(uiInstruction, 11, 5);
					byte bb = (byte)ExtractBitsPPC(uiInstruction, 16, 5);

					switch (xo11)
					{
						case 0x10:
							// e_mcrf prints the destination CR field from bits 6-8 and the source
							// field from bits 11-13.
							return string.Format("e_mcrf   \tcr{0:D}, crr{1:D}", BF, BFA);
						case 0x0e:
							return string.Format("e_cmph   \t{0:D}, r{1:D}, r{2:D}", BF, rS, rB);
						case 0x2e:
							return string.Format("e_cmphi  \t{0:D}, r{1:D}, r{2:D}", BF, rS, rB);
						// The CR logical operations print three CR bit numbers, taken from bits
						// 6-10, 11-15 and 16-20.
						case 0x0101:
							return string.Format("e_crand  \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x0081:
							return string.Format("e_crandc \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x0121:
							return string.Format("e_creqv  \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x00e1:
							return string.Format("e_crnand \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x0021:
							return string.Format("e_crnor  \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x01c1:
							return string.Format("e_cror   \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x01a1:
							return string.Format("e_crorc  \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x00C1:
							return string.Format("e_crxor  \tcrb{0:D}, crb{1:D}, crb{2:D}", bt, ba, bb);
						case 0x0118:
							bool RC_rlw = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
							string str_e_rlw = "e_rlw";
							if (RC_rlw)
							{
								str_e_rlw = "e_rlw.";
							}

							// e_rlw prints the bits 11-15 register first, then bits 6-10 and the
							// bits 16-20 register. The immediate shift forms below print bits
							// 16-20 as a number.
							return string.Format("{0}   \tr{1:D}, r{2:D}, r{3:D}", str_e_rlw, rS, sh, rB);

						case 0x138:
							bool RC_rlwi = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
							string str_e_rlwi = "e_rlwi";
							if (RC_rlwi)
							{
								str_e_rlwi = "e_rlwi.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, #{3:D}", str_e_rlwi, rS, sh, rB);

						case 0x38:
							bool RC_se_slwi = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
							string str_e_slwi = "e_slwi";
							if (RC_se_slwi)
							{
								str_e_slwi = "e_slwi.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, #{3:D}", str_e_slwi, rS, sh, rB);

						case 0x0238:
							bool RC_se_srwi = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
							string str_e_srwi = "e_srwi";
							if (RC_se_srwi)
							{
								str_e_srwi = "e_srwi.";
							}

							return string.Format("{0}   \tr{1:D}, r{2:D}, #{3:D}", str_e_srwi, rS, sh, rB);
					}

					#endregion

					#region rest

					break;
				// These primary opcodes decode nothing and end as illegal.
				case 8:

					break;
				case 9:

					break;
				case 10:

					break;
				case 11:

					break;
				case 24:

					break;
				case 25:

					break;
				case 26:

					break;
				case 27:
					break;
			}

			// These fields mirror the PowerPC decoder: op11 is bits 6-10, a11 bits 6-8 and b11
			// bits 11-15, and rD remains bits 16-20. op11, b11 and rD therefore stand where
			// DisassemblePPCInstruction prints rD, rS and rA.
			byte op11 = (byte)ExtractBitsPPC(uiInstruction, 6, 5);
			byte a11 = (byte)ExtractBitsPPC(uiInstruction, 6, 3);
			byte b11 = (byte)ExtractBitsPPC(uiInstruction, 11, 5);
			// xo12 keeps bits 21-30, the same ten-bit code the PowerPC X-form table switches on.
			ushort xo12 = (ushort)((uiInstruction << 21) >> 22);
			bool Rc11 = ExtractBitsPPC(uiInstruction, 31, 1) == 1;
			// Only opcode 31 words the VLE table did not claim are decoded here. Any other primary
			// opcode that reaches this point is illegal.
			if (primaryOpCode == 31)
			{
				// As in DisassemblePPCInstruction, the nine-bit XO code from bits 22-30 is tried
				// first, with bit 21 adding o and bit 31 adding a dot. Each case returns, so a
				// match ends decoding.
				ushort xo11 = (ushort)((uiInstruction << 22) >> 23);
				bool Rc = Rc11;
				string strRc = string.Empty;
				if (Rc)
				{
					strRc = (".");
				}

				bool fOv = (ExtractBitsPPC(uiInstruction, 21, 1) == 1);
				string strOv = string.Empty;
				if (fOv)
				{
					strOv = ("o");
				}

				switch (xo11)
				{
					case 8:	// subfc
						return string.Format("subfc{0}{1} \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 10:	// addc
						return string.Format("addc{0}{1}  \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 11:	// mulhwu
						return string.Format("mulhwu{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, op11, b11, rD);
					case 40:	// subf
						return string.Format("subf{0}{1}  \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 75:	// mulhw
						return string.Format("mulhw{0}    \tr{1:D}, r{2:D}, r{3:D}", strRc, op11, b11, rD);
					case 104:	// neg
						return string.Format("neg{0}{1}   \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 138:	// adde
						return string.Format("adde{0}{1}  \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 235:	// mullw
						return string.Format("mullw{0}{1} \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 266:	// add
						return string.Format("add{0}{1}   \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 459:	// divwu
						return string.Format("divwu{0}{1} \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					case 491:	// divw
						return string.Format("divw{0}{1}  \tr{2:D}, r{3:D}, r{4:D}", strOv, strRc, op11, b11, rD);
					default:
						byte BF_L11 = (byte)ExtractBitsPPC(uiInstruction, 31, 1);
						byte FXM11 = (byte)ExtractBitsPPC(uiInstruction, 12, 8);
						ushort spr11 = (ushort)((uiInstruction << 11) >> 22);
						// On a miss, the ten-bit X-form code decides. Each case here is also one
						// the PowerPC X-form or XO table decodes.
						switch (xo12)
						{
							case 0:	// cmp
								return string.Format("cmp      \t{0:D}, {1:D}, r{2:D}, r{3:D}", a11, BF_L11, b11, rD);
							case 4:	// tw
								return string.Format("tw       \t{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 19:	// mfcr
								return string.Format("mfcr     \tr{0:D}", op11);
							case 20: //lwarx
								return string.Format("lwarx    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 23:	// lwzx
								return string.Format("lwzx     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 24: // slw
								return string.Format("slw{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 26:
								return string.Format("ctlzw{0} \tr{1:D}, r{2:D}", strRc, b11, op11);
							case 28: //and
								return string.Format("and{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 32: // cmpl
								return string.Format("cmpl     \t{0:D}, {1:D}, r{2:D}, r{3:D}", a11, BF_L11, b11, rD);
							case 54:	// dcbst
								return string.Format("dcbst    \tr{0:D}, r{1:D}", b11, rD);
							case 55:	// lwzux
								return string.Format("lwzux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 60:	// andc
								return string.Format("andc{0}  \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 83:	// mfmsr
								return string.Format("mfmsr    \tr{0:D}", op11);
							case 86:	// dcbf
								return string.Format("dcbf     \tr{0:D}, r{1:D}", b11, rD);
							case 87:	// lbzx
								return string.Format("lbzx     \tr{0:D}, r{1:D}, {2:D}", op11, b11, rD);
							case 119:	// lbzux
								return string.Format("lbzux    \tr{0:D}, r{1:D}, {2:D}", op11, b11, rD);
							case 124:
								return string.Format("nor{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 144:
								return string.Format("mtcrf    \t{0:D}, r{1:D}", FXM11, op11);
							case 146:	// mtmsr
								return string.Format("mtmsr    \t{0:D}", op11);
							case 150: // stwcx.
								return string.Format("stwcx.   \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 151:
								return string.Format("stwx     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 183:
								return string.Format("stwux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 215:
								return string.Format("stbx     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 246: //dcbtst
								return string.Format("dcbtst   \tr{0:D}, r{1:D}", b11, rD);
							case 247:
								return string.Format("stbux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 278://dcbt
								return string.Format("dcbt     \tr{0:D}, r{1:D}", b11, rD);
							case 279://lhzx
								return string.Format("lhzx     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 284://eqv
								return string.Format("eqv{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 311://lhzux
								return string.Format("lhzux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 316:
								return string.Format("xor{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 339:
								string strSPR11_ = GetSpecialPurposeRegister(spr11);
								return string.Format("mfspr    \tr{0:D}, {1}", op11, strSPR11_);
							case 343://lhax
								return string.Format("lhax     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 370://tlbia
								return "tlbia";
							case 375:
								return string.Format("lhaux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 407:
								return string.Format("sthx     \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 412:
								return string.Format("orc{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 439:
								return string.Format("sthux    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 444:
								return string.Format("or{0}    \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 467:
								string strSPR11 = GetSpecialPurposeRegister(spr11);
								return string.Format("mtspr    \t{0}, r{1:D}", strSPR11, op11);
							case 470:
								return string.Format("dcbi     \tr{0:D}, r{1:D}", b11, rD);
							case 476:
								return string.Format("nand{0}  \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 512:
								return string.Format("mcrxr    \t{0:D}", a11);
							case 534:
								return string.Format("lwbrx    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 536:
								return string.Format("srw{0}   \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 566:
								return "tlbsync";
							case 662:
								return string.Format("stwbrx   \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 758:
								return string.Format("dcba     \tr{0:D}, r{1:D}", b11, rD);
							case 790:
								return string.Format("lhbrx    \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 792://sraw
								return string.Format("sraw{0}  \tr{1:D}, r{2:D}, r{3:D}", strRc, b11, op11, rD);
							case 824:	// srawi
								return string.Format("srawi{0} \tr{1:D}, r{2:D}, {3:D}", strRc, b11, op11, rD);
							case 918:
								return string.Format("sthbrx   \tr{0:D}, r{1:D}, r{2:D}", op11, b11, rD);
							case 922:
								return string.Format("extsh{0} \tr{1:D}, r{2:D}", strRc, b11, op11);
							case 954:
								return string.Format("extsb{0} \tr{1:D}, r{2:D}", strRc, b11, op11);
							case 982:
								return string.Format("icbi     \tr{0:D}, r{1:D}", b11, rD);
							case 1014:
								return string.Format("dcbz     \tr{0:D}, r{1:D}", b11, rD);
						}
						// A miss in both tables leaves the switch and ends with the illegal text.
						break;
				}
			}
			return string.Format("??? Illegal Instruction");
			#endregion
		}

		/// <summary>
		/// Takes bits 11-20 as one number without swapping their two halves, which is how both
		/// callers extract them. In that raw form SPR 1 is 32 (1 &lt;&lt; 5), SPR 8 is 0x100 and
		/// SPR 9 is 0x120, named XER, LR and CTR; anything else prints as ???.
		/// </summary>
		static string GetSpecialPurposeRegister(ushort us)
		{
			switch (us)
			{
				case 32:
					return "XER";
				case 0x100:
					return "LR";
				case 0x120:
					return "CTR";
				default:
					return "???";
			}
		}

		/// <summary>
		/// Geschützter Default-Konstruktor
		/// </summary>
		protected PPCDisassembler()
		{
		}
	}
}
