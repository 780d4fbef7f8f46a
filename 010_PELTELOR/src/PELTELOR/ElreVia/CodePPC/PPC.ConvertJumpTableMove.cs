/*
 * Generates PowerPC machine code, in classic and VLE encodings, for a compiler back end: it
 * converts register values between type classes, dispatches through jump tables, copies registers,
 * and reports internal errors and breakpoints. Conversions either return early with no code, hand
 * off to APU, FPU or helper routines, handle 64-bit integers as a low register plus a PartnerReg
 * high word, or append hand-encoded instructions to m_code through InsertBits and the
 * Append*Instruction calls. Assert does not throw, so failing paths still return a register and
 * emission goes on. CodeConvert and CodeMove call each other: widening to 64 bits copies through
 * CodeMove, and narrowing from 64 bits recurses into CodeConvert with a 32-bit source class.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.CodePPC
{
	public partial class PPC : IRiscBackEnd12, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo {
		/// <summary>
		/// Returns the register holding the converted value. That is RegSrc except where
		/// CodeAPUConvert or another conversion helper supplies the result. A true bImplicit skips
		/// the extension and boolean code for 32-bit-or-narrower classes.
		/// </summary>
		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit) {
			// From V35800 on, only the two string identity pairs return here; other identical
			// pairs fall through, so Int to Int is re-extended to its own width further down.
			// Older versions return any identical pair untouched.
			if (this.bVersionGreaterEqualV35800) {
				if ((tcFrom == TypeClass.String && tcTo == TypeClass.String) || (tcFrom == TypeClass.WString && tcTo == TypeClass.WString)) {
					return RegSrc;
				}
			} else if (tcFrom == tcTo) {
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
            // Two 64-bit integer classes already share the register-pair layout, so no code is
            // needed.
            if (this.Adapter.IsLInteger(tcFrom) && this.Adapter.IsLInteger(tcTo)) {
				return RegSrc;
			}
            // With an APU, every conversion involving a real goes to CodeAPUConvert before the FPU
            // checks below.
            if (this.DAPU || this.SAPU)
            {
                if (this.Adapter.IsReal(tcFrom) || this.Adapter.IsReal(tcTo))
                {
                    return this.CodeAPUConvert(RegSrc, tcFrom, tcTo);
                }
            }
            if (!this.FPUAny || this.FPU32)
            {
                this.Assert(!this.Adapter.IsReal(tcFrom) && !this.Adapter.IsReal(tcTo), "Conversion must be done by external function call");
            }
            this.Assert(this.Adapter.IsScalar(tcFrom) && this.Adapter.IsScalar(tcTo), "Unsupported conversion type");
			this.Assert(!this.Adapter.IsString(tcFrom) && !this.Adapter.IsString(tcTo), "Unsupported conversion type");
            // Into a real, inline code exists only for sources of 32 bits or less under V35800+,
            // FPU64 and Motorola byte order, with the source signedness passed along.
            if (this.Adapter.IsReal(tcTo)) {
                if (this.Adapter.IsReal(tcFrom))
                {
                    return RegSrc;
                }
                if (this.bVersionGreaterEqualV35800 && this.m_Options.FPU64 && this.m_Options.MotorolaByteOrder && !this.Adapter.IsLInteger(tcFrom))
                {
                    return CodeConvertInteger32ToLReal(RegSrc, this.Adapter.IsSigned(tcFrom));
                }
                this.Assert(false, "Conversion must be done by external function call");
				return RegSrc;
			}
			if (this.Adapter.IsReal(tcFrom)) {
                if (this.Adapter.IsReal(tcTo)) {
                    return RegSrc;
                }
                // Real to integer is inlined only when native generation is enabled and the target
                // fits in 32 bits.
                if (this.m_Options.GenerateRealToIntegerNative && !this.Adapter.IsLInteger(tcTo))
                {
                    return CodeConvertRealToInteger32(tcTo, RegSrc, bImplicit);
                }
                this.Assert(false, "Conversion must be done by external function call");
				return RegSrc;
			}
			if (Adapter.IsLInteger(tcTo)) {
				// For explicit V35800+ conversions, a source under 4 bytes is first normalized by
				// converting from DInt or DWord down to tcFrom. SInt held as 0x000000FB becomes
				// 0xFFFFFFFB (-5) before the high word is derived from it.
				if (bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4) {
					if (Adapter.IsSigned(tcFrom)) {
						CodeConvert(RegSrc, TypeClass.DInt, tcFrom, false);
					} else {
						CodeConvert(RegSrc, TypeClass.DWord, tcFrom, false);
					}
				}
                IRegister highReg = null;
                if (this.Adapter.IsSigned(tcFrom)) {
                    if (bVersionGreaterEqualV35800)
                    {
                        // Copying the low word and shifting it right by 31 as DInt (signed) fills
                        // the high word with sign bits: low -5 gives high 0xFFFFFFFF, low 5 gives
                        // 0.
                        highReg = AllocateRegister(TypeClass.DWord);

                        CodeMove(RegSrc, highReg);
                        if (!this.CodeOperatorConst(Operator.ShiftRight, TypeClass.DInt, highReg, 0x1F, ref highReg, false))
                        {
                            Assert(false, "Invalid operator usage");
                        }

                        RegSrc.PartnerReg = highReg;

                        return RegSrc;
                    }
                    this.Assert(false, "Conversion must be done by external function call");
                    return RegSrc;
                }
                // Unsigned sources get a zero high word.
                highReg = this.AllocateRegister(TypeClass.DWord);
                RegSrc.PartnerReg = highReg;
                this.CodeLoadConstant(0u, RegSrc.PartnerReg, false, -1);
                return RegSrc;
			}
			// For Bool/Bit targets the two halves are ORed first, so 0x1_00000000 (low word 0)
			// still becomes true. The low word is then converted as DInt or DWord, and the partner
			// is freed and detached so RegSrc is a plain 32-bit register again.
			if (Adapter.IsLInteger(tcFrom)) {
				if (tcTo == TypeClass.Bool || tcTo == TypeClass.Bit) {
					CodeOperator(Operator.Or, TypeClass.DWord, RegSrc, RegSrc.PartnerReg, ref RegSrc);
				}
				if (Adapter.IsSigned(tcFrom)) {
					this.CodeConvert(RegSrc, TypeClass.DInt, tcTo, bImplicit);
				} else {
					this.CodeConvert(RegSrc, TypeClass.DWord, tcTo, bImplicit);
				}
				this.FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}
			// Implicit conversions between register-sized classes use the value as is.
			if (bImplicit) {
				return RegSrc;
			}
			// Bool/Bit targets turn any non-zero value into 1 and zero into 0; integer-like
			// targets are sign- or zero-extended to the target width.
			switch (tcTo) {
				case TypeClass.Bool:
				case TypeClass.Bit:
					switch (tcFrom) {
						case TypeClass.Byte:
						case TypeClass.Word:
						case TypeClass.DWord:
						case TypeClass.SInt:
						case TypeClass.Int:
						case TypeClass.DInt:
						case TypeClass.USInt:
						case TypeClass.UInt:
						case TypeClass.UDInt:
						case TypeClass.Time:
						case TypeClass.Date:
						case TypeClass.DateAndTime:
						case TypeClass.TimeOfDay:
						case TypeClass.Pointer:
						case TypeClass.Enum:
							string strConvTrue;
							string strConvEnd;
							// VLE builds the zero test with the label and jump helpers; the
							// classic path below encodes the same sequence with fixed byte
							// offsets.
							if (this.VLE) {
								strConvTrue = Adapter.MakeUniqueLabel("ConvBoolZero");
								strConvEnd = Adapter.MakeUniqueLabel("ConvBoolEnd");
								CodeJump(Operator.Equal, TypeClass.DWord, RegSrc, 0L, strConvTrue, false);
								CodeLoadConstant((long)1, TypeClass.DWord, RegSrc);
								CodeJump(strConvEnd, false);
								DefineLabel(strConvTrue, false);
								CodeLoadConstant((long)0, TypeClass.DWord, RegSrc);
								DefineLabel(strConvEnd, false);
								return RegSrc;
							}
							UInt32 unCode;
							// Opcode 11 with BF 0 and L 0 compares the 32-bit register against 0
							// into cr0.
							unCode = InsertBits((uint)0, (uint)11, 0, 6);				// cmpi		cr0, [RegSrc], 0
							unCode = InsertBits(unCode, RegSrc.Num, 11, 5);
							AppendPPCInstruction(unCode);

							// BO 12 branches when the condition bit is set, and BI 2 is cr0's EQ
							// bit. BD 3 counts words, so the branch goes 12 bytes forward to the
							// second li, skipping li 1 and b.
							unCode = InsertBits((uint)0, (uint)16, 0, 6);				// beq		+12
							unCode = InsertBits(unCode, 12, 6, 5);
							unCode = InsertBits(unCode, 2, 11, 5);
							unCode = InsertBits(unCode, 3, 16, 14);
							AppendPPCInstruction(unCode);

							unCode = InsertBits((uint)0, (uint)14, 0, 6);				// li		[RegSrc], 1
							unCode = InsertBits(unCode, RegSrc.Num, 6, 5);
							unCode = InsertBits(unCode, 1, 16, 16);
							AppendPPCInstruction(unCode);

							// LI 2 counts words, so this lands 8 bytes ahead, just past li 0.
							// Adding or removing any of these five instructions breaks both
							// offsets.
							unCode = InsertBits((uint)0, (uint)18, 0, 6);				// b		+8
							unCode = InsertBits(unCode, 2, 6, 24);
							AppendPPCInstruction(unCode);

							// li is addi with RA 0; the immediate field stays 0.
							unCode = InsertBits((uint)0, (uint)14, 0, 6);				// li		[RegSrc], 0
							unCode = InsertBits(unCode, RegSrc.Num, 6, 5);
							AppendPPCInstruction(unCode);

							return RegSrc;
					default:
						Assert(false, "Unsupported conversion!");
						break;
					};
					break;
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Pointer:
				case TypeClass.Enum:
					switch (tcFrom) {
						case TypeClass.Bool:
						case TypeClass.Bit:
							string strConvTrue;
							string strConvEnd;
							if (this.VLE) {
								strConvTrue = Adapter.MakeUniqueLabel("ConvBoolZero");
								strConvEnd = Adapter.MakeUniqueLabel("ConvBoolEnd");
								CodeJump(Operator.Equal, TypeClass.DWord, RegSrc, 0L, strConvTrue, false);
								CodeLoadConstant((long)1, TypeClass.DWord, RegSrc);
								CodeJump(strConvEnd, false);
								DefineLabel(strConvTrue, false);
								CodeLoadConstant((long)0, TypeClass.DWord, RegSrc);
								DefineLabel(strConvEnd, false);
								return RegSrc;
							}
							UInt32 unCode;
							// or. with XO 444 and Rc 1 leaves the value unchanged but sets cr0
							// from it, standing in for cmpi; the beq, li, b, li offsets that
							// follow match the other boolean block.
							unCode = InsertBits((uint)0, (uint)31, 0, 6);				// or. 	[RegSrc], [RegSrc], [RegSrc]
							unCode = InsertBits(unCode, RegSrc.Num, 6, 5);
							unCode = InsertBits(unCode, RegSrc.Num, 11, 5);
							unCode = InsertBits(unCode, RegSrc.Num, 16, 5);
							unCode = InsertBits(unCode, 444, 21, 10);
							unCode = InsertBits(unCode, 1, 31, 1);
							AppendPPCInstruction(unCode);

							unCode = InsertBits((uint)0, (uint)16, 0, 6);				// beq		+12
							unCode = InsertBits(unCode, 12, 6, 5);
							unCode = InsertBits(unCode, 2, 11, 5);
							unCode = InsertBits(unCode, 3, 16, 14);
							AppendPPCInstruction(unCode);

							unCode = InsertBits((uint)0, (uint)14, 0, 6);				// li		[RegSrc], 1
							unCode = InsertBits(unCode, RegSrc.Num, 6, 5);
							unCode = InsertBits(unCode, 1, 16, 16);
							AppendPPCInstruction(unCode);

							unCode = InsertBits((uint)0, (uint)18, 0, 6);				// b		+8
							unCode = InsertBits(unCode, 2, 6, 24);
							AppendPPCInstruction(unCode);

							unCode = InsertBits((uint)0, (uint)14, 0, 6);				// li		[RegSrc], 0
							unCode = InsertBits(unCode, RegSrc.Num, 6, 5);
							AppendPPCInstruction(unCode);

							return RegSrc;
					case TypeClass.Byte:
					case TypeClass.Word:
					case TypeClass.DWord:
					case TypeClass.SInt:
					case TypeClass.Int:
					case TypeClass.DInt:
					case TypeClass.USInt:
					case TypeClass.UInt:
					case TypeClass.UDInt:
					case TypeClass.Time:
					case TypeClass.Date:
					case TypeClass.DateAndTime:
					case TypeClass.TimeOfDay:
					case TypeClass.Pointer:
					case TypeClass.Enum:
						// When widening, a signed source is sign-extended from its own width and,
						// for an unsigned target, then cut to the target width: SInt -1 (0xFF) to
						// UInt gives 0xFFFFFFFF, then 0xFFFF. Otherwise the value is extended from
						// the target width: Int 300 to USInt gives 44, and Int 200 to SInt gives
						// -56.
						int cbSrc = this.Adapter.GetTypeSize(tcFrom);
						int cbDest = this.Adapter.GetTypeSize(tcTo);
						bool bSignedSrc = this.Adapter.IsSigned(tcFrom);
						bool bSignedDest = this.Adapter.IsSigned(tcTo);
						if (cbSrc < cbDest) {
							if (bSignedSrc) {
								this.CodeSignExtend(RegSrc, tcFrom);		//make 4 byte
								if (!bSignedDest) {
									this.CodeZeroExtend(RegSrc, tcTo);
								}
							} else {
								this.CodeZeroExtend(RegSrc, tcFrom);
							}
						} else {
							if (bSignedDest) {
								this.CodeSignExtend(RegSrc, tcTo);
							} else {
								this.CodeZeroExtend(RegSrc, tcTo);
							}
						}
						break;	// integer -> integer
						default:
							Assert(false, "Unsupported conversion!");
							break;
					};
					break;
			default:
				Assert(false, "Unsupported conversion");
				break;
			}
			return RegSrc;
		}
		/// <summary>
		/// Returns null rather than a table for L types, which CodeJumpTable also rejects.
		/// </summary>
		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd) {
			if (this.Adapter.IsLType(tc)) {
				return null;
			}
			return new JumpTable(tc, lStart, lEnd);
		}

		/// <summary>
		/// Emits a bounds-checked indexed jump. rjt must be a JumpTable, because the as-cast result
		/// is used directly. The table data sits inline in the code stream, and its address comes
		/// from a bl over it.
		/// </summary>
		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt) {
			JumpTable jt = rjt as JumpTable;
			TypeClass tc = jt.TypeClass;
			this.Assert(!m_adapter.IsLType(tc), "64 bit data types not support for a jump table");
			String strLabel = m_adapter.MakeUniqueLabel("END_JT");
			IRegister RegDest = RegSwitch;
			// Rebases the selector so the first case is index 0, in a new register so RegSwitch
			// keeps its value; without the immediate form, Start is loaded and subtracted register
			// to register.
			if (jt.Start != 0) {
				RegDest = AllocateRegister(tc);
				if (!CodeOperatorConst(Operator.Minus, tc, RegSwitch, jt.Start, ref RegDest, false)) {
					CodeLoadConstant(jt.Start, tc, RegDest);
					CodeOperator(Operator.Minus, tc, RegSwitch, RegDest, ref RegDest);
				}
			}
			IRegister RegAddress = AllocateRegister(tc);
			// The unsigned compare against Length-1 sends both too-high and too-low selectors to
			// END_JT. With Start 5 and Length 3, selector 4 gives index 0xFFFFFFFF, which is above
			// 2.
			CodeLoadConstant(jt.Length - 1, TypeClass.DWord, RegAddress);
			CodeJump(Operator.More, TypeClass.DWord, RegDest, RegAddress, strLabel);
			UInt32 unCode;
			// Saves LR (SPR 8) in RegAddress before bl overwrites it.
			unCode = InsertBits((uint)0, (uint)31, 0, 6);				// mfspr [RegAddress], LR
			unCode = InsertBits(unCode, RegAddress.Num, 6, 5);
			unCode = InsertBits(unCode, 8, 11, 5);
			unCode = InsertBits(unCode, 339, 21, 10);
			AppendPPCInstruction(unCode);
			// A bl at address A sets LR to A+4, where the table begins, and lands at A+4+CodeSize,
			// just past the table. e_bl counts halfwords and classic bl counts words, hence the
			// shifts by 1 and 2.
			if (VLE) {
				unCode = InsertBits((uint)0, (uint)60, 0, 7);                // e_bl +(jt.CodeSize + 4)
				unCode = InsertBits(unCode, (jt.CodeSize + 4) >> 1, 7, 24);
				unCode = InsertBits(unCode, 1, 31, 1);
				AppendVLE32Instruction(unCode);
			} else {
				unCode = InsertBits((uint)0, (uint)18, 0, 6);				// bl		+(jt.CodeSize + 4)
				unCode = InsertBits(unCode, (jt.CodeSize + 4) >> 2, 6, 24);
				unCode = InsertBits(unCode, 1, 31, 1);
				AppendPPCInstruction(unCode);
			}
			m_code.AppendEntry(jt);
			jt.UseLabels(m_code);

			IRegister RegPointer = AllocateRegister(tc);
			// LR now holds the table address. Copy it to RegPointer, then restore the saved LR
			// from RegAddress before that register is reused below.
			unCode = InsertBits((uint)0, (uint)31, 0, 6);				// mflr [RegPointer]
			unCode = InsertBits(unCode, RegPointer.Num, 6, 5);
			unCode = InsertBits(unCode, 8, 11, 5);
			unCode = InsertBits(unCode, 339, 21, 10);
			AppendPPCInstruction(unCode);

			unCode = InsertBits((uint)0, (uint)31, 0, 6);				// mtlr [RegAddress]
			unCode = InsertBits(unCode, RegAddress.Num, 6, 5);
			unCode = InsertBits(unCode, 8, 11, 5);
			unCode = InsertBits(unCode, 467, 21, 10);
			AppendPPCInstruction(unCode);

			// Going by the add that follows, each 4-byte entry is an offset from the table start;
			// the sum becomes the target in LR.
			CodeLoad(TypeClass.DInt, RegPointer, RegDest, 0, RegAddress, 4);
			CodeOperator(Operator.Plus, TypeClass.DInt, RegPointer, RegAddress, ref RegPointer);
			CodeMoveToLinkRegister(RegPointer);
            
        	if (VLE) {
				AppendVLE16Instruction((UInt16)0x4);		// se_blr
			} else {
				// BO 20 means branch always, to the address in LR.
				unCode = InsertBits((uint)0, (uint)19, 0, 6);				// bclr		always
				unCode = InsertBits(unCode, 20, 6, 5);
				unCode = InsertBits(unCode, 16, 21, 10);
				unCode = InsertBits(unCode, 0, 31, 1);
				AppendPPCInstruction(unCode);
				}

			DefineLabel(strLabel);

			// Frees only the registers allocated here; RegSwitch belongs to the caller.
			if (RegDest != RegSwitch) {
				FreeRegister(RegDest);
			}

			FreeRegister(RegPointer);
			FreeRegister(RegAddress);
		}

		/// <summary>
		/// Adds byCount (0 to 255) to Reg in place with the immediate add; Int64Union reinterprets
		/// the unsigned value as the long the operator takes.
		/// </summary>
		public void CodeIncrement(IRegister Reg, byte byCount) {
			Int64Union u = Int64Union.Empty();
			u.m_ulong = (ulong)byCount;
			bool b = CodeOperatorConst(Operator.Plus, TypeClass.DWord, Reg, u.m_long, ref Reg, false);
			this.Assert(b, "Immediate operator not defined");
		}

		/// <summary>
		/// Copies one register, then recurses on the partners so 64-bit pairs move both halves. A
		/// source with a partner requires the destination to have one as well.
		/// </summary>
		public void CodeMove(IRegister RegSource, IRegister RegDest) {
			if (RegSource == RegDest) {
				//quick jump over, setting the same register to its original content
				return;
			}
			Assert(RegSource.Type == RegDest.Type, "Need register of same type");
			UInt32 unCode;
			if (RegSource.Type == RegisterType.FloatingPoint) {
				Assert(!VLE, "Invalid register usage");
				// fmr is opcode 63 with extended opcode 72, with the source in the FRB field.
				unCode = InsertBits((uint)0, (uint)63, 0, 6);				// fmr		[RegDest], [RegSource]
				unCode = InsertBits(unCode, RegDest.Num, 6, 5);
				unCode = InsertBits(unCode, RegSource.Num, 16, 5);
				unCode = InsertBits(unCode, 72, 21, 10);
				AppendPPCInstruction(unCode);
				return;
			} else {
                if (this.DAPU)
                {
                    // evor (opcode 4, extended 535) is the SPE vector OR, so the full 64-bit
                    // register contents are copied.
                    unCode = InsertBits((uint)0, (uint)4, 0, 6);				// evor [RegDest], [RegSource], [RegSource]
                    unCode = InsertBits(unCode, RegDest.Num, 6, 5);
                    unCode = InsertBits(unCode, RegSource.Num, 11, 5);
                    unCode = InsertBits(unCode, RegSource.Num, 16, 5);
                    unCode = InsertBits(unCode, 535, 21, 11);
                    AppendPPCInstruction(unCode);
                }
                else if (this.VLE)
                {
                    ushort e16;
					// se_mr has 4-bit register fields, so register numbers pass through
					// GetVLERegNum first.
					e16 = InsertBitsShort((ushort)0, (ushort)1, 0, 8);  // se_mr
					e16 = InsertBitsShort(e16, GetVLERegNum(RegSource.Num), 8, 4);
					e16 = InsertBitsShort(e16, GetVLERegNum(RegDest.Num), 12, 4);
					AppendVLE16Instruction(e16);
				} else {
					// mr is encoded as or RA,RS,RS: the source goes in RS and RB, and the
					// destination in RA, the middle field.
					unCode = InsertBits((uint)0, (uint)31, 0, 6);				// mr	[RegDest], [RegSource]
					unCode = InsertBits(unCode, RegSource.Num, 6, 5);
					unCode = InsertBits(unCode, RegDest.Num, 11, 5);
					unCode = InsertBits(unCode, RegSource.Num, 16, 5);
					unCode = InsertBits(unCode, 444, 21, 10);
					AppendPPCInstruction(unCode);
				}
			}
			if (RegSource.PartnerReg != null) {
				Assert(RegDest.PartnerReg != null, "Incompatible register type");
				this.CodeMove(RegSource.PartnerReg, RegDest.PartnerReg);
			}
		}

		/// <summary>
		/// Finalizes m_code for the POU and returns that same object.
		/// </summary>
		public ICompiledCode GenerateCode(ICompiledPOU cpou) {
			m_code.Generate(cpou);
			return this.m_code;
		}

		/// <summary>
		/// Reports instead of throwing: the message goes to the adapter, and only when AddError
		/// returns false is it written as an Error entry into the code stream.
		/// </summary>
		public void Assert(bool bAssert, string stError) {
			if (!bAssert) {
				if(!this.m_adapter.AddError("Internal Error (PPC): " + stError))
					this.m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (PPC): " + stError));
			}
		}

		/// <summary>
		/// Also records on Code4's pending breakpoint, which must implement IBreakpoint2, the
		/// global data area loaded in the GP register. The offset is its address, or 0 when the
		/// area is negative.
		/// </summary>
		public void DefineBreakpoint(IExprement expr) {
			this.m_code.DefineBreakpoint(expr);
			if (this.Code4 != null) {
				IBreakpoint2 bp2 = this.Code4.PendingBreakpoint as IBreakpoint2;
				bp2.AreaGPRegister = m_globaldatainfo.CurrentLoadedArea;
				bp2.OffsetGPRegister = 0;
				if (this.m_globaldatainfo.CurrentLoadedArea >= 0) {
					bp2.OffsetGPRegister = m_globaldatainfo.CurrentLoadedAddress;
				}
			}
		}
		/// <summary>
		/// Only forwards when Code5 is present; otherwise nothing is recorded.
		/// </summary>
		public void DefineBeforeCallBreakpoint(ICallExpression call) {
			if (this.Code5 != null) {
				this.Code5.DefineBeforeCallBreakpoint(call);
			}
		}
	}
}
