/*
 * Encodes Thumb-2 branch words and VFP floating-point instructions for the Cortex-M3 backend.
 * MakeBranchInstruction packs an even byte distance into the 32-bit B.W, BL or conditional-branch
 * encodings. bFPU decides, from _FPUType, whether a REAL or LREAL value can use the FPU, and
 * SetPrecision uses it to pick single- or double-precision encodings. The FPU encoders start from
 * a base word, then fill fields through SetPQRS, SetPrecision, SetFPUReg and BitHelper. The
 * load/store and push/pop helpers return the word; the others append it with AppendInstruction.
 * Compares emit VCMP, then an FPSCR flag transfer, then optionally CodeAssignCondition.
 * CodeFPUConvert frees and allocates registers and moves values between core and FPU registers.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	//***************************************************************** CortexM3 *********************************************************
	#region CortexM3
	/// <summary>
	/// ARM RISC Code generation backend.
	/// </summary>
	public partial class CodeCortexM3 : 
		IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, 
		IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, 
		ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, 
		IAtomicLoadStore64BackEnd, ITryCatchBackEnd
	{
		#region Helpers

		/// <summary>
		/// Erzeugt alle 25->21 Bit Branch-Instruktionen Instruktionen
		/// </summary>
		/// <param name="cond">Condition</param>
		/// <param name="nDistance">Distanz der Sprungdestination in Halfwords</param>
		/// <param name="bLink">Branch auf Callstack</param>
		/// <returns></returns>
		public uint MakeBranchInstruction(Condition cond, int nDistance, bool bLink)
		{
			// nDistance is a byte distance, halved below into the halfword offset the encoding
			// stores, so an odd value would lose its low bit. BL exists only in an unconditional
			// form, so a linked branch must use Condition.AL.
			this.Assert((nDistance % 2) == 0, "Branch distance not even");	// wird nach >>1 geshiftet
			if (bLink)
			{
				this.Assert(cond == Condition.AL, "Invalid branch instruction");
			}

			uint uiCondition = 0;
			// The cast keeps the two's-complement bits, so a negative distance yields a value
			// whose high bits carry the sign. Only the low 24 bits (or 20 for the conditional
			// form) are read back out.
			uint uiDist = (uint)nDistance >> 1;
			if (cond == Condition.AL)
			{
				// The unconditional form holds a 25-bit signed byte offset, which is plus or minus
				// 16 MB in steps of two.
				this.Assert((nDistance >= -16777216) && (nDistance <= 16777214), "Branch distance too long");
				if (bLink)
				{
					uiCondition = 0xf000d000;	// BL
				}
				else
				{
					uiCondition = 0xf0009000;	// B.W
				}
				// The halfword offset is split into imm11 (bits 0 to 10), imm10 (bits 11 to 20),
				// I2 (bit 21), I1 (bit 22) and the sign S (bit 23). For nDistance = 4, uiDist = 2,
				// so imm11 = 2 and every other field is 0.
				uint b24 = BitHelper.GetBit(uiDist, 23);
				uint b12 = BitHelper.GetBits(uiDist, 0, 11);
				uint b16 = BitHelper.GetBits(uiDist, 11, 10);
				uint b22 = BitHelper.GetBit(uiDist, 21);
				uint b23 = BitHelper.GetBit(uiDist, 22);
				// J1 and J2 are stored as NOT(I XOR S), so a small positive offset with S = 0 sets
				// both. For nDistance = 4 as B.W, bits 13 and 11 are set and the word becomes
				// 0xF000B802.
				bool bJ2 = ( (b22 ^ b24) == 1 ) ? false : true;
				bool bJ1 = ( (b23 ^ b24) == 1 ) ? false : true;
				SetBits(ref uiCondition, 0, 11, b12);
				SetBits(ref uiCondition, 16, 10, b16);
				SetBit(ref uiCondition, 26, b24 == 1);
				SetBit(ref uiCondition, 13, bJ1);
				SetBit(ref uiCondition, 11, bJ2);
			}
			else
			{
				// The conditional form has only a 21-bit signed byte offset, which is plus or
				// minus 1 MB.
				this.Assert((nDistance >= -1048576) && (nDistance <= 1048574), "Branch distance too long");
				uiCondition = 0xf0008000;
				uint b20 = BitHelper.GetBit(uiDist, 19);
				uint b12 = BitHelper.GetBits(uiDist, 0, 11);
				uint b16 = BitHelper.GetBits(uiDist, 11, 6);
				// Here the halfword offset splits into imm11, imm6 (bits 11 to 16), bit 17, bit 18
				// and the sign in bit 19. Bits 17 and 18 are copied directly, without the XOR with
				// the sign used in the unconditional form.
				bool bJ2 = (BitHelper.GetBit(uiDist, 17) == 1) ? true : false;
				bool bJ1 = (BitHelper.GetBit(uiDist, 18) == 1) ? true : false;
				SetBits(ref uiCondition, 0, 11, b12);
				SetBits(ref uiCondition, 16, 6, b16);
				SetBit(ref uiCondition, 26, b20 == 1);
				// Bit 13 receives halfword-offset bit 17 and bit 11 receives bit 18.
				SetBit(ref uiCondition, 13, bJ2);
				SetBit(ref uiCondition, 11, bJ1);
				// The four-bit condition code goes in bits 22 to 25, a range the unconditional
				// form leaves zero.
				SetBits(ref uiCondition, 22, 4, (uint)cond);
			}
			
			return uiCondition;
		}

		public static uint Align(uint ui, byte by)
		{
			if (by == 0)
			{
				return ui;
			}
			// Rounds down to a multiple of by using integer division, for example Align(13, 4) =
			// 12. An alignment of 0 returns the value unchanged rather than dividing by zero.
			return by * (ui / by);
		}

		#endregion

		#region FPU
		/// <summary>
		/// Wenn eine FPU genutzt werden kann, wird true zurückgegeben
		/// </summary>
		/// <param name="tc">REAL oder LREAL?</param>
		public bool bFPU(TypeClass tc)
		{
			// Integer types are a caller error: the assert fires and the answer is no FPU.
			if (!Adapter.IsReal(tc))
			{
				this.Assert(false, "No REAL type");
				return false;
			}
			// _FPUType of 0 means no FPU, so every real type goes to the non-FPU path.
			if (_FPUType == 0)
				return false;
			if (_FPUType == FPUType.Double)
				return true;
			// es ist nur REAL unterstützt
			if (_FPUType == FPUType.Single)
			{
				// A single-precision FPU handles REAL only, so LREAL must take the non-FPU path.
				if (tc == TypeClass.T_LREAL)
				{
					return false;
				}
				else if (tc == TypeClass.T_REAL)
				{
					return true;
				}
			}
			
			// Any FPU type value other than the three tested above falls through to true.
			return true;
		}

		/// <summary>
		/// FPU-Reg(s) auf den Stack/von dem Stack ziehen.
		/// </summary>
		private uint GetPushPopFPURegs(bool bPush,
			IRegister RegBase,			// Basisregister
			uint uiFirstFPUReg,			// erstes FPU-Register aus Liste
			uint uiCount)				// Anzahl Register
		{
			this.Assert(RegBase.Type == RegisterType.GPR, "Wrong register type");
			this.Assert(bFPU(TypeClass.T_REAL), "FPU type not supported");

			// The encoding always uses single precision, so uiFirstFPUReg and uiCount refer to
			// 32-bit S registers.
			uint ui = 0xE0000000;
			SetPrecision(ref ui, TypeClass.T_REAL);

			// Bits 25 to 27 = 110 select the coprocessor load/store class used by the VFP
			// multiple-register transfers.
			BitHelper.SetBits(ref ui, 25, 3, 6);

			if (bPush)
			{
				// Daten schreiben
				BitHelper.SetBit(ref ui, 20, false);

				// Decrement before, add offset
				BitHelper.SetBit(ref ui, 24, true);
				// P = 1, U = 0, W = 1 decrements the base before storing and writes it back, which
				// is the push form.
				BitHelper.SetBit(ref ui, 23, false);
				BitHelper.SetBit(ref ui, 21, true);
				// Stack tracking grows by four bytes per single register, for example three
				// registers = 12 bytes. The pop branch subtracts the same amount, so each push
				// must be balanced by a pop of the same count.
				RecordCodegenStack((int)uiCount * sizeof(uint));
			}
			else
			{
				// Daten lesen
				BitHelper.SetBit(ref ui, 20, true);

				// Increment after, add offset
				BitHelper.SetBit(ref ui, 24, false);
				// P = 0, U = 1, W = 1 loads upward from the base and writes the incremented
				// address back, which is the pop form.
				BitHelper.SetBit(ref ui, 23, true);
				BitHelper.SetBit(ref ui, 21, true);

				RecordCodegenStack(-(int)(uiCount * sizeof(uint)));
			}	

			// The eight-bit field holds the word count, which equals the register count because
			// each S register is one word.
			BitHelper.SetBits(ref ui, 0, 8, uiCount);

			BitHelper.SetBits(ref ui, 16, 4, RegBase.Num);

			SetFPUReg(ref ui, uiFirstFPUReg, TypeClass.T_REAL, FPURegister.Fd);

			return ui;
		}

		/// <param name="nOffset">Offset zu RegBase [muss durch 4 teilbar sein]</param>
		private uint GetFPULoadStore(bool bLoad, 
			TypeClass tc,				// tc(RegFPU)
			IRegister RegBase,			// Basisregister
			int nOffset,				// Offset
			IRegister RegFPU)			// FPU-Register
		{
			this.Assert(RegBase.Type == RegisterType.GPR, "Wrong register type");
			this.Assert(RegFPU.Type == RegisterType.FPU, "Wrong register type");
			this.Assert(bFPU(tc), "FPU type not supported");
			// The offset must be a multiple of four and small enough to fit the eight-bit word
			// count after scaling.
			this.Assert(FitsInPCOffset(nOffset, true), "FPU Offset too big");

			uint ui = 0xE0000000;
			BitHelper.SetBits(ref ui, 25, 3, 6);
			SetPrecision(ref ui, tc);
			
			// true => Load, false => Store
			BitHelper.SetBit(ref ui, 20, bLoad);

			// Offset, P = true, W = false (ProgRef)
			BitHelper.SetBit(ref ui, 24, true);
			// P = 1 with W = 0 is plain offset addressing: the base register is not changed.
			BitHelper.SetBit(ref ui, 21, false);
			if (nOffset >= 0)
			{
				// Up, U = 1
				BitHelper.SetBit(ref ui, 23, true);
			}
			else
			{
				// Down
				BitHelper.SetBit(ref ui, 23, false);
				// The encoding stores a magnitude plus the U direction bit, so a negative offset
				// is negated here. For example, -8 gives U = 0 and imm8 = 2.
				nOffset *= (-1);
			}
			
			// Stores the offset in words; for example, +20 bytes becomes 5.
			BitHelper.SetBits(ref ui, 0, 8, (uint)(nOffset / sizeof(uint)));

			BitHelper.SetBits(ref ui, 16, 4, RegBase.Num);

			SetFPUReg(ref ui, RegFPU, tc, FPURegister.Fd);	

			return ui;
		}

		/// <summary>
		/// Führt eine FPU-Operation durch
		/// </summary>
		private void CodeFPUOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			this.Assert(Reg1.Type == RegisterType.FPU, "Wrong register type");
			if (Reg2 != null)
			{
				this.Assert(Reg2.Type == RegisterType.FPU, "Wrong register type");
			}
			this.Assert(bFPU(tc), "FPU type not supported");

			uint ui = 0xE0000000;
			// Sets bits 24 to 27 to 0xE, which makes the base 0xEE000000, the coprocessor
			// data-processing form shared by all cases below.
			BitHelper.SetBits(ref ui, 24, 4, 0xE);
			
			switch (op)
			{
				case Operator.ADD: 
				case Operator.SUB: 	
				case Operator.MUL: 
				case Operator.DIV:
				case Operator.ADD_ASSIGN:
				case Operator.SUB_ASSIGN:
				case Operator.MUL_ASSIGN:
				case Operator.DIV_ASSIGN: 
				{
					// The ADD, SUB, MUL and DIV variants and their _ASSIGN forms encode
					// identically: RegDest = Reg1 op Reg2, and Reg2 must not be null here.
					SetPrecision(ref ui, tc);
						
					SetFPUReg(ref ui, RegDest, tc, FPURegister.Fd);
					SetFPUReg(ref ui, Reg1, tc, FPURegister.Fn);
					SetFPUReg(ref ui, Reg2, tc, FPURegister.Fm);
						
					switch (op)
					{
						case Operator.ADD:
						case Operator.ADD_ASSIGN:
						{
							// 6 is binary 0110, so SetPQRS sets bits 21 and 20 and clears bits 23
							// and 6.
							SetPQRS(ref ui, 6);
							break;
						}
							
						case Operator.SUB:
						case Operator.SUB_ASSIGN: 
						{
							SetPQRS(ref ui, 7);
							break;
						}

						case Operator.MUL:
						case Operator.MUL_ASSIGN: 
						{
							SetPQRS(ref ui, 4);
							break;
						}

						case Operator.DIV:
						case Operator.DIV_ASSIGN:
						{
							SetPQRS(ref ui, 8);
							break;
						}

						default:
							this.Assert(false, "Invalid FPU operation");
							break;
					}
					// VFP data processing instruction
					AppendInstruction(ui);
					break;
				}	
			
				case Operator.MIN:
				case Operator.MAX:
				{
					// MIN and MAX emit no VFP word here. They are handed to the front end with
					// Reg1 and Reg2 only, and RegDest is not passed on.
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					break;
				}

				case Operator.ABS:
				case Operator.SQRT:
				case Operator.EQ: 
				case Operator.GE: 
				case Operator.GT: 
				case Operator.LE: 
				case Operator.LT: 
				case Operator.NE:
				case Operator.IS_VALID_REF:
				case Operator.IS_NULL_REF:
				case Operator.IS_NOT_VALID_REF:
				case Operator.IS_NOT_NULL_REF:
				case Operator.IS_VALID_POINTER:
				case Operator.IS_NULL_POINTER:
				{
					SetPrecision(ref ui, tc);
					// Opcode 15 selects the extension group, where bits 16 to 19 together with bit
					// 7 choose the operation: 1 with bit 7 for square root, 0 with bit 7 for
					// absolute value, and 4 with bit 7 clear for compare.
					SetPQRS(ref ui, 15);
				
					switch (op)
					{
						// Square root
						case Operator.SQRT: 
						{
							// Square root and absolute value are unary: Reg1 is read through the
							// Fm field and Reg2 is ignored.
							BitHelper.SetBit(ref ui, 7, true);
							BitHelper.SetBits(ref ui, 16, 4, 1);
						
							SetFPUReg(ref ui, RegDest, tc, FPURegister.Fd); 
							SetFPUReg(ref ui, Reg1, tc, FPURegister.Fm);  
							AppendInstruction(ui);
							break;
						}
							
						// Absolute value
						case Operator.ABS: 
						{
							BitHelper.SetBit(ref ui, 7, true);
							BitHelper.SetBits(ref ui, 16, 4, 0);
						
							SetFPUReg(ref ui, RegDest, tc, FPURegister.Fd); 
							SetFPUReg(ref ui, Reg1, tc, FPURegister.Fm);  
							AppendInstruction(ui);
							break;
						}
							
						// nicht ABS und SQRT
						case Operator.EQ: 
						case Operator.GE: 
						case Operator.GT: 
						case Operator.LE: 
						case Operator.LT: 
						case Operator.NE:
						case Operator.IS_VALID_REF:
						case Operator.IS_NULL_REF:
						case Operator.IS_NOT_VALID_REF:
						case Operator.IS_NOT_NULL_REF:
						case Operator.IS_VALID_POINTER:
						case Operator.IS_NULL_POINTER:
						{
							// The compare reads Reg1 through the Fd field and Reg2 through Fm. The
							// result goes only to the FPU status flags, not to a register.
							BitHelper.SetBit(ref ui, 7, false);
							// Compare
							BitHelper.SetBits(ref ui, 16, 4, 4);							
							SetFPUReg(ref ui, Reg1, tc, FPURegister.Fd); 
							SetFPUReg(ref ui, Reg2, tc, FPURegister.Fm);  
							AppendInstruction(ui);

							// Weisung ist ungebräuchlich, also:
							// http://www.keil.com/support/docs/3301.htm
							// Transferring FPSCR as next instruction ins correct
							ui = 0xEEF1FA10;
							// The flag transfer must come right after the compare, so that the
							// condition tested next sees the FPU result in the core flags.
							AppendInstruction(ui);
							// A null RegDest leaves only the flags set, for the caller to branch
							// on. Otherwise the translated condition is turned into a value in
							// RegDest.
							if (RegDest != null)
							{
								Condition cond = TranslateCondition(op, true);
								CodeAssignCondition(cond, RegDest);
							}
							break;
						}
						default:
						{
							this.Assert(false, "Invalid FPU operation");
							break;
						}
					}

					break;
				}

				default:
					this.Assert(false, "Invalid FPU operation");
					break;
				
			}
		}

		public bool CodeFPUOperatorConst(Operator op, TypeClass tc, IRegister Reg1, Int64Union union, IRegister RegDest, bool bOp1IsConst)
		{
			this.Assert(Adapter.IsReal(tc), "Real expected");
			this.Assert(Reg1.Type == RegisterType.FPU, "Wrong register type");
			this.Assert(bFPU(tc), "FPU type not supported");

			if (tc == TypeClass.T_REAL)
			{
				// Only a constant of 0.0 has an encoding here. Any other value returns false so
				// the caller takes another path. Negative zero equals 0 in C#, so it is accepted
				// too.
				if (union.m_float != 0)
				{
					return false;
				}
			}
			else
			{
				if (union.m_double != 0)
				{
					return false;
				}
			}
			
			switch (op)
			{					
				case Operator.EQ:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.NE:				
				case Operator.IS_VALID_REF:
				case Operator.IS_NULL_REF:
				case Operator.IS_NOT_VALID_REF:
				case Operator.IS_NOT_NULL_REF:
				case Operator.IS_VALID_POINTER:
				case Operator.IS_NULL_POINTER:
				{
					// VCMP mit #0.0
					uint ui = 0xEEB70000;
					// These fields complete the compare-with-zero form: Reg1 is the only register
					// encoded, and no Fm operand is set.
					BitHelper.SetBits(ref ui, 23, 5, 0x1d);
					BitHelper.SetBits(ref ui, 16, 6, 0x35);
					
					
					SetFPUReg(ref ui, Reg1, tc, FPURegister.Fd); 
					SetPrecision(ref ui, tc);	

					BitHelper.SetBits(ref ui, 4, 4, 0x4);
					AppendInstruction(ui);	

					// Weisung ist ungebräuchlich, also:
					// http://www.keil.com/support/docs/3301.htm
					// Transferring FPSCR as next instruction ins correct
					ui = 0xEEF1FA10;
					AppendInstruction(ui);

					// As with the register compare, a null RegDest leaves the outcome in the flags
					// only.
					if (RegDest != null)
					{
						Condition cond = TranslateCondition(op, true);
						CodeAssignCondition(cond, RegDest);
					}
					return true;
				}
			}
			// Non-compare operators return false even when the constant is zero, meaning nothing
			// was emitted.
			return false;
		}

		/// <summary>
		/// Kopiert ein Register vom Prozessor auf die FPU
		/// </summary>
		private void CodeMoveGPRToFPU(IRegister RegGPRSrc, IRegister RegFPUDest)
		{
			this.Assert(RegGPRSrc.Type == RegisterType.GPR, "GPR register expected");
			this.Assert(RegFPUDest.Type == RegisterType.FPU, "FPU register expected");
			
			uint ui = 0xe0000000;
			
			SetPrecision(ref ui, TypeClass.T_REAL);

			// Adds the 0x0E000000 core/FPU transfer pattern. Clearing bit 20 selects the direction
			// from the core register into the FPU register.
			ui |= 0x0e000000;
			BitHelper.SetBits(ref ui, 21, 3, 0);
			BitHelper.SetBit(ref ui, 20, false);

			IRegister regFPUDestPartner = RegFPUDest.PartnerReg;
			// The partner is detached only while SetFPUReg encodes the destination, and restored
			// right after, so the copy names a single 32-bit register.
			RegFPUDest.PartnerReg = null;	
			SetFPUReg(ref ui, RegFPUDest, TypeClass.T_REAL, FPURegister.Fn); 
			RegFPUDest.PartnerReg = regFPUDestPartner;
			BitHelper.SetBits(ref ui, 12, 4, RegGPRSrc.Num);
			BitHelper.SetBits(ref ui, 4, 3, 0x1);
			// Immer F32 Copy
			AppendInstruction(ui);
		}

		/// <summary>
		/// Kopiert ein Register von der FPU auf den Prozessor
		/// </summary>
		private void CodeMoveFPUToGPR(IRegister RegFPUSrc, IRegister RegGPRDest)
		{
			this.Assert(RegGPRDest.Type == RegisterType.GPR, "GPR register expected");
			this.Assert(RegFPUSrc.Type == RegisterType.FPU, "FPU register expected");
			
			uint ui = 0xe0000000;
			
			SetPrecision(ref ui, TypeClass.T_REAL);

			ui |= 0x0e000000;
			BitHelper.SetBits(ref ui, 21, 3, 0);
			// Setting bit 20 reverses the transfer, from the FPU register into the core register.
			// Unlike the move to the FPU, the partner link is left in place here.
			BitHelper.SetBit(ref ui, 20, true);
			SetFPUReg(ref ui, RegFPUSrc, TypeClass.T_REAL, FPURegister.Fn); 
			BitHelper.SetBits(ref ui, 12, 4, RegGPRDest.Num);
			BitHelper.SetBits(ref ui, 4, 3, 0x1);
			// Immer F32 Copy
			AppendInstruction(ui);
		}

		/// <summary>
		/// Ändert den Typ einer zuvor auf der FPU alloziierten Variable
		/// Nur interne Verwendung erlaubt!
		/// </summary>
		/// <param name="RegSrc">Register der FPU Variable</param>
		/// <param name="tcFrom">Alter Datentyp</param>
		/// <param name="tcTo">Neuer Datentyp</param>
		/// <param name="bImplicit">Implizite Umwandlung</param>
		/// <returns>Das benutzte Register, um die neue Variable zu halten</returns>
		private IRegister CodeFPUConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			this.Assert(Adapter.IsReal(tcFrom) || Adapter.IsReal(tcTo), "Real conversion expected");
			this.Assert(!Adapter.IsLInteger(tcFrom) && !Adapter.IsLInteger(tcTo), "Needs external function call");
			// Identical types need no instruction, and the same register comes back.
			if (tcFrom == tcTo)
			{
				return (RegSrc);
			}

			uint ui = 0xe0000000;
			BitHelper.SetBits(ref ui, 24, 4, 0xe);
			// Opcode 15 selects the extension group, and each conversion case below sets its own
			// bits 16 to 19 and bit 7.
			SetPQRS(ref ui, 15);

			if (tcFrom == TypeClass.T_REAL && tcTo == TypeClass.T_LREAL)
			{
				// Precision follows the source type. Bits 16 to 19 = 0111 with bit 7 set select
				// the conversion between single and double precision.
				SetPrecision(ref ui, tcFrom);
				
				// VCVTB.F64.F32, F.7.7.8 page 3-402
				BitHelper.SetBit(ref ui, 7, true);
				BitHelper.SetBits(ref ui, 16, 4, 0b0111);

				SetFPUReg(ref ui, RegSrc, TypeClass.T_REAL, FPURegister.Fm);
				// FPU Register kostet maximal nur paar tack zu tauschen
				this.FreeRegister(RegSrc);
				// The source field is already encoded, so the source can be freed before the
				// destination is allocated. The allocator may hand back the same physical
				// register.
				RegSrc = AllocateRegister(TypeClass.T_LREAL);
				SetFPUReg(ref ui, RegSrc, TypeClass.T_LREAL, FPURegister.Fd);

				AppendInstruction(ui);
				return (RegSrc);
			}

			if (tcFrom == TypeClass.T_LREAL && tcTo == TypeClass.T_REAL)
			{
				SetPrecision(ref ui, tcFrom);
				
				// VCVTB.F64.F32, F.7.7.8 page 3-402
				BitHelper.SetBit(ref ui, 7, true);
				BitHelper.SetBits(ref ui, 16, 4, 0b0111);

				SetFPUReg(ref ui, RegSrc, TypeClass.T_LREAL, FPURegister.Fm);
				// FPU Register kostet maximal nur paar tack zu tauschen
				this.FreeRegister(RegSrc);
				RegSrc = AllocateRegister(TypeClass.T_REAL);
				SetFPUReg(ref ui, RegSrc, TypeClass.T_REAL, FPURegister.Fd);

				AppendInstruction(ui);
				return (RegSrc);
			}

			switch (tcTo)
			{
				case TypeClass.T_LREAL:
				case TypeClass.T_REAL:
					switch (tcFrom)
					{
						// beliebiger Integer durch die FPU in Real umwandeln
						case TypeClass.T_BOOL:
						case TypeClass.T_BIT:
						case TypeClass.T_BYTE:
						case TypeClass.T_WORD:
						case TypeClass.T_DWORD:
						case TypeClass.T_SINT:
						case TypeClass.T_INT:
						case TypeClass.T_DINT:
						case TypeClass.T_USINT:
						case TypeClass.T_UINT:
						case TypeClass.T_UDINT:
						case TypeClass.T_TIME:
						case TypeClass.T_DATE:
						case TypeClass.T_DATEANDTIME:
						case TypeClass.T_TIMEOFDAY:
						case TypeClass.T_REFERENCE:
						case TypeClass.T_ENUM:		
						{
							// The integer is first copied as raw 32 bits into a fresh FPU register
							// of the target type. After that the core register is freed and the
							// FPU register takes its place.
							IRegister regTmp = AllocateRegister(tcTo);
							CodeMoveGPRToFPU(RegSrc, regTmp);
							FreeRegister(RegSrc);
							RegSrc = regTmp;

							SetPrecision(ref ui, tcTo);	
							// source is of dt integer (all integers treated as unsigned)
							BitHelper.SetBits(ref ui, 16, 4, 0x8);

							if (Adapter.IsSigned(tcFrom) == true)
							{
								// Signed integer
								BitHelper.SetBit(ref ui, 7, true);
							}
							else
							{
								// unsigned integer
								BitHelper.SetBit(ref ui, 7, false);
							}
							 
							// The integer bits sit in one 32-bit register, so Fm is encoded
							// without the partner. Fd is then encoded with the real target type,
							// for example double for LREAL.
							IRegister regSrcPargner = RegSrc.PartnerReg;
							RegSrc.PartnerReg = null;
							SetFPUReg(ref ui, RegSrc, TypeClass.T_REAL, FPURegister.Fm);
							RegSrc.PartnerReg = regSrcPargner;
							SetFPUReg(ref ui, RegSrc, tcTo, FPURegister.Fd);

							AppendInstruction(ui);
							break;
						}

						default:
							this.Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				
				// real durch die FPU in beliebigen Integer umwandeln
				// round toward zero (Truncate, immer floor roundings)
				case TypeClass.T_BOOL:
				case TypeClass.T_BIT:
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_TIME:
				case TypeClass.T_DATE:
				case TypeClass.T_DATEANDTIME:
				case TypeClass.T_TIMEOFDAY:
				case TypeClass.T_REFERENCE:
				case TypeClass.T_ENUM:
					switch (tcFrom)
					{
						case TypeClass.T_REAL:
						case TypeClass.T_LREAL:
						{
							// the FPU only converts to integer but no direct integer representation is possible
							if ((tcTo == TypeClass.T_BOOL) || (tcTo == TypeClass.T_BIT))
							{
								// In this branch the value is compared with 0.0 and the flag
								// result is placed straight into a newly allocated register. For
								// example, 0.7 gives TRUE. The break skips the move and NE steps
								// below.
								if (this.bVersionGreaterEqualV35700)
								{
									IRegister register = AllocateRegister(tcTo);
									this.CodeFPUOperatorConst(Operator.NE, tcFrom, RegSrc, Int64Union.Empty(), register, false);
									FreeRegister(RegSrc);
									RegSrc = register;
									break;
								}
								else
								{
									SetPrecision(ref ui, tcFrom);

									// Convert to Unsigned, with rounding to Zero
									BitHelper.SetBit(ref ui, 7, false);
									// Bits 16 to 19 = 1101 select conversion to signed and 1100 to
									// unsigned, with rounding toward zero. On this path 0.7
									// truncates to 0 and so ends as FALSE.
									if (Adapter.IsSigned(tcTo) == true)
									{
										// Signed integer
										BitHelper.SetBits(ref ui, 16, 4, 0b1101);
									}
									else
									{
										// unsigned integer
										BitHelper.SetBits(ref ui, 16, 4, 0b1100);
									}

									SetFPUReg(ref ui, RegSrc, tcFrom, FPURegister.Fm);
									FreeRegister(RegSrc); // 64-Bit VFP-Register
									// The partner is cleared for good, because the integer result
									// occupies one single register even when the source was a
									// double.
									RegSrc.PartnerReg = null;
									SetFPUReg(ref ui, RegSrc, TypeClass.T_REAL, FPURegister.Fd);
									AppendInstruction(ui);
								}
							}
							else
							{
								SetPrecision(ref ui, tcFrom);

								// Convert to Unsigned, with rounding to Zero
								BitHelper.SetBit(ref ui, 7, false);
								if (Adapter.IsSigned(tcTo) == true)
								{
									// Signed integer
									BitHelper.SetBits(ref ui, 16, 4, 0b1101);
								}
								else
								{
									// unsigned integer
									BitHelper.SetBits(ref ui, 16, 4, 0b1100);
								}

								SetFPUReg(ref ui, RegSrc, tcFrom, FPURegister.Fm);
								FreeRegister(RegSrc); // 64-Bit VFP-Register
								RegSrc.PartnerReg = null;
								SetFPUReg(ref ui, RegSrc, TypeClass.T_REAL, FPURegister.Fd);
								AppendInstruction(ui);
							}
						
							// The converted bits are moved into a newly allocated core register of
							// the target type, which becomes the result.
							IRegister regTmp = AllocateRegister(tcTo);
							CodeMoveFPUToGPR(RegSrc, regTmp);
							RegSrc = regTmp;

							if (tcTo == TypeClass.T_BOOL || tcTo == TypeClass.T_BIT)
							{
								// The truncated integer is compared with zero, so any nonzero
								// value becomes the NE result rather than its raw bits.
								CodeOperatorConst(Operator.NE, TypeClass.T_DWORD, RegSrc, 0, ref RegSrc);
							}
							break;
						}

						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				
				default:
					Assert(false, "Unsupported conversion");
					break;
				}

				return RegSrc;
			}
		#endregion
				
		/// <summary>
		/// Handling der PQRS-Bits in der VFP-Instruktion SETZEN
		/// </summary>
		private void SetPQRS(ref uint uiInstruction, byte byPQRS)
		{
			// The four-bit opcode is scattered across bits 23, 21, 20 and 6. For example, 8
			// (binary 1000) sets only bit 23.
			BitHelper.SetBit(ref uiInstruction, 23, (byPQRS & 0x8) != 0);
			BitHelper.SetBit(ref uiInstruction, 21, (byPQRS & 0x4) != 0);
			BitHelper.SetBit(ref uiInstruction, 20, (byPQRS & 0x2) != 0);
			BitHelper.SetBit(ref uiInstruction, 6, (byPQRS & 0x1) != 0);
		}

		/// <summary>
		/// Handling der Precision in der VFP-Instruktion SETZEN
		/// </summary>
		/// <param name="tc">TC vom zuge­wiese­nen FPU-Reg oder der OP im Reg1</param>
		private void SetPrecision(ref uint uiInstruction, TypeClass tc)
		{
			// For a type the FPU can't handle, the precision bits are left as they were.
			if (!bFPU(tc))
				return;
			if (tc == TypeClass.T_REAL)
			{
				// Bits 8 to 11 = 1010 is the single-precision coprocessor field. The else branch
				// writes 1011, the double-precision one.
				BitHelper.SetBits(ref uiInstruction, 8, 4, 0b1010);
			}
			else
			{
				BitHelper.SetBits(ref uiInstruction, 8, 4, 0b1011);
			}
		}

	}
	#endregion
}
