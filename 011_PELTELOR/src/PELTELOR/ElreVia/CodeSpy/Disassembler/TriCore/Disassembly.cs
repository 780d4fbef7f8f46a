/*
 * Renders one 32-bit instruction word as assembly text. A Disassembly holds a mnemonic, an operand
 * template, the raw word and its address. PrintOut writes the mnemonic and a tab, then decodes
 * each template token from bit fields of the word. Register tokens go through PrintReg, which
 * gives some address registers alias names, and bracketed tokens go through PrintRegBaseA or
 * PrintRegCombA. The Get_ helpers put together fields that are split across the word, and Sign_ext
 * and Get_disp* make them signed. Set reloads an instance before another PrintOut call and resets
 * any field it is not given to zero.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.TriCore
{
	#region Disassembly
	internal class Disassembly
	{
        #region Operator and member variables
        /// <summary>
        /// Chooses how PrintRegBaseA wraps address register 2: preIncr gives "[+A2]", postIncr
        /// "[A2+]", combIncr the pair "[A2/A3]" and none "[A2]".
        /// </summary>
        internal enum RegBaseType : byte
        {
            preIncr = 0,
            postIncr = 1,
            combIncr = 2,
            none = 3
        }

        /// <summary>
        /// Raw instruction word; every operand value PrintOut prints is cut from it.
        /// </summary>
        private uint m_uiInstruction;
        /// <summary>
        /// Relative displacement targets are computed from this value, and the Set overloads that
        /// take no address leave it at zero.
        /// </summary>
        private uint m_uiAddress;
        private string m_stMnemonic;
        /// <summary>
        /// Operand template of tokens such as "Da", "const9u" or "[Ab+]". PrintOut reads its
        /// Length, so it must not be null.
        /// </summary>
        private string m_stInstructionMode;
        #endregion Operator and member variables

        #region Properties
        /// <summary>
        /// Always true, so PrintReg prints A3 as "GP" and prints A12 and A13 by number.
        /// </summary>
        public bool bVersionGreaterEqualV3430
        {
            get
            {
                return true;
            }
        }
        #endregion Properties

        #region Public methods
		public Disassembly(string stMnemonic, string stInstructionMode, uint uiInstruction, uint uiAddress)
		{
			m_uiInstruction			= uiInstruction;
			m_stMnemonic			= stMnemonic;
			m_stInstructionMode		= stInstructionMode;
			m_uiAddress				= uiAddress;
		}

		/// <summary>
		/// Lets one instance be reused for the next instruction; the word and the address are
		/// zeroed rather than kept from the previous call.
		/// </summary>
		public void Set(string stMnemonic, string stInstructionMode)
		{
			m_uiInstruction			= 0;
			m_uiAddress				= 0;
			m_stMnemonic			= stMnemonic;
			m_stInstructionMode		= stInstructionMode;
		}

		public void Set(string stMnemonic, string stInstructionMode, uint uiInstruction)
		{
			m_uiInstruction			= uiInstruction;
			m_uiAddress				= 0;
			m_stMnemonic			= stMnemonic;
			m_stInstructionMode		= stInstructionMode;
		}

		public void Set(string stMnemonic, string stInstructionMode, uint uiInstruction, uint uiAddress)
		{
			m_uiInstruction			= uiInstruction;
			m_uiAddress				= uiAddress;
			m_stMnemonic			= stMnemonic;
			m_stInstructionMode		= stInstructionMode;
		}

		public void PrintOut(StringBuilder sb)
		{
			sb.Append(m_stMnemonic+"\t");

			if(m_stInstructionMode.Length > 0)
			{
				char[] sep		= " ,".ToCharArray();
				// A count of 10 caps the result at ten pieces, and the tenth keeps the rest of the
				// string with its separators. Adjacent separators such as ", " leave empty pieces,
				// which the check below skips.
				string[] words	= m_stInstructionMode.Split(sep, 10);

				foreach(string word in words)
				{
					if(word != "")
					{
						char[] cArray = word.ToCharArray();

						// The token's first character picks the decoder. Tokens that reach
						// default, or an 's' token other than "s", append the whole template
						// rather than the token itself.
						switch(cArray[0])
						{
							case 'A':
							case 'E':
							case 'D':
								// The second character picks the register field. For example, with
								// bits 8..11 equal to 5, "Da" prints "D5, ". A '1' instead reads a
								// fixed two-digit number, so "A10" prints "SP". Any other second
								// character leaves register 0.
								byte uiRegN = 0;
								switch(cArray[1])
								{
									case 'a':
										uiRegN = (byte)BitHelper.GetBits(m_uiInstruction, 08, 04);
										break;
									case 'b':
										uiRegN = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
										break;
									case 'c':
										uiRegN = (byte)BitHelper.GetBits(m_uiInstruction, 28, 04);
										break;
									case 'd':
										uiRegN = (byte)BitHelper.GetBits(m_uiInstruction, 24, 04);
										break;
									case '1':
										uiRegN = (byte)Convert.ToInt32(word.Substring(1, 2));
										break;
								}
								// Passing true appends ", " here, so any suffix below is printed
								// after that comma.
								PrintReg(sb, cArray[0], uiRegN, true);
								if(cArray.Length > 2)
								{
									// Appends what follows the register (after a fixed register's
									// number) as a suffix.
									sb.AppendFormat("{0}", word.Substring(cArray[1] == '1' ? 3 : 2));
								}
								break;

							case 'c':
								if(word == "const16")
								{
									// 16-bit field starting at bit 12, printed in hex without sign
									// extension.
									uint uiconst16 = BitHelper.GetBits(m_uiInstruction, 12, 16);
									sb.AppendFormat("0x{0:X}, ", uiconst16);
								}
								else if(word.StartsWith("const9"))
								{
									// A 'u' in position 6 marks the field as unsigned. A 9-bit
									// field of 0x1FF prints "511, " as const9u and "-1, " as
									// const9.
									if(word.Length > 6 && word[6] == 'u')
									{
										uint uiconst9 = BitHelper.GetBits(m_uiInstruction, 12, 09);
										sb.AppendFormat("{0:D}, ", uiconst9);
									}
									else
									{
										uint uiconst9 = BitHelper.GetBits(m_uiInstruction, 12, 09);
										sb.AppendFormat("{0:D}, ", Sign_ext(uiconst9, 9));
									}

								}
								else if(word.StartsWith("const4"))
								{
									if(word.Length > 6 && word[6] == 'u')
									{
										uint uiconst4 = BitHelper.GetBits(m_uiInstruction, 12, 04);
										sb.AppendFormat("{0:D}, ", uiconst4);
									}
									else
									{
										uint uiconst4 = BitHelper.GetBits(m_uiInstruction, 12, 04);
										sb.AppendFormat("{0:D}, ", Sign_ext(uiconst4, 4));
									}
								}
								else if(word == "const8u")
								{
									// Eight bits from bit 8, always unsigned.
									byte byconst8  = (byte)BitHelper.GetBits(m_uiInstruction, 08, 08);
									sb.AppendFormat("{0:D}, ", byconst8);
								}
								break;

                            case 'p':
                                // "p1" reads 4 bits at 16 and "p2" 4 bits at 23. A bare "p" reads
                                // 5 bits at 23. Any other longer 'p' token appends nothing.
                                if(cArray.Length > 1)
                                {
                                    if (cArray[1] == '1')
                                    {
                                        byte bypos1 = (byte)BitHelper.GetBits(m_uiInstruction, 16, 04);
                                        sb.AppendFormat("{0:D}, ", bypos1);
                                    }
                                    else if (cArray[1] == '2')
                                    {
                                        byte bypos2 = (byte)BitHelper.GetBits(m_uiInstruction, 23, 04);
                                        sb.AppendFormat("{0:D}, ", bypos2);
                                    }
                                }
                                else
                                {
                                    byte bypos = (byte)BitHelper.GetBits(m_uiInstruction, 23, 05);
                                    sb.AppendFormat("{0:D}, ", bypos);
                                }
                                break;

							case 'w':
								// Every token starting with 'w' reads the 5-bit field at 16.
								byte bywidth1 = (byte)BitHelper.GetBits(m_uiInstruction, 16, 05);
								sb.AppendFormat("{0:D}, ", bywidth1);
								break;

							case 'n':
								// Every token starting with 'n' reads only 2 bits at 16.
								byte bywidth2 = (byte)BitHelper.GetBits(m_uiInstruction, 16, 02);
                                sb.AppendFormat("{0:D}, ", bywidth2);
								break;

							case 'a':
								// Every token starting with 'a' reads 2 bits at 6.
								byte byaddr = (byte)BitHelper.GetBits(m_uiInstruction, 06, 02);
								sb.AppendFormat("{0:D}, ", byaddr);
								break;

							case 's':
								if(word == "s")
								{
									byte bysrc = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
                                    sb.AppendFormat("{0:D}, ", bysrc);
								}
								else
								{
									sb.Append(m_stInstructionMode.ToCharArray());
									sb.Append(", ");
								}
								break;

							case 'd':
								// Targets are the address plus twice the displacement, with an int
								// added to the uint address as long. For example, address
								// 0x80000100 and disp8 = -2 print "0xFFFFFFFE -> @ 0x800000FC".
								// Unknown 'd' tokens print nothing.
								if(word == "disp15")
								{
									int idisp15 = Get_disp15(m_uiInstruction);
									sb.AppendFormat("0x{0:X} -> @ 0x{1:X}, ", idisp15, m_uiAddress + 2*idisp15);									
								}
								else if(word == "disp24")
								{
									int idisp24 = Get_disp24(m_uiInstruction);
									sb.AppendFormat("0x{0:X} -> @ 0x{1:X}, ", idisp24, m_uiAddress + 2*idisp24);
								}
								else if(word == "disp24abs")
								{
									// Absolute form: the displacement bits are rearranged by
									// Get_absAddressDisp24 instead of being added to the
									// instruction address.
									int iabsDisp24 = Get_disp24(m_uiInstruction);
									uint uiabsAddr = Get_absAddressDisp24((uint)iabsDisp24);
									sb.AppendFormat("0x{0:X} -> @ 0x{1:X}, ", iabsDisp24, uiabsAddr);
								}
								else if(word == "disp4")
								{
									// disp4 is not sign-extended, so its target is always at or
									// after the address.
									uint uidisp4 =  BitHelper.GetBits(m_uiInstruction, 08, 04);
									sb.AppendFormat("0x{0:X} -> @ 0x{1:X}, ", uidisp4, m_uiAddress + 2 * uidisp4);
								}
								else if(word == "disp8")
								{
									int idisp8 = Get_disp8(m_uiInstruction);
									sb.AppendFormat("0x{0:X} -> @ 0x{1:X}, ", idisp8, m_uiAddress + 2 * idisp8);
								}
								break;

							case 'o':
								// off10 and off16 are rebuilt from split fields and printed as
								// signed decimals.
								if(word == "off10")
								{
									uint uioff10 =  Get_offset10(m_uiInstruction);
									sb.AppendFormat("{0:D}, ", Sign_ext(uioff10, 10));
								}
								else if(word == "off16")
								{
									uint uioff16 =  Get_offset16(m_uiInstruction);
									sb.AppendFormat("{0:D}, ", Sign_ext(uioff16, 16));
								}
								else if(word == "off18")
								{
									uint uioff18 =  Get_offset18(m_uiInstruction);
									// off18 is printed as the absolute address that Abs_addr
									// builds from it, not as an offset.
									sb.AppendFormat("abs 0x{0:X}, ", Abs_addr(uioff18));
								}
								else if(word == "off4_a")
								{
									byte byoff4 =  (byte)BitHelper.GetBits(m_uiInstruction, 08, 04);
									// These tokens append a closing parenthesis after the number,
									// and this branch writes no opening one.
									sb.AppendFormat("{0:D}), ", byoff4);
								}
								else if(word == "off4_b")
								{
									byte byoff4 =  (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
									sb.AppendFormat("{0:D}), ", byoff4);
								}
								break;

							case 'b':
								// "brn_n" combines two fields via Get_brn_n, "bpos3" reads 3 bits
								// at 8, and "bit" reads the single bit 11.
								if(word == "brn_n")
								{
									uint uibrn_n = Get_brn_n(m_uiInstruction);
									sb.AppendFormat("{0:D}, ", uibrn_n);
								}
								else if(word == "bpos3")
								{
                                    byte bybpos = (byte)BitHelper.GetBits(m_uiInstruction, 8, 03);
                                    sb.AppendFormat("{0:D}, ", bybpos);
								}

								if(word == "bit")
								{
									byte bybit = (byte)BitHelper.GetBits(m_uiInstruction, 11, 01);
									sb.AppendFormat("{0:D}, ", bybit);
								}
								break;

							case '[':
								byte byAddrReg = 0;
								// The base register always comes from bits 12..15. "[Ab]" does not
								// start with "[Ab+", so it is printed only once.
								if(word == "[Ab]")
								{
									byAddrReg = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
									PrintRegBaseA(sb, byAddrReg, RegBaseType.none);
								}
								
								if(word.StartsWith("[Ab+"))
								{
									byAddrReg = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
									PrintRegBaseA(sb, byAddrReg, RegBaseType.postIncr);
								}
								else if(word.StartsWith("[+Ab"))
								{
									byAddrReg = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
									PrintRegBaseA(sb, byAddrReg, RegBaseType.preIncr);
								}
								else if(word.StartsWith("[Ab/Ab+"))
								{
									byAddrReg = (byte)BitHelper.GetBits(m_uiInstruction, 12, 04);
									// The tenth character of the token (r, c or i after "+1+") is
									// printed after the plus sign, so tokens of this form must be
									// at least ten characters long.
									PrintRegCombA(sb, byAddrReg, cArray[9]);
								}
								else if(word.StartsWith("[Aa"))
								{
									// "[Aa" reads bits 8..11 and prints the register pair, e.g. 6
									// gives "[A6/A7]".
									byAddrReg = (byte)BitHelper.GetBits(m_uiInstruction, 8, 04);
									PrintRegBaseA(sb, byAddrReg, RegBaseType.combIncr);
								}
								break;

							default:
								sb.Append(m_stInstructionMode.ToCharArray());
								sb.Append(", ");
								break;
						}
					}
				}
				// Every operand but a bracketed address register appends a trailing ", ", and this
				// removes only that comma, so the text ends in a space; after a bracket (or with an
				// empty word list) there is no comma to remove and nothing is removed.
				if(sb[sb.Length-2] == ',')
					sb.Remove(sb.Length-2, 1);
			}
		}

        /// <summary>
        /// Address registers 4, 7, 10, 11 and 14 always print aliases. A3, A12 and A13 depend on
        /// the version property. Every other number, and every D or E register, prints as the
        /// letter and a decimal, e.g. "D3".
        /// </summary>
        private void PrintReg(StringBuilder sb, char cRegType, uint uiRegNum, bool comma)
        {
            if(cRegType == 'A')
            {
                switch(uiRegNum)
                {
					case 3:
						if(bVersionGreaterEqualV3430)
						{
							sb.Append("GP");
						}
						else
                        {
							sb.AppendFormat("{0}{1:D}", cRegType, uiRegNum);
                        }
								break;

					case 4:  //A4	PP	Pointer Product register
						sb.Append("PP");
						break;

					case 7:
						sb.Append("IP");
						break;

					case 10:  //A10	SP	Stack Pointer register
						sb.Append("SP");
						break;

					case 11:  //A11	RA	Return Address
						sb.Append("RA");
						break;

					case 12:
						if(!bVersionGreaterEqualV3430)
						{
							sb.Append("GP");
						}
						else
                        {
							sb.AppendFormat("{0}{1:D}", cRegType, uiRegNum);
                        }
						break;

					case 13:
						if(!bVersionGreaterEqualV3430)
						{
							sb.Append("GPfl");
						}
						else
                        {
							sb.AppendFormat("{0}{1:D}", cRegType, uiRegNum);
                        }
						break;

					case 14:  //A14	FP	Frame Pointer register
						sb.Append("FP");
						break;


					default:
						sb.AppendFormat("{0}{1:D}", cRegType, uiRegNum);
						break;
                }

            }
            else
            {
                sb.AppendFormat("{0}{1:D}", cRegType, uiRegNum);
            }

            if(comma)
            {
				sb.AppendFormat(", ");
            }
        }

        /// <summary>
        /// The pre-increment '+' is written before the register and the post-increment '+' after
        /// it, so the bracket shows where the increment applies.
        /// </summary>
        private void PrintRegBaseA(StringBuilder sb, uint uiRegNum, RegBaseType rbt)
        {
            sb.Append("[");
            if(rbt == Disassembly.RegBaseType.preIncr)
            {
                sb.Append("+");
            }
            PrintReg(sb, 'A', uiRegNum, false);
            if(rbt == Disassembly.RegBaseType.postIncr)
            {
                sb.Append("+");
            }
            else if(rbt == Disassembly.RegBaseType.combIncr)
            {
                sb.Append("/");
                PrintReg(sb, 'A', uiRegNum+1, false);
            }
            sb.Append("]");
        }

        /// <summary>
        /// Prints the register and its successor followed by the given character, e.g. 4 and 'r'
        /// give "[PP/A5+r]".
        /// </summary>
        private void PrintRegCombA(StringBuilder sb, uint uiRegNum, char cSpec)
        {
            sb.Append("[");
            PrintReg(sb, 'A', uiRegNum, false);
			sb.Append("/");
			PrintReg(sb, 'A', uiRegNum+1, false);
            sb.AppendFormat("+{0}]", cSpec);
        }

        /// <summary>
        /// Bits 16..21 become result bits 0..5 and bits 28..31 become bits 6..9. The caller
        /// sign-extends from bit 9.
        /// </summary>
        private uint Get_offset10(uint uiInstruction)
        {
            uint uioff10		= 0;
            uint uioff10Low		= BitHelper.GetBits(uiInstruction, 16, 06);
            uint uioff10High    = BitHelper.GetBits(uiInstruction, 28, 04);

            BitHelper.SetBits(ref uioff10, 00, 06, uioff10Low);
            BitHelper.SetBits(ref uioff10, 06, 04, uioff10High);
            return uioff10;
        }

		/// <summary>
		/// Four fields are packed in this order: bits 16..21 to 0..5, 28..31 to 6..9, 22..25 to
		/// 10..13 and 12..15 to 14..17. The result is unsigned and is passed to Abs_addr.
		/// </summary>
		private uint Get_offset18(uint uiInstruction)
		{
			uint uioff18		= 0;
			uint uioff18bit17	= BitHelper.GetBits(uiInstruction, 12, 04);
			uint uioff18Low		= BitHelper.GetBits(uiInstruction, 16, 06);
			uint uioff18bit13   = BitHelper.GetBits(uiInstruction, 22, 04);
			uint uioff18High    = BitHelper.GetBits(uiInstruction, 28, 04);
			
			BitHelper.SetBits(ref uioff18, 14, 04, uioff18bit17);
			BitHelper.SetBits(ref uioff18, 00, 06, uioff18Low);
			BitHelper.SetBits(ref uioff18, 10, 04, uioff18bit13);
			BitHelper.SetBits(ref uioff18, 06, 04, uioff18High);
			return uioff18;
		}

        /// <summary>
        /// Bits 16..21 become 0..5, 28..31 become 6..9 and 22..27 become 10..15. The caller
        /// sign-extends from bit 15.
        /// </summary>
        private uint Get_offset16(uint uiInstruction)
        {
            uint uioff16		= 0;
			uint uioff16Low		= BitHelper.GetBits(uiInstruction, 22, 06);
			uint uioff16High    = BitHelper.GetBits(uiInstruction, 28, 04);
			uint uioff16bit16to21 = BitHelper.GetBits(uiInstruction, 16, 06);
            BitHelper.SetBits(ref uioff16, 00, 06, uioff16bit16to21);
            BitHelper.SetBits(ref uioff16, 10, 06, uioff16Low);
            BitHelper.SetBits(ref uioff16, 06, 04, uioff16High);
            return uioff16;
        }
		
		/// <summary>
		/// nBitNrStart is the field width; its top bit is copied into every bit above. For example,
		/// Sign_ext(0x1FF, 9) sets bits 9..31 and returns -1, while 0x0FF returns 255.
		/// </summary>
		private int Sign_ext(uint uiValue, int nBitNrStart)
		{
			if(BitHelper.GetBit(uiValue, (nBitNrStart-1)) == 1)
			{
				BitHelper.SetBits(ref uiValue, nBitNrStart, (32-nBitNrStart), 0xFFFFFFFF);
			}

			return (int)uiValue;
		}

		/// <summary>
		/// Bits 14..17 move to the top four bits and bits 14..27 are cleared. For example, 0x3C005
		/// becomes 0xF0000005.
		/// </summary>
		private uint Abs_addr(uint uiValue)
		{
			uint uiNew  = uiValue;
			BitHelper.SetBits(ref uiNew, 14, 14, 0);
			BitHelper.SetBits(ref uiNew, 28, 04, BitHelper.GetBits(uiValue, 14, 04));

			return uiNew;
		}

		/// <summary>
		/// Bits 8..15, sign-extended from bit 15, so a field of 0xFF gives -1.
		/// </summary>
		private int Get_disp8(uint uiInstruction)
		{
			uint uidisp8		= BitHelper.GetBits(uiInstruction, 08, 08);

			if(BitHelper.GetBit(uiInstruction, 15) == 1)
			{
				BitHelper.SetBits(ref uidisp8, 8, 24, 0xFFFFFFFF);
			}
			return (int)uidisp8;
		}
		
		/// <summary>
		/// Bits 16..30, sign-extended from bit 30, so 0x7FFF gives -1 and a target two bytes back.
		/// </summary>
		private int Get_disp15(uint uiInstruction)
		{
			uint uidisp15		= BitHelper.GetBits(uiInstruction, 16, 15);

			if(BitHelper.GetBit(uiInstruction, 30) == 1)
			{
				BitHelper.SetBits(ref uidisp15, 15, 17, 0xFFFFFFFF);
			}
			return (int)uidisp15;
		}

		/// <summary>
		/// Bits 16..31 form the low 16 bits and bits 8..15 the next 8. Instruction bit 15 lands in
		/// result bit 23 and is extended upward, so an upper byte of 0x80 with a zero low half
		/// gives -8388608.
		/// </summary>
		private int Get_disp24(uint uiInstruction)
		{
			uint uidisp24		= 0;
			uint uidispHigh16   = BitHelper.GetBits(uiInstruction, 16, 16);
			uint uidispLow8     = BitHelper.GetBits(uiInstruction, 08, 08);
			
			BitHelper.SetBits(ref uidisp24, 00, 16, uidispHigh16);
			BitHelper.SetBits(ref uidisp24, 16, 08, uidispLow8);

			if(BitHelper.GetBit(uiInstruction, 15) == 1)
			{
				BitHelper.SetBits(ref uidisp24, 24, 08, 0xFFFFFFFF);
			}
         
			return (int)uidisp24;
		}

		/// <summary>
		/// Bits 20..23 go to the top four bits and bits 0..19 move up by one. For example, 0xF00001
		/// becomes 0xF0000002.
		/// </summary>
		private uint Get_absAddressDisp24(uint uiDisp24)
		{
			uint	uiAdHigh4   =  BitHelper.GetBits(uiDisp24, 20, 04);
			uint	uiAdLow20   =  BitHelper.GetBits(uiDisp24, 00, 20);
			uint	uiabsAddr   = 0;
			BitHelper.SetBits(ref uiabsAddr, 28, 4, uiAdHigh4);
			BitHelper.SetBits(ref uiabsAddr, 1, 20, uiAdLow20);

			return uiabsAddr;
		}

		/// <summary>
		/// Bits 12..15 form bits 0..3 and bit 7 becomes bit 4, so 0xA with bit 7 set gives 26.
		/// </summary>
		private uint Get_brn_n(uint uiInstruction)
		{
			uint brn_np5_p0 = BitHelper.GetBits(uiInstruction, 12, 4);	//bit12..15
			uint brn_np0	= BitHelper.GetBits(uiInstruction, 7, 1);	//bit 7
			uint brn_n		= 0;

			BitHelper.SetBits(ref brn_n, 0, 4, brn_np5_p0);
			BitHelper.SetBits(ref brn_n, 4, 4, brn_np0);

			return brn_n; 
		}

        static private System.Version s_v3430 = new System.Version( 3, 4, 3, 0 );
        #endregion Public methods
    }
	#endregion Disassembly
}
