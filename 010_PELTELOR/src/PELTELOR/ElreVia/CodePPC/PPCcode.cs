using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
	public partial class PPC
	{
		/// <summary>
		/// Codes a float operator for the auxiliary processor unit.
		/// </summary>
		private void CodeAPUFloatOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			Assert(Adapter.IsReal(tc) && AnyAPU, "Invalid float operation");
			
			// Real is the single-precision type here, so bDouble is true for Real and the else
			// branches handle LReal, which needs the double-precision unit.
			bool bDouble = (tc == TypeClass.Real );
			if(!bDouble)
				Assert(DAPU, "Invalid float operation");
				
			uint uInstruction = InsertBits((uint)0, 4, 0, 6);	// opcode
			switch(op)
			{
				case Operator.Abs:
				case Operator.Trunc:
				case Operator.Add:
				case Operator.Sub:
				case Operator.Multiply:
				case Operator.Divide:
				case Operator.AddAssign:
				case Operator.SubAssign:
				case Operator.MulAssign:
				case Operator.DivideAssign:
				{
					uint uPpcOpcode = 0;
					uInstruction = InsertBits(uInstruction, RegDest.Num, 6, 5);
					// Trunc takes its single source in the field at bit 16, whereas the other
					// one-operand ops put it at bit 11.
					if (op == Operator.Trunc)
						uInstruction = InsertBits(uInstruction, Reg1.Num, 16, 5);
					else
						uInstruction = InsertBits(uInstruction, Reg1.Num, 11, 5);
					// Reg2 is null for the unary ops Abs and Trunc; a second operand for those is
					// rejected.
					if (Reg2 != null)
					{
						Assert(op != Operator.Abs && op != Operator.Trunc, "Invlid float operation");
						uInstruction = InsertBits(uInstruction, Reg2.Num, 16, 5);
					}
					if(bDouble)
					{
						if(VectorUnit)
						{
							if (op == Operator.Add || op == Operator.AddAssign)
								uPpcOpcode = 640;
							else if (op == Operator.Multiply || op == Operator.MulAssign)
								uPpcOpcode = 648;
							else if (op == Operator.Sub || op == Operator.SubAssign)
								uPpcOpcode = 641;
							else if (op == Operator.Divide || op == Operator.DivideAssign)
								uPpcOpcode = 649;
							else if (op == Operator.Abs)
								uPpcOpcode = 644;
							else if (op == Operator.Trunc)
								Assert(false, "Invalid float operation");
							else
								Assert(false, "Invalid float operation");
						}
						else
						{
							if (op == Operator.Add || op == Operator.AddAssign)
								uPpcOpcode = 704;
							else if (op == Operator.Multiply || op == Operator.MulAssign)
								uPpcOpcode = 712;
							else if (op == Operator.Sub || op == Operator.SubAssign)
								uPpcOpcode = 705;
							else if (op == Operator.Divide || op == Operator.DivideAssign)
								uPpcOpcode = 713;
							else if (op == Operator.Abs)
								uPpcOpcode = 708;
							else if (op == Operator.Trunc)
								Assert(false, "Invalid float operation");
							else
								Assert(false, "Invalid float operation");
						}
					}
					else
					{
						if (op == Operator.Add || op == Operator.AddAssign)
							uPpcOpcode = 736;
						else if (op == Operator.Multiply || op == Operator.MulAssign)
							uPpcOpcode = 744;
						else if (op == Operator.Sub || op == Operator.SubAssign)
							uPpcOpcode = 737;
						else if (op == Operator.Divide || op == Operator.DivideAssign)
							uPpcOpcode = 745;
						else if (op == Operator.Abs)
							uPpcOpcode = 740;
						else if (op == Operator.Trunc)
							uPpcOpcode = 762;
						else
							Assert(false, "Invalid float operation");
					}
					// The extended opcode fills the low 11 bits; each operation differs only in
					// this value and the register fields.
					uInstruction = InsertBits(uInstruction, uPpcOpcode, 21, 11);
					
					AppendPPCInstruction(uInstruction);
					break;
				}
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterOrEqual:
				case Operator.Greater:
				case Operator.LessOrEqual:
				case Operator.Less:
				case Operator.BOOL_LESS:
				case Operator.BOOL_GREATER:
				case Operator.BOOL_LESSOREQUAL:
				case Operator.BOOL_GREATEROREQUAL:
				case Operator.BOOL_EQUAL:
				case Operator.BOOL_NOTEQUAL:
				{
					// read too ME5753 "Vector NaN Control Support" !
					
					// "strange" codegeneration is needed, e.g. >= -> ~(<)
					// as floating point has a signbit (signflag not available)
					// and we have a special NaN representation, which is not
					// even (no) equal with itself !
					// so we got to handle all corner cases!!!!!!!
					bool bNot = false;
					// The mode selects the compare opcode only; each negated operator uses the
					// compare for its complement and is then inverted by the nor below.
					uint uMode = 1;	// mode: 1 = (<), 2 = (>), 3 = (==)
					switch(op)
					{
						case Operator.GreaterOrEqual:		// >= -> ~(<)
						case Operator.BOOL_GREATEROREQUAL:
							bNot = true;
							uMode = 1;
							break;
						case Operator.Less:
						case Operator.BOOL_LESS:
							bNot = false;
							uMode = 1;
							break;
						case Operator.Greater:
						case Operator.BOOL_GREATER:
							bNot = false;
							uMode = 2;
							break;
						case Operator.LessOrEqual:			// <= -> ~(>)
						case Operator.BOOL_LESSOREQUAL:
							bNot = true;
							uMode = 2;
							break;
						case Operator.NotEqual:				// != -> ~(==)
						case Operator.BOOL_NOTEQUAL:
							bNot = true;
							uMode = 3;
							break;
						case Operator.Equal:
						case Operator.BOOL_EQUAL:
							bNot = false;
							uMode = 3;
							break;
					}
					uint uPpcOpcode = 0;
					switch(uMode)
					{
						// compare == ------------------
						case 3:
							if(bDouble)
							{
								if(VectorUnit)
									uPpcOpcode = 654;
								else
									uPpcOpcode = 718;
							}
							else
								uPpcOpcode = 750;
							break;
							
						// compare > ------------------
						case 2:
							if(bDouble)
							{
								if(VectorUnit)
									uPpcOpcode = 652;
								else
									uPpcOpcode = 716;
							}
							else
								uPpcOpcode = 748;
							break;
							
						// compare < ------------------
						case 1:
							if(bDouble)
							{
								if(VectorUnit)
									uPpcOpcode = 653;
								else
									uPpcOpcode = 717;
							}
							else
								uPpcOpcode = 749;
							break;
					}
					// Compares write no destination register; the result goes to the condition
					// register and is copied out by the mfcr below.
					uInstruction = InsertBits(uInstruction, Reg1.Num, 11, 5);
					uInstruction = InsertBits(uInstruction, Reg2.Num, 16, 5);
					uInstruction = InsertBits(uInstruction, uPpcOpcode, 21, 11);
					
					AppendPPCInstruction(uInstruction);
					
					
					// The result bit is always taken from the same position of the copied
					// condition register, so mode 2 is used for every compare; the earlier uMode
					// only selected the compare opcode.
					uMode = 2;
					uInstruction = InsertBits((uint)0, 31, 0, 6);	// arithmetic opcode 31
					uInstruction = InsertBits(uInstruction, RegDest.Num, 6, 5);
					uInstruction = InsertBits(uInstruction, 19, 31-10, 10);	// opcode mfcr
					AppendPPCInstruction(uInstruction);
					
					// Inverting the compare result instead of using the opposite compare keeps NaN
					// operands correct: NaN >= x gives not(NaN < x), which is true, matching the
					// comments above.
					if (bNot)
					{
						// "not"
						uInstruction = InsertBits((uint)0, 31, 0, 6);	// arithmetic opcode 31
						uInstruction = InsertBits(uInstruction, RegDest.Num, 6, 5);
						uInstruction = InsertBits(uInstruction, RegDest.Num, 11, 5);
						uInstruction = InsertBits(uInstruction, RegDest.Num, 16, 5);
						// nor with both sources set to rD is a bitwise not of the whole word; the
						// rotate and mask that follow keep only the single bit of interest.
						uInstruction = InsertBits(uInstruction, 476, 31-10, 10);	// opcode nor
						AppendPPCInstruction(uInstruction);
					}
					
					if(VLE && bVersionGreaterEqualV351500)	// no rlwinm in VLE, instead se_rlwinm
					{
						uInstruction = InsertBits((uint)0, 29, 0, 6);	// se_rlwinm opcode 29
						uInstruction = InsertBits(uInstruction, RegDest.Num, 6, 5);	// rD
						uInstruction = InsertBits(uInstruction, RegDest.Num, 11, 5);	// r1
						// With the shift amount in uMode and a mask that ends at bit 31, only one
						// condition bit survives in the least significant position, so rD becomes
						// 0 or 1.
						uInstruction = InsertBits(uInstruction, uMode, 16, 5);	// UIMM   (uMode)
						uInstruction = InsertBits(uInstruction, 31, 21, 5);	// rlwinm Shift
						uInstruction = InsertBits(uInstruction, 31, 26, 5);	// mask end
						// The record bit also sets the condition register from the result, which
						// the non-VLE form below does not do.
						uInstruction = InsertBits(uInstruction, 1, 31, 1);	// Rc
						AppendVLE32Instruction(uInstruction);
					}
					else
					{
						// set correct bits, right most bit is bit 31
						uInstruction = InsertBits((uint)0, 21, 0, 6);	// rlwinm opcode 21
						uInstruction = InsertBits(uInstruction, RegDest.Num, 6, 5);
						uInstruction = InsertBits(uInstruction, RegDest.Num, 11, 5);
						uInstruction = InsertBits(uInstruction, uMode, 16, 5);	// (uMode)
						uInstruction = InsertBits(uInstruction, 31, 21, 5);	// rlwinm Shift
						uInstruction = InsertBits(uInstruction, 31, 26, 5);	// mask end
						AppendPPCInstruction(uInstruction);
					}
					
					break;
				}
				// Min and Max reuse the greater and less compare opcodes, then branch over a move
				// so that Reg1 ends up holding the chosen operand.
				case Operator.Min:
				case Operator.Max:
				{
					uint uPpcOpcode = 0;
					uInstruction = InsertBits(uInstruction, Reg1.Num, 11, 5);
					uInstruction = InsertBits(uInstruction, Reg2.Num, 16, 5);
					if(bDouble)
					{
						if(VectorUnit)
						{
							if(op == Operator.Max)
								uPpcOpcode = 652;
							else
								uPpcOpcode = 653;
						}
						else
						{
							if(op == Operator.Max)
								uPpcOpcode = 716;
							else
								uPpcOpcode = 717;
						}
					}
					else
					{
						if(op == Operator.Max)
							uPpcOpcode = 748;
						else
							uPpcOpcode = 749;
					}
					uInstruction = InsertBits(uInstruction, uPpcOpcode, 21, 11);
					AppendPPCInstruction(uInstruction);
						
					if(VLE && bVersionGreaterEqualV351600)
					{
						byte uBi = 0;
						byte uBo = 0;
						// The condition from TranslateCondition drives a 16-bit VLE branch whose
						// offset field is set to 2, skipping the following move when the condition
						// holds.
						TranslateCondition(Operator.Equal, true, out uBi, out uBo);
						ushort uVleInstruction = 0;
						uVleInstruction = InsertBitsShort(uVleInstruction, 28, 0, 5);
						uVleInstruction = InsertBitsShort(uVleInstruction, uBi, 5, 1);
						uVleInstruction = InsertBitsShort(uVleInstruction, uBo, 6, 2);
						uVleInstruction = InsertBitsShort(uVleInstruction, 2 ,8, 8);	// branch offset
						AppendVLE16Instruction(uVleInstruction);
					}
					else
					{
						// skip the move if the condition bit is set
						uInstruction = InsertBits((uint)0, 16, 0, 6);	// b[cl] opcode
						uInstruction = InsertBits(uInstruction, 12, 6, 5);
						uInstruction = InsertBits(uInstruction, 1, 11, 5);	// condition Bit
						// Offset 8 skips exactly one 4-byte instruction, so CodeMove must emit a
						// single instruction for the branch to land correctly.
						uInstruction = InsertBits(uInstruction, 8, 16, 16);
						AppendPPCInstruction(uInstruction);
					}
					
					// take the second operand
					CodeMove(Reg2, Reg1);
					break;
				}
				default:
					Assert(false, "Operator not defined");
					break;
			}
		}
		
		/// <summary>
		/// Overriden from IRiscBackEnd.
		/// </summary>
		public void CodeFreeStack(Int32 nSize)
		{
			Assert((nSize%4)==0, "Stack not aligned");
			
			// The depth is decremented before the EABI check, so the outermost release at depth 0
			// leaves the stack pointer untouched, matching CodeAllocateStack.
			m_nNestingDepth--;
			
			// EABI
			if(EABIStackFrame && m_nNestingDepth == 0)
				return;	// use stack frame of function
				
			// The parameter save area is added on release as on allocation, so both adjust the
			// stack pointer by the same amount.
			nSize += PPC_PRM_SAVEAREA;
			
			if (FitsInShort(nSize))
			{
				Int64Union constant = Int64Union.Empty();
				constant.m_long = (long) nSize ;
				CodeOperatorConst(Operator.Add, TypeClass.DInt, R_SP, constant.m_long, ref R_SP, false);
			}
			else
			{
				// For VLE the constant goes through R_PARAM rather than R_HELP, as the allocation
				// path does too.
				if(VLE)
				{
					CodeLoadConstant((uint) nSize, R_PARAM, false, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, R_SP, R_PARAM, ref R_SP);
				}
				else
				{
					CodeLoadConstant((uint) nSize, R_HELP, false, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, R_SP, R_HELP, ref R_SP);
				}
			}
		}
		
		/// <summary>
		/// Overriden from IRiscBackEnd.
		/// </summary>
		public void CodeAllocateStack(Int32 nSize)
		{
			Assert((nSize%4)==0, "Stack not aligned");
			
			// The save area is added before the EABI check, so m_nMaxCalleeSize records the full
			// size including it.
			nSize += PPC_PRM_SAVEAREA;
			
			m_nNestingDepth++;
			
			// EABI
			if(EABIStackFrame && m_nNestingDepth == 1)
			{		
				if (nSize > m_nMaxCalleeSize)
				{
					m_nMaxCalleeSize = nSize;
				}
				return;	// use stack frame of function
			}
			// EABI
			else if(EABIStackFrame)
			{
				// Nested calls under EABI store the frame pointer with update, which moves r1 by
				// -nSize and links the frame in one instruction.
				CodeStoreWithUpdate(R_FP, R_SP, -nSize, R_HELP2);					// EABI stackframe (do this before adjusting r1)
				return;
			}
			
			if (FitsInShort(nSize))
			{
				Int64Union constant = Int64Union.Empty();
				// A negative addend grows the stack downwards; for example nSize 16 plus the save
				// area becomes an add of minus that sum to R_SP.
				constant.m_long = (long) -nSize ;
				CodeOperatorConst(Operator.Add, TypeClass.DInt, R_SP, constant.m_long, ref R_SP, false);
			}
			else
			{
				if(VLE)
				{
					CodeLoadConstant((uint) -nSize, R_PARAM, false, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, R_SP, R_PARAM, ref R_SP);
				}
				else
				{
					CodeLoadConstant((uint) -nSize, R_HELP, false, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, R_SP, R_HELP, ref R_SP);
				}
			}
		}
		
		public IRegister AllocateRegister(TypeClass tc)
		{
			// LReal is kept in an integer register when the double-precision unit is used and no
			// FPU is present, since that unit works on general registers.
			if (   (FPU64 && Adapter.IsReal(tc) )
			    || (FPU32 && tc == TypeClass.Real) )
				return m_RegMan.AllocateRegister(RegisterType.Float);
				
			else if (DAPU == true  &&  tc == TypeClass.LReal)
				return m_RegMan.AllocateRegister(RegisterType.Int);
				
			else if (Adapter.IsLType(tc) == true)
				return m_RegMan.AllocateRegisterPair(false);
				
			else
				return m_RegMan.AllocateRegister(RegisterType.Int);
		}
		
		/// <summary>
		/// Overriden from IRiscBackEnd
		/// </summary>
		public void FreeRegister(IRegister Reg)
		{
			 m_RegMan.FreeRegister(Reg);
		}
		
		/// <summary>
		/// Overriden from IRiscBackEnd
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{
			if(VLE)
			{
				// A negative size asks for one no-op of the smallest width rather than padding of
				// a given byte count.
				if(nSizeBytes < 0)
				{
					// no-op that will not crash the CPU
					AppendVLE16Instruction(0x4400);	// se_or r0,r0
					return;
				}
				
				// VLE no-ops are 2 bytes, so the size must be even; for example 6 bytes gives
				// three se_or instructions.
				Assert(nSizeBytes % 2 == 0, "Invalid NOP size");
				int nNr = nSizeBytes/2;
				for(int i=0; i<nNr; i++)
					AppendVLE16Instruction(0x4400);	// se_or r0,r0
				return;
			}
			
			
			if(nSizeBytes < 0)
			{
				AppendPPCInstruction(0x60000000);	// ori r0,r0,0
				return;
			}
			
			
			// Classic PowerPC instructions are 4 bytes, so padding must be a multiple of four.
			Assert(nSizeBytes % 4 == 0, "Invalid NOP size");
			int nNr2 = nSizeBytes/4;
			for(int i=0; i<nNr2; i++)
				AppendPPCInstruction(0x60000000);	// ori r0,r0,0
		}
	
		/// <summary>
		/// Converts a value to a value of a different base-type.
		/// Only converting from or to float.
		/// </summary>
		IRegister CodeAPUConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo)
		{
			// Only the auxiliary units convert here; a real FPU, 64-bit integer types, or LReal
			// without the double-precision unit are rejected and the source is returned unchanged.
			if (FPU32 || FPU64
			 || (DAPU == false && SAPU == false) 
			 || Adapter.IsLInteger(tcFrom)
			 || Adapter.IsLInteger(tcTo)
			 || (tcFrom == TypeClass.LReal && DAPU == false)
			 || (tcTo == TypeClass.LReal   && DAPU == false) )
			{
				Assert(false, "Invalid APU operation");
				return RegSrc;
			}
			
			// double to float		Lreal to Real
			if(tcFrom == TypeClass.LReal && tcTo == TypeClass.Real)
			{
				uint uInstruction = InsertBits((uint) 0, 4, 0, 6);	// opcode
				// Each conversion runs in place, so the result is in the same register that held
				// the source.
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 6, 5);
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 16, 5);
				uInstruction = InsertBits(uInstruction, 719, 21, 11);
					
				AppendPPCInstruction(uInstruction);
				return RegSrc;
			}
			// float to double	Real to Lreal
			else if(tcFrom == TypeClass.Real && tcTo == TypeClass.LReal)
			{
				uint uInstruction = InsertBits((uint) 0, 4, 0, 6);	// opcode
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 6, 5);
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 16, 5);
				uInstruction = InsertBits(uInstruction, 751, 21, 11);
				AppendPPCInstruction(uInstruction);
			
				return RegSrc;
			}
			// any to double
			else if(tcTo == TypeClass.LReal)
			{
				uint uPpcOpcode = 0;
				// Signedness of the source picks the signed or unsigned integer-to-float opcode;
				// the same holds for the float case below.
				if(Adapter.IsSigned(tcFrom))
					uPpcOpcode = 753;
				else
					uPpcOpcode = 752;
					
				uint uInstruction = InsertBits((uint) 0, 4, 0, 6);	// opcode
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 6, 5);
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 16, 5);
				uInstruction = InsertBits(uInstruction, uPpcOpcode, 21, 11);
					
				AppendPPCInstruction(uInstruction);
				return RegSrc;
			}
			// any to float
			else if(tcTo == TypeClass.Real)
			{
				uint uPpcOpcode = 0;
				if(Adapter.IsSigned(tcFrom))
					uPpcOpcode = 721;
				else
					uPpcOpcode = 720;
						
				uint uInstruction = InsertBits((uint) 0, 4, 0, 6);	// opcode
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 6, 5);
				uInstruction = InsertBits(uInstruction, RegSrc.Num, 16, 5);
				uInstruction = InsertBits(uInstruction, uPpcOpcode, 21, 11);
					
				AppendPPCInstruction(uInstruction);
				return RegSrc;
			}
				
			Assert(false, "Invalid APU operation");
			return RegSrc;
		}
		
		/// <summary>
		/// Converts a 32bit integer to a LREAL.
		/// This method gets a register containing the integer and specifies whether it is signed.
		/// </summary>
		/// <returns>Register containing the result</returns>
		public IRegister CodeConvertInteger32ToLReal(IRegister RegSrc, bool bSigned)
		{
			Assert(m_Options.FPU64, "No FPU");
			Assert(m_Options.MotorolaByteOrder, "Invalid byte order for REAL conversion");
			Assert(!VLE, "Conversion not supported for VLE");
			
			IRegister pregToFloat  = AllocateRegister(TypeClass.LReal);	// the result as lreal
			IRegister preg2        = AllocateRegister(TypeClass.LReal);	// r2 containing 0x4330 0000 0000 0000 (lreal)
			IRegister preg1        = AllocateRegister(TypeClass.LReal);	// register containing the constant exponent (0x4330 0000 8000 0000)(lreal)
			IRegister pregHelp     = AllocateRegister(TypeClass.DInt);
			
			// load message (32bit) with length of 8 into help register
			uint dwCode = InsertBits((uint)0, 15, 0, 6);	// arithmetic opcode 15
			dwCode = InsertBits(dwCode, pregHelp.Num, 6, 5);				// target register
			dwCode = InsertBits(dwCode, 0x4330, 16, 16);	// immediate value part 2
			 AppendPPCInstruction(dwCode);
			
			// For an unsigned value the source word is pushed as is; the two pushes, popped as one
			// 8-byte value, build the double.
			if(!bSigned)
			{
				CodePush(RegSrc);
				CodePush(pregHelp);
			}
			else
			{
				// set msb, as value is signed (save as help)
				dwCode = InsertBits((uint)0, 27, 0, 6);	// xoris opcode 27
				dwCode = InsertBits(dwCode, RegSrc.Num, 6, 5);					// source register
				dwCode = InsertBits(dwCode, pregHelp.Num, 11, 5);				// target register
				dwCode = InsertBits(dwCode, 0x8000, 16, 16);	// immediate value
				AppendPPCInstruction(dwCode);

				CodePush(pregHelp);
				
				// redo the lreal magic for the lower 4 bytes
				dwCode = InsertBits((uint)0, 15, 0, 6);	// arithmetic opcode 15
				dwCode = InsertBits(dwCode, pregHelp.Num, 6, 5);				// target register
				dwCode = InsertBits(dwCode, 0x4330, 16, 16);	// immediate value part 2
				AppendPPCInstruction(dwCode);
				
				CodePush(pregHelp);
			}
			
			// The two pushed 32-bit words are popped as one 8-byte value, so the order of the
			// pushes sets the high and low words.
			CodePop(preg2);
			
			// magic constant 2^52 (+ 2^31 if signed) as REAL
			uint uConst= 0x59800004;
			if(!bSigned)
				uConst = 0x59800000;
			CodeLoadConstant(uConst, TypeClass.Real, preg1);
			
			//sub 0x4330 0000 0000 0000 trough 0x4330 0000 8000 0000
			dwCode = InsertBits((uint)0, 63, 0, 6);	// fsub opcode 63
			dwCode = InsertBits(dwCode, pregToFloat.Num, 6, 5);			// target register
			dwCode = InsertBits(dwCode, preg2.Num, 11, 5);				// source register1
			dwCode = InsertBits(dwCode, preg1.Num, 16, 5);				// source register2
			dwCode = InsertBits(dwCode, 20, 26, 5);		// opcode
			AppendPPCInstruction(dwCode);
			
			FreeRegister(pregHelp);
			FreeRegister(preg2);
			FreeRegister(preg1);
			FreeRegister(RegSrc);
			return pregToFloat;
		}
		
		/// <summary>
		/// Converts a REAL to a 32bit integer
		/// This method requires a register containing a REAL and specification of the destination type
		/// Returns a register containing the integer.
		/// </summary>
		public IRegister CodeConvertRealToInteger32(TypeClass tcTo, IRegister regSrc, bool bImplicit)
		{
			Assert(m_Options.FPU64, "No FPU");
			Assert(m_Options.MotorolaByteOrder, "Invalid byte order for REAL conversion");
			Assert(!VLE, "Conversion not supported for VLE");
			
			IRegister regDest = AllocateRegister(TypeClass.DWord);
			if(Adapter.IsSigned(tcTo))
			{
				//  this boring solution may throw an exception as required
				uint dwCode = InsertBits((uint)0, 63, 0, 6);	// fctiw opcode 63
				dwCode = InsertBits(dwCode, regSrc.Num, 6, 5);		// target register
				dwCode = InsertBits(dwCode, regSrc.Num, 16, 5);		// source register
				dwCode = InsertBits(dwCode, 14, 21, 10);	// extended opcode
				AppendPPCInstruction(dwCode);
				
				CodePush(regSrc, true);
				
				// skip higher 32 bit
				m_nStackPtrCurrent -= 4;
				
				CodePop(regDest, true);
				
				FreeRegister(regSrc);
			}
			else
			{
				IRegister pregHelp  = AllocateRegister(TypeClass.LReal);
				Int64Union help;
				help = new Int64Union();
				// The float nearest to 2^31-1 is 2^31, the threshold at which an unsigned value no
				// longer fits a signed conversion.
				help.m_float = (float)(Math.Pow(2, 31)-1);			// DInt max
				
				CodeLoadConstant(help.m_uint0, TypeClass.Real, pregHelp);
				
				uint dwInstruction = 0;
				dwInstruction = InsertBits((uint)0, 63, 0, 6);	// fcmpO  opcode 63
				dwInstruction = InsertBits(dwInstruction, 1, 6, 3);		// condition flag reg result
				dwInstruction = InsertBits(dwInstruction, regSrc.Num, 11, 5);
				dwInstruction = InsertBits(dwInstruction, pregHelp.Num, 16, 5);
				AppendPPCInstruction(dwInstruction);
				
				dwInstruction = InsertBits((uint)0, 16, 0, 6);	// bc opcode 16
				dwInstruction = InsertBits(dwInstruction, 12, 6, 5);
				// If the source is below the threshold the subtraction is skipped; the branch
				// offset of 2 words jumps over a single instruction.
				dwInstruction = InsertBits(dwInstruction, 4, 11, 5);	// branch if less condition flag
				dwInstruction = InsertBits(dwInstruction, 2, 16, 14);
				AppendPPCInstruction(dwInstruction);
			
				// Values at or above 2^31 are lowered by 2^31 so fctiw stays in signed range; the
				// xoris below adds the 2^31 back.
				CodeOperator(Operator.Sub, TypeClass.LReal, regSrc, pregHelp, ref regSrc);
				
				dwInstruction = InsertBits((uint)0, 63, 0, 6);	// fctiw opcode 63
				dwInstruction = InsertBits(dwInstruction, pregHelp.Num, 6, 5);		// target register
				dwInstruction = InsertBits(dwInstruction, regSrc.Num, 16, 5);		// source register
				dwInstruction = InsertBits(dwInstruction, 14, 21, 10);
				AppendPPCInstruction(dwInstruction);
				
				CodePush(pregHelp);
				
				// skip higher 32 bit
				m_nStackPtrCurrent -= 4;
				
				CodePop(regDest);
				
				// do nothing if below 2^31
				dwInstruction = InsertBits((uint)0, 16, 0, 6);	// bc
				dwInstruction = InsertBits(dwInstruction, 12, 6, 5);
				dwInstruction = InsertBits(dwInstruction, 4, 11, 5);	// branch if less
				dwInstruction = InsertBits(dwInstruction, 2, 16, 14);
				AppendPPCInstruction(dwInstruction);
				
				// add 2^31 again
				dwInstruction = InsertBits((uint)0, 27, 0, 6);		// xoris opcode 27
				dwInstruction = InsertBits(dwInstruction, regDest.Num, 6, 5);			// source register
				dwInstruction = InsertBits(dwInstruction, regDest.Num, 11, 5);			// target register
				dwInstruction = InsertBits(dwInstruction, 0x8000, 16, 16);
				AppendPPCInstruction(dwInstruction);
				
				FreeRegister(regSrc);
				FreeRegister(pregHelp);
			}
			
			// convert
			if(Adapter.GetTypeSize(tcTo) < 4)
			{
				TypeClass tcFrom = TypeClass.DWord;
				if(Adapter.IsSigned(tcTo))
					tcFrom = TypeClass.DInt;
				
				return CodeConvert(regDest, tcFrom, tcTo, bImplicit);
			}
			
			return regDest;
		}
	}
}
