using System;
using System.Diagnostics;
using System.Security.Permissions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd
	{
		#region Functions from ICodeGenerator

		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			// Special case for V3
			if (bVersionGreaterEqualV35800)
			{
				if (tcFrom == TypeClass.String && tcTo == TypeClass.String || tcFrom == TypeClass.WString && tcTo == TypeClass.WString)
				{
					return RegSrc;
				}
			}
			else if (tcFrom == tcTo)
			{
				return RegSrc;
			}
			if (tcFrom == TypeClass.Bool && tcTo == TypeClass.Bit)
			{
				return RegSrc;
			}
			if (tcFrom == TypeClass.Bit && tcTo == TypeClass.Bool)
			{
				return RegSrc;
			}            
			// No Code is necessary for Long-Integers
			if (Adapter.IsLInteger(tcFrom) && Adapter.IsLInteger(tcTo))
			{
				return RegSrc;
			}
			// Goes to the FPU path when either side is a real type that the FPU handles.
			if (Adapter.IsReal(tcFrom) && bFPU(tcFrom) || Adapter.IsReal(tcTo) && bFPU(tcTo))
			{
				return CodeFPUConvert(RegSrc, tcFrom, tcTo, bImplicit);
			}
			Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "Unsupported conversion type");
			Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
			// Auf einen LINT konvertieren?
			if (Adapter.IsLType(tcTo))
			{
				#region LINT
				// V3.5.8.0. Sonderbehandlung für kleinere Typen explizite Konvertierung
				if (bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4)
				{
					if (Adapter.IsSigned(tcFrom))
					{
						CodeConvert(RegSrc, TypeClass.DInt, tcFrom, false); // sign extend
					}
					else
					{
						CodeConvert(RegSrc, TypeClass.DWord, tcFrom, false); // zero extend
					}
				}
				IRegister Reg32 = AllocateRegister(TypeClass.DWord);
				IRegister RL = null,
					RH = null;
				// Registerpaar ermitteln
				if (MotorolaByteOrder == false && Reg32.Num < RegSrc.Num || MotorolaByteOrder == true && Reg32.Num > RegSrc.Num)
				{
					Reg32.PartnerReg = RegSrc;
					CodeMove(RegSrc, Reg32);
					RH = RegSrc;
					RL = Reg32;
				}
				else
				{
					RegSrc.PartnerReg = Reg32;
					RH = Reg32;
					RL = RegSrc;
				}
				if (Adapter.IsSigned(tcFrom))
				{
					CheckConstantTable(16);
					// Signed widening sets the high word to the sign of the low word. Example: low
					// 0xFFFFFFF6 (-10) gives high 0xFFFFFFFF, and low 5 gives high 0.
					CodeLoadConstant(0, TypeClass.DWord, RH);
					uint hDword = 0;
					// if - then
					if (false == m_16Bit.CodeCompareImmediate(RL, 0))
					{
						hDword = 0xF1B00F00; // cmp RL, #0
						SetRegN(ref hDword, RL);
						SetImm12(ref hDword, 0);
						AppendInstruction(hDword);
					}
					CodeIfThen(Condition.LT);
					hDword = 0xF0600000; // orn RH, RH, #0
					SetRegN(ref hDword, RH);
					SetRegD(ref hDword, RH);
					AppendInstruction(hDword);
				}
				else
				{
					CodeLoadConstant(0, TypeClass.DWord, RH);
				}
				return RL;
				#endregion
			}
			// Von einem LINT konvertieren?
			if (Adapter.IsLType(tcFrom))
			{
				#region long -> short
				// Converting to BOOL or BIT must test both halves. OR-ing high into low makes any
				// nonzero 64-bit value nonzero in the low word.
				if ((uint)tcTo <= (uint)TypeClass.Bit)
				{
					// or TCH, TCL
					CodeOperator(Operator.or, TypeClass.DWord, RegSrc, RegSrc.PartnerReg, ref RegSrc);
				}
				if (Adapter.IsSigned(tcFrom))
				{
					CodeConvert(RegSrc, TypeClass.DInt, tcTo, bImplicit);
				}
				else
				{
					CodeConvert(RegSrc, TypeClass.DWord, tcTo, bImplicit);
				}
				// The narrowed result lives only in the low register, so the high half is released
				// and unlinked.
				FreeRegister(RegSrc.PartnerReg); // High-Part freigeben
				RegSrc.PartnerReg = null;
				return RegSrc;
				#endregion
			}
			// Implicit integer conversions emit no code; the register is reused as it is.
			if (bImplicit == true)
			{
				return RegSrc;
			}

			#region Integer <- Integer
			switch (tcTo)
			{
				case TypeClass.Bool:       // to BOOL
				case TypeClass.Bit:        // to BIT
					switch (tcFrom)
					{
						case TypeClass.Byte:   // from BYTE
						case TypeClass.Word:   // from WORD
						case TypeClass.DWord:  // from DWORD
						case TypeClass.SInt:   // from signed char
						case TypeClass.Int:    // from int
						case TypeClass.DInt:   // from signed long
						case TypeClass.USInt:  // from unsigned char
						case TypeClass.UInt:   // from unsigned int
						case TypeClass.UDInt:  // from unsigned long
						case TypeClass.Time:   // from Time
						case TypeClass.Date:   // from Date
						case TypeClass.DateAndTime:   // from Date_And_Time
						case TypeClass.TimeOfDay:   // from Time_Of_Day
						case TypeClass.Reference:  // from Reference
						case TypeClass.Enum: // from Enum
						{
							// Any nonzero value becomes 1 and zero stays 0.
							CodeOperatorConst(Operator.ne, TypeClass.DWord, RegSrc, 0, ref RegSrc);
							return RegSrc;
						}
						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.Byte:   // to BYTE
				case TypeClass.Word:   // to WORD
				case TypeClass.DWord:  // to DWORD
				case TypeClass.SInt:   // to signed char
				case TypeClass.Int:    // to int
				case TypeClass.DInt:   // to signed long
				case TypeClass.USInt:  // to unsigned char
				case TypeClass.UInt:   // to unsigned int
				case TypeClass.UDInt:  // to unsigned long
				case TypeClass.Time:   // to Time
				case TypeClass.Date:   // to Date
				case TypeClass.DateAndTime:   // to Date_And_Time
				case TypeClass.TimeOfDay:   // to Time_Of_Day
				case TypeClass.Reference: // to Reference
				case TypeClass.Enum: // to Enum
				{
					switch (tcFrom)
					{
						case TypeClass.Bool:    // From BOOL
						case TypeClass.Bit:     // from BIT
						{
							CodeOperatorConst(Operator.ne, TypeClass.DWord, RegSrc, 0, ref RegSrc);
							return RegSrc;
						}
						case TypeClass.Byte:   // from BYTE
						case TypeClass.Word:   // from WORD
						case TypeClass.DWord:  // from DWORD
						case TypeClass.SInt:   // from signed char
						case TypeClass.Int:    // from int
						case TypeClass.DInt:   // from signed long
						case TypeClass.USInt:  // from unsigned char
						case TypeClass.UInt:   // from unsigned int
						case TypeClass.UDInt:  // from unsigned long
						case TypeClass.Time:   // from Time
						case TypeClass.Date:   // from Date
						case TypeClass.DateAndTime:   // from Date_And_Time
						case TypeClass.TimeOfDay:   // from Time_Of_Day
						case TypeClass.Reference:  // from Reference
						case TypeClass.Enum: // from Enum
						{
							int nFromSize = Adapter.GetTypeSize(tcFrom);
							int nToSize = Adapter.GetTypeSize(tcTo);
							bool bSignedFrom = Adapter.IsSigned(tcFrom);
							bool bSignedTo = Adapter.IsSigned(tcTo);

							// Widening extends from the source type. When signed data goes into an
							// unsigned target, it is then zero-extended to the target width.
							// Narrowing or equal width extends from the target type, which
							// truncates to its size.
							if (nFromSize < nToSize)
							{
								if (bSignedFrom)
								{
									CodeSignExtend(RegSrc, RegSrc, tcFrom);
									if (!bSignedTo) // zero extension
									{
										CodeZeroExtend(RegSrc, RegSrc, tcTo);
									}
								}
								else
								{
									CodeZeroExtend(RegSrc, RegSrc, tcFrom);
								}
							}
							else
							{
								if (bSignedTo)
								{
									CodeSignExtend(RegSrc, RegSrc, tcTo);
								}
								else
								{
									CodeZeroExtend(RegSrc, RegSrc, tcTo);
								}
							}
							break;
						}
						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				}
				default:
					Assert(false, "Unsupported conversion");
					break;
			}
			return RegSrc;
			#endregion
		}

		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			return new JumpTable(tc, lStart, lEnd);
		}

		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		{
			JumpTable jt = rjt as JumpTable;
			Debug.Assert(jt != null);
			TypeClass tc = jt.TypeClass;
			//コード生成
			string lEND_JT = m_adapter.MakeUniqueLabel("END_JT");
			IRegister regmp = null;
			IRegister regtmp = AllocateRegister(TypeClass.DWord);

			if(jt.Start != 0)
			{
				regmp = AllocateRegister(tc);			
				if (!CodeOperatorConst(Operator.sub, tc, RegSwitch, jt.Start, ref regmp))
				{
					CodeLoadConstant(jt.Start, tc, regmp);
					CodeOperator(Operator.sub, tc, RegSwitch, regmp, ref regmp);
				}
				//パフォーマンス最適化 上位ワードが0でなければ飛ばす
				if(m_adapter.IsLType(tc))
				{
					CodeLoadConstant(0, TypeClass.DWord, regtmp);
					// For 64-bit selectors, any nonzero high word means the value is outside the
					// table, so the rest of the check can use the low word only.
					CodeJump(Operator.ne, TypeClass.DWord, regmp.PartnerReg, regtmp, lEND_JT);
					FreeRegister(regmp.PartnerReg);
					regmp.PartnerReg = null;
				}
			}
			else
			{
				if(m_adapter.IsLType(tc))
				{
					CodeLoadConstant(0, TypeClass.DWord, regtmp);
					CodeJump(Operator.ne, TypeClass.DWord, RegSwitch.PartnerReg, regtmp, lEND_JT);
					regmp = AllocateRegister(TypeClass.DWord);
					m_16Bit.CodeMove(RegSwitch,regmp);
				}
				else
				{
					regmp = RegSwitch;
				}
			}
			//パフォーマンス最適化 Length以上なら飛ばす
			CodeLoadConstant(jt.Length - 1, TypeClass.DWord, regtmp);
			// Unsigned compare, so an index that went negative after subtracting Start also fails
			// the bound and skips to END_JT. Example: Start 5, Length 4, value 3 gives 0xFFFFFFFE,
			// which is greater than 3.
			CodeJump(Operator.gt, TypeClass.DWord, regmp, regtmp, lEND_JT);
			// LR is overwritten by the branch-with-link below, so its value is parked in regtmp
			// and restored after the table base is taken.
			CodeMove(R_LR, regtmp);
			// Adress-Switch Tabelle anhängen
			CheckConstantTable(jt.CodeSize + 4);
			// Branch-with-link over the inline table: LR receives the address just past the
			// branch, which is where the table starts, and execution resumes after the table.
			AppendInstruction(MakeBranchInstruction(Condition.AL, (int)jt.CodeSize, true), bVersionGreaterEqualV351000);
			m_code.AppendEntry(jt);
			// Labels in Case-Anweisung eintragen.
			jt.UseLabels(m_code);
			// Add assembler code
			IRegister regaddr = AllocateRegister(tc);
			// LR holds the table base with the Thumb bit set, so subtracting 1 gives the real byte
			// address used for the indexed load.
			CodeOperatorConst(Operator.sub, TypeClass.DInt, R_LR, 1, ref regaddr);
			CodeMove(regtmp,R_LR);
			// Loads the entry at base + index * 4; regmp was already rebased to zero and checked
			// against the length.
			CodeLoad(TypeClass.DInt, regaddr, regmp, 0, regtmp, 4);
			// load branch and jump to present 
			CodeOperator(Operator.add, TypeClass.DInt, regaddr, regtmp, ref regaddr);
			m_16Bit.CodeMove(regaddr, R_PC);

			DefineLabel(lEND_JT);
			// Register freigeben
			if(regmp != RegSwitch)
				FreeRegister(regmp);
			FreeRegister(regaddr);
			FreeRegister(regtmp);
		}
		#endregion

	}

}
