/*
 * Emits machine code for a single operator applied to registers. It picks an encoding from the
 * operator and the TypeClass, then appends each word through AppendPPCInstruction, or through
 * AppendVLE16Instruction and AppendVLE32Instruction when VLE is set. Real types go to
 * CodeAPUFloatOperator when an APU is present. Strings, 64-bit comparisons, SEL and string MIN/MAX
 * are handed to FrontEnd. Composite operators (MOD, ROR, the atomic operators and the 64-bit
 * bitwise forms) call CodeOperator recursively and take scratch registers from AllocateRegister,
 * returning them with FreeRegister before they exit. RegDest is passed by ref because some paths
 * replace it with a newly allocated register.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CodePPC
{
	public partial class PPC : IRiscBackEnd12
	{
		#region CodeOperator

		/// <summary>
		/// Words are built field by field with InsertBits(word, value, start, width). The 6-bit
		/// primary opcode sits at start 0, registers sit at starts 6, 11 and 16, and an extended
		/// opcode sits at 21 or 22. Reg2 may be null for NOT, whose paths read only Reg1 and
		/// PartnerReg.
		/// </summary>
		public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			// Accumulates the fields of the word being built. Paths that emit a second word
			// restart from InsertBits(0, ...) so that no field of the previous word carries over.
			uint nOpCode = 0;
			// Set for NE, GE and LE. These are built as the complement of the EQ, LT and GT result
			// bit respectively.
			bool bPopCmp = false;
			
			// The barrier is emitted only when bVersionGreaterEqualV351600 is set; otherwise
			// nothing is emitted and the call still returns normally.
			if (op == Operator.__MemoryBarrier)
			{
				if (bVersionGreaterEqualV351600)
					CodeMemoryBarrier();
				return;
			}

			// No code is emitted for this operator; the assertion reports it and the method
			// returns.
			if (op == Operator.__GETLTICK) 
			{
				Assert(false, "__GetLTick not supported");
				return;
			}

            // This test runs before the operator switch, so when an APU is present every REAL or
            // LREAL operation bypasses the FPU encodings below.
            if (Adapter.IsReal(tc) && this.AnyAPU)
            {
                CodeAPUFloatOperator(op, tc, Reg1, Reg2, ref RegDest);
                return;
            }
            // VLE mode has no FPU encodings here, so a real type reaching this point in VLE mode
            // is flagged by the assertion.
            if (this.VLE)
            {
                Assert(!Adapter.IsReal(tc), "FPU not supported");
            }
            
            // Every path in this switch, including the nested switches, ends in return, which is
            // what lets each case block end without a break.
            switch(op)
			{		
				case Operator.ADD:
				case Operator.__ADD:
				case Operator.MUL:
				case Operator.__MUL:
				{
					// ADD and MUL share one path. The operator chooses only the extended opcode
					// and, for reals, the field that receives the second source.
					switch(tc)
					{
						case TypeClass.REAL:
						case TypeClass.LREAL:
						{
							Assert(this.FPUAny, "No FPU");
							// REAL uses primary opcode 59 and LREAL uses 63. LREAL additionally
							// asserts FPU64.
							if (tc == TypeClass.REAL)
								nOpCode = InsertBits(nOpCode, 59, 0, 6);		//must be FPU class instruction based
							else 
							{
								Assert(FPU64, "No 64 bit FPU");
								nOpCode = InsertBits(nOpCode, 63, 0, 6);		//must be FPU class instruction based
							}
							if (op == Operator.MUL || op == Operator.__MUL) 
							{
								// The value 25 written into the 10-bit field at 21 lands in its
								// low five bits (start 26). Reg2 then fills bits 21 to 25, whereas
								// ADD places Reg2 at start 16.
								nOpCode = InsertBits(nOpCode, 25, 21, 10);
								nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
								nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
								nOpCode = InsertBits(nOpCode, Reg2.Num, 21, 5);
							}
							else 
							{
								nOpCode = InsertBits(nOpCode, 21, 21, 10);
								nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
								nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
								nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							}
							AppendPPCInstruction(nOpCode);
							return;
						}

						// These 64-bit types are held in a register plus its PartnerReg. Only ADD
						// is encoded here; MUL reaches the assertion.
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
						case TypeClass.LDATE:
						case TypeClass.LDT:
                        case TypeClass.LTOD:
						{
							if (op == Operator.ADD || op == Operator.__ADD)
							{
								// Two words are emitted: the primary registers with extended
								// opcode 10, then the PartnerReg registers with extended opcode
								// 138. They are emitted back to back in that order, primary half
								// first.
								nOpCode = InsertBits(nOpCode, 31, 0, 6);
								nOpCode = InsertBits(nOpCode, 10, 22, 9);
								nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
								nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
								nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
								AppendPPCInstruction(nOpCode);
								nOpCode = InsertBits(0, 31, 0, 6);
								nOpCode = InsertBits(nOpCode, 138, 22, 9);
								nOpCode = InsertBits(nOpCode, RegDest.PartnerReg.Num, 6, 5);
								nOpCode = InsertBits(nOpCode, Reg1.PartnerReg.Num, 11, 5);
								nOpCode = InsertBits(nOpCode, Reg2.PartnerReg.Num, 16, 5);
								AppendPPCInstruction(nOpCode);
								return;
							}
							Assert(false, "Operator not defined");
							return;
						}
						
						default:
						{
                            // The VLE 16-bit form has only two register fields, with the
                            // destination doubling as a source, so it is used only when RegDest
                            // equals a source. Because ADD and MUL are commutative, either source
                            // may coincide. For example, if RegDest is Reg2, regReg becomes Reg1
                            // and the result is RegDest combined with Reg1.
                            if (VLE == true)
                            {
                                if (Reg1 == RegDest || Reg2 == RegDest)
                                {
                                    IRegister regDest = RegDest;
                                    IRegister regReg = Reg2;
                                    if (Reg2 == RegDest)
                                        regReg = Reg1;
                                    ushort nOpCode2 = 0;
                                    if (op == Operator.MUL || op == Operator.__MUL)
                                        nOpCode2 = InsertBitsShort(nOpCode2, 5, 0, 8);
                                    else
                                        nOpCode2 = InsertBitsShort(nOpCode2, 4, 0, 8);
                                    // The 8-bit opcode occupies bits 0 to 7 of the halfword, the
                                    // other source sits at 8 and the destination at 12.
                                    // GetVLERegNum supplies the 4-bit register numbers.
                                    nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regReg.Num), 8, 4);
                                    nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regDest.Num), 12, 4);
                                    AppendVLE16Instruction(nOpCode2);
                                    return;
                                }
                            }
							// Fallback 32-bit form, also used in VLE mode when RegDest matches
							// neither source. It takes a 9-bit extended opcode at 22: 235 for MUL,
							// 266 for ADD.
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							if (op == Operator.MUL || op == Operator.__MUL)
							{
                                nOpCode = InsertBits(nOpCode, 235, 22, 9);
							}
							else
							{
								nOpCode = InsertBits(nOpCode, 266, 22, 9);
							}
                            nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
                            nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
                            nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							AppendPPCInstruction(nOpCode);
							return;
						}
					}
				}

				case Operator.SUB:
				case Operator.__SUB:
				{
					switch(tc)
					{
						case TypeClass.REAL:
						case TypeClass.LREAL:
						{
							Assert(this.FPUAny, "No FPU");
							if (tc == TypeClass.REAL)
								nOpCode = InsertBits(nOpCode, 59, 0, 6);		//must be FPU class instruction based
							else 
							{
								Assert(FPU64, "No 64 bit FPU");
								nOpCode = InsertBits(nOpCode, 63, 0, 6);		//must be FPU class instruction based
							}
							nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							// Real subtraction places extended opcode 20 directly in the 5-bit
							// field at 26, with the same register layout as ADD.
							nOpCode = InsertBits(nOpCode, 20, 26, 5);
							AppendPPCInstruction(nOpCode);
							return;
						}

						default:
						{
							// Subtraction is not commutative, so the VLE short form is taken only
							// when Reg1, the minuend, is also the destination; a match on Reg2
							// uses the 32-bit form.
							if (VLE == true)
							{
								if (Reg1 == RegDest)
								{
									ushort nOpCode2 = 0;
									nOpCode2 = InsertBitsShort(nOpCode2, 6, 0, 8);
									nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(Reg2.Num), 8, 4);
									nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(RegDest.Num), 12, 4);
									AppendVLE16Instruction(nOpCode2);
									return;
								}
							}
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
							// Reg2 goes in the field at 11 and Reg1 in the field at 16, the
							// reverse of ADD's layout. With extended opcode 40, this order makes
							// the result Reg1 minus Reg2.
							nOpCode = InsertBits(nOpCode, Reg2.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 40, 22, 9);
							AppendPPCInstruction(nOpCode);
							return;
						}
					}
				}
				
				case Operator.DIV:
				case Operator.__DIV:
				{
					switch(tc)
					{
						case TypeClass.REAL:
						case TypeClass.LREAL:
						{
							Assert(this.FPUAny, "No FPU");
							// Real division is only encoded when m_bFDIVExternal is clear. When it
							// is set, the assertion reports that the division has to be resolved
							// elsewhere.
							Assert(!m_bFDIVExternal, "Division must be resolved external!");
							if (tc == TypeClass.REAL)
								nOpCode = InsertBits(nOpCode, 59, 0, 6);		//must be FPU class instruction based
							else 
							{
								Assert(FPU64, "No 64 bit FPU");
								nOpCode = InsertBits(nOpCode, 63, 0, 6);		//must be FPU class instruction based
							}
							nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 18, 26, 5);
							AppendPPCInstruction(nOpCode);
							return;
						}
							
						default:
						{
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							// Adapter.IsSigned selects the extended opcode: 491 for signed types,
							// 459 for unsigned ones. Register layout is the same as ADD.
							if (Adapter.IsSigned(tc))
								nOpCode = InsertBits(nOpCode, 491, 22, 9);
							else
								nOpCode = InsertBits(nOpCode, 459, 22, 9);
							AppendPPCInstruction(nOpCode);
							return;
						}
					}
				}

				// Computes the remainder as Reg1 - (Reg1 / Reg2) * Reg2 through recursive DIV, MUL
				// and SUB. For example, 17 MOD 5 gives quotient 3, product 15 and remainder 2.
				// When the test on Reg2 jumps to strZeroLabel, RegDest receives Reg2 instead.
				case Operator.MOD:
				{
					// Holds first the quotient and then the product, which overwrites it in place.
					// It is freed only after both labels are defined.
					IRegister regQuotient = AllocateRegister(tc);
					if (VLE == false)
					{
						// Outside VLE mode an extra word with primary opcode 11 and Reg2 in the
						// field at 11 is emitted ahead of the jump on Reg2.
						nOpCode = InsertBits(nOpCode, 11, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 11, 5);
						AppendPPCInstruction(nOpCode);
					}
					string strZeroLabel = this.Adapter.MakeUniqueLabel("__MODZERO_LABEL_");
					CodeJump(Reg2, strZeroLabel, true);
					CodeOperator(Operator.DIV, tc, Reg1, Reg2, ref regQuotient);
					// Because regQuotient is both a source and the destination, this MUL takes the
					// 16-bit form in VLE mode.
					CodeOperator(Operator.MUL, tc, regQuotient, Reg2, ref regQuotient);
					CodeOperator(Operator.SUB, tc, Reg1, regQuotient, ref RegDest);
					string strEndLabel = this.Adapter.MakeUniqueLabel("__MOD_LABEL_END");
					// Jumps over the zero path so the computed remainder in RegDest is not
					// overwritten by Reg2.
					CodeJump(strEndLabel);
					DefineLabel(strZeroLabel);
					CodeMove(Reg2, RegDest);
					DefineLabel(strEndLabel);
					FreeRegister(regQuotient);
					return;
				}

				case Operator.SHL:
				{
					if (VLE == true)
					{
						// The VLE short shift needs Reg1 as the destination. Otherwise a 32-bit
						// word is emitted even in VLE mode.
						if (Reg1 == RegDest)
						{
							ushort nOpCode2 = 0;
							nOpCode2 = InsertBitsShort(nOpCode2, 66, 0, 8);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(Reg2.Num), 8, 4);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(RegDest.Num), 12, 4);
							AppendVLE16Instruction(nOpCode2);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							// Logical and shift words use a different layout from arithmetic ones:
							// source Reg1 at 6, destination at 11 and the count or second source
							// at 16.
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 24, 21, 10);
							AppendPPCInstruction(nOpCode);
						}
					}
					else
					{
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 24, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					// After a left shift, INT and SINT results are sign-extended by CodeSignExtend
					// so the bits above the type width again follow its sign bit. Other types are
					// left as shifted.
					if (tc == TypeClass.INT || tc == TypeClass.SINT)
					{
							CodeSignExtend(RegDest, tc);
					}
					return;
				}

				case Operator.SHR:
				{
					// Signedness chooses the opcode: 792 (short form 65) for signed types and 536
					// (short form 64) for unsigned ones. The VLE short form again requires Reg1 to
					// equal RegDest.
					if (Adapter.IsSigned(tc)) 
					{
						if (VLE == true)
						{
							if (Reg1 == RegDest)
							{
								ushort nOpCode2 = 0;
								nOpCode2 = InsertBitsShort(nOpCode2, 65, 0, 8);
								nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(Reg2.Num), 8, 4);
								nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(RegDest.Num), 12, 4);
								AppendVLE16Instruction(nOpCode2);
								return;
							}
						}
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
                        nOpCode = InsertBits(nOpCode, 792, 21, 10);
						AppendPPCInstruction(nOpCode);
						return;
					}

					if (VLE == true)
					{
						if (Reg1 == RegDest)
						{
							ushort nOpCode2 = 0;
							nOpCode2 = InsertBitsShort(nOpCode2, 64, 0, 8);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(Reg2.Num), 8, 4);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(RegDest.Num), 12, 4);
							AppendVLE16Instruction(nOpCode2);
							return;
						}
					}
					nOpCode = InsertBits(nOpCode, 31, 0, 6);
					nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
					nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
					nOpCode = InsertBits(nOpCode, 536, 21, 10);
					AppendPPCInstruction(nOpCode);
					return;
				}
				case Operator.AND:
				case Operator.__AND:
				{
					if (VLE == true)
					{
						// Same commutative rule as ADD: either source may coincide with RegDest,
						// and the other one becomes the 16-bit form's source.
						if (Reg1 == RegDest || Reg2 == RegDest)
						{
							IRegister regDest = RegDest;
							IRegister regReg = Reg2;
							if (Reg2 == RegDest)
								regReg = Reg1;
							ushort nOpCode2 = 0;
							nOpCode2 = InsertBitsShort(nOpCode2, 70, 0, 8);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regReg.Num), 8, 4);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regDest.Num), 12, 4);
							AppendVLE16Instruction(nOpCode2);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 28, 21, 10);
							AppendPPCInstruction(nOpCode);
						}
					}
					else
					{
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 28, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					// For 64-bit integers the same operator is repeated on the PartnerReg halves
					// as DWORD. partnerReg is passed by ref and written back so that a replacement
					// register would reach RegDest.PartnerReg.
					if (Adapter.IsLInteger(tc))
					{
						IRegister partnerReg = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref partnerReg);
						RegDest.PartnerReg = partnerReg;
					}
					return;
				}
				
				case Operator.__OR:
				case Operator.OR:
				{
					// Identical structure to AND, with short opcode 68 and extended opcode 444 in
					// place of 70 and 28.
					if (VLE == true)
					{
						if (Reg1 == RegDest || Reg2 == RegDest)
						{
							IRegister regDest = RegDest;
							IRegister regReg = Reg2;
							if (Reg2 == RegDest)
								regReg = Reg1;
							ushort nOpCode2 = 0;
							nOpCode2 = InsertBitsShort(nOpCode2, 68, 0, 8);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regReg.Num), 8, 4);
							nOpCode2 = InsertBitsShort(nOpCode2, GetVLERegNum(regDest.Num), 12, 4);
							AppendVLE16Instruction(nOpCode2);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 444, 21, 10);
							AppendPPCInstruction(nOpCode);
						}
					}
					else
					{
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 444, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					if (Adapter.IsLInteger(tc))
					{
						IRegister partnerReg = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref partnerReg);
						RegDest.PartnerReg = partnerReg;
					}
					return;
				}
				
				case Operator.__XOR:
				case Operator.XOR:
				{
					// XOR has no short form here, so the 32-bit word is used in both modes before
					// the PartnerReg half is handled.
					nOpCode = InsertBits(nOpCode, 31, 0, 6);
					nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
					nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
					nOpCode = InsertBits(nOpCode, 316, 21, 10);
					AppendPPCInstruction(nOpCode);
					if (Adapter.IsLInteger(tc))
					{
						IRegister partnerReg = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref partnerReg);
						RegDest.PartnerReg = partnerReg;
					}
					return;
				}

				case Operator.NOT:
				{
					// The PartnerReg half is done first, recursively as DWORD with a null second
					// operand.
					if (Adapter.IsLInteger(tc))
					{
						IRegister partnerReg = RegDest.PartnerReg;
						CodeOperator(op, TypeClass.DWORD, Reg1.PartnerReg, null, ref partnerReg);
						RegDest.PartnerReg = partnerReg;
					}
					// The immediate matches the type width: 1 for BOOL and BIT, 0xFF for 8-bit and
					// 0xFFFF for 16-bit types. Only those bits flip, for example BYTE 0x0F becomes
					// 0xF0.
					if (tc == TypeClass.BOOL || tc == TypeClass.BIT)
					{
						if (VLE == true)
						{
							nOpCode = InsertBits(nOpCode, 6, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							// The VLE 32-bit immediate form holds a 4-bit sub-opcode at 16 and an
							// 8-bit immediate at 24, in place of the 16-bit immediate used outside
							// VLE mode.
							nOpCode = InsertBits(nOpCode, 14, 16, 4);
							nOpCode = InsertBits(nOpCode, 1, 24, 8);
							AppendVLE32Instruction(nOpCode);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 26, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 1, 16, 16);
							AppendPPCInstruction(nOpCode);
						}
					}
					else if (tc == TypeClass.BYTE || tc == TypeClass.SINT || tc == TypeClass.USINT)
					{
						if (VLE == true)
						{
							nOpCode = InsertBits(nOpCode, 6, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 14, 16, 4);
							nOpCode = InsertBits(nOpCode, 0xFF, 24, 8);
							AppendVLE32Instruction(nOpCode);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 26, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 0xFF, 16, 16);
							AppendPPCInstruction(nOpCode);
						}
					}
					else if (tc == TypeClass.WORD || tc == TypeClass.INT || tc == TypeClass.UINT)
					{
						if (VLE == true)
						{
							// VLE mode has no 0xFFFF immediate here, so a full-word form with Reg1
							// in both source fields (extended opcode 476) is used. CodeZeroExtend
							// then clears the upper bits that the full-word operation set.
							nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 476, 21, 10);
							AppendPPCInstruction(nOpCode);
							CodeZeroExtend(RegDest, tc);
						}
						else
						{
							nOpCode = InsertBits(nOpCode, 26, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 0xFFFF, 16, 16);
							AppendPPCInstruction(nOpCode);
						}
					}
					else
					{
						// Types of 32 bits or more use the full-width form with Reg1 in both
						// source fields, with no masking afterwards.
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 476, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					return;
				}
				
				case Operator.__LT:
				case Operator.LT:
				case Operator.__GT:
				case Operator.GT:
				case Operator.__EQ:
				case Operator.EQ:
				case Operator.__LE:
				case Operator.LE:
				case Operator.__GE:
				case Operator.GE:
				case Operator.__NE:
				case Operator.NE:
				{
                    // Each of these three is built as the negation of another: NE of EQ, GE of LT,
                    // LE of GT. The extra complement step further down produces the negation.
                    if (op == Operator.NE || op == Operator.GE || op == Operator.LE ||
                        op == Operator.__NE || op == Operator.__GE || op == Operator.__LE)
                    {
						bPopCmp = true;
                    }

                    // The final rotate uses nRegMask to choose the condition bit that ends up in
                    // bit 0: 1 for LT and GE, 2 for GT and LE, 3 for EQ and NE.
                    uint nRegMask = 1;
					switch(op)
					{
						case Operator.__GT:
						case Operator.GT:
						case Operator.__LE:
						case Operator.LE:
						{
							nRegMask = 2;
							break;
						}
						case Operator.__EQ:
						case Operator.EQ:
						case Operator.__NE:
						case Operator.NE:
						{
							nRegMask = 3;
							break;
						}
					}
					// String and 64-bit integer comparisons are delegated before any word is
					// emitted, so the bit extraction below never runs for them.
					if (Adapter.IsString(tc))
					{
						FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
						return;
					}
					else if (Adapter.IsLInteger(tc))
					{
						FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
						return;
					}
					else
					{
						if (VLE == true)
						{
							// Short compare: opcode 12 for signed types and 13 for unsigned ones,
							// with Reg2 at 8 and Reg1 at 12.
							ushort uOpCode = 0;
							if (Adapter.IsSigned(tc))
								uOpCode = InsertBitsShort(uOpCode, 12, 0, 8);
							else
								uOpCode = InsertBitsShort(uOpCode, 13, 0, 8);
							uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg2.Num), 8, 4);
							uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg1.Num), 12, 4);
							AppendVLE16Instruction(uOpCode);
						}
						else
						{
							// Real compares use primary opcode 63. RegDest is freed and replaced
							// by a BOOL register because the flag result must land in an integer
							// register, and the caller receives the new register through ref.
							if (Adapter.IsReal(tc))
							{
								nOpCode = InsertBits(nOpCode, 63, 0, 6);
                                FreeRegister(RegDest);
                                RegDest = AllocateRegister(TypeClass.BOOL);
							}
							else
								nOpCode = InsertBits(nOpCode, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							// Unsigned compares set extended value 0x20; signed compares leave the
							// extended field at 0.
							if (!Adapter.IsSigned(tc))
								nOpCode = InsertBits(nOpCode, 0x20, 21, 10);
							AppendPPCInstruction(nOpCode);
						}
					
						// Copies the condition result into RegDest with extended opcode 19. This
						// 32-bit word is emitted in VLE mode as well.
						nOpCode = InsertBits(0, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, 19, 21, 10);
						AppendPPCInstruction(nOpCode);

						// The complement uses the same encoding as the full-width NOT, with
						// RegDest in all three fields. For NE, this turns a set EQ bit into a
						// cleared one.
						if (bPopCmp)
						{
							nOpCode = InsertBits(0, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, RegDest.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 476, 21, 10);
							AppendPPCInstruction(nOpCode);
						}
					}

					// Rotates RegDest left by nRegMask and keeps only bit 31, since the mask begin
					// and end fields are both 31, so RegDest ends as 0 or 1. For example, GT
					// rotates by 2. VLE mode uses primary opcode 29 with bit 31 set; otherwise
					// primary opcode 21 is used.
					if (VLE == true)
					{
						nOpCode = InsertBits(0, 29, 0, 6);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, nRegMask, 16, 5);
						nOpCode = InsertBits(nOpCode, 31, 21, 5);
						nOpCode = InsertBits(nOpCode, 31, 26, 5);
						nOpCode = InsertBits(nOpCode, 1, 31, 1);
						AppendVLE32Instruction(nOpCode);
						return;
					}
					else
					{
						nOpCode = InsertBits(0, 21, 0, 6);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, nRegMask, 16, 5);
						nOpCode = InsertBits(nOpCode, 31, 21, 5);
						nOpCode = InsertBits(nOpCode, 31, 26, 5);
						AppendPPCInstruction(nOpCode);
						return;
					}
				}

				case Operator.TRUNC:
				{
					// With an APU, TRUNC is always routed as LREAL regardless of tc.
					if (this.AnyAPU)
					{
						CodeAPUFloatOperator(op, TypeClass.LREAL, Reg1, Reg2, ref RegDest);
						return;
					}
					Assert(this.FPUAny, "No FPU");
					// Converts Reg1 in place. Reg1 is used both as the target at 6 and as the
					// source at 16, with extended opcode 15.
					nOpCode = InsertBits(nOpCode, 63, 0, 6);
					nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
					nOpCode = InsertBits(nOpCode, 15, 21, 10);
					AppendPPCInstruction(nOpCode);
					// The value is moved from the floating-point register to RegDest through the
					// stack. Between the push and the pop, m_nStackPtrCurrent is lowered by 4
					// bytes, which shifts the slot the pop reads from.
					CodePush(Reg1);
					m_nStackPtrCurrent = m_nStackPtrCurrent - 4;
					CodePop(RegDest);
					return;
				}

				case Operator.SQRT:
				{
					Assert(false, "Operator SQRT needs external function call");
					return;
				}

				case Operator.__COMPARE_AND_SWAP:
				{
					Assert(this.bVersionGreaterEqualV351600, "Operator __COMPARE_AND_SWAP needs external function call");
					Assert(tc == TypeClass.DWORD, "DWORD type expected for operator __COMPARE_AND_SWAP");
					// RegDest carries the value to be stored and is then overwritten with the 0 or
					// 1 result, so it must differ from the address in Reg1 and the expected value
					// in Reg2.
					Assert(Reg1 != RegDest && Reg2 != RegDest, "Invalid register usage");

					string strNE = this.Adapter.MakeUniqueLabel("CAS_NE");
					string strEQ = this.Adapter.MakeUniqueLabel("CAS_EQ");
					IRegister regTemp = AllocateRegister(TypeClass.DWORD);
					IRegister regZero = AllocateRegister(tc);

					// regZero serves as a zero index register, so both the reserved load and the
					// conditional store address Reg1 plus 0.
					CodeLoadConstant(0, tc, regZero);

					CodeMemoryBarrier();

					string strLoadWord = this.Adapter.MakeUniqueLabel("CAS_LOAD_WORD");
					DefineLabel(strLoadWord);
					// Retry loop: a reserved load into regTemp; a mismatch with Reg2 jumps to
					// strNE; otherwise RegDest is stored conditionally, and an NE outcome restarts
					// from the reserved load.
					CodeLoadWordAndReserve(Reg1, regZero, regTemp);
					CodeJump(Operator.NE, TypeClass.DWORD, Reg2, regTemp, strNE);
					CodeStoreWordConditional(Reg1, regZero, RegDest);
					CodeJump(Operator.NE, strLoadWord);

					// Only the success path gets the second barrier and loads 1. The mismatch path
					// jumps straight to strNE, loads 0 and skips that barrier.
					CodeMemoryBarrier();
					CodeLoadConstant(1, TypeClass.DWORD, RegDest);
					CodeJump(strEQ);

					DefineLabel(strNE);
					CodeLoadConstant(0, TypeClass.DWORD, RegDest);
					DefineLabel(strEQ);
					FreeRegister(regTemp);
					FreeRegister(regZero);
					return;
				}

				case Operator.__TEST_AND_SET:
				{
					IRegister regTemp = this.AllocateRegister(TypeClass.DWORD);
					IRegister regTemp2 = this.AllocateRegister(TypeClass.DWORD);

					if (this.bVersionGreaterEqualV351600)
						this.CodeMemoryBarrier();

					string strLabelName1 = this.Adapter.MakeUniqueLabel("Test__and__set_0");
					this.DefineLabel(strLabelName1);

					// Reserved load of the word at Reg1 into regTemp (extended opcode 20).
					// regTemp2 starts as a copy of the loaded value.
					nOpCode = InsertBits(nOpCode, 31, 0, 6);
					nOpCode = InsertBits(nOpCode, 20, 21, 10);
					nOpCode = InsertBits(nOpCode, (uint)regTemp.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, (uint)Reg1.Num, 16, 5);
					this.AppendPPCInstruction(nOpCode);
					CodeMove(regTemp, regTemp2);
					string strLabelName2 = this.Adapter.MakeUniqueLabel("Test__and__set_1");
					// The jump on regTemp to strLabelName2 skips loading 1 into regTemp2, so
					// regTemp2 holds either the old value or 1 when it is stored.
					CodeJump(regTemp, strLabelName2, false);
					CodeLoadConstant(1, regTemp2, false, 0);
					DefineLabel(strLabelName2);
					// Conditional store of regTemp2 to Reg1 (extended opcode 150 with bit 31 set).
					// The NE jump repeats the whole load-and-store sequence from strLabelName1.
					nOpCode = InsertBits(0, 31, 0, 6);
					nOpCode = InsertBits(nOpCode, 150, 21, 10);
					nOpCode = InsertBits(nOpCode, 1, 31, 1);
					nOpCode = InsertBits(nOpCode, (uint)regTemp2.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, (uint)Reg1.Num, 16, 5);
					this.AppendPPCInstruction(nOpCode);
					this.CodeJump(Operator.NE, strLabelName1);

					if (this.bVersionGreaterEqualV351600)
						this.CodeMemoryBarrier();

					// Same tail as the comparison path: copy the condition, complement it, then
					// extract the bit with mask 3 into regTemp2.
					nOpCode = InsertBits(0, 31, 0, 6); 
					nOpCode = InsertBits(nOpCode, (uint)regTemp2.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, 19, 21, 10);
					this.AppendPPCInstruction(nOpCode); 
					nOpCode = InsertBits(0, 31, 0, 6);
					nOpCode = InsertBits(nOpCode, (uint)regTemp2.Num, 6, 5);
					nOpCode = InsertBits(nOpCode, (uint)regTemp2.Num, 11, 5);
					nOpCode = InsertBits(nOpCode, (uint)regTemp2.Num, 16, 5);
					nOpCode = InsertBits(nOpCode, 476, 21, 10);
					this.AppendPPCInstruction(nOpCode);

                    if (VLE == true)
                    {
						nOpCode = InsertBits(0, 29, 0, 6);
						nOpCode = InsertBits(nOpCode, regTemp2.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, regTemp2.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, 3, 16, 5);
						nOpCode = InsertBits(nOpCode, 31, 21, 5);
						nOpCode = InsertBits(nOpCode, 31, 26, 5);
						nOpCode = InsertBits(nOpCode, 1, 31, 1);
                    	AppendVLE32Instruction(nOpCode);
                    }
                    else
                    {
						nOpCode = InsertBits(0, 21, 0, 6); 
						nOpCode = InsertBits(nOpCode, regTemp2.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, regTemp2.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, 3, 16, 5);
						nOpCode = InsertBits(nOpCode, 31, 21, 5); 
						nOpCode = InsertBits(nOpCode, 31, 26, 5);
	                    AppendPPCInstruction(nOpCode);
                    }
	                // The result is regTemp OR regTemp2, computed through a recursive DWORD OR
	                // into RegDest.
	                CodeOperator(Operator.OR, TypeClass.DWORD, regTemp, regTemp2, ref RegDest);

					FreeRegister(regTemp2);
					FreeRegister(regTemp);

					return;
				}
				
				// Atomically adds Reg2 to the DINT at address Reg1 and returns the previous value
				// in RegDest. For example, memory 5 and Reg2 3 leave 8 in memory and 5 in RegDest.
				case Operator.__XADD:
				{
					Assert(this.bVersionGreaterEqualV351600, "Operator __XADD needs external function call");
					Assert(tc == TypeClass.DINT, "DINT type expected for operator __XADD");

					IRegister regZero = AllocateRegister(tc);
					CodeLoadConstant(0, tc, regZero);

					IRegister regTemp2 = AllocateRegister(tc);
					IRegister regTemp = AllocateRegister(tc);

					CodeMemoryBarrier();

					string strLoadWord = this.Adapter.MakeUniqueLabel("__xadd__");
					DefineLabel(strLoadWord);
					CodeLoadWordAndReserve(Reg1, regZero, regTemp);
					CodeOperator(Operator.ADD, tc, regTemp, Reg2, ref regTemp2);
					// The sum is in regTemp2, so regTemp still holds the loaded value. A failed
					// store reloads regTemp on the next pass, so the returned value matches the
					// final successful load.
					CodeStoreWordConditional(Reg1, regZero, regTemp2);
					CodeJump(Operator.NE, strLoadWord);

					CodeMemoryBarrier();

					CodeMove(regTemp, RegDest);

					FreeRegister(regTemp2);
					FreeRegister(regTemp);
					FreeRegister(regZero);
					return;
				}
				
				case Operator.ROL:
				{
					int nSize;
					IRegister regTemp = null;
					// nSize is the type width in bits. Only widths of 16 or less need regTemp for
					// widening.
					nSize = Adapter.GetTypeSize(tc) * 8;
					if (nSize <= 16) 
					{
						regTemp = AllocateRegister(tc);
					}
					// For an 8-bit type, the byte is copied shifted up by 8 into regTemp and ORed
					// back into Reg1. The 16-bit step then does the same with 16. For example,
					// 0xAB becomes 0xABAB and then 0xABABABAB, so a full-word rotate gives the
					// right narrow result in the low bits. Reg1 is modified in place.
					if (nSize <= 8) 
					{
						if (VLE == true)
						{
							nOpCode = InsertBits(0, 29, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, regTemp.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 8, 16, 5);
							nOpCode = InsertBits(nOpCode, 16, 21, 5);
							nOpCode = InsertBits(nOpCode, 23, 26, 5);
							nOpCode = InsertBits(nOpCode, 1, 31, 1);
							AppendVLE32Instruction(nOpCode);
						}
						else
						{
							nOpCode = InsertBits(0, 21, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, regTemp.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 8, 16, 5);
							nOpCode = InsertBits(nOpCode, 16, 21, 5);
							nOpCode = InsertBits(nOpCode, 23, 26, 5);
							AppendPPCInstruction(nOpCode);
						}
						nOpCode = InsertBits(0, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, regTemp.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 444, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					if (nSize <= 16) 
					{
						if (VLE == true)
						{
							nOpCode = InsertBits(0, 29, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, regTemp.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 16, 16, 5);
							nOpCode = InsertBits(nOpCode, 0, 21, 5);
							nOpCode = InsertBits(nOpCode, 15, 26, 5);
							nOpCode = InsertBits(nOpCode, 1, 31, 1);
							AppendVLE32Instruction(nOpCode);
						}
						else
						{
							nOpCode = InsertBits(0, 21, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, regTemp.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 16, 16, 5);
							nOpCode = InsertBits(nOpCode, 0, 21, 5);
							nOpCode = InsertBits(nOpCode, 15, 26, 5);
							AppendPPCInstruction(nOpCode);
						}
						nOpCode = InsertBits(0, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, regTemp.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 444, 21, 10);
						AppendPPCInstruction(nOpCode);
					}
					// regTemp is freed before the rotate; it is allocated only when nSize is 16 or
					// less.
					if (regTemp != null) 
					{
						FreeRegister(regTemp);
					}
          
					// VLE rotates the full word and then sign- or zero-extends to tc. Outside VLE,
					// primary opcode 23 masks from bit 32 - nSize to 31 (24 for an 8-bit type, 0
					// for 32-bit), keeping only the low nSize bits.
					if (VLE == true)
					{
						nOpCode = InsertBits(0, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 560, 21, 11);
						AppendVLE32Instruction(nOpCode);
						if (Adapter.IsSigned(tc))
						{
							CodeSignExtend(RegDest, tc);
						}
						else
						{
							CodeZeroExtend(RegDest, tc);
						}
					}
					else
					{
						nOpCode = InsertBits(0, 23, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, RegDest.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, (uint)(32 - nSize), 21, 5);
						nOpCode = InsertBits(nOpCode, 31, 26, 5);
						AppendPPCInstruction(nOpCode);
					}
					return;
				}

				case Operator.ROR:
				{
					if (VLE == true)
					{
						// Rewrites Reg2 in place from the immediate 32, then reuses ROL, because a
						// right rotation by n equals a left rotation by 32 - n. For example, n = 8
						// becomes 24. The caller's Reg2 is changed.
						nOpCode = InsertBits(nOpCode, 6, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, 11, 16, 4);
						nOpCode = InsertBits(nOpCode, 32, 24, 8);
						AppendVLE32Instruction(nOpCode);
					}
					else
					{
						nOpCode = InsertBits(nOpCode, 8, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg2.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, 32, 16, 16);
						AppendPPCInstruction(nOpCode);
					}
					CodeOperator(Operator.ROL, tc, Reg1, Reg2, ref RegDest);
					return;
				}

				case Operator.ABS:
				{
					if (Adapter.IsReal(tc))
					{
						// Real ABS works in place on Reg1, with extended opcode 264.
						nOpCode = InsertBits(nOpCode, 63, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 264, 21, 10);
						AppendPPCInstruction(nOpCode);
						return;
					}
					else
					{
						// ORs Reg1 with itself with bit 31 set, so the condition fields are
						// updated from Reg1 without changing its value. The following branch,
						// whose displacement is 8, skips the next word, which operates on Reg1 in
						// place (extended opcode 104).
						nOpCode = InsertBits(nOpCode, 31, 0, 6);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
						nOpCode = InsertBits(nOpCode, Reg1.Num, 16, 5);
						nOpCode = InsertBits(nOpCode, 444, 21, 10);
						nOpCode = InsertBits(nOpCode, 1, 31, 1);
						AppendPPCInstruction(nOpCode);

						ushort uOpCode = 0;
						if (VLE == true)
						{
							uOpCode = InsertBitsShort(uOpCode, 28, 0, 5);
							uOpCode = InsertBitsShort(uOpCode, 0, 5, 1);
							uOpCode = InsertBitsShort(uOpCode, 0, 6, 2);
							uOpCode = InsertBitsShort(uOpCode, 2, 8, 8);
                        	AppendVLE16Instruction(uOpCode);
						}
						else
						{
							nOpCode = InsertBits(0, 16, 0, 6);
							nOpCode = InsertBits(nOpCode, 12, 6, 5);
							nOpCode = InsertBits(nOpCode, 1, 11, 5);
							nOpCode = InsertBits(nOpCode, 8, 16, 16);
							AppendPPCInstruction(nOpCode);
						}
							
						if (VLE == true)
						{
							uOpCode = InsertBitsShort(0, 3, 0, 12);
							uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg1.Num), 12, 4);
							AppendVLE16Instruction(uOpCode);
						}
						else
						{
							nOpCode = InsertBits(0, 31, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, 104, 22, 9);
							AppendPPCInstruction(nOpCode);
						}
						return;
					}
				}
				
				case Operator.MIN:
				case Operator.MAX:
				{
					switch(tc)
					{
						case TypeClass.REAL:
						case TypeClass.LREAL:
						{
							// Real compare, then a branch with displacement 8 that skips one word.
							// The condition-bit field is 1 for MAX and 0 for MIN. The skipped word
							// copies Reg2 into Reg1 (extended opcode 72), so the result lands in
							// Reg1.
							nOpCode = InsertBits(nOpCode, 63, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 32, 21, 10);
							AppendPPCInstruction(nOpCode);
							nOpCode = InsertBits(0, 16, 0, 6);
							nOpCode = InsertBits(nOpCode, 12, 6, 5);
							if (op == Operator.MAX)
							{
								nOpCode = InsertBits(nOpCode, 1, 11, 5);
							} 
							else 
							{
								nOpCode = InsertBits(nOpCode, 0, 11, 5);
							}
							nOpCode = InsertBits(nOpCode, 8, 16, 16);
							AppendPPCInstruction(nOpCode);
							nOpCode = InsertBits(0, 63, 0, 6);
							nOpCode = InsertBits(nOpCode, Reg1.Num, 6, 5);
							nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
							nOpCode = InsertBits(nOpCode, 72, 21, 10);
							AppendPPCInstruction(nOpCode);
							return;
						}

						case TypeClass.STRING:
						case TypeClass.WSTRING:
						{
							// FrontEnd.CodeMinMax receives no destination, so the result must be
							// produced in Reg1.
							Assert(Reg1 == RegDest, "Wrong destination register");
							FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
							return;
						}
						
						default:
						{
							// Signed and unsigned compares use the same encodings as the
							// comparison operators, but without the bit extraction.
							if (Adapter.IsSigned(tc)) 
							{
								if (VLE == true)
								{
									ushort uOpCode = 0;
									uOpCode = InsertBitsShort(uOpCode, 12, 0, 8);
									uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg2.Num), 8, 4);
									uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg1.Num), 12, 4);
									AppendVLE16Instruction(uOpCode);
								}
								else 
								{
									nOpCode = InsertBits(nOpCode, 31, 0, 6);
									nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
									nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
									AppendPPCInstruction(nOpCode);
								}
							}
							else
							{
								if (VLE == true)
								{
									ushort uOpCode = 0;
									uOpCode = InsertBitsShort(uOpCode, 13, 0, 8);
									uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg2.Num), 8, 4);
									uOpCode = InsertBitsShort(uOpCode, GetVLERegNum(Reg1.Num), 12, 4);
									AppendVLE16Instruction(uOpCode);
								}
								else
								{
									nOpCode = InsertBits(nOpCode, 31, 0, 6);
									nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
									nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
									nOpCode = InsertBits(nOpCode, 32, 21, 10);
									AppendPPCInstruction(nOpCode);
								}
							}

							// Branch over the next instruction, with the selecting bit 1 for MAX
							// and 0 for MIN. VLE mode uses a 16-bit branch word with displacement
							// 2.
							ushort uOpCode2 = 0;
							if (VLE == true)
							{
								uOpCode2 = InsertBitsShort(uOpCode2, 28, 0, 5);
								uOpCode2 = InsertBitsShort(uOpCode2, 1, 5, 1);
								if (op == Operator.MAX)
						    		uOpCode2 = InsertBitsShort(uOpCode2, 1, 6, 2);
								else
						    		uOpCode2 = InsertBitsShort(uOpCode2, 0, 6, 2);
								uOpCode2 = InsertBitsShort(uOpCode2, 2, 8, 8);
                    			AppendVLE16Instruction(uOpCode2);
							}
							else
							{
								nOpCode = InsertBits(0, 16, 0, 6);
								nOpCode = InsertBits(nOpCode, 12, 6, 5);
								if (op == Operator.MAX)
								{
									nOpCode = InsertBits(nOpCode, 1, 11, 5);
								}
								else
								{
									nOpCode = InsertBits(nOpCode, 0, 11, 5);
								}
								nOpCode = InsertBits(nOpCode, 8, 16, 16);
								AppendPPCInstruction(nOpCode);
							}

							// When not skipped, Reg2 is copied. VLE mode copies it into RegDest
							// with CodeMove; otherwise it goes into Reg1 through the OR layout
							// with Reg2 in both source fields.
							if (VLE == true)
							{
								CodeMove(Reg2, RegDest);
							}
							else
							{
								nOpCode = InsertBits(0, 31, 0, 6);
								nOpCode = InsertBits(nOpCode, Reg2.Num, 6, 5);
								nOpCode = InsertBits(nOpCode, Reg1.Num, 11, 5);
								nOpCode = InsertBits(nOpCode, Reg2.Num, 16, 5);
								nOpCode = InsertBits(nOpCode, 444, 21, 10);
								AppendPPCInstruction(nOpCode);
							}
							return;
						}
					}
				}
				
				case Operator.SEL:
				{
					FrontEnd.CodeSel(tc, Reg1, Reg2, RegDest);
					return;
				}
				
				case Operator.RELOC:
				{
					if (VLE) // Stub
					{
						Assert(false, "RELOC operator not implemented");
						
						IRegister tempIndReg = AllocateRegister(TypeClass.DINT);
						IRegister tempUpperReg = AllocateRegister(TypeClass.DINT);
						IRegister tempWorkReg = AllocateRegister(TypeClass.DINT);

						CodeLoad(TypeClass.DWORD, Reg1, null, 0, tempIndReg, -1);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempIndReg, 11, ref tempIndReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempIndReg, 27, ref tempIndReg, false);

						CodeLoad(TypeClass.DWORD, Reg1, null, 0, tempUpperReg, -1);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 11, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempUpperReg, 16, ref tempUpperReg, false);

						CodeOperator(Operator.OR, TypeClass.DWORD, tempIndReg, tempUpperReg, ref tempIndReg);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempIndReg, 16, ref tempIndReg, false);
						
						CodeLoad(TypeClass.DWORD, Reg1, null, 4, tempUpperReg, -1);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 11, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempUpperReg, 27, ref tempUpperReg, false);
						
						CodeLoad(TypeClass.DWORD, Reg1, null, 4, tempWorkReg, -1);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempWorkReg, 11, ref tempWorkReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempWorkReg, 16, ref tempWorkReg, false);
						CodeOperator(Operator.OR, TypeClass.DWORD, tempUpperReg, tempWorkReg, ref tempUpperReg);

						CodeOperator(Operator.OR, TypeClass.DWORD, tempIndReg, tempUpperReg, ref tempIndReg);
						CodeOperator(Operator.ADD, TypeClass.DINT, tempIndReg, Reg2, ref tempIndReg);

						CodeMove(tempIndReg, tempUpperReg);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 11, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempUpperReg, 27, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 16, ref tempUpperReg, false);
						CodeLoad(TypeClass.DWORD, Reg1, null, 0, tempWorkReg, -1);
						CodeOperator(Operator.OR, TypeClass.DWORD, tempWorkReg, tempUpperReg, ref tempWorkReg);
						CodeMove(tempIndReg, tempUpperReg);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 21, ref tempUpperReg, false);
						CodeOperator(Operator.OR, TypeClass.DWORD, tempWorkReg, tempUpperReg, ref tempWorkReg);
						CodeStore(TypeClass.DWORD, Reg1, null, 0, tempWorkReg, -1);

						CodeMove(tempIndReg, tempUpperReg);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 11, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHR, TypeClass.DWORD, tempUpperReg, 27, ref tempUpperReg, false);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 16, ref tempUpperReg, false);
						CodeLoad(TypeClass.DWORD, Reg1, null, 4, tempWorkReg, -1);
						CodeOperator(Operator.OR, TypeClass.DWORD, tempWorkReg, tempUpperReg, ref tempWorkReg);
						CodeMove(tempIndReg, tempUpperReg);
						CodeOperatorConst(Operator.SHL, TypeClass.DWORD, tempUpperReg, 21, ref tempUpperReg, false);
						CodeOperator(Operator.OR, TypeClass.DWORD, tempWorkReg, tempUpperReg, ref tempWorkReg);
						CodeStore(TypeClass.DWORD, Reg1, null, 4, tempWorkReg, -1);

						FreeRegister(tempIndReg);
						FreeRegister(tempUpperReg);
						FreeRegister(tempWorkReg);
						return;
					}

					// Reads the 16-bit words at offsets 2 and 6 of Reg1, joins them as high << 16
					// | low, adds Reg2, and writes both halves back. For example, 0x0001 and
					// 0xFFF0 plus 0x20 give 0x00020010, which stores 0x0010 at 6 and 0x0002 at 2.
					IRegister globalIndReg = AllocateRegister(TypeClass.DINT);
					IRegister tempReg = AllocateRegister(TypeClass.DINT);

					CodeLoad(TypeClass.WORD, Reg1, null, 2, globalIndReg, -1);
					Int64Union offset = Int64Union.Empty();
					// The shift count of 16 is set through m_ulong and passed as its signed view
					// m_long.
					offset.m_ulong = 16;
					CodeOperatorConst(Operator.SHL, TypeClass.DWORD, globalIndReg, offset.m_long, ref globalIndReg, false);
					CodeLoad(TypeClass.WORD, Reg1, null, 6, tempReg, -1);
					CodeOperator(Operator.OR, TypeClass.DWORD, globalIndReg, tempReg, ref globalIndReg);
					CodeOperator(Operator.ADD, TypeClass.DINT, Reg2, globalIndReg, ref globalIndReg);
					CodeStore(TypeClass.WORD, Reg1, null, 6, globalIndReg, -1);
					CodeOperatorConst(Operator.SHR, TypeClass.DWORD, globalIndReg, offset.m_long, ref globalIndReg, false);
					CodeStore(TypeClass.WORD, Reg1, null, 2, globalIndReg, -1);

					FreeRegister(globalIndReg);
					FreeRegister(tempReg);
					return;
				}

				default:
				{
					// Operators not listed here emit nothing; the assertion reports them.
					Assert(false, "Operator not defined");
					return;
				}
			}
		}
		#endregion	
	}
}
